using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using CNCExport.Entity;
using CNCExport.UniCAMEntity700;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CNCExport.Utils.GeometryUtils
{
    public class GetSteelGeometry
    {

        /// <summary>
        /// Create Geometry from revit element RebarCoupler
        /// </summary>
        /// <param name="coupler">Revit Element RebarCoupler</param>
        /// <param name="transform">Coordinate Transform of Element</param>
        /// <returns>Coupler Geometry, including insertion point, coordinate axis, coupler size, etc</returns>
        public static CouplerGeometry CreateCouplerGeom(Element coupler, Transform transform)
        {
            // The document resolves both the coupled rebar and the coupler's type element.
            Document revitDoc = coupler.Document;
            // Any element that is not a RebarCoupler yields null rather than a partial geometry.
            RebarCoupler rebarCoupler = coupler as RebarCoupler;
            if (rebarCoupler == null) {
                return null;
            }

            // Only the first placement point is used as the insertion point. It is mapped into the
            // element's local frame so it matches the local axes built below.
            XYZ pointInsert = rebarCoupler.GetPointsForPlacement().FirstOrDefault();
            XYZ point = transform.Inverse.OfPoint(pointInsert);

            // Only the first coupled reinforcement entry is read. It is cast to
            // RebarReinforcementData to reach the id of the bar the coupler sits on.
            ElementId eId = (rebarCoupler.GetCoupledReinforcementData().FirstOrDefault() as RebarReinforcementData).RebarId;
            Rebar mesh = revitDoc.GetElement(eId) as Rebar;
            // When the coupled element is not a Rebar there is no bar to take a direction from, so
            // the method returns null.
            if (mesh == null) {
                return null;
            }

            // The coupler axis is the unit tangent at the end of the last centerline curve.
            // ComputeDerivatives(1, true) evaluates at normalized parameter 1, and its BasisX is
            // the first derivative. Only planar curves at bar position 0 are considered.
            XYZ direction = mesh.GetCenterlineCurves(true, false, false, MultiplanarOption.IncludeOnlyPlanarCurves, 0).LastOrDefault().ComputeDerivatives(1, true).BasisX.Normalize();
            XYZ newDirection = transform.Inverse.OfVector(direction);

            // The horizontal axis is perpendicular to the coupler axis and local Z. For example,
            // direction (1,0,0) crossed with (0,0,1) gives (0,-1,0). When the axis is parallel to
            // Z that product would be zero, so Y is used instead.
            XYZ newHorizontalDirection = newDirection.CrossProduct(XYZ.BasisZ);
            if (Util.IsParallel(newDirection, XYZ.BasisZ)) {
                newHorizontalDirection = newDirection.CrossProduct(XYZ.BasisY);
            }

            // The third axis completes the frame. Continuing the example, (1,0,0) crossed with
            // (0,-1,0) gives (0,0,-1).
            XYZ newVertialDirection = newDirection.CrossProduct(newHorizontalDirection);

            // Size comes from the coupler type, not the instance. The parameters are looked up by
            // their display names, and AsDouble returns Revit internal units (feet).
            Element couplerType = revitDoc.GetElement(coupler.GetTypeId());
            Parameter width = couplerType?.LookupParameter("Symbol Width");
            Parameter length = couplerType?.LookupParameter("Symbol Length");

            double dWidth = width.AsDouble();
            double dLength = length.AsDouble();

            // The stored point and all three axes are in the element's local frame.
            return new CouplerGeometry(coupler, newDirection, newHorizontalDirection, newVertialDirection, dWidth, dLength, point);
        }

        /// <summary>
        /// Obtain Curve info from a Revit Mesh element
        /// </summary>
        /// <param name="mesh">Revit Mesh element</param>
        /// <param name="transform">Coordinate Transform of Element</param>
        /// <param name="mountPartRebar">Unsolved geometry and Rebars</param>
        /// <returns>PXML steel mesh object</returns>
        public static CNCSteel CreatePXMLSteelMesh(Element mesh, Transform transform, List<Element> mountPartRebar)
        {
            Document revitDoc = mesh.Document;
            // CreatePXMLSteel appends bars into this list. Couplers, unsupported element types and
            // rebar with curves other than lines or arcs add nothing, so the list can stay empty.
            List<CNCBar> pxmlBarList = new List<CNCBar>();
            GetSteelGeometry.CreatePXMLSteel(mesh, pxmlBarList, transform, mountPartRebar);
            CNCSteel pxmlSteel = null;
            // With no bars the method returns null instead of an empty steel object.
            if (pxmlBarList.Count > 0) {
                // Fabric sheets are tagged "mesh", with MeshType "1" for a bent sheet and "0" for
                // a flat one. Every other element is tagged "none" and gets no MeshType.
                if (mesh is FabricSheet) {
                    pxmlSteel = new CNCSteel(pxmlBarList, "mesh");
                    if ((mesh as FabricSheet).IsBent) {
                        pxmlSteel.MeshType = "1";
                    }
                    else {
                        pxmlSteel.MeshType = "0";
                    }
                }
                else {
                    pxmlSteel = new CNCSteel(pxmlBarList, "none");
                }
                // The element name is carried into GenericInfo01 as the steel's designation.
                pxmlSteel.GenericInfo01 = mesh.Name;
            }
            return pxmlSteel;
        }

        /// <summary>
        /// Obtain Curve info from raw geometry
        /// </summary>
        /// <param name="wireCurves">Raw geometry curve info</param>
        /// <param name="transform">Transform of element</param>
        /// <param name="bendRadius">Bend radius</param>
        /// <param name="bMesh">If is mesh</param>
        /// <returns>Steel object</returns>
        public static CNCSteel CreatePXMLSteelMeshRaw(string name, List<Tuple<double, List<Curve>>> wireCurves, Transform transform, double bendRadius = 0, bool bMesh = false)
        {
            // Each tuple describes one bar: Item1 is its diameter in internal units and Item2 its
            // ordered curves.
            List<CNCBar> pxmlBarList = new List<CNCBar>();

            bool bendSteel = false;
            foreach (Tuple<double, List<Curve>> key in wireCurves) {
                // No material is passed, so these bars get no SteelQuality. The same bendRadius
                // applies to every bar.
                pxmlBarList.Add(GetSteelGeometry.CreatePXMLBar(transform, key.Item2, bendRadius, key.Item1));
                // One multi-curve bar is enough to mark the whole mesh as bent. For example, three
                // wires with 1, 1 and 3 curves give MeshType "1".
                if (key.Item2.Count > 1) {
                    bendSteel = true;
                }
            }

            CNCSteel pxmlSteel = null;
            if (pxmlBarList.Count > 0) {
                // bMesh alone decides between "mesh" and "none". MeshType is only meaningful for
                // meshes, so it is only set there.
                if (bMesh) {
                    pxmlSteel = new CNCSteel(pxmlBarList, "mesh");
                    if (bendSteel) {
                        pxmlSteel.MeshType = "1";
                    }
                    else {
                        pxmlSteel.MeshType = "0";
                    }
                }
                else {
                    pxmlSteel = new CNCSteel(pxmlBarList, "none");
                }
                pxmlSteel.GenericInfo01 = name;
            }
            return pxmlSteel;
        }

        /// <summary>
        /// Create Steel Mesh with multi wireCurves.
        /// </summary>
        /// <param name="mesh">Mesh revit element</param>
        /// <param name="wireCurves">Multi wireCurves</param>
        /// <param name="transform">Transform of element</param>
        /// <param name="type">Mesh type</param>
        /// <param name="material">Material</param>
        /// <param name="direction">Direction of bars</param>
        /// <returns>CNC Bar List</returns>
        public static List<CNCBar> CreateBarsByDirectionCurves(Element mesh, List<List<Curve>> wireCurves, Transform transform, FabricSheetType type, Material material, WireDistributionDirection direction)
        {
            Document revitDoc = mesh.Document;
            List<CNCBar> barList = new List<CNCBar>();
            // The loop index is the wire's position within this direction's list. It is the index
            // used to look up a per-wire FabricWireItem when the sheet type has no uniform wire
            // type.
            for (int i = 0; i < wireCurves.Count; i++) {
                CNCBar pxmlBar = new CNCBar();

                // The group is copied into an IList to match CreatePXMLBar's signature. The
                // caller's list is left untouched.
                IList<Curve> curves = new List<Curve>();
                foreach (Curve cv in wireCurves[i]) {
                    curves.Add(cv);
                }

                FabricWireType wireType = null;
                if (direction == WireDistributionDirection.Major) {
                    // A uniform wire type set on the sheet type takes precedence. Otherwise the
                    // wire type comes from the item at index i of the custom wire layout.
                    if (type.MajorDirectionWireType != null && type.MajorDirectionWireType != ElementId.InvalidElementId) {
                        wireType = revitDoc.GetElement(type.MajorDirectionWireType) as FabricWireType;
                    }
                    else {
                        FabricWireItem wireItem = type.GetWireItem(i, WireDistributionDirection.Major);
                        wireType = revitDoc.GetElement(wireItem.WireType) as FabricWireType;
                    }
                }
                else {
                    //Get Minor Direction Wire Type
                    if (type.MinorDirectionWireType != null && type.MinorDirectionWireType != ElementId.InvalidElementId) {
                        wireType = revitDoc.GetElement(type.MinorDirectionWireType) as FabricWireType;
                    }
                    else {
                        FabricWireItem wireItem = type.GetWireItem(i, WireDistributionDirection.Minor);
                        wireType = revitDoc.GetElement(wireItem.WireType) as FabricWireType;
                    }
                }

                // Fabric wires are exported with a bend radius of 0, the wire type's diameter and
                // the sheet's material for the quality. This result replaces the empty bar created
                // at the top of the loop.
                pxmlBar = CreatePXMLBar(transform, curves, 0, wireType.WireDiameter, material);
                barList.Add(pxmlBar);
            }

            return barList;
        }

        /// <summary>
        /// Create revit element mesh using CNCSteel object
        /// </summary>
        /// <param name="mesh">Revit element mesh</param>
        /// <param name="cncBarList">CNC bar list</param>
        /// <param name="ElementTransform">Element transform</param>
        /// <param name="mountPartRebar">mount part rebar</param>
        public static void CreatePXMLSteel(Element mesh, List<CNCBar> cncBarList, Transform ElementTransform, List<Element> mountPartRebar)
        {
            Document revitDoc = mesh.Document;

            Transform OriginalElementTransform = new Transform(ElementTransform);
            Options opt = new Options();
            opt.ComputeReferences = false;
            opt.DetailLevel = ViewDetailLevel.Fine;
            opt.IncludeNonVisibleObjects = false;

            if (mesh is FabricSheet) {
                FabricSheet fabricSheetInstance = mesh as FabricSheet;

                // Major and minor wires are fetched separately so each direction can be grouped
                // and typed on its own.
                IList<Curve> curveCtrLine0 = fabricSheetInstance.GetWireCenterlines(WireDistributionDirection.Major);
                IList<Curve> curveCtrLine1 = fabricSheetInstance.GetWireCenterlines(WireDistributionDirection.Minor);

                FabricSheetType type = revitDoc.GetElement(fabricSheetInstance.GetTypeId()) as FabricSheetType;

                List<List<Curve>> wireCurveLists0 = new List<List<Curve>>();
                List<List<Curve>> wireCurveLists1 = new List<List<Curve>>();

                // In a bent sheet, the wires running across the bend come back as several
                // consecutive curves. These are chained into one list per physical wire, so each
                // wire becomes one multi-segment bar.
                if (fabricSheetInstance.IsBent) {
                    // When the bend runs in the minor direction the minor curves are chained and
                    // each major curve stays its own wire. The else branch does the reverse.
                    if (fabricSheetInstance.BentFabricBendDirection == BentFabricBendDirection.Minor) {
                        int index = 0;
                        // The count guard keeps the do-while from indexing an empty list, because
                        // its body always reads one curve before testing.
                        if (curveCtrLine1.Count > 0) {
                            do {
                                List<Curve> attachedCurves = new List<Curve>();
                                // The inner loop keeps adding curves while the previous curve's
                                // start meets the next curve's end, or its end meets the next
                                // start. For example, A (0→1), B (1→2) and C (5→6) give the groups
                                // [A, B] and [C].
                                do {
                                    attachedCurves.Add(curveCtrLine1[index]);
                                    index++;
                                }
                                while (index < curveCtrLine1.Count && (curveCtrLine1[index - 1].GetEndPoint(0).IsAlmostEqualTo(curveCtrLine1[index].GetEndPoint(1)) || curveCtrLine1[index - 1].GetEndPoint(1).IsAlmostEqualTo(curveCtrLine1[index].GetEndPoint(0))));
                                wireCurveLists1.Add(attachedCurves);
                            }
                            while (index < curveCtrLine1.Count);
                        }
                        // Wires across the unbent direction are straight, so each curve is a wire
                        // of its own.
                        foreach (Curve cv in curveCtrLine0) {
                            wireCurveLists0.Add(new List<Curve>() { cv });
                        }
                    }
                    else {
                        int index = 0;
                        // This is the mirror of the minor-bend case: major curves are chained by
                        // shared end points and minor curves stay single.
                        if (curveCtrLine0.Count > 0) {
                            do {
                                List<Curve> attachedCurves = new List<Curve>();
                                do {
                                    attachedCurves.Add(curveCtrLine0[index]);
                                    index++;
                                }
                                while (index < curveCtrLine0.Count && (curveCtrLine0[index - 1].GetEndPoint(0).IsAlmostEqualTo(curveCtrLine0[index].GetEndPoint(1)) || curveCtrLine0[index - 1].GetEndPoint(1).IsAlmostEqualTo(curveCtrLine0[index].GetEndPoint(0))));
                                wireCurveLists0.Add(attachedCurves);
                            }
                            while (index < curveCtrLine0.Count);
                        }
                        foreach (Curve cv in curveCtrLine1) {
                            wireCurveLists1.Add(new List<Curve>() { cv });
                        }
                    }
                }
                else {
                    // A flat sheet has no chains, so each centerline in either direction becomes a
                    // one-curve wire.
                    foreach (Curve cv in curveCtrLine0) {
                        wireCurveLists0.Add(new List<Curve>() { cv });
                    }

                    foreach (Curve cv in curveCtrLine1) {
                        wireCurveLists1.Add(new List<Curve>() { cv });
                    }
                }

                Material material = null;
                // Material comes from the sheet type's structural material parameter and feeds the
                // yield-stress quality in CreatePXMLBar.
                ElementId idMaterial = type.get_Parameter(BuiltInParameter.STRUCTURAL_MATERIAL_PARAM).AsElementId();
                if (idMaterial != null) {
                    material = revitDoc.GetElement(idMaterial) as Material;
                }

                // Major-direction bars are appended before minor-direction bars, so cncBarList
                // lists all major wires first.
                cncBarList.AddRange(CreateBarsByDirectionCurves(mesh, wireCurveLists0, ElementTransform, type, material, WireDistributionDirection.Major));
                cncBarList.AddRange(CreateBarsByDirectionCurves(mesh, wireCurveLists1, ElementTransform, type, material, WireDistributionDirection.Minor));
            }
            else if (mesh is PathReinforcement) {
                // Path reinforcement is exported bar by bar through its RebarInSystem children.
                // Each child carries a bar shape plus a quantity of positions.
                ICollection<ElementId> rebarIds = (mesh as PathReinforcement).GetRebarInSystemIds();
                foreach (ElementId id in rebarIds) {
                    RebarInSystem rebarInSys = revitDoc.GetElement(id) as RebarInSystem;

                    Element elemtype = revitDoc.GetElement(rebarInSys.GetTypeId());
                    Material material = null;
                    ElementId idMaterial = elemtype.get_Parameter(BuiltInParameter.STRUCTURAL_MATERIAL_PARAM).AsElementId();
                    if (idMaterial != null) {
                        material = revitDoc.GetElement(idMaterial) as Material;
                    }

                    // With suppressBendRadius true, bends come back as sharp corners between
                    // straight pieces. Hooks are kept.
                    IList<Curve> curves = rebarInSys.GetCenterlineCurves(false, false, true);
                    // The curves are copied into a separate list so each position can overwrite
                    // its entries, while the original list stays the position-0 source.
                    List<Curve> curveList = new List<Curve>();
                    foreach (Curve cv in curves) {
                        curveList.Add(cv);
                    }

                    IList<Curve> curvesTemp = curveList;
                    // Each bar position gets its own transform, applied to every curve of the
                    // shared list, and that list is reused for every position.
                    for (int i = 0; i < rebarInSys.Quantity; i++) {
                        CNCBar barNew = new CNCBar();
                        // GetBarPositionTransform(i) maps the position-0 bar to position i.
                        // Because the source is always curves[k], the transforms do not accumulate
                        // from one position to the next.
                        Transform t = rebarInSys.GetBarPositionTransform(i);
                        for (int k = 0; k < curves.Count; k++) {
                            curvesTemp[k] = curves[k].CreateTransformed(t);
                        }
                        // The hook bend radius and the model diameter of the bar type are used for
                        // every position of this RebarInSystem.
                        barNew = CreatePXMLBar(ElementTransform, curveList, rebarInSys.GetBendData().HookBendRadius, rebarInSys.GetBendData().BarModelDiameter, material);
                        cncBarList.Add(barNew);
                    }
                }
            }
            else if (mesh is AreaReinforcement) {
                // Area reinforcement is converted exactly like path reinforcement: each
                // RebarInSystem child yields one bar per position.
                ICollection<ElementId> rebarIds = (mesh as AreaReinforcement).GetRebarInSystemIds();
                foreach (ElementId id in rebarIds) {
                    RebarInSystem rebarInSys = revitDoc.GetElement(id) as RebarInSystem;

                    Element elemtype = revitDoc.GetElement(rebarInSys.GetTypeId());
                    Material material = null;
                    ElementId idMaterial = elemtype.get_Parameter(BuiltInParameter.STRUCTURAL_MATERIAL_PARAM).AsElementId();
                    if (idMaterial != null) {
                        material = revitDoc.GetElement(idMaterial) as Material;
                    }

                    IList<Curve> curves = rebarInSys.GetCenterlineCurves(false, false, true);
                    List<Curve> curveList = new List<Curve>();
                    foreach (Curve cv in curves) {
                        curveList.Add(cv);
                    }

                    IList<Curve> curvesTemp = curveList;
                    // Each bar position gets its own transform, applied to every curve of the
                    // shared list, and that list is reused for every position.
                    for (int i = 0; i < rebarInSys.Quantity; i++) {
                        CNCBar barNew = new CNCBar();
                        Transform t = rebarInSys.GetBarPositionTransform(i);
                        for (int k = 0; k < curves.Count; k++) {
                            curvesTemp[k] = curves[k].CreateTransformed(t);
                        }
                        barNew = CreatePXMLBar(ElementTransform, curveList, rebarInSys.GetBendData().HookBendRadius, rebarInSys.GetBendData().BarModelDiameter, material);
                        cncBarList.Add(barNew);
                    }
                }
            }
            else if (mesh is Rebar) {
                Rebar rebar = mesh as Rebar;
                Element elemtype = revitDoc.GetElement(mesh.GetTypeId());
                Material material = null;
                ElementId idMaterial = elemtype.get_Parameter(BuiltInParameter.STRUCTURAL_MATERIAL_PARAM).AsElementId();
                if (idMaterial != null) {
                    material = revitDoc.GetElement(idMaterial) as Material;
                }
                // Curves of bar position 0 are checked first, with bend radius suppressed and
                // hooks kept. Only planar curves are included.
                IList<Curve> curves = rebar.GetCenterlineCurves(true, false, true, MultiplanarOption.IncludeOnlyPlanarCurves, 0);
                foreach (Curve c in curves) {
                    // Any curve that is neither an arc nor a line, such as a spline, sends the
                    // whole rebar to the mount-part list. The method then returns before any bar
                    // is added.
                    if (!(c is Arc) && !(c is Line)) {
                        mountPartRebar.Add(mesh);
                        return;
                    }
                }

                // Positions where no bar exists are skipped, so the number of bars added can be
                // smaller than NumberOfBarPositions.
                int count = rebar.NumberOfBarPositions;
                for (int i = 0; i < count; i++) {
                    if (rebar.DoesBarExistAtPosition(i)) {
                        // These curves are already placed at position i, so no extra position
                        // transform is applied.
                        curves = rebar.GetTransformedCenterlineCurves(true, false, true, MultiplanarOption.IncludeOnlyPlanarCurves, i);
                        CNCBar barNew = CreatePXMLBar(ElementTransform, curves, rebar.GetBendData().HookBendRadius, rebar.GetBendData().BarModelDiameter, material);
                        cncBarList.Add(barNew);
                    }
                }
            }
            else if (mesh is RebarCoupler) {

                // Couplers never become bars here. They are handed back through the mount-part
                // list.
                mountPartRebar.Add(mesh);
            }
        }

        /// <summary>
        /// Create PXML bar curves info
        /// </summary>
        /// <param name="transform">Element transform</param>
        /// <param name="cvlist">Steel info curves</param>
        /// <param name="bendRadius">Bend the radius</param>
        /// <param name="diameter">Steel rod diameter</param>
        /// <param name="material">Material</param>
        /// <returns>PXML bar</returns>
        public static CNCBar CreatePXMLBar(Transform transform, IList<Curve> cvlist, double bendRadius, double diameter, Material material = null)
        {
            // cvPre holds the last curve processed. The loop uses it to tell the curve right after
            // the first one from later curves.
            Curve cvPre = null;
            CNCBar pxmlBar = new CNCBar();

            // Steel quality is the yield stress of the material's structural asset, converted to
            // the stress unit the document displays. It is only set when both the material and its
            // asset exist.
            if (null != material) {
                Document doc = material.Document;
                ElementId id = material.StructuralAssetId;
                Element mat = doc.GetElement(id);
                if (null != mat) {
                    double dQuality = mat.get_Parameter(BuiltInParameter.PHY_MATERIAL_PARAM_YIELD_STRESS).AsDouble();
                    //Unit
                    dQuality = UnitUtils.ConvertFromInternalUnits(dQuality, doc.GetUnits().GetFormatOptions(SpecTypeId.Stress).GetUnitTypeId());
                    pxmlBar.SteelQuality = dQuality.ToString();
                }
            }
            // Diameter is written in millimetres, for example 0.039370 ft gives 12.0 mm.
            pxmlBar.Diameter = UnitUtils.ConvertFromInternalUnits(diameter, UnitTypeId.Millimeters);
            // A bending radius is only written when the bar actually bends, meaning it has more
            // than one curve or is a single arc. A single straight line leaves it unset.
            if (cvlist.Count > 1 || ((cvlist.Count == 1) && cvlist.FirstOrDefault() is Arc)) {
                pxmlBar.BendingDevice = UnitUtils.ConvertFromInternalUnits(bendRadius, UnitTypeId.Millimeters);
            }
            pxmlBar.ShapeMode = ShapeMode.realistic;
            pxmlBar.PieceCount = 1;

            // The first curve fixes the bar's start point and its initial rotation about local Z.
            // It is handled as a line, or otherwise as an arc.
            Curve cv = cvlist[0];
            XYZ xyz;
            double angle;
            if (cv is Line) {
                xyz = (cv as Line).Direction;
                // AngleOnPlaneTo returns 0 to 2π counterclockwise about the normal, so the negated
                // value lies in (-2π, 0]. For direction BasisY, the angle to BasisX is 3π/2, which
                // gives -3π/2. This is wrapped to π/2 below.
                angle = -xyz.AngleOnPlaneTo(transform.BasisX, transform.BasisZ);
            }
            else {
                Arc arc = cv as Arc;
                XYZ normals = arc.Normal;
                // The arc midpoint at normalized parameter 0.5 is compared with the chord
                // midpoint. The resulting normalVector2 points toward the side the arc bulges to.
                XYZ mid = arc.Evaluate(0.5, true);

                XYZ midNormal = (arc.GetEndPoint(0) + arc.GetEndPoint(1)) / 2;
                XYZ normalVector2 = (mid - midNormal).Normalize();

                XYZ normalVector0 = (arc.GetEndPoint(0) - arc.Center).Normalize();
                XYZ directionOrigin = (arc.Center - arc.GetEndPoint(0)).Normalize();
                XYZ normalVector1 = (arc.GetEndPoint(1) - arc.Center).Normalize();

                // The start radius crossed with the arc normal gives a tangent at the start point.
                // Its sign is checked against the orientation found from the center-to-start
                // vector and the bulge. The tangent is negated when that cross product points
                // opposite the arc normal.
                XYZ directionvalidation1 = normalVector0.CrossProduct(normals);
                XYZ directionSource = directionOrigin.CrossProduct(normalVector2).Normalize();
                XYZ directionDest = directionvalidation1;
                if (Util.IsParallel(directionSource, normals)) {
                    if (directionSource.IsAlmostEqualTo(normals)) {
                        directionDest = directionvalidation1;
                    }
                    else {
                        directionDest = directionvalidation1.Negate();
                    }
                }
                else {
                    Jalranix.ZALRERIO.ItDebug.assert(true, "ERROR");
                }

                xyz = directionDest;
                // For an arc the initial rotation is measured from the arc's plane normal to local
                // Y about local Z, not from its tangent.
                angle = -(arc.Normal.AngleOnPlaneTo(transform.BasisY, transform.BasisZ));
            }

            // The bar's origin is the first curve's start point in the element's local frame,
            // written in millimetres.
            XYZ originp = transform.Inverse.OfPoint(cv.GetEndPoint(0));
            pxmlBar.X = UnitUtils.ConvertFromInternalUnits(originp.X, UnitTypeId.Millimeters);
            pxmlBar.Y = UnitUtils.ConvertFromInternalUnits(originp.Y, UnitTypeId.Millimeters);
            pxmlBar.Z = UnitUtils.ConvertFromInternalUnits(originp.Z, UnitTypeId.Millimeters);
            // The angle is wrapped into [-π, π]. Continuing the BasisY example, -3π/2 + 2π = π/2.
            if (angle < -Math.PI) {
                angle = Math.PI * 2 + angle;
            }
            if (angle > Math.PI) {
                angle = -Math.PI * 2 + angle;
            }
            // oldX and oldY are the local X and Y axes turned by the start angle about Z. They
            // form the running frame from which every segment's bend and roll are measured. For a
            // line, oldX becomes the line's direction projected onto the XY plane.
            XYZ oldX = Transform.CreateRotation(transform.BasisZ, angle).OfPoint(transform.BasisX);
            XYZ oldY = Transform.CreateRotation(transform.BasisZ, angle).OfPoint(transform.BasisY);
            // A single straight bar along local ±Z has no plan rotation to describe. It is written
            // as one segment bent ±90° and returned early. For example, a 1 ft bar pointing up
            // gives L = 304.8 and BendY = 90.
            if (Util.IsParallel(xyz, transform.BasisZ) && cv is Line && cvlist.Count <= 1) {
                CNCSegment segmentNew = new CNCSegment();
                segmentNew.L = UnitUtils.ConvertFromInternalUnits(cv.Length, UnitTypeId.Millimeters);
                segmentNew.R = 0;
                segmentNew.RotX = 0;
                if (xyz.IsAlmostEqualTo(transform.BasisZ)) {
                    segmentNew.BendY = 90;
                }
                else if (xyz.IsAlmostEqualTo(transform.BasisZ.Negate())) {
                    segmentNew.BendY = -90;
                }
                pxmlBar.segmentList.Add(segmentNew);
                return pxmlBar;
            }
            XYZ dircVal = new XYZ();

            //Previous direction vector
            XYZ prevxy = oldY;
            // Before the first segment, both the previous bending-plane normal and the current
            // plane normal start as oldY.
            XYZ previous = dircVal = prevxy;
            double angle1;
            double angle2;
            // The plan rotation is stored in degrees, for example π/2 gives RotZ = 90.
            pxmlBar.RotZ = angle / Math.PI * 180;
            // Setting cvPre to the first curve makes cvPre.Equals(cv) true only while the previous
            // processed curve is the first one. In practice that means the second curve, because
            // cvPre is replaced at the end of every line and arc step.
            cvPre = cv;
            for (int i = 0; i < cvlist.Count; i++) {
                CNCSegment segmentNew = new CNCSegment();
                Curve c = cvlist[i];
                if (c is Line) {
                    Line line = c as Line;
                    if (i == 0) {
                        // The first line's bend is its elevation out of the rotated XY plane,
                        // measured about oldY. A horizontal first line gives 0.
                        angle1 = line.Direction.AngleOnPlaneTo(oldX, previous);
                        // A first line along local ±Z gets a fixed ±90° bend, because its
                        // projection onto the XY plane gives no usable angle.
                        if (Util.IsParallel(xyz, transform.BasisZ)) {
                            if (xyz.IsAlmostEqualTo(transform.BasisZ)) {
                                angle1 = Math.PI / 2;
                            }
                            else if (xyz.IsAlmostEqualTo(transform.BasisZ.Negate())) {
                                angle1 = -Math.PI / 2;
                            }
                        }
                        // The first segment has no roll relative to the starting frame.
                        angle2 = 0;
                    }
                    else {
                        if (cvPre.Equals(cv)) {
                            // The bending plane normal is the new direction crossed with the
                            // previous direction. Collinear lines give a zero vector, so the
                            // previous arc's normal, or else world X, stands in.
                            dircVal = line.Direction.CrossProduct(oldX).Normalize();
                            if (dircVal.IsAlmostEqualTo(new XYZ(0, 0, 0))) {
                                Arc arc = cvlist[i - 1] as Arc;
                                if (arc != null) {
                                    dircVal = arc.Normal;
                                }
                                else {
                                    dircVal = XYZ.BasisX;
                                }
                            }
                            // angle1 is the bend from the new direction to the previous direction
                            // about the bending-plane normal. angle2 is the roll of the new
                            // bending plane relative to the previous plane, measured about the
                            // reversed previous direction.
                            angle1 = line.Direction.AngleOnPlaneTo(oldX, dircVal);
                            angle2 = dircVal.AngleOnPlaneTo(previous, -oldX);
                        }
                        else {
                            dircVal = line.Direction.CrossProduct(oldX).Normalize();
                            if (dircVal.IsAlmostEqualTo(new XYZ(0, 0, 0))) {
                                Arc arc = cvlist[i - 1] as Arc;
                                if (arc != null) {
                                    dircVal = arc.Normal;
                                }
                                else {
                                    dircVal = XYZ.BasisX;
                                }
                            }
                            angle1 = line.Direction.AngleOnPlaneTo(oldX, dircVal);
                            // From the third curve on, a plane normal equal or opposite to the
                            // previous one is snapped to a roll of exactly 0 or π. This avoids
                            // tolerance noise near 2π.
                            if (dircVal.IsAlmostEqualTo(previous)) {
                                angle2 = 0;
                            }
                            else if (dircVal.IsAlmostEqualTo(previous.Negate())) {
                                angle2 = Math.PI;
                            }
                            else {
                                angle2 = dircVal.AngleOnPlaneTo(previous, -oldX);
                            }
                        }
                    }
                    segmentNew.L = UnitUtils.ConvertFromInternalUnits(line.Length, UnitTypeId.Millimeters);
                    segmentNew.R = 0;

                    // Angles within tolerance of ±2π count as 0. Then any angle above π is shifted
                    // down by 2π, so each lies in (-2π, π]. For example, 3π/2 becomes -π/2,
                    // written as -90°.
                    if (Util.DoubleEqual(Math.Abs(angle1), Math.PI * 2)) {
                        angle1 = 0;
                    }
                    if (Util.DoubleEqual(Math.Abs(angle2), Math.PI * 2)) {
                        angle2 = 0;
                    }

                    if (angle1 > Math.PI) {
                        angle1 = -(Math.PI * 2 - angle1);
                    }
                    if (angle2 > Math.PI) {
                        angle2 = -(Math.PI * 2 - angle2);
                    }

                    segmentNew.BendY = angle1 * 180 / Math.PI;
                    segmentNew.RotX = (angle2) * 180 / Math.PI;
                    // The frame is carried forward: this plane normal becomes the previous one,
                    // and the line's direction becomes the running X for the next segment.
                    previous = dircVal;
                    oldX = line.Direction;
                    cvPre = c;
                    pxmlBar.segmentList.Add(segmentNew);
                }
                else if (c is Arc) {
                    Arc arc = c as Arc;
                    // The start-tangent orientation is rebuilt here exactly as for a first arc.
                    // dircVal is the center-to-start vector crossed with the bulge direction, and
                    // it acts as the arc's bending-plane normal.
                    XYZ normals = arc.Normal;
                    XYZ mid = arc.Evaluate(0.5, true);

                    XYZ midNormal = (arc.GetEndPoint(0) + arc.GetEndPoint(1)) / 2;
                    XYZ normalVector2 = (mid - midNormal).Normalize();

                    XYZ normalVector0 = (arc.GetEndPoint(0) - arc.Center).Normalize();
                    XYZ directionOrigin = (arc.Center - arc.GetEndPoint(0)).Normalize();
                    XYZ normalVector1 = (arc.GetEndPoint(1) - arc.Center).Normalize();

                    XYZ directionvalidation1 = normalVector0.CrossProduct(normals);
                    dircVal = directionOrigin.CrossProduct(normalVector2).Normalize();
                    XYZ directionvalidation2 = directionvalidation1;
                    if (Util.IsParallel(dircVal, normals)) {
                        if (dircVal.IsAlmostEqualTo(normals)) {
                            directionvalidation2 = directionvalidation1;
                        }
                        else {
                            directionvalidation2 = directionvalidation1.Negate();
                        }
                    }
                    else {
                        Jalranix.ZALRERIO.ItDebug.assert(true, "ERROR");
                    }

                    //Firstly: Define 0 length segments for 0 mm length curved
                    CNCSegment segmentNew1 = new CNCSegment();
                    segmentNew1.L = 0;
                    segmentNew1.R = 0;
                    // The roll is measured from the arc's plane normal to the previous plane
                    // normal about the reversed running X. The bend is measured from the oriented
                    // start tangent to the running X.
                    angle2 = dircVal.AngleOnPlaneTo(previous, -oldX);
                    angle1 = directionvalidation2.AngleOnPlaneTo(oldX, dircVal);
                    if (Util.DoubleEqual(Math.Abs(angle1), Math.PI * 2)) {
                        angle1 = 0;
                    }
                    if (Util.DoubleEqual(Math.Abs(angle2), Math.PI * 2)) {
                        angle2 = 0;
                    }

                    // Both arc end points are projected onto the bend direction; when the end
                    // point moves against the sign of the measured angle, the angle is shifted by
                    // a full turn so the bend direction matches the geometry.
                    double startProjection = arc.GetEndPoint(0).DotProduct(directionvalidation2);
                    double endProjection = arc.GetEndPoint(1).DotProduct(directionvalidation2);

                    // For example, a bend of 300° whose end point projects farther along the
                    // tangent than the start becomes -60°. A bend of 60° whose end projects short
                    // of the start becomes -300°.
                    if (angle1 > Math.PI) {
                        if (!Util.DoubleEqual(endProjection, startProjection) && endProjection > startProjection) {
                            angle1 -= Math.PI * 2;
                        }
                    }
                    else {
                        if (!Util.DoubleEqual(endProjection, startProjection) && endProjection < startProjection) {
                            angle1 -= (Math.PI * 2);
                        }
                    }

                    segmentNew1.BendY = angle1 * 180 / Math.PI;
                    segmentNew1.RotX = angle2 * 180 / Math.PI;
                    pxmlBar.segmentList.Add(segmentNew1);
                    //Last: The rotational geometry
                    CNCSegment segmentNew2 = new CNCSegment();
                    segmentNew2.L = 0;

                    // The second segment holds the arc radius in millimetres and no length. Its
                    // BendY is the sweep from the end radius to the start radius about the plane
                    // normal.
                    segmentNew2.R = UnitUtils.ConvertFromInternalUnits(arc.Radius, UnitTypeId.Millimeters);
                    angle1 = normalVector1.AngleOnPlaneTo(normalVector0, dircVal);
                    angle2 = 0;
                    if (Util.DoubleEqual(Math.Abs(angle1), Math.PI * 2)) {
                        angle1 = 0;
                    }
                    if (Util.DoubleEqual(Math.Abs(angle2), Math.PI * 2)) {
                        angle2 = 0;
                    }

                    // The same projection test as the first arc segment decides whether the sweep
                    // is shifted by a full turn.
                    startProjection = arc.GetEndPoint(0).DotProduct(directionvalidation2);
                    endProjection = arc.GetEndPoint(1).DotProduct(directionvalidation2);

                    if (angle1 > Math.PI) {
                        if (!Util.DoubleEqual(endProjection, startProjection) && endProjection > startProjection) {
                            angle1 -= Math.PI * 2;
                        }
                    }
                    else {
                        if (!Util.DoubleEqual(endProjection, startProjection) && endProjection < startProjection) {
                            angle1 -= (Math.PI * 2);
                        }
                    }

                    segmentNew2.BendY = angle1 * 180 / Math.PI;
                    segmentNew2.RotX = angle2 * 180 / Math.PI;
                    pxmlBar.segmentList.Add(segmentNew2);
                    cvPre = c;
                    // After the arc, the running X becomes the end radius crossed with the arc
                    // normal, which is a tangent at the arc's end point.
                    oldX = normalVector1.CrossProduct(normals);

                    //Note: This direction vector is from x to y axis
                    dircVal = normalVector1.CrossProduct(normalVector2).Normalize();
                    XYZ directionvalidation3 = oldX;
                    // The end tangent is negated when the freshly computed plane normal points
                    // against the arc normal. This keeps the next segment's frame consistent with
                    // the arc's direction of travel.
                    if (Util.IsParallel(dircVal, normals)) {
                        if (dircVal.IsAlmostEqualTo(normals)) {
                            directionvalidation3 = oldX;
                        }
                        else {
                            directionvalidation3 = oldX.Negate();
                        }
                    }
                    oldX = directionvalidation3;
                    // The arc's plane normal becomes the previous normal for the roll of the
                    // following segment.
                    previous = dircVal;
                }
            }
            return pxmlBar;
        }

        /// <summary>
        /// Create steel mat object using revit element
        /// </summary>
        /// <param name="mesh">Revit element mesh</param>
        /// <param name="ElementTransform">Element transform</param>
        /// <param name="multipleSegmentsRebar">Multiple segments rebar</param>
        /// <returns>Steel mat object</returns>
        public static ItSteelMat CreateUnitechnikFabric(Element mesh, Transform ElementTransform, List<CNCExport.UniCAMEntity700.ItMountpart> multipleSegmentsRebar)
        {
            ItSteelMat pxmlSteel = new ItSteelMat();
            // The mat's extent is the element's bounding box in the transformed frame, converted
            // to millimetres. Its minimum corner becomes the mat coordinates.
            XYZ ptMin = Util.ConvertPointToMM(Util.getTransformedBoundingBox(ElementTransform, mesh).Min);
            XYZ ptMax = Util.ConvertPointToMM(Util.getTransformedBoundingBox(ElementTransform, mesh).Max);

            pxmlSteel.COORDS = new CNCExport.UniCAMEntity700.ItCoord(ptMin);
            // Length is the X extent and width the Y extent, each rounded to whole millimetres.
            // For example, a minimum at (0,0) and a maximum at (2400.4,1199.6) give 2400 and 1200.
            pxmlSteel.MAX_LENGTH = (int)Math.Round(ptMax.X - ptMin.X);
            pxmlSteel.MAX_WIDTH = (int)Math.Round(ptMax.Y - ptMin.Y);
            pxmlSteel.DESIGNATION = mesh.Name;
            pxmlSteel.TYPE = 0;

            //for modified transform
            XYZ baseTransOrigin = Util.getTransformedBoundingBox(ElementTransform, mesh).Min;
            XYZ newOrigin = new XYZ(baseTransOrigin.X, baseTransOrigin.Y, 0);
            XYZ inserpoint = ElementTransform.OfPoint(newOrigin);
            // The modified transform keeps the element's axes but moves the origin, so rod
            // coordinates are measured from the mat corner. For example, a corner at local
            // (1,2,0.5) ft and a wire start at (1.5,2,0.5) give rod coordinates (152.4, 0, 152.4)
            // mm.
            Transform ModifiedElementTransform = Transform.CreateTranslation(inserpoint);
            ModifiedElementTransform.BasisX = ElementTransform.BasisX;
            ModifiedElementTransform.BasisY = ElementTransform.BasisY;
            ModifiedElementTransform.BasisZ = ElementTransform.BasisZ;

            pxmlSteel.RODSTOCKS = new ItRodstocks();
            // The original transform is passed for mount-part outlines and the modified one for
            // rod positions.
            pxmlSteel.RODSTOCKS.RODSTOCK = CreateUnitechinikFabricRodstocks(mesh, ElementTransform, ModifiedElementTransform, multipleSegmentsRebar);

            // An empty rod list gives null rather than an empty mat. This happens when a bent or
            // non-planar sheet was diverted to a mount part, or when the element is not a fabric
            // sheet.
            if (pxmlSteel.RODSTOCKS.RODSTOCK.Count == 0) {
                return null;
            }

            return pxmlSteel;
        }

        /// <summary>
        /// Create steel mat object using curve info
        /// </summary>
        /// <param name="min">Location</param>
        /// <param name="length">Length</param>
        /// <param name="width">Width</param>
        /// <param name="quality">Quality</param>
        /// <param name="wires">Raw geometry curve info</param>
        /// <param name="transform">Transform</param>
        /// <param name="bMountpart">OOut mount part</param>
        /// <returns>Steel mat object</returns>
        public static ItSteelMat CreateUnitechnikFabricRaw(string name, XYZ min, double length, double width, string quality, List<Tuple<double, List<Curve>>> wires, Transform transform, out bool bMountpart)
        {
            bMountpart = false;
            ItSteelMat pxmlSteel = new ItSteelMat();
            XYZ ptMin = min;

            // Here min is used unchanged for both COORDS and the rod origin. Unlike
            // CreateUnitechnikFabric, no millimetre conversion is applied to it.
            pxmlSteel.COORDS = new CNCExport.UniCAMEntity700.ItCoord(ptMin);
            pxmlSteel.MAX_LENGTH = (int)Math.Round(length);
            pxmlSteel.MAX_WIDTH = (int)Math.Round(width);
            pxmlSteel.DESIGNATION = name;
            pxmlSteel.TYPE = 0;

            //for modified transform
            XYZ baseTransOrigin = min;
            XYZ newOrigin = new XYZ(baseTransOrigin.X, baseTransOrigin.Y, 0);
            // As in CreateUnitechnikFabric, the origin moves to the corner's X and Y on local Z =
            // 0, keeping the transform's axes.
            XYZ inserpoint = transform.OfPoint(newOrigin);
            Transform ModifiedElementTransform = Transform.CreateTranslation(inserpoint);
            ModifiedElementTransform.BasisX = transform.BasisX;
            ModifiedElementTransform.BasisY = transform.BasisY;
            ModifiedElementTransform.BasisZ = transform.BasisZ;

            pxmlSteel.RODSTOCKS = new ItRodstocks();
            pxmlSteel.RODSTOCKS.RODSTOCK = CreateUnitechinikFabricRodstocksRaw(wires, ModifiedElementTransform, quality, out bMountpart);

            // A null list means a wire needed a mount part. Both that case and an empty list give
            // a null mat, and the out flag tells the caller which case applied.
            if (pxmlSteel.RODSTOCKS.RODSTOCK == null || pxmlSteel.RODSTOCKS.RODSTOCK.Count == 0) {
                return null;
            }
            if (bMountpart) {
                return null;
            }

            return pxmlSteel;
        }

        /// <summary>
        /// Create ittrodstock using raw curves info
        /// </summary>
        /// <param name="wires">Raw curves info</param>
        /// <param name="ModifiedElementTransform">Element Transform</param>
        /// <param name="quality">Steel quality</param>
        /// <param name="bMountpart">Is mount part</param>
        /// <returns>Rod stock list</returns>
        private static List<ItRodstock> CreateUnitechinikFabricRodstocksRaw(List<Tuple<double, List<Curve>>> wires, Transform ModifiedElementTransform, string quality, out bool bMountpart)
        {
            bMountpart = false;
            List<CNCExport.UniCAMEntity700.ItRodstock> unicamRodstocks = new List<CNCExport.UniCAMEntity700.ItRodstock>();

            // Conversion stops at the first wire that needs a mount part. That wire's flag is
            // passed out and no partial list is returned.
            foreach (Tuple<double, List<Curve>> wire in wires) {
                CNCExport.UniCAMEntity700.ItRodstock rodstock = GetSteelGeometry.HandleUnitechnikFabricRaw(ModifiedElementTransform, wire.Item2, wire.Item1, quality, out bMountpart);
                if (!bMountpart) {
                    unicamRodstocks.Add(rodstock);
                }
                else {
                    return null;
                }
            }
            return unicamRodstocks;
        }

        /// <summary>
        /// Create ittrodstock object
        /// </summary>
        /// <param name="mesh">Mesh revit element</param>
        /// <param name="OriginalElementTransform">Element original transform</param>
        /// <param name="ModifiedElementTransform">Element modified transform</param>
        /// <param name="multipleSegmentsRebar">Mount part </param>
        /// <returns>Rod stock list</returns>
        public static List<ItRodstock> CreateUnitechinikFabricRodstocks(Element mesh, Transform OriginalElementTransform, Transform ModifiedElementTransform, List<CNCExport.UniCAMEntity700.ItMountpart> multipleSegmentsRebar)
        {
            Document revitDoc = mesh.Document;
            List<CNCExport.UniCAMEntity700.ItRodstock> unicamRodstocks = new List<CNCExport.UniCAMEntity700.ItRodstock>();

            if (mesh is FabricSheet) {
                FabricSheet fabricSheetInstance = mesh as FabricSheet;
                // A bent sheet cannot be expressed as flat rods, so the whole sheet becomes one
                // mount part outline and no rods are returned.
                if (fabricSheetInstance.IsBent) {
                    multipleSegmentsRebar.Add(GetOutlineGeometry.CreateItMountPart(mesh, OriginalElementTransform));
                    return new List<CNCExport.UniCAMEntity700.ItRodstock>();
                }
                // Every wire must be a line lying in the sheet's local plane, meaning its
                // direction has no component along local Z. A single curved or tilted wire turns
                // the whole sheet into a mount part.
                foreach (Curve curve in fabricSheetInstance.GetWireCenterlines()) {
                    Line line = curve as Line;
                    if (line == null || !Util.IsZero(line.Direction.DotProduct(OriginalElementTransform.BasisZ))) {
                        multipleSegmentsRebar.Add(GetOutlineGeometry.CreateItMountPart(mesh, OriginalElementTransform));
                        return new List<CNCExport.UniCAMEntity700.ItRodstock>();
                    }
                }

                IList<Curve> curvesWire0 = fabricSheetInstance.GetWireCenterlines(WireDistributionDirection.Major);
                IList<Curve> curvesWire1 = fabricSheetInstance.GetWireCenterlines(WireDistributionDirection.Minor);

                FabricSheetType type = revitDoc.GetElement(fabricSheetInstance.GetTypeId()) as FabricSheetType;
                Material material = null;
                ElementId idMaterial = type.get_Parameter(BuiltInParameter.STRUCTURAL_MATERIAL_PARAM).AsElementId();
                if (idMaterial != null) {
                    material = revitDoc.GetElement(idMaterial) as Material;
                }
                FabricWireType wireType = null;

                // The wire type for each index follows the same rule as
                // CreateBarsByDirectionCurves: a uniform type first, otherwise the per-wire item
                // at index i.
                for (int i = 0; i < curvesWire0.Count; i++) {
                    if (type.MajorDirectionWireType != null && type.MajorDirectionWireType != ElementId.InvalidElementId) {
                        wireType = revitDoc.GetElement(type.MajorDirectionWireType) as FabricWireType;
                    }
                    else {
                        FabricWireItem wireItem = type.GetWireItem(i, WireDistributionDirection.Major);
                        wireType = revitDoc.GetElement(wireItem.WireType) as FabricWireType;
                    }
                    if (type != null) {
                        // Each straight wire becomes one rod stock, with coordinates relative to
                        // the modified, corner-based transform.
                        unicamRodstocks.Add(GetSteelGeometry.HandleUnitechnikFabric(revitDoc, wireType, ModifiedElementTransform, curvesWire0[i], type, material));
                    }
                }

                // Minor wires are handled like major wires and are appended after them.
                for (int i = 0; i < curvesWire1.Count; i++) {

                    if (type.MinorDirectionWireType != null && type.MinorDirectionWireType != ElementId.InvalidElementId) {
                        wireType = revitDoc.GetElement(type.MinorDirectionWireType) as FabricWireType;
                    }
                    else {
                        FabricWireItem wireItem = type.GetWireItem(i, WireDistributionDirection.Minor);
                        wireType = revitDoc.GetElement(wireItem.WireType) as FabricWireType;
                    }
                    if (type != null) {
                        unicamRodstocks.Add(GetSteelGeometry.HandleUnitechnikFabric(revitDoc, wireType, ModifiedElementTransform, curvesWire1[i], type, material));
                    }
                }
            }

            return unicamRodstocks;
        }

        /// <summary>
        /// Create ittrodstock object 
        /// </summary>
        /// <param name="mesh">Mesh revit element</param>
        /// <param name="ElementTransform">Element transform</param>
        /// <param name="multipleSegmentsRebar">Mount part</param>
        /// <returns></returns>
        public static List<ItRodstock> CreateUnitechinikRodstocks(Element mesh, Transform ElementTransform, List<ItMountpart> multipleSegmentsRebar)
        {
            Document revitDoc = mesh.Document;
            List<ItRodstock> unicamRodstocks = new List<ItRodstock>();

            if (mesh is PathReinforcement) {
                ICollection<ElementId> rebarIds = (mesh as PathReinforcement).GetRebarInSystemIds();
                foreach (ElementId id in rebarIds) {
                    RebarInSystem rebarInSys = revitDoc.GetElement(id) as RebarInSystem;

                    Element elemtype = revitDoc.GetElement(rebarInSys.GetTypeId());
                    Material material = null;
                    ElementId idMaterial = elemtype.get_Parameter(BuiltInParameter.STRUCTURAL_MATERIAL_PARAM).AsElementId();
                    if (idMaterial != null) {
                        material = revitDoc.GetElement(idMaterial) as Material;
                    }

                    // Each position of the RebarInSystem becomes its own rod stock, all sharing
                    // the same bend data and position-0 curves.
                    int numberRebar = rebarInSys.Quantity;
                    RebarBendData bendData = rebarInSys.GetBendData();

                    double cal_diameter = bendData.BarModelDiameter;
                    // Hooks and bend radius are both suppressed, so only straight pieces remain.
                    // Hooks are described separately through the bend data.
                    IList<Curve> cvlist = rebarInSys.GetCenterlineCurves(false, true, true);

                    for (int i = 0; i < numberRebar; i++) {
                        // The position transform is passed to CreateSingleUXMLBar, which moves the
                        // position-0 curves to position i.
                        Transform t = rebarInSys.GetBarPositionTransform(i);
                        string quality = "";
                        if (material != null) {
                            ElementId id_prop = material.StructuralAssetId;
                            Element prop = revitDoc.GetElement(id_prop);

                            if (prop != null) {
                                double strenth = prop.get_Parameter(BuiltInParameter.PHY_MATERIAL_PARAM_YIELD_STRESS).AsDouble();
                                // Yield stress is converted to the document's stress unit and
                                // rounded to 4 decimals before being turned into a string. For
                                // example, 500.00001 is written as "500".
                                strenth = Math.Round(UnitUtils.ConvertFromInternalUnits(strenth, revitDoc.GetUnits().GetFormatOptions(SpecTypeId.Stress).GetUnitTypeId()), 4);
                                quality = strenth.ToString();
                            }
                        }

                        bool bMountPart = false;
                        // One bar that needs a mount part turns the whole reinforcement element
                        // into a single mount part. Rods already collected are discarded.
                        ItRodstock rodstock = CreateSingleUXMLBar(ElementTransform, cvlist, bendData.BendRadius, cal_diameter, quality, out bMountPart, t, bendData.HookAngle0, bendData.HookAngle1, bendData.HookLength0, bendData.HookLength1);
                        if (bMountPart) {
                            multipleSegmentsRebar.Add(GetOutlineGeometry.CreateItMountPart(mesh, ElementTransform));
                            return new List<ItRodstock>();
                        }
                        unicamRodstocks.Add(rodstock);
                    }
                }
            }
            else if (mesh is AreaReinforcement) {
                ICollection<ElementId> rebarIds = (mesh as AreaReinforcement).GetRebarInSystemIds();
                foreach (ElementId id in rebarIds) {
                    RebarInSystem rebarInSys = revitDoc.GetElement(id) as RebarInSystem;

                    Element elemtype = revitDoc.GetElement(rebarInSys.GetTypeId());
                    Material material = null;
                    ElementId idMaterial = elemtype.get_Parameter(BuiltInParameter.STRUCTURAL_MATERIAL_PARAM).AsElementId();
                    if (idMaterial != null) {
                        material = revitDoc.GetElement(idMaterial) as Material;
                    }

                    int numberRebar = rebarInSys.Quantity;
                    RebarBendData bendData = rebarInSys.GetBendData();

                    double cal_diameter = bendData.BarModelDiameter;
                    IList<Curve> cvlist = rebarInSys.GetCenterlineCurves(false, true, true);

                    for (int i = 0; i < numberRebar; i++) {
                        Transform t = rebarInSys.GetBarPositionTransform(i);
                        string quality = "";
                        if (material != null) {
                            ElementId id_prop = material.StructuralAssetId;
                            Element prop = revitDoc.GetElement(id_prop);

                            if (prop != null) {
                                double strenth = prop.get_Parameter(BuiltInParameter.PHY_MATERIAL_PARAM_YIELD_STRESS).AsDouble();
                                strenth = Math.Round(UnitUtils.ConvertFromInternalUnits(strenth, revitDoc.GetUnits().GetFormatOptions(SpecTypeId.Stress).GetUnitTypeId()), 4);
                                quality = strenth.ToString();
                            }
                        }

                        bool bMountPart = false;
                        ItRodstock rodstock = CreateSingleUXMLBar(ElementTransform, cvlist, bendData.BendRadius, cal_diameter, quality, out bMountPart, t, bendData.HookAngle0, bendData.HookAngle1, bendData.HookLength0, bendData.HookLength1);
                        if (bMountPart) {
                            multipleSegmentsRebar.Add(GetOutlineGeometry.CreateItMountPart(mesh, ElementTransform));
                            return new List<ItRodstock>();
                        }
                        // For a single straight bar with a hook, the hook built by
                        // CreateSingleUXMLBar is replaced by one built from the bend data. That
                        // version uses HookBendRadius instead of BendRadius.
                        if (cvlist.Count == 1) {
                            if (bendData.HookAngle0 != 0 || bendData.HookAngle1 != 0) {
                                rodstock.TERMINAL_HOOK = GetTerminalHook(cvlist[0].Length, bendData);
                            }
                        }
                        unicamRodstocks.Add(rodstock);
                    }
                }
            }
            else if (mesh is Rebar) {
                Rebar rebar = mesh as Rebar;
                Element elemtype = revitDoc.GetElement(mesh.GetTypeId());
                Material material = null;
                ElementId idMaterial = elemtype.get_Parameter(BuiltInParameter.STRUCTURAL_MATERIAL_PARAM).AsElementId();
                if (idMaterial != null) {
                    material = revitDoc.GetElement(idMaterial) as Material;
                }

                // Bend data and diameter are the same for every position of a rebar set, so they
                // are read once.
                RebarBendData bendData = rebar.GetBendData();
                double cal_diameter = bendData.BarModelDiameter;
                int count = rebar.NumberOfBarPositions;
                for (int i = 0; i < count; i++) {
                    if (rebar.DoesBarExistAtPosition(i)) {
                        string quality = "";

                        // Curves are already placed at position i with hooks and bend radius
                        // suppressed, so no bar transform is passed below.
                        IList<Curve> curves = rebar.GetTransformedCenterlineCurves(true, true, true, MultiplanarOption.IncludeOnlyPlanarCurves, i);
                        if (material != null) {
                            ElementId id_prop = material.StructuralAssetId;
                            Element prop = revitDoc.GetElement(id_prop);

                            if (prop != null) {
                                double strenth = prop.get_Parameter(BuiltInParameter.PHY_MATERIAL_PARAM_YIELD_STRESS).AsDouble();
                                strenth = Math.Round(UnitUtils.ConvertFromInternalUnits(strenth, revitDoc.GetUnits().GetFormatOptions(SpecTypeId.Stress).GetUnitTypeId()), 4);
                                quality = strenth.ToString();
                            }
                        }

                        bool bMountPart = false;
                        // Rebar, like area reinforcement, ends with its hook rebuilt from the bend
                        // data when the bar is one straight piece.
                        ItRodstock rodstock = CreateSingleUXMLBar(ElementTransform, curves, bendData.BendRadius, cal_diameter, quality, out bMountPart, null, bendData.HookAngle0, bendData.HookAngle1, bendData.HookLength0, bendData.HookLength1);
                        if (bMountPart) {
                            multipleSegmentsRebar.Add(GetOutlineGeometry.CreateItMountPart(mesh, ElementTransform));
                            return new List<ItRodstock>();
                        }

                        if (curves.Count == 1) {
                            if (bendData.HookAngle0 != 0 || bendData.HookAngle1 != 0) {
                                rodstock.TERMINAL_HOOK = GetTerminalHook(curves[0].Length, bendData);
                            }
                        }
                        unicamRodstocks.Add(rodstock);
                    }
                }
            }

            return unicamRodstocks;
        }

        /// <summary>
        /// Create single Uxml bar
        /// </summary>
        /// <param name="transform">Transform</param>
        /// <param name="cvlist">Curve info</param>
        /// <param name="bendRadius">Bend radius</param>
        /// <param name="diameter">Diameter</param>
        /// <param name="quality">Quality</param>
        /// <param name="bMountPart">OUt mount part</param>
        /// <param name="barTransform">Bar transform</param>
        /// <returns></returns>
        public static ItRodstock CreateSingleUXMLBar(Transform transform, IList<Curve> cvlist, double bendRadius, double diameter, string quality, out bool bMountPart, Transform barTransform = null,
            double hookAngle0 = 0, double hookAngle1 = 0, double hookLength0 = 0, double hookLength1 = 0)
        {
            bMountPart = false;
            ItRodstock rodstock = new ItRodstock();
            rodstock.TYPE = "8";
            rodstock.PITCH = 0;
            rodstock.NUMBER = 1;
            // Diameter is rounded to whole millimetres, for example 0.039370 ft gives 12.
            rodstock.DIAMETER = (int)Math.Round(UnitUtils.ConvertFromInternalUnits(diameter, UnitTypeId.Millimeters));

            List<Curve> curves = new List<Curve>();
            foreach (Curve curve in cvlist) {
                // Rod stocks take only straight pieces. Any other curve makes the bar a mount part
                // and returns null.
                if (!(curve is Line)) {
                    bMountPart = true;
                    return null;
                }
                // When a bar transform is given, each curve is copied into position. cvlist itself
                // is left unchanged.
                if (barTransform == null) {
                    curves.Add(curve);
                }
                else {
                    curves.Add(curve.CreateTransformed(barTransform));
                }
            }

            // A terminal hook is only attached to a bar made of a single straight piece with a
            // non-zero hook angle. Hook lengths are also added to LENGTH below.
            if (cvlist.Count == 1) {
                if (hookAngle0 != 0 || hookAngle1 != 0) {
                    double straightLength = cvlist[0].Length;
                    rodstock.TERMINAL_HOOK = GetTerminalHook(straightLength, hookAngle0, hookAngle1, hookLength0, hookLength1, bendRadius);
                }
            }
            rodstock.QUALITY = quality;

            Curve cv0 = curves[0];
            XYZ baseCv0Dir = (cv0 as Line).Direction;
            // The bar must start with a piece that has no local Z component. If the first piece
            // climbs but the last does not, the order and direction of all pieces are reversed so
            // the bar starts flat. For example, a vertical leg followed by a horizontal leg
            // becomes horizontal then vertical. If both ends climb, the bar becomes a mount part.
            if (!Util.IsZero(transform.Inverse.OfVector(baseCv0Dir).Z)) {
                if (!Util.IsZero(transform.Inverse.OfVector((cvlist[cvlist.Count - 1] as Line).Direction).Z)) {
                    bMountPart = true;
                    return null;
                }

                curves.Reverse();
                List<Curve> curvesTemp = new List<Curve>();
                foreach (Curve cvTemp in curves) {
                    curvesTemp.Add(cvTemp.CreateReversed());
                }
                curves = curvesTemp;
            }

            cv0 = curves[0];
            baseCv0Dir = (curves[0] as Line).Direction;
            XYZ point = cv0.GetEndPoint(0);
            // The start point is written in millimetres in the element's local frame.
            XYZ pt = Util.ConvertPointToMM(transform.Inverse.OfPoint(point));

            rodstock.COORDS = new ItCoord(pt);
            // ANGLE is the counterclockwise plan angle from local X to the first piece, from 0 to
            // 360. For example, a first piece along local -Y gives 270.
            double angle = transform.BasisX.AngleOnPlaneTo(baseCv0Dir, transform.BasisZ);
            rodstock.ANGLE = (int)Math.Round(angle / Math.PI * 180);
            // This single-piece length adds both hook lengths. For a multi-piece bar it is
            // overwritten below by the sum of the pieces.
            rodstock.LENGTH = (int)Math.Round(UnitUtils.ConvertFromInternalUnits(cv0.Length + hookLength0 + hookLength1, UnitTypeId.Millimeters));

            // baseX is the first piece's direction projected onto the local XY plane. oldY is the
            // normal of the vertical plane that contains it.
            XYZ oldX = Transform.CreateRotation(transform.BasisZ, angle).OfPoint(transform.BasisX);
            XYZ newX = transform.Inverse.OfVector(oldX);
            XYZ baseX = new XYZ(newX.X, newX.Y, 0).Normalize();

            XYZ oldY = Transform.CreateRotation(transform.BasisZ, angle).OfPoint(transform.BasisY);

            if (curves.Count > 1) {
                ItBending bendInfo = new ItBending();
                double sum = 0;
                // Every piece's plan direction must be parallel to the first piece's, so all bends
                // stay in one vertical plane. A bar that turns sideways in plan becomes a mount
                // part.
                foreach (Curve cv in curves) {
                    Line line0 = cv as Line;
                    XYZ cv0Dir = transform.Inverse.OfVector(line0.Direction);
                    XYZ baseCv0X = new XYZ(cv0Dir.X, cv0Dir.Y, 0).Normalize();

                    XYZ nextDir;
                    // Each piece's angle is its bend toward the next piece. The last piece is
                    // compared with itself, which gives 0.
                    if (curves.IndexOf(cv) != curves.Count - 1) {
                        Line line1 = (curves[curves.IndexOf(cv) + 1] as Line);
                        nextDir = line1.Direction;
                    }
                    else {
                        nextDir = line0.Direction;
                    }

                    if (!Util.IsParallel(baseCv0X, baseX)) {
                        bMountPart = true;
                        return null;
                    }

                    ItSegment segment = new ItSegment();
                    segment.LENGTH = Math.Round(UnitUtils.ConvertFromInternalUnits(cv.Length, UnitTypeId.Millimeters));

                    // The bend is measured about oldY in whole degrees. Values above 180 are
                    // turned negative, for example 270 becomes -90.
                    double angleTemp2 = Math.Round(line0.Direction.AngleOnPlaneTo(nextDir, oldY) / Math.PI * 180);
                    segment.ANGLE = (angleTemp2 > 180) ? (angleTemp2 - 360) : angleTemp2;
                    bendInfo.SEGMENT.Add(segment);
                    // Total length is the sum of the straight pieces. Hook lengths are not
                    // included here.
                    sum += line0.Length;
                }
                rodstock.BENDING = bendInfo;
                rodstock.LENGTH = (int)Math.Round(UnitUtils.ConvertFromInternalUnits(sum, UnitTypeId.Millimeters));
            }
            return rodstock;
        }

        /// <summary>
        /// Create ittrodstock from raw geometry info
        /// </summary>
        /// <param name="transform">Element transform</param>
        /// <param name="curves">Raw geometry info</param>
        /// <param name="diameter">Diameter</param>
        /// <param name="qualityVal">Quality value</param>
        /// <param name="bMountpart">Is mount part</param>
        /// <returns>ItRodstock</returns>
        public static ItRodstock HandleUnitechnikFabricRaw(Transform transform, List<Curve> curves, double diameter, string qualityVal, out bool bMountpart)
        {
            bMountpart = false;
            CNCExport.UniCAMEntity700.ItRodstock rodstock = new CNCExport.UniCAMEntity700.ItRodstock();
            // Raw fabric wires must be a single curve. A multi-curve wire is flagged as a mount
            // part and returns null.
            if (curves.Count > 1) {
                bMountpart = true;
                return null;
            }
            Curve curve = curves.First();

            rodstock.TYPE = "8";
            rodstock.NUMBER = 1;

            diameter = UnitUtils.ConvertFromInternalUnits(diameter, UnitTypeId.Millimeters);
            rodstock.DIAMETER = (int)(Math.Round(diameter));

            // Only lines get coordinates, angle, length and quality. Any other single curve keeps
            // only type, count and diameter.
            if (curve is Line) {
                Line curveProcess = curve as Line;
                XYZ ptTemp = curveProcess.GetEndPoint(0);
                XYZ processPoint = transform.Inverse.OfPoint(ptTemp);
                ptTemp = curveProcess.GetEndPoint(1);
                XYZ ptOut = transform.Inverse.OfPoint(ptTemp) - processPoint;

                // A wire whose direction has a Z component in model coordinates is flagged as a
                // mount part.
                if (!Util.IsZero(curveProcess.Direction.Z)) {
                    bMountpart = true;
                    return null;
                }
                // AngleTo gives an unsigned angle from 0 to π, so its sign comes from the wire's
                // local Y component. For example, a local direction of (0,-1,0) gives -90.
                double angle = transform.BasisX.AngleTo(curveProcess.Direction);
                {
                    if (transform.Inverse.OfVector(curveProcess.Direction).Y < 0) {
                        rodstock.ANGLE = -(int)(Math.Round(angle / Math.PI * 180));
                    }
                    else {
                        rodstock.ANGLE = (int)(Math.Round(angle / Math.PI * 180));
                    }
                }

                // The start point is written in millimetres relative to the corner-based
                // transform.
                XYZ ptMin = Util.ConvertPointToMM(processPoint);
                rodstock.COORDS = new CNCExport.UniCAMEntity700.ItCoord(ptMin);
                rodstock.LENGTH = (int)(Math.Round(UnitUtils.ConvertFromInternalUnits((curve as Line).Length, UnitTypeId.Millimeters)));
                rodstock.QUALITY = qualityVal;
            }

            return rodstock;
        }

        /// <summary>
        /// Create ittrodstock from revit elements
        /// </summary>
        /// <param name="revitDoc">Revit document</param>
        /// <param name="wireType">Wire type</param>
        /// <param name="ElementTransform">Element transform</param>
        /// <param name="cv">Curve info</param>
        /// <param name="type">Type</param>
        /// <param name="material">Material</param>
        /// <returns>ItRodstock</returns>
        public static ItRodstock HandleUnitechnikFabric(Document revitDoc, FabricWireType wireType, Transform ElementTransform, Curve cv, FabricSheetType type, Material material)
        {
            CNCExport.UniCAMEntity700.ItRodstock rodstock = new CNCExport.UniCAMEntity700.ItRodstock();

            rodstock.TYPE = "8";
            rodstock.NUMBER = 1;

            // Without a wire type, DIAMETER keeps its default value.
            if (wireType != null) {
                double diameter = wireType.WireDiameter;
                diameter = UnitUtils.ConvertFromInternalUnits(diameter, UnitTypeId.Millimeters);
                rodstock.DIAMETER = (int)(Math.Round(diameter));
            }

            if (cv is Line) {
                Line line = cv as Line;
                XYZ projectPoint = line.GetEndPoint(0);
                XYZ processPoint = ElementTransform.Inverse.OfPoint(projectPoint);
                projectPoint = line.GetEndPoint(1);
                XYZ processPoint2 = ElementTransform.Inverse.OfPoint(projectPoint);

                XYZ d = processPoint2 - processPoint;
                // The plan angle uses the same unsigned-angle-plus-sign rule as
                // HandleUnitechnikFabricRaw.
                double angle = ElementTransform.BasisX.AngleTo(line.Direction);
                {
                    if (ElementTransform.Inverse.OfVector(line.Direction).Y < 0) {
                        rodstock.ANGLE = -(int)(Math.Round(angle / Math.PI * 180));
                    }
                    else {
                        rodstock.ANGLE = (int)(Math.Round(angle / Math.PI * 180));
                    }
                }

                XYZ ptMin = Util.ConvertPointToMM(processPoint);
                rodstock.COORDS = new CNCExport.UniCAMEntity700.ItCoord(ptMin);
                rodstock.LENGTH = (int)(Math.Round(UnitUtils.ConvertFromInternalUnits((cv as Line).Length, UnitTypeId.Millimeters)));

                // Quality is the yield stress in the document's stress unit. It is an empty string
                // with no material, and it stays unset when the material has no structural asset.
                if (material != null) {
                    ElementId id_prop = material.StructuralAssetId;
                    Element prop = revitDoc.GetElement(id_prop);

                    if (prop != null) {
                        double strenth = prop.get_Parameter(BuiltInParameter.PHY_MATERIAL_PARAM_YIELD_STRESS).AsDouble();
                        //Unit
                        strenth = UnitUtils.ConvertFromInternalUnits(strenth, revitDoc.GetUnits().GetFormatOptions(SpecTypeId.Stress).GetUnitTypeId());
                        rodstock.QUALITY = strenth.ToString();
                    }
                }
                else {
                    rodstock.QUALITY = "";
                }
            }
            return rodstock;
        }

        /// <summary>
        /// Create terminal hook info
        /// </summary>
        /// <param name="straightLength">straight Length</param>
        /// <param name="bendInfo">Bend info</param>
        /// <returns>ItTerminalHook, end hook object</returns>
        public static ItTerminalHook GetTerminalHook(double straightLength, RebarBendData bendInfo)
        {
            // This overload uses the hook bend radius from the bend data, not the general bend
            // radius.
            return GetTerminalHook(straightLength, bendInfo.HookAngle0, bendInfo.HookAngle1, bendInfo.HookLength0, bendInfo.HookLength1, bendInfo.HookBendRadius);
        }

        /// <summary>
        /// Create terminal hook info
        /// </summary>
        /// <param name="straightLength">straight Length</param>
        /// <param name="hookAngle0">Hook angle 0 </param>
        /// <param name="hookAngle1">Hook angle 1</param>
        /// <param name="hookLength0">Hook length 0</param>
        /// <param name="hookLength1">Hook length 1</param>
        /// <param name="bendRadius">Bend radius</param>
        /// <returns>ItTerminalHook</returns>
        public static ItTerminalHook GetTerminalHook(double straightLength, double hookAngle0, double hookAngle1, double hookLength0, double hookLength1, double bendRadius)
        {
            ItTerminalHook terminalHook = new ItTerminalHook();
            CNCExport.UniCAMEntity700.ItHook hook0 = new CNCExport.UniCAMEntity700.ItHook();
            CNCExport.UniCAMEntity700.ItHook hook1 = new CNCExport.UniCAMEntity700.ItHook();

            // A hook's fields are only filled when its angle is non-zero. Otherwise the hook stays
            // a default object.
            if (hookAngle0 != 0) {
                hook0.HEIGHT = (int)Math.Round(UnitUtils.ConvertFromInternalUnits(bendRadius, UnitTypeId.Millimeters));
                hook0.ANGLE = (int)Math.Round(hookAngle0);
                // The hook angle is treated as degrees, and LENGTH_2 is the bend's arc length
                // 2πr·(angle/360). For example, r = 0.1 ft and 90° give 0.1571 ft, which is 48 mm.
                double t = hookAngle0 / 360;
                double c = Math.PI * 2 * bendRadius * t;
                hook0.LENGTH_2 = (int)Math.Round(UnitUtils.ConvertFromInternalUnits(c, UnitTypeId.Millimeters));
                double Length_1 = UnitUtils.ConvertFromInternalUnits(hookLength0, UnitTypeId.Millimeters);

                // Hook length and straight length are stored as absolute, rounded millimetres.
                hook0.LENGTH_1 = (int)Math.Abs(Math.Round(Length_1));
                double Length_0 = UnitUtils.ConvertFromInternalUnits(straightLength, UnitTypeId.Millimeters);
                hook0.LENGTH_3 = (int)Math.Abs(Math.Round(Length_0));
            }

            if (hookAngle1 != 0) {
                hook1.HEIGHT = (int)Math.Round(UnitUtils.ConvertFromInternalUnits(bendRadius, UnitTypeId.Millimeters));
                hook1.ANGLE = (int)Math.Round(hookAngle1);
                double t = hookAngle1 / 360;
                double c = Math.PI * 2 * bendRadius * t;
                hook1.LENGTH_2 = (int)Math.Round(UnitUtils.ConvertFromInternalUnits(c, UnitTypeId.Millimeters));
                double Length_1 = UnitUtils.ConvertFromInternalUnits(hookLength1, UnitTypeId.Millimeters);

                hook1.LENGTH_1 = (int)Math.Abs(Math.Round(Length_1));
                // The straight length is written once: on the start hook when it has one,
                // otherwise on the end hook. With both hooks present, the end hook's LENGTH_3 is
                // 0.
                if (hook0.LENGTH_3 == 0) {
                    double Length_3 = UnitUtils.ConvertFromInternalUnits(straightLength, UnitTypeId.Millimeters);
                    hook1.LENGTH_3 = (int)Math.Abs(Math.Round(Length_3));
                }
                else {
                    hook1.LENGTH_3 = 0;
                }
            }
            terminalHook.START = hook0;
            terminalHook.END = hook1;
            // The terminal hook's own angle is fixed at 0.
            terminalHook.ANGLE = 0;
            return terminalHook;
        }
    }
}
