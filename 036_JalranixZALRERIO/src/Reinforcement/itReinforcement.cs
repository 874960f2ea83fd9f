/*
 * Computes where vertical girder (stirrup) reinforcement goes along a wall part's local x-axis,
 * keeping it clear of door and window openings. determineXPositions first calls
 * setOpeningPositions. That method moves each door or window box into part coordinates and widens
 * it by DistanceToOpening and half the girder width. It then turns the widened ranges into free
 * ranges and adds rectangular holes to the caller's contour list. calculateNoAndDistance then
 * spreads girders over each free range and across openings that are wide enough. The opening lists
 * are instance state that init resets, so setOpeningPositions must run before isInsideOpening or
 * the position loops read them.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using Jalranix.ZALRERIO.Config;
using Jalranix.ZALRERIO.Geometry;

namespace Jalranix.ZALRERIO.Reinforcement
{
    /// <summary>
    /// Wall-specific girder layer. Its two serialized settings control the clearance around
    /// openings and the shortest girder segment length that is accepted.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class ItReinfLayerGirderWall : ItReinfLayerGirder
    {
        /// <summary>
        /// Widened opening ranges along the part's x-axis. After setOpeningPositions runs they are
        /// merged and inverted into free ranges.
        /// </summary>
        private List<Tuple<double, double>> rangesOpenings;
        /// <summary>
        /// Raw x range of every door or window that overlaps the wall, recorded before widening;
        /// used to place girders across openings.
        /// </summary>
        private List<Tuple<double, double>> rangesOpeningsWithOutOffset;
        /// <summary>
        /// Ranges along x that are free of widened openings, including the piece from the wall
        /// start to the first opening and the piece from the last opening to the wall end.
        /// </summary>
        private List<Tuple<double, double>> invertRangesNoOpenings;
        /// <summary>
        /// Widened ranges in the order they were collected, one entry per accepted opening, before
        /// any merging.
        /// </summary>
        private List<Tuple<double, double>> rangesOpeningsNotMerged;
        /// <summary>
        /// Widened box of each accepted opening in part coordinates; used to build hole rectangles
        /// and read by isInsideOpening.
        /// </summary>
        protected List<ItGeBoundBlock3d> openingPositions
        {
            get;
            set;
        }

        /// <summary>
        /// Clearance kept between girders and an opening, stored in feet; the default of 0.1 m is
        /// converted with MeterToFeet.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public double DistanceToOpening { get; set; } = ItBaseExtensions.MeterToFeet(0.1);
        /// <summary>
        /// Segment length threshold used by CheckMinimumLength, stored in feet; the default is 0.5
        /// m.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public double MinimumLength { get; set; } = ItBaseExtensions.MeterToFeet(0.5);

        /// <summary>
        /// Every constructor ends with init so that a new layer starts with no opening state.
        /// </summary>
        public ItReinfLayerGirderWall() { init(); }
        public ItReinfLayerGirderWall(Document doc) : base(doc) { init(); }
        /// <summary>
        /// Resets the per-call opening state. The opening box list is emptied. The merged, inverted
        /// and unmerged range lists are emptied and set to null. rangesOpeningsWithOutOffset is not
        /// touched here; setOpeningPositions replaces it.
        /// </summary>
        private void init()
        {
            if (this.openingPositions.isNotNull())
            {
                this.openingPositions.Clear();
            }

            if (this.rangesOpenings.isNotNull())
            {
                rangesOpenings.Clear();
            }
            rangesOpenings = null;

            if (this.invertRangesNoOpenings.isNotNull())
            {
                invertRangesNoOpenings.Clear();
            }
            invertRangesNoOpenings = null;

            if (this.rangesOpeningsNotMerged.isNotNull())
            {
                rangesOpeningsNotMerged.Clear();
            }
            rangesOpeningsNotMerged = null;
        }
        public ItReinfLayerGirderWall(ItReinfLayerGirderWall other) : base(other) { init(); }
        public ItReinfLayerGirderWall(PosReinfLayer posLayer,
                                      string sGirderFamilyName, string sGirderFamilyType,
                                      IronDirection dirIrons,
                                      NumberOrDistance numberOrDistance, int iNumber, double dDistance, double dMaxDistance,
                                      Document doc,
                                      ItOffsetArea offset = null) :
            base(posLayer, sGirderFamilyName, sGirderFamilyType, dirIrons, numberOrDistance, iNumber, dDistance, dMaxDistance, doc, offset)
        { init(); }
        /// <summary>
        /// Each key is optional; a missing key keeps the current value (the default or a copied
        /// one). Base settings are read afterwards.
        /// </summary>
        public override bool readFromConfig(ItCfgNode node, ReinforcementType reinfType = ReinforcementType.NotDefined)
        {
            if (node["distanceToOpening"].isNotNull()) { DistanceToOpening = node["distanceToOpening"].value.asDoubleCfg(); }
            if (node["minimumLength"].isNotNull()) { MinimumLength = node["minimumLength"].value.asDoubleCfg(); }
            return base.readFromConfig(node, reinfType);
        }
        /// <summary>
        /// Writes both wall settings as child nodes before the base layer writes its own, so
        /// readFromConfig finds them by name.
        /// </summary>
        public override bool writeToConfig(ItCfgNode node)
        {
            node.appendChild("distanceToOpening").value = DistanceToOpening.toStringCfg();
            node.appendChild("minimumLength").value = MinimumLength.toStringCfg();
            return base.writeToConfig(node);
        }

        /// <summary>
        /// The sideFaces argument is ignored and recomputed: an Inside layer uses the host's
        /// exterior side faces, and every other position uses the interior ones. This overload
        /// always passes false for bIgnoreHoles.
        /// </summary>
        public override ItReinfType.Result reinfContour(HostObject host, List<ItSolid> solids, 
            PosReinfLayer positionReinfLayer, double dConcreteCover, ReinfOffset offset, out List<List<Curve>> contours,
            ItGeMatrix3d matPartToWcs, SpacingAndDiameter horizontalSpDiam, SpacingAndDiameter verticalSpDiam, bool bIronHorizontal = true,
            IList<Reference> sideFaces = null, bool bIgnoreHoles = false)
        {
            ShellLayerType layerType = ShellLayerType.Interior;
            if(positionReinfLayer == PosReinfLayer.Inside)
            {
                layerType = ShellLayerType.Exterior;
            }
            sideFaces = Autodesk.Revit.DB.HostObjectUtils.GetSideFaces(host, layerType);
            return base.reinfContour(host, solids, positionReinfLayer, dConcreteCover, offset, out contours, matPartToWcs, horizontalSpDiam, verticalSpDiam, bIronHorizontal, sideFaces, false);
        }
        /// <summary>
        /// Same side-face selection as the overload above, but the caller's bIgnoreHoles is
        /// forwarded unchanged.
        /// </summary>
        public override ItReinfType.Result reinfContour(HostObject host, List<ItSolid> solids, 
            PosReinfLayer positionReinfLayer, double dConcreteCover, ReinfOffset offset, out List<ItGePolyline2d> contours, 
            ItGeMatrix3d matPartToWcs, SpacingAndDiameter horizontalSpDiam, SpacingAndDiameter verticalSpDiam, bool bIronHorizontal = true,
            IList<Reference> sideFaces = null, bool bIgnoreHoles = false)
        {
            ShellLayerType layerType = ShellLayerType.Interior;
            if (positionReinfLayer == PosReinfLayer.Inside)
            {
                layerType = ShellLayerType.Exterior;
            }
            sideFaces = Autodesk.Revit.DB.HostObjectUtils.GetSideFaces(host, layerType);
            return base.reinfContour(host, solids, positionReinfLayer, dConcreteCover, offset, out contours, matPartToWcs, horizontalSpDiam, verticalSpDiam, bIronHorizontal, sideFaces, bIgnoreHoles);
        }
        public override ReinforcementType getReinforcementType() { return ReinforcementType.AreaReinfWall; }
        /// <summary>
        /// DataContract deserialization does not run constructors, so this hook performs the reset
        /// the constructors would otherwise do.
        /// </summary>
        [System.Runtime.Serialization.OnDeserializing]
        private void onDeserializing(System.Runtime.Serialization.StreamingContext context)
        {
            init();
        }

        /// <summary>
        /// Collects door and window openings of the part's wall into part-local x ranges and boxes,
        /// builds the free ranges, and appends hole rectangles to contours. The contours list is
        /// changed in place.
        /// </summary>
        protected void setOpeningPositions(RevitElement<Part> part, ItGeBoundBlock3d extents, ref List<ItGePolyline2d> contours)
        {
            // State is reset first, so when the part is null or not a wall the method returns with
            // the range lists null.
            init();
            Wall wall = part.isNull() ? null : part.getMainElement() as Wall;
            if (part.isNull() || wall.isNull())
            {
                return;
            }
            // The inverse ECS maps world coordinates into the part's local system, where x runs
            // along the wall.
            ItGeMatrix3d ecsInvers = part.ecsInverse();

            this.openingPositions = new List<ItGeBoundBlock3d>();
            rangesOpenings = new List<Tuple<double, double>>();
            rangesOpeningsNotMerged = new List<Tuple<double, double>>();
            rangesOpeningsWithOutOffset = new List<Tuple<double, double>>();
            // All openings are fetched here; the unique ids of the full list are reused further
            // down to match reinforcement instances.
            List<Element> openings = wall.getOpenings();
            foreach (Element opening in openings)
            {
                OpeningType openingType = opening.getOpeningType();
                // Only consider doors and windows for wall openings as other
                // openings do not have frame etc.
                if (openingType == OpeningType.Door || openingType == OpeningType.Window)
                {
                    // Both the box and the ECS must be found for an opening to be used; otherwise
                    // it is skipped.
                    ItGeMatrix3d openEcs = null;
                    ItGeBoundBlock3d openingLocalExtents = null;
                    // Opening can be either a proper revit Opening or a hosted 
                    // FamilyInstance such as a window or door
                    if (opening is FamilyInstance)
                    {
                        FamilyInstance fi = opening as FamilyInstance;
                        openingLocalExtents = fi.getLocalExtents();
                        openEcs = fi.ecs();
                    }
                    else if (opening is Autodesk.Revit.DB.Opening)
                    {
                        Autodesk.Revit.DB.Opening op = opening as Autodesk.Revit.DB.Opening;
                        openingLocalExtents = op.getLocalExtents();
                        openEcs = op.getEcs();
                    }
                    else
                    {
                        continue;
                    }
                    if (openingLocalExtents.isNotNull() && openEcs.isNotNull())
                    {
                        openingLocalExtents.setToBox(false);
                        // Combining the opening's ECS with the part's inverse ECS carries the
                        // opening's local box straight into part coordinates.
                        openingLocalExtents.transformBy(ecsInvers * openEcs);
                        // Counts as in the wall when either x end lies strictly inside the wall
                        // extents. Example: wall 0..10 with opening 9..12 counts; an opening
                        // spanning -1..11 has neither end inside and is skipped.
                        bool isInWall = (openingLocalExtents.minPoint.x.Gt(extents.minPoint.x) && openingLocalExtents.minPoint.x.Lt(extents.maxPoint.x)) ||
                                        (openingLocalExtents.maxPoint.x.Gt(extents.minPoint.x) && openingLocalExtents.maxPoint.x.Lt(extents.maxPoint.x));
                        if (isInWall)
                        {
                            // The unwidened range is kept for placing girders across the opening
                            // itself.
                            rangesOpeningsWithOutOffset.Add(new Tuple<double, double>(openingLocalExtents.minPoint.x, openingLocalExtents.maxPoint.x));
                            double dWidthHalf = this.getGirderWidth((Part)part) / 2;
                            // The box is moved back by DistanceToOpening plus half the girder
                            // width and lengthened, so girders keep clear of the opening edges.
                            openingLocalExtents.origin -= (DistanceToOpening + dWidthHalf) * openingLocalExtents.xAxis;
                            openingLocalExtents.length += 2 * DistanceToOpening + dWidthHalf;
                            // The same end test is repeated on the widened box; if widening pushed
                            // both ends outside the wall, a failure is posted against the opening
                            // and its widened range is not used.
                            bool isInWallWithOffset = (openingLocalExtents.minPoint.x.Gt(extents.minPoint.x) && openingLocalExtents.minPoint.x.Lt(extents.maxPoint.x)) ||
                                         (openingLocalExtents.maxPoint.x.Gt(extents.minPoint.x) && openingLocalExtents.maxPoint.x.Lt(extents.maxPoint.x));
                            if (!isInWallWithOffset)
                            {
                                ItFailures.PostFailure(ItFailures.DistanceToOpeningTooBig, opening.Id);
                            }
                            else
                            {
                                rangesOpenings.Add(new Tuple<double, double>(openingLocalExtents.minPoint.x, openingLocalExtents.maxPoint.x));
                                rangesOpeningsNotMerged.Add(new Tuple<double, double>(openingLocalExtents.minPoint.x, openingLocalExtents.maxPoint.x));
                                this.openingPositions.Add(openingLocalExtents);
                            }
                        }
                    }
                }
            }
            List<Tuple<double, double>> mergedRanges = null;
            // With openings present, the gaps between widened ranges come from invertRanges, and
            // the end pieces of the wall are added here.
            if (this.rangesOpenings.any())
            {
                rangesOpenings.mergeRanges(out mergedRanges);
                invertRangesNoOpenings = rangesOpenings.invertRanges();
                // Adds the piece from the wall start to the first opening. Example: wall origin 0
                // and length 10 with one widened opening 2..4 gives free pieces 0..2 and 4..10.
                if(extents.origin.x.Le(rangesOpenings.First().Item1)) {
                    invertRangesNoOpenings.Insert(0, new Tuple<double,double>(extents.origin.x, rangesOpenings.First().Item1));
                    }
                // Adds the trailing piece only when the wall end lies beyond the last opening's
                // end.
                if((extents.origin.x + extents.length).Gt(rangesOpenings.Last().Item2))
                    {
                    invertRangesNoOpenings.Add(new Tuple<double, double>(rangesOpenings.Last().Item2, extents.origin.x + extents.length));
                }
            } else
            { // if there is no opening, we cannot use invert()
                // Without openings the whole wall length is one free range.
                invertRangesNoOpenings = new List<Tuple<double, double>>();
                invertRangesNoOpenings.Add(new Tuple<double, double>(extents.minPoint.x, extents.maxPoint.x));
            }

            List<ItGePolyline2d> holes = new List<ItGePolyline2d>();
            if (!contours.none())
            {
                // Every hole rectangle is placed at the first contour's y coordinate and projected
                // with its normal, so holes lie in that contour's plane.
                ItGePolyline2d firstContour = contours.First();
                if (firstContour.isNotNull()) //it can be null sometimes!!
                {
                    double ar = firstContour.origin.y;
                    foreach (var item in this.openingPositions)
                    {
                        // Four corners of the box in the x-z plane. The order p1, p3, p2, p4 walks
                        // round the rectangle so the closed polyline does not cross itself.
                        ItGePoint3d p1 = new ItGePoint3d(item.minPoint.x, ar, item.minPoint.z);
                        ItGePoint3d p2 = new ItGePoint3d(item.maxPoint.x, ar, item.maxPoint.z);
                        ItGePoint3d p3 = new ItGePoint3d(p1.x, ar, p2.z);
                        ItGePoint3d p4 = new ItGePoint3d(p2.x, ar, p1.z);

                        ItGePolyline2d tmp = new ItGePolyline2d();
                        tmp.copyFrom(new ItGePolyline3d(new List<ItGePoint3d> { p1, p3, p2, p4 }, true), null, firstContour.normal);
                        holes = holes.add(new List<ItGePolyline2d> { tmp });
                    }

                    // Regenerating first keeps the element extents read below consistent with
                    // changes already made in the document.
                    doc.Regenerate();

                    FilteredElementCollector col = new FilteredElementCollector(doc);
                    col.OfClass(typeof(FamilyInstance));

                    col.Where(fiToDelete => (fiToDelete.getHost() as Wall) != null);
                    // Unique ids of every opening on the wall, not only doors and windows, used to
                    // match reinforcement instances owned by an opening.
                    List<string> ids = openings.Select(openId => openId.UniqueId).ToList();

                    ICollection<Element> fisToDelete = col.ToElements();

                    foreach (var item in fisToDelete)
                    {
                        // Family instances that carry ItReinforcement data under ItBase.guid, with
                        // a uniqueOwner that is one of the wall's openings, also cut a hole. The
                        // hole is their box measured in part coordinates.
                        ItReinforcement data = item.load<ItReinforcement>(ItBase.guid);
                        var fi = item as FamilyInstance;
                        if (fi.isNotNull() && data.isNotNull() && ids.Contains(data.uniqueOwner))
                        {
                            var bb = fi.getExtentsIn(ecsInvers);
                            ItGePoint3d p1 = new ItGePoint3d(bb.Min.X, ar, bb.Min.Z);
                            ItGePoint3d p2 = new ItGePoint3d(bb.Max.X, ar, bb.Max.Z);
                            ItGePoint3d p3 = new ItGePoint3d(p1.x, ar, p2.z);
                            ItGePoint3d p4 = new ItGePoint3d(p2.x, ar, p1.z);

                            ItGePolyline2d tmp = new ItGePolyline2d();
                            tmp.copyFrom(new ItGePolyline3d(new List<ItGePoint3d> { p1, p3, p2, p4 }, true), null, firstContour.normal);
                            holes = holes.add(new List<ItGePolyline2d> { tmp });
                        }
                    }
                }
            }

            // set all holes to hole!! When it is not a Fi or Hole but a narrow sketch line - the normal polyline-algorithm will read it as new contour
            holes.ForEach(item => item.isHole = true);

            // Adds all holes to the caller's list after the existing contours.
            contours.AddRange(holes);
        }


        /// <summary>
        /// returns the offsets to respect in x,y,z-Directions for ItReinforcement
        /// </summary>
        /// <param name="dIntCover">Thickness of the cover of the reinforcement layer that is on the
        /// side of the structure that is inside the building</param>
        /// <param name="dExtCover">Thickness of the cover of the reinforcement layer that is on the
        /// side of the structure that is outside the building</param>
        /// <param name="dOtherCover">Thickness of the cover on the other faces of the structural element
        /// that are not parallel to dIntCover and dExtCover.
        /// (e.g. top, bottom, end sides of a wall)</param>
        /// <param name="dCover">Returns the thickness of the thickest cover of the layer</param>
        /// <param name="dOffset">The offset in the direction normal to the wall maximum overlap of all layers</param>
        /// <param name="dOffsetStart">maximum overlap of all layers on the start edge of a wall</param>
        /// <param name="dOffsetTop">maximum overlap of all layers on the top edge of a wall</param>
        /// <param name="dOffsetBottom">maximum overlap of all layers on the bottom edge of a wall</param>
        /// <param name="dOffsetEnd">maximum overlap of all layers on the end edge of a wall</param>
        public override void getOffsets(double dIntCover, double dExtCover, double dOtherCover,
                                    out double dCover, out double dOffset,
                                    out double dOffsetStart, out double dOffsetTop, out double dOffsetBottom, out double dOffsetEnd)
        {
            // The cover depends on which face the layer is on. Each edge uses its own configured
            // offset unless that offset is zero; then dOtherCover is used. Example: Start offset 0
            // and dOtherCover 0.1 gives dOffsetStart 0.1.
            dCover = (posReinfLayer == PosReinfLayer.Outside) ? dExtCover : dIntCover;
            dOffset = offset.getOffset(OffsetArea.Side, dCover);
            dOffsetStart = (offset[OffsetArea.Start].Ne(0.0)) ? offset[OffsetArea.Start] : dOtherCover;
            dOffsetEnd = (offset[OffsetArea.End].Ne(0.0)) ? offset[OffsetArea.End] : dOtherCover;
            dOffsetBottom = (offset[OffsetArea.Bottom].Ne(0.0)) ? offset[OffsetArea.Bottom] : dOtherCover;
            dOffsetTop = (offset[OffsetArea.Top].Ne(0.0)) ? offset[OffsetArea.Top] : dOtherCover;
        }

        /// <summary>
        /// Returns the zPos of the girder
        /// </summary>
        /// <param name="part">wall for which the z-pos of the girder should be determined</param>
        /// <param name="dOffset">offset for the calculation of the girder z-pos</param>
        /// <returns>location of the girder in z-Direction</returns>
        public override double zPosition(RevitElement<Part> part, double dOffset)
        {
            // An outside layer sits the offset below the part thickness, and an inside layer sits
            // the offset above zero. Example: thickness 1.0 and offset 0.1 give 0.9 outside and
            // 0.1 inside.
            double rzCurrPosition = part.thickness() - dOffset; // geometry extends!
            if (posReinfLayer == PosReinfLayer.Inside)
            {
                rzCurrPosition = 0.0 + dOffset;
            }
            return rzCurrPosition;
        }

        public override ItGeMatrix3d translation(double dOffset)
        {
            // Shifts along the part's y-axis: positive for Outside layers, negative for every
            // other position.
            ItGeMatrix3d result = new ItGeMatrix3d();
            result.setToTranslation(new ItGeVector3d(0.0, ((posReinfLayer == PosReinfLayer.Outside) ? dOffset : -dOffset), 0.0));
            return result;
        }

        public override ItGeVector3d normal(RevitElement<Part> part)
        {
            // Returns the zero vector for a null part or for a shell type that is neither outside
            // nor inside. Otherwise it returns ±Y, chosen by the view-side position and reversed
            // between outside and inside shells.
            ItDebug.assert(part.isNotNull(), "part is null!!");
            ItGeVector3d normal = ItGeVector3d.kOrigin;
            if (part.isNull())
            {
                return normal;
            }

            Position position = part.getViewsidePosition();
            ShellType shellType = part.shellType();
            if (shellType == ShellType.OutSide) // for outside parts
            {
                normal = (position == Position.Left) ? -ItGeVector3d.kYAxis : ItGeVector3d.kYAxis;
            }
            else if (shellType == ShellType.InSide)
            {
                normal = (position == Position.Left) ? ItGeVector3d.kYAxis : -ItGeVector3d.kYAxis;
            }
            else
            {
                ItDebug.assert(false, "something is wrong in part.getViewsidePosition or part.shellType!");
            }
            return normal;
        }

        /// <summary>
        /// it moves the pos to the maxPoint.x of a BoundingBox from a opening, when the pos is lower than this maxPoint
        /// if the pos is higher, nothing happens
        /// </summary>
        /// <param name="dPos">pos to check and maybe change</param>
        /// <returns>Returns true, if there is an opening on this position</returns>
        private bool isInsideOpening(ref double dPos)
        {
            // Only positions strictly inside a widened opening count. The first match moves dPos
            // to that opening's end. Example: opening 2..4, position 3 becomes 4 and true is
            // returned; position 2 stays 2 and false is returned.
            bool rzIsInside = false;
            if (this.openingPositions.isNotNull())
            {
                
                foreach (var extent in this.openingPositions)
                {
                    if (dPos.Gt(extent.minPoint.x) && dPos.Lt(extent.maxPoint.x))
                    {
                        rzIsInside = true;
                        dPos = extent.maxPoint.x;
                        break;
                    }
                }
            }

            return rzIsInside;
        }

        public override List<double> determineXPositions(ItGeBoundBlock3d extents, Part part, ref List<ItGePolyline2d> contours, double offsetStart = 0.0, double offsetEnd = 0.0)
        {
            // An empty list is returned when extents or part is null; the opening state is then
            // left untouched.
            List<double> rzXPositions = new List<double>();
            if (extents.isNull() || part.isNull())
            {
                return rzXPositions;
            }

            // Must run before the loops below, which read the range lists it fills.
            setOpeningPositions((RevitElement<Part>)part, extents, ref contours);

            // calculate Number position for stirrups on reinforced wall
            int number = -1;
            double dDistance = -1.0;
            double dAdditionalOffset = 0.0;
            // Girders in each free range start at its beginning plus the additional offset and
            // repeat at the computed spacing. Example in Number mode with 3 girders on range 0..4:
            // spacing 2, positions 0, 2 and 4.
            foreach (var ranges in this.invertRangesNoOpenings)
            {
                double dWidth = ranges.Item2 - ranges.Item1;
                calculateNoAndDistance(dWidth, out number, out dDistance, out dAdditionalOffset);
                double dCurrXPos = ranges.Item1 + dAdditionalOffset;
                for (int i = 0; i < number; i++)
                {
                    rzXPositions.Add(dCurrXPos + (i * dDistance));
                }
            }

            // calculate stirrups on reinforced opening
            if (this.rangesOpeningsWithOutOffset.any())
            {
                // Openings narrower than one and a half girder widths get no girders across them.
                double dComBearerWidth = getGirderWidth(part) * 1.5;
                List<Tuple<double, double>> rangesOpeningsUniqueIds;
                // The raw opening ranges pass through asDistinctSequences, and the ranges it
                // outputs are the ones filled with girders.
                rangesOpeningsWithOutOffset.asDistinctSequences(out rangesOpeningsUniqueIds);
                foreach (var ranges in rangesOpeningsUniqueIds)
                {
                    double dWidth = ranges.Item2 - ranges.Item1;
                    if (!dWidth.Lt(dComBearerWidth))
                    {
                        calculateNoAndDistance(dWidth, out number, out dDistance, out dAdditionalOffset);
                        // Starting half a spacing in and placing number minus one girders keeps
                        // girders off both opening edges. Example in MaxDistance mode with width 4
                        // and maximum 1: count 5, spacing 1, positions at 0.5, 1.5, 2.5 and 3.5
                        // from the opening start.
                        double dCurrXPos = dDistance / 2;
                        for (int i = 0; i < number - 1; i++) // one stirrup at each side -> reinf contour hat width of 0.01 -> problems with 0
                        {
                            rzXPositions.Add(ranges.Item1 + dCurrXPos);
                            dCurrXPos += dDistance;
                        }
                    }
                }
            }

            return rzXPositions;
        }


        /// <summary>
        /// determines horizontal oder girderDistOrNumber (number or maxDistance) starting from the start 
        /// of the wall with the length of dWidth
        /// </summary>
        /// <param name="dWidth">width=lenght where the girder is arranged</param>
        /// <param name="iNumber">returns number of distributed girders along the dDistance</param>
        /// <param name="dDistance">returns distances between girders</param>
        /// <param name="dAdditionalOffset">returns distance from first girder to start of wall</param>
        protected override bool calculateNoAndDistance(double dWidth, out int iNumber, out double dDistance, out double dAdditionalOffset)
        {
            // Fills in the girder count and spacing for a length in one of three modes. Number: a
            // fixed count, with the spacing equal to the width divided by count minus one, or the
            // whole width when the count is 1 or less. Distance: a fixed spacing, with count
            // truncate(width/spacing)+1; width 5 and spacing 2 give 3 girders. MaxDistance: width
            // 5 and maximum 2 give ceil(2.5)+1 = 4 girders at 5/3. A spacing or maximum of zero or
            // less returns early, leaving the count at -1, so callers add nothing.
            bool code = false;
            iNumber = -1;
            dDistance = -1.0;
            dAdditionalOffset = 0.0;
            switch (numberOrDistance)
            {
                case NumberOrDistance.Number:
                    iNumber = this.number;
                    dDistance = dWidth;
                    if (number > 1)
                    {
                        dDistance = dWidth / (number - 1);
                    }
                    code = true;
                    break;

                case NumberOrDistance.Distance:
                    if (distance.Le(0.0))
                    {
                        return false;
                    }
                    dDistance = this.distance;
                    double dFakeNumber = dWidth / this.distance;
                    iNumber = (int)Math.Truncate(dFakeNumber) + 1;
                    code = true;
                    break;

                case NumberOrDistance.MaxDistance:
                    if (maxDistance.Le(0.0))
                    {
                        return false;
                    }
                    double dNo = dWidth / maxDistance;
                    // Rounding to five decimals keeps a ratio such as 2.0000000001 from rounding
                    // up to an extra girder.
                    dNo = Math.Round(dNo, 5);
                    iNumber = (int)Math.Ceiling(dNo) + 1;
                    if (iNumber > 1)
                    {
                        dDistance = dWidth / (iNumber - 1);
                    }
                    break;
            }
            return code;
        }

        /// <summary>
        /// This method creates and returns a LineSegment for the girder at position dPos
        /// </summary>
        /// <param name="dPos">position of girder</param>
        /// <param name="extents">Bounding box of the wall </param>
        /// <param name="dYPos">distance between reference line and wall</param>
        /// <returns>LineSegment of the girder</returns>
        public override ItGeLineSeg3d girderSegmentAt(double dPos, ItGeBoundBlock3d extents, double dYPos)
        {
            // The segment is vertical at x = dPos and runs one foot (Revit's internal unit) past
            // the top and bottom of the extents.
            return new ItGeLineSeg3d(new ItGePoint3d(dPos, dYPos, extents.maxPoint.z + 1.0),
                                       new ItGePoint3d(dPos, dYPos, extents.minPoint.z - 1.0));
        }

        /// <summary>
        /// Finds the reference to aFace which is perpendicular to the wall
        /// </summary>
        /// <returns>aFace which is perpendicular to the wall</returns>
        protected override Face findFaceForGirder(List<ItSolid> solidsPart)
        {
            // Returns null for an empty solid list or an invalid part. Otherwise the part is read
            // from the first solid's element, and the face is searched on that solid.
            if (solidsPart.none())
            {
                return null;
            }
            var elemPart = solidsPart[0].Document.GetElement(solidsPart[0].ElementId) as Part;
            RevitElement<Part> part = (RevitElement<Part>)(elemPart);
            if (!part.IsValid())
            {
                return null;
            }
            ItGeVector3d faceNormal = normal(part);

            // The wall normal is adjusted by GetFaceNormalForDBW, which is told whether the layer
            // lies on the second shell; the adjusted normal selects the face.
            faceNormal = part.GetFaceNormalForDBW(faceNormal, (locationOfReinfLayer == LocationReinfLayer.SecondShell));

            Face face = (solidsPart[0].findFace( faceNormal, true)).Face;
            return face;
        }

        /// <summary>
        /// The original segments are left unchanged for walls
        /// </summary>
        /// <param name="segments">Lines where girders will be created</param>
        /// <param name="contours">contours of reinforced element</param>
        /// <param name="offsetStart">decrease of length at the start point</param>
        /// <param name="offsetEnd">decrease of length at the end point</param>
        protected override void ModifySegmentsByInLengthOffset(IList<ItGeLineSeg3d> segments, List<ItGePolyline2d> contours, double offsetStart, double offsetEnd)
        {
            
        }

        /// <summary>
        /// The base layer is copied first. Only the two wall settings are copied on top; opening
        /// state is not copied, because setOpeningPositions rebuilds it on each run.
        /// </summary>
        public override bool copyFrom(ItReinfLayer reinfLayer)
        {
            if (!base.copyFrom(reinfLayer))
            {
                return false;
            }
            if (reinfLayer.isNull())
            {
                init();
                return false;
            }
            ItReinfLayerGirderWall other = reinfLayer as ItReinfLayerGirderWall;
            if (other.isNull())
            {
                return false;
            }

            this.DistanceToOpening = other.DistanceToOpening;
            this.MinimumLength = other.MinimumLength;

            return true;
        }
        /// <summary>
        /// Equal when the base layer matches and both wall settings match within the Ne tolerance;
        /// opening state is not compared.
        /// </summary>
        public override bool Equals(ItReinfLayer other)
        {
            if (other == null)
            {
                return false;
            }
            if (this == other)
            {
                return true;
            }
            if (!base.Equals(other))
            {
                return false;
            }
            var o = other as ItReinfLayerGirderWall;
            if (o.isNull())
            {
                return false;
            }

            if (this.DistanceToOpening.Ne(o.DistanceToOpening) || this.MinimumLength.Ne(o.MinimumLength))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true when the segment is shorter than MinimumLength.
        /// </summary>
        protected override bool CheckMinimumLength(ItGeLineSeg3d line)
        {
            if (line.len.Lt(this.MinimumLength))
                    return true;
            return false;
        }
        
    }

    /// <summary>
    /// Subclass of the wall layer that adds no state; its config overrides only forward to the wall
    /// layer.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    class ItReinfLayerGirderWallDB : ItReinfLayerGirderWall
    {
        public ItReinfLayerGirderWallDB() { init(); }
        public ItReinfLayerGirderWallDB(Document doc) : base(doc) { init(); }
        /// <summary>
        /// Empty; construction and reset are handled entirely by the wall layer's own init.
        /// </summary>
        private void init()
        {
        }
        public ItReinfLayerGirderWallDB(ItReinfLayerGirderWallDB other) : base(other) { init(); }
        public ItReinfLayerGirderWallDB(PosReinfLayer posLayer,
                                      string sGirderFamilyName, string sGirderFamilyType,
                                      IronDirection dirIrons,
                                      NumberOrDistance numberOrDistance, int iNumber, double dDistance, double dMaxDistance,
                                      Document doc,
                                      ItOffsetArea offset = null) :
            base(posLayer, sGirderFamilyName, sGirderFamilyType, dirIrons, numberOrDistance, iNumber, dDistance, dMaxDistance, doc, offset)
        { init(); }
        public override bool readFromConfig(ItCfgNode node, ReinforcementType reinfType = ReinforcementType.NotDefined)
        {
            return base.readFromConfig(node, reinfType);
        }
        public override bool writeToConfig(ItCfgNode node)
        {
            return base.writeToConfig(node);
        }
    }
}
