/*
 * Turns two sets of straight rebar segments into a custom fabric sheet (CFS) layout in Revit.
 * Create runs CreateCFSMatrix, which projects both sets onto the sheet plane and picks the sheet's
 * local axes. It also chooses the cover side from the host (wall, floor, structural foundation or
 * part), sorts each set into rows of collinear pieces and rejects overlapping pieces; a null
 * result means the sets cannot form a sheet. The instance then holds the projected geometry
 * caches, sorted rows, axes, location and cover offset as shared state. Callers read placement
 * through GetCFSDescriptor, build or reuse a FabricSheetType with GetOrCreateCFSType, and may run
 * CheckConstructability, whose rule failures PostFailures reports afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalranix.ZALRERIO.Geometry;
using Jalranix.ZALRERIO.Reinforcement;
using Jalranix.ZALRERIO.RebarConversion.CompareElements;
using Jalranix.ZALRERIO.RebarConversion.DependencyValidations;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

namespace Jalranix.ZALRERIO.RebarConversion
{
    // Placement data of a computed CFS
    public struct CFSDescriptor
    {
        /// <summary>
        /// Starts at the sheet corner; its vector is VecX scaled by the extent of the major bars'
        /// endpoints along VecX, as built in GetCFSAxes.
        /// </summary>
        public ItGeLineSeg3d AxisX { get; set; }
        /// <summary>
        /// Starts at the same corner as AxisX; its vector is VecY scaled by the extent of the minor
        /// bars' endpoints along VecY.
        /// </summary>
        public ItGeLineSeg3d AxisY { get; set; }
        /// <summary>
        /// Intersection of AxisX and AxisY, which GetCFSAxes builds from one common start point.
        /// </summary>
        public ItGePoint3d Origin { get; set; }
        /// <summary>
        /// Distance from AxisY to the start point of the first minor bar in the first sorted minor
        /// row; GetOrCreateCFSType passes it as the major start overhang.
        /// </summary>
        public double OverhangMajor { get; set; }
        /// <summary>
        /// Distance from AxisX to the start point of the first major bar in the first sorted major
        /// row; passed as the minor start overhang.
        /// </summary>
        public double OverhangMinor { get; set; }
        /// <summary>
        /// Host side chosen by ComputeCFSLocation: the side whose cover is nearer the bar, with
        /// interior or bottom winning a tie.
        /// </summary>
        public FabricLocation Location { get; set; }
        /// <summary>
        /// Distance from the bar to the chosen side's cover, less half the largest bar diameter,
        /// floored at 0.
        /// </summary>
        public double OffsetToCover { get; set; }
        /// <summary>
        /// Not filled by this class; GetOrCreateCFSType copies it onto the new sheet type as its
        /// material.
        /// </summary>
        public ElementId MaterialId { get; set; }
    }

    /// <summary>
    /// Auxiliary class to determine if an array of rebar segments can form
    /// a CFS, and formulates such a computed a CFS
    /// </summary>
    public class CFSGenerator
    {
        /// <summary>
        /// Tolerance for point sorting, wire diameter matching, type comparison and the
        /// zero-distance fallback in GetVectorToFace: 1e-3 when the active document displays metric
        /// units, otherwise 1e-4, which includes the case of no active document.
        /// </summary>
        public static double Epsilon
        {
            get
            {
                return ItGlobals.ActiveDocument != null &&
                       ItGlobals.ActiveDocument.DisplayUnitSystem == DisplayUnit.METRIC
                           ? 1e-3
                           : 1e-4;
            }
        }

        /// <summary>
        /// Constructability settings; when null, CheckConstructability returns true without running
        /// rules and PostFailures posts nothing. Rule ids in its DisabledRules skip the matching
        /// entries of ConstructabilityRules.
        /// </summary>
        public CFSConstraints CfsConstrRules { get; set; }

        /// <summary>
        /// Descriptor lists of the two bar sets. They are the very list objects passed to
        /// CreateCFSMatrix, exchanged if the sets swap roles there, so projection rewrites the
        /// caller's descriptors too.
        /// </summary>
        internal IList<RebarDescriptor> RebarGeometryMinor { get; private set; }
        internal IList<RebarDescriptor> RebarGeometryMajor { get; private set; }

        /// <summary>
        /// Rows of minor bars: rows follow position across the sheet along VecX, and the pieces
        /// inside a row follow VecY, so one row holds the collinear pieces of one wire line.
        /// </summary>
        internal List<IList<RebarDescriptor>> RebarSortedMinor { get; private set; }

        /// <summary>
        /// Rows of major bars, grouped by position along VecY and ordered along VecX inside each
        /// row.
        /// </summary>
        internal List<IList<RebarDescriptor>> RebarSortedMajor { get; private set; }

        /// <summary>
        /// Unit direction that CreateCFSMatrix expects to run with the major bars in the sheet
        /// plane.
        /// </summary>
        internal ItGeVector3d VecX { get; private set; }

        /// <summary>
        /// Unit direction that CreateCFSMatrix expects to run with the minor bars in the sheet
        /// plane.
        /// </summary>
        internal ItGeVector3d VecY { get; private set; }

        internal double OffsetCover { get; private set; }

        internal FabricLocation Location { get; private set; }

        public Document Doc { get; private set; }
        /// <summary>
        /// Filled by BuildIntersectionCache: major bar id to a map of each crossing minor bar id
        /// and the crossing point. Bars that cross nothing have no entry.
        /// </summary>
        internal Dictionary<ElementId, Dictionary<ElementId, ItGePoint3d>> RebarIntersectionsMajor { get; private set; } =
            new Dictionary<ElementId, Dictionary<ElementId, ItGePoint3d>>();

        /// <summary>
        /// Mirror of the major map: minor bar id to each crossing major bar id and the point.
        /// </summary>
        internal Dictionary<ElementId, Dictionary<ElementId, ItGePoint3d>> RebarIntersectionsMinor { get; private set; } =
            new Dictionary<ElementId, Dictionary<ElementId, ItGePoint3d>>();

        /// <summary>
        /// Rules run in this order by CheckConstructability; each rule keeps its own
        /// StoredFailures, which PostFailures reads later.
        /// </summary>
        public IList<ConstructabilityRule> ConstructabilityRules { get; } = new List<ConstructabilityRule>
        {
            new RuleCFSAndWireBounds(),
            new RuleWeldingDiameter(),
            new RuleMinWeldingPoints(),
            new RuleWireDiameter(),
            new RuleDistBetweenBars(),
            new RuleMinOverlapping()
        };

        /// <summary>
        /// Private so instances come only from Create, which hands one out only after
        /// CreateCFSMatrix has filled the caches and rows.
        /// </summary>
        private CFSGenerator(Document doc)
        {
            Doc = doc;
        }

        /// <summary>
        /// Both geometry caches must have entries; the later stages check this before reading them.
        /// </summary>
        internal bool ValidGeometryCache()
        {
            if (RebarGeometryMinor.none() || RebarGeometryMajor.none())
                return false;

            return true;
        }

        /// <summary>
        /// Same check for the sorted rows, which GetCFSAxes, GetCFSStartOverhang and
        /// GetCFSDescriptor read.
        /// </summary>
        internal bool ValidRebarSort()
        {
            if (RebarSortedMinor.none() || RebarSortedMajor.none())
                return false;

            return true;
        }

        /// <summary>
        /// Flattens every cached bar onto the sheet plane so later distances, sorting and
        /// intersections work in that plane. Each descriptor's RebarCurves is replaced by one list
        /// holding only the projected line, so only the first segment of a bar survives. Bars
        /// without a line segment are skipped; a failed projection only asserts and keeps that
        /// bar's old curves.
        /// </summary>
        private void ProjectCachedGeometryOn(ItGePlane planeCFS)
        {
            if (planeCFS == null || !ValidGeometryCache())
                return;

            Action<IList<RebarDescriptor>>
                projectOntoPlan =
                    delegate (IList<RebarDescriptor> cache)
                    {
                        for (int i = 0; i < cache.Count; ++i)
                        {
                            ItGeLineSeg3d segment = GetLineSegmentFromDescriptor(i, cache);
                            if (segment == null)
                                continue;

                            ItGeLineSeg3d projResult = segment.orthoProject(planeCFS) as ItGeLineSeg3d;

                            if (projResult.isNull())
                            {
                                ItDebug.assert(false,"Projection of Rebar segment on CFS Plane failed.Expect failure of CFS generation.");
                                continue;
                            }

                            cache[i].RebarCurves =
                                new List<IList<Curve>>
                                {
                                    new List<Curve> {projResult.asRevitCurve(Doc.Application)}
                                };

                        }
                    };

            projectOntoPlan(RebarGeometryMinor);
            projectOntoPlan(RebarGeometryMajor);
        }

        /// <summary>
        /// Groups bars into rows by where each start point falls on a line through the origin along
        /// vecDirection. rebarSet[i] is paired with segmentsCache[i] by index, so both lists must
        /// be in the same order, and a size mismatch returns null. Points the comparer built from
        /// the vector and Epsilon treats as equal share one row, so collinear pieces of one bar
        /// line end up together. Bars without a line segment are left out.
        /// </summary>
        private List<IList<RebarDescriptor>> SortRebarOnPerpendicularDirection(ItGeVector3d vecDirection,
            IList<RebarDescriptor> rebarSet, IList<RebarDescriptor> segmentsCache)
        {
            //The cache should be the same size.
            if (segmentsCache.Count != rebarSet.Count)
                return null;

            SortedDictionary<ItGePoint3d, IList<RebarDescriptor>> sortedRebar =
                new SortedDictionary<ItGePoint3d, IList<RebarDescriptor>>(
                    GeometryComparer.cmpPoint3dOnVector(vecDirection, Epsilon));
            ItGeLine3d projLine = new ItGeLine3d(ItGePoint3d.kOrigin, vecDirection);

            for (int i = 0; i < segmentsCache.Count; ++i)
            {
                ItGeLineSeg3d segment = GetLineSegmentFromDescriptor(i, segmentsCache);
                if (segment == null)
                    continue;

                ItGePoint3d startPoint = segment.startPoint;
                // The closest point on that line stands for the bar's position across the sheet,
                // whatever the bar's start along its own length.
                ItGePoint3d projPoint = projLine.closestPointTo(startPoint);

                if (sortedRebar.ContainsKey(projPoint))
                    sortedRebar[projPoint].Add(rebarSet[i]);
                else
                    sortedRebar.Add(projPoint, new List<RebarDescriptor> { rebarSet[i] });
            }

            // Rows come out in the comparer's order of their key points.
            return sortedRebar.Values.ToList();
        }

        /// <summary>
        /// Orders the bars inside each row along direction, their own run. Both endpoints of each
        /// bar become keys; an endpoint already taken by an earlier bar is skipped. A bar whose two
        /// endpoints both match keys already taken does not appear in the row. Rows with one bar
        /// pass through unchanged, empty rows are dropped, and segments are looked up by RebarId
        /// rather than by index.
        /// </summary>
        private List<IList<RebarDescriptor>> SortRebarOnParallelDirection(ItGeVector3d direction,
            IList<RebarDescriptor> segmentsCache, List<IList<RebarDescriptor>> sortedBars)
        {
            List<IList<RebarDescriptor>> newSortedBars = new List<IList<RebarDescriptor>>();
            if (sortedBars.none() || segmentsCache.none())
                return newSortedBars;

            foreach (var set in sortedBars)
            {
                if (set.none())
                    continue;

                if (set.Count == 1)
                {
                    newSortedBars.Add(set);
                    continue;
                }

                SortedDictionary<ItGePoint3d, RebarDescriptor> sortedRebar =
                    new SortedDictionary<ItGePoint3d, RebarDescriptor>(
                        GeometryComparer.cmpPoint3dOnVector(direction, Epsilon));

                foreach (RebarDescriptor rebarDesc in set)
                {
                    ItGeLineSeg3d segment = GetLineSegmentFromDescriptor(rebarDesc.RebarId, segmentsCache);
                    if (segment == null)
                        continue;

                    if (!sortedRebar.ContainsKey(segment.startPoint))
                        sortedRebar.Add(segment.startPoint, rebarDesc);
                    if (!sortedRebar.ContainsKey(segment.endPoint))
                        sortedRebar.Add(segment.endPoint, rebarDesc);
                }

                // Distinct keeps each bar's first occurrence, so a bar sits at the earlier of its
                // two endpoints in the comparer order.
                IList<RebarDescriptor> distinctRebars = sortedRebar.Values.Distinct(RevitElementComparers.GetRebarDescIdEqualityComparer()).ToList();
                newSortedBars.Add(distinctRebars);
            }

            return newSortedBars;
        }

        /// <summary>
        /// Compares each pair of neighbouring pieces in every sorted row, relying on the order from
        /// SortRebarOnParallelDirection to put overlapping pieces next to each other. Both ids of
        /// an overlapping pair go into one OverlappingCFSRebar failure, so a piece overlapping on
        /// both sides is listed twice. Returns true when any overlap was found, which makes
        /// CreateCFSMatrix fail.
        /// </summary>
        private bool FindOverlappingSegments()
        {
            List<ElementId> failureList = new List<ElementId>();
            Action<IList<RebarDescriptor>, IList<RebarDescriptor>>
                verifyOverlapping =
                    delegate (IList<RebarDescriptor> rebarsOnRow, IList<RebarDescriptor> geomCache)
                    {
                        for (int i = 0; i < rebarsOnRow.Count - 1; ++i)
                        {
                            ItGeLineSeg3d segA = GetLineSegmentFromDescriptor(rebarsOnRow[i].RebarId, geomCache);
                            ItGeLineSeg3d segB = GetLineSegmentFromDescriptor(rebarsOnRow[i + 1].RebarId, geomCache);
                            if (segA == null || segB == null)
                                continue;

                            ItGeLinearEnt3d intLinEnt3d = null;
                            // A pair counts only when overlap returns true and also yields a
                            // non-null shared entity.
                            if (segA.overlap(segB, out intLinEnt3d))
                            {
                                if (intLinEnt3d.isNotNull())
                                {
                                    failureList.Add(rebarsOnRow[i].RebarId);
                                    failureList.Add(rebarsOnRow[i + 1].RebarId);
                                }
                            }
                        }
                    };

            foreach (var rebarsOnRow in RebarSortedMajor)
                verifyOverlapping(rebarsOnRow, RebarGeometryMajor);
            foreach (var rebarsOnRow in RebarSortedMinor)
                verifyOverlapping(rebarsOnRow, RebarGeometryMinor);

            if (failureList.any())
                ItFailures.postFailure(ItFailures.OverlappingCFSRebar, failureList);

            return failureList.any();
        }

        /// <summary>
        /// Builds all shared state, stopping with false at the first step that fails and leaving
        /// the instance partly filled; Create then discards it. Order matters. Projection comes
        /// first so directions and sorting use in-plane segments. The location comes before the
        /// swap, which compares the bar directions with the location axis. The axes come before
        /// sorting, and sorting comes before the overlap check.
        /// </summary>
        private bool CreateCFSMatrix(IList<RebarDescriptor> firstSet, IList<RebarDescriptor> secondSet,
            ItGeVector3d projPlaneNormal, ItGePoint3d projPlaneOrigin)
        {
            if (firstSet.none() || secondSet.none() || projPlaneNormal == null || projPlaneOrigin == null)
                return false;

            RebarGeometryMinor = firstSet;
            RebarGeometryMajor = secondSet;

             // Largest RebarDiameter in a set; the thicker of the two maxima later pulls the cover
             // offset back by half a diameter.
             Func<IList<RebarDescriptor>, double>
                 getlargestDiameter = delegate (IList<RebarDescriptor> rebarDesc)
                 {
                     double largestDiameter = -1;
                     foreach (RebarDescriptor rebar in rebarDesc)
                     {
                         if (rebar.RebarDiameter.Gt(largestDiameter, -1))
                             largestDiameter = rebar.RebarDiameter;
                     }

                     return largestDiameter;
                 };

            double largestDiameterSetA = getlargestDiameter(firstSet);
            double largestDiameterSetB = getlargestDiameter(secondSet);
            

            if (!ValidGeometryCache())
                return false;
            if (RebarGeometryMinor.Count != firstSet.Count || RebarGeometryMajor.Count != secondSet.Count)
                return false;

            ItGePlane planeCFS = new ItGePlane(projPlaneOrigin, projPlaneNormal);
            ProjectCachedGeometryOn(planeCFS);

            // Only the first bar of each set gives that set's direction vector; the other bars are
            // not compared with it here.
            ItGeLineSeg3d keyRebarA = GetLineSegmentFromDescriptor(0, RebarGeometryMinor);
            ItGeLineSeg3d keyRebarB = GetLineSegmentFromDescriptor(0, RebarGeometryMajor);
            if (keyRebarA == null || keyRebarB == null)
                return false;

            ItGeVector3d vecA = keyRebarA.direction();
            ItGeVector3d vecB = keyRebarB.direction();

            ItGeVector3d vecLocationAxis = null;
            ItGeVector3d vecYAxis = null;
            
            ItGeVector3d planeNormalCFS = planeCFS.normal;
            
            // A plane whose normal is the global Z, a horizontal sheet as in a slab, uses global Y
            // as the sheet's Y axis. A plane with a horizontal normal, a vertical sheet as in a
            // wall, uses global Z. A tilted plane matches neither and fails. Example: normal
            // (0,0,1) gives Y = (0,1,0); normal (1,0,0) or (0,1,0) gives Y = (0,0,1).
            if (planeNormalCFS.isPerpendicularTo(ItGeVector3d.kYAxis) &&
                planeNormalCFS.isParallelTo(ItGeVector3d.kZAxis))
            {
                vecYAxis = ItGeVector3d.kYAxis;
            }

            if (vecYAxis.isNull() && planeNormalCFS.isPerpendicularTo(ItGeVector3d.kZAxis))
            {
                vecYAxis = ItGeVector3d.kZAxis;
            }
            if (vecYAxis.isNull())
                return false;
            
            // The thicker of the two sets' largest diameters; with 0.012 and 0.016 it is 0.016.
            double maxLargestDiameter = largestDiameterSetA.Ge(largestDiameterSetB, -1) ? largestDiameterSetA : largestDiameterSetB;
            // Uses the first bar of the first set to find the host; a failure only asserts, and
            // the null check below ends the run.
            if (!ComputeCFSLocation(firstSet.First(), maxLargestDiameter, vecYAxis, out vecLocationAxis))
                ItDebug.assert(false,"Location failed to compute. Expect a mirror or bad offset in CFS.");

            if (vecLocationAxis.isNull())
                return false;

            // How much each set's direction leans along the location axis; the set running more
            // nearly along it becomes the major set. Example: location (1,0,0), vecA (1,0,0), vecB
            // (0,1,0) gives 0 < 1, so the sets swap and vecB becomes (1,0,0).
            double dotProd1 = Math.Abs(vecLocationAxis.dotProduct(vecB));
            double dotProd2 = Math.Abs(vecLocationAxis.dotProduct(vecA));

            // The rebar set needs to be sorted such that the perpendicular rebars sets are
            // swapped together with their geometry.
            if (dotProd1 < dotProd2)
            {
                firstSet = ObjectExtensions.Swap(ref secondSet, firstSet);
                IList<RebarDescriptor> geometryStage = RebarGeometryMajor;
                RebarGeometryMajor = RebarGeometryMinor;
                RebarGeometryMinor = geometryStage;
                vecB = ObjectExtensions.Swap(ref vecA, vecB);
            }

            // The location axis was built as Y crossed with a host face normal, so this product
            // equals that normal with its Y component removed. The test therefore holds only when
            // the chosen host side faces along the sheet normal.
            ItGeVector3d vecX = vecLocationAxis.crossProduct(vecYAxis);
            if (!vecX.isParallelTo(planeNormalCFS))
                return false;
            if (vecX.isParallelTo(vecB) || vecX.isParallelTo(vecA)) // every rebar is on a plane parallel to our plane
                return false;

            // VecX is the location axis projected with respect to the normal of the plane spanned
            // by vecB and the sheet normal, and VecY is found the same way from Y and vecA. The
            // assert below expects them to run along the major and minor bars.
            ItGePlane projPlane1 = new ItGePlane(ItGePoint3d.kOrigin, vecB, vecX);
            VecX = vecLocationAxis.orthoProject(projPlane1.normal);
            VecX.normalize();
            ItGePlane projPlane2 = new ItGePlane(ItGePoint3d.kOrigin, vecA, vecX);
            VecY = vecYAxis.orthoProject(projPlane2.normal);
            VecY.normalize();

            ItDebug.assert(VecX.isParallelTo(vecB) || VecY.isParallelTo(vecA),"Computed local UVW not parallel to rebar segments. Expect distorted CFS.");

            // Minor bars run along VecY, so grouping them by position along VecX gathers each line
            // of collinear minor pieces into one row; major bars are grouped along VecY the same
            // way. The second pass orders the pieces inside each row along their own direction.
            RebarSortedMinor = SortRebarOnPerpendicularDirection(VecX, firstSet, RebarGeometryMinor);
            RebarSortedMajor = SortRebarOnPerpendicularDirection(VecY, secondSet, RebarGeometryMajor);
            

            RebarSortedMajor = SortRebarOnParallelDirection(VecX, RebarGeometryMajor, RebarSortedMajor);
            RebarSortedMinor = SortRebarOnParallelDirection(VecY, RebarGeometryMinor, RebarSortedMinor);

            // Overlapping collinear pieces cannot form one wire line, so the whole conversion
            // fails; the failure has already been posted.
            if (FindOverlappingSegments())
                return false;

            // Every bar left in the rows must resolve to a straight segment in its cache, since
            // GetCFSStartOverhang and GetFabricWires use the looked-up segments without null
            // checks.
            if (!ValidInternalData())
                return false;

            return true;
        }

        private bool ValidInternalData()
        {
            foreach (var rebarSet in RebarSortedMajor)
            {
                foreach (var desc in rebarSet)
                {
                    if (GetLineSegmentFromDescriptor(desc.RebarId, RebarGeometryMajor) == null)
                        return false;
                }
            }

            foreach (var rebarSet in RebarSortedMinor)
            {
                foreach (var desc in rebarSet)
                {
                    if (GetLineSegmentFromDescriptor(desc.RebarId, RebarGeometryMinor) == null)
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Builds the sheet's two axis segments from the extents of the projected bars. Endpoints
        /// of all major bars go into a set ordered along VecX and those of minor bars into one
        /// along VecY. The extent is the gap between first and last point, measured after
        /// projecting both onto the plane through the origin normal to the other axis, so sideways
        /// offsets add no length. Example: major endpoints at 0, 3, 0.5 and 4 along VecX give
        /// lengthX = 4.
        /// </summary>
        private bool GetCFSAxes(ref CFSDescriptor descriptor)
        {
            // Cleared first so a failed run leaves no axes behind.
            descriptor.AxisX = null;
            descriptor.AxisY = null;

            if (!ValidGeometryCache() || !ValidRebarSort())
                return false;

            // Being a set, it stores points its comparer sees as equal only once; only the first
            // and last points are used.
            SortedSet<ItGePoint3d> pointsX =
                new SortedSet<ItGePoint3d>(GeometryComparer.cmpPoint3dOnVector(VecX, -1.0));

            // Extent of the major bars along the X-axis
            foreach (var rebarSet in RebarSortedMajor)
            foreach (RebarDescriptor desc in rebarSet)
            {
                ItGeLineSeg3d lineSeg = GetLineSegmentFromDescriptor(desc.RebarId, RebarGeometryMajor);
                if (lineSeg == null)
                    continue;

                pointsX.Add(lineSeg.startPoint);
                pointsX.Add(lineSeg.endPoint);
            }

            ItGePoint3d outerPointPlaneY = pointsX.Last();
            ItGePoint3d innerPointPlaneY = pointsX.First();

            ItGePlane planeY = new ItGePlane(ItGePoint3d.kOrigin, VecY);
            ItGePoint3d projOuterPointPlaneY = outerPointPlaneY.orthoProject(planeY);
            ItGePoint3d projInnerPointPlaneY = innerPointPlaneY.orthoProject(planeY);
            double lengthX = (projOuterPointPlaneY - projInnerPointPlaneY).length();

            SortedSet<ItGePoint3d> pointsY =
                new SortedSet<ItGePoint3d>(GeometryComparer.cmpPoint3dOnVector(VecY, -1.0));
            // Extent of the minor bars along the Y-axis
            foreach (var rebarSet in RebarSortedMinor)
            foreach (RebarDescriptor desc in rebarSet)
            {
                ItGeLineSeg3d lineSeg = GetLineSegmentFromDescriptor(desc.RebarId, RebarGeometryMinor);
                if (lineSeg == null)
                    continue;

                pointsY.Add(lineSeg.startPoint);
                pointsY.Add(lineSeg.endPoint);
            }
            
            ItGePlane planeX = new ItGePlane(ItGePoint3d.kOrigin, VecX);
            ItGePoint3d outerPointPlaneX = pointsY.Last();
            ItGePoint3d innerPointPlaneX = pointsY.First();
            ItGePoint3d projOuterPointPlaneX = outerPointPlaneX.orthoProject(planeX);
            ItGePoint3d projInnerPointPlaneX = innerPointPlaneX.orthoProject(planeX);
            double lengthY = (projOuterPointPlaneX-projInnerPointPlaneX).length();
            
            // The corner is where the line along VecX through the first minor point meets the line
            // along VecY through the first major point.
            ItGeLine3d toFindCoordinateX =  new ItGeLine3d(pointsY.First(), VecX);
            ItGeLine3d toFindCoordinateY =  new ItGeLine3d(pointsX.First(), VecY);
            ItGePoint3d tempIntersectionPoint = null;
            // Parallel VecX and VecY give no intersection, and the run fails.
            if (!toFindCoordinateX.intersectWith(toFindCoordinateY, out tempIntersectionPoint) ||
                tempIntersectionPoint.isNull())
                return false;
            
            // Each axis starts at the corner, with the unit axis scaled by its extent as the
            // vector.
            descriptor.AxisX = new ItGeLineSeg3d(tempIntersectionPoint, VecX * lengthX);
            descriptor.AxisY = new ItGeLineSeg3d(tempIntersectionPoint, VecY * lengthY);
            
            return true;
        }

        /// <summary>
        /// Overhangs are distances from the axes to the first bar of the first row of each set. The
        /// first major bar's start, measured from AxisX, gives OverhangMinor; the first minor bar's
        /// start, measured from AxisY, gives OverhangMajor. Example: a first major bar starting
        /// 0.05 from AxisX gives OverhangMinor 0.05.
        /// </summary>
        private bool GetCFSStartOverhang(ref CFSDescriptor descriptor)
        {
            if (!ValidGeometryCache() || !ValidRebarSort())
                return false;

            if (descriptor.AxisX.isNull() || descriptor.AxisY.isNull())
                return false;

            RebarDescriptor minRebarMajor = RebarSortedMajor.First().First();
            if (minRebarMajor.isNull())
                return false;

            ItGeLineSeg3d minSegmentMajor = GetLineSegmentFromDescriptor(minRebarMajor.RebarId, RebarGeometryMajor);
            descriptor.OverhangMinor = descriptor.AxisX.distanceTo(minSegmentMajor.startPoint);

            RebarDescriptor minRebarMinor = RebarSortedMinor.First().First();
            if (minRebarMinor.isNull())
                return false;

            ItGeLineSeg3d minSegmentMinor = GetLineSegmentFromDescriptor(minRebarMinor.RebarId, RebarGeometryMinor);
            descriptor.OverhangMajor = descriptor.AxisY.distanceTo(minSegmentMinor.startPoint);
            return true;
        }

        /// <summary>
        /// Chooses the host side for the sheet and its distance to that side's cover. The bar's
        /// start point is measured against the host's two faces; each side's offset is the distance
        /// to its face minus its cover. The smaller offset wins, the interior or bottom side on a
        /// tie. Its normal gives the location axis as Y crossed with that normal. Example: exterior
        /// face 0.10 away and interior 0.20, covers 0.04, diameter 0.016: offsets 0.06 and 0.16, so
        /// TopOrExterior with OffsetCover 0.052.
        /// </summary>
        private bool ComputeCFSLocation(RebarDescriptor rebarDesc, double largestDiameter, ItGeVector3d vecYAxis, out ItGeVector3d vecXAxis)
        {
            vecXAxis = null;

            if (rebarDesc.isNull() || Doc.isNull())
                return false;

            Rebar rebar = Doc.GetElement(rebarDesc.RebarId) as Rebar;
            if (rebar.isNull())
                return false;

            Element host = rebar.getHost();
            if (host.isNull())
                return false;

            // The bar comes from the first set, which is the minor cache at this point; the major
            // cache is searched first and the minor one second.
            ItGeLineSeg3d tentativeSegment = GetLineSegmentFromDescriptor(rebar.Id, RebarGeometryMajor) ??
                                             GetLineSegmentFromDescriptor(rebar.Id, RebarGeometryMinor);
            if (tentativeSegment.isNull())
                return false;

            ItGePoint3d startPoint = tentativeSegment.startPoint;

            double offsetExterior = double.NaN;
            double offsetInterior = double.NaN;

            ItGeVector3d normalOutside = null;
            ItGeVector3d normalInside = null;

            // Structural foundations share the slab path through a Floor cast; a host that is not
            // a Floor becomes null there and that path returns false. Other host categories fail.
            switch (host.Category.BuiltInCategory)
            {
                case BuiltInCategory.OST_Parts:
                {
                    if (!GetOffsetsAndNormalsForPart(host as Part, startPoint, ref offsetExterior, ref offsetInterior,
                        ref normalOutside, ref normalInside))
                        return false;
                    break;
                }
                case BuiltInCategory.OST_Walls:
                {
                    if (!GetOffsetsAndNormalsForWall(host as Wall, startPoint, ref offsetExterior, ref offsetInterior,
                        ref normalOutside, ref normalInside))
                        return false;
                    break;
                }
                case BuiltInCategory.OST_Floors:
                case BuiltInCategory.OST_StructuralFoundation:
                {
                    if (!GetOffsetsAndNormalsForSlab(host as Floor, startPoint, ref offsetExterior, ref offsetInterior,
                        ref normalOutside, ref normalInside))
                        return false;
                    break;
                }
                default:
                    return false;
            }

            if (offsetInterior.Le(offsetExterior, -1))
            {
                Location = FabricLocation.BottomOrInterior;
                OffsetCover = offsetInterior;
                vecXAxis = vecYAxis.crossProduct(normalInside);
            }
            else
            {
                Location = FabricLocation.TopOrExterior;
                OffsetCover = offsetExterior;
                vecXAxis = vecYAxis.crossProduct(normalOutside);
            }

            OffsetCover -= largestDiameter / 2;
            if (OffsetCover.Lt(0, -1))
            {
                OffsetCover = 0;
            }

            return true;
        }

        /// <summary>
        /// Returns a vector along the first face's normal whose length is the distance from origin
        /// to that face's plane; any further references are ignored. A zero distance becomes a
        /// vector of length Epsilon so callers can still take its direction. Returns null when
        /// there are no faces or the first is not planar.
        /// </summary>
        private ItGeVector3d GetVectorToFace(Element element, IList<Reference> sideFaces, ItGePoint3d origin)
        {
            if (sideFaces.none())
                return null;

            Reference faceRef = sideFaces.First();
            PlanarFace face = element.GetGeometryObjectFromReference(faceRef) as PlanarFace;
            if (face.isNull())
                return null;

            ItGePlane planeFace = new ItGePlane(face.Origin.asPoint(), face.FaceNormal.asVector());
            double distToFace = planeFace.distanceTo(origin);
            ItGeVector3d vecFace = face.FaceNormal.asVector() * distToFace;

            if (distToFace.Eq(0, -1))
            {
                vecFace = face.FaceNormal.asVector() * Epsilon;
            }

            return vecFace;
        }

        /// <summary>
        /// Sets each offset to the distance from the bar point to that side face minus that side's
        /// rebar cover, and each normal to the direction toward that face. Example: a side face
        /// 0.15 away with cover 0.05 gives an offset of 0.10. Fails if either cover cannot be read
        /// or either side lacks a planar first face.
        /// </summary>
        private bool GetOffsetsAndNormalsForWall(Wall wall, ItGePoint3d originPnt, ref double offsetExterior,
            ref double offsetInterior, ref ItGeVector3d normalExterior, ref ItGeVector3d normalInterior)
        {
            if (wall == null || originPnt == null)
                return false;

            double wallCoverExterior = double.NaN;
            double wallCoverInterior = double.NaN;

            if (!wall.getExteriorRebarCover(out wallCoverExterior))
                return false;
            if (!wall.getInteriorRebarCover(out wallCoverInterior))
                return false;

            IList<Reference> outerFaces = HostObjectUtils.GetSideFaces(wall, ShellLayerType.Exterior);
            IList<Reference> innerFaces = HostObjectUtils.GetSideFaces(wall, ShellLayerType.Interior);

            ItGeVector3d vecToFaceExteriorSide = GetVectorToFace(wall, outerFaces, originPnt);
            ItGeVector3d vecToFaceInteriorSide = GetVectorToFace(wall, innerFaces, originPnt);

            if (vecToFaceExteriorSide.isNull() || vecToFaceInteriorSide.isNull())
                return false;

            double lengthOuter = vecToFaceExteriorSide.length();
            double lengthInner = vecToFaceInteriorSide.length();

            if (lengthOuter.Lt(0, -1) || lengthInner.Lt(0, -1))
                return false;

            offsetExterior = lengthOuter - wallCoverExterior;
            offsetInterior = lengthInner - wallCoverInterior;
            normalExterior = vecToFaceExteriorSide.normal();
            normalInterior = vecToFaceInteriorSide.normal();

            return true;
        }

        /// <summary>
        /// Same computation for a floor: top fills the exterior slots and bottom the interior slots
        /// of ComputeCFSLocation, so a top placement reports TopOrExterior.
        /// </summary>
        private bool GetOffsetsAndNormalsForSlab(Floor floor, ItGePoint3d originPnt, ref double offsetTop,
            ref double offsetBottom, ref ItGeVector3d normalTop, ref ItGeVector3d normalBottom)
        {
            if (floor == null || originPnt == null)
                return false;

            double coverBottom = double.NaN;
            double coverTop = double.NaN;

            if (!floor.getBottomRebarCover(out coverBottom))
                return false;
            if (!floor.getTopRebarCover(out coverTop))
                return false;

            // Determine if the rebar is going to top or bottom.
            IList<Reference> topFaces = HostObjectUtils.GetTopFaces(floor);
            IList<Reference> bottomFaces = HostObjectUtils.GetBottomFaces(floor);

            ItGeVector3d vecToFaceTop = GetVectorToFace(floor, topFaces, originPnt);
            ItGeVector3d vecToFaceBottom = GetVectorToFace(floor, bottomFaces, originPnt);

            if (vecToFaceTop.isNull() || vecToFaceBottom.isNull())
                return false;

            double lengthTop = vecToFaceTop.length();
            double lengthBottom = vecToFaceBottom.length();

            if (lengthTop.Lt(0, -1) || lengthBottom.Lt(0, -1))
                return false;

            offsetTop = lengthTop - coverTop;
            offsetBottom = lengthBottom - coverBottom;
            normalTop = vecToFaceTop.normal();
            normalBottom = vecToFaceBottom.normal();

            return true;
        }

        /// <summary>
        /// For a part, the element it comes from supplies the covers and its top/exterior and
        /// bottom/interior faces; each host face set is matched to a planar face of the part, and
        /// offsets are then computed as for a wall or slab. A missing match, or two matches sharing
        /// an origin, posts NoParallelFacesInPart for the part and fails. SwapFacesIfNeeded may
        /// exchange the two matches before measuring.
        /// </summary>
        private bool GetOffsetsAndNormalsForPart(Part part, ItGePoint3d originPnt, ref double offsetTopOrExt,
            ref double offsetBottomOrInt, ref ItGeVector3d normalTopOrExt, ref ItGeVector3d normalBottomOrInt)
        {
            if (part == null || originPnt == null)
                return false;

            double coverIntOrBottom, coverExtOrTop;
            Element sourceElem;
            IList<Reference> topOrExtFaces, bottomOrIntFaces;

            if (!GetPartRebarCoverHostFacesAndSource(part, out sourceElem, out coverExtOrTop, out coverIntOrBottom,
                out topOrExtFaces, out bottomOrIntFaces))
                return false;

            // Candidate part faces; the lambda removes the face it picks, so the bottom/interior
            // search cannot return the face already chosen for top/exterior.
            List<ItFace> partFaces = part.allFaces(true);

            // For each host face, it looks among part faces with the same normal direction for the
            // one whose plane lies nearest the host face origin. minDist restarts for every host
            // face, so the face kept is the nearest match for the last host face that had any
            // match.
            Func<IList<Reference>, PlanarFace> adjacentFace = delegate (IList<Reference> hostFaces)
            {
                PlanarFace partAdjacentFace = null;
                int index = -1;
                foreach (Reference faceRef in hostFaces)
                {
                    PlanarFace faceToProj = sourceElem.GetGeometryObjectFromReference(faceRef) as PlanarFace;
                    if (faceToProj == null)
                        continue;
                    double minDist = -1;
                    for (int i = 0; i < partFaces.Count; ++i)
                    {
                        ItFace partFace = partFaces[i];
                        PlanarFace partPlanarFace = partFace.Face as PlanarFace;
                        if (partPlanarFace == null)
                            continue;

                        if (!partPlanarFace.FaceNormal.IsSameDirection(faceToProj.FaceNormal))
                            continue;

                        Plane planeToProject = Plane.CreateByNormalAndOrigin(partPlanarFace.FaceNormal,
                            partPlanarFace.Origin);
                        UV result;
                        double resultDist;
                        try
                        {
                            // Project can throw InvalidOperationException; that candidate is then
                            // skipped.
                            planeToProject.Project(faceToProj.Origin, out result, out resultDist);

                            if (minDist == -1 || resultDist.Lt(minDist, -1))
                            {
                                minDist = resultDist;
                                partAdjacentFace = partPlanarFace;
                                index = i;
                            }
                        }
                        catch (InvalidOperationException)
                        {
                        }
                    }
                }

                if (index >= 0)
                    partFaces.RemoveAt(index);
                return partAdjacentFace;
            };

            PlanarFace adiacentTopOrExtFace = adjacentFace(topOrExtFaces);
            if (adiacentTopOrExtFace == null)
            {
                ItFailures.PostFailure(ItFailures.NoParallelFacesInPart, part.Id);
                return false;
            }

            PlanarFace adiacentBottomOrIntFace = adjacentFace(bottomOrIntFaces);
            if (adiacentBottomOrIntFace == null)
            {
                ItFailures.PostFailure(ItFailures.NoParallelFacesInPart, part.Id);
                return false;
            }

            // Two matched faces with the same origin leave no thickness to measure between them.
            if (adiacentTopOrExtFace.Origin.EqualsPoint(adiacentBottomOrIntFace.Origin))
            {
                ItFailures.PostFailure(ItFailures.NoParallelFacesInPart, part.Id);
                return false;
            }

            // Host top/exterior faces as planar faces, which SwapFacesIfNeeded uses to tell which
            // part face they produced; non-planar references become null entries.
            List<PlanarFace> hostTopOrExtFaces =
                topOrExtFaces.Select(delegate (Reference face)
                    {
                        return sourceElem.GetGeometryObjectFromReference(face) as PlanarFace;
                    })
                    .ToList();

            SwapFacesIfNeeded(ref adiacentTopOrExtFace, ref adiacentBottomOrIntFace, part, hostTopOrExtFaces);

            ItGeVector3d vecToFaceTopOrExt = GetVectorToFace(part,
                new List<Reference> { adiacentTopOrExtFace.Reference }, originPnt);
            ItGeVector3d vecToFaceBottomOrInt = GetVectorToFace(part,
                new List<Reference> { adiacentBottomOrIntFace.Reference }, originPnt);

            if (vecToFaceTopOrExt.isNull() || vecToFaceBottomOrInt.isNull())
                return false;

            double lengthTopOrExt = vecToFaceTopOrExt.length();
            double lengthBottomOrInt = vecToFaceBottomOrInt.length();

            if (lengthTopOrExt.Lt(0, -1) || lengthBottomOrInt.Lt(0, -1))
                return false;

            offsetTopOrExt = lengthTopOrExt - coverExtOrTop;
            offsetBottomOrInt = lengthBottomOrInt - coverIntOrBottom;
            normalTopOrExt = vecToFaceTopOrExt.normal();
            normalBottomOrInt = vecToFaceBottomOrInt.normal();

            return true;
        }

        /// <summary>
        /// Makes partTopOrExtFace the face on the top or exterior side. For parts made from floors,
        /// the heights decide: when the top face's origin lies below the bottom face's origin in Z,
        /// the two are exchanged. For other parts, a ray runs from the part centroid toward its
        /// projection on the current top/exterior plane. If any host top/exterior face plane meets
        /// that ray, the pair stays; otherwise the faces are exchanged.
        /// </summary>
        private void SwapFacesIfNeeded(ref PlanarFace partTopOrExtFace, ref PlanarFace partBottomOrIntFace,
            Part sourceElem, List<PlanarFace> hostTopOrExtFaces)
        {
            RevitElement<Part> sourcePart = new RevitElement<Part>(sourceElem);
            
            //If part is created from floor
            if (sourcePart.getFloor().isNotNull())
            {
                if (partTopOrExtFace.Origin.Z < partBottomOrIntFace.Origin.Z)
                {
                    PlanarFace stage = partTopOrExtFace;
                    partTopOrExtFace = partBottomOrIntFace;
                    partBottomOrIntFace = stage;
                }

                return;
            }

            if (sourceElem.isNull() || hostTopOrExtFaces.isNull())
                return;

            ItGePoint3d centroid = sourcePart.getSolid(false, null, true, true).WorldCentroid;
            ItGePlane partPlaneTopOrExt =
                new ItGePlane(partTopOrExtFace.Origin.asPoint(), partTopOrExtFace.FaceNormal.asVector());
            ItGeRay3d ray = new ItGeRay3d(centroid, centroid.orthoProject(partPlaneTopOrExt));

            // with the ray that is perpendicular to the partTop or Ext face and crosses the centroid,
            // find if one of the host faces created the part top or ext face.
            // If yes, then don't swap ext and int faces.
            // Else check to see if partBottomInt was created from host faces,
            // in which case, we do swap.
            foreach (PlanarFace hostFace in hostTopOrExtFaces)
            {
                ItGePlane hostPlaneTopOrExt =
                    new ItGePlane(hostFace.Origin.asPoint(), hostFace.FaceNormal.asVector());
                ItGePoint3d result = null;

                if (hostPlaneTopOrExt.intersectWith(ray, out result))
                {
                    return;
                }
            }

            PlanarFace temp = partTopOrExtFace;
            partTopOrExtFace = partBottomOrIntFace;
            partBottomOrIntFace = temp;
        }

        /// <summary>
        /// Finds the element the part comes from and, by its category, reads the part covers and
        /// the host faces. Walls give exterior and interior side faces; floors and structural
        /// foundations give top and bottom faces. dExtCover becomes the top/exterior cover and
        /// dIntCover the bottom/interior one. Outputs are reset first; other categories or empty
        /// face lists return false.
        /// </summary>
        private bool GetPartRebarCoverHostFacesAndSource(Part part, out Element sourceElem, out double topOrExtCover,
            out double bottomOrIntCover, out IList<Reference> topOrExtFaces, out IList<Reference> bottomOrIntFaces)
        {
            topOrExtCover = 0;
            bottomOrIntCover = 0;
            topOrExtFaces = null;
            bottomOrIntFaces = null;
            sourceElem = null;

            if (part.isNull())
                return false;

            RevitElement<Part> rPart = new RevitElement<Part>(part);
            ItRebarCover covers = new ItRebarCover();

            sourceElem = rPart.getMainElement();

            switch (sourceElem.Category.BuiltInCategory)
            {
                case BuiltInCategory.OST_Walls:
                {
                    rPart.getWallPartRebarCovers(covers);
                    topOrExtFaces = HostObjectUtils.GetSideFaces(sourceElem as HostObject, ShellLayerType.Exterior);
                    bottomOrIntFaces = HostObjectUtils.GetSideFaces(sourceElem as HostObject, ShellLayerType.Interior);
                    break;
                }
                case BuiltInCategory.OST_Floors:
                case BuiltInCategory.OST_StructuralFoundation:
                {
                    rPart.getSlabPartRebarCovers(covers);
                    topOrExtFaces = HostObjectUtils.GetTopFaces(sourceElem as HostObject);
                    bottomOrIntFaces = HostObjectUtils.GetBottomFaces(sourceElem as HostObject);
                    break;
                }
                default:
                    return false;
            }

            topOrExtCover = covers.dExtCover;
            bottomOrIntCover = covers.dIntCover;

            if (topOrExtFaces.none() || bottomOrIntFaces.none())
                return false;

            return true;
        }

        /// <summary>
        /// Turns one set's sorted rows into FabricWireItems, one wire line per row. distPrec is the
        /// perpendicular gap from the row's first bar to the next row's first bar. Only the row's
        /// last piece carries it as the distance to the next wire; the row's other pieces carry 0.
        /// Each piece's offset is its gap along the bar from the previous piece's far end, or, for
        /// the first piece, from the base axis. Any empty row or missing wire type returns null, as
        /// does an empty result.
        /// </summary>
        private List<FabricWireItem> GetFabricWires(Document doc, CFSDescriptor descriptor, bool wiresForMinorAxis)
        {
            List<IList<RebarDescriptor>> rebarSortedList = wiresForMinorAxis ? RebarSortedMinor : RebarSortedMajor;
            IList<RebarDescriptor> geometryCache = wiresForMinorAxis ? RebarGeometryMinor : RebarGeometryMajor;

            if (rebarSortedList.none() || geometryCache.none())
                return null;

            // All wire types in the document, read once here and reused by the lambda below.
            FilteredElementCollector collector = new FilteredElementCollector(doc);
            collector.OfClass(typeof(FabricWireType));
            IEnumerable<FabricWireType> fabricWireTypes = collector.ToElements().OfType<FabricWireType>();

            // Diameters equal within Epsilon map to one type id, so bars of one size reuse the
            // type found or created earlier in this call.
            Dictionary<double, ElementId> fabricWireTypeCache =
                new Dictionary<double, ElementId>(ItComparerFactory.getDoubleEqualityComparer(Epsilon));

            // Order: cached id, then an existing type whose WireDiameter matches within Epsilon,
            // then a new default type set to this diameter. Creating a type changes the document,
            // so an open transaction is needed.
            Func<double, FabricWireType> createOrFindWireType = delegate (double diameter)
            {
                FabricWireType newFabricWireType = null;

                ElementId testElementId = ElementId.InvalidElementId;
                if (fabricWireTypeCache.TryGetValue(diameter, out testElementId) &&
                    doc.GetElement(testElementId, out newFabricWireType))
                    return newFabricWireType;

                IEnumerable<FabricWireType> collection =
                    fabricWireTypes.Where<FabricWireType>(delegate (FabricWireType fabricType)
                    {
                        return fabricType.WireDiameter.Eq(diameter, Epsilon);
                    });

                if (collection.any())
                {
                    newFabricWireType = collection.First();
                    if (newFabricWireType.isNotNull())
                    {
                        fabricWireTypeCache.Add(diameter, newFabricWireType.Id);
                        return newFabricWireType;
                    }
                }

                if (!doc.GetElement(FabricWireType.CreateDefaultFabricWireType(doc), out newFabricWireType))
                    return null;

                newFabricWireType.WireDiameter = diameter;
                fabricWireTypeCache.Add(diameter, newFabricWireType.Id);
                return newFabricWireType;
            };

            ItGeLineSeg3d axisX = descriptor.AxisX;
            ItGeLineSeg3d axisY = descriptor.AxisY;
            // Minor wires are measured from AxisX and major wires from AxisY, which is the
            // distance along the wires' own direction.
            ItGeLineSeg3d baseAxis = wiresForMinorAxis ? axisX : axisY;
            List<FabricWireItem> wireItems = new List<FabricWireItem>();


            for (int i = 0; i < rebarSortedList.Count; ++i)
            {
                IList<RebarDescriptor> rebarSet = rebarSortedList[i];
                if (rebarSet.none())
                    return null;

                double distPrec = 0; // Distance between current and next bars
                double wireOffset = 0;
                // The last row has no next row, so its spacing stays 0.
                if (i+1 < rebarSortedList.Count)
                {
                    IList<RebarDescriptor> rebarSecondSet = rebarSortedList[i + 1];
                    if (rebarSecondSet.none())
                        return null;

                    ItGeLineSeg3d segmentCurrent = GetLineSegmentFromDescriptor(rebarSet.First().RebarId, geometryCache);
                    ItGeLineSeg3d segmentPrev = GetLineSegmentFromDescriptor(rebarSecondSet.First().RebarId,
                        geometryCache);

                    if (segmentCurrent.isNull() || segmentPrev.isNull())
                        return null;

                    ItGeLine3d crossLine = new ItGeLine3d(segmentCurrent.startPoint, segmentCurrent.direction());
                    distPrec = crossLine.distanceTo(segmentPrev.startPoint);
                }

                for (int j = 0; j < rebarSet.Count; ++j)
                {
                    RebarDescriptor rebarDesc = rebarSet[j];
                    double rebarDiameter = rebarDesc.RebarDiameter;
                    FabricWireType wireType = createOrFindWireType(rebarDiameter);
                    if (wireType.isNull())
                        return null;

                    ItGeLineSeg3d segmentCurrent = GetLineSegmentFromDescriptor(rebarDesc.RebarId, geometryCache);

                    // The near end of this piece is measured from the base axis, and for the
                    // previous piece the far end, so their difference is the gap between them.
                    // Example: pieces spanning 0..2 and 2.5..4 with the next row 0.15 away give
                    // items (offset 0, length 2, distance 0) and (offset 0.5, length 1.5, distance
                    // 0.15).
                    double currPositionOnAxis = Math.Min(baseAxis.distanceTo(segmentCurrent.startPoint),
                        baseAxis.distanceTo(segmentCurrent.endPoint));

                    if (j == 0)
                    {
                        // A first piece starting on the axis within Epsilon keeps offset 0.
                        if (currPositionOnAxis.Ne(0, Epsilon))
                            wireOffset = currPositionOnAxis;
                    }
                    else
                    {
                        ItGeLineSeg3d segmentPrev = GetLineSegmentFromDescriptor(rebarSet[j - 1].RebarId, geometryCache);
                        double prevPositionOnAxis = Math.Max(baseAxis.distanceTo(segmentPrev.startPoint),
                            baseAxis.distanceTo(segmentPrev.endPoint));

                        wireOffset = currPositionOnAxis - prevPositionOnAxis;
                    }

                    double distSucc = 0;
                    if (j + 1 == rebarSet.Count)
                        distSucc = distPrec;

                    // A negative gap drops this piece: it asserts and adds no wire item.
                    if (wireOffset.Lt(0, -1))
                    {
                        ItDebug.assert(false,"Computations will give us a negative offset. Bar ignored.");
                        continue;
                    }

                    FabricWireItem fabricWireItem = FabricWireItem.Create(distSucc, segmentCurrent.length(), wireType.Id,
                        wireOffset);
                    wireItems.Add(fabricWireItem);
                        
                    
                }
            }

            return wireItems.none() ? null : wireItems;
        }

        /// <summary>
        /// The only way to get an instance; null means the two sets could not be arranged into a
        /// sheet, and any overlap failure has already been posted.
        /// </summary>
        public static CFSGenerator Create(Document doc, IList<RebarDescriptor> firstSet, IList<RebarDescriptor> secondSet,
            ItGeVector3d cfsPlaneNormal, ItGePoint3d cfsPlaneOrigin)
        {
            CFSGenerator cfsGenerator = new CFSGenerator(doc);
            bool success = cfsGenerator.CreateCFSMatrix(firstSet, secondSet, cfsPlaneNormal, cfsPlaneOrigin);
            return success ? cfsGenerator : null;
        }
        
        /// <summary>
        /// Runs every rule not listed in DisabledRules against this generator, after filling the
        /// intersection maps the rules can read through it. The &amp;= operator still evaluates
        /// each rule after one fails, so every rule can record its failures for PostFailures.
        /// </summary>
        public bool CheckConstructability()
        {
            bool valid = true;
            // Cannot validate
            if (CfsConstrRules.isNull())
                return true;
            
            BuildIntersectionCache();
            
            foreach (ConstructabilityRule rule in ConstructabilityRules)
            {
                // Validate rule
                if (!CfsConstrRules.DisabledRules.Contains(rule.Id))
                    valid &= rule.Check(this);
            }
            return valid;
        }

        /// <summary>
        /// Tests each major piece against each minor piece for a point crossing and records the
        /// point in both maps. Bars that never cross stay absent from the maps. The work grows with
        /// the product of the two bar counts.
        /// </summary>
        private void BuildIntersectionCache()
        {
            Action<Dictionary<ElementId, Dictionary<ElementId, ItGePoint3d>>, ElementId, ElementId, ItGePoint3d>
                addIntersectionPoint =
                    delegate (Dictionary<ElementId, Dictionary<ElementId, ItGePoint3d>> dict, ElementId rebarIdSearch,
                        ElementId rebarToAdd, ItGePoint3d intPoint)
                    {
                        // Adds under an existing inner map or creates one; Dictionary.Add throws
                        // if the same pair is already recorded.
                        Dictionary<ElementId, ItGePoint3d> rebarIntersecList = null;
                        if (dict.TryGetValue(rebarIdSearch, out rebarIntersecList) && rebarIntersecList != null)
                        {
                            rebarIntersecList.Add(rebarToAdd, intPoint);
                        }
                        else
                        {
                            Dictionary<ElementId, ItGePoint3d> intersecList = new Dictionary<ElementId, ItGePoint3d>();
                            intersecList.Add(rebarToAdd, intPoint);
                            dict.Add(rebarIdSearch, intersecList);
                        }
                    };

            // Build the data for major axis
            foreach (var rebarSetMajor in RebarSortedMajor)
            {
                foreach (var rebarDescMajor in rebarSetMajor)
                {
                    // Search intersections with the minor bars
                    foreach (var rebarSetMinor in RebarSortedMinor)
                    {
                        foreach (var rebarDescMinor in rebarSetMinor)
                        {
                            ItGeLineSeg3d segmentMajor = GetLineSegmentFromDescriptor(rebarDescMajor.RebarId, RebarGeometryMajor);
                            ItGeLineSeg3d segmentMinor = GetLineSegmentFromDescriptor(rebarDescMinor.RebarId, RebarGeometryMinor);
                            bool verifyMinor = segmentMajor != null && segmentMinor != null;
                            if (!verifyMinor) continue;
                            ItGePoint3d intPoint = null;
                            // Check if rebar intersects in a point
                            if (segmentMajor.intersectWith(segmentMinor, out intPoint) && intPoint.isNotNull())
                            {
                                // Add the intersection point between rebar inside dictionary
                                addIntersectionPoint(RebarIntersectionsMajor, rebarDescMajor.RebarId,
                                    rebarDescMinor.RebarId, intPoint);
                                addIntersectionPoint(RebarIntersectionsMinor, rebarDescMinor.RebarId,
                                    rebarDescMajor.RebarId, intPoint);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks that every bar in the given rows has at least one crossing in dict. Bars without
        /// one are collected into a single CFSMin1WeldingPtValidation failure, and the method
        /// returns false.
        /// </summary>
        private bool ContainsWeldingPoints(List<IList<RebarDescriptor>> rebarSortedList, Dictionary<ElementId, Dictionary<ElementId, ItGePoint3d>> dict)
        {
            List<ElementId> failList = new List<ElementId>();
            
            foreach (var rebarSetMajor in rebarSortedList)
            {
                foreach (var rebarDescMajor in rebarSetMajor)
                {
                    if (!dict.ContainsKey(rebarDescMajor.RebarId))
                    {
                        failList.Add(rebarDescMajor.RebarId);
                    }
                }
            }
            
            if (failList.Count > 0)
            {
                ItFailures.postFailure(ItFailures.CFSMin1WeldingPtValidation, failList); 
                return false;
            }

            return true;
        }

        /// <summary>
        /// Fills placement in order: axes first, origin from their intersection, then overhangs
        /// measured from the axes, then the location and cover offset saved by CreateCFSMatrix.
        /// MaterialId stays at its default, and a false return may leave the descriptor partly
        /// filled.
        /// </summary>
        public bool GetCFSDescriptor(out CFSDescriptor descriptor)
        {
            descriptor = new CFSDescriptor();

            if (!ValidGeometryCache() || !ValidRebarSort())
                return false;

            if (!GetCFSAxes(ref descriptor))
                return false;

            ItGePoint3d origin;
            if (!descriptor.AxisX.intersectWith(descriptor.AxisY, out origin))
                return false;

            descriptor.Origin = origin;

            if (!GetCFSStartOverhang(ref descriptor))
                return false;
            descriptor.Location = Location;
            descriptor.OffsetToCover = OffsetCover;

            return true;
        }

        /// <summary>
        /// Builds a new custom sheet type from the descriptor's wires, overhangs and material, then
        /// looks for an existing custom type that CompareCFSTypes finds equal. If one exists, the
        /// new type is deleted and the existing one returned, so equal sheets share a type. Needs
        /// an open transaction. Returns null when either wire list cannot be built.
        /// </summary>
        public FabricSheetType GetOrCreateCFSType(Document doc, CFSDescriptor descriptor)
        {
            if (descriptor.isNull())
                return null;

            FabricSheetType fabricSheetType = null;

            List<FabricWireItem> wiresMinorAxis = GetFabricWires(doc, descriptor, true);
            List<FabricWireItem> wiresMajorAxis = GetFabricWires(doc, descriptor, false);
            if (wiresMinorAxis.none() || wiresMajorAxis.none())
                return null;

            double overhangStart = descriptor.OverhangMajor;
            double overhangEnd = descriptor.OverhangMinor;

            fabricSheetType = doc.GetElement(FabricSheetType.CreateDefaultFabricSheetType(doc)) as FabricSheetType;
            
            // Overhangs go in the order this Revit call takes them: minor start overhang first,
            // then major start overhang.
            fabricSheetType.SetLayoutAsCustomPattern(overhangEnd, overhangStart, wiresMinorAxis, wiresMajorAxis);
            fabricSheetType.Material = descriptor.MaterialId;
            // Regenerates so the new type's layout values are current before it is compared with
            // existing types.
            doc.regenerate();

            FilteredElementCollector collector = new FilteredElementCollector(doc);
            collector.OfClass(typeof(FabricSheetType));

            IEnumerable<FabricSheetType> fabricTypes = collector.ToElements().OfType<FabricSheetType>();
            IEnumerable<FabricSheetType> customFabricTypes =
                fabricTypes.Where<FabricSheetType>(delegate (FabricSheetType type) { return type.IsCustom(); });

            foreach (FabricSheetType nextFabricType in customFabricTypes)
            {
                if (nextFabricType.Id == fabricSheetType.Id)
                    continue;
                if (!CompareCFSTypes(nextFabricType, fabricSheetType))
                    continue;
                doc.Delete(fabricSheetType.Id);
                fabricSheetType = nextFabricType;
                break;
            }

            return fabricSheetType;
        }

        /// <summary>
        /// Types are equal when the sheet type comparer matches within Epsilon, the materials
        /// match, and the minor and major wire items of both types pair one to one in any order.
        /// TypeB's wire items are read using typeA's wire counts.
        /// </summary>
        private bool CompareCFSTypes(FabricSheetType typeA, FabricSheetType typeB)
        {
            if (typeA == null || typeB == null)
                return false;

            if (!RevitElementComparers.GetFabricSheetTypeEqualityComparer(Epsilon).Equals(typeA, typeB))
            {
                return false;
            }

            if (typeA.Material != typeB.Material)
                return false;

            List<FabricWireItem> minorWireItemsA = new List<FabricWireItem>();
            List<FabricWireItem> minorWireItemsB = new List<FabricWireItem>();
            for (int i = 0; i < typeA.MinorNumberOfWires; ++i)
            {
                minorWireItemsA.Add(typeA.GetWireItem(i, WireDistributionDirection.Minor));
                minorWireItemsB.Add(typeB.GetWireItem(i, WireDistributionDirection.Minor));
            }

            // Find bijection between wire item lists
            if (!FindBijectionBetweenWireItems(minorWireItemsA, minorWireItemsB))
                return false;

            List<FabricWireItem> majorWireItemsA = new List<FabricWireItem>();
            List<FabricWireItem> majorWireItemsB = new List<FabricWireItem>();
            for (int i = 0; i < typeA.MajorNumberOfWires; ++i)
            {
                majorWireItemsA.Add(typeA.GetWireItem(i, WireDistributionDirection.Major));
                majorWireItemsB.Add(typeB.GetWireItem(i, WireDistributionDirection.Major));
            }

            // Find bijection between wire item lists
            if (!FindBijectionBetweenWireItems(majorWireItemsA, majorWireItemsB))
                return false;

            return true;
        }

        /// <summary>
        /// Each item of listA must match a distinct item of listB within Epsilon; matched items
        /// leave listB, so a repeated item needs a repeated partner. Items still in listB after the
        /// loop do not change the result, and listB is left changed.
        /// </summary>
        private bool FindBijectionBetweenWireItems(List<FabricWireItem> listA, List<FabricWireItem> listB)
        {
            for (int i = 0; i < listA.Count; ++i)
            {
                FabricWireItem itemToBeFound = listA[i];
                FabricWireItem itemFound =
                    listB.Find(
                        delegate (FabricWireItem x)
                        {
                            return RevitElementComparers.GetFabricWireEqualityComparer(Epsilon).Equals(itemToBeFound, x);
                    });

                if (itemFound == null)
                    return false;

                listB.Remove(itemFound);
            }

            return true;
        }

        /// <summary>
        /// Linear search by id; returns the first descriptor with that id, or null.
        /// </summary>
        private RebarDescriptor FindDescriptorOf(ElementId rebarId, IList<RebarDescriptor> rebarDescriptors)
        {
            if (rebarId == null || rebarDescriptors == null)
                return null;

            foreach (RebarDescriptor rebarDesc in rebarDescriptors)
            {
                if (rebarId == rebarDesc.RebarId)
                    return rebarDesc;
            }

            return null;
        }

        /// <summary>
        /// Finds the descriptor by id, then hands its position from IndexOf, the first occurrence,
        /// to the index overload.
        /// </summary>
        public ItGeLineSeg3d GetLineSegmentFromDescriptor(ElementId rebarId, IList<RebarDescriptor> rebarDescriptors)
        {
            if (rebarId == null || rebarDescriptors == null)
                return null;

            RebarDescriptor rebarDesc = FindDescriptorOf(rebarId, rebarDescriptors);
            if (rebarDesc == null || rebarDesc.RebarCurves == null)
                return null;

            return GetLineSegmentFromDescriptor(rebarDescriptors.IndexOf(rebarDesc), rebarDescriptors);
        }

        /// <summary>
        /// Only the first curve of the first curve list counts, and only if it is a Line; returns
        /// that line converted to ItGeLineSeg3d. Returns null for an out-of-range index, missing
        /// curves or a curve that is not a line.
        /// </summary>
        public ItGeLineSeg3d GetLineSegmentFromDescriptor(int index, IList<RebarDescriptor> rebarDescriptors)
        {
            if (rebarDescriptors == null || index < 0 || index >= rebarDescriptors.Count)
                return null;

            RebarDescriptor rebarDesc = rebarDescriptors[index];
            if (rebarDesc == null || rebarDesc.RebarCurves == null)
                return null;

            IList<Curve> rebarCurves = rebarDesc.RebarCurves.First();
            if (rebarCurves == null)
                return null;

            Line segment = rebarCurves.First() as Line;
            if (segment == null)
                return null;

            return (segment.ConvertToPrecastCurve() as ItGeLineSeg3d);
        }

        /// <summary>
        /// Reports each rule's stored failures. For per-bar conversion, each failing bar id is
        /// mapped through individualToOriginal to the element that gets posted, and a missing key
        /// throws KeyNotFoundException. With fromArea, each failure definition is posted once
        /// against cfsId. Nothing is posted when there are no constructability settings.
        /// </summary>
        public void PostFailures(Dictionary<ElementId, ElementId> individualToOriginal, bool fromArea= false, ElementId cfsId = null)
        {
            if (CfsConstrRules == null)
                return;

            foreach (ConstructabilityRule rule in ConstructabilityRules)
            {
                Dictionary<FailureDefinitionId, List<ElementId>> failures = rule.StoredFailures;
                foreach (KeyValuePair<FailureDefinitionId, List<ElementId>> failure in failures)
                {
                    if (!fromArea)   
                    {
                        foreach (ElementId localCFSBarId in failure.Value)
                        {
                            ItFailures.PostFailure(failure.Key, individualToOriginal[localCFSBarId]);
                        }
                    }
                    else
                    {
                        ItFailures.PostFailure(failure.Key, cfsId);
                    }
                }
            }
        }
    }
}
