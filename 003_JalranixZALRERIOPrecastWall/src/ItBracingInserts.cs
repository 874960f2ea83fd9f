/*
 * Places bracing insert family instances on the wall parts of a precast wall assembly. Each
 * horizontal lifter gets one insert, shifted vertically and then slid sideways until it clears
 * openings and wall edges. Create reads the assembly, lifter ids and bracing insert settings from
 * the product config, and returns null if anything is missing. run picks the view-side and
 * opposite parts and calls runForPart for each side the placement setting selects; runForPart
 * builds the part's 2D profiles, shrinks them by the configured clearances, moves each lifter
 * point with moveToValidPosition, and hands it to placeIt, which hosts the instance on the nearest
 * matching face. Each new instance is added to the assembly, tagged with ItBracingInsertData and
 * recorded in the assembly data; delete removes these inserts again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalranix.ZALRERIO.Config;
using Autodesk.Revit.DB;
using Jalranix.ZALRERIO.Geometry;
using Jalranix.ZALRERIO.Events;

namespace Jalranix.ZALRERIO.PrecastWall
{
    /// <summary>
    /// State is filled by initInstance; the constructor is protected, so instances come from Create
    /// or from subclasses, which can override addAdditionalInvalidAreas.
    /// </summary>
    public class ItBracingInserts
    {
        protected Autodesk.Revit.DB.Document m_doc;
        protected AssemblyInstance m_assembly;
        /// <summary>
        /// Normal of the view side; run negates it for the opposite part.
        /// </summary>
        protected ItGeVector3d m_viewSideNormal;
        /// <summary>
        /// Ids of lifter elements; runForPart looks each up again and places at most one insert per
        /// lifter.
        /// </summary>
        protected List<string> m_liftersIds;
        /// <summary>
        /// Captured once at init; selectInnerPosition uses its midpoint.
        /// </summary>
        protected ItGeBoundBlock3d m_worldExtents;
        protected ProductType m_productType;
        protected ItWallAssembly m_assemblyData;
        /// <summary>
        /// Set from the PositionBracingInserts config string; Undefined makes initInstance fail.
        /// </summary>
        protected enum Placement
        {
            Undefined,
            OnViewSide,
            OnOpposite,
            OnBothSides
        }
        protected Placement m_placement;
        /// <summary>
        /// Clearances in feet; when the config node is absent they default to 0.1 m and 0.2 m
        /// converted to feet.
        /// </summary>
        protected double m_minDistanceToOpening;
        protected double m_minDistanceToWallEdge;
        protected string m_familyName;
        protected string m_familyTypeName;
        protected FamilySymbol m_familySymbol;
        /// <summary>
        /// True means the vertical distance is measured down from the lifter point; false means up
        /// from the bottom of the assembly.
        /// </summary>
        protected bool m_isDistanceToTop;
        /// <summary>
        /// Either an absolute config value or a percentage of the assembly's local height, see
        /// readConfigValues.
        /// </summary>
        protected double m_verticalDistance;

        /// <summary>
        /// Element handed to ElementsRemoval in delete.
        /// </summary>
        private Element m_elem;

        private const string _strContourNotFound = "Contour with maximum area not found";

        /// <summary>
        /// Creates instance
        /// </summary>
        /// <param name="elemInfo">element information</param>
        /// <returns>new instance or null if parameters are not valid</returns>
        public static ItBracingInserts Create(ItElemInfo elemInfo)
        {
            ItBracingInserts inst = new ItBracingInserts();
            // Config is loaded from the document of the passed element, so elemInfo.elem must be
            // non-null here even though initInstance checks it later.
            ItConfig cfg = new ItConfig(elemInfo.elem.Document);
            ItXmlConfig config = cfg.GetOrCreate();
            bool bInit = initInstance(elemInfo, inst, config);
            if (!bInit)
            {
                return null;
            }
            return inst;
        }

        protected static bool initInstance(ItElemInfo elemInfo, ItBracingInserts instance, ItXmlConfig config)
        {
            if (elemInfo == null || elemInfo.assembly == null)
            {
                return false;
            }
            // The 'as' cast yields null for assembly data that is not an ItWallAssembly, which the
            // check below rejects.
            instance.m_assemblyData = elemInfo.assemblyData as ItWallAssembly;
            instance.m_assembly = elemInfo.assembly;
            instance.m_doc = instance.m_assembly.Document;
            instance.m_worldExtents = instance.m_assembly.getWorldExtents();
            instance.m_productType = instance.m_assembly.productType();
            instance.m_viewSideNormal = instance.m_assembly.getViewsideNormal();
            instance.m_elem = elemInfo.elem;

            if (instance.m_assemblyData == null || instance.m_worldExtents == null || instance.m_viewSideNormal == null || instance.m_elem == null ||
                !instance.m_productType.isWall())
            {
                return false;
            }
            instance.m_liftersIds = instance.m_assemblyData.liftersIds;
            // readConfigValues needs m_assembly and m_productType already set: it builds the
            // config path from the product type and reads the local height from the assembly.
            readConfigValues(instance, config);

            // Fails when there are no lifters, the position string was not recognised, or a family
            // or type name is blank.
            if (instance.m_liftersIds.none() || instance.m_placement == Placement.Undefined ||
              string.IsNullOrWhiteSpace(instance.m_familyName) || string.IsNullOrWhiteSpace(instance.m_familyTypeName))
            {
                return false;
            }

            // A symbol that cannot be found leaves m_familySymbol null, which fails
            // initialization.
            getFamilySymbol(instance);

            if (instance.m_familySymbol == null)
            {
                return false;
            }

            return true;
        }

        protected ItBracingInserts() { }

        private static void getFamilySymbol(ItBracingInserts instance)
        {
            instance.m_familySymbol = instance.m_doc.getSymbol(instance.m_productType, FamilyGroup.Cast, instance.m_familyName, instance.m_familyTypeName,
                LoadBehaviour.CastImport);
        }

        private static void readConfigValues(ItBracingInserts instance, ItXmlConfig config)
        {
            // Settings live under the product's base path plus "Element", in its BracingInserts
            // child.
            ItCfgNode elemCfgNode = config.rootNode[ItConfig.getBasePathForProduct(instance.m_productType) + "Element"];
            ItCfgNode liftNode = elemCfgNode["BracingInserts"];

            // Any value other than this exact string means the distance is measured from the
            // bottom edge.
            instance.m_isDistanceToTop = "cfgDistanceBracingInsertToUpperEdge" == liftNode["DistanceBracingInsertsTo"].value;

            if (liftNode["MinDistanceInPercent"].valueAsBool)
            {
                // Percent mode: a local height of 3.0 with PercentBracingInserts 20 gives 3.0 * 20
                // / 100 = 0.6.
                instance.m_verticalDistance = instance.m_assembly.getLocalExtents().height*liftNode["PercentBracingInserts"].value.asDoubleCfg()/
                                              100;
            }
            else
            {
                instance.m_verticalDistance = liftNode["DistanceBracingInserts"].value.asDoubleCfg();
            }

            string strPositionValue = liftNode["PositionBracingInserts"].value;
            if (strPositionValue == "cfgBracingInsertPositionOnViewSide")
            {
                instance.m_placement = Placement.OnViewSide;
            }
            else if (strPositionValue == "cfgBracingInsertPositionOnBothSide")
            {
                instance.m_placement = Placement.OnBothSides;
            }
            else if (strPositionValue == "cfgBracingInsertPositionOnOppositeToViewSide")
            {
                instance.m_placement = Placement.OnOpposite;
            }
            else
            {
                instance.m_placement = Placement.Undefined;
            }
            var nodeMinDistanceToOpening = liftNode["MinDistanceBracingToOpening"];
            instance.m_minDistanceToOpening = nodeMinDistanceToOpening != null ? nodeMinDistanceToOpening.value.asDoubleCfg() : 0.1.MeterToFeet();
            var nodeMinDistanceToWallEdge = liftNode["MinDistanceBracingToWallEdge"];
            instance.m_minDistanceToWallEdge = nodeMinDistanceToWallEdge != null ? nodeMinDistanceToWallEdge.value.asDoubleCfg() : 0.2.MeterToFeet();
            // Family and type names come from a nested BracingInserts node inside the
            // BracingInserts node.
            ItCfgNode node = liftNode["BracingInserts"];
            instance.m_familyName = node["FamilyName"].value;
            instance.m_familyTypeName = node["FamilyType"].value;
        }

        public bool run()
        {
            // Results are OR-combined, so run returns true if either side reports success.
            bool bRes = false;
            Part viewSidePart;
            Part oppositePart;
            getViewSideAndOppositePart(out viewSidePart, out oppositePart);

            // With no parts there is nothing to place, and this counts as success.
            if (viewSidePart == null && oppositePart == null)
            {
                return true;
            }

            if (m_placement == Placement.OnViewSide || m_placement == Placement.OnBothSides)
            {
                bRes |= runForPart(viewSidePart, m_viewSideNormal);
            }

            if (m_placement == Placement.OnOpposite || m_placement == Placement.OnBothSides)
            {
                // The opposite part is handled with the reversed normal so the insert goes on its
                // outward face.
                bRes |= runForPart(oppositePart, m_viewSideNormal.negative());
            }

            // Regenerates once after all instances are created so the document geometry reflects
            // them.
            m_doc.Regenerate();
            return bRes;
        }

        private bool runForPart(Part part, ItGeVector3d viewSideNormal)
        {
            // Starts true and is AND-combined with each placement result below.
            bool bRes = true;

            if (part == null)
            {
                return false;
            }
            RevitElement<Part> partEveryThingRevitElem = new RevitElement<Part>(part);
            // The second argument is true only when the call came with m_viewSideNormal itself,
            // that is for the view side.
            viewSideNormal = partEveryThingRevitElem.GetFaceNormalForDBW(viewSideNormal, viewSideNormal == m_viewSideNormal);
            List<ItGePolyline2d> originalPartProfiles = getOriginalPartProfile(part, viewSideNormal);
            if (originalPartProfiles == null)
            {
                return false;
            }
            List<ItGePolyline2d> contoursToBeChecked = new List<ItGePolyline2d>();

            // With several profiles, every hole is kept but only the outer contour with the
            // largest area; other outer contours are dropped from the check.
            if (originalPartProfiles.Count > 1)
            {
                List<ItGePolyline2d> holes, contours;
                originalPartProfiles.split(contour => contour.isHole, out holes, out contours);
                holes.ForEach(holeContour => contoursToBeChecked.Add(holeContour));

                ItGePolyline2d contourWithmaxArea = ItGeometryExtensions.GetContourWithMaxArea(contours);
                if (contourWithmaxArea != null)
                    contoursToBeChecked.Add(contourWithmaxArea);
                else
                    ItDebug.assert(false, _strContourNotFound);
            }
            else if (originalPartProfiles.Count == 1)
                contoursToBeChecked.Add(originalPartProfiles.First());

            // Clearances are applied before subclasses add their areas, so added areas are not
            // offset.
            applyMinDistances(contoursToBeChecked);

            addAdditionalInvalidAreas(contoursToBeChecked);

            // Holds points already used, so two lifters that resolve to an equal point produce
            // only one insert.
            List<ItGePoint3d> precastPoints = new List<ItGePoint3d>();

            foreach (string id in m_liftersIds)
            {
                Element lifter = m_doc.GetElement(id);
                if (lifter != null)
                {
                    ItGePoint3d point = getLifterPosition(lifter);
                    var ilwData = lifter.load<ItLiftersWallData>(ItBase.guid);
                    // Only lifters with horizontal position data and a point location get an
                    // insert.
                    if (ilwData != null && Position.Horizontal == ilwData.position && point != null)
                    {
                        bool stillInvalid;

                        if (m_isDistanceToTop)
                        {
                            // Measured from the top: the lifter point moves down, e.g. z 12.0 with
                            // distance 1.5 gives 10.5.
                            point.z -= m_verticalDistance;
                        }
                        else
                        {
                            ItGeBoundBlock3d bbox = m_assembly.getWorldExtents();
                            // Measured from the bottom: z is the assembly's current minimum z plus
                            // the distance, e.g. 10.0 + 1.5 = 11.5.
                            point.z = bbox.minPoint.z + m_verticalDistance;
                        }

                        // If no valid position was found, the start point is kept and stillInvalid
                        // makes placeIt post a failure.
                        point = moveToValidPosition(part, contoursToBeChecked, point, out stillInvalid);
                        if (!precastPoints.Contains(point))
                        {
                            // placeIt runs for every point; once one placement fails, bRes
                            // stays false while the remaining points are still placed.
                            bRes = placeIt(part, point, viewSideNormal, stillInvalid) && bRes;
                            precastPoints.Add(point);
                        }
                    }
                }
            }
            return bRes;
        }

        private void applyMinDistances(List<ItGePolyline2d> profiles)
        {
            List<ItGePolyline2d> holes, contours;
            // Relies on isHole flags set by markHoles in getOriginalPartProfile.
            profiles.split(pl => pl.isHole, out holes, out contours);
            // Holes are moved by the opening clearance and outer contours by the negated wall-edge
            // clearance in their first two arguments, so the remaining valid area keeps both
            // distances.
            holes.ForEach(pl => pl.move(m_minDistanceToOpening));
            contours.ForEach(pl => pl.move(-m_minDistanceToWallEdge, -m_minDistanceToWallEdge, 0, 0, null));
        }

        /// <summary>
        /// Returns null for lifters without a point location; runForPart then skips them.
        /// </summary>
        private ItGePoint3d getLifterPosition(Element lifter)
        {
            Location location = lifter.Location;
            LocationPoint locationPoint = location as LocationPoint;
            if (locationPoint == null)
            {
                return null;
            }
            return locationPoint.Point.asPoint();
        }

        private void getViewSideAndOppositePart(out Part viewSidePart, out Part oppositePart)
        {
            // The outer shell is the view side, falling back to the inner shell when there is no
            // outer part; with only an inner part, both outputs are the same part.
            oppositePart = m_assembly.getPartOfShellType(ShellType.Inner);
            var part = m_assembly.getPartOfShellType(ShellType.Outer);
            if (part == null)
            {
                part = oppositePart;
            }
            viewSidePart = part;

            // getFirstShellIsViewSide returns false, so the swap below does not run.
            bool firstShellIsViewSide = getFirstShellIsViewSide();
            if (firstShellIsViewSide)
            {
                Part temp = oppositePart;
                oppositePart = viewSidePart;
                viewSidePart = temp;
            }
        }

        private bool getFirstShellIsViewSide()
        {
            return false;
        }

        private bool placeIt(Part part, ItGePoint3d point, ItGeVector3d normal, bool isInvalidPosition)
        {
            bool bRes = false;

            ItGePoint3d placementPoint;
            Reference reference;
            // A null reference means no face was hit; then nothing is created and placeIt returns
            // false.
            getFaceForInsert((RevitElement<Part>)part, point, normal, out placementPoint, out reference);
            bRes = reference != null;
            if (bRes)
            {
                // Horizontal direction in the face plane; e.g. normal (0,-1,0) crossed with Z
                // (0,0,1) gives (-1,0,0).
                ItGeVector3d axis = normal.crossProduct(ItGeVector3d.kZAxis);
                FamilyInstance insert = m_doc.createNewFamilyInstance(reference, placementPoint, axis, m_familySymbol, part.Id);

                // The instance is still created at the invalid position; a failure is posted
                // against the part, with a separate message for girders.
                if (isInvalidPosition)
                {
                    if (part.productType() == ProductType.Girder)
                    {
                        ItFailures.PostFailure(ItFailures.BushingOnTopOfGirder, part.Id);
                    }
                    else
                    {
                        ItFailures.PostFailure(ItFailures.BushingsNoValidPositions, part.Id);
                    }
                }

                // The insert joins the assembly before its data is written, and only non-null
                // inserts are added.
                addInsertToAssembly(insert);
                setInsertData(part, point, isInvalidPosition, insert);
                bRes = insert != null;
                if (insert != null)
                {
                    // Raises the creation event only for an instance that exists.
                    SplitIntEvents.OnInternalLifterBracingCreated(insert.Id);
                }
            }
            return bRes;
        }

        private void addInsertToAssembly(FamilyInstance insert)
        {
            if (insert == null)
            {
                return;
            }
            m_assembly.AddMemberIds(new[] { insert.Id });
        }

        private void getFaceForInsert(RevitElement<Part> part, ItGePoint3d point, ItGeVector3d normal, out ItGePoint3d placementPoint, out Reference reference)
        {
            placementPoint = null;
            reference = null;
            ItSolid solid = part.getSolid(false);
            List<ItGePolyline2d> profiles = solid.asPolyList(m_doc);

            BoundingBoxXYZ boundingBoxXYZ = solid.Solid.GetBoundingBox();
            // The line starts behind the point, against the normal, by 1.1 times the Y extent of
            // the solid's bounding box; e.g. a Y extent of 0.5 starts 0.55 back, so the start lies
            // outside the part along that axis.
            ItGePoint3d startPoint = point - normal * (boundingBoxXYZ.Max.Y - boundingBoxXYZ.Min.Y) * 1.1;
            ItGeLine3d line = new ItGeLine3d(startPoint, normal);
            List<ItGePoint3d> intersectPnts;
            // No intersection posts a failure and leaves both outputs null.
            bool bIntersect = line.intersectWith(profiles, out intersectPnts);

            if (!bIntersect)
            {
                ItFailures.PostFailure(ItFailures.BushingsNoValidPositions, part.Id);
                return;
            }

            // Each intersection point carries a stable reference string that is parsed back into a
            // Reference and then into a face.
            Func<ItGePoint3d, Reference> getReference = p => Reference.ParseFromStableRepresentation(m_doc, p.reference);
            Func<ItGePoint3d, PlanarFace> getPlanarFace = p => part.Element.GetGeometryObjectFromReference(getReference(p)) as PlanarFace;
            Func<ItGePoint3d, Tuple<ItGePoint3d, PlanarFace>> makeTuple = p => Tuple.Create(p, getPlanarFace(p));
            // Keeps only planar faces whose normal points the same way as the line, that is faces
            // seen from their outer side.
            Func<Tuple<ItGePoint3d, PlanarFace>, bool> isNormal = t => t.Item2 != null && t.Item2.FaceNormal.IsSameDirection(normal);
            Func<Tuple<ItGePoint3d, PlanarFace>, double> getDistance = t => (t.Item1 - startPoint).length();

            var tupleEnum = intersectPnts.Select(makeTuple).Where(isNormal);
            var tupleList = tupleEnum.ToList<Tuple<ItGePoint3d, PlanarFace>>();
            // Sorted by distance from the start point, so the first matching face hit along the
            // line wins.
            tupleList.Sort(delegate(Tuple<ItGePoint3d, PlanarFace> left, Tuple<ItGePoint3d, PlanarFace> right) { return getDistance(left).CompareTo(getDistance(right)); });
            var firstTuple = tupleList.FirstOrDefault();
            if (firstTuple.isNotNull())
            {
                placementPoint = firstTuple.Item1;
                reference = getReference(placementPoint);
            }
            // Also posts a failure when hits exist but none is on a matching face.
            if (reference.isNull())
            {
                ItFailures.PostFailure(ItFailures.BushingsNoValidPositions, part.Id);
                return;
            }
        }

        private void setInsertData(Part part, ItGePoint3d point, bool isInvalidPosition,
          FamilyInstance insert)
        {
            // Missing inputs skip all tagging silently.
            if (part == null || point == null || insert == null)
            {
                return;
            }
            insert.setPrecastElementType(PrecastElementType.BracingInsert);
            insert.setShellType((RevitElement<Part>)part);
            insert.setMountingPartSide();
            ItBracingInsertData data = createBracingInsertData((RevitElement<Part>)part, point, isInvalidPosition);
            insert.save(data);

            if (m_assemblyData != null)
            {
                // The warning flag only turns on: once an invalid position was seen it stays true.
                m_assemblyData.warnedForInvalidBracingPositions = m_assemblyData.warnedForInvalidBracingPositions || isInvalidPosition;
                // The unique id is recorded so the assembly data lists every bracing insert it
                // owns.
                m_assemblyData.bracingInsertIds.Add(insert.UniqueId);
            }
        }

        private static ItBracingInsertData createBracingInsertData(RevitElement<Part> part, ItGePoint3d point, bool isInvalidPosition)
        {
            ItBracingInsertData data = new ItBracingInsertData(point);
            data.hostMayNotBeNull = true;
            data.isIdatCreated = true;
            data.resetWithPart = true;
            // The insert point is stored in the part's local coordinates via its inverse ecs, so
            // it can be recomputed when the part moves.
            data.insertPoint = part.ecsInverse() * point;
            data.uniqueOwner = part.UniqueId;
            data.invalidPositionWarningDispatched = isInvalidPosition;
            return data;
        }

        /// <summary>
        /// Two candidates walk outward from the start, one left and one right. An invalid candidate
        /// jumps to the edge of the profile it violates, and the nearer valid candidate (2D
        /// distance from the start) is returned; ties go to selectInnerPosition. After 100 rounds
        /// without a valid candidate, the start position is returned with stillInvalid set.
        /// </summary>
        private ItGePoint3d moveToValidPosition(Part part, List<ItGePolyline2d> profiles, ItGePoint3d startPosition, out bool stillInvalid)
        {
            stillInvalid = false;
            ItGePoint3d currentLeftPosition = startPosition;
            ItGePoint3d currentRightPosition = startPosition;
            double lastHoleLeftDistance = double.MaxValue;
            double lastHoleRightDistance = double.MaxValue;
            int iMaxCount = 100;
            for (int i = 0; i < iMaxCount; i++)
            {
                ItGePolyline2d checkProfileLeft, checkProfileRight;
                bool leftValidPosition = isValidPosition(currentLeftPosition, profiles, out checkProfileLeft);
                bool rightValidPosition = isValidPosition(currentRightPosition, profiles, out checkProfileRight);
                var leftDistance = currentLeftPosition.convert2d().distanceTo(startPosition.convert2d());
                var rightDistance = currentRightPosition.convert2d().distanceTo(startPosition.convert2d());
                if (leftValidPosition && rightValidPosition && leftDistance.Eq(rightDistance))
                {
                    return selectInnerPosition(currentLeftPosition, currentRightPosition);
                }
                if (leftValidPosition)
                {
                    // Accepts a farther valid left candidate when the right one is invalid and its
                    // distance has not changed since the last round, i.e. it is stuck. E.g. left
                    // valid at 2.0, right invalid at 1.0 in two rounds in a row: the second round
                    // returns left.
                    if (leftDistance.Le(rightDistance) || (!rightValidPosition && lastHoleLeftDistance.Eq(rightDistance)))
                    {
                        return currentLeftPosition;
                    }
                }
                if (rightValidPosition)
                {
                    if (rightDistance.Le(leftDistance) || (!leftValidPosition && lastHoleRightDistance.Eq(leftDistance)))
                    {
                        return currentRightPosition;
                    }
                }

                if (!leftValidPosition)
                {
                    currentLeftPosition = movePosition(currentLeftPosition, checkProfileLeft, Position.Left);
                }
                if (!rightValidPosition)
                {
                    currentRightPosition = movePosition(currentRightPosition, checkProfileRight, Position.Right);
                }

                // Each side stores the other side's distance so the next round can tell whether
                // that side moved.
                lastHoleLeftDistance = rightDistance;
                lastHoleRightDistance = leftDistance;
            }
            stillInvalid = true;
            return startPosition;
        }

        /// <summary>
        /// On a tie, prefers the candidate closer to the midpoint of the world extents, and left
        /// when both are equally close.
        /// </summary>
        private ItGePoint3d selectInnerPosition(ItGePoint3d left, ItGePoint3d right)
        {
            ItGePoint3d midPoint = m_worldExtents.midPoint;
            var leftDistance = (left - midPoint).length();
            var rightDistance = (right - midPoint).length();
            if (leftDistance.Le(rightDistance))
            {
                return left;
            }
            return right;
        }

        private ItGePoint3d movePosition(ItGePoint3d point, ItGePolyline2d profile, Position direction)
        {
            // Works in the profile's own coordinates and casts a line along its X axis through the
            // point.
            ItGePoint3d inProfilePoint = profile.ecsInverse*point;
            ItGePoint2d startPosition = inProfilePoint.convert2d();
            ItGeLine2d line = new ItGeLine2d(startPosition, ItGeVector2d.kXAxis);

            List<ItGePoint2d> intersetPoints;
            if (!profile.intersectWith(line, out intersetPoints))
            {
                // Without intersections the point stays where it is, so the next round sees the
                // same distance.
                return point;
            }

            List<Tuple<ItGePoint2d, double>> positionOffsetTuples = intersetPoints.Select((p) => Tuple.Create(p, p.x - startPosition.x)).ToList();
            positionOffsetTuples.Sort((left, right) => left.Item2.CompareTo(right.Item2));

            // Left takes the nearest crossing at or before the point (largest offset not above
            // zero); right takes the nearest at or after it.
            Tuple<ItGePoint2d, double> validOffset = direction == Position.Left ?
              positionOffsetTuples.LastOrDefault((t) => t.Item2.Le(0, -1)) :
              positionOffsetTuples.FirstOrDefault((t) => t.Item2.Ge(0, -1));

            ItGePoint2d validPoint = validOffset != null ? validOffset.Item1 : startPosition;

            // The result has z 0 in profile coordinates and so lies in the profile's plane after
            // mapping back by ecs.
            ItGePoint3d movedPoint = new ItGePoint3d(validPoint.x, validPoint.y, 0);
            ItGePoint3d outMovedPoint = profile.ecs*movedPoint;
            return outMovedPoint;
        }

        private bool isValidPosition(ItGePoint3d point, IEnumerable<ItGePolyline2d> profiles, out ItGePolyline2d violatingProfile)
        {
            violatingProfile = null;
            bool bValidPosition = true;

            // Stops at the first violating profile and reports it so movePosition knows which
            // boundary to jump to.
            foreach (var profile in profiles)
            {
                bValidPosition &= isValidInProfile(point, profile);
                if (!bValidPosition)
                {
                    violatingProfile = profile;
                    break;
                }
            }
            return bValidPosition;
        }

        private bool isValidInProfile(ItGePoint3d point, ItGePolyline2d profile)
        {
            bool bPointInside = profile.isInside(point, !profile.isHole);
            // XOR flips the test for holes: inside a contour is valid, inside a hole is invalid.
            bool bValidPoint = bPointInside ^ profile.isHole;
            return bValidPoint;
        }

        private List<ItGePolyline2d> getOriginalPartProfile(Part part, ItGeVector3d normal)
        {
            ItGeVector3d inverseNormal = -normal;
            // Contours are read looking along the reversed normal, excluding families tagged
            // CombiPoint or MeshPoint; a null result makes runForPart return false.
            var contours = WallGeomUtils.getContourWithoutSpecificFamilies(part, inverseNormal, false, null, new[] { XDataType.CombiPoint, XDataType.MeshPoint });
            if (contours == null)
            {
                return null;
            }
            // Marks holes so the isHole flags used by split and isValidInProfile are set.
            contours.markHoles();
            return contours;
        }

        /// <summary>
        /// Hook for subclasses to add further forbidden profiles to the list; the base class adds
        /// none.
        /// </summary>
        protected virtual void addAdditionalInvalidAreas(List<ItGePolyline2d> profilePartWithOpenings)
        {
        }

        /// <summary>
        /// Deletes all data for operation.
        /// Should be called if operation is not applying and real data should be erased.
        /// </summary>
        public void delete()
        {
            // Returns without action when initialization never set the document or element.
            if (m_doc == null || m_elem == null)
            {
                return;
            }
            ElementsRemoval remover = new ElementsRemoval(m_elem);
            // Removes the elements with bracing insert XData attached to m_elem.
            remover.execute(ProcessType.Delete, XDataType.BracingInsert);
        }
    }
}
