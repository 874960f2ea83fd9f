/*
 * Places edge reinforcement around window openings in walls, and provides a base that sketches
 * straight and L-shaped edge bars along a 2D contour. createReinforcement lets the wall-opening
 * base run first and builds a cover-reduced limit box in wall-local coordinates. It then maps the
 * opening's extents into that frame and picks at most one outer contour from the wall's interior
 * face. It passes all of this to the parallel and then the diagonal edge-iron objects and
 * concatenates their ids. ReinfEdgeBase walks a part's contour curve by curve, shifts bar ends by
 * half the bar diameter and by Overlapping depending on concave corners, sketches each bar, and
 * then moves each bar's handles to the nearest cover constraint.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalranix.ZALRERIO.Geometry;
using Jalranix.ZALRERIO.Config;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

namespace Jalranix.ZALRERIO.Reinforcement
{
    /// <summary>
    /// Window-opening reinforcement type that adds no settings of its own, so config reading,
    /// writing and copying go straight to the wall-opening base.
    /// </summary>
    [System.Runtime.Serialization.DataContract()]
    public class ItReinfTypeWindowOpening : ItReinfTypeWallOpening
    {

        /// <summary>
        /// Every constructor calls init, as does the deserialization hook, and init has an empty
        /// body.
        /// </summary>
        public ItReinfTypeWindowOpening() : base() { init(); }
        public ItReinfTypeWindowOpening(ItCfgNode node, Document doc) : base(node, doc) { init(); }
        public ItReinfTypeWindowOpening(string sName, Document doc, ItOpeningEdgeIron parallelEdgeIrons, ItOpeningEdgeIron diagonalEdgeIrons) : base(sName, doc, parallelEdgeIrons, diagonalEdgeIrons) { init(); }

        /// <summary>
        /// Returns false only when the base read fails; no window-specific values are read
        /// afterwards.
        /// </summary>
        public override bool readFromConfig(ItCfgNode node, ReinforcementType reinfType = ReinforcementType.NotDefined)
        {
            if (!base.readFromConfig(node, reinfType))
                return false;
            return true;
        }
        public override ItCfgNode writeToConfig(ItCfgNode nodeReinfTypes)
        {
            // A null parent node returns null without calling the base writer.
            if (nodeReinfTypes == null)
                return null;
            var retNode = base.writeToConfig(nodeReinfTypes);

            return retNode;
        }
        public override bool copyFrom(ItReinfType reinfType)
        {
            return base.copyFrom(reinfType);
        }
        /// <summary>
        /// Builds the wall's limit box and the opening's extents in wall-local coordinates, selects
        /// a single outer contour if one exists, and returns the ids of parallel bars followed by
        /// those of diagonal bars.
        /// </summary>
        public override IEnumerable<ElementId> createReinforcement(Element elem, Element parent, AssemblyInstance assembly = null, Element elem2 = null, List<ItReinfLayer> forLayers = null)
        {
            // The ids returned by the base run are discarded and forLayers is replaced by null for
            // that call. Only an InvalidOperationException from it is handled, and it ends the
            // method with an empty result.
            try
            {
                base.createReinforcement(elem, parent, assembly, elem2, null);
            }
            catch (InvalidOperationException)
            {
                return Enumerable.Empty<ElementId>();
            }

            // A caller-supplied assembly takes precedence; otherwise the assembly is looked up
            // from the opening element.
            assembly = assembly ?? GetAssembly(elem);

            Wall wall = reinfHost.StructuralElementOwner as Wall;
            Element rebarHostElement = reinfHost.StructuralElement;

            ItRebarCover cover = new ItRebarCover();
            wall.getRebarCovers(cover);
            // When the wall's exterior side is turned inside, the interior and exterior covers
            // swap roles for the y limits. Example: interior 25 and exterior 40 give y from min+40
            // to max-25 instead of min+25 to max-40.
            Position exposition = wall.exteriorSide();
            double dCoverVerticalInt = cover.dIntCover;
            double dCoverVerticalExt = cover.dExtCover;
            if (exposition == Position.TurnedInside)
            {
                dCoverVerticalInt = cover.dExtCover;
                dCoverVerticalExt = cover.dIntCover;
            }
            // The x and z limits shrink by dOtherCover at both ends, and y shrinks by the face
            // covers chosen above. Example: local x from 0 to 3000 with side cover 30 gives a
            // limit of 30 to 2970.
            Jalranix.ZALRERIO.Geometry.ItGeBoundBlock3d extents = wall.getLocalExtents();
            Jalranix.ZALRERIO.Geometry.ItGeBoundBlock3d limitBox = new Jalranix.ZALRERIO.Geometry.ItGeBoundBlock3d(extents.minPoint.x + cover.dOtherCover, extents.maxPoint.x - cover.dOtherCover,
                                                                                                   extents.minPoint.y + dCoverVerticalInt, extents.maxPoint.y - dCoverVerticalExt,
                                                                                                   extents.minPoint.z + cover.dOtherCover, extents.maxPoint.z - cover.dOtherCover);
            // inverseEcs takes global coordinates into the wall's local frame, the frame that
            // limitBox uses.
            ItGeMatrix3d inverseEcs = wall.ecsInverse();
            ItGeMatrix3d matLocalToGlobal = null;
            Jalranix.ZALRERIO.Geometry.ItGeBoundBlock3d openingExtents = null;
            // Openings and family instances provide their extents and local frame through
            // different calls. Any other element yields no bars.
            if (elem is Opening opening)
            {
                openingExtents = opening.getLocalExtents();
                matLocalToGlobal = opening.matEcsToWcs();
            }
            else if (elem is FamilyInstance familyInstance)
            {
                openingExtents = familyInstance.getLocalExtents();
                matLocalToGlobal = familyInstance.ecs();
            }
            else
            {
                return Enumerable.Empty<ElementId>();
            }
            openingExtents.setToBox(false);
            // The combined matrix takes the opening extents from the opening's own frame, through
            // global, into the wall-local frame so that they compare directly with limitBox.
            openingExtents.transformBy(inverseEcs * matLocalToGlobal);

            List<ItGePolyline2d> listCandidatesForContour = new List<ItGePolyline2d>();
            // Candidate contours come from the wall's solid faces that lie in the plane of its
            // first interior side face. If that face is not planar, no candidates are collected.
            List<ItSolid> listSolidsCorrespondingToWhichOpeningData = Jalranix.ZALRERIO.Geometry.ItSolid.getSolids(wall, wall.ecs());
            var wallFaceRefs = HostObjectUtils.GetSideFaces(wall, ShellLayerType.Interior);
            Reference firstWallFaceRef = wallFaceRefs.FirstOrDefault();
            Face firstWallFace = wall.GetGeometryObjectFromReference(firstWallFaceRef) as Face;
            if (firstWallFace is PlanarFace openingPlane)
            {
                var facesInPlane = Jalranix.ZALRERIO.Geometry.ItSolidExtensions.findFaces(listSolidsCorrespondingToWhichOpeningData, openingPlane.normal().asVector(), openingPlane.Origin.asPoint());
                foreach (ItFace face in facesInPlane)
                {
                    if (face != null && face.IsPlanar)
                    {
                        List<ItGePolyline2d> candidatesForContour = face.asPolyList(doc);
                        listCandidatesForContour.AddRange(candidatesForContour);
                    }
                }
            }

            // Exactly one non-hole polyline is accepted as the contour. With none, or with two or
            // more, the index stays -1 and no contour is passed on. Example: outer, hole, hole
            // gives index 0; outer, outer, hole gives -1.
            int maxInContourIndex = -1;
            if (listCandidatesForContour != null)
            {
                listCandidatesForContour.markHoles();
                for (int i = 0; i < listCandidatesForContour.Count; ++i)
                {
                    if (listCandidatesForContour[i].isHole == false)
                    {
                        if (maxInContourIndex == -1)
                            maxInContourIndex = i;
                        else if (maxInContourIndex >= 0) // more then one contour is not in Hole - so we don make rebar
                        {
                            maxInContourIndex = -1;
                            break;
                        }
                    }

                }
            }

            // The candidate is copied so the collected list stays unchanged. The copy is brought
            // into wall-local coordinates and moved by the negative side cover.
            ItGePolyline2d openingContour = null;
            if (maxInContourIndex >= 0)
            {
                openingContour = new ItGePolyline2d(listCandidatesForContour[maxInContourIndex]);
                openingContour.transformBy(inverseEcs);
                openingContour.move(-cover.dOtherCover);
            }

            // Both edge-iron objects receive the same extents, limit box, contour and cover. The
            // contour is null when no single outer contour was found.
            List<ElementId> Ids = new List<ElementId>();
            IEnumerable<ElementId> createdIds = parallelEdgeIrons.CreateParallelRebars(reinfHost, rebarHostElement, openingExtents, limitBox, openingContour, cover.dOtherCover, ReinforcementType.OpeningReinf, assembly);
            Ids.AddRange(createdIds);
            createdIds = diagonalEdgeIrons.CreateDiagonalRebars(reinfHost, rebarHostElement, openingExtents, limitBox, openingContour, cover.dOtherCover, ReinforcementType.OpeningReinf, assembly);
            Ids.AddRange(createdIds);

            return Ids;
        }

        /// <summary>
        /// The edge-iron objects keep their own document reference, so a new document must be
        /// pushed to both of them as well as to the base.
        /// </summary>
        public override void setDocument(Document document)
        {
            base.setDocument(document);
            parallelEdgeIrons.doc = document;
            diagonalEdgeIrons.doc = document;
        }

        /// <summary>
        /// DataContract deserialization does not run constructors, so init is invoked from this
        /// hook instead.
        /// </summary>
        [System.Runtime.Serialization.OnDeserializing()]
        private void onDeserializing(System.Runtime.Serialization.StreamingContext context)
        {
            init();
        }

        private void init()
        {
        }
    }

    /// <summary>
    /// Base for edge reinforcement along a 2D contour on a part. Subclasses implement
    /// CreateEdgeReinfOnContour, and the helpers here use Overlapping to extend bar ends past
    /// concave corners and to size corner legs.
    /// </summary>
    public abstract class ReinfEdgeBase
    {
        /// <summary>
        /// Number of mm both contour parts extend each other
        /// to ensure welding/overlapping.
        /// </summary>
        public double Overlapping { get; set; }
        public ReinfEdgeBase(double overlapping)
        {
            this.Overlapping = overlapping;
        }
        public abstract IEnumerable<ElementId> CreateEdgeReinfOnContour(RevitElement<Autodesk.Revit.DB.Part> part, AssemblyInstance assembly, ItGePolyline2d contur, Autodesk.Revit.DB.Structure.RebarBarType barType, out bool withError);

        /// <summary>
        /// For the start handle, each edge handle and the end handle in that order, keeps only
        /// cover constraints and sets the one with the smallest absolute distance to its target
        /// cover as preferred. A null rebar is ignored, and a handle with no cover candidate is
        /// left unchanged.
        /// </summary>
        public void ConstraintToSmallestCover(Rebar rebar)
        {
            if (rebar.isNull())
                return;

            // Candidate targets are the bar's host, the host's direct neighbours and, for
            // standard-style bars only, every stirrup or tie in the same host.
            Func<RebarConstrainedHandle, Rebar, RebarConstraintsManager, List<RebarConstraint>> getConstraintCandidatesForHandle
                 = (RebarConstrainedHandle cstH, Rebar usedRebar, RebarConstraintsManager rebarCstMgr) =>
                 {
                     List<ElementId> ElementIds = new List<ElementId>();
                     ElementIds.Add(usedRebar.GetHostId());
                     Document doc = usedRebar.Document;
                     var neighbours = RebarHostData.GetRebarHostDirectNeighbors(doc.GetElement(usedRebar.GetHostId()));
                     ElementIds.AddRange(neighbours);
                     var shape = doc.GetElement(usedRebar.GetShapeId()) as RebarShape;
                     if (shape.RebarStyle == RebarStyle.Standard)
                     {
                         var otherRebars = RebarHostData.GetRebarHostData(doc.GetElement(usedRebar.GetHostId())).GetRebarsInHost();
                         foreach (Rebar rb in otherRebars)
                         {
                             var otherShape = doc.GetElement(rb.GetShapeId()) as RebarShape;
                             if (otherShape.RebarStyle == RebarStyle.StirrupTie)
                             {
                                 ElementIds.Add(rb.Id);
                             }
                         }
                     }

                     List<RebarConstraint> retValue = new List<RebarConstraint>();
                     foreach (ElementId Id in ElementIds)
                     {
                         retValue.AddRange(rebarCstMgr.GetConstraintCandidatesForHandle(cstH, Id));
                     }
                     return retValue;
                 };

            RebarConstraintsManager rebarCstMgr = rebar.GetRebarConstraintsManager();
            IList<RebarConstrainedHandle> cstHandlesList = rebarCstMgr.GetAllHandles();
            var edgeHandles = cstHandlesList.Where(h => h.IsEdgeHandle());
            var startHandle = cstHandlesList.FirstOrDefault(h => h.GetHandleType() == RebarHandleType.StartOfBar);
            // Ordering uses the absolute distance, so a candidate at -12 loses to one at 5.
            var startHandleConstraints = getConstraintCandidatesForHandle(startHandle, rebar, rebarCstMgr).Where(c => c.IsToCover()).OrderBy(c => Math.Abs(c.GetDistanceToTargetCover()));
            var bestStartHandleConstraint = startHandleConstraints.FirstOrDefault();
            if (bestStartHandleConstraint.isNotNull())
            {
                rebarCstMgr.SetPreferredConstraint(bestStartHandleConstraint);
            }
            foreach (RebarConstrainedHandle edgeH in edgeHandles)
            {
                RebarConstraint cstraint = getConstraintCandidatesForHandle(edgeH, rebar, rebarCstMgr).Where(c => c.IsToCover()).OrderBy(c => Math.Abs(c.GetDistanceToTargetCover())).FirstOrDefault();
                if (cstraint.isNotNull())
                {
                    rebarCstMgr.SetPreferredConstraint(cstraint);
                }
            }
            var endHandle = cstHandlesList.FirstOrDefault(h => h.GetHandleType() == RebarHandleType.EndOfBar);
            var endHandleConstraints = getConstraintCandidatesForHandle(endHandle, rebar, rebarCstMgr).Where(c => c.IsToCover()).OrderBy(c => Math.Abs(c.GetDistanceToTargetCover()));
            var bestCstraint = endHandleConstraints.FirstOrDefault();
            if (bestCstraint.isNotNull())
            {
                rebarCstMgr.SetPreferredConstraint(bestCstraint);
            }
        }

        /// <summary>
        /// Creates one straight bar per contour curve and records a failed bar in withError while
        /// continuing with the rest.
        /// </summary>
        public IEnumerable<ElementId> CreateLineRebars(RevitElement<Autodesk.Revit.DB.Part> part, AssemblyInstance assembly, ItGePolyline2d contur, Autodesk.Revit.DB.Structure.RebarBarType barType, out bool withError)
        {
            withError = false;
            double barDiam = barType.BarModelDiameter;
            ItGeVector3d normal = GetNormal(part);
            List<PointData> markedPoints;
            contur.MarkContourPoints(out markedPoints);
            List<ElementId> Ids = new List<ElementId>();
            foreach (var curve in contur.curves)
            {
                // Both ends are first pushed forward by half a diameter. At a concave start the
                // start is pulled back by Overlapping plus half a diameter, and at a concave end
                // the end gains Overlapping minus half a diameter. Example: a curve from 0 to 1000
                // with diameter 10 and Overlapping 50 gives 5 to 1005 by default, -50 at a concave
                // start and 1050 at a concave end.
                Jalranix.ZALRERIO.Geometry.ItGePoint2d startPoint = curve.startPoint + curve.direction * barDiam / 2;
                if (PolylineHelper.isPointConcave(curve.startPoint, markedPoints))
                    startPoint -= curve.direction * (Overlapping + barDiam / 2);
                Jalranix.ZALRERIO.Geometry.ItGePoint2d endPoint = curve.endPoint + curve.direction * barDiam / 2;
                if (PolylineHelper.isPointConcave(curve.endPoint, markedPoints))
                    endPoint += curve.direction * (Overlapping - barDiam / 2);
                Rebar edgeContourRebar = ItCreateIron.createEdgeLineRebar(part, new Jalranix.ZALRERIO.Geometry.ItGeLineSeg2d(startPoint, endPoint), contur.ecs, barType, normal, assembly);
                if (edgeContourRebar.isNull())
                    withError = true;
                else
                {
                    // Only successfully created bars are constrained and returned.
                    ConstraintToSmallestCover(edgeContourRebar);
                    Ids.Add(edgeContourRebar.Id);
                }
            }

            return Ids;
        }

        /// <summary>
        /// Pairs each curve with its predecessor, with the last curve serving as predecessor of the
        /// first, and sketches one bar per corner where the pair turns. cornerOnly selects short
        /// corner legs instead of full-length first legs.
        /// </summary>
        public IEnumerable<ElementId> CreateReinforcementLForm(RevitElement<Autodesk.Revit.DB.Part> part, AssemblyInstance assembly, ItGePolyline2d contur, Autodesk.Revit.DB.Structure.RebarBarType barType, bool cornerOnly, out bool withError)
        {
            withError = false;
            double barDiam = barType.BarModelDiameter;
            ItGeVector3d normal = GetNormal(part);
            List<PointData> markedPoints;
            contur.MarkContourPoints(out markedPoints);
            // Starting from the last curve treats the contour as closed, so the corner between the
            // last and first curves is also visited.
            ItGeCurve2d lastCurve = contur.lastCurve;
            List<ElementId> Ids = new List<ElementId>();

            for (int i = 0; i < contur.numCurves; ++i)
            {

                ItGeCurve2d curveTmp = contur.curves[i];

                // If either curve of the pair is below the minimum bar length or has a type the
                // creator rejects, the pair is skipped with an error. The predecessor still
                // advances.
                if (curveTmp.len.Lt(ItConstants.RebarMinLength) || !ItCreateIron.isValidCurveType(curveTmp.type()) || lastCurve.len.Lt(ItConstants.RebarMinLength) || !ItCreateIron.isValidCurveType(lastCurve.type()))
                {
                    lastCurve = curveTmp;
                    withError = true;
                    continue;
                }

                ItGeVector2d crvDir1 = lastCurve.direction;
                ItGeVector2d crvDir2 = curveTmp.direction;
                // Codirectional pairs continue straight and get no bar, and disconnected pairs are
                // skipped; neither case sets withError.
                bool isCodirectional = crvDir1.isCodirectionalTo(crvDir2); // not < L > form
                bool connectedEnd2Start = curveTmp.startPoint == lastCurve.endPoint;
                if (!isCodirectional && connectedEnd2Start)
                {
                    List<Autodesk.Revit.DB.Curve> curves = new List<Autodesk.Revit.DB.Curve>();
                    if (cornerOnly)
                    {
                        curves = ComputeCurvesForLCorners(lastCurve, curveTmp, contur.ecs, barDiam, markedPoints);
                    }
                    else
                    {
                        curves = ComputeCurvesForLBars(lastCurve, curveTmp, contur.ecs, barDiam, markedPoints);
                    }

                    // In cornerOnly mode an empty result at a concave corner is expected and is
                    // not an error. Any other empty or null result counts as an error.
                    if (curves.isNull() || curves.Count < 1)
                    {
                        lastCurve = curveTmp;
                        if (cornerOnly)
                        {
                            bool isConcave = PolylineHelper.isPointConcave(curveTmp.startPoint, markedPoints);
                            if (isConcave)
                                continue;
                        }
                        withError = true;
                        continue;
                    }

                    // Any leg under the minimum bar length rejects the whole bar. lastCurve still
                    // moves forward on this path.
                    List<Curve> shortCurves = curves.Where(crv => crv.Length.Lt(ItConstants.RebarMinLength)).ToList();

                    if (shortCurves.Any())
                    {
                        lastCurve = curveTmp;
                        withError = true;
                        continue;
                    }

                    // The bar is sketched from the computed 3D legs in the plane given by the part
                    // normal.
                    ItCreateIron creator = new ItCreateIron(part, ReinforcementType.EdgeReinfWall);
                    Rebar rebar = creator.SketchIndividualRebar(part, barType, curves, normal);
                    if (rebar.isNull())
                    {
                        lastCurve = curveTmp;
                        withError = true;
                        continue;
                    }
                    ConstraintToSmallestCover(rebar);

                    // The assembly is optional here, and the bar is added to it only when one is
                    // given.
                    if (assembly.isNotNull())
                        assembly.AddMemberIds(new List<ElementId>() { rebar.Id });

                    Ids.Add(rebar.Id);
                }
                lastCurve = curveTmp;
            }

            return Ids;
        }

        /// <summary>
        /// Returns two legs meeting at the convex corner, each Overlapping minus half a diameter
        /// long. Example: Overlapping 500 and diameter 12 give two 494 legs. It returns null for
        /// concave corners or for curves that do not meet end to start.
        /// </summary>
        private List<Curve> ComputeCurvesForLCorners(ItGeCurve2d crv1, ItGeCurve2d crv2, ItGeMatrix3d contourEcs, double barDiam, List<PointData> markedPoints)
        {
            List<Curve> crvs = new List<Curve>();
            if (!crv1.endPoint.Equals(crv2.startPoint))
                return null;

            ItGePoint2d cornerPoint = crv2.startPoint;
            bool isConcave = PolylineHelper.isPointConcave(cornerPoint, markedPoints);
            if (isConcave)
            {
                return null;
            }

            ItGePoint2d lastPoint = crv1.startPoint;
            lastPoint = cornerPoint - crv1.direction * (Overlapping - barDiam / 2);
            ItGeLineSeg2d fistLine = new ItGeLineSeg2d(lastPoint, cornerPoint);
            ItGePoint2d newPoint = cornerPoint + crv2.direction * (Overlapping - barDiam / 2);
            ItGeLineSeg2d secondLine = new ItGeLineSeg2d(cornerPoint, newPoint);
            ItGeLineSeg3d copyOfFistLine = fistLine.copy3d() as Jalranix.ZALRERIO.Geometry.ItGeLineSeg3d;
            if (copyOfFistLine.isNotNull())
            {
                copyOfFistLine.transformBy(contourEcs);
                Line curve = Line.CreateBound(copyOfFistLine.startPoint, copyOfFistLine.endPoint);
                crvs.Add(curve);
            }

            ItGeLineSeg3d copyOfSecondLine = secondLine.copy3d() as Jalranix.ZALRERIO.Geometry.ItGeLineSeg3d;
            if (copyOfSecondLine.isNotNull())
            {
                copyOfSecondLine.transformBy(contourEcs);
                Line curve = Line.CreateBound(copyOfSecondLine.startPoint, copyOfSecondLine.endPoint);
                crvs.Add(curve);
            }

            return crvs;
        }

        /// <summary>
        /// Builds a full first leg from crv1's start to the corner, pulled back by Overlapping when
        /// that start is concave. At a concave corner the end is pushed Overlapping past the corner
        /// and only this straight leg is returned. At a convex corner the corner is shifted by one
        /// bar diameter and a second leg of Overlapping minus half a diameter is added along crv2.
        /// </summary>
        private List<Curve> ComputeCurvesForLBars(ItGeCurve2d crv1, ItGeCurve2d crv2, ItGeMatrix3d contourEcs, double barDiam, List<PointData> markedPoints)
        {
            List<Curve> crvs = new List<Curve>();
            if (!crv1.endPoint.Equals(crv2.startPoint))
                return null;

            ItGePoint2d cornerPoint = crv2.startPoint;
            bool isConcave = PolylineHelper.isPointConcave(cornerPoint, markedPoints);
            if (isConcave)
            {
                cornerPoint += crv1.direction * Overlapping;
            }
            else
            {
                cornerPoint = getMovedIntersectionPoint(crv1, crv2, -barDiam);
            }

            ItGePoint2d lastPoint = crv1.startPoint;
            ItGePoint2d newPoint = cornerPoint;
            if (PolylineHelper.isPointConcave(lastPoint, markedPoints))
            {
                lastPoint -= crv1.direction * Overlapping;
            }
            ItGeLineSeg2d fistLine = new ItGeLineSeg2d(lastPoint, newPoint);
            ItGeLineSeg3d copyOfFistLine = fistLine.copy3d() as Jalranix.ZALRERIO.Geometry.ItGeLineSeg3d;
            // Without the first leg there is no bar at all, so null is returned.
            if (copyOfFistLine.isNull())
                return null;
            copyOfFistLine.transformBy(contourEcs);
            Line curveFirst = Line.CreateBound(copyOfFistLine.startPoint, copyOfFistLine.endPoint);
            crvs.Add(curveFirst);

            if (!isConcave)
            {
                lastPoint = cornerPoint;
                newPoint = cornerPoint + crv2.direction * (Overlapping - barDiam / 2);
                ItGeLineSeg2d secondLine = new ItGeLineSeg2d(lastPoint, newPoint);
                ItGeLineSeg3d copyOfSecondLine = secondLine.copy3d() as Jalranix.ZALRERIO.Geometry.ItGeLineSeg3d;
                // If the second leg cannot be built, the single first leg is still returned.
                if (copyOfSecondLine.isNull())
                    return crvs;
                copyOfSecondLine.transformBy(contourEcs);
                Line curveSecond = Line.CreateBound(copyOfSecondLine.startPoint, copyOfSecondLine.endPoint);
                crvs.Add(curveSecond);
            }

            return crvs;
        }

        /// <summary>
        /// The part's local Y axis mapped into global coordinates serves as the normal of the plane
        /// the bars are sketched in.
        /// </summary>
        public ItGeVector3d GetNormal(RevitElement<Autodesk.Revit.DB.Part> part)
        {
            ItGeVector3d normal = ItGeVector3d.kYAxis;
            normal.transformBy(part.ecs());
            return normal;
        }


        /// <summary>
        /// Shifts the shared corner of two connected curves by offsetting only the second curve. It
        /// returns null when the curves are not connected end to start.
        /// </summary>
        private Jalranix.ZALRERIO.Geometry.ItGePoint2d getMovedIntersectionPoint(ItGeCurve2d curve1, ItGeCurve2d curve2, double moveValue)
        {
            if (curve1.endPoint != curve2.startPoint)
                return null;
            var intersectionPoint = curve1.endPoint;

            Jalranix.ZALRERIO.Geometry.ItGePoint2d point1 = curve1.startPoint;
            // The two curves plus a closing segment form a triangle. Per-curve distances 0,
            // moveValue and 0 make the second leg the only one with a nonzero offset.
            ItGePolyline2d polyContocur = new ItGePolyline2d();
            ItGeCurve2d firstCurve = curve1.copy() as ItGeCurve2d;
            polyContocur.addCurve(firstCurve);
            ItGeCurve2d secondCurve = curve2.copy() as ItGeCurve2d;
            polyContocur.addCurve(secondCurve);
            ItGeCurve2d connect2to1Curve = new ItGeLineSeg2d(secondCurve.endPoint, firstCurve.startPoint);
            polyContocur.addCurve(connect2to1Curve);
            List<double> distance = new List<double>();
            distance.Add(0);
            distance.Add(moveValue);
            distance.Add(0);
            polyContocur.move(distance, 0);
            // The end of the curve that still starts at crv1's start is the shifted corner. If no
            // curve starts there, the unshifted corner is returned.
            foreach (ItGeCurve2d curve in polyContocur.curves)
            {
                if (curve.startPoint == point1)
                {
                    return curve.endPoint;
                }
            }
            return intersectionPoint;
        }
    }
}
