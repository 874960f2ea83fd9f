using System.Collections.Generic;
using System.Linq;
using Jalranix.ZALRERIO.Geometry;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

namespace Jalranix.ZALRERIO
{
    /// <summary>
    /// Extension helpers for Rebar and RebarInSystem. Methods that read geometry through a 3D view
    /// start a temporary transaction only when no view is passed in, and roll it back, so the
    /// temporary view never stays in the document.
    /// </summary>
    public static class RebarExtensions
    {
        // Temporary constant to find all transactions that may be problematic.
        private const string strTempTransaction = "temp";

        // Temp view used by some getSolids-family methods.
        private const string strTempView = "ItTmpView3D";

        /// <summary>
        /// Get the iron (centerline) members of this bar as straight line segments.
        /// For distributed bars, arcs (e.g. stirrup hooks) are approximated by their chord.
        /// </summary>
        public static List<ItGeLineSeg3d> getIrons(this Rebar rebar)
        {
            // The result is one flat list for all bar positions. Callers cannot tell where one bar
            // ends and the next starts.
            List<ItGeLineSeg3d> irons = new List<ItGeLineSeg3d>();
            // A single bar uses position 0 with hooks suppressed and keeps only bounded lines of
            // positive length. Arcs and other curves are dropped.
            if (rebar.LayoutRule == RebarLayoutRule.Single)
            {
                IList<Curve> curves = GetWCSCurves(
                    rebar,
                    adjustForSelfIntersection: true,
                    suppressHooks: true,
                    supressBendingRadius: true,
                    option: MultiplanarOption.IncludeAllMultiplanarCurves,
                    barPositionIndex: 0);

                // Unlike the distributed branch, non-line curves are skipped here instead of being
                // reduced to their chord.
                for (int i = 0; i < curves.Count; i++)
                {
                    Line? line = curves[i] as Line;
                    if ((line != null)
                        && line.IsBound
                        && (line.Length.Gt(0.0)))
                    {
                        ItGePoint3d p1 = line.GetEndPoint(0).asPoint();
                        ItGePoint3d p2 = line.GetEndPoint(1).asPoint();
                        irons.Add(new ItGeLineSeg3d(p1, p2));
                    }
                }
            }
            else
            {
                // Positions for which DoesBarExistAtPosition is false are skipped. They add no
                // segments, so the output length need not be a multiple of NumberOfBarPositions.
                for (int i = 0, n = rebar.NumberOfBarPositions; i < n; i++)
                {
                    if (rebar.DoesBarExistAtPosition(i))
                    {
                        // Hooks are kept here, unlike the single-bar branch, so hook segments
                        // appear in the result.
                        IList<Curve> curves = GetWCSCurves(
                            rebar,
                            adjustForSelfIntersection: true,
                            suppressHooks: false,
                            supressBendingRadius: true,
                            option: MultiplanarOption.IncludeAllMultiplanarCurves,
                            barPositionIndex: i);

                        // Every curve, including arcs, becomes the straight segment between its
                        // endpoints. A quarter-circle arc of radius r becomes a chord of length
                        // r·√2 and loses its bulge.
                        foreach (Curve curve in curves)
                        {
                            ItGePoint3d p1 = curve.GetEndPoint(0).asPoint();
                            ItGePoint3d p2 = curve.GetEndPoint(1).asPoint();
                            ItGeLineSeg3d iron = new ItGeLineSeg3d(p1, p2);
                            irons.Add(iron);
                        }
                    }
                }
            }
            return irons;
        }

        /// <summary>
        /// Returns true only when the rebar is shape driven and the accessor is not null. On false
        /// the out value is always null.
        /// </summary>
        public static bool GetShapeAccessor(
            this Rebar rebar,
            out RebarShapeDrivenAccessor? rebarShapeAccessor)
        {
            rebarShapeAccessor = null;

            if (rebar.isNull())
            {
                return false;
            }

            // On a free-form rebar this asserts in debug builds and returns false instead of
            // calling GetShapeDrivenAccessor.
            if (!rebar.IsRebarShapeDriven())
            {
                ItDebug.assert(false, "Do not call GetShapeDrivenAccessor on a free form Rebar.");
                return false;
            }

            rebarShapeAccessor = rebar.GetShapeDrivenAccessor();
            return rebarShapeAccessor.isNotNull();
        }

        /// <summary>
        /// Returns one inner list per existing bar position, in index order. A null rebar gives an
        /// empty outer list. isInvalidGeometry becomes true if any bar had a curve other than a
        /// line or arc, and it is never reset to false within the loop.
        /// </summary>
        public static List<List<ItGeCurve3d>> getIronSets(
            this Rebar rebar,
            out bool isInvalidGeometry,
            RebarMode mode = RebarMode.Preview,
            bool skipUnsupported = false)
        {
            isInvalidGeometry = false;
            List<List<ItGeCurve3d>> sets = new List<List<ItGeCurve3d>>();

            // Null-check. RevitBase should never throw exceptions on main thread. No ItEx needed.
            if (rebar.isNull())
            {
                return sets;
            }

        
            // The mode sets the curve options. Only FirstBar adjusts for self-intersection. Only
            // Preview suppresses hooks and bend radii, so Preview gives the plain polyline without
            // hooks.
            bool adjustForSelfIntersection = mode == RebarMode.FirstBar;
            bool suppressHooks = mode == RebarMode.Preview;
            bool supressBendingRadius = mode == RebarMode.Preview;

            if (rebar.LayoutRule == RebarLayoutRule.Single)
            {
                // A single bar always adds exactly one inner list, even when it is empty.
                List<ItGeCurve3d> set = GetBarSegments(rebar, 0, ref isInvalidGeometry, skipUnsupported, adjustForSelfIntersection, suppressHooks, supressBendingRadius);
                sets.Add(set);
                return sets;
            }
            else
            {
                for (int barIndex = 0, n = rebar.NumberOfBarPositions; barIndex < n; barIndex++)
                {
                    if (rebar.DoesBarExistAtPosition(barIndex))
                    {
                        // An inner list is added even if it is empty. That happens when
                        // skipUnsupported dropped the bar or every curve had zero length.
                        List<ItGeCurve3d> set = GetBarSegments(rebar, barIndex, ref isInvalidGeometry, skipUnsupported, adjustForSelfIntersection, suppressHooks, supressBendingRadius);
                        sets.Add(set);
                    }
                }
            }

            return sets;
        }

        /// <summary>
        /// Retrieves the centerline segments of a rebar bar at a given index. 
        /// Supports only lines and circular arcs. Other curve types are skipped,
        /// returned as straight lines or handled as "invalid geometry" depending on flag.
        /// This approach overcomes limitations of Revit's API.
        /// </summary>
        /// <param name="isInvalidGeometry">
        /// Set to true if the bar contains any unsupported or invalid geometry.
        /// </param>
        /// <param name="skipUnsupported">
        /// If true, the method skips invalid segments. If false, it returns a straight bar fallback.
        /// </param>
        /// <param name="adjustForSelfIntersection">
        /// If true, Revit adjusts the geometry to avoid self-intersection.
        /// </param>
        /// <param name="suppressHooks">
        /// If true, hooks will be ignored in geometry extraction.
        /// </param>
        /// <param name="suppressBendRadius">
        /// If true, bend radius adjustments will be ignored.
        /// </param>
        /// <returns>Centerline segments of a rebar.</returns>
        private static List<ItGeCurve3d> GetBarSegments(
          Rebar rebar,
          int barIndex,
          ref bool isInvalidGeometry,
          bool skipUnsupported,
          bool adjustForSelfIntersection,
          bool suppressHooks,
          bool suppressBendRadius)
        {
            List<ItGeCurve3d> set = new();

            if (rebar.isNull())
            {
                return set;
            }

            // Only planar curves are requested here, unlike getIrons, which asks for all
            // multiplanar curves.
            IList<Curve> curves = GetWCSCurves(
              rebar,
              adjustForSelfIntersection,
              suppressHooks,
              suppressBendRadius,
              MultiplanarOption.IncludeOnlyPlanarCurves,
              barIndex);

            // Check for unsupported geometry (not line or arc)
            var unsupported = curves.Where(c => c is not Line && c is not Arc);
            // A single unsupported curve rejects the whole bar. Lines and arcs of that bar are not
            // kept on either path.
            if (unsupported.any<Curve>())
            {
                isInvalidGeometry = true;

                if (skipUnsupported)
                {                  
                    return set;
                }

                // The straight substitute is built from all curves, including the lines and arcs,
                // so its length is the full bar length.
                return GetBendedRebarAsStraightBar(rebar, curves);
            }

            // Convert supported curves to ItGeCurve3d
            foreach (Curve curve in curves)
            {
                // Zero-length curves are dropped. Segments with coincident endpoints would give
                // degenerate lines or arcs.
                if ((curve is null) || !curve.Length.Gt(0.0))
                {
                    continue;
                }
             
                Line? line = curve as Line;
                Arc? arc = curve as Arc;

                if (line is not null)
                {
                    set.Add(GetLineSeg(line));
                }
                else if (arc is not null)
                {
                    set.Add(GetCircArc(arc));
                }
            }
            
            return set;
        }

        /// <summary>
        /// Returns the centerline of a bent rebar, treating it as a straight bar
        /// oriented along the principal direction (X-axis) of its assembly.
        /// This fallback is used when a rebar contains unsupported geometry types,
        /// such as <see cref="NurbSpline"/>.
        /// 
        /// The resulting geometry starts at the first point and keeps the total length of the
        /// original rebar but simplifies its shape into a linear segment, which is safe
        /// for intersection or area estimation tasks.
        /// </summary>
        /// <param name="rebar">
        /// The <see cref="Rebar"/> element containing unsupported curve types.
        /// Typically, this occurs with highly bent or custom-shaped bars.
        /// </param>
        /// <param name="curves">
        /// The original reinforcement curves provided by the Revit API.
        /// These may include non-standard types (like <see cref="NurbSpline"/>) not supported by ZALRERIO.
        /// </param>
        /// <returns>
        /// A list containing one <see cref="ItGeLineSeg3d"/> representing the bar
        /// as a straight line aligned with the X-axis of its local coordinate system.
        /// </returns>
        private static List<ItGeCurve3d> GetBendedRebarAsStraightBar(Rebar rebar, IList<Curve> curves)
        {
            // With no curves there is no start point to use, so an empty list is returned.
            if (rebar.isNull() || curves.none())
            {
                return new List<ItGeCurve3d>();
            }

            // The example bar has an L of 1.0 and 0.5 plus an arc of 0.3. Its substitute is 1.8
            // long and runs from the first curve's start along the assembly X axis. The total
            // length is kept, but the start point and direction do not follow the real bar.
            double totalLength = curves.Sum(curve => curve.Length);
            ItGePoint3d barCenter = curves.First().GetEndPoint(0).asPoint();
            ItGeVector3d substituteDirection = GetSubstituteDirection(rebar);

            ItGeLineSeg3d lineSeg = new ItGeLineSeg3d(barCenter,
                barCenter + (substituteDirection * totalLength));

            var result = new List<ItGeCurve3d> { lineSeg };
            return result;
        }

        /// <summary>
        /// Calculates the direction vector for a fallback straight bar representation
        /// based on the local X-axis of the rebar's assembly coordinate system.
        /// </summary>
        /// <param name="rebar">
        /// The rebar element whose parent assembly's coordinate system is used as reference.
        /// </param>
        /// <returns>
        /// A <see cref="ItGeVector3d"/> pointing along the local X-axis
        /// of the rebar's assembly. If no transformation is available, the global
        /// X-axis is returned as a fallback.
        /// </returns>
        private static ItGeVector3d GetSubstituteDirection(Rebar rebar)
        {
            if (rebar.isNull())
            {
                return ItGeVector3d.kXAxis;
            }

            // A rebar with no assembly falls back to the identity matrix, which gives the world X
            // axis.
            var assembly = rebar.getAssembly();
            ItGeMatrix3d ecs = assembly?.ecs() ?? ItGeMatrix3d.kIdentity;
            // The result has unit length only if the ecs matrix keeps lengths. The substitute
            // length scales with it.
            ItGeVector3d direction = ecs * ItGeVector3d.kXAxis;
            return direction;
        }

        /// <summary>
        /// The arc is rebuilt from three points on it, at normalized parameters 0, 0.5 and 1. This
        /// keeps the start, the end and the side it bulges to. Start and end alone would not define
        /// the arc.
        /// </summary>
        private static ItGeCircArc3d GetCircArc(Arc arc)
        {
            var midPoint = arc.Evaluate(0.5, true).asPoint();
            var firstSplinePoint = arc.Evaluate(0.0, true).asPoint();
            var lastSplinePoint = arc.Evaluate(1.0, true).asPoint();
            var stirrupArc = new ItGeCircArc3d(firstSplinePoint,
                                                              midPoint,
                                                              lastSplinePoint);
            return stirrupArc;
        }

        private static ItGeLineSeg3d GetLineSeg(Line line)
        {
            var p1 = line.GetEndPoint(0).asPoint();
            var p2 = line.GetEndPoint(1).asPoint();
            return new ItGeLineSeg3d(p1, p2);
        }

        /// <summary>
        /// Get the iron (centerline) members of this area reinforcement bar (RebarInSystem) as line segments and arcs.
        /// </summary>
        public static List<List<ItGeCurve3d>> getIronSets(
            this RebarInSystem rebar,
            RebarMode mode = RebarMode.Preview)
        {
            List<List<ItGeCurve3d>> sets = new List<List<ItGeCurve3d>>();

            // Self-intersection is always adjusted for RebarInSystem, whatever the mode. Only
            // hooks and bend radius follow the mode.
            bool adjustForSelfIntersection = true;
            bool supressHooks = mode == RebarMode.Preview; // only to retrieve the length
            bool supressBendingRadius = mode == RebarMode.Preview;

            // A null or invalid element returns an empty list before any API call.
            if (rebar.isNull() || !rebar.isValid())
            {
                return sets;
            }

            // Unlike the Rebar overload, empty sets are never added here, so the list can be
            // shorter than the number of existing positions.
            if (rebar.LayoutRule == RebarLayoutRule.Single)
            {
                List<ItGeCurve3d> set = new List<ItGeCurve3d>();
                IList<Curve> curves = rebar.GetCenterlineCurves(
                        adjustForSelfIntersection,
                        supressHooks,
                        supressBendingRadius);

                foreach (Curve curve in curves)
                {
                    if ((curve is not null) && curve.Length.Gt(0.0))
                    {
                        Line? line = curve as Line;
                        Arc? arc = curve as Arc;

                        if (line is not null)
                        {
                            set.Add(GetLineSeg(line));
                        }

                        if (arc is not null)
                        {
                            set.Add(GetCircArc(arc));
                        }

                    }
                }
                if (set.any())
                {
                    sets.Add(set);
                }
                
            }
            else
            {
                // The centerline curves are read once. Each existing position is made by applying
                // that position's transform to them, so all bars share one shape.
                IList<Curve> curves = rebar.GetCenterlineCurves(
                        adjustForSelfIntersection,
                        supressHooks,
                        supressBendingRadius);

                for (int barIndex = 0, n = rebar.NumberOfBarPositions; barIndex < n; barIndex++)
                {
                    if (rebar.DoesBarExistAtPosition(barIndex))
                    {
                        List<ItGeCurve3d> set = new List<ItGeCurve3d>();
                        Transform tr = rebar.GetBarPositionTransform(barIndex);

                        foreach (Curve curve in curves)
                        {
                            // Unlike the single branch, zero-length curves are not filtered here.
                            Curve transformed = curve.CreateTransformed(tr);
                            Line? line = transformed as Line;
                            Arc? arc = transformed as Arc;

                            if (line is not null)
                            {
                                set.Add(GetLineSeg(line));
                            }

                            if (arc is not null)
                            {
                                set.Add(GetCircArc(arc));
                            }
                        }

                        if (set.any())
                        {
                            sets.Add(set);
                        }
                    }
                }
            }
            return sets;
        }

        /// <summary>
        /// When a view is passed, no transaction is started. The caller's view and transaction
        /// state are used as they are, and nothing is rolled back.
        /// </summary>
        public static List<Solid> getSolids(this Rebar rebar, View3D? view3D = null)
        {
            // findings are that even for single rebar elements, it is necessary to
            // call the GetSolid! Otherwise No Solids are found!

            var inTransaction = view3D is null;
            // Creating the temporary view changes the document. The transaction is rolled back
            // after the solids are read, so the view does not stay in the model.
            using (var transaction = inTransaction ? ItTransactionManager.Instance.start(rebar.Document, RebarExtensions.strTempTransaction) : null)
            {
                if (view3D is null)
                {
                    view3D = rebar.Document.create3DView(strTempView);
                    // Rebar solids come only through a view in which the rebar category is
                    // visible, at Fine detail. At a coarser level a bar is shown as a line and
                    // gives no Solid.
                    view3D.SetCategoryHidden(BuiltInCategory.OST_Rebar.getCategory(rebar.Document).Id, false);
                    view3D.DetailLevel = ViewDetailLevel.Fine;
                }

                // Regeneration makes the new view settings apply before get_Geometry reads through
                // them.
                rebar.Document.regenerate();
                Options opt = new Options
                {
                    ComputeReferences = false,
                    View = view3D
                };
                GeometryElement geo = rebar.get_Geometry(opt);

                // Only Solids at the top level of the geometry are kept. Solids nested inside
                // GeometryInstance objects are not expanded.
                var ret = geo.OfType<Solid>().Where(solid => solid.isValid()).ToList();
                transaction?.rollback();
                return ret;
            }           
        }

        /// <summary>
        /// Same flow as the Rebar overload. It returns an empty list before any transaction when
        /// the element's system is not an AreaReinforcement.
        /// </summary>
        public static List<Solid> getSolids(this RebarInSystem rebarInSystem, View3D? view3D = null)
        {
            // findings are that even for single rebar elements, it is necessary to
            // call the GetSolid! Otherwise No Solids are found!      
            if (rebarInSystem.Document.GetElement(rebarInSystem.SystemId) is not AreaReinforcement area)
            {
                return new List<Solid>();
            }

            var inTransaction = view3D is null;

            using (var transaction = inTransaction ? ItTransactionManager.Instance.start(rebarInSystem.Document, RebarExtensions.strTempTransaction) : null)
            {
                if (view3D is null)
                {
                    view3D = rebarInSystem.Document.create3DView(RebarExtensions.strTempView);
                    view3D.SetCategoryHidden(BuiltInCategory.OST_Rebar.getCategory(rebarInSystem.Document).Id, false);
                    view3D.DetailLevel = ViewDetailLevel.Fine;
                }

                rebarInSystem.Document.regenerate();
                Options opt = new Options
                {
                    ComputeReferences = false,
                    View = view3D
                };
                GeometryElement geo = rebarInSystem.get_Geometry(opt);

                var ret = geo.OfType<Solid>().Where(solid => solid.isValid()).ToList();

                transaction?.rollback();
                return ret;
            }
        }

        /// <summary>
        /// Convenience function to facilitate calculation of local bounding boxes.<br/>
        /// It combines the bounding boxes of the rebar's iron (centerline) members into one bounding box.<br/>
        /// The matWorldToHost matrix is used to transform to the local host's coordinate system.
        /// </summary>
        /// <param name="matWorldToHost">The matrix that transforms to the parent's local coordinate system.</param>
        public static ItGeBoundBlock3d getLocalExtents(this Rebar rebar, ItGeMatrix3d matWorldToHost)
        {
            return getLocalExtentsImp(rebar, matWorldToHost);
        }

        public static ItGeBoundBlock3d getLocalExtents(this RebarInSystem rebar, ItGeMatrix3d matWorldToHost)
        {
            return getLocalExtentsImp(rebar, matWorldToHost);
        }

        /// <summary>
        /// dynamic lets one body serve both Rebar and RebarInSystem, which share these member names
        /// without a common base type. Member errors appear only at run time.
        /// </summary>
        private static ItGeBoundBlock3d getLocalExtentsImp(
            dynamic rebar, ItGeMatrix3d matWorldToHost)
        {
            List<Curve> curves = new List<Curve>();
            int n = rebar.NumberOfBarPositions;
            // Only the first existing position is taken here. The loop breaks after one bar.
            for (int i = 0; i < n; i++)
            {
                if (rebar.DoesBarExistAtPosition(i))
                {
                    curves.AddRange(rebar.GetTransformedCenterlineCurves(
                        false,
                        false,
                        false,
                        MultiplanarOption.IncludeOnlyPlanarCurves,
                        i));
                    break;
                }
            }

            // For more than one bar, the last existing position is added too. The first and last
            // bars span the whole set, provided the set runs straight.
            if (rebar.Quantity > 1)
            {
                // that's necessary, because if the quantity > 1, the only iron that is returned is the first one!
                for (int i = n - 1; i >= 0; i--)
                {
                    if (rebar.DoesBarExistAtPosition(i))
                    {
                        curves.AddRange(rebar.GetTransformedCenterlineCurves(
                            false,
                            false,
                            false,
                            MultiplanarOption.IncludeOnlyPlanarCurves,
                            i));
                        break;
                    }
                }
            }
            ItGeBoundBlock3d curvesExtent = curves.getLocalExtents(matWorldToHost);
            return curvesExtent;
        }

        /// <summary>
        /// Convenience function to facilitate calculation of local bounding boxes.<br/>
        /// It combines the bounding boxes of all the rebars' iron (centerline) members into one bounding box.<br/>
        /// The matWorldToHost matrix is used to transform to the local host's coordinate system.
        /// </summary>
        /// <param name="matWorldToHost">The matrix that transforms to the parent's local coordinate system.</param>
        public static ItGeBoundBlock3d getLocalExtents(this IEnumerable<Rebar> rebarList, ItGeMatrix3d matWorldToHost)
        {
            // not very fast, but probably fast enough

            var eachElement = rebarList.Select(r => r.getLocalExtents(matWorldToHost)).ToList();
            // An empty input leaves ret at its default value, and extend is then called on it.
            var ret = eachElement.FirstOrDefault();
            foreach (var el in eachElement)
            {
                ret.extend(el.minPoint);
                ret.extend(el.maxPoint);
            }
            return ret;
        }

        /// <summary>
        /// Builds the box in world coordinates by sweeping a circle of bar radius at both ends of
        /// every bar, then moves the box into host coordinates at the end. It returns null when the
        /// matrix is null, when there is only one bar, or when nothing could be measured.
        /// </summary>
        public static ItGeBoundBlock3d? getWorldExtents(this RebarInSystem rebarInSystem, ItGeMatrix3d matWorldToHost)
        {           
            ItGeBoundBlock3d? box = null;
            if (matWorldToHost.isNull())
            {
                return box;
            }

            ItGeMatrix3d? hostToWorld = matWorldToHost.inverse();
            Transform? trans = hostToWorld.isNotNull() ? hostToWorld.asTransform() : null;

            IList<Curve> c = rebarInSystem.GetCenterlineCurves(true, true, false);
            if (c.any() && rebarInSystem.Quantity > 1 && trans.isNotNull())
            {
                Line dist = rebarInSystem.GetDistributionPath();
                // The spacing is the distribution path divided by Quantity−1. With a 2.0 path and
                // 5 bars, bars sit 0.5 apart at offsets 0, 0.5, 1.0, 1.5 and 2.0.
                ItGeVector3d distVec = (((dist.GetEndPoint(1) - dist.GetEndPoint(0)).asVector()) / (double)(rebarInSystem.Quantity - 1));
                RebarBarType? barType = rebarInSystem.Document.GetElement(rebarInSystem.GetTypeId()) as RebarBarType;

                // Processing as stirrups
                for (int n = 0; n < rebarInSystem.Quantity; n++)
                {
                    // Every bar is a copy of the first centerline curve only, shifted along the
                    // distribution path. Later curves of the shape are ignored.
                    Curve? curve = n == 0 ? c[0] : c[0].CreateTransformed(ItGeMatrix3d.translation(distVec * (double)n).asTransform());
                    ItDebug.assert(curve is Line, "only linear segments of the rebar are supported");

                    if (curve.isNotNull() && barType.isNotNull())
                    {
                        Curve transCurve = curve.CreateTransformed(trans);

                        // The end circles lie perpendicular to the bar axis. Their bounds add the
                        // bar radius across the bar at each end.
                        XYZ p1 = transCurve.Evaluate(0.0, true);
                        XYZ p2 = transCurve.Evaluate(1.0, true);
                        XYZ dir = (p1 - p2).Normalize();
                        ItGeCircArc3d arc1 = new ItGeCircArc3d(p1.asPoint(),
                            dir.asVector(),
                            barType.BarModelDiameter / 2d);
                        ItGeCircArc3d arc2 = new ItGeCircArc3d(p2.asPoint(),
                            (-1.0d * dir).asVector(),
                            barType.BarModelDiameter / 2d);

                        ItGeBoundBlock3d box1 = arc1.boundBlock();
                        ItGeBoundBlock3d box2 = arc2.boundBlock();

                        if (box.isNull())
                        {
                            box = new ItGeBoundBlock3d(box1);
                        }
                        else
                        {
                            box.extend(box1.minPoint);
                            box.extend(box1.maxPoint);
                        }
                        box.extend(box2.minPoint);
                        box.extend(box2.maxPoint);
                    }
                }
            }

            if (box.isNotNull())
            {
                // Forces the box into axis-aligned form before it is transformed into host
                // coordinates.
                box.setToBox(false);
                box.transformBy(matWorldToHost);
            }
            return box;
        }

        /// <summary>
        /// Get the steel quality (strength) of the bar in [N/mm²]. 
        /// </summary>
        /// <param name="defValue">Default value used in case bar material strength could not be determined[N/mm²].</param>
        public static double GetSteelQuality(this Rebar rebar, double defValue)
        {
            ElementId id = rebar.GetTypeId();
            RebarBarType? barType = rebar.Document.GetElement(id) as RebarBarType;
            double steelQuality = GetSteelQuality(barType, defValue);
            return steelQuality;
        }

        /// <summary>
        /// Get the steel quality (strength) of the bar in [N/mm²]. 
        /// </summary>
        /// <param name="defValue">Default value used in case bar material strength could not be determined[N/mm²].</param>
        public static double GetSteelQuality(this RebarInSystem rebar, double defValue)
        {
            ElementId id = rebar.GetTypeId();
            RebarBarType? barType = rebar.Document.GetElement(id) as RebarBarType;
            double steelQuality = GetSteelQuality(barType, defValue);
            return steelQuality;
        }

        /// <summary>
        /// Get the steel quality (strength) of the bar in [N/mm²]. 
        /// </summary>
        /// <param name="defValue">Default value used in case bar material strength could not be determined[N/mm²].</param>
        public static double GetSteelQuality(this RebarBarType barType, double defValue)
        {
            // The fallback is returned when the grade parameter has no value or no valid material
            // id. A material that does not exist goes on to GetMinimumYieldStress.
            Parameter par = barType.get_Parameter(BuiltInParameter.REBAR_STEEL_GRADE_MATERIAL_PARAM);
            if (!par.HasValue)
            {
                return defValue;
            }

            ElementId materialId = par.AsElementId();
            if (materialId.isInvalid())
            {
                return defValue;
            }

            Material? rebarMaterial = barType.Document.GetElement(materialId) as Material;
            return rebarMaterial.GetMinimumYieldStress(defValue);
        }

        /// <summary>
        /// Calculates the normal vector of a given <see cref="Rebar"/> element
        /// within its local coordinate system.  
        /// </summary>
        public static ItGeVector3d GetNormal(this Rebar rebar)
        {
            // Free-form rebars and rebars without a shape accessor return the zero vector, not a
            // normal.
            if (rebar.IsRebarFreeForm() || !GetShapeAccessor(rebar, out var rebarShapeAccessor))
            {
                return ItGeVector3d.kOrigin;
            }

            // The normal is distribution direction × first straight segment direction. With
            // distribution along X and a bar along Y, it gives +Z.
            var distVec = rebarShapeAccessor!.GetDistributionPath()?.Direction?.asVector();

            // Has to be calculated by hand, cause rbarSgaAccessor.CalculatedNormal
            // sometimes return(0, 0, 0).
            IList<Curve> curves = rebar.GetCenterlineCurves(true, true, true, MultiplanarOption.IncludeAllMultiplanarCurves, 0);
            ItGeVector3d? firstBarVec = null;
            foreach (Curve c in curves)
            {
                Line? l = c as Line;
                if (l.isNotNull())
                {
                    firstBarVec = l!.Direction.asVector();
                    break;
                }
            }

            ItGeVector3d? normal = null;
            if (distVec.isNotNull() && firstBarVec.isNotNull())
            {
                normal = distVec!.crossProduct(firstBarVec!);
            }

            // When no line was found, or the two directions are parallel and the cross product is
            // zero, the accessor's Normal is used instead.
            if (normal.isNull() || (normal == ItGeVector3d.kOrigin))
            {
                normal = rebarShapeAccessor!.Normal.asVector();
            }

            return normal!;
        }
    
        /// <summary>
        /// Extracts the WCS path curves (centerlines) of a single rebar.
        /// For shape driven rebars the bar position and moved bar transforms are applied.
        /// </summary>
        /// <param name="rebar">
        /// The rebar instance to process.
        /// </param>
        /// <param name="adjustForSelfIntersection">
        /// Whether to adjust curves to avoid self-intersection.
        /// </param>
        /// <param name="suppressHooks">
        /// Whether to exclude hook geometry from centerline extraction.
        /// </param>
        /// <param name="supressBendingRadius">
        /// Whether to exclude bend radius from geometry.
        /// </param>
        /// <param name="option">
        /// Controls whether only planar or all (including multiplanar) curves are returned.
        /// </param>
        /// <param name="barPositionIndex">
        /// Index of the bar position.
        /// </param>
        /// <returns>
        /// A list of centerline curves in world coordinates.
        /// </returns>
        public static IList<Curve> GetWCSCurves(
          this Rebar rebar,
          bool adjustForSelfIntersection,
          bool suppressHooks,
          bool supressBendingRadius,
          MultiplanarOption option,
          int barPositionIndex)
        {
            // Returns curves in world coordinates. A null rebar gives an empty list.
            IList<Curve> pathCurves = new List<Curve>();

            if (rebar == null)
            {
                return pathCurves;
            }
            
            pathCurves = rebar.GetCenterlineCurves(adjustForSelfIntersection, suppressHooks, supressBendingRadius, option, barPositionIndex);

            // Curves of non-shape-driven bars are returned without any bar-position or moved-bar
            // transform.
            if (!rebar.IsRebarShapeDriven())
            {
                return pathCurves;
            }

            // apply positioning
                        
            RebarShapeDrivenAccessor shapeAccessor = rebar.GetShapeDrivenAccessor();
            // The bar-position transform is applied first, then the moved-bar transform on top of
            // it. Swapping the factors would give a different placement for bars that have been
            // moved.
            Transform t = rebar.GetMovedBarTransform(barPositionIndex) 
                * shapeAccessor.GetBarPositionTransform(barPositionIndex);
            
            for (int i = 0; i < pathCurves.Count; i++)
            {
                // The list is replaced in place with transformed copies.
                pathCurves[i] = pathCurves[i].CreateTransformed(t);
            }

            return pathCurves;
        }
        
    }
}
