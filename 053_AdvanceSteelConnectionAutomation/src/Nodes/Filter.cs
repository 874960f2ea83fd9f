/*
 * Routes one ConnectionNode to one of two named outputs, accepted or rejected, by testing one of
 * its zones against a criterion. The criteria are zone kind, section profile, type or shape,
 * membership in the web-flange shape list, angle between axes or members, slant or slope, an
 * analysis result, or vertical end position. Each public filter first builds a dictionary with
 * both keys set to ConnectionNode.EmptyNode and then overwrites at most one key with the input, so
 * both outputs are always present and an empty input leaves both empty. Zones are picked by
 * position with ElementAt, and the zone's Parent is read as a StructureData. The range filters
 * share IsInRange, which widens the inclusive range by a small tolerance.
 */
using Autodesk.DesignScript.Geometry;
using Autodesk.DesignScript.Runtime;
using Dynamo.Applications.AdvanceSteel.Services;
using System.Linq;
using AdvanceSteel.Nodes;
using System;
using System.Collections.Generic;
using Autodesk.AdvanceSteel.Geometry;

namespace AdvanceSteel.ConnectionAutomation.Nodes
{
    /// <summary>
    /// Holds only static node methods; the private, hidden constructor means Dynamo offers no way
    /// to create an instance.
    /// </summary>
    [IsVisibleInDynamoLibrary(true)]
    public class Filter
    {
        /// <summary>
        /// Keys of the returned dictionaries; the MultiReturn attributes use the same constants, so
        /// the output names and the dictionary keys always match.
        /// </summary>
        internal const string Accepted = "accepted";
        internal const string Rejected = "rejected";

        [IsVisibleInDynamoLibrary(false)]
        private Filter()
        {
            
        }

        /// <summary>
        /// Accepts the node when the zone at index is of the requested kind; with the defaults, the
        /// first zone must be an End zone.
        /// </summary>
        [MultiReturn(new[] { Accepted, Rejected })]
        public static Dictionary<string, ConnectionNode> ByZoneType(ConnectionNode node, int index = 0, string zoneType = "End")
        {
            // Both outputs start empty, and only the branch taken below replaces one of them.
            var d = new Dictionary<string, ConnectionNode>()
            {
                {Accepted, ConnectionNode.EmptyNode },
                {Rejected, ConnectionNode.EmptyNode },
            };

            if (!ConnectionNode.IsEmpty(node))
            {
                // ElementAt throws ArgumentOutOfRangeException when index is past the last zone.
                // ZoneType yields "Start", "End" or "Body", and the comparison ignores case, so
                // "end" matches an End zone.
                var z = node.Zones.ElementAt(index).ZoneType;
                if (string.Compare(z, zoneType, true) == 0)
                {
                    d[Accepted] = node;
                }
                else
                {
                    d[Rejected] = node;
                }
            }

            return d;
        }

        /// <summary>
        /// Accepts the node when the section profile of the zone's member matches profileToFind.
        /// </summary>
        [MultiReturn(new[] { Accepted, Rejected })]
        public static Dictionary<string, ConnectionNode> BySectionProfile(ConnectionNode node, int index, string profileToFind)
        {
            var d = new Dictionary<string, ConnectionNode>()
            {
                {Accepted, ConnectionNode.EmptyNode },
                {Rejected, ConnectionNode.EmptyNode },
            };

            if (!ConnectionNode.IsEmpty(node))
            {
                // When AnyItem.IsAny returns true for profileToFind, the node is accepted without
                // reading the zone. Otherwise the parent must be a StructureData, and both sides
                // are lowercased before comparing, so "HEA200" equals "hea200".
                if (AnyItem.IsAny(profileToFind) ||
                    (node.Zones.ElementAt(index).Parent as StructureData).SectionProfile.ToLower() == profileToFind.ToLower())
                {
                    d[Accepted] = node;
                }
                else
                {
                    d[Rejected] = node;
                }
            }

            return d;
        }

        [MultiReturn(new[] { Accepted, Rejected })]
        public static Dictionary<string, ConnectionNode> BySectionType(ConnectionNode node, int index, string nameToFind)
        {
            var d = new Dictionary<string, ConnectionNode>()
            {
                {Accepted, ConnectionNode.EmptyNode },
                {Rejected, ConnectionNode.EmptyNode },
            };

            if (!ConnectionNode.IsEmpty(node))
            {
                // Same rule as BySectionProfile, applied to SectionType: AnyItem.IsAny accepts
                // outright, otherwise the comparison ignores case.
                if (AnyItem.IsAny(nameToFind) ||
                    (node.Zones.ElementAt(index).Parent as StructureData).SectionType.ToLower() == nameToFind.ToLower())
                {
                    d[Accepted] = node;
                }
                else
                {
                    d[Rejected] = node;
                }
            }

            return d;
        }

        [MultiReturn(new[] { Accepted, Rejected })]
        public static Dictionary<string, ConnectionNode> BySectionShape(ConnectionNode node, int index, string shapeToFind)
        {
            var d = new Dictionary<string, ConnectionNode>()
            {
                {Accepted, ConnectionNode.EmptyNode },
                {Rejected, ConnectionNode.EmptyNode },
            };

            if (!ConnectionNode.IsEmpty(node))
            {
                // Same rule applied to SectionShape: AnyItem.IsAny accepts outright, otherwise the
                // comparison ignores case.
                if (AnyItem.IsAny(shapeToFind) ||
                    (node.Zones.ElementAt(index).Parent as StructureData).SectionShape.ToLower() == shapeToFind.ToLower())
                {
                    d[Accepted] = node;
                }
                else
                {
                    d[Rejected] = node;
                }
            }

            return d;
        }

        /// <summary>
        /// Accepts the node when the member of the zone at index has one of the shapes that the
        /// section shape service lists as web-flange shapes.
        /// </summary>
        [MultiReturn(new[] { Accepted, Rejected })]
        public static Dictionary<string, ConnectionNode> IsItAWebFlangeSection(ConnectionNode node, int index = 0)
        {
            var d = new Dictionary<string, ConnectionNode>()
            {
                {Accepted, ConnectionNode.EmptyNode },
                {Rejected, ConnectionNode.EmptyNode },
            };

            if (!ConnectionNode.IsEmpty(node))
            {
                // The shape list is fetched from the service resolved through AppResolver on every
                // call. A node is accepted when its parent's SectionShape equals any listed shape
                // Name, ignoring case.
                var shapeUtils = AppResolver.Resolve<ISectionShapeUtils>();
                var webflangeShapes = shapeUtils.GetWebFlangeShapes();
                var section = (node.Zones.ElementAt(index).Parent as StructureData).SectionShape;
                if(webflangeShapes.Select(s=>s.Name.ToLower()).Contains(section.ToLower()))
                {
                    d[Accepted] = node;
                }
                else
                {
                    d[Rejected] = node;
                }
            }

            return d;
        }

        /// <summary>
        /// Compares chosen axes of two zones' members, for example the X axis of one member against
        /// the Z axis of another, treating them as undirected lines.
        /// </summary>
        [MultiReturn(new[] { Accepted, Rejected })]
        public static Dictionary<string, ConnectionNode> ByAngleBetweenAxes(ConnectionNode node, int indexFirst, int indexSecond,
            string axisFirst, string axisSecond, double rangeStart, double rangeEnd)
        {
            //asserting range
            if (rangeStart > rangeEnd)
            {
                // This check runs before the empty-node test, so a reversed range throws even when
                // the node is empty.
                throw new ArgumentException(Properties.Resources.InvalidRange_Exception);
            }

            var d = new Dictionary<string, ConnectionNode>()
            {
                {Accepted, ConnectionNode.EmptyNode },
                {Rejected, ConnectionNode.EmptyNode },
            };

            if (!ConnectionNode.IsEmpty(node))
            {
                var zone1 = node.Zones.ElementAt(indexFirst);
                var zone2 = node.Zones.ElementAt(indexSecond);
                var structureData1 = zone1.Parent as StructureData;
                var structureData2 = zone2.Parent as StructureData;

                // Each axis name picks the X, Y or Z axis of its member's coordinate system; any
                // other name throws in GetBeamSysVector.
                var vec0 = GetBeamSysVector(structureData1, axisFirst);
                var vec1 = GetBeamSysVector(structureData2, axisSecond);

                // AngleWithVector gives degrees from 0 to 180. The fold below maps this to 0..90
                // so that axis direction does not matter; for example, 150 becomes 30 and two
                // opposite axes give 0.
                double angle = vec0.AngleWithVector(vec1);

                if(angle > 90)
                {
                    angle = 180 - angle;
                }

                if (IsInRange(angle, rangeStart, rangeEnd))
                {
                    d[Accepted] = node;
                }
                else
                {
                    d[Rejected] = node;
                }
            }
            return d;
        }

        /// <summary>
        /// Measures the angle between two members as seen from the point where each takes part in
        /// the joint, keeping the full 0..180 except in the midpoint case below.
        /// </summary>
        [MultiReturn(new[] { Accepted, Rejected })]
        public static Dictionary<string, ConnectionNode> ByAngleBetweenBeams(ConnectionNode node, int indexFirst, int indexSecond,
            double rangeStart, double rangeEnd)
        {
            //asserting range
            if (rangeStart > rangeEnd)
            {
                throw new ArgumentException(Properties.Resources.InvalidRange_Exception);
            }
            var d = new Dictionary<string, ConnectionNode>()
            {
                {Accepted, ConnectionNode.EmptyNode },
                {Rejected, ConnectionNode.EmptyNode },
            };

            if (!ConnectionNode.IsEmpty(node))
            {
                var zone1 = node.Zones.ElementAt(indexFirst);
                var zone2 = node.Zones.ElementAt(indexSecond);
                var structureData1 = zone1.Parent as StructureData;
                var structureData2 = zone2.Parent as StructureData;

                // Members become AdvanceSteel line segments so that endpoint, midpoint and
                // closest-point queries all work on the same geometry type.
                var ls1 = GetBeamAsLineSeg(structureData1);
                var ls2 = GetBeamAsLineSeg(structureData2);

                Point3d p1 = null;
                Point3d p2 = null;

                // p1 is where the first member takes part in the joint: its start or end point for
                // end zones, or, for a body zone, the point on it closest to the second member.
                switch(zone1.Type)
                {
                    case Zone.Zone_Type.Start:
                        p1 = ls1.StartPoint;
                        break;
                    case Zone.Zone_Type.End:
                        p1 = ls1.EndPoint; 
                        break;
                    case Zone.Zone_Type.Body:
                        ls1.GetClosestPointTo(ls2, out p1);
                        break;
                }

                // Same choice for the second member, with the closest point taken toward the first
                // member.
                switch (zone2.Type)
                {
                    case Zone.Zone_Type.Start:
                        p2 = ls2.StartPoint;
                        break;
                    case Zone.Zone_Type.End:
                        p2 = ls2.EndPoint;
                        break;
                    case Zone.Zone_Type.Body:
                        ls2.GetClosestPointTo(ls1, out p2);
                        break;
                }

                // Each vector runs from the joint point to the member's midpoint, so the angle
                // shows which side of the joint each member lies on. For example, two collinear
                // members meeting end to end point away from each other and give 180, not 0.
                var vec1 = ls1.MidPoint - p1;
                var vec2 = ls2.MidPoint - p2;
                bool isSpecialCase = false;
                double tolerance = 0.00001;
                // If a body zone's closest point falls on the midpoint, the vector is near zero
                // and has no direction, so the member's start-to-end direction is used instead.
                if (vec1.GetLength() <= tolerance)
                {
                    vec1 = ls1.EndPoint - ls1.StartPoint;
                    isSpecialCase = true;
                }

                if (vec2.GetLength() <= tolerance)
                {
                    vec2 = ls2.EndPoint - ls2.StartPoint;
                    isSpecialCase = true;
                }

                double angle = Utils.RadToDegree(vec1.GetAngleTo(vec2));

                // That fallback direction has an arbitrary sense, so the angle is folded into
                // 0..90 only when either vector was replaced.
                if (isSpecialCase && angle > 90)
                {
                    angle = 180 - angle;
                }

                if (IsInRange(angle, rangeStart, rangeEnd))
                {
                    d[Accepted] = node;
                }
                else
                {
                    d[Rejected] = node;
                }
            }

            return d;
        }

        /// <summary>
        /// Tests how far a member leans from vertical. With the default range of 0..0, only members
        /// within the tolerance of vertical pass.
        /// </summary>
        [MultiReturn(new[] { Accepted, Rejected })]
        public static Dictionary<string, ConnectionNode> BySlantAngle(ConnectionNode node, int index = 0, double rangeStart = 0, double rangeEnd = 0)
        {
            //asserting range
            if (rangeStart > rangeEnd)
            {
                throw new ArgumentException(Properties.Resources.InvalidRange_Exception);
            }

            var d = new Dictionary<string, ConnectionNode>()
            {
                {Accepted, ConnectionNode.EmptyNode },
                {Rejected, ConnectionNode.EmptyNode },
            };

            if (!ConnectionNode.IsEmpty(node))
            {
                // The member's X axis is compared with downward vertical (-Z). After folding, the
                // angle is 0 for a vertical member and 90 for a horizontal one.
                var structureData = node.Zones.ElementAt(index).Parent as StructureData;

                var destVector = structureData.XAxis;
                // The reversed Z vector is Dynamo geometry created here, so the using block
                // disposes it. XAxis belongs to the StructureData and is left alone.
                using (var startVector = Vector.ZAxis().Reverse())
                {
                    double angle = destVector.AngleWithVector(startVector);

                    if (angle > 90)
                    {
                        angle = 180 - angle;
                    }

                    if (IsInRange(angle, rangeStart, rangeEnd))
                    {
                        d[Accepted] = node;
                    }
                    else
                    {
                        d[Rejected] = node;
                    }
                }
            }
            return d;
        }


        /// <summary>
        /// Tests how far a member rises from horizontal, using the same slant computation as
        /// BySlantAngle.
        /// </summary>
        [MultiReturn(new[] { Accepted, Rejected })]
        public static Dictionary<string, ConnectionNode> BySlopeAngle(ConnectionNode node, int index = 0, double rangeStart = 0, double rangeEnd = 0)
        {
            //asserting range
            if (rangeStart > rangeEnd)
            {
                throw new ArgumentException(Properties.Resources.InvalidRange_Exception);
            }

            var d = new Dictionary<string, ConnectionNode>()
            {
                {Accepted, ConnectionNode.EmptyNode },
                {Rejected, ConnectionNode.EmptyNode },
            };

            if (!ConnectionNode.IsEmpty(node))
            {
                var structureData = node.Zones.ElementAt(index).Parent as StructureData;

                var destVector = structureData.XAxis;
                using (var startVector = Vector.ZAxis().Reverse())
                {
                    double angle = destVector.AngleWithVector(startVector);

                    if (angle > 90)
                    {
                        angle = 180 - angle;
                    }

                    // Slope is the complement of slant, so a horizontal member gives 0 and a
                    // vertical one 90. For example, a member rising 30 degrees meets -Z at 120,
                    // which folds to 60 and yields 30.
                    angle = 90 - angle;

                    if (IsInRange(angle, rangeStart, rangeEnd))
                    {
                        d[Accepted] = node;
                    }
                    else
                    {
                        d[Rejected] = node;
                    }
                }
            }

            return d;
        }
        /// <summary>
        /// Tests a numeric analysis result read for the zone against the range; a missing result
        /// throws instead of rejecting the node.
        /// </summary>
        [MultiReturn(new[] { Accepted, Rejected })]
        public static Dictionary<string, ConnectionNode> ByAnalysisResults(ConnectionNode node, int index, string resultType,
            string analysisResult, double rangeStart = 0, double rangeEnd = 0)
        {
            // The time from here to the end of the call, including calls on empty nodes, is added
            // to the static total below; a throw skips that addition.
            var start = DateTime.Now;
            if (rangeStart > rangeEnd)
            {
                throw new ArgumentException(Properties.Resources.InvalidRange_Exception);
            }

            // resultType is uppercased before Enum.TryParse. Both argument checks run before the
            // empty-node test, so bad arguments throw even for an empty node.
            if (!Enum.TryParse(resultType.ToUpper(), out ResultType outResultType))
            {
                throw new ArgumentException(Properties.Resources.InvalidResultType_Exception);
            }

            var d = new Dictionary<string, ConnectionNode>()
            {
                {Accepted, ConnectionNode.EmptyNode },
                {Rejected, ConnectionNode.EmptyNode },
            };

            if (!ConnectionNode.IsEmpty(node))
            {
                // The analysis-result name is checked only for non-empty nodes. Unlike
                // Zone.GetAnalysisResults, this method does not reject Body zones; they go
                // straight to the structural model service.
                AnalysysResultBuilder.AssertInvalidAnalysisResult(analysisResult);
                var zone = node.Zones.ElementAt(index);
                bool resultSuccess = AppResolver.Resolve<IStructuralModelAccess>().GetAnalysisResult(zone,
                    outResultType, analysisResult, out double result);
                if(!resultSuccess)
                {
                    throw new Exception(Properties.Resources.NoResultsFoundForElement_Exception);
                }

                if (IsInRange(result, rangeStart, rangeEnd))
                {
                    d[Accepted] = node;
                }
                else
                {
                    d[Rejected] = node;
                }
            }

            // The field is static, so the total grows across every call in the process.
            sCummulativeAnalysisResults += DateTime.Now - start;

            return d;
        }

        /// <summary>
        /// Accepts the node when the zone's endpoint is the lower end of its member for "Bottom",
        /// or the upper end for any other position text.
        /// </summary>
        [MultiReturn(new[] { Accepted, Rejected })]
        public static Dictionary<string, ConnectionNode> ByVerticalPosition(ConnectionNode node, int index = 0, string position = "Bottom")
        {
            var d = new Dictionary<string, ConnectionNode>()
            {
                {Accepted, ConnectionNode.EmptyNode },
                {Rejected, ConnectionNode.EmptyNode },
            };

            if (!ConnectionNode.IsEmpty(node))
            {
                var zone = node.Zones.ElementAt(index);
                var structureData = zone.Parent as StructureData;

                var start = Utils.ToAstPoint(structureData.Start, false);
                var end = Utils.ToAstPoint(structureData.End, false);

                // Only Start and End zones give a point to test. A Body zone leaves wishedPoint
                // null, so the node lands in neither output.
                Point3d wishedPoint = null;
                switch(zone.Type)
                {
                    case Zone.Zone_Type.Start:
                        wishedPoint = start;
                        break;
                    case Zone.Zone_Type.End:
                        wishedPoint = end;
                        break;
                    case Zone.Zone_Type.Body:
                        break;
                }

                if(wishedPoint != null)
                {
                    // The member's own start and end are passed, so the test asks whether this
                    // zone's endpoint is the lower or the upper end of its member.
                    if (IsPointAtVerticalPosition(start, end, wishedPoint, position))
                    {
                        d[Accepted] = node;
                    }
                    else
                    {
                        d[Rejected] = node;
                    }
                }
            }

            return d;
        }

        /// <summary>
        /// Axis names match regardless of case, so "X" and "x" are the same. Any other text,
        /// including an empty string, throws with the name in the message.
        /// </summary>
        private static Vector GetBeamSysVector(StructureData beam, string axis)
        {
            switch(axis.ToLower())
            {
                case "x":
                    return beam.XAxis;
                case "y":
                    return beam.YAxis;
                case "z":
                    return beam.ZAxis;
                default:
                    throw new ArgumentException(string.Format(Properties.Resources.InvalidBeamAxis_Exception, axis));
            }
        }

        /// <summary>
        /// Converts the member's Dynamo start and end points to AdvanceSteel points and builds the
        /// segment used for midpoint and closest-point queries.
        /// </summary>
        private static Autodesk.AdvanceSteel.Geometry.LineSeg3d GetBeamAsLineSeg(StructureData beam)
        {
            var dynStart = beam.Start;
            var dynEnd = beam.End;
            var start = Utils.ToAstPoint(dynStart, false);
            var end = Utils.ToAstPoint(dynEnd, false);
            var ls = new Autodesk.AdvanceSteel.Geometry.LineSeg3d(start, end);
            return ls;
        }
        /// <summary>
        /// Inclusive range check widened by the tolerance at both ends. For example, the range
        /// 30..60 accepts 59.99995 and 60.00005 but rejects 60.001.
        /// </summary>
        private static bool IsInRange(double valueToCheck, double rangeStart, double rangeEnd, double tolerance = 0.0001)
        {
            return rangeStart - tolerance <= valueToCheck && valueToCheck <= rangeEnd + tolerance;
        }

        /// <summary>
        /// Members whose end heights differ by no more than 0.0001 count as level and pass for any
        /// position and any point. Otherwise "bottom" (in any case) picks the lower end and any
        /// other text picks the upper end. For example, with start z 0, end z 3 and wishedPoint at
        /// the end, "Top" gives true and "Bottom" gives false.
        /// </summary>
        internal static bool IsPointAtVerticalPosition(Point3d start, Point3d end, Point3d wishedPoint, string position = "Bottom")
        {
            bool isAtPosition = false;
            double zStart = start.z;
            double zEnd = end.z;
            if(Math.Abs(zStart - zEnd) > 0.0001)
            {
                string pos_lower = position.ToLower();
                if (pos_lower == "bottom")
                {
                    var bottomPoint = zStart < zEnd ? start : end;
                    if(bottomPoint.DistanceTo(wishedPoint) <= 0.0001)
                    {
                        isAtPosition = true;
                    }
                }
                else
                {
                    var topPoint = zStart < zEnd ? end : start;
                    if (topPoint.DistanceTo(wishedPoint) <= 0.0001)
                    {
                        isAtPosition = true;
                    }
                }
            }
            else
            {
                isAtPosition = true;
            }

            return isAtPosition;
        }

        /// <summary>
        /// Running total of time spent in ByAnalysisResults, added to at the end of each call that
        /// does not throw.
        /// </summary>
        private static TimeSpan sCummulativeAnalysisResults = new TimeSpan();
    }
}
