/*
 * Turns a Revit element of an assembly into CNC export data: lot outlines with layer, volume and
 * weight, rectangular mount-part outlines, and It contour, cutout and layer records. Inside a
 * transaction that is always rolled back, the element is split into temporary parts. Each part's
 * solid yields the edge loops of its planar faces parallel to the assembly's Z axis, and
 * CreateSVBounds stitches these into vertices, lines and arcs. The loops are moved into the local
 * frame and grouped by Z, and a solid counts only when exactly two levels remain. Layers come from
 * the wall or floor compound structure, mount parts from bounding boxes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalranix.ZALRERIO;
using RalraNia;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using CNCExport.Utils.AssemblyUtils;
using CNCExport.Utils.ElementUtils;
using CNCExport.Entity;
using CNCExport.UniCAMEntity700;
using CNCExport.UniCAMEntity700.Countour;
using CNCExport.UniCAMEntity700.Information;
using MessageBox = System.Windows.Forms.MessageBox;
using ElementType = Autodesk.Revit.DB.ElementType;


//support for creating outlines 
namespace CNCExport.Utils.GeometryUtils
{
    /// <summary>
    /// Holds only static members; the two localised strings below are the only shared state, and
    /// every method works on the document reached through its element, assembly or element list.
    /// </summary>
    public class GetOutlineGeometry
    {
        /// <summary>
        /// Text shown after the assembly name when an insulation layer of the compound structure
        /// has no material, in the ItLayer overload of getLayerInfo.
        /// </summary>
        static readonly String _noMaterialAssembly = Localisation.Localise("noMaterialAssembly");
        /// <summary>
        /// Caption of that same message box.
        /// </summary>
        static readonly String _DialogTitle = Localisation.Localise("DialogTitle");

        /// <summary>
        /// Returns one "lot" outline per non-insulation solid of the element and appends one
        /// "mountpart" outline per insulation solid to the caller's insulatedMountingPart list,
        /// which is only added to and never cleared. slabWeight sums volume times unit weight over
        /// the lot solids only. On any exception a message box shows it and the outlines gathered
        /// so far are returned, so the return value alone does not show that an error happened.
        /// </summary>
        public static List<CNCOutline> GetLotOutlineGeometry(Element element, AssemblyInstance assembly, List<CNCOutline> insulatedMountingPart, out double slabWeight)
        {
            // Assigned first because every exit, including the early empty return and the catch
            // block, leaves through this out parameter.
            slabWeight = 0.0;
            var doc = assembly.Document;
            var cncOutlines = new List<CNCOutline>();
            var partList = new List<Element>();
            // Declared outside the try so the catch block can still reach it and roll it back.
            Transaction transet = null;


            try
            {
                // CreateParts changes the model and needs an open transaction; the transaction is
                // rolled back on every path, so the parts created here are discarded once their
                // geometry has been read.
                transet = new Transaction(doc, "GetParts");
                transet.Start();
                //Create parts
                var elementIdSet = new List<ElementId> { element.Id };
                // An element that cannot be split is used directly as the only entry, which sends
                // createCNCSolidList into its single-part branch without any layer matching.
                if (!PartUtils.AreElementsValidForCreateParts(doc, elementIdSet))
                    partList.Add(element);
                else
                {
                    PartUtils.CreateParts(doc, elementIdSet);
                    // Regenerate makes the new parts' geometry available before their solids are
                    // read further down.
                    doc.Regenerate();
                    // This is the element's own id; its associated parts are looked up through it.
                    var partIdOfElementBeingChecked = elementIdSet.First();
                    // If part creation leaves no parts, the method rolls back and returns an
                    // empty list.
                    if (!PartUtils.HasAssociatedParts(doc, partIdOfElementBeingChecked)) 
                    {
                        transet.RollBack();
                        return cncOutlines;
                    }
                    // Each associated part is collected here; its solid and materials are read
                    // later in createCNCSolidList.
                    foreach (var partId in PartUtils.GetAssociatedParts(doc,
                        partIdOfElementBeingChecked, false, false))
                    {
                        var newElement = doc.GetElement(partId);
                        partList.Add(newElement);
                    }
                }
                var CNCSolidList = new List<CNCSolid>();
                var insulatedMountingPartSolids = new List<CNCSolid>();
                // createCNCSolidList fills insulatedMountingPartSolids as a second output and
                // returns the remaining solids, so both lists are complete before the two loops
                // below run.
                CNCSolidList = createCNCSolidList(partList, assembly, element, insulatedMountingPartSolids);
                // Insulation solids are exported as mount parts rather than lots and add nothing
                // to slabWeight.
                foreach (CNCSolid solid in insulatedMountingPartSolids)
                {
                    var shapes = new List<CNCShape>();
                    // vertextList holds one vertex list per loop of the solid's first Z group; the
                    // helper hands them back in millimetres as polygons.
                    var polygons = Util.convertCNCSVertexInMM(solid.vertextList);
                    // A single loop is the outer boundary, created with the hole flag false. With
                    // several loops the one of largest area, measured in metres, is the outer
                    // boundary and all others become holes: for areas 6 m² and 0.25 m² the 6 m²
                    // loop is the outline and the 0.25 m² loop a cutout. If no area is above zero,
                    // outerLoop stays the new empty list and every loop is flagged as a hole.
                    if (polygons.Count == 1)
                    {
                        var outerLoop = polygons.FirstOrDefault();
                        shapes.Add(new CNCShape(false, outerLoop));
                    }
                    else
                    {
                        double maxArea = 0;
                        var outerLoop = new List<CNCSVertex>();
                        foreach (var polygon in polygons)
                        {
                            var area = Util.getPolygonArea(Util.convertCNCSVertexInMeterfromMM(polygon));
                            if (area > maxArea)
                            {
                                outerLoop = polygon;
                                maxArea = area;
                            }
                        }
                        foreach (var polygon in polygons)
                        {
                            // List Equals compares references, so exactly the chosen polygon
                            // instance gets the outer flag, even if another loop has identical
                            // vertices.
                            if (polygon.Equals(outerLoop))
                                shapes.Add(new CNCShape(false, polygon));
                            else
                                shapes.Add(new CNCShape(true, polygon));
                        }
                    }
                    // CreateSolid keeps startingHeight in internal units, so it is turned into
                    // millimetres here, while height is already in millimetres.
                    var startingHeight = UnitUtils.ConvertFromInternalUnits(solid.startingHeight, UnitTypeId.Millimeters);
                    var cp = new CNCOutline(assembly.Name, "mountpart", startingHeight, shapes, solid.height)
                    {
                        Layer = solid.layer,
                        MountPartType = CNCOutline.MountPartTypes.Insulation.ToString()
                    };
                    // Added to the caller's list, not to the returned lots.
                    insulatedMountingPart.Add(cp);
                }

                foreach (var solid in CNCSolidList)
                {
                    // volume is in cubic metres (see CreateSolid), so a 2.4 m³ solid with unit
                    // weight 25 adds 60 to slabWeight, in whatever unit unitWeight times cubic
                    // metres yields.
                    slabWeight += solid.volume * solid.unitWeight;

                    // Same outer-loop and hole selection as for the insulation solids above.
                    var shapes = new List<CNCShape>();
                    var polygons = Util.convertCNCSVertexInMM(solid.vertextList);
                    if (polygons.Count == 1)
                    {
                        var outerLoop = polygons.FirstOrDefault();
                        shapes.Add(new CNCShape(false, outerLoop));
                    }
                    else
                    {
                        double maxArea = 0;
                        var outerLoop = new List<CNCSVertex>();
                        foreach (var polygon in polygons)
                        {
                            var area = Util.getPolygonArea(Util.convertCNCSVertexInMeterfromMM(polygon));
                            if (area > maxArea)
                            {
                                outerLoop = polygon;
                                maxArea = area;
                            }
                        }
                        foreach (var polygon in polygons)
                        {
                            if (polygon.Equals(outerLoop))
                                shapes.Add(new CNCShape(false, polygon));
                            else
                                shapes.Add(new CNCShape(true, polygon));
                        }
                    }
                    var startingHeight = UnitUtils.ConvertFromInternalUnits(solid.startingHeight, UnitTypeId.Millimeters);
                    // A start height that Util.IsEqual matches to zero is written as exactly 0, so
                    // tiny floating residue from the unit conversion does not reach the outline.
                    if (Util.IsEqual(startingHeight, 0))
                    {
                        startingHeight = 0;
                    }
                    // The lot outline carries volume, unit weight and the layer name in addition
                    // to shapes and heights.
                    cncOutlines.Add(new CNCOutline(assembly.Name, "lot", startingHeight, solid.height, solid.volume, solid.unitWeight,
                        solid.layer, shapes));
                    // Applied only when the element has a ConcretingMode parameter with a string
                    // value; the text is cut to its first two characters, so "ABCD" becomes "AB"
                    // and "A" stays "A". It is set on the outline just added.
                    if (element.LookupParameter("ConcretingMode") != null && element.LookupParameter("ConcretingMode").AsString() !=null) {
                        var concretingMode = element.LookupParameter("ConcretingMode").AsString();
                        cncOutlines.Last().ConcretingMode = concretingMode.Length > 2 ? concretingMode.Substring(0, 2) : concretingMode;
                    }
                    // ConcreteQuality repeats the layer name that getSolidLayer returned for this
                    // solid.
                    cncOutlines.Last().ConcreteQuality = solid.layer;
                }
                // Rolling back discards the temporary parts; the outlines were filled from values
                // read before this point.
                transet.RollBack();
                return cncOutlines;
            }
            catch (Exception e)
            {
                // Rolls back only a transaction that exists and is still started; if the
                // constructor or Start threw, there is nothing to undo.
                if (transet != null && transet.GetStatus() == TransactionStatus.Started)
                    transet.RollBack();
                // The full exception text is shown, and the method still returns the outlines
                // gathered so far.
                MessageBox.Show(e.ToString());
                return cncOutlines;
            }
        }



        /// <summary>
        /// create mounting info for PXML
        /// </summary>
        /// <param name="coupler">CouplerGeometry of coupler</param>
        /// <returns>CNCOutline of coupler</returns>
        public static CNCOutline CreatePXMLCouplerMountPart(CouplerGeometry coupler)
        {
            // Corners run Min, (Max.X, Min.Y), Max, (Min.X, Max.Y), which walks the outline of the
            // coupler box in plan.
            var list = new List<CNCSVertex>() {new CNCSVertex(
            coupler.couplerBBox.Min) ,new CNCSVertex(new XYZ(coupler.couplerBBox.Max.X, coupler.couplerBBox.Min.Y, coupler.couplerBBox.Min.Z)),
                new CNCSVertex(coupler.couplerBBox.Max),new CNCSVertex(new XYZ(coupler.couplerBBox.Min.X, coupler.couplerBBox.Max.Y, coupler.couplerBBox.Min.Z))};
            // Thickness is the box's Z extent; Math.Abs in the return keeps it positive even if
            // Min and Max hold swapped values.
            var thickness = coupler.couplerBBox.Max.Z - coupler.couplerBBox.Min.Z;
            var shapelist = new List<CNCShape>() { new CNCShape(list) };

            // Named "coupler" and starting at coupler.minZ rather than at the box's Min.Z.
            return new CNCOutline("coupler", "mountpart", coupler.minZ, shapelist, Math.Abs(thickness));
        }
        /// <summary>
        /// Builds a "mountpart" outline from the element's bounding box in the assembly frame, in
        /// millimetres. A box supplied by the caller is used as given; otherwise one is derived
        /// from the transform. Rebar couplers leave early through the coupler geometry and ignore
        /// the box. The outline is named "Family : Type" after the element's type, or after the
        /// type of the first host that is not a Part when the element is a Part.
        /// </summary>
        public static CNCOutline CreateCNCMountPart(Element elem, Transform transform, BoundingBoxXYZ bb = null)
        {
            var doc = elem.Document;

            CNCOutline cp;

            var vertices = new List<CNCSVertex>();
            var solids = elem.GetInstanceSolids();
            if (bb == null)
            {
                // Only computed when the caller passes no box; for non-coupler elements the
                // transform is used nowhere else.
                bb = Util.getTransformedBoundingBox(transform, elem);
            }

            if (elem is RebarCoupler)
            {
                // Couplers use the coupler box and start height from GetSteelGeometry instead of
                // the bounding box computed above.
                return CreatePXMLCouplerMountPart(GetSteelGeometry.CreateCouplerGeom(elem, transform));
            }

            var bbMax = bb.Max;
            var bbMin = bb.Min;
            var topPoint = Util.ConvertPointToMM(bbMax);
            var bottomPoint = Util.ConvertPointToMM(bbMin);

            // Extents are rounded to whole millimetres, e.g. 1199.6 becomes 1200, so the rectangle
            // corners are the bottom point plus whole-millimetre offsets.
            int yDis = (int)Math.Round(topPoint.Y - bottomPoint.Y);
            int xDis = (int)Math.Round(topPoint.X - bottomPoint.X);
            int zDis = (int)Math.Round(topPoint.Z - bottomPoint.Z);

            //BB that covers the whole mounting part

            var fromLeftBotToRightBot = bottomPoint;
            // Corners go from the bottom point up in Y, across in X and back down, all at the
            // bottom Z; with positive extents this is bottom-left, top-left, top-right,
            // bottom-right.
            var fromLeftBotToLeftTop = new XYZ(bottomPoint.X, bottomPoint.Y + yDis, bottomPoint.Z);
            var fromRightTopToLeftTop = new XYZ(bottomPoint.X + xDis, bottomPoint.Y + yDis, bottomPoint.Z);
            var fromRightTopToRightBot = new XYZ(bottomPoint.X + xDis, bottomPoint.Y, bottomPoint.Z);

            vertices.Add(new CNCSVertex(fromLeftBotToRightBot));
            vertices.Add(new CNCSVertex(fromLeftBotToLeftTop));
            vertices.Add(new CNCSVertex(fromRightTopToLeftTop));
            vertices.Add(new CNCSVertex(fromRightTopToRightBot));

            var shapes = new List<CNCShape> { new CNCShape(vertices) };

            //a part takes the type of its host element
            var typeElement = elem;
            // A Part takes its type from its source: the loop follows the host id of the first
            // source element until it reaches an element that is not a Part, so a part of a part
            // still resolves to the underlying wall or floor.
            if (typeElement is Part)
            {
                do
                {
                    var hostId = (typeElement as Part).GetSourceElementIds().First().HostElementId;
                    typeElement = doc.GetElement(hostId);
                } while (typeElement is Part);
            }
            var type = typeElement.GetTypeId();
            // Cast to ElementType for the FamilyName and Name that make up the outline name.
            var elementType = doc.GetElement(type) as ElementType;

            // startingHeight is the lower of the two Z values and thickness the absolute rounded Z
            // extent, so a box with swapped corners still yields the bottom as start and a
            // positive thickness.
            cp = new CNCOutline($"{elementType.FamilyName} : {elementType.Name}",
                sType: "mountpart",
                startingHeight: topPoint.Z > bottomPoint.Z ? bottomPoint.Z : topPoint.Z,
                shapes,
                thickness: Math.Abs(zDis));
            // MountPartType is written as a two-digit integer, 7 becoming "07"; a parameter that
            // is absent or whose AsValueString is null gives "00".
            var param = elem.LookupParameter("MountPartType");
            if (param != null && param.AsValueString() != null)
                cp.MountPartType = param.AsInteger().ToString("00");
            else
            {
                cp.MountPartType = "00";
            }
            return cp;
        }
        /// <summary>
        /// Returns one outline per assembly mount part followed by one per element in
        /// mountPartRebar, all built by CreateCNCMountPart with the same transform.
        /// </summary>
        public static List<CNCOutline> FeedInMountPartOutLineList(AssemblyInstance Assembly, Element element,List<Element> mountPartRebar)
        {
            var doc = Assembly.Document;
            //get mounting part
            var elementList = Assembly.GetAssemblyMountPart();

            //if there are any hooks or anchors
            if (mountPartRebar.Count > 0)
            {
                // Rebar elements are appended after the assembly's mount parts, which fixes the
                // order of the returned outlines.
                elementList.AddRange(mountPartRebar);
            }
            // The transform only matters where CreateCNCMountPart derives each element's bounding
            // box or coupler geometry.
            var transform = Assembly.GetAssemblyTransform(element);
            var mountPart = new List<CNCOutline>();
            foreach (var elem in elementList)
            {
                var temp = CreateCNCMountPart(elem, transform);
                mountPart.Add(temp);
            }

            return mountPart;
        }

        //finding outline of rebar only mounting parts like hooks
        public static List<CNCOutline> FeedInRebarOnlyMountPartOutLineList(List<Element> mountPartRebar,Transform transform)
        {
            // Here each rebar's world bounding box is taken directly, its corners ordered per
            // axis, then moved into the local frame with the inverse transform and converted to
            // millimetres; the element's own type names the outline, with no host lookup for Parts
            // and no coupler branch.
            var vertices= new List<CNCSVertex>();
            var cpList = new List<CNCOutline>();

            Document doc = null;
            // The document comes from the first element; an empty list skips the loop and returns
            // an empty list, so doc is never needed in that case.
            if (mountPartRebar.Count > 0)
            {
                doc = mountPartRebar.First().Document;
            }
            foreach (var element in mountPartRebar)
            {

                // A null view gives the model bounding box, in world coordinates.
                var bb = element.get_BoundingBox(null);

                var point = new XYZ((bb.Max.X + bb.Min.X) / 2, (bb.Max.Y + bb.Min.Y) / 2, (bb.Max.Z + bb.Min.Z) / 2);

                Util.ConvertPointToMM(transform.Inverse.OfPoint(point));
                vertices = new List<CNCSVertex>();
                // Taking the larger and smaller value on each axis makes topPoint the maximum
                // corner and bottomPoint the minimum corner, whatever order Max and Min hold.
                var xPoint = bb.Max.X > bb.Min.X ? bb.Max.X : bb.Min.X;
                var xPoint2 = bb.Max.X < bb.Min.X ? bb.Max.X : bb.Min.X;

                var yPoint = bb.Max.Y > bb.Min.Y ? bb.Max.Y : bb.Min.Y;
                var yPoint2 = bb.Max.Y < bb.Min.Y ? bb.Max.Y : bb.Min.Y;

                var zPoint = bb.Max.Z > bb.Min.Z ? bb.Max.Z : bb.Min.Z;
                var zPoint2 = bb.Max.Z < bb.Min.Z ? bb.Max.Z : bb.Min.Z;

                var topPoint = new XYZ(xPoint, yPoint, zPoint);
                Util.ConvertPointToMM(topPoint);
                // Only these transformed millimetre points feed the rectangle; after the inverse
                // transform the top point need not be larger on every axis, which is why the start
                // height below takes the lower Z and the thickness is made absolute.
                var topPointTransformed = Util.ConvertPointToMM(transform.Inverse.OfPoint(topPoint));
                var bottomPoint = new XYZ(xPoint2, yPoint2, zPoint2);
                Util.ConvertPointToMM(bottomPoint);
                var bottomPointTransformed = Util.ConvertPointToMM(transform.Inverse.OfPoint(bottomPoint));
                // Rounded to whole millimetres as in CreateCNCMountPart.
                var yDis = (int)Math.Round(topPointTransformed.Y - bottomPointTransformed.Y);
                var xDis = (int)Math.Round(topPointTransformed.X - bottomPointTransformed.X);
                var zDis = (int)Math.Round(topPointTransformed.Z - bottomPointTransformed.Z);

                //BB that covers the whole mounting part


                var fromLeftBotToRightBot = bottomPointTransformed;
                // Same corner order as in CreateCNCMountPart: bottom, then +Y, then +X+Y, then +X,
                // all at the bottom Z.
                var fromLeftBotToLeftTop = new XYZ(bottomPointTransformed.X, bottomPointTransformed.Y + yDis, bottomPointTransformed.Z);
                var fromRightTopToLeftTop = new XYZ(bottomPointTransformed.X + xDis, bottomPointTransformed.Y + yDis, bottomPointTransformed.Z);
                var fromRightTopToRightBot = new XYZ(bottomPointTransformed.X + xDis, bottomPointTransformed.Y, bottomPointTransformed.Z);


                vertices.Add(new CNCSVertex(fromLeftBotToRightBot));
                vertices.Add(new CNCSVertex( fromLeftBotToLeftTop));
                vertices.Add(new CNCSVertex(fromRightTopToLeftTop));
                vertices.Add(new CNCSVertex( fromRightTopToRightBot));

                var shapes = new List<CNCShape> { new CNCShape(vertices) };
                //cnc mounting part instance
                var type = element.GetTypeId();
                var elementType = doc.GetElement(type) as ElementType;

                var cp = new CNCOutline($"{elementType.FamilyName} : {elementType.Name}",
                    sType: "mountpart",
                    startingHeight: topPointTransformed.Z > bottomPointTransformed.Z ? bottomPointTransformed.Z : topPointTransformed.Z,
                    shapes,
                    thickness: Math.Abs(zDis));
                // Same two-digit MountPartType rule, with "00" as default.
                var param = element.LookupParameter("MountPartType");
                if (param != null && param.AsValueString() != null)
                    cp.MountPartType = param.AsInteger().ToString("00");
                else
                {
                    cp.MountPartType = "00";
                }

                cpList.Add(cp);
            }

            return cpList;
        }

        /// <summary>
        /// create CNCSolid(A special structure that stores the Revit solid and other parameters of interest)
        /// </summary>
        /// <param name="LayerDictionary">Solids with their material name, unit weight and layer flag</param>
        /// <param name="transform">Transform of the rectangle placement</param>
        /// <param name="insulatedMountingPartSolids">receives the insulation solids</param>
        /// <returns>the solids that are not insulation</returns>
        public static List<CNCSolid> createCNCSolidListRaw(Dictionary<Solid, Tuple<string, double, bool>> LayerDictionary, Transform transform, List<CNCSolid> insulatedMountingPartSolids)
        {
            var CNCSolidList = new List<CNCSolid>();
            // A solid becomes a CNCSolid only when its horizontal loops fall on exactly two Z
            // levels; other solids are skipped without notice. With a single entry in the
            // dictionary the solid always goes to the returned list, even if its layer is
            // insulation; with several, layer.function decides between the two lists.
            foreach (var solid in LayerDictionary.Keys)
            {
                var solidVertextList = new List<List<CNCSVertex>>();
                // Vertices come back in world coordinates and are moved into the frame of the
                // transform before grouping by Z.
                GetSolidVertexListFromFaces(solid.Faces, solidVertextList, transform);
                var sortedLocalCoordinatePolygonList = sortLocalCoordinatePolygonList(convertToLocalCoordinate(solidVertextList, transform));
                if (sortedLocalCoordinatePolygonList.Count == 2)
                {
                    // The loops of the group that enumerates first become the outline; a group
                    // holds every loop at that level, holes included.
                    var lotVertex = sortedLocalCoordinatePolygonList.FirstOrDefault().Value;

                    // Sorting the two Z keys gives bottom and top: keys 0.5 and 0.0 give
                    // ZCoordinate 0.0 and diff 0.5, both in internal units, so 0.5 ft becomes
                    // 152.4 mm in CreateSolid.
                    var tempArray = sortedLocalCoordinatePolygonList.Keys.ToList();
                    tempArray.Sort();
                    var tempAA = tempArray.ToArray();
                    var ZCoordinate = tempAA[0];
                    var diff = Math.Abs(tempAA[1] - ZCoordinate);

                    // Built from the dictionary's name and flag; only its name and function are
                    // read below.
                    var layer = new CNCLayer(LayerDictionary[solid].Item1, diff, LayerDictionary[solid].Item3, false, 0, 0);
                    // Item2 of the tuple is stored as the solid's unit weight.
                    var unitWeight = LayerDictionary[solid].Item2;
                    if (LayerDictionary.Count == 1)
                    {
                        var cncsolid = CreateSolid(solid, lotVertex, diff, ZCoordinate, unitWeight, layer.name);
                        CNCSolidList.Add(cncsolid);
                    }
                    else
                    {
                        var StartingZ = ZCoordinate;
                        if (layer.function == MaterialFunctionAssignment.Insulation)
                        {
                            var cncsolid = CreateSolid(solid, lotVertex, diff, StartingZ, unitWeight, layer.name);
                            insulatedMountingPartSolids.Add(cncsolid);
                        }
                        else
                        {
                            var cncsolid = CreateSolid(solid, lotVertex, diff, StartingZ, unitWeight, layer.name);
                            CNCSolidList.Add(cncsolid);
                        }


                    }
                }
            }
            return CNCSolidList;
        }

        /// <summary>
        /// create CNCSolid list from element (split slabs like we do in cnc outline)
        /// </summary>
        private static List<CNCSolid> createCNCSolidList(List<Element> partList, AssemblyInstance assembly, Element element, List<CNCSolid> insulatedMountingPartSolids)
        {
            // Each part is matched to a layer of the element's structure by material name and
            // thickness rounded to whole millimetres; the first matching layer decides whether the
            // part is insulation. Parts without a material, without exactly two Z levels, or with
            // no matching layer are dropped. A single part skips matching and always lands in the
            // returned list.
            var doc = assembly.Document;
            var transform = assembly.GetAssemblyTransform(element);
            var layerList = new List<CNCLayer>();
            // Fills layerList in structure order; the returned total thickness is not needed here.
            // If getLayerInfo stops at a layer without material, only earlier layers are listed
            // and parts of later layers find no match.
            getLayerInfo(layerList, element, assembly, transform);

            var CNCSolidList = new List<CNCSolid>();
            foreach (var part in partList)
            {
                // Only the first material of a part takes part in matching.
                var matIds = part.GetMaterialIds(false);
                var Mat = doc.GetElement(matIds?.FirstOrDefault()) as Material;
                if (Mat == null) continue;
                // Only the first instance solid of each part is read.
                var solid = part.GetInstanceSolids().First();
                var solidVertextList = new List<List<CNCSVertex>>();
                GetSolidVertexListFromFaces(solid.Faces, solidVertextList, transform);
                var sortedLocalCoordinatePolygonList = sortLocalCoordinatePolygonList(convertToLocalCoordinate(solidVertextList, transform));
                if (sortedLocalCoordinatePolygonList.Count == 2)
                {
                    //max Lot result 
                    var lotVertex = sortedLocalCoordinatePolygonList.FirstOrDefault().Value;
                    var tempArray = sortedLocalCoordinatePolygonList.Keys.ToList();
                    tempArray.Sort();
                    var tempAA = tempArray.ToArray();
                    var ZCoordinate = tempAA[0];
                    var diff = Math.Abs(tempAA[1] - ZCoordinate);

                    // Unit weight and layer name come from the solid itself, not from the matched
                    // layer.
                    var unitWeight = GetSlabGeometry.getSolidWeightPerUnit(assembly.Document, solid);
                    var layer = GetSlabGeometry.getSolidLayer(assembly.Document, solid);
                    if (partList.Count == 1)
                    {
                        var cncsolid = CreateSolid(solid, lotVertex, diff, ZCoordinate, unitWeight, layer);
                        CNCSolidList.Add(cncsolid);
                    }
                    else
                    {
                        foreach (var temp in layerList)
                        {
                            // Both thicknesses are rounded to whole millimetres before comparing:
                            // a layer of 0.16404 ft (49.999 mm) and a part of 0.16398 ft (49.981
                            // mm) both round to 50 and match.
                            var tempInt = Math.Round(UnitUtils.ConvertFromInternalUnits(temp.thickness, UnitTypeId.Millimeters));
                            var tempInt2 = Math.Round(UnitUtils.ConvertFromInternalUnits(diff, UnitTypeId.Millimeters));
                            if (temp.name.Equals(Mat.Name) && Util.DoubleEqual(tempInt, tempInt2))
                            {
                                var StartingZ = ZCoordinate;
                                // Two layers with the same material and thickness cannot be told
                                // apart here, so the first in structure order wins; break ends the
                                // search so each part lands in one list once.
                                if (temp.function == MaterialFunctionAssignment.Insulation)
                                {
                                    var cncsolid = CreateSolid(solid, lotVertex, diff, StartingZ, unitWeight, layer);
                                    insulatedMountingPartSolids.Add(cncsolid);
                                    break;
                                }
                                else
                                {
                                    var cncsolid = CreateSolid(solid, lotVertex, diff, StartingZ, unitWeight, layer);
                                    CNCSolidList.Add(cncsolid);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return CNCSolidList;
        }

        /// <summary>
        /// height is converted to millimetres here, but startingHeight stays in internal units and
        /// is converted by the caller; volume is stored in cubic metres.
        /// </summary>
        private static CNCSolid CreateSolid(Solid solid, List<List<CNCSVertex>> lotVertex, double thickness, double ZCoordinate, double unitWeight, string layer)
        {
            var cncSolid = new CNCSolid
            {
                vertextList = lotVertex,
                height = UnitUtils.ConvertFromInternalUnits(thickness, UnitTypeId.Millimeters),
                startingHeight = ZCoordinate
            };
            var rawVolume = UnitUtils.ConvertFromInternalUnits(solid.Volume, UnitTypeId.CubicMeters);
            cncSolid.volume = rawVolume;
            cncSolid.unitWeight = unitWeight;
            cncSolid.layer = layer;
            return cncSolid;
        }

        /// <summary>
        /// Appends one CNCLayer per non-zero-width layer of the wall or floor type's compound
        /// structure to LayerList and returns their summed width in internal units. Any other
        /// element, a Part included, gives a single Structure layer whose thickness is its
        /// transformed bounding-box height and whose name is that of its first material. A
        /// structure layer without material posts a failure and returns 0, leaving the layers added
        /// so far in the list.
        /// </summary>
        public static double getLayerInfo(List<CNCLayer> LayerList, Element element, AssemblyInstance assembly, Transform transform)
        {
            var doc = assembly.Document;
            double thickness = 0;
            CompoundStructure cs = null;
            var wall = element as Wall;
            if (wall != null)
            {
                cs = wall.WallType.GetCompoundStructure();
            }
            else
            {
                var floor = element as Floor;
                if (floor != null)
                {
                    cs = floor.FloorType.GetCompoundStructure();
                }
                else
                {
                    var bbxyz = Util.getTransformedBoundingBox(transform, element);
                    var max = bbxyz.Max;
                    var min = bbxyz.Min;
                    thickness = max.Z - min.Z;
                    // Thickness here is the Z extent in internal units, the same unit as
                    // compound-structure widths.
                    var layer = new CNCLayer(doc.GetElement(element.GetMaterialIds(false)?.FirstOrDefault()).Name, thickness, MaterialFunctionAssignment.Structure,false,0,0);
                    LayerList.Add(layer);
                    return thickness;
                }
            }
            var layercnt = 0;
            // Revit lists compound-structure layers from the exterior side (top for floors)
            // inward, so layercnt walks from exterior to interior.
            var structure = cs.GetLayers();
            var structureLength = structure.Count();


            foreach (var layerTemp in structure)
            {
                // Zero-width layers are skipped before layercnt is increased, so layercnt equals
                // the structure index only while no zero-width layer came before it.
                if (Util.IsEqual(layerTemp.Width, 0)) continue;
                var materialId = layerTemp.MaterialId;
                // An id whose text is "-1" is the invalid element id, meaning the layer has no
                // material; the failure is posted against the element and 0 is returned with
                // LayerList partly filled.
                if (materialId.ToString().Equals("-1")) {
                    Jalranix.ZALRERIO.ItFailures.PostFailure(Jalranix.ZALRERIO.ItFailures.GenCamNoMaterialAssembly, element.Id);
                    return 0;
                }
                var m = doc.GetElement(materialId) as Material;

                // Only non-zero widths reach the returned total.
                thickness += layerTemp.Width;

                CNCLayer layer = null;
                var lastCoreLayer = cs.GetLastCoreLayerIndex();

                // The last layer, when it lies after the core, gets no cap flag and no offsets.
                if (layercnt == structureLength - 1 && layercnt > lastCoreLayer)
                {
                    layer = new CNCLayer(m.Name, layerTemp.Width, layerTemp.Function, false, 0, 0);
                }
                else if (cs.IsCoreLayer(layercnt))//This is for combining sheathing core and lining
                {
                    var thickness2 = 0.00;
                    foreach (var layer2 in LayerList)
                    {
                        if (layer2.isWrapped)
                        {
                            thickness2 += layer2.thickness;
                        }
                    }
                    layer = new CNCLayer(m.Name, layerTemp.Width, layerTemp.Function, false,0,0);//center layers of CS
                }
                else if (layercnt > lastCoreLayer)
                {
                    var numbers = cs.LayerCount - 1 - layercnt;
                    var cnt = 0;
                    var thickness2 = 0.00;
                    foreach (var layer2 in LayerList)
                    {
                        if (layer2.isWrapped)
                        {
                            thickness2 += layer2.thickness;
                            cnt++;
                            if (cnt == numbers)
                            {
                                break;
                            }
                        }
                    }
                    layer = new CNCLayer(m.Name, layerTemp.Width, layerTemp.Function, false,0,0);//interior wall finishes on the CS
                }
                else
                {
                    // Layers before the core, on the exterior side. numbers adds widths of the
                    // layers after the core, starting at the first one, and stops once it has
                    // added layercnt + 1 of them or reached the last layer. With five layers, the
                    // core only at index 2 and widths w3, w4 after it, layercnt 0 gives numbers =
                    // w3 and layercnt 1 gives w3 + w4.
                    double numbers = 0;
                    var LastCoreLayer = cs.GetLastCoreLayerIndex();
                    var ToInterior = cs.LayerCount - 1;
                    var cnt = 0;
                    for (var i = LastCoreLayer + 1; i <= ToInterior; i++)
                    {
                        numbers += cs.GetLayerWidth(i);
                        cnt += 1;
                        if (cnt > layercnt) break;
                    }
                    // thickness2 sums the thickness of the layers already in LayerList whose
                    // isWrapped is set.
                    var thickness2 = 0.00;
                    foreach (var layer2 in LayerList)
                    {
                        if (layer2.isWrapped)
                        {
                            thickness2 += layer2.thickness;
                        }
                    }
                    // Only these exterior layers carry the structure's cap flag and the two sums;
                    // the other branches pass false, 0 and 0.
                    layer = new CNCLayer(m.Name, layerTemp.Width, layerTemp.Function, layerTemp.LayerCapFlag, thickness2, numbers);//exterior wall finishes on CS
                }
                LayerList.Add(layer);
                // layercnt counts only the layers that were added.
                layercnt++;

            }

            return thickness;
        }


        /// <summary>
        /// Applies the inverse of the transform to every vertex, keeping its bulge, so the loops
        /// are expressed in the frame of the transform; units stay internal. Loops that end up
        /// empty are dropped, which lets the Z grouping read each loop's first vertex.
        /// </summary>
        private static List<List<CNCSVertex>> convertToLocalCoordinate(List<List<CNCSVertex>> polygonList, Transform transform)
        {
            var localCoordinatePolygonList = new List<List<CNCSVertex>>();
            foreach (var polygon in polygonList)
            {
                
                var localCoordinatePolygon = new List<CNCSVertex>();
                foreach (var vertex in polygon)
                {
                   
                    var localVertex = transform.Inverse.OfPoint(new XYZ(vertex.X, vertex.Y, vertex.Z));
                    localCoordinatePolygon.Add(new CNCSVertex(localVertex,vertex.Bulge));
                }
                if (localCoordinatePolygon.Count > 0)
                    localCoordinatePolygonList.Add(localCoordinatePolygon);

            }
            return localCoordinatePolygonList;
        }

        /// <summary>
        /// Single-loop variant used on the contour path; an empty loop gives an empty list.
        /// </summary>
        private static List<CNCSVertex> convertToLocalCoordinate(List<CNCSVertex> polygonList, Transform transform)
        {
           var localCoordinatePolygon = new List<CNCSVertex>();
                foreach (var vertex in polygonList)
                {

                    var localVertex = transform.Inverse.OfPoint(new XYZ(vertex.X, vertex.Y, vertex.Z));
                    localCoordinatePolygon.Add(new CNCSVertex(localVertex, vertex.Bulge));
                }
                
            return localCoordinatePolygon;
        }

        /// <summary>
        /// Groups loops by the Z of their first vertex. A loop joins the first existing key that
        /// Util.IsEqual matches to its Z, otherwise it opens a new key with its own Z, so each key
        /// keeps the Z of the first loop seen at that level. A flat top and bottom give two keys,
        /// which the callers require; a stepped solid gives more and is skipped by them.
        /// </summary>
        public static Dictionary<double, List<List<CNCSVertex>>> sortLocalCoordinatePolygonList(List<List<CNCSVertex>> localCoordinatePolygonList)
        {
            var ZCoordinates = new Dictionary<double, List<List<CNCSVertex>>>();
            foreach (var polygon in localCoordinatePolygonList)
            {
                var exist = false;
                var ZCoordinate = polygon.First().Z;
                foreach (var key in ZCoordinates.Keys.ToList())
                {
                    if (Util.IsEqual(key, ZCoordinate))
                    {
                        ZCoordinates[key].Add(polygon);
                        exist = true;
                        break;

                    }
                }
                if (!exist)
                    ZCoordinates.Add(ZCoordinate, new List<List<CNCSVertex>> { polygon });
            }
            return ZCoordinates;
        }


        /// <summary>
        /// Collects the vertex list of every edge loop of the planar faces that are parallel to the Z axis of the transform.
        /// </summary>
        /// <param name="faces">Solid's faces</param>
        /// <param name="polygons">vertex list</param>
        /// <param name="transform">transform whose Z axis selects the faces</param>
        public static void GetSolidVertexListFromFaces(FaceArray faces, List<List<CNCSVertex>> polygons, Transform transform)
        {
            // Only planar faces whose normal Util.IsParallel finds parallel to the transform's Z
            // axis are read; for a slab these are the top and bottom, which give the two Z levels
            // the callers look for. Each edge loop, holes included, becomes its own vertex list in
            // world coordinates.
            foreach (var face in faces)
            {
                var planarFace = face as PlanarFace;
                if (planarFace != null && Util.IsParallel(planarFace.FaceNormal, transform.BasisZ))
                {
                    foreach (var edgeloop in planarFace.EdgeLoops)
                    {
                        var curveList = EdgeArrayToCurveList(edgeloop as EdgeArray );
                        var CNCVertlist = new List<CNCSVertex>();
                        // Null line and arc lists make CreateSVBounds collect vertices only.
                        CreateSVBounds(transform, curveList, CNCVertlist,null,null);
                        
                        polygons.Add(CNCVertlist);
                    }
                }
            }
        }


        /// <summary>
        /// Decides from local-frame comparisons which way an arc bulges: Util.Compare of start
        /// against end in X and Y picks one of eight direction cases, and the comparison of the
        /// arc's midpoint with the chord's midpoint, in Y or, where the X values compare equal, in
        /// X, gives the answer; each case's expected sign flips between clockwise and
        /// counter-clockwise. For example, clockwise with both comparisons 1 returns true only when
        /// the arc midpoint compares -1 in Y. Start and end comparing 0 in both X and Y match no
        /// case and return true.
        /// </summary>
        public static Boolean IfBulgeExtrude(Boolean clockwise, XYZ start, XYZ end, XYZ midPointOnArc, XYZ midpoint, Transform transform)
        {
            var startLocal = transform.Inverse.OfPoint(start);
            var endLocal = transform.Inverse.OfPoint(end);
            var midPointOnArcLocal = transform.Inverse.OfPoint(midPointOnArc);
            var midpointLocal = transform.Inverse.OfPoint(midpoint);
            var XCompareResult = (Util.Compare(startLocal.X, endLocal.X));
            var YCompareResult = (Util.Compare(startLocal.Y, endLocal.Y));
            var XArcCompare = (Util.Compare(midPointOnArcLocal.X, midpointLocal.X));
            var YArcCompare = (Util.Compare(midPointOnArcLocal.Y, midpointLocal.Y));
            if (clockwise)
            {
                if (XCompareResult == 1 && YCompareResult == 1)
                {
                    if (YArcCompare == -1)
                        return true;
                    else return false;
                }
                else if (XCompareResult == -1 && YCompareResult == -1)
                {
                    if (YArcCompare == 1)
                        return true;
                    else return false;
                }
                else if (XCompareResult == -1 && YCompareResult == 1)
                {
                    if (YArcCompare == 1)
                        return true;
                    else return false;
                }
                else if (XCompareResult == 1 && YCompareResult == -1)
                {
                    if (YArcCompare == -1)
                        return true;
                    else return false;
                }
                else if (YCompareResult == 0 && XCompareResult == -1)
                {
                    if (YArcCompare == 1)
                        return true;
                    else return false;
                }
                else if (YCompareResult == 0 && XCompareResult == 1)
                {
                    if (YArcCompare == -1)
                        return true;
                    else return false;
                }
                else if (XCompareResult == 0 && YCompareResult == -1)
                {
                    if (XArcCompare == -1)
                        return true;
                    else return false;
                }
                else if (XCompareResult == 0 && YCompareResult == 1)
                {
                    if (XArcCompare == 1)
                        return true;
                    else return false;
                }

            }
            else
            {
                if (XCompareResult == 1 && YCompareResult == 1)
                {
                    if (YArcCompare == 1)
                        return true;
                    else return false;
                }
                else if (XCompareResult == 1 && YCompareResult == -1)
                {
                    if (YArcCompare == 1)
                        return true;
                    else return false;
                }
                else if (XCompareResult == -1 && YCompareResult == -1)
                {
                    if (YArcCompare == -1)
                        return true;
                    else return false;
                }
                else if (XCompareResult == -1 && YCompareResult == 1)
                {
                    if (YArcCompare == -1)
                        return true;
                    else return false;
                }
                else if (YCompareResult == 0 && XCompareResult == 1)
                {
                    if (YArcCompare == 1)
                        return true;
                    else return false;
                }
                else if (YCompareResult == 0 && XCompareResult == -1)
                {
                    if (YArcCompare == -1)
                        return true;
                    else return false;
                }
                else if (XCompareResult == 0 && YCompareResult == 1)
                {
                    if (XArcCompare == -1)
                        return true;
                    else return false;
                }
                else if (XCompareResult == 0 && YCompareResult == -1)
                {
                    if (XArcCompare == 1)
                        return true;
                    else return false;
                }
            }
            return true;

        }
        /// <summary>
        /// Determines whether the edge loop that begins with the given curve runs clockwise.
        /// </summary>
        /// <param name="startingCurve"></param>
        /// <param name="transform"></param>
        /// <returns></returns>
        public static bool IfEdgeArrayClockwise(Curve startingCurve, Transform transform)
        {
            // Judges the loop's direction only from its first curve after sorting: if
            // Util.Compare(start.Y, end.Y) gives -1 the loop counts as clockwise, if it gives 0
            // the X comparison decides (-1 means counter-clockwise, anything else clockwise), and
            // if it gives 1 it counts as counter-clockwise. An arc's end points are moved into the
            // local frame first; a line's are compared in world coordinates.
            if (startingCurve.IsCyclic)
            {
                var arc = startingCurve as Arc;
                var start = transform.Inverse.OfPoint(arc.GetEndPoint(0));
                var end = transform.Inverse.OfPoint(arc.GetEndPoint(1));

                var compYResult = Util.Compare(start.Y, end.Y);
                if (compYResult == -1)
                    return true;
                else if (compYResult == 0)
                {
                    var compXResult = Util.Compare(start.X, end.X);
                    if (compXResult == -1)
                        return false;
                    else return true;
                }
                else return false;
            }
            else
            {
                var start = startingCurve.GetEndPoint(0);
                var end = startingCurve.GetEndPoint(1);
                var compYResult = Util.Compare(start.Y, end.Y);
                if (compYResult == -1)
                    return true;
                else if (compYResult == 0)
                {
                    var compXResult = Util.Compare(start.X, end.X);
                    if (compXResult == -1)
                        return false;
                    else return true;
                }
                else return false;
            }
        }

        /// <summary>
        /// Rotates the loop so it starts with the curve whose start point has the smallest X in the
        /// local frame, keeping the cyclic order. Arcs are compared by their first end point and
        /// lines by their first tessellation point; only a strictly smaller X, Util.Compare giving
        /// -1, replaces the current choice, so on ties the earlier curve stays. With four curves
        /// and the smallest X at index 2 the result is 2, 3, 0, 1.
        /// </summary>
        static public List<Curve> sortEdgeArray(List<Curve> curveLoop, Transform transform)
        {
            //sort the list
            var listCount = curveLoop.Count();
            var indexOfFirstElement = -1;
            Curve startingLine = null;
            for (var i = 0; i < listCount; i++)
            {

                var temp = curveLoop[i];

                //first curve
                if (startingLine == null)
                {
                    startingLine = temp;
                    indexOfFirstElement = i;
                }
                else //compare this curve to the firstline
                {
                    var templine = temp;

                    if (templine.IsCyclic)
                    {
                        var tempArc = templine as Arc;
                        if (startingLine.IsCyclic)
                        {
                            var linearc = startingLine as Arc;

                            //find the starting curve
                            if (Util.Compare(transform.Inverse.OfPoint(tempArc.GetEndPoint(0)).X, transform.Inverse.OfPoint(linearc.GetEndPoint(0)).X) == -1)
                            {
                                startingLine = temp;
                                indexOfFirstElement = i;
                            }
                        }
                        else
                        {
                            var templinexyz = startingLine.Tessellate();
                            //find the starting curve
                            if (Util.Compare(transform.Inverse.OfPoint(tempArc.GetEndPoint(0)).X, transform.Inverse.OfPoint(templinexyz[0]).X) == -1)
                            {
                                startingLine = temp;
                                indexOfFirstElement = i;
                            }
                        }
                    }
                    else
                    {
                        var templinexyz = templine.Tessellate();
                        if (startingLine.IsCyclic)
                        {
                            var linearc = startingLine as Arc;
                            //find the starting curve
                            if (Util.Compare(transform.Inverse.OfPoint(templinexyz[0]).X, transform.Inverse.OfPoint(linearc.GetEndPoint(0)).X) == -1)
                            {
                                startingLine = temp;
                                indexOfFirstElement = i;
                            }
                        }
                        else
                        {

                            //find the starting curve
                            var linexyz = startingLine.Tessellate();
                            if (Util.Compare(transform.Inverse.OfPoint(templinexyz[0]).X, transform.Inverse.OfPoint(linexyz[0]).X) == -1)
                            {
                                startingLine = temp;
                                indexOfFirstElement = i;
                            }

                        }
                    }
                }
            }
            // Curves from the chosen index to the end come first, then those before it, so
            // neighbours in the loop stay neighbours.
            var sortedlist = new List<Curve>();
            for (var j = indexOfFirstElement; j < listCount; j++)
            {
                sortedlist.Add(curveLoop[j]);

            }
            for (var i = 0; i < indexOfFirstElement; i++)
            {
                sortedlist.Add(curveLoop[i]);
            }
            return sortedlist;
        }

        /// <summary>
        /// returns true if the list contains the vertex
        /// </summary>
        /// <param name="vertices"></param>
        /// <param name="v"></param>
        /// <returns></returns>
        public static bool ifContainsCNCVertex(List<CNCSVertex> vertices, XYZ v, out CNCSVertex matchingvertex)
        {
            // Matching uses XYZ.IsAlmostEqualTo with its default tolerance on world coordinates;
            // the list's own vertex object is handed back so callers can find its index with
            // IndexOf.
            foreach (var temp in vertices)
            {
                if (new XYZ(temp.X, temp.Y, temp.Z).IsAlmostEqualTo(v))
                {
                    matchingvertex = temp;
                    return true;
                }
            }
            matchingvertex = null;
            return false;
        }

        /// <summary>
        /// Same position test as ifContainsCNCVertex, without handing back the match.
        /// </summary>
        public static bool ifCNCVertexExists(List<CNCSVertex> vertices, XYZ v)
        {

            foreach (var temp in vertices)
            {
                if (new XYZ(temp.X, temp.Y, temp.Z).IsAlmostEqualTo(v))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True when the given point lies on the last vertex of the list in local X and Y; Z is
        /// ignored, so a point directly above or below the last vertex also counts. The list must
        /// not be empty, since LastOrDefault would give null; CreateSVBounds only calls this after
        /// a contains check has found a vertex.
        /// </summary>
        public static bool ifConnect(Transform transform, List<CNCSVertex> vertices, XYZ v)
        {
            var temp = vertices.LastOrDefault();
            var compTemp = new XYZ(temp.X, temp.Y, temp.Z);
            compTemp = transform.Inverse.OfPoint(compTemp);
            var point = new XYZ(v.X, v.Y, v.Z);
            point = transform.Inverse.OfPoint(point);
            if (Util.IsEqual(compTemp.X, point.X) && Util.IsEqual(compTemp.Y, point.Y))
                return true;
            return false;
        }
        /// <summary>
        /// replace the vertex inside the list with v
        /// </summary>
        /// <param name="vertices"></param>
        /// <param name="v"></param>
        public static void replaceCNCVertex(List<CNCSVertex> vertices, CNCSVertex v)
        {

            // Sets the bulge of every vertex at v's position and adds nothing; a point not in the
            // list leaves the list unchanged.
            foreach (var temp in vertices)
            {
                if (new XYZ(temp.X, temp.Y, temp.Z).IsAlmostEqualTo(new XYZ(v.X, v.Y, v.Z)))
                {
                    temp.Bulge = v.Bulge;
                }
            }
        }


        /// <summary>
        /// Splits the element into temporary parts as GetLotOutlineGeometry does, passes them to
        /// createSlabContour to fill the caller's contour, cutout and layer lists, and rolls the
        /// parts back. Returns false when part creation leaves no parts, when createSlabContour
        /// fails, or after showing an exception; the lists may then be partly filled.
        /// </summary>
        public static bool GetUnitechnikContourGeometry(
            Element element, AssemblyInstance assembly, Transform transform,
            ItContours ContourList, ItCutouts CutoutList, List<ItLayer> LayerList)
        {
            var doc = element.Document;
            var partList = new List<Element>();
            // Declared outside the try so the catch block can roll it back.
            Transaction transet = null;
            try
            {
                transet = new Transaction(doc, "GetParts");
                transet.Start();
                //Create parts
                var elementIdSet = new List<ElementId> { element.Id };
                if (!PartUtils.AreElementsValidForCreateParts(doc, elementIdSet))
                    partList.Add(element);
                else
                {
                    PartUtils.CreateParts(doc, elementIdSet);
                    doc.Regenerate();
                    var partIdOfElementBeingChecked = elementIdSet.First();
                    if (!PartUtils.HasAssociatedParts(doc, partIdOfElementBeingChecked))
                    {
                        transet.RollBack();
                        return false;
                    }

                    foreach (var partId in PartUtils.GetAssociatedParts(doc,
                        partIdOfElementBeingChecked, false, false))
                    {
                        var newElement = doc.GetElement(partId);
                        partList.Add(newElement);
                    }
                }

                // Contours come from the element's own solid and layer data from the parts; see
                // createSlabContour.
                if (!createSlabContour(partList, assembly, element, transform, ContourList, CutoutList, LayerList))
                {
                    transet.RollBack();
                    return false;
                }
                transet.RollBack();
                return true;

            }
            catch (Exception e)
            {
                if (transet != null && transet.GetStatus() == TransactionStatus.Started)
                    transet.RollBack();
                MessageBox.Show(e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Creates one ItMountpart per assembly mount part through CreateItMountPart, with no rebar
        /// added, all using the assembly transform for this element.
        /// </summary>
        public static ItMountparts GetUnitechnikMountParts(AssemblyInstance assembly, Element element)
        {
            var transform = assembly.GetAssemblyTransform(element);
            var ret = new ItMountparts();
            foreach (var mountPart in assembly.GetAssemblyMountPart())
            {
                var temp = CreateItMountPart(mountPart, transform);
                ret.MOUNTPART.Add(temp);
            }
            return ret;

        }

        /// <summary>
        /// Fills the passed mount part from the coupler box: corners in the order Min, (Max.X,
        /// Min.Y), Max, (Min.X, Max.Y), width from the Y extent, length from the X extent and
        /// thickness from the Z extent, each rounded to a whole number. AREA divides coupler.area
        /// by 1,000,000, the factor BBoxToItMountPart uses to turn a product of millimetres into
        /// square metres, so 2,500,000 becomes 2.5. The same object is returned.
        /// </summary>
        public static ItMountpart CreateUXMLCoupler(CouplerGeometry coupler, ItMountpart couplerMPart)
        {
            var vertices = new List<XYZ>() {new XYZ(
            coupler.couplerBBox.Min.X, coupler.couplerBBox.Min.Y, coupler.couplerBBox.Min.Z),new XYZ(coupler.couplerBBox.Max.X, coupler.couplerBBox.Min.Y, coupler.couplerBBox.Min.Z),
                coupler.couplerBBox.Max ,new XYZ(coupler.couplerBBox.Min.X, coupler.couplerBBox.Max.Y, coupler.couplerBBox.Min.Z)};
            couplerMPart.InitGeometry(vertices[0], vertices[1], vertices[2], vertices[3]);
            couplerMPart.WIDTH = (int)(Math.Round(coupler.couplerBBox.Max.Y - coupler.couplerBBox.Min.Y));
            couplerMPart.LENGTH = (int)(Math.Round(coupler.couplerBBox.Max.X - coupler.couplerBBox.Min.X));
            couplerMPart.THICKNESS = (int)(Math.Round(coupler.couplerBBox.Max.Z - coupler.couplerBBox.Min.Z));
            couplerMPart.AREA = coupler.area / 1000000;

            return couplerMPart;
        }
        /// <summary>
        /// Create mounting info for Uxml according to its type
        /// </summary>
        /// <param name="elem">input element</param>
        /// <param name="transform">an inverse transform of the assembly</param>
        /// <param name="bb"> potential bounding box </param>
        /// <returns>a mounting info for Uxml</returns>
        public static ItMountpart CreateItMountPart(Element elem, Transform transform, BoundingBoxXYZ bb = null)
        {
            var retItMountPart = new ItMountpart();
            // TYPE gets the MountPartType integer as two digits, 7 becoming "07"; if the parameter
            // is absent or setType leaves TYPE null, it falls back to "00".
            var param = elem.LookupParameter("MountPartType");
            if (param != null && param.AsValueString() != null)
                retItMountPart.setType(elem.LookupParameter("MountPartType").AsInteger().ToString("00"));
            if (retItMountPart.TYPE == null)
            {
                retItMountPart.TYPE = "00";
            }
            // Reference number, angle and iron projection are fixed defaults; designation and info
            // take the element name.
            retItMountPart.REFERENCE_NUMBER = "0";
            retItMountPart.ANGLE = 0;
            retItMountPart.IRON_PROJECTION = 0;
            retItMountPart.DESIGNATION = elem.Name;
            retItMountPart.INFO = new ItInfo(elem.Name);

            // Couplers get their geometry from the coupler box and skip the bounding-box path.
            if (elem is RebarCoupler)
            {
                CreateUXMLCoupler(GetSteelGeometry.CreateCouplerGeom(elem, transform), retItMountPart);
                return retItMountPart;
            }


            if (bb == null)
            {
                // for now no offset
                bb = elem.get_BoundingBox(null);
                // The box in the transform's frame replaces the model box just read and is what
                // BBoxToItMountPart converts.
                bb = Util.getTransformedBoundingBox(transform, elem);
            }

            BBoxToItMountPart(bb, retItMountPart);
            return retItMountPart;
        }
        /// <summary>
        /// Turns a box into mount-part geometry in millimetres: extents are rounded to whole
        /// millimetres and made positive, AREA is width times length over 1,000,000, so 1200 by 300
        /// mm gives 0.36, and the four corners at the bottom Z run bottom-left, top-left,
        /// top-right, bottom-right. A new ItMountpart is created when none is passed.
        /// </summary>
        public static ItMountpart BBoxToItMountPart(BoundingBoxXYZ bb, ItMountpart mountpart = null)
        {
            if (mountpart == null)
            {
                mountpart = new ItMountpart();
            }
            var point = new XYZ((bb.Max.X + bb.Min.X) / 2, (bb.Max.Y + bb.Min.Y) / 2, (bb.Max.Z + bb.Min.Z) / 2);
            var bbMax = bb.Max;
            var bbMin = bb.Min;
            Util.ConvertPointToMM(point);
            var topPoint = Util.ConvertPointToMM(bbMax);
            var bottomPoint = Util.ConvertPointToMM(bbMin);

            int yDis = (int)Math.Round(topPoint.Y - bottomPoint.Y);
            int xDis = (int)Math.Round(topPoint.X - bottomPoint.X);
            int zDis = (int)Math.Round(topPoint.Z - bottomPoint.Z);

            mountpart.WIDTH = Math.Abs(yDis);
            mountpart.LENGTH = Math.Abs(xDis);
            mountpart.THICKNESS = Math.Abs(zDis);
            mountpart.AREA = mountpart.WIDTH * mountpart.LENGTH / 1e6;

            mountpart.InitGeometry(new XYZ(bottomPoint.X, bottomPoint.Y, bottomPoint.Z), new XYZ(bottomPoint.X, topPoint.Y, bottomPoint.Z),
               new XYZ(topPoint.X,
                    topPoint.Y, bottomPoint.Z), new XYZ(topPoint.X, bottomPoint.Y, bottomPoint.Z));
            return mountpart;
        }


        /// <summary>
        /// Builds It records from solids given with a name, a unit weight and a flag. Contour and
        /// cutouts come only from the first solid; each solid with exactly two Z levels then adds
        /// one ItLayer. Always returns true; an empty dictionary makes First throw.
        /// </summary>
        public static bool createUXMLSlabContourRaw(Dictionary<Solid, Tuple<string, double, bool>> solids,
            Transform transform, ItContours ItContourList, ItCutouts ItCutouts, List<ItLayer> ItLayerList)
        {
            var solid = solids.Keys.First();
            Dictionary<ItContourOutline, List<CNCSVertex>> solidVertextList =
                new Dictionary<ItContourOutline, List<CNCSVertex>>();
            var solidoutline = GetSolidContourOutline(solid, transform, solidVertextList);
            // Each mapped vertex list is replaced by its local-frame copy; the contours and
            // cutouts below come from the outlines' line and arc lists instead.
            for (int i = 0; i < solidVertextList.Keys.Count; i++)
            {
                ItContourOutline temp = solidVertextList.Keys.ToList()[i];
                solidVertextList[temp] = convertToLocalCoordinate(solidVertextList[temp], transform);
            }
            var sortedLocalCoordinatePolygonList = sortLocalCoordinateContourList(solidoutline);
            // With other than two Z levels no contour or cutout is added, but the layer loop below
            // still runs.
            if (sortedLocalCoordinatePolygonList.Count == 2)
            {
                //max Lot result 
                var polygon = sortedLocalCoordinatePolygonList.FirstOrDefault();
                List<ItContourOutline> lotVertex = polygon.Value;
                double maxArea = 0;
                ItContourOutline outerLoop = null;
                foreach (var vertex in lotVertex)
                {
                    if (vertex.area > maxArea)
                    {
                        maxArea = vertex.area;
                        outerLoop = vertex;
                    }
                }
                foreach (var vertex in lotVertex)
                {
                    var area = vertex.area;
                    if (vertex.Equals(outerLoop))
                    {
                        var contour = new ItContour();
                        contour.ARC = vertex.ArcList;
                        contour.LINE = vertex.LineList;
                        contour.AREA = area;
                        ItContourList.CONTOUR.Add(contour);
                    }
                    else
                    {
                        var cutout = new ItCutout();
                        cutout.ARC = vertex.ArcList;
                        cutout.LINE = vertex.LineList;
                        cutout.AREA = area;
                        ItCutouts.CUTOUT.Add(cutout);
                    }
                }
            }
            foreach (var tempSolid in solids.Keys)
            {
                Dictionary<ItContourOutline, List<CNCSVertex>> solidVertextList2 =
                new Dictionary<ItContourOutline, List<CNCSVertex>>();
                // Each solid's loops are collected again here, the first solid included, to
                // measure its two Z levels.
                var solidoutline2 = GetSolidContourOutline(tempSolid, transform, solidVertextList2);
                for (int i = 0; i < solidVertextList2.Keys.Count; i++)
                {
                    ItContourOutline temp = solidVertextList2.Keys.ToList()[i];
                    solidVertextList2[temp] = convertToLocalCoordinate(solidVertextList2[temp], transform);
                }
                var sortedLocalCoordinatePolygonList2 = sortLocalCoordinateContourList(solidoutline2);
                if (sortedLocalCoordinatePolygonList2.Count == 2)
                {
                    //max Lot result 
                    var polygon = sortedLocalCoordinatePolygonList2.FirstOrDefault();
                    List<ItContourOutline> lotVertex = polygon.Value;
                    double maxArea = 0;
                    foreach (var vertex in lotVertex)
                    {
                        if (vertex.area > maxArea)
                        {
                            maxArea = vertex.area;
                        }
                    }

                    // The Z keys come from ItPoints built from millimetre points, so thickness is
                    // in millimetres: levels 0 and 200 give THICKNESS 200.
                    var tempArray = sortedLocalCoordinatePolygonList2.Keys.ToList();
                    tempArray.Sort();
                    var tempAA = tempArray.ToArray();
                    var ZCoordinate = tempAA[0];
                    var thickness = Math.Abs(tempAA[1] - ZCoordinate);
                    var layer = new ItLayer();
                    layer.INFO = solids[tempSolid].Item1;
                    layer.THICKNESS = (int)Math.Round(thickness);
                    layer.DENSITY = solids[tempSolid].Item2;
                    // QUALITY is cut to its first 20 characters, while INFO keeps the full name.
                    layer.QUALITY = solids[tempSolid].Item1;
                    if (layer.QUALITY.Length > 20)
                    {
                        layer.QUALITY = solids[tempSolid].Item1.Substring(0, 20);
                    }
                    // A true flag marks the layer as type "02", otherwise "00", the same codes
                    // getLayerInfo gives to insulation and other layers.
                    layer.TYPE = solids[tempSolid].Item3 ? "02" : "00";
                    // Volume in litres to one decimal: 0.5 m³ gives 500.0.
                    layer.VOLUME = Math.Round(UnitUtils.ConvertFromInternalUnits(tempSolid.Volume, UnitTypeId.Liters), 1);
                    ItLayerList.Add(layer);
                }
            }
            return true;

        }

        /// <summary>
        /// Reads layers first through the ItLayer overload of getLayerInfo and stops with false if
        /// that fails. Contour and cutouts come from the first solid of the element itself, not of
        /// its parts. Each part with a material and exactly two Z levels then writes density and
        /// volume into a layer; parts whose material matches no layer contribute nothing.
        /// </summary>
        public static bool createSlabContour(List<Element> partList, AssemblyInstance assembly, Element element, Transform transform,
            ItContours ItContourList, ItCutouts ItCutouts, List<ItLayer> ItLayerList)
        {
            var doc = assembly.Document;
            if (!getLayerInfo(ItLayerList, element, assembly)) return false;
            var solid = element.GetInstanceSolids().First();
            Dictionary<ItContourOutline, List<CNCSVertex>> solidVertextList =
                new Dictionary<ItContourOutline, List<CNCSVertex>>();
            var solidoutline = GetSolidContourOutline(solid, transform, solidVertextList);
            for (int i = 0; i < solidVertextList.Keys.Count; i++)
            {
                ItContourOutline temp = solidVertextList.Keys.ToList()[i];
                solidVertextList[temp] = convertToLocalCoordinate(solidVertextList[temp], transform);
            }
            var sortedLocalCoordinatePolygonList = sortLocalCoordinateContourList(solidoutline);
            if (sortedLocalCoordinatePolygonList.Count == 2)
            {
                //max Lot result 
                var polygon = sortedLocalCoordinatePolygonList.FirstOrDefault();
                List<ItContourOutline> lotVertex = polygon.Value;
                double maxArea = 0;
                ItContourOutline outerLoop = null;
                foreach (var vertex in lotVertex)
                {
                    if (vertex.area > maxArea)
                    {
                        maxArea = vertex.area;
                        outerLoop = vertex;
                    }
                }
                foreach (var vertex in lotVertex)
                {
                    var area = vertex.area;
                    if (vertex.Equals(outerLoop))
                    {
                        var contour = new ItContour();
                        contour.ARC = vertex.ArcList;
                        contour.LINE = vertex.LineList;
                        contour.AREA = area;
                        ItContourList.CONTOUR.Add(contour);
                    }
                    else
                    {
                        var cutout = new ItCutout();
                        cutout.ARC = vertex.ArcList;
                        cutout.LINE = vertex.LineList;
                        cutout.AREA = area;
                        ItCutouts.CUTOUT.Add(cutout);
                    }
                }

            }

            // Parts without a material are skipped.
            foreach (var part in partList)
            {
                var matIds = part.GetMaterialIds(false);
                var Mat = doc.GetElement(matIds?.FirstOrDefault()) as Material;
                if (Mat == null) continue;
                var solid2 = part.GetInstanceSolids().First();
                Dictionary<ItContourOutline, List<CNCSVertex>> solidVertextList2 =
                new Dictionary<ItContourOutline, List<CNCSVertex>>();
                var solidoutline2 = GetSolidContourOutline(solid2, transform, solidVertextList2);
                for (int i = 0; i < solidVertextList2.Keys.Count; i++)
                {
                    ItContourOutline temp = solidVertextList2.Keys.ToList()[i];
                    solidVertextList2[temp] = convertToLocalCoordinate(solidVertextList2[temp], transform);
                }
                var sortedLocalCoordinatePolygonList2 = sortLocalCoordinateContourList(solidoutline2);
                if (sortedLocalCoordinatePolygonList2.Count == 2)
                {
                    //max Lot result 
                    var polygon = sortedLocalCoordinatePolygonList2.FirstOrDefault();
                    List<ItContourOutline> lotVertex = polygon.Value;
                    double maxArea = 0;
                    foreach (var vertex in lotVertex)
                    {
                        if (vertex.area > maxArea)
                        {
                            maxArea = vertex.area;
                        }
                    }

                    var tempArray = sortedLocalCoordinatePolygonList2.Keys.ToList();
                    tempArray.Sort();
                    var tempAA = tempArray.ToArray();
                    var ZCoordinate = tempAA[0];
                    var thickness = Math.Abs(tempAA[1] - ZCoordinate);
                    //process the layer here
                    if (ItLayerList.Count == 1)
                    {
                        // A single layer takes density and volume from each part in turn, so the
                        // last qualifying part overwrites the earlier ones.
                        ItLayerList.FirstOrDefault().DENSITY = GetSlabGeometry.getSolidWeightPerUnit(doc, solid2);
                        ItLayerList.FirstOrDefault().VOLUME = Math.Round(
                            UnitUtils.ConvertFromInternalUnits(solid2.Volume, UnitTypeId.Liters),
                            1);
                    }
                    else
                    {
                        // With several layers the first whose INFO equals the material name
                        // receives the part; INFO holds the full material name from getLayerInfo.
                        foreach (var layer in ItLayerList)
                        {
                            if (layer.INFO.Equals(Mat.Name))
                            {
                                layer.DENSITY = GetSlabGeometry.getSolidWeightPerUnit(doc, solid2);
                                // Volumes add up per material, each rounded to one decimal of a
                                // litre before adding: two parts of 0.12341 m³ give 123.4 + 123.4
                                // = 246.8.
                                layer.VOLUME += Math.Round(UnitUtils.ConvertFromInternalUnits(solid2.Volume, UnitTypeId.Liters), 1);
                                break;
                            }
                        }

                    }
                }
            }
            return true;

        }



        /// <summary>
        /// Returns the edges of a loop as curves, in the loop's order.
        /// </summary>
        public static List<Curve> EdgeArrayToCurveList(EdgeArray edgeArray)
        {
            var retList = new List<Curve>();
            foreach (Edge edgee in edgeArray)
            {
                retList.Add(edgee.AsCurve());
            }
            return retList;
        }


        /// <summary>
        /// Builds one ItContourOutline per edge loop of the planar faces parallel to the
        /// transform's Z axis, with lines and arcs from CreateSVBounds and an area from the loop's
        /// vertices after moving them into the local frame and converting to metres. mapping stores
        /// each outline's stitched vertex list, still in world coordinates, keyed by the outline.
        /// </summary>
        public static List<ItContourOutline> GetSolidContourOutline(Solid solid, Transform transform, Dictionary<ItContourOutline, List<CNCSVertex>> mapping)
        {
            var retList = new List<ItContourOutline>();
            var z = transform.BasisZ;
            foreach (Face face in solid.Faces)
            {
                var planarFace = face as PlanarFace;
                if (planarFace != null && Util.IsParallel(planarFace.FaceNormal, z))
                {
                    foreach (EdgeArray edgeloop in planarFace.EdgeLoops)
                    {
                        var ItLines = new List<ItLine>();
                        var ItArcs = new List<ItArc>();
                        var CNCVertlist = new List<CNCSVertex>();
                        var curveList = EdgeArrayToCurveList(edgeloop);
                        var itOutline = new ItContourOutline();
                        CreateSVBounds(transform, curveList, CNCVertlist, ItLines, ItArcs);
                        itOutline.ArcList = ItArcs;
                        itOutline.LineList = ItLines;
                        var polyArea = Util.getPolygonArea(Util.convertCNCSVertexInMeter(convertToLocalCoordinate(CNCVertlist, transform)));
                        itOutline.area = polyArea;
                        retList.Add(itOutline);
                        mapping.Add(itOutline, CNCVertlist);
                    }
                }
            }
            return retList;

        }


        /// <summary>
        /// Check if for each curve is arc or Line, transform them to SV, ItArc and SV, ItLine
        /// </summary>
        /// <param name="transform"></param>
        /// <param name="edgeLoop"></param>
        /// <param name="verticesForEachLoop"></param>
        /// <param name="LineForEachLoop"></param>
        /// <param name="ArcForEachLoop"></param>
        private static void CreateSVBounds(Transform transform, List<Curve> edgeLoop, List<CNCSVertex> verticesForEachLoop, List<ItLine> LineForEachLoop = null, List<ItArc> ArcForEachLoop = null)
        {
            // Sorting first puts the curve with the smallest local X at the front, and that curve
            // alone sets the initial clockwise value.
            var sortEdgeLoop = sortEdgeArray(edgeLoop, transform);
            bool clockwise = IfEdgeArrayClockwise(sortEdgeLoop[0], transform);
            // Curves are stitched into one vertex list by their end points, compared in world
            // coordinates: if only one end is already present and it is the last vertex, the other
            // end is appended; if it sits elsewhere, the other end is inserted just before it; if
            // neither is present, both are appended. Which vertex carries an arc's bulge depends
            // on the case taken below.
            foreach (var sEdge in sortEdgeLoop)
            {
                if (sEdge.IsCyclic)
                {
                    var arc = sEdge as Arc;
                    var radius = arc.Radius;
                    var center = arc.Center;
                    var startXYZ = arc.GetEndPoint(0);
                    var diff = (transform.Inverse.OfPoint(startXYZ)) - (transform.Inverse.OfPoint(center));
                    // The start angle is measured from the local X direction around the global Z
                    // axis, between the centre and the start point, both moved into the local
                    // frame, and turned into degrees: π/2 gives 90.
                    var startunsignedAngle = XYZ.BasisX.AngleOnPlaneTo(diff, XYZ.BasisZ);
                    //	// method radians to degree: radians*180/Math.PI
                    var startDegreeAngle = (startunsignedAngle / Math.PI) * 180;
                    // A start angle strictly between 0° and 180° gets 180° added when the offset's
                    // local Y is negative; 0°, 180° and angles above 180° are kept.
                    if (!Util.IsEqual(startDegreeAngle, 180) && startDegreeAngle <= 180 && !Util.IsEqual(startDegreeAngle, 0))
                    {
                        startDegreeAngle = (diff.Y < 0) ? ((startunsignedAngle / Math.PI) * 180) + 180 : (startunsignedAngle / Math.PI) * 180;
                    }
                    var secondpointXYZ = arc.GetEndPoint(1);
                    // The end offset is moved with OfVector, which applies only the rotation part
                    // of the transform.
                    var secondpointDiff = transform.Inverse.OfVector(secondpointXYZ - center);
                    var secondpointAngle = XYZ.BasisX.AngleOnPlaneTo(secondpointDiff, XYZ.BasisZ);
                    //	// method radians to degree: radians*180/Math.PI
                    var secondpointDegreeAngle = (secondpointAngle / Math.PI) * 180;
                    // For the end angle only 180° is excluded, so any angle up to 180°, 0°
                    // included, gets 180° added when the local Y is negative.
                    if (!Util.IsEqual(secondpointDegreeAngle, 180) && secondpointDegreeAngle <= 180)
                    {
                        secondpointDegreeAngle = (secondpointDiff.Y < 0) ? ((secondpointAngle / Math.PI) * 180) + 180 : (secondpointAngle / Math.PI) * 180;
                    }
                    // Evaluate at normalised parameter 0.5 gives the point halfway along the arc;
                    // its distance to the chord midpoint, the sagitta, in millimetres is the bulge
                    // size. A quarter circle of radius 1000 mm gives 1000 × (1 − cos 45°) ≈ 292.9.
                    var midPointOnArc = arc.Evaluate(0.5, true);
                    var midPoint = (arc.GetEndPoint(0) + arc.GetEndPoint(1)) / 2;
                    //figure out the bulge numerically
                    var radialDistance = UnitUtils.ConvertFromInternalUnits((midPointOnArc - midPoint).GetLength(), UnitTypeId.Millimeters);
                    var startXYZConverted = arc.GetEndPoint(0);
                    var endXYZ = arc.GetEndPoint(1);
                    var midPointOnArcConverted = Util.ConvertPointToMM(transform.Inverse.OfPoint(midPointOnArc));
                    var midPointConverted = Util.ConvertPointToMM(transform.Inverse.OfPoint(midPoint));


                    (midPointOnArcConverted - midPointConverted).Normalize();
                    var norm2 = IfBulgeExtrude(clockwise, startXYZConverted, endXYZ,
                    midPointOnArc, midPoint, transform);

                    var bulge = radialDistance;
                    // An arc whose normal is not the transform's Z gets a negative bulge and sets
                    // clockwise to true, otherwise clockwise becomes false. This overwrites the
                    // loop-wide value from IfEdgeArrayClockwise and decides the angle order of the
                    // ItArc below.
                    if (!arc.Normal.IsAlmostEqualTo(transform.BasisZ))
                    {
                        clockwise = true;
                        bulge = 0 - radialDistance;
                    }
                    else
                    {
                        clockwise = false;
                    }
                    CNCSVertex matchingvertex;
                    // Start already present: if the end is new and the start is the last vertex,
                    // the start gets +bulge and the end is appended with 0; if the start sits
                    // elsewhere, the end is inserted before it with −bulge. If both are present,
                    // whichever of them is the last vertex gets its bulge.
                    if (ifContainsCNCVertex(verticesForEachLoop, startXYZ, out matchingvertex))
                    {
                        if (!ifCNCVertexExists(verticesForEachLoop, endXYZ))
                        {
                            if (ifConnect(transform, verticesForEachLoop, startXYZ))
                            {
                                replaceCNCVertex(verticesForEachLoop, new CNCSVertex(startXYZ, bulge));
                                verticesForEachLoop.Add(new CNCSVertex(endXYZ, 0.0));
                            }
                            else
                            {
                                var index = verticesForEachLoop.IndexOf(matchingvertex);
                                verticesForEachLoop.Insert(index, new CNCSVertex(endXYZ, 0 - bulge));
                            }
                        }
                        else
                        {
                            if (ifConnect(transform, verticesForEachLoop, endXYZ))
                            {
                                replaceCNCVertex(verticesForEachLoop, new CNCSVertex(endXYZ, 0 - bulge));
                            }
                            if (ifConnect(transform, verticesForEachLoop, startXYZ))
                            {
                                replaceCNCVertex(verticesForEachLoop, new CNCSVertex(startXYZ, bulge));
                            }
                        }
                    }
                    else
                    {
                        // Start new but end present: mirrored, the end getting −bulge and the
                        // start appended with 0, or the start inserted before the end with +bulge.
                        // If neither is present the end is appended with −bulge, followed by the
                        // start with 0.
                        if (ifContainsCNCVertex(verticesForEachLoop, endXYZ, out matchingvertex))
                        {
                            if (!ifCNCVertexExists(verticesForEachLoop, startXYZ))
                            {
                                if (ifConnect(transform, verticesForEachLoop, endXYZ))
                                {
                                    replaceCNCVertex(verticesForEachLoop, new CNCSVertex(endXYZ, 0 - bulge));
                                    verticesForEachLoop.Add(new CNCSVertex(startXYZ, 0.0));
                                }
                                else
                                {
                                    var index = verticesForEachLoop.IndexOf(matchingvertex);
                                    verticesForEachLoop.Insert(index, new CNCSVertex(startXYZ, bulge));
                                }
                            }


                        }
                        else
                        {
                            verticesForEachLoop.Add(new CNCSVertex(endXYZ, 0 - bulge));
                            verticesForEachLoop.Add(new CNCSVertex(startXYZ, 0.0));
                        }
                    }
                    // Radius in millimetres and the centre in the local frame in millimetres are
                    // what the ItArc records.
                    var radius2 = UnitUtils.ConvertFromInternalUnits(radius, UnitTypeId.Millimeters);
                    var center2 = Util.ConvertPointToMM(transform.Inverse.OfPoint(center));
                    if (ArcForEachLoop != null)
                    {
                        // A clockwise arc is written from its end angle to its start angle, a
                        // counter-clockwise one from start to end.
                        if (clockwise)
                        {
                            ArcForEachLoop.Add(new ItArc(new ItPoint(center2), radius2, secondpointDegreeAngle,
                          startDegreeAngle));
                        }
                        else
                        {
                            ArcForEachLoop.Add(new ItArc(new ItPoint(center2), radius2, startDegreeAngle,
                          secondpointDegreeAngle));
                        }
                    }

                }
                else
                {
                    // Lines follow the same stitching rules as arcs but every vertex gets bulge 0;
                    // when both ends are already present nothing changes.
                    var startPoint = sEdge.GetEndPoint(0);
                    var endPoint = sEdge.GetEndPoint(1);
                    CNCSVertex matchingvertex;
                    if (ifContainsCNCVertex(verticesForEachLoop, startPoint, out matchingvertex))
                    {
                        if (!ifCNCVertexExists(verticesForEachLoop, endPoint))
                        {
                            if (ifConnect(transform, verticesForEachLoop, startPoint))
                            {
                                verticesForEachLoop.Add(new CNCSVertex(endPoint, 0.0));
                            }
                            else
                            {
                                var index = verticesForEachLoop.IndexOf(matchingvertex);
                                verticesForEachLoop.Insert(index, new CNCSVertex(endPoint, 0.0));
                            }
                        }
                    }
                    else
                    {
                        if (ifContainsCNCVertex(verticesForEachLoop, endPoint, out matchingvertex))
                        {
                            if (!ifCNCVertexExists(verticesForEachLoop, startPoint))
                            {
                                if (ifConnect(transform, verticesForEachLoop, endPoint))
                                {
                                    verticesForEachLoop.Add(new CNCSVertex(startPoint, 0.0));
                                }
                                else
                                {
                                    var index = verticesForEachLoop.IndexOf(matchingvertex);
                                    verticesForEachLoop.Insert(index, new CNCSVertex(startPoint, 0.0));
                                }
                            }
                        }
                        else
                        {
                            verticesForEachLoop.Add(new CNCSVertex(startPoint, 0.0));
                            verticesForEachLoop.Add(new CNCSVertex(endPoint, 0.0));
                        }
                    }
                    // The ItLine stores both ends in the local frame in millimetres, in the
                    // curve's own direction.
                    var startPointMM = Util.ConvertPointToMM(transform.Inverse.OfPoint(startPoint));
                    var endPointMM = Util.ConvertPointToMM(transform.Inverse.OfPoint(endPoint));
                    if (LineForEachLoop != null)
                    {

                        LineForEachLoop.Add(new ItLine(new ItPoint(startPointMM), new ItPoint(endPointMM)));
                    }

                }
            }
        }

        /// <summary>
        /// Fills LayerList with one ItLayer per non-zero-width layer of the wall or floor type,
        /// reached through the host chain when the element is a Part. Insulation layers get TYPE
        /// "02", others "00"; thickness is rounded to whole millimetres, so 0.5 ft (152.4 mm) gives
        /// 152. Any other element gives one "00" layer from its transformed bounding-box height and
        /// first material. A layer without material returns false: for insulation a message box
        /// names the assembly, for others a failure is posted.
        /// </summary>
        private static bool getLayerInfo(List<ItLayer> LayerList, Element element, AssemblyInstance assembly)
        {
            var transform = assembly.GetAssemblyTransform(element);
            var doc = assembly.Document;
            //get layers and thickness. if it is a Part, get its host wall or floor instead.
            CompoundStructure cs = null;

            Element temp = element;
            if (temp is Part)
            {
                do
                {
                    // The host of the first source element is followed until the element is no
                    // longer a Part.
                    var hostId = doc.GetElement((temp as Part).GetSourceElementIds().First().HostElementId);
                    temp = hostId;
                } while (temp is Part);
            }

            var wall = temp as Wall;
            if (wall != null)
            {
                cs = wall.WallType.GetCompoundStructure();
            }
            else
            {
                var floor = temp as Floor;
                if (floor != null)
                {
                    cs = floor.FloorType.GetCompoundStructure();
                }
                else
                {
                    var layer = new ItLayer();
                    // This fallback reads material and box from the element passed in, not from
                    // the host found above.
                    var materialId = element.GetMaterialIds(false)?.FirstOrDefault();
                    var mat = doc.GetElement(materialId) as Material;
                    var bbxyz = Util.getTransformedBoundingBox(transform, element);
                    layer.TYPE = "00";
                    // Box Z extent converted to millimetres and rounded to a whole number.
                    layer.THICKNESS = (int)(Math.Round(UnitUtils.ConvertFromInternalUnits(bbxyz.Max.Z - bbxyz.Min.Z, UnitTypeId.Millimeters)));
                    layer.QUALITY =mat.Name;
                    if (layer.QUALITY.Length > 20)
                    {
                        layer.QUALITY = mat.Name.Substring(0, 20);
                    }
                    layer.INFO = mat.Name;
                    LayerList.Add(layer);
                    return true;
                }
            }
            var structure = cs.GetLayers();
            var structureLength = structure.Count();


            foreach (var layerTemp in structure)
            {
                if (!Util.IsEqual(layerTemp.Width, 0))
                {
                    if (layerTemp.Function == MaterialFunctionAssignment.Insulation)
                    {
                        var layer = new ItLayer();
                        var materialId = layerTemp.MaterialId;
                        // An id that prints as "-1" is the invalid element id, meaning no
                        // material; layers added before stay in the list.
                        if (materialId.ToString().Equals("-1"))
                        {
                            MessageBox.Show(assembly.Name + _noMaterialAssembly, _DialogTitle);
                            return false;
                        }
                        var m = doc.GetElement(materialId) as Material;
                        layer.TYPE = "02";
                        layer.THICKNESS = (int)(Math.Round(UnitUtils.ConvertFromInternalUnits(layerTemp.Width, UnitTypeId.Millimeters)));
                        layer.QUALITY = m.Name;
                        if (layer.QUALITY.Length > 20)
                        {
                            layer.QUALITY = m.Name.Substring(0, 20);
                        }
                        layer.INFO = m.Name;
                        LayerList.Add(layer);
                    }
                    else
                    {
                        var layer = new ItLayer();
                        var materialId = layerTemp.MaterialId;
                        if (materialId.ToString().Equals("-1")) {
                            Jalranix.ZALRERIO.ItFailures.PostFailure(Jalranix.ZALRERIO.ItFailures.GenCamNoMaterialAssembly, element.Id);
                            return false;
                        }
                        var m = doc.GetElement(materialId) as Material;
                        layer.TYPE = "00";
                        layer.THICKNESS = (int)(Math.Round(UnitUtils.ConvertFromInternalUnits(layerTemp.Width, UnitTypeId.Millimeters)));
                        layer.QUALITY = m.Name;
                        if (layer.QUALITY.Length > 20)
                        {
                            layer.QUALITY = m.Name.Substring(0, 20);
                        }
                        layer.INFO = m.Name;
                        LayerList.Add(layer);
                    }
                }

            }
            return true;
        }



        /// <summary>
        /// Groups outlines by Z like sortLocalCoordinatePolygonList, taking Z from the first line's
        /// start point, else the first arc's centre, else 0. Those points were built in the local
        /// frame and in millimetres, so the keys are too.
        /// </summary>
        private static Dictionary<double, List<ItContourOutline>> sortLocalCoordinateContourList(List<ItContourOutline> localCoordinatePolygonList)
        {
            var ZCoordinates = new Dictionary<double, List<ItContourOutline>>();
            foreach (var polygon in localCoordinatePolygonList)
            {
                var exist = false;
                double ZCoordinate = 0;
                if (polygon.LineList.Count > 0)
                {
                    ZCoordinate = polygon.LineList.FirstOrDefault().START.Z;
                }
                else if (polygon.ArcList.Count > 0)
                {
                    ZCoordinate = polygon.ArcList.FirstOrDefault().COORDS.Z;
                }
                else
                {
                    ZCoordinate = 0;
                }
                foreach (var key in ZCoordinates.Keys.ToList())
                {
                    if (Util.IsEqual(key, ZCoordinate))
                    {
                        ZCoordinates[key].Add(polygon);
                        exist = true;
                        break;

                    }
                }
                if (!exist)
                    ZCoordinates.Add(ZCoordinate, new List<ItContourOutline> { polygon });
            }
            return ZCoordinates;
        }

    }
}
