/*
 * Defines the serializable base for one reinforcement layer, which holds its kind, position and
 * location, and builds the contours its bars are placed in. Derived layers create the actual
 * rebars; the shared contour pipeline finds the faces where a plane at the side offset cuts the
 * host solids and converts them back to part coordinates. It then drops small loops, applies
 * offsets above and below the cover, shifts openings and merges them into the outlines. The Revit
 * document is held but not serialized, so it must be set before any contour method runs. The layer
 * is stored both through data-contract serialization and through ItCfgNode trees.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using RalraNia;


using Jalranix.ZALRERIO.Geometry;
using Jalranix.ZALRERIO.Config;

namespace Jalranix.ZALRERIO.Reinforcement
{
    [DataContract]
    public abstract class ItReinfLayer:IExtensibleDataObject
    {
        #region constants

        /// <summary>
        /// Child node names shared by readFromConfig and writeToConfig, so the two methods stay
        /// symmetric.
        /// </summary>
        const string _NodeReinforcementKind = "ReinforcementKind";
        const string _NodeReinforcementLayer = "ReinforcementLayer";

        #endregion

        #region private member

        /// <summary>
        /// Serialized as the field, so deserialization writes it directly and never runs the check
        /// in the posReinfLayer setter.
        /// </summary>
        [DataMember] // value of this member is stored in Reinforcement Script File
        PosReinfLayer _posReinfLayer;

        #endregion

        #region public abstract methods and member for implementation in derived classes

        /// <summary>
        /// This method creates the Rebars and RebarContainer (if necessary) and returns the ids (or the id) of the created Rebars.
        /// </summary>
        public abstract IEnumerable<ElementId> createReinforcement(RevitElement<Part> part,
                                                                   HostObject host,
                                                                   double dThickness,
                                                                   List<ItSolid>   solidsPart,
                                                                   List<ItReinfLayer> layers,
                                                                   ItRebarCover covers,
                                                                   Autodesk.Revit.DB.AssemblyInstance assembly = null,
                                                                   double dIronDiameterAcross = 0);

        /// <summary>
        /// Reports, through its out values, the inner and outer bar diameters and the bar direction
        /// that girder selection uses. It is implemented by each derived layer.
        /// </summary>
        public abstract bool getReinfDataForGirderSelection(Autodesk.Revit.DB.Document doc, out double barInsideDiameter, out double barOutsideDiameter, out IronDirection ironDirection);
        
        #endregion

        #region properties

        /// <summary>
        /// Reset to Rebar by init before deserialization, so a stored value overrides that default.
        /// </summary>
        [DataMember] // value of this member is stored in Reinforcement Script File
        public ReinforcementKind reinforcementKind { get; set; }
        /// <summary>
        /// This property does not belong to the ZALRERIO Base\Project Settings tables. 
        /// Instead, it defines the bar and hoop individual placement within JointSection, 
        /// therefore it is set directly in the Client code.
        /// </summary>
        public PosReinfLayer posReinfLayer
        {
            // Reads the field as stored, including values restored from the script file.
            get { return _posReinfLayer; }
            set
            {
                //workaround: The sheet version of create table does not save offsets from embedded parts properly 
                if (value == PosReinfLayer.Center && this is ItReinfLayerBarsSlab)
                {
                    // The Center position on a slab bar layer only raises a debug assertion;
                    // execution goes on and the value is still stored below.
                    ItDebug.assert(false, "Failure in: ");
                }

                _posReinfLayer = value;
            }
        }

        /// <summary>
        /// This property belongs to the ZALRERIO Base\Project Settings tables
        /// </summary>
        [DataMember] // value of this member is stored in Reinforcement Script File
        public LocationReinfLayer locationOfReinfLayer { get; set; }


        /// <summary>
        /// This property is shared to prevent its creation within RBXA code
        /// </summary>
        [IgnoreDataMember]
        public Document doc { get; set; }

        #endregion
        #region constructors

        /// <summary>
        /// init runs first in every constructor, so the assignments that follow replace its
        /// defaults.
        /// </summary>
        public ItReinfLayer()
        {
            init();
        }

        /// <summary>
        /// The document is needed later by reinfContour, OffsetViaRevitCurveLoop and
        /// getErrorElement, which read doc.Application or call doc.GetElement.
        /// </summary>
        public ItReinfLayer(Document doc)
        {
            init();
            this.doc = doc;
        }
        /// <summary>
        /// Copies the same four properties as the base copyFrom, doc included. Position goes
        /// through the setter, so its assertion can fire here.
        /// </summary>
        public ItReinfLayer(ItReinfLayer other)
        {
            init();
            this.reinforcementKind = other.reinforcementKind;
            this.posReinfLayer = other.posReinfLayer;
            this.locationOfReinfLayer = other.locationOfReinfLayer;
            this.doc = other.doc;
        }
        /// <summary>
        /// locationOfReinfLayer is not a parameter, so it keeps the Undefined value set by init.
        /// </summary>
        public ItReinfLayer(ReinforcementKind reinfKind, PosReinfLayer posLayer, Document doc)
        {
            init();
            this.reinforcementKind = reinfKind;
            this.posReinfLayer = posLayer;
            this.doc = doc;
        }

        #endregion

        #region public (virtual) methods
        /// <summary>
        /// Returns false only for a null node. Enum.Parse throws when a child holds a name its enum
        /// does not define, so bad config text surfaces as an exception. reinfType is not read
        /// here.
        /// </summary>
        public virtual bool readFromConfig(ItCfgNode node, ReinforcementType reinfType = ReinforcementType.NotDefined)
        {
            if (node == null) return false;
            // node[...] looks up the child written by writeToConfig under the same name.
            reinforcementKind = (ReinforcementKind)Enum.Parse(typeof(ReinforcementKind), node[_NodeReinforcementKind].value);
            posReinfLayer = (PosReinfLayer)Enum.Parse(typeof(PosReinfLayer), node[_NodeReinforcementLayer].value);
            locationOfReinfLayer = (LocationReinfLayer)Enum.Parse(typeof(LocationReinfLayer), node["ReinforcementLocation"].value);
            return true;
        }

        /// <summary>
        /// Appends three children whose names match what readFromConfig reads. A node written here
        /// can therefore be read back into an equal layer, because Equals compares exactly these
        /// three values.
        /// </summary>
        public virtual bool writeToConfig(ItCfgNode node)
        {
            if (node == null) return false;

            node.appendChild(_NodeReinforcementKind).value = this.reinforcementKind.ToString();
            node.appendChild(_NodeReinforcementLayer).value = this.posReinfLayer.ToString();
            node.appendChild("ReinforcementLocation").value = this.locationOfReinfLayer.ToString();
            return true;
        }

        /// <summary>
        /// Wraps the polyline overload and turns each resulting loop into a list of Revit curves in
        /// world coordinates. The result is whatever that overload returns unless it is Ok, and Ok
        /// otherwise, even when every loop is later dropped and contours ends empty.
        /// </summary>
        public virtual ItReinfType.Result reinfContour(HostObject host, List<ItSolid> solids,
                                                      PosReinfLayer positionReinfLayer, double dConcreteCover,
                                                      ReinfOffset offset,
                                                      out List<List<Curve>> contours,
                                                      ItGeMatrix3d matPartToWcs,
                                                      SpacingAndDiameter horizontalSpDiam,
                                                      SpacingAndDiameter verticalSpDiam,
                                                      bool bIronHorizontal = true,
                                                      IList<Reference> sideFaces = null, // if not null then reinforcement is defined on the side or top/bottom faces of the walls
                                                      bool bIgnoreHoles = false)
        {
            contours = new List<List<Curve>>();

            List<ItGePolyline2d> plContours3d;
            // Holes are always requested here (last argument false), so they are merged into the
            // outlines unless bIgnoreHoles removes them below.
            ItReinfType.Result retVal = reinfContour(host, solids, positionReinfLayer,
                                                     dConcreteCover, offset,
                                                     out plContours3d, matPartToWcs,
                                                     horizontalSpDiam, verticalSpDiam,
                                                     bIronHorizontal, sideFaces, false);

            if (retVal != ItReinfType.Result.Ok)
                return retVal;

            // With bIgnoreHoles the merged loops are re-marked and every loop flagged as a hole is
            // discarded, which leaves only outer outlines.
            if (bIgnoreHoles)
            {
                plContours3d.markHoles();
                plContours3d = plContours3d.Where(pl => !pl.isHole).ToList();
            }

            List<ItGePolyline3d> plContoursAsCurves3d = plContours3d.ConvertAll(input => input.convertToPolyline3d());

            // Requires doc to be set; the application supplies the short-curve tolerance and the
            // factory for Revit curves.
            Autodesk.Revit.ApplicationServices.Application app = doc.Application;

            foreach (ItGePolyline3d polyline in plContoursAsCurves3d)
            {
                // convert ItGePolyline3d into a List<Curve>

                List<Curve> newCurves = new List<Curve>();

                // Clear the curve with too short length
                int indexOfStart = 0;
                // Bounds the cleanup loop: with three segments it calls removeSegmentsLessThen at
                // most four times, breaking once the counter passes two.
                int sizeCheck = polyline.curves.Count;
                // Repeated because removing one short segment can leave another segment below
                // Revit's short-curve tolerance.
                while (polyline.removeSegmentsLessThen(doc.Application.ShortCurveTolerance))
                {
                    if (indexOfStart > sizeCheck - 1)
                        break;
                    indexOfStart++;
                }


                foreach (ItGeCurve3d itCurve in polyline.curves)
                {
                    try
                    {
                        // A curve Revit rejects as inconsistent is logged and reported as a
                        // too-short rebar warning on the host, and is then left out of the loop
                        // instead of stopping the whole contour.
                        Curve aCurve = itCurve.asRevitCurve(app);
                        ItDebug.assert(aCurve.isNotNull(), "public abstract Curve ItGeCurve3d.asRevitCurve returns null");
                        if (aCurve.isNotNull())
                            newCurves.Add(aCurve);
                    }
                    catch (Autodesk.Revit.Exceptions.ArgumentsInconsistentException ex)
                    {
                        ItLogging.printException(ex);
                        ItFailures.PostFailure(ItFailures.RebarLengthToShortWarning, host.Id);
                    }
                }

                // Only loops with at least three remaining curves become contours; shorter ones
                // are silently skipped.
                if (newCurves.Count >= 3)
                {
                    contours.Add(newCurves);
                }
            }

            return ItReinfType.Result.Ok;
        }

        /// <summary>
        /// Finds bar contours as 2D polylines in world coordinates. It cuts the host solids at the
        /// plane given by offset.Side, then applies removal of small loops, centering of area bars,
        /// the offsets relative to dCover and the merging of holes. It returns Error when sideFaces
        /// is empty or no face is found, and NothingToDo when the plane lies outside every solid.
        /// It returns InvalidElement when the positive offsets consume the outline.
        /// </summary>
        public virtual ItReinfType.Result reinfContour(HostObject host, List<ItSolid> solids,
                                                       PosReinfLayer positionReinfLayer, double dCover,
                                                       ReinfOffset offset,
                                                       out List<ItGePolyline2d> contours,
                                                       ItGeMatrix3d partToWcs,
                                                       SpacingAndDiameter horizontalSpDiam,
                                                       SpacingAndDiameter verticalSpDiam,
                                                       bool bIronHorizontal = true,
                                                       IList<Reference> sideFaces = null, // if not null then reinforcement is defined on the side or top/bottom faces of the walls
                                                       bool bIgnoreHoles = false)
        {
            // Starts as Error so every early exit below, and an empty final result, report failure
            // unless it is overwritten later.
            ItReinfType.Result retVal = ItReinfType.Result.Error;
            contours = new List<ItGePolyline2d>();

            if (sideFaces == null || sideFaces.Count <= 0) return retVal;

            // The bar direction picks which spacing and diameter drive the centering in
            // adjustOffsets.
            double dIronDistance = bIronHorizontal ? horizontalSpDiam.Spacing : verticalSpDiam.Spacing;
            double dIronDiameter = bIronHorizontal ? horizontalSpDiam.Diameter : verticalSpDiam.Diameter;

            // In part coordinates a wall's reinforcement plane is normal to Y and a floor's is
            // normal to Z. Other hosts are treated as walls after the assertion.
            ItGeVector3d plNormal = ItGeVector3d.kYAxis;
            bool bIsWall = true;

            ItDebug.assert(host is Wall || host is Floor, "Area reinforcement contour determination is implemented only for walls or floors");

            if (host is Floor)
            {
                plNormal = ItGeVector3d.kZAxis;
                bIsWall = false;
            }

            double dTestOffset = offset.Side;

            // The test point sits offset.Side along the plane normal from the part origin; for a
            // floor with Side 0.05 it is (0, 0, 0.05).
            ItGePoint3d pointInPlane = bIsWall ? new ItGePoint3d(0, dTestOffset, 0) : new ItGePoint3d(0, 0, dTestOffset);
            // Checked in part-local extents before any geometry is cut.
            if (!isValidPosition(pointInPlane, solids)) return ItReinfType.Result.NothingToDo;

            List<ItSolid> clips = getReinfPlaneIntersections(solids, partToWcs, plNormal, pointInPlane);

            // Normal and point are moved to world coordinates here because getClippedFaces
            // compares them with faces of the world-space cut solids.
            plNormal.transformBy(partToWcs);

            pointInPlane.transformBy(partToWcs);

            List<ItGePolyline2d> clippedFacesAsPlReinfPlane = getClippedFaces(clips, plNormal, pointInPlane);

            List<ItGePolyline2d> rebarContours = new List<ItGePolyline2d>();
            rebarContours.AddRange(clippedFacesAsPlReinfPlane);

            if (rebarContours.none())
            {
                postFailure(ItFailures.ReinforcementContourNotFound, solids);
                return retVal;
            }


            // Contours go back into part coordinates so that the offsets, bounding boxes and the X
            // axis used by the moves below are measured along the part's own axes.
            ItGeMatrix3d matInvPartToWcs = partToWcs.inverse();
            rebarContours.transformBy(matInvPartToWcs);

            rebarContours.markHoles();

            List<ItGePolyline2d> holes;

            // Splits the marked loops into holes and outer outlines. Only the outlines get the
            // size filter and the offsets.
            rebarContours.split(polyline => polyline.isHole, out holes, out contours);

            // Remove small contours
            removeSmallContours(ref contours, horizontalSpDiam.Spacing + horizontalSpDiam.Diameter, verticalSpDiam.Spacing + verticalSpDiam.Diameter);

            // Centering is applied only for area reinforcement and can enlarge offset.Start and
            // offset.End before the positive offsets are evaluated.
            if (this.reinforcementKind == ReinforcementKind.RebarArea)
                adjustOffsets(contours, dIronDistance, dIronDiameter, bIronHorizontal, bIsWall, ref offset);

            // Same as host not being a Floor: walls offset the outline of all loops, while floors
            // offset only the first loop.
            bool useOutline = !(host as Floor is Floor);

            // Offsets larger than the cover shrink the outline through Revit, and the result is
            // intersected with the loops. A false result means nothing is left, so the offset
            // settings are reported as unusable.
            bool bContourMovedByPositiveOffsets = moveBoxByPositiveOffsets(dCover, offset, bIronHorizontal, partToWcs, ref contours, useOutline);

            if (!bContourMovedByPositiveOffsets)
            {
                ItFailures.PostFailure(ItFailures.CheckReinforcementOffset, host.Id);
                return ItReinfType.Result.InvalidElement;
            }

            // Offsets not larger than the cover are then applied directly to each polyline, which
            // complements the positive case above.
            moveContoursByNegativeOffsetsOrCover(contours, dCover, offset, bIronHorizontal);

            // Positive opening offsets A and B replace the cover on the bottom and top of each
            // hole; zero or negative values fall back to dCover.
            double offsetBottom = offset.OpeningOffsets.OffsetA.Le(0) ? dCover : offset.OpeningOffsets.OffsetA;
            double offsetTop = offset.OpeningOffsets.OffsetB.Le(0) ? dCover : offset.OpeningOffsets.OffsetB;
            // Holes are moved with negated amounts, which is the opposite sign to what an outer
            // contour gets for the same value.
            holes.ForEach(poly => moveContourBy(poly, -dCover, -dCover, -offsetBottom, -offsetTop));            

            if (!bIgnoreHoles)
                contours = combineHolesWithContours(contours, holes);

            // Results return to world coordinates, matching the caller's matrix.
            contours.transformBy(partToWcs);

            if (contours.any())
                retVal = ItReinfType.Result.Ok;

            return retVal;
        }

        /// <summary>
        /// For each hole it subtracts the hole from every outline; where the difference is exactly
        /// one polyline, that polyline replaces the outline. A hole that changed no outline this
        /// way is kept separately. The result lists those kept holes first and then the outlines.
        /// The contours list passed in is emptied and refilled on each pass.
        /// </summary>
        private List<ItGePolyline2d> combineHolesWithContours(List<ItGePolyline2d> contours, List<ItGePolyline2d> holes)
        {
            List<ItGePolyline2d> newCountours = new List<ItGePolyline2d>();
            List<ItGePolyline2d> newHoles = new List<ItGePolyline2d>();

            foreach (var hole in holes)
            {
                newCountours.Clear();
                bool found = false;
                foreach (var contour in contours)
                {
                    var result = contour - hole;
                    // A null result or one with several pieces leaves the outline unchanged for
                    // this hole.
                    if (result?.Count == 1)
                    {
                        newCountours.AddRange(result);
                        found = true;
                    }
                    else
                    {
                        newCountours.Add(contour);
                    }
                }

                if (!found)
                    newHoles.Add(hole);

                // copy new data to
                contours.Clear();
                contours.AddRange(newCountours);
            }

            // add holes back
            newHoles.AddRange(contours);

            return newHoles;
        }

        /// <summary>
        /// Picks the offsets that do not exceed the cover, with zero for those that do, which is
        /// the exact complement of moveBoxByPositiveOffsets. With cover 0.03, a Start of 0.02 is
        /// applied here, while a Start of 0.05 becomes 0 here and is handled there.
        /// </summary>
        private void moveContoursByNegativeOffsetsOrCover(List<ItGePolyline2d> lstContour, double dCover, ReinfOffset offset, bool bIronHorizontal)
        {
            double dContourOffsetStart = offset.Start.Gt(dCover) ? 0 : offset.Start;
            double dContourOffsetEnd = offset.End.Gt(dCover) ? 0 : offset.End;
            double dContourOffsetBottom = offset.Bottom.Gt(dCover) ? 0 : offset.Bottom;
            double dContourOffsetTop = offset.Top.Gt(dCover) ? 0 : offset.Top;

            // For horizontal bars, bottom and top fill the first pair of arguments and start and
            // end fill the second. Vertical bars use the reverse, the same swap used when the
            // offset array is built.
            if (bIronHorizontal)
                lstContour.ForEach(poly => moveContourBy(poly, dContourOffsetBottom, dContourOffsetTop, dContourOffsetStart, dContourOffsetEnd));
            else
                lstContour.ForEach(poly => moveContourBy(poly, dContourOffsetStart, dContourOffsetEnd, dContourOffsetBottom, dContourOffsetTop));
        }

        /// <summary>
        /// Each edge value is negated before the move along the part X axis. The polyline is closed
        /// again and self-intersections that the move may cause are removed.
        /// </summary>
        private void moveContourBy(ItGePolyline2d poly, double dOffsetLeft, double dOffsetRight, double dOffsetBottom, double dOffsetTop)
        {
            poly.move(-dOffsetLeft, -dOffsetRight, -dOffsetBottom, -dOffsetTop, ItGeVector3d.kXAxis);
            poly.closeIt();
            poly.removeSelfIntersections();
        }

        /// <summary>
        /// Replaces the polyline with a copy offset by Revit, using one distance per curve in
        /// offsetArray. The offset runs in world coordinates and the result is transformed back to
        /// element coordinates. It returns false for an empty polyline, no curves or any exception.
        /// If Revit returns a null loop it returns true and leaves the polyline unchanged.
        /// </summary>
        protected bool OffsetViaRevitCurveLoop(ref ItGePolyline2d contours, List<double> offsetArray, ItGeMatrix3d matElementToWcs)
        {
            if (contours.curves.none())
                return false;

            ItGePolyline3d polyline3d = contours.convertToPolyline3d();
            polyline3d.transformBy(matElementToWcs);

            IList<Curve> listCurves = new List<Curve>();

            foreach (ItGeCurve3d crv3d in polyline3d.curves)
            {
                // Requires doc to be set, because the conversion to Revit curves goes through the
                // document's application.
                listCurves.Add(crv3d.asRevitCurve(doc.Application));
            }

            if (listCurves.none())
                return false;

            // use the revitAPI for creating contours
            try
            {
                CurveLoop revitOutline = CurveLoop.Create(listCurves);
                if (revitOutline != null)
                {
                    // BasisZ is used only when the loop is not planar; otherwise the loop's own
                    // plane normal gives the offset direction.
                    XYZ NormalVector = XYZ.BasisZ;
                    if (revitOutline.HasPlane())
                    {
                        
                        NormalVector = revitOutline.GetPlane().Normal;
                    }

                    revitOutline = CurveLoop.CreateViaOffset(revitOutline, offsetArray, NormalVector);

                    if (revitOutline != null)
                    {
                        ItGePolyline3d newContour = new ItGePolyline3d();

                        foreach (Curve crv in revitOutline)
                        {
                            newContour.curves.Add(crv.ConvertToPrecastCurve());
                        }

                        newContour.transformBy(matElementToWcs.inverse());

                        contours = new ItGePolyline2d(newContour);
                    }
                }
            }
            catch (Exception ex)
            { return false; }

            return true;
        }
            

        /// <summary>
        /// Applies only offsets larger than the cover. With none of those it returns true and
        /// leaves contours untouched. Otherwise it offsets one outline through Revit and replaces
        /// contours with the intersection of that outline and the loops. It is valid only while
        /// that intersection is non-empty.
        /// </summary>
        private bool moveBoxByPositiveOffsets(double dCover, ReinfOffset offset, bool bIronHorizontal, ItGeMatrix3d partToWcs, ref List<ItGePolyline2d> contours, bool useOutline = true)
        {
            double dContourOffsetStart = offset.Start.Gt(dCover) ? offset.Start : 0;
            double dContourOffsetEnd = offset.End.Gt(dCover) ? offset.End : 0;
            double dContourOffsetBottom = offset.Bottom.Gt(dCover) ? offset.Bottom : 0;
            double dContourOffsetTop = offset.Top.Gt(dCover) ? offset.Top : 0;

            if (!dContourOffsetStart.Gt(0) && !dContourOffsetEnd.Gt(0) && !dContourOffsetBottom.Gt(0) && !dContourOffsetTop.Gt(0)) return true;

            // Works on copies so the Outline or First call cannot alter the caller's polylines
            // before the intersection.
            List<ItGePolyline2d> currentContours = copyContours(contours);
            ItGePolyline2d outline = useOutline ? currentContours.Outline() : currentContours.First();

            if (outline == null) return false;

            List<double> offsetArray = null;
            if (bIronHorizontal)
                offsetArray = outline.GetOffsetArray(-dContourOffsetBottom, -dContourOffsetTop,
                                                        -dContourOffsetStart, -dContourOffsetEnd, ItGeVector3d.kXAxis);
            else
                offsetArray = outline.GetOffsetArray(-dContourOffsetStart, -dContourOffsetEnd,
                                                        -dContourOffsetBottom, -dContourOffsetTop, ItGeVector3d.kXAxis);

            bool bRevitCode = OffsetViaRevitCurveLoop(ref outline, offsetArray, partToWcs);
            if (!bRevitCode) return false;

            // The & operator intersects the offset outline with every original loop, so holes and
            // other loops are cut by the same reduced boundary.
            contours = outline & contours;
            bool bValid = (contours != null && contours.Count > 0);
            return bValid;
        }

        /// <summary>
        /// Null entries are skipped, so the copy can be shorter than the input.
        /// </summary>
        protected List<ItGePolyline2d> copyContours(List<ItGePolyline2d> contours)
        {
            List<ItGePolyline2d> polylines = new List<ItGePolyline2d>();
            foreach (ItGePolyline2d polyline in contours)
                if (polyline != null)
                {
                    ItGePolyline2d newPolyline = new ItGePolyline2d();
                    newPolyline.copyFrom(polyline);
                    polylines.Add(newPolyline);
                }
            return polylines;
        }

        /// <summary>
        /// For each cut solid it keeps the faces that lie in the reinforcement plane. It looks
        /// first for faces with the plane normal and, only if none match, for faces with the
        /// opposite normal. Every face becomes closed polylines without self-intersections.
        /// </summary>
        private List<ItGePolyline2d> getClippedFaces(List<ItSolid> clips, ItGeVector3d plNormal, ItGePoint3d pointInPlane)
        {
            List<ItGePolyline2d> clippedFacesAsPl = new List<ItGePolyline2d>();

            foreach (ItSolid clip in clips)
            {
                List<ItFace> facesOnReinfPlane = clip.findFaces(plNormal, pointInPlane);

                if (facesOnReinfPlane.none())
                    facesOnReinfPlane.AddRange(clip.findFaces(-plNormal, pointInPlane));

                facesOnReinfPlane.ForEach(f => clippedFacesAsPl.AddRange(f.asPolyList(null, null)));
            }

            clippedFacesAsPl.ForEach(p => { p.closeIt(); p.removeSelfIntersections(); });

            return clippedFacesAsPl;
        }

        /// <summary>
        /// Builds a world-space plane from the part-local normal and point, then keeps the part of
        /// each solid cut by that plane's half-space. Solids that yield no result are skipped. Each
        /// piece is wrapped with identity transforms and no owning element.
        /// </summary>
        private List<ItSolid> getReinfPlaneIntersections(List<ItSolid> solids, ItGeMatrix3d matPartToWcs, ItGeVector3d plNormal, ItGePoint3d pointInPlane)
        {
            XYZ planeNormal = new ItGeVector3d(plNormal).transformBy(matPartToWcs).asXYZ();
            XYZ origin = new ItGePoint3d(pointInPlane).transformBy(matPartToWcs).asXYZ();
            Plane plane = Plane.CreateByNormalAndOrigin(planeNormal, origin);

            List<ItSolid> reinfPlaneIntersections = new List<ItSolid>();

            foreach (ItSolid solid in solids)
            {
                Solid intersection = BooleanOperationsUtils.CutWithHalfSpace(solid.Solid, plane);
                if (intersection.isNotNull())
                    reinfPlaneIntersections.Add(new ItSolid(intersection, Transform.Identity, Transform.Identity, doc, ElementId.InvalidElementId));
            }

            return reinfPlaneIntersections;
        }

        /// <summary>
        /// The position is valid only if the part-local point lies inside the local extents of at
        /// least one solid. A null point or an empty solid list returns false without posting a
        /// failure.
        /// </summary>
        private bool isValidPosition(ItGePoint3d localPointInPlane, List<ItSolid> solids)
        {
            if (localPointInPlane == null) return false;
            if (solids.none()) return false;

            System.Collections.Generic.IEnumerable<ItGeBoundBlock3d> aLocalExtents;
            aLocalExtents = from itSolid in solids
                                         select itSolid.getLocalExtents();

            if (aLocalExtents.none(box => box.contains(localPointInPlane)))
            {
                postFailure(ItFailures.ReinforcementOutsideOfHost, solids);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Attaches the failure to the element found from the first solid's first face, or to
        /// InvalidElementId when none can be found.
        /// </summary>
        private void postFailure(FailureDefinitionId failure, List<ItSolid> solids)
        {
            Element errorElement = getErrorElement(solids);
            ItFailures.PostFailure(failure, errorElement != null ? errorElement.Id : ElementId.InvalidElementId);
        }

        private Element getErrorElement(List<ItSolid> solids)
        {
            ItSolid solid = solids.FirstOrDefault();
            if (solid == null) return null;

            var face = solid.Faces.FirstOrDefault();
            if (face == null) return null;

            Reference reference = face.Face.Reference;
            if (reference == null) return null;

            Element element = this.doc.GetElement(reference);
            return element;
        }





        /// <summary>
        /// Centers area bars by splitting leftover length equally onto Start and End. For example,
        /// an extent of 1.0 with diameter 0.02 and spacing 0.15 gives 0.98 / 0.15 = 6.53, so 7
        /// bars; the leftover is 0.98 - 6 * 0.15 = 0.08, and 0.04 is added on each side.
        /// </summary>
        private void adjustOffsets(List<ItGePolyline2d> contours, double dIronDistance, double dIronDiameter, bool bIronHorizontal, bool bIsWall, ref ReinfOffset offset)
        {
            if (contours == null || contours.Count <= 0 || dIronDistance.Le(0)) return;

            ItGeBoundBlock3d boundBlock = contours.getBoundBlock();

            double dIronsExtents;

            // Horizontal wall bars are distributed along Z, horizontal floor bars along Y, and
            // vertical bars along X. Start and End are subtracted first because they already take
            // up part of that extent.
            if (bIronHorizontal && bIsWall)
                dIronsExtents = boundBlock.maxPoint.z - boundBlock.minPoint.z - offset.Start - offset.End;
            else if (bIronHorizontal)
                dIronsExtents = boundBlock.maxPoint.y - boundBlock.minPoint.y - offset.Start - offset.End;
            else
                dIronsExtents = boundBlock.maxPoint.x - boundBlock.minPoint.x - offset.Start - offset.End;

            // No change when the offsets already use up the whole extent.
            if (dIronsExtents.Le(0)) return;

            double dNumberOfIronCount = (dIronsExtents - dIronDiameter) / dIronDistance;
            int nIntNumberOfIron = (int)(Math.Truncate(dNumberOfIronCount) + 1);

            double dOffset = (dIronsExtents - dIronDiameter - (nIntNumberOfIron - 1) * dIronDistance) / 2;

            if (dOffset.Gt(0))
            {
                offset.Start += dOffset;
                offset.End += dOffset;
            }
        }

        /// <summary>
        /// Copy all properties of the source to this object. This method has to be implemented correctly in all derived classes.
        /// </summary>
        /// <param name="reinfLayer"></param>
        public virtual bool copyFrom(ItReinfLayer reinfLayer)
        {
            if (reinfLayer == null)
            {
                init();
                return false;
            }
            // do not forget to copy all properties in the overwriting method!
            this.reinforcementKind = reinfLayer.reinforcementKind;
            this.posReinfLayer = reinfLayer.posReinfLayer;
            this.locationOfReinfLayer = reinfLayer.locationOfReinfLayer;
            this.doc = reinfLayer.doc;

            return true;
        }

        /// <summary>
        /// Test if this object is identical to the object parameter.
        /// </summary>
        public override bool Equals(object obj)
        {
            // Requires the same runtime type, so a base comparison cannot equate two different
            // derived layers.
            if (obj == null) return false;
            if (System.Object.ReferenceEquals(this, obj)) return true;

            // only objects of the same runtime type
            if (obj.GetType() != this.GetType()) return false;
            return this.Equals((ItReinfLayer)obj);
        }

        /// <summary>
        /// Test if this object is identical to the object parameter.
        /// </summary>
        public virtual bool Equals(ItReinfLayer other)
        {
            if (other == null) return false;
            if (System.Object.ReferenceEquals(this, other)) return true;

            return this.reinforcementKind == other.reinforcementKind &&
                   this.posReinfLayer == other.posReinfLayer &&
                   this.locationOfReinfLayer == other.locationOfReinfLayer;
        }

        /// <summary>
        /// Get the hash code of this object.
        /// </summary>
        public override int GetHashCode()
        {
            // A constant keeps equal layers on equal hash codes even though the compared
            // properties can change, at the cost of every layer sharing one value.
            return 2016;
        }

        /// <summary>
        /// Virtual so derived layers can pass the document to objects they own.
        /// </summary>
        public virtual void setDocument(Document doc)
        {
            this.doc = doc;
        }

        /// <summary>
        /// Drops a loop whose X size is below verticalDistance or whose Y size is below
        /// horizontalDistance. With horizontal spacing 0.2 and diameter 0.01 the Y threshold is
        /// 0.21, so a loop 0.15 high is removed.
        /// </summary>
        public void removeSmallContours(ref List<ItGePolyline2d> contours, double horizontalDistance, double verticalDistance)
        {
            List<int> indexesToRemove = new List<int>();

            for (int i = 0; i < contours.Count; i++)
            {
                ItGePolyline2d pline = contours[i];
                ItGeBoundBlock2d boundBlock = pline.boundBlock;
                double xDistance = boundBlock.maxPoint.x - boundBlock.minPoint.x;
                double yDistance = boundBlock.maxPoint.y - boundBlock.minPoint.y;
                if (xDistance < verticalDistance || yDistance < horizontalDistance)
                {
                    indexesToRemove.Add(i);
                }
            }

            // Removal runs from the highest index down so earlier removals do not shift indexes
            // still waiting to be removed.
            indexesToRemove.Reverse();

            foreach (int index in indexesToRemove)
            {
                if (index < contours.Count)
                {
                    contours.RemoveAt(index);
                }
            }
        }

        #endregion

        #region IExtensibleDataObject Members

        /// <summary>
        /// Holds members from a newer data contract that this class does not know, so they survive
        /// a read and write cycle.
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }

        #endregion

        #region private methods

        /// <summary>
        /// The data-contract serializer does not run constructors, so defaults are set here before
        /// stored members are applied.
        /// </summary>
        [OnDeserializing]
        void onDeserializing(StreamingContext context)
        {
            init();
        }

        /// <summary>
        /// Sets only kind and location. Position keeps its enum default and doc stays unset.
        /// </summary>
        void init()
        {
            reinforcementKind = ReinforcementKind.Rebar; // no default value available
            locationOfReinfLayer = LocationReinfLayer.Undefined; // no default value available
        }


        #endregion

        /// <summary>
        /// Lists every location except Undefined, each wrapped as an EnumItem for binding.
        /// </summary>
        public IEnumerable<object> getAvailableLayers()
        {
            return Enum.GetValues(typeof(LocationReinfLayer)).Cast<LocationReinfLayer>().Where(x => x != LocationReinfLayer.Undefined).Select(v => new EnumItem(v)).ToList<EnumItem>();
        }


        /// <summary>
        /// Single walls use the generic enum helper. Double walls bind the list without Undefined
        /// and set member names inside a try, so a control that rejects them only writes a console
        /// message. The current location is selected in both cases.
        /// </summary>
        public void PopulatePosLayerCombo(bool isDoubleWall, ref System.Windows.Forms.ComboBox customComboShell)
        {
            if (!isDoubleWall)
                ListItemHelper<LocationReinfLayer>.setItems(ref customComboShell);
            else
            {
                customComboShell.DataSource = this.getAvailableLayers();
                try
                {
                    customComboShell.ValueMember = "Value";
                    customComboShell.DisplayMember = "Text";
                }
                catch
                {
                    Console.WriteLine("ComboBox ignored setting ValueMember & DisplayMember.");
                }
            }
            customComboShell.SelectedValue = this.locationOfReinfLayer;
        }
    }
}
