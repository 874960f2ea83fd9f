/*
 * Creates edge reinforcement rebars along a part's 2D contour in four variants, each built from
 * ReinfEdgeBase helpers and the Overlapping length passed to its constructor. Corner bars combine
 * straight line bars with L-form bars built on the contour after it is moved. The L and straight
 * variants each call one helper. U bars begin at the edge whose endpoints come first when contour
 * points are sorted along the part's normal, add a straight bar on the edge before it, then walk
 * the other edges alternating straight and segmented bars. Each variant returns the rebar ids it
 * collects and sets withError if any step fails.
 */
using Jalranix.ZALRERIO.Geometry;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

using System.Collections.Generic;
using System.Linq;

namespace Jalranix.ZALRERIO.Reinforcement
{
    public class ReinfEdgeCorner : ReinfEdgeBase
    {
        public ReinfEdgeCorner(double overlapping) : base(overlapping) { }

        public override IEnumerable<ElementId> CreateEdgeReinfOnContour(RevitElement<Part> part, AssemblyInstance assembly, ItGePolyline2d contur, RebarBarType barType, out bool withError)
        {
            var lstOfRebarsIds = new List<ElementId>();

            // Straight line bars come first and their error flag seeds withError. The L-form
            // step's flag is ORed in afterwards, so a failure in either step is reported.
            var straightBarIds = this.CreateLineRebars(part, assembly, contur, barType, out var stepWithError);
            lstOfRebarsIds.AddRange(straightBarIds);
            withError = stepWithError;
            var barRadius = barType.BarModelDiameter;
            // The L-form bars are built on the contour after it has been moved by minus the bar
            // model diameter, the value held in barRadius.
            contur.move(-barRadius);
            // Passing true here, against false in ReinfEdgeLBars, is the only difference between
            // the two L-form calls.
            var contourIds = this.CreateReinforcementLForm(part, assembly, contur, barType, true, out stepWithError);
            withError |= stepWithError;
            lstOfRebarsIds.AddRange(contourIds);
            return lstOfRebarsIds;
        }
    }

    /// <summary>
    /// Builds only the L-form bars, passing false where ReinfEdgeCorner passes true.
    /// </summary>
    public class ReinfEdgeLBars : ReinfEdgeBase
    {
        public ReinfEdgeLBars(double overlapping) : base(overlapping) { }

        public override IEnumerable<ElementId> CreateEdgeReinfOnContour(RevitElement<Part> part, AssemblyInstance assembly, ItGePolyline2d contur, RebarBarType barType, out bool withError)
        {
            return this.CreateReinforcementLForm(part, assembly, contur, barType, false, out withError);
        }
    }

    /// <summary>
    /// Builds only straight line bars along the contour.
    /// </summary>
    class ReinfEdgeStraightBars : ReinfEdgeBase
    {
        public ReinfEdgeStraightBars(double overlapping) : base(overlapping) { }

        public override IEnumerable<ElementId> CreateEdgeReinfOnContour(RevitElement<Part> part, AssemblyInstance assembly, ItGePolyline2d contur, RebarBarType barType, out bool withError)
        {
            return this.CreateLineRebars(part, assembly, contur, barType, out withError);
        }
    }

    /// <summary>
    /// Builds U-shaped stirrups around the contour. The lowest edge and every second edge after it
    /// get a bar sketched from several segments, and the edges between them get straight bars.
    /// </summary>
    class ReinfEdgeUBars : ReinfEdgeBase
    {
        public ReinfEdgeUBars(double overlapping) : base(overlapping) { }

        public override IEnumerable<ElementId> CreateEdgeReinfOnContour(RevitElement<Part> part,
                                                                                        AssemblyInstance assembly,
                                                                                        ItGePolyline2d contour,
                                                                                        RebarBarType barType,
                                                                                        out bool withError)
        {
            var bReinforcementIsValid = true;

            withError = false;
            // The concavity data marked here later decides which bar ends are lengthened by
            // Overlapping and which segment layout ComputeSegments picks.
            contour.MarkContourPoints(out var concavityList);

            // The part's local Z direction, found by transforming the Z axis with the part's
            // coordinate system, is the direction along which contour points are ranked to find
            // the lowest edge.
            var normal = ItGeVector3d.kZAxis;
            normal.transformBy(part.ecs());
            var barRadius = barType.BarModelDiameter;

            // Here we need to get the edges of the contour line.
            // First we need to create line from two points of contour and, for example, which points is lowest - and this bar we will use as lowest rebar forming U stirrup.

            // First of all, we need to receive first segment, from which one should start.
            // This is line, that has lower height
            var lowestEdge = WallEdgeHelper.ComputeSortedEdge(normal, contour);

            // A null edge, from null inputs or a contour with fewer than two points, ends the
            // method with an empty result and withError set.
            if (lowestEdge == null)
            {
                withError = true;
                return Enumerable.Empty<ElementId>();
            }

            var lstOfRebarsIds = new List<ElementId>();
            // U mode (true) adds an overlap piece from the previous edge as well as from the next
            // one. All segments are then sketched as one rebar.
            this.ComputeSegments(lowestEdge, contour, barRadius, concavityList, true, out var lowestSegments);
            var rebarForLowestEdge = this.SketchBarsFromCurves(lowestSegments, contour.ecs, part, assembly, barType, ref bReinforcementIsValid);
            // The error is set when curve conversion failed or no rebar was sketched. A successful
            // sketch is already added to the assembly inside SketchBarsFromCurves.
            withError |= !bReinforcementIsValid || rebarForLowestEdge.isNull();
            if (rebarForLowestEdge.isNotNull())
            {
                lstOfRebarsIds.Add(rebarForLowestEdge.Id);
            }

            // The index is looked up by reference, so lowestEdge must be the contour's own curve
            // object, which ComputeSortedEdge returns.
            var indexForLowestEdge = contour.GetIndexOfReference(lowestEdge);
            if (indexForLowestEdge < 0)
            {
                withError = true;
                return Enumerable.Empty<ElementId>();
            }
            var revitNormal = GetNormal(part);

            // The edge before the lowest one gets a straight bar here, because the later walk
            // stops before reaching it.
            var prevSegment = contour.GetPrevSegment(indexForLowestEdge);
            if (prevSegment == null)
            {
                withError = true;
                return Enumerable.Empty<ElementId>();
            }

            var straightBarOnEdge = this.CreateStraightBarForU(prevSegment, concavityList, part, contour.ecs, barType, revitNormal, assembly);
            // A missing straight bar only sets withError; the walk over the remaining edges still
            // runs.
            if (straightBarOnEdge is null)
            {
                withError = true;
            }

            // bReinforcementIsValid can only be cleared, never set back, so after this call it
            // reports a failure in any sketch made so far.
            var ids = this.SketchBarsStraightUAndL(part, assembly, indexForLowestEdge, contour, barType, concavityList, ref bReinforcementIsValid);
            withError |= !bReinforcementIsValid;
            lstOfRebarsIds.AddRange(ids);

            return lstOfRebarsIds;
        }

        /// <summary>
        /// Produces the segments of one bar for currentEdge, choosing extensions by which of its
        /// endpoints are concave. With bComputeUSegments false the previous edge is never fetched,
        /// so no overlap piece comes from it. Any failed lookup or invalid neighbour leaves
        /// lstOfSegments empty.
        /// </summary>
        private void ComputeSegments(ItGeCurve2d currentEdge, ItGePolyline2d contour, double diam, List<PointData> markedPoints, bool bComputeUSegments, out List<ItGeCurve2d> lstOfSegments)
        {
            lstOfSegments = new List<ItGeCurve2d>();
            if (currentEdge is null)
            {
                return;
            }
            var currentEdgeIndex = contour.GetIndexOfReference(currentEdge);
            if (currentEdgeIndex < 0)
            {
                return;
            }

            ItGeCurve2d prevEdge = null;
            if (bComputeUSegments)
            {
                prevEdge = contour.GetPrevSegment(currentEdgeIndex);
                if (prevEdge is null)
                {
                    return;
                }
                if (!ItCreateIron.checkValidity(prevEdge))
                {
                    return;
                }
            }

            var nextEdge = contour.GetNextSegment(currentEdgeIndex);
            if (nextEdge is null)
            {
                return;
            }
            if (!ItCreateIron.checkValidity(nextEdge))
            {
                return;
            }

            var concorTypes = PolylineHelper.GetConcavityType(currentEdge, markedPoints);
            ItGeLineSeg2d newLineWithElongation = null;
            ItGeLineSeg2d newIron = null;

            switch (concorTypes)
            {
                // Both ends concave: the edge is lengthened by Overlapping at each end. With
                // direction (1,0) and Overlapping 0.2, the edge (0,0)-(1,0) becomes
                // (-0.2,0)-(1.2,0).
                case ConcavType.CONCOR_2_SIDES:
                    this.ApplyElongation(currentEdge, true, out newLineWithElongation);
                    this.ApplyElongation(newLineWithElongation, false, out newIron);
                    lstOfSegments.Add(newIron);
                    break;
                // End point concave: the start is lengthened, and a piece of the next edge is
                // added as a second segment; both go through ApplyOffset with the bar diameter.
                case ConcavType.CONCOR_END_POINT:
                    this.ApplyElongation(currentEdge, true, out newLineWithElongation);
                    this.ApplyOverlap(nextEdge, currentEdge, diam, out newIron);
                    ItGePolyline2d.ApplyOffset(null, newLineWithElongation, newIron, diam);
                    lstOfSegments.Add(newLineWithElongation);
                    lstOfSegments.Add(newIron);
                    break;
                // Start point concave: the edge keeps its length and gets overlap pieces from both
                // neighbours. The previous-edge piece is null, and dropped, when prevEdge was not
                // fetched.
                case ConcavType.CONCOR_START_POINT:
                    this.ApplyOverlap(prevEdge, currentEdge, diam, out var newPrevEdge);
                    this.ApplyOverlap(nextEdge, currentEdge, diam, out newIron);
                    ItGePolyline2d.ApplyOffset(newPrevEdge, currentEdge, newIron, diam);
                    if (newPrevEdge != null)
                    {
                        lstOfSegments.Add(newPrevEdge);
                    }
                    lstOfSegments.Add(currentEdge);
                    lstOfSegments.Add(newIron);
                    break;
                // No concave end: an overlap piece from the previous edge, if any, precedes the
                // edge, which is lengthened by Overlapping at its end.
                case ConcavType.CONCOR_NONE:
                    this.ApplyOverlap(prevEdge, currentEdge, diam, out newLineWithElongation);
                    this.ApplyElongation(currentEdge, false, out newIron);
                    ItGePolyline2d.ApplyOffset(newLineWithElongation, newIron, null, diam);
                    if (newLineWithElongation != null)
                    {
                        lstOfSegments.Add(newLineWithElongation);
                    }
                    lstOfSegments.Add(newIron);
                    break;
                default:
                    ItDebug.assert(false, "Condition not implemented");
                    break;
            }
        }

        /// <summary>
        /// Returns the part of neighborEdge that touches the corner shared with currentEdge,
        /// reaching Overlapping − barDiam/2 times the direction from the shared point. For example,
        /// Overlapping 0.5 and barDiam 0.1 give a factor of 0.45.
        /// </summary>
        private void ApplyOverlap(ItGeCurve2d neighborEdge, ItGeCurve2d currentEdge, double barDiam, out ItGeLineSeg2d resLine)
        {
            resLine = null;
            if (neighborEdge.isNull() || currentEdge.isNull())
            {
                return;
            }

            // Here the neighbour follows currentEdge, so the piece starts at the shared corner and
            // runs forward along the neighbour.
            if (neighborEdge.startPoint == currentEdge.endPoint)
            {
                // neighborLine has to be changed   4 --------------------- 3 ---------- 2
                var newNeigborStartPoint = neighborEdge.startPoint + neighborEdge.direction * (this.Overlapping - barDiam / 2);
                resLine = new ItGeLineSeg2d(neighborEdge.startPoint, newNeigborStartPoint);
                return;
            }
            // Here the neighbour precedes currentEdge, so the piece ends at the shared corner.
            if (neighborEdge.endPoint == currentEdge.startPoint)
            {
                var newNeigborEndPoint = neighborEdge.endPoint - neighborEdge.direction * (this.Overlapping - barDiam / 2);
                resLine = new ItGeLineSeg2d(newNeigborEndPoint, neighborEdge.endPoint);
                return;
            }

            // If none of the expressions above colledes, it seems that lines does not cross.
            ItDebug.assert(false, "The curves don't have an intersection point");
            // With no shared endpoint, the whole neighbour is returned as a straight segment.
            resLine = new ItGeLineSeg2d(neighborEdge.startPoint, neighborEdge.endPoint);
        }

        /// <summary>
        /// Lengthens currentEdge by Overlapping times its direction, at the start when bAtStart is
        /// true and otherwise at the end. The result is always a straight segment between the new
        /// endpoints, and null input gives null.
        /// </summary>
        private void ApplyElongation(ItGeCurve2d currentEdge, bool bAtStart, out ItGeLineSeg2d resLine)
        {
            resLine = null;
            if (currentEdge.isNull())
            {
                return;
            }

            if (bAtStart)
            {
                var newStartPoint = currentEdge.startPoint - currentEdge.direction * this.Overlapping;
                resLine = new ItGeLineSeg2d(newStartPoint, currentEdge.endPoint);
            }
            else
            {
                var newEndPoint = currentEdge.endPoint + currentEdge.direction * this.Overlapping;
                resLine = new ItGeLineSeg2d(currentEdge.startPoint, newEndPoint);
            }
        }

        /// <summary>
        /// Converts the 2D curves to 3D lines through contourEcs, sketches them as one
        /// EdgeReinfWall rebar on the part's normal, constrains it to the smallest cover and adds
        /// it to the assembly. A failed conversion clears bReinforcementIsValid and returns null. A
        /// null rebar from sketching leaves the flag untouched, so callers must check the result
        /// too.
        /// </summary>
        private Rebar SketchBarsFromCurves(List<ItGeCurve2d> curves2d,
                                                                ItGeMatrix3d contourEcs,
                                                                RevitElement<Part> part,
                                                                AssemblyInstance assembly,
                                                                RebarBarType barType,
                                                                ref bool bReinforcementIsValid)
        {
            var diam = barType.BarModelDiameter;
            var normal = this.GetNormal(part);
            var transfCurves = ItCreateIron.CreateLinesFromCurves(curves2d, contourEcs, out var bCurves);
            // &= keeps any earlier failure; the flag can be cleared here but never restored to
            // true.
            bReinforcementIsValid &= bCurves;
            if (!bCurves)
            {
                return null;
            }
            var myIron = new ItCreateIron(part, ReinforcementType.EdgeReinfWall);
            var rebar = myIron.SketchIndividualRebar(part, barType, transfCurves, normal);
            if (rebar.isNotNull())
            {
                this.ConstraintToSmallestCover(rebar);
            }
            if (assembly != null && rebar != null)
            {
                assembly.AddMemberIds(new List<ElementId> { rebar.Id });
            }
            return rebar;
        }

        /// <summary>
        /// Builds one straight rebar on curve2d, lengthening an end by Overlapping only if that
        /// point is in the concavity list. With direction (1,0) and Overlapping 0.2, a concave
        /// start at (0,0) moves to (-0.2,0).
        /// </summary>
        private Rebar CreateStraightBarForU(ItGeCurve2d curve2d,
                                                           List<PointData> concavityList,
                                                           Part part,
                                                           ItGeMatrix3d transf,
                                                           RebarBarType barType,
                                                           ItGeVector3d normal,
                                                           AssemblyInstance assembly)
        {
            var startPoint = curve2d.startPoint;
            if (PolylineHelper.isPointConcave(curve2d.startPoint, concavityList))
            {
                startPoint -= curve2d.direction * this.Overlapping;
            }
            var endPoint = curve2d.endPoint;
            if (PolylineHelper.isPointConcave(curve2d.endPoint, concavityList))
            {
                endPoint += curve2d.direction * this.Overlapping;
            }
            // The assembly is passed into createEdgeLineRebar rather than being given the rebar
            // here, as SketchBarsFromCurves does.
            var rebar = ItCreateIron.createEdgeLineRebar(part, new ItGeLineSeg2d(startPoint, endPoint), transf, barType, normal, assembly);
            if (rebar.isNotNull())
            {
                this.ConstraintToSmallestCover(rebar);
            }
            return rebar;
        }

        /// <summary>
        /// Walks the contour from the edge after indexForLowestEdge, alternating a straight bar
        /// (TWO_BAR) with a U-mode segmented bar (ONE_BAR). It ends with a LAST_SEGMENT bar built
        /// without a previous-edge overlap, or when it reaches the edge before the lowest one,
        /// which the caller handles.
        /// </summary>
        private ICollection<ElementId> SketchBarsStraightUAndL(RevitElement<Part> part,
                                                                                  AssemblyInstance assembly,
                                                                                  int indexForLowestEdge,
                                                                                  ItGePolyline2d contour,
                                                                                  RebarBarType barType,
                                                                                  List<PointData> concavityList,
                                                                                  ref bool bReinforcementIsValid)
        {
            double barRadius = barType.BarModelDiameter;
            var normalR = GetNormal(part);
            // Neighbour indices wrap around the closed contour. With 6 curves and lowest index 0,
            // nextAtLessZ is 5, nextAtGreaterZ is 1 and nextAtLowerZ is 4.
            var nextAtLessZ = indexForLowestEdge - 1 < 0 ? contour.numCurves - 1 : indexForLowestEdge - 1;
            var nextAtGreaterZ = indexForLowestEdge + 1 == contour.numCurves ? 0 : indexForLowestEdge + 1;
            var nextAtLowerZ = nextAtLessZ == 0 ? contour.numCurves - 1 : nextAtLessZ - 1;

            var type = RebarTypeOnEdge.TWO_BAR;

            // In case we have a triangle only the last segment is created
            if (contour.numCurves == 3)
            {
                // With 3 curves and lowest index 0, the single iteration builds edge 1 as the last
                // segment; edge 2 is the straight bar built by the caller.
                type = RebarTypeOnEdge.LAST_SEGMENT;
            }

            var resRebars = new List<ElementId>();
            // At most numCurves − 2 edges are visited, because the caller handles the lowest edge
            // and the one before it. Tracing 6 curves from index 0 gives edge 1 straight, 2 U, 3
            // straight and 4 U; then nextAtGreaterZ reaches 5 and the method returns.
            for (var i = 0; i < contour.numCurves - 2; i++)
            {
                switch (type)
                {
                    case RebarTypeOnEdge.ONE_BAR:
                        this.ComputeSegments(contour.curve(nextAtGreaterZ), contour, barRadius, concavityList, true, out var aRebars);
                        var rebar1 = this.SketchBarsFromCurves(aRebars, contour.ecs, part, assembly, barType, ref bReinforcementIsValid);
                        if (rebar1.isNotNull())
                        {
                            resRebars.Add(rebar1.Id);
                        }
                        // After a U bar, the next edge gets a straight bar.
                        type = RebarTypeOnEdge.TWO_BAR;
                        break;
                    case RebarTypeOnEdge.TWO_BAR:
                        var curveToCreateRebar = contour.curve(nextAtGreaterZ);
                        var newRebar = this.CreateStraightBarForU(curveToCreateRebar, concavityList, part, contour.ecs, barType, normalR, assembly);
                        if (newRebar is null)
                        {
                            bReinforcementIsValid = false;
                        }
                        else
                        {
                            resRebars.Add(newRebar.Id);
                        }
                        // After a straight bar, the next edge gets a U bar.
                        type = RebarTypeOnEdge.ONE_BAR;
                        break;
                    case RebarTypeOnEdge.LAST_SEGMENT:
                        this.ComputeSegments(contour.curve(nextAtGreaterZ), contour, barRadius, concavityList, false, out var rebars2);
                        var rebar2 = this.SketchBarsFromCurves(rebars2, contour.ecs, part, assembly, barType, ref bReinforcementIsValid);
                        if (rebar2.isNotNull())
                        {
                            resRebars.Add(rebar2.Id);
                        }
                        // The last segment ends the walk at once.
                        return resRebars;
                    default:
                        ItDebug.assert(false, "Condition not implemented");
                        break;
                }
                nextAtGreaterZ = nextAtGreaterZ + 1 == contour.numCurves ? 0 : nextAtGreaterZ + 1;
                // If the walk reaches nextAtLowerZ on a straight-bar turn, that edge becomes the
                // last segment instead. With 5 curves from index 0 this gives edge 1 straight,
                // edge 2 U and edge 3 as the last segment.
                if (nextAtGreaterZ == (nextAtLowerZ % contour.numCurves) && type == RebarTypeOnEdge.TWO_BAR)
                {
                    type = RebarTypeOnEdge.LAST_SEGMENT;
                }

                // Reaching the edge before the lowest one stops the walk, since the caller already
                // built its straight bar.
                if ((nextAtGreaterZ) == (nextAtLessZ % contour.numCurves))
                {
                    return resRebars;
                }
            }

            return resRebars;
        }
    }
}
