/*
 * Converts a precast assembly, or a loose group of reinforcement elements, into export trees in
 * two formats: PXML (CNCOrder, CNCProduct, CNCSlab, CNCOutline, CNCSteel) and UXML (ItOrder,
 * ItSlabDate, ItSlabdatePart and their parts). The constructor that is called fixes the mode and
 * the shared transform, and every later geometry call hands that same transform to
 * GetOutlineGeometry or GetSteelGeometry. FeedIn methods build a whole tree bottom-up, slab before
 * product before order, and store it in the public fields. The Raw methods return single pieces
 * for callers that assemble a tree themselves. The Revit document is held statically and shared by
 * all instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.Exceptions;
using CNCExport.Entity;
using CNCExport.Utils;
using CNCExport.UniCAMEntity700;
using CNCExport.Utils.GeometryUtils;
using CNCExport.Utils.ElementUtils;
using CNCExport.Utils.AssemblyUtils;

namespace CNCExport.Factory
{
    /// <summary>
    /// Holds one export run. The constructor used decides whether Assembly and element are filled,
    /// or rebarList, couplerList and rebarBBox are. The FeedIn methods then write their results
    /// into Order and documentInfo (PXML) or ORDER and DOCUMENT (UXML).
    /// </summary>
    public class DataFactory
	{
        /// <summary>
        /// Static, so it is shared by every DataFactory instance. Each constructor that finds a
        /// document overwrites it, and every document lookup in this class (GetElement,
        /// ProjectInformation, Title, Application) reads whichever document was set last.
        /// </summary>
        private static Document myRevitDoc;
        /// <summary>
        /// Null after the loose-rebar constructor. Every method that reads Assembly (its name, its
        /// parameters, its view sheets or its steel) therefore needs the assembly constructor to
        /// have been used.
        /// </summary>
        public Autodesk.Revit.DB.AssemblyInstance Assembly;
        /// <summary>
        /// Path, area, fabric and plain rebar elements taken from the loose element list. Only the
        /// loose-rebar constructor fills it, and the UXML steel loops read it when element is null.
        /// </summary>
        public List<Autodesk.Revit.DB.Element> rebarList;
        /// <summary>
        /// Couplers from the loose element list. The rebar-only feeds export each of them as a
        /// mount part rather than as a bar.
        /// </summary>
        public List<Autodesk.Revit.DB.Element> couplerList;
        /// <summary>
        /// Box around all loose rebars and couplers, as Util.getTransformedBoundingBox returns it
        /// for the transform's axes. Its Min becomes the transform origin, and its extents become
        /// the rebar cage's length, width and thickness.
        /// </summary>
        public BoundingBoxXYZ rebarBBox;
        /// <summary>
        /// Local frame that every geometry call receives. Exported points and placement coordinates
        /// are derived from it, so output is relative to the element or to the rebar cage corner.
        /// </summary>
        public Transform transform;
        /// <summary>
        /// Main precast element of the assembly, or null in loose-rebar mode.
        /// FeedInUnitechnikFabricArea and FeedInUnitechnikRodstocks use that null to read rebarList
        /// instead of the assembly steel.
        /// </summary>
        public Autodesk.Revit.DB.Element element;

        /// <summary>
        /// PXML document header, replaced by FeedInData and FeedInPXMLRebarData when they complete.
        /// </summary>
        public CNCDocInfo documentInfo = new CNCDocInfo();
        /// <summary>
        /// PXML order tree. It starts empty and is replaced only when a PXML feed gets past its
        /// failure checks.
        /// </summary>
        public CNCOrder Order = new CNCOrder();

        /// <summary>
        /// UXML document header, replaced by the UXML feeds with one created for the requested
        /// version string.
        /// </summary>
        public ItDocument DOCUMENT = new ItDocument();
        /// <summary>
        /// UXML order tree, built by FeedInUXMLData or FeedInUXMLRebarData.
        /// </summary>
        public ItOrder ORDER = new ItOrder();

        /// <summary>
        /// Creates the factory for the given assembly.
        /// When no structural framing element is given, it is taken from the assembly.
        /// </summary>
        /// <param name="assembly"></param>
        public DataFactory(AssemblyInstance assembly, Autodesk.Revit.DB.Element sfElem = null)
        {
            // Stored first because the element fallback and the transform lookup both go through
            // the assembly.
            Assembly = assembly;
            // Because the field is static, this also changes the document seen by any other
            // factory instance.
            myRevitDoc = assembly.Document;

            // An explicitly passed element wins. Otherwise the structural framing member is used,
            // and when there is none the first member id is used.
            if (sfElem != null)
            {
                element = sfElem;
            }
            else
            {
                // get structural element
                element = Assembly.GetStructuralFramingElement();
                // If the assembly doesn't have any structural framing, get the first element
                if (element == null)
                {
                    // First throws InvalidOperationException on an empty collection, so this
                    // fallback needs the assembly to report at least one member id.
                    ICollection<ElementId> elemIdList = assembly.GetMemberIds();
                    element = myRevitDoc.GetElement(elemIdList.First());
                }
            }

            // Get transformation matrix from assembly data
            transform = Assembly.GetAssemblyTransform(element);
        }
        /// <summary>
        /// constructor for loose rebar cage table export plugin
        /// </summary>
        /// <param name="elemList"></param>
        public DataFactory(List<Autodesk.Revit.DB.Element> elemList, Transform trans)
        {
            // create Document as common to create other sub data
            if (elemList.Count > 0)
                myRevitDoc = elemList.First().Document;

            // With an empty element list the static document keeps whatever an earlier factory
            // set. The collectors below are limited to these ids, so only the elements passed in
            // are sorted.
            List<ElementId> idList = new List<ElementId>();

            foreach (Autodesk.Revit.DB.Element elem in elemList)
                idList.Add(elem.Id);

            // Five reinforcement categories count as rebar. Couplers are collected separately so
            // they can be exported as mount parts instead of bars.
            ElementMulticategoryFilter categoryFilter = new ElementMulticategoryFilter(new List<BuiltInCategory>()
            {
                BuiltInCategory.OST_PathRein,
                BuiltInCategory.OST_AreaRein,
                BuiltInCategory.OST_FabricAreas,
                BuiltInCategory.OST_FabricReinforcement,
                BuiltInCategory.OST_Rebar
            });

            // Two separate collectors are needed because a FilteredElementCollector narrows itself
            // with each filter applied, so one collector could not yield both the category set and
            // the coupler category.
            var rebarGetter = new FilteredElementCollector(myRevitDoc, idList).WherePasses(categoryFilter);
            var couplerGetter = new FilteredElementCollector(myRevitDoc, idList).OfCategory(BuiltInCategory.OST_Coupler);

            // ToList materialises both collectors into the element lists kept on the factory.
            rebarList = rebarGetter.ToList();
            couplerList = couplerGetter.ToList();
            
            // create transform matrix

            // if there is a transformation based on grid (beam),
            // transform the fabric to the raw position And get the BBox.
            if (trans != null)
            {
                // Only the axes of the given transform are copied and its origin is dropped. The
                // box can then be measured in the rotated axes before the origin is chosen from
                // it.
                transform = Transform.Identity;
                transform.BasisX = trans.BasisX;
                transform.BasisY = trans.BasisY;
                transform.BasisZ = trans.BasisZ;

                // The box covers rebars and couplers together, so couplers that stick out still
                // lie inside the cage extents.
                rebarBBox = Util.getTransformedBoundingBox(transform, rebarList.Concat(couplerList).ToList());
                // With the origin still at zero, OfPoint only rotates the box minimum back into
                // model axes, and that point becomes the origin, so the cage corner is the local
                // zero. Example: BasisX (0,1,0), BasisY (-1,0,0) and Min (2,3,0) give origin
                // 2·(0,1,0) + 3·(-1,0,0) = (-3,2,0).
                XYZ origin = transform.OfPoint(rebarBBox.Min);
                transform.Origin = origin;
            }
            else
            {
                // Without a given transform the model axes are kept, and only the origin moves.
                transform = Transform.Identity;
                rebarBBox = Util.getTransformedBoundingBox(transform, rebarList.Concat(couplerList).ToList());
                // Identity leaves Min unchanged, so the origin equals rebarBBox.Min.
                XYZ origin = transform.OfPoint(rebarBBox.Min);
                // The translation assigned just after carries the same origin with identity axes,
                // so the lowest corner of the cage again becomes the local zero.
                transform.Origin = origin;

                //lock the transformation of rebar group and coupler to the origin position (minpoint of rebar bounding box)
                transform = Transform.CreateTranslation(rebarBBox.Min);
            }
        }


		#region New PXML feed function
		/// <summary>
        /// add all data by the given assembly instance
        /// </summary>
        /// <returns>true if feed in succeed</returns>
        public bool FeedInData()
		{
			// add all data into order
			var lotOutlines = new List<CNCOutline>();
			// FeedInSteelList fills this list with rebars it hands back as mount parts, and
			// FeedInOutLineList reads it. The steel step must therefore run before the outline
			// step.
			var mountpartRebar = new List<Autodesk.Revit.DB.Element>();

            // gather all steel elements
            List<CNCSteel> steelList = new List<CNCSteel>();
            // Each rebar system, fabric sheet or other steel element of the assembly yields one
            // CNCSteel entry.
            steelList.AddRange(FeedInSteelList(mountpartRebar));      

            // When no lot outline is found the method stops here, and Order and documentInfo keep
            // their previous values. slabWeight is produced by the same outline call and later
            // scales into the slab weight.
            if (!FeedInOutLineList(lotOutlines, mountpartRebar, out double slabWeight))
                return false;

			// The tree is built bottom-up: the slab from outlines and steel, the product around
			// the slab, and the order around the product. FeedInProductData reads the slab's
			// sizes, so FeedInSlabData must run before it.
			var slabData = new CNCSlab(lotOutlines, steelList);
			FeedInSlabData(slabData, slabWeight);

			var productData = new CNCProduct(slabData);

			FeedInProductData(productData);

			// Order is replaced only on this successful path, after the product has been filled.
			Order = new CNCOrder(productData);
			FeedInOrderData(Order);

			documentInfo = new CNCDocInfo("1", "3");

			return true;
		}
		/// <summary>
		/// Seperated from FeedInData() for rebar export
		/// </summary>
		public CNCSlab CreatePXMLCNCSlabDataRaw(List<CNCOutline> outlines, List<CNCSteel> rebar, BoundingBoxXYZ elementBBox,
									BoundingBoxXYZ ironBBox, double slabWeight)
		{
			// Both boxes must already be in the transform's frame, because they are compared axis
			// by axis. Assembly and element are read, so this needs the assembly constructor.
			var slabData = new CNCSlab(outlines, rebar);

			slabData.SlabNo = Assembly.Name;
			slabData.PartType = Util.GetProductType(element);

			// Start from the element box and widen each side wherever the steel box reaches
			// further.
			double minX = elementBBox.Min.X;
			double minY = elementBBox.Min.Y;
			double minZ = elementBBox.Min.Z;

			double maxX = elementBBox.Max.X;
			double maxY = elementBBox.Max.Y;
			double maxZ = elementBBox.Max.Z;

			// Example: element X from 0 to 10 ft and steel X from -0.5 to 10.2 ft give minX -0.5
			// and maxX 10.2. Sides the steel does not pass keep the element value.
			if (ironBBox.Min.X < elementBBox.Min.X)
				minX = ironBBox.Min.X;
			if (ironBBox.Min.Y < elementBBox.Min.Y)
				minY = ironBBox.Min.Y;
			if (ironBBox.Min.Z < elementBBox.Min.Z)
				minZ = ironBBox.Min.Z;

			if (ironBBox.Max.X > elementBBox.Max.X)
				maxX = ironBBox.Max.X;
			if (ironBBox.Max.Y > elementBBox.Max.Y)
				maxY = ironBBox.Max.Y;
			if (ironBBox.Max.Z > elementBBox.Max.Z)
				maxZ = ironBBox.Max.Z;

			// Length, width and thickness come from the element box alone. They are converted from
			// feet, Revit's internal length unit, to millimetres and rounded; for example 9.84252
			// ft × 304.8 gives 3000 mm.
			slabData.MaxLength = Math.Round(UnitUtils.ConvertFromInternalUnits(elementBBox.Max.X - elementBBox.Min.X, UnitTypeId.Millimeters));
			slabData.MaxWidth = Math.Round(UnitUtils.ConvertFromInternalUnits(elementBBox.Max.Y - elementBBox.Min.Y, UnitTypeId.Millimeters));
			slabData.ProductionThickness = Math.Round(UnitUtils.ConvertFromInternalUnits(elementBBox.Max.Z - elementBBox.Min.Z, UnitTypeId.Millimeters));

			// Each projection is how far the steel reaches past the element on that side in X or
			// Y. Continuing the example, left is 0.5 ft and right 0.2 ft, which convert to 152.4
			// mm and 60.96 mm.
			double IronProjectionLeft = Math.Abs(minX - elementBBox.Min.X);
			double IronProjectionRight = Math.Abs(maxX - elementBBox.Max.X);
			double IronProjectionTop = Math.Abs(maxY - elementBBox.Max.Y);
			double IronProjectionBottom = Math.Abs(minY - elementBBox.Min.Y);

			// The projections are stored unrounded, unlike the rounded dimensions above.
			slabData.IronProjectionBottom = UnitUtils.ConvertFromInternalUnits(IronProjectionBottom, UnitTypeId.Millimeters);
			slabData.IronProjectionLeft = UnitUtils.ConvertFromInternalUnits(IronProjectionLeft, UnitTypeId.Millimeters);
			slabData.IronProjectionRight = UnitUtils.ConvertFromInternalUnits(IronProjectionRight, UnitTypeId.Millimeters);
			slabData.IronProjectionTop = UnitUtils.ConvertFromInternalUnits(IronProjectionTop, UnitTypeId.Millimeters);

			// Mapping the transform's own origin through its inverse lands on the local origin, so
			// X, Y and Z come out as zero apart from floating-point rounding.
			XYZ transPosition = transform.Inverse.OfPoint(transform.Origin);

			slabData.X = transPosition.X;
			slabData.Y = transPosition.Y;
			slabData.Z = transPosition.Z;

			// Weight
			slabData.SlabWeight = slabWeight * 1000;

			// The weight passed in has just been scaled by 1000, so 2.4 becomes 2400. The area
			// below starts from zero and stays zero when there is no lot outline.
			double area = 0.0;

			// Only outlines typed "lot" contribute, and within them only shapes not flagged as
			// cutouts. Their millimetre vertices are converted to metre values before
			// Util.getPolygonArea measures them.
			foreach(var outline in slabData.Outline)
			{
				if(outline.type.Equals("lot"))
				{
					foreach(var shape in outline.Shape)
					{
						if (!shape.Cutout)
							area += Util.getPolygonArea(Util.convertCNCSVertexInMeterfromMM((shape.SVertex)));
					}
				}
			}
			slabData.SlabArea = area;

			return slabData;
		}
		/// <summary>
		/// Any list has more than one shape, only the shape isCutout false that has the largest area will be transformed to the Lot
		/// otherwise, find the largest area solid among them is transfromed to Lot, the others are Layers
		/// </summary>
		public List<CNCOutline> CreatePXMLLotOutlinesRaw(string name, out double slabWeight, 
			Dictionary<Solid, Tuple<string, double, bool>> LayerDictionary, 
			string concreteQuality = "", string concretingMode = "")
		{
			// The out parameter must be assigned before the try block, because it has to hold a
			// value on every exit, including the catch path.
			slabWeight = 0.0;
			List<CNCOutline> outlines = new List<CNCOutline>();
			List<Autodesk.Revit.DB.Element> mountPartRebar = new List<Autodesk.Revit.DB.Element>();
			try
			{
				List<CNCSolid> tempSolidList = new List<CNCSolid>();
				List<CNCSolid> cncSolidList = new List<CNCSolid>();

				// The layer solids are converted into CNCSolid records using the shared transform.
				// Only the returned list is iterated below.
				tempSolidList = GetOutlineGeometry.createCNCSolidListRaw(LayerDictionary,
					transform, cncSolidList);

				foreach (var cncSolid in tempSolidList)
				{

					// Weight accumulates each solid's volume times its unit weight; a solid of
					// volume 0.5 and unit weight 2.5 adds 1.25.
					slabWeight += cncSolid.volume * cncSolid.unitWeight;

					List<CNCShape> cNCShapeList = new List<CNCShape>();
					// A CNCSolid can carry several vertex loops. They are converted to millimetres
					// before any shape is built from them.
					var shapeListInMM = Util.convertCNCSVertexInMM(cncSolid.vertextList);
					//if list has only single shape
					if (shapeListInMM.Count == 1)
					{
						// A single loop is always written as the solid outline and never as a
						// cutout.
						List<CNCSVertex> vertices = shapeListInMM.FirstOrDefault();
						cNCShapeList.Add(new CNCShape(false, vertices));
					}
					//if list has more than one shape, only the shape isCutout false that has the largest area -> Lot
					else
					{
						// With several loops, the loop of largest area becomes the outline and
						// every other loop becomes a cutout. For example, loops of 6, 0.2 and 0.1
						// keep the 6 loop solid and mark the two small ones as openings. Areas are
						// compared on metre values, but the shapes keep their millimetre vertices.
						double maxArea = 0.0;
						List<CNCSVertex> verticesForLot = new List<CNCSVertex>();
						foreach (var shape in shapeListInMM)
						{
							double area = Util.getPolygonArea(Util.convertCNCSVertexInMeterfromMM(shape));
							// A strict greater-than keeps the first of two equally large loops. If
							// no loop has a positive area, verticesForLot stays the new empty
							// list, and every loop below is marked as a cutout.
							if (area > maxArea)
							{
								verticesForLot = shape;
								maxArea = area;
							}
						}
						foreach (var shape in shapeListInMM)
						{
							// List Equals compares references, so only the exact list instance
							// picked above becomes the outline. Another loop with identical
							// vertices still becomes a cutout.
							if (shape.Equals(verticesForLot))
							{
								cNCShapeList.Add(new CNCShape(false, shape));
							}
							else
							{
								cNCShapeList.Add(new CNCShape(true, shape));
							}
						}
					}

					// The start height is converted from feet to millimetres, then set to exactly
					// zero when Util.IsEqual reports it equal to zero. Tiny floating residues
					// therefore do not appear as a start offset.
					double height = UnitUtils.ConvertFromInternalUnits(cncSolid.startingHeight, UnitTypeId.Millimeters);
					if (Util.IsEqual(height, 0.0))
						height = 0.0;
					// Every solid becomes its own outline of type "lot" under the given name,
					// carrying its height, volume, unit weight and layer.
					outlines.Add(new CNCOutline(name, "lot", height, 
						cncSolid.height, cncSolid.volume, cncSolid.unitWeight, 
						cncSolid.layer, cNCShapeList));

					// Concreting mode and quality are set after construction on the outline just
					// added. The quality is taken from the solid's layer value.
					outlines.Last().ConcretingMode = concretingMode;
					outlines.Last().ConcreteQuality = cncSolid.layer;
				}

				return outlines;
			}
			catch (Exception e)
			{
				// Any exception is shown in a message box, and the outlines built so far are
				// returned. slabWeight then holds only the weight of those solids.
				MessageBox.Show(e.ToString());
				return outlines;
			}
		}
		public CNCProduct CreatePXMLCNCProductRaw(CNCProduct productData, string prodNo, string productType, int pieceCount)
		{
			// productData must already hold its slab with ProductionThickness, MaxWidth and
			// MaxLength set, because all three are read here.
			productData.ElementNo = prodNo;
			productData.ProductType = productType;
			productData.TotalThickness = productData.Slab.ProductionThickness;
			productData.PieceCount = pieceCount;

			// get point 1
			XYZ p1 = transform.Origin;
			p1 = new XYZ(UnitUtils.ConvertFromInternalUnits(p1.X, UnitTypeId.Millimeters),
						UnitUtils.ConvertFromInternalUnits(p1.Y, UnitTypeId.Millimeters),
						UnitUtils.ConvertFromInternalUnits(p1.Z, UnitTypeId.Millimeters));
			// P1 is the transform origin in millimetres. P2 and P3 step from it along the
			// transform's Y and X axes by the slab width and length, so the three points fix both
			// position and orientation. Example: P1 (1000, 2000, 0), BasisX (1,0,0), BasisY
			// (0,1,0), width 2400 and length 6000 give P2 (1000, 4400, 0) and P3 (7000, 2000, 0).
			XYZ newP1 = Util.ConvertPointToMM(transform.Origin);

			// get point 2
			XYZ newP2 = newP1 + transform.BasisY * productData.Slab.MaxWidth;

			// get point 3
			XYZ newP3 = newP1 + transform.BasisX * productData.Slab.MaxLength;

			// The three points are stored component by component on the product.
			productData.P1X = newP1.X;
			productData.P1Y = newP1.Y;
			productData.P1Z = newP1.Z;

			productData.P2X = newP2.X;
			productData.P2Y = newP2.Y;
			productData.P2Z = newP2.Z;

			productData.P3X = newP3.X;
			productData.P3Y = newP3.Y;
			productData.P3Z = newP3.Z;

			return productData;
		}
		public CNCOrder CreatePXMLOrderRaw(CNCOrder orderData, string OrderNo, 
			string storey, string fabricatorNotes, string[] GenericInfo)
		{
			// Storey comes from the argument when it is non-empty, otherwise from the element's
			// level name, otherwise from the text of its "Work Plane" parameter. If all three are
			// empty, Storey keeps what orderData already held. The fallbacks read element, so they
			// need the assembly constructor.
			if ((storey != null) && (!storey.Equals("")))
			{
				orderData.Storey = storey;
			}
			else
			{
				Autodesk.Revit.DB.Element level = element.Level2();
				if ((level != null) && (level.Name != null) && (!level.Name.Equals("")))
				{
					orderData.Storey = level.Name;
				}
				else 
				{
					Autodesk.Revit.DB.Parameter workPlane = element.LookupParameter("Work Plane");
					if ((workPlane != null) && (workPlane.AsString() != null) && (!workPlane.AsString().Equals("")))
					{
						string levelString = workPlane.AsString();
						orderData.Storey = levelString;
					}
				}
			}

			orderData.OrderNo = OrderNo;
			// Drawing number, author, date and revision all come from the assembly's associated
			// view sheet through Util.GetRevisionData.
			ViewSheet viewSheet = Assembly.GetAssociatedAssemblyViewSheets();
			(orderData.DrawingNumber, orderData.DrawingAuthor, orderData.DrawingDate, orderData.DrawingRevision) = Util.GetRevisionData(viewSheet);

			// Notes and generic values are applied only when exactly 20 values arrive. With null
			// or any other length, Comment and all twenty fields keep their previous values.
			if ((GenericInfo != null) && (GenericInfo.Length.Equals(20)))
			{
                orderData.Comment = fabricatorNotes;

                orderData.GenericOrderInfo01 = GenericInfo[0];
                orderData.GenericOrderInfo02 = GenericInfo[1];
                orderData.GenericOrderInfo03 = GenericInfo[2];
                orderData.GenericOrderInfo04 = GenericInfo[3];
                orderData.GenericOrderInfo05 = GenericInfo[4];
                orderData.GenericOrderInfo06 = GenericInfo[5];
                orderData.GenericOrderInfo07 = GenericInfo[6];
                orderData.GenericOrderInfo08 = GenericInfo[7];
                orderData.GenericOrderInfo09 = GenericInfo[8];
                orderData.GenericOrderInfo10 = GenericInfo[9];
                orderData.GenericOrderInfo11 = GenericInfo[10];
                orderData.GenericOrderInfo12 = GenericInfo[11];
                orderData.GenericOrderInfo13 = GenericInfo[12];
                orderData.GenericOrderInfo14 = GenericInfo[13];
                orderData.GenericOrderInfo15 = GenericInfo[14];
                orderData.GenericOrderInfo16 = GenericInfo[15];
                orderData.GenericOrderInfo17 = GenericInfo[16];
                orderData.GenericOrderInfo18 = GenericInfo[17];
                orderData.GenericOrderInfo19 = GenericInfo[18];
                orderData.GenericOrderInfo20 = GenericInfo[19];
			}

            // Fields 1 to 12 that are still null get defaults. Fields 1, 3, 5 and 9 take the
            // project name, address, organisation name and client name; the others take an empty
            // string. Fields 13 to 20 may stay null.
            if (orderData.GenericOrderInfo01 == null)
                orderData.GenericOrderInfo01 = myRevitDoc.ProjectInformation.Name;
            if (orderData.GenericOrderInfo02 == null)
                orderData.GenericOrderInfo02 = "";
            if (orderData.GenericOrderInfo03 == null)
                orderData.GenericOrderInfo03 = myRevitDoc.ProjectInformation.Address;
            if (orderData.GenericOrderInfo04 == null)
                orderData.GenericOrderInfo04 = "";
            if (orderData.GenericOrderInfo05 == null)
                orderData.GenericOrderInfo05 = myRevitDoc.ProjectInformation.OrganizationName;
            if (orderData.GenericOrderInfo06 == null)
                orderData.GenericOrderInfo06 = "";
            if (orderData.GenericOrderInfo07 == null)
                orderData.GenericOrderInfo07 = "";
            if (orderData.GenericOrderInfo08 == null)
                orderData.GenericOrderInfo08 = "";
            if (orderData.GenericOrderInfo09 == null)
                orderData.GenericOrderInfo09 = myRevitDoc.ProjectInformation.ClientName;
            if (orderData.GenericOrderInfo10 == null)
                orderData.GenericOrderInfo10 = "";
            if (orderData.GenericOrderInfo11 == null)
                orderData.GenericOrderInfo11 = "";
            if (orderData.GenericOrderInfo12 == null)
                orderData.GenericOrderInfo12 = "";

            // Application name and id are read from the running add-in, and the version from the
            // loader helper. FeedInOrderData writes fixed strings for the same three fields
            // instead.
            orderData.ApplicationName = myRevitDoc.Application.ActiveAddInId.GetAddInNameFromDocument(myRevitDoc);
            orderData.ApplicationGUID = myRevitDoc.Application.ActiveAddInId.GetGUID().ToString();
            orderData.ApplicationVersion = Jalranix.ZALRERIO.AssemblyLoader.GetCAMFileVersion();

            return orderData;
        }
        /// <summary>
        /// Update Mountpart export by rebar overlap function
        /// </summary>
        /// <param name="mountpart"></param>
        public CNCOutline CreatePXMLMountPartRaw(Autodesk.Revit.DB.Element mountpart,
			BoundingBoxXYZ bb = null)
		{
            // The shared transform is passed so the mount part outline is built in the same frame
            // as the slab. A null bb is handed on as given.
            return GetOutlineGeometry.CreateCNCMountPart(mountpart, transform, bb);
        }
        /// <summary>
        /// create CNC mountpart outline from the given multi segments element group
        /// </summary>
        /// <param name="mountpart">Revit Element(s) as multisegment outline</param>
        public CNCOutline CreatePXMLMountPartRawFromComposite(List<Autodesk.Revit.DB.Element> mountpart,
			BoundingBoxXYZ bb = null)
		{
			// When no box is supplied, one is computed over every element of the group. The
			// outline then spans all segments, even though its geometry is built from the first
			// element only.
			BoundingBoxXYZ boundingBox = bb;

			if (bb == null)
				boundingBox = Util.getTransformedBoundingBox(transform, mountpart);

			// First throws InvalidOperationException on an empty list, so the group must contain
			// at least one element.
			return GetOutlineGeometry.CreateCNCMountPart(mountpart.First(), transform, boundingBox);
		}

		/// <summary>
		/// Without Assembly and use to get one of the rebars in rebar array as a rebar from rebar export plugin.
		/// </summary>
		public CNCSteel CreatePXMLMeshRaw(List<Tuple<double, List<Curve>>> bars, double bendRadius, string name, bool mesh = false)
		{
			// Each tuple pairs a double with the curves of one bar. The tuples and the bend radius
			// go to GetSteelGeometry together with the shared transform and the mesh flag.
			return GetSteelGeometry.CreatePXMLSteelMeshRaw(name, bars, transform, bendRadius, mesh);
		}
		#endregion
		#region New UXML feed function

		/// <summary>
		/// create mountpart outline from the given element
		/// </summary>
		/// <param name="mountpart">Revit Element as the mountpart</param>
		public CNCExport.UniCAMEntity700.ItMountpart CreateUXMLMountPartRaw(Autodesk.Revit.DB.Element mountpart,
			BoundingBoxXYZ bb = null)
		{
			// Same as CreatePXMLMountPartRaw, but it produces the UXML mount part type.
			return GetOutlineGeometry.CreateItMountPart(mountpart, transform, bb);
		}
		/// <summary>
		/// create cncMountpart outline from the given multi segments element group
		/// </summary>
		/// <param name="mountpart">Revit Element(s) as multisegment outline</param>
		public CNCExport.UniCAMEntity700.ItMountpart CreateUXMLMountPartRawFromComposite(
			List<Autodesk.Revit.DB.Element> mountpart, BoundingBoxXYZ bb = null)
		{
			// As in the PXML variant, the box covers all segments and the geometry comes from the
			// first one. An empty list makes First throw.
			BoundingBoxXYZ boundingBox = bb;

			if (bb == null)
				boundingBox = Util.getTransformedBoundingBox(transform, mountpart);

			return GetOutlineGeometry.CreateItMountPart(mountpart.First(), transform, boundingBox);
		}
		public CNCExport.UniCAMEntity700.ItRodstock CreateUXMLRodstockRaw(IList<Curve> cvlist, double bendRadius, double diameter,
			string quality, out bool bMountpart, double hookAngle0 = 0.0, double hookAngle1 = 0.0, double hookLength0 = 0.0, double hookLength1 = 0.0)
		{
			// The initial false is replaced by the callee's out value. The null argument and the
			// hook angles and lengths, which default to zero, are passed through unchanged.
			bMountpart = false;
			return GetSteelGeometry.CreateSingleUXMLBar(transform, cvlist, bendRadius, diameter, quality, out bMountpart, null,
				hookAngle0, hookAngle1, hookLength0, hookLength1);
		}
		public CNCExport.UniCAMEntity700.ItSteelMat CreateUXMLMeshRaw(string name, XYZ min, double length, double width, string quality,
			List<Tuple<double, List<Curve>>> wires, out bool bMountpart)
		{
			// bMountpart is again overwritten by the callee. min, length and width describe the
			// mat and are passed on unchanged together with the shared transform.
			bMountpart = false;
			return GetSteelGeometry.CreateUnitechnikFabricRaw(name, min, length, width, quality, wires,
				transform, out bMountpart);
		}
		/// <summary>
		/// create UXML OrderData from given dataset
		/// </summary>
		/// <param name="orderNo">Operation ID</param>
		/// <param name="slabData">current UXML SlabData</param>
		/// <returns>new UXML OrderData</returns>
		public CNCExport.UniCAMEntity700.ItOrder CreateUXMLOrderDataRaw(string orderNo,
			CNCExport.UniCAMEntity700.ItSlabDate slabData)
		{
			// A fresh order is built on each call. Project title, site and owner come from the
			// static document and its project information.
			CNCExport.UniCAMEntity700.ItOrder orderData = new CNCExport.UniCAMEntity700.ItOrder();
			orderData.ORDER_NO = orderNo;

			CNCExport.UniCAMEntity700.ItProject projectData = new CNCExport.UniCAMEntity700.ItProject(myRevitDoc.Title);
			CNCExport.UniCAMEntity700.ItBuildingSite siteData = new CNCExport.UniCAMEntity700.ItBuildingSite();
			siteData.NAME = myRevitDoc.ProjectInformation.Name;
			siteData.STREET = myRevitDoc.ProjectInformation.Address;
			siteData.PLACE = myRevitDoc.ProjectInformation.OrganizationName;
			CNCExport.UniCAMEntity700.ItBuildingOwner ownerData = new CNCExport.UniCAMEntity700.ItBuildingOwner();
			ownerData.NAME = myRevitDoc.ProjectInformation.ClientName;

			orderData.PROJECT = projectData;
			orderData.BUILDING_SITE = siteData;
			orderData.BUILDING_OWNER = ownerData;
			orderData.SLABDATE = slabData;
			return orderData;
		}
		/// <summary>
		/// create UXML SlabdatePart from the given raw dataset
		/// </summary>
		public CNCExport.UniCAMEntity700.ItSlabdatePart CreateUXMLSlabdatePartRaw(string productType, double slabWeight, 
            BoundingBoxXYZ elemBB, BoundingBoxXYZ steelBB, 
			ItContours contours, ItCutouts cutouts, ItMountparts mountparts, 
			ItRodstocks rodstocks, ItReinforcement reinforcement, 
			List<CNCExport.UniCAMEntity700.ItLayer> layers)
		{
			CNCExport.UniCAMEntity700.ItSlabdatePart slabdatePart = new CNCExport.UniCAMEntity700.ItSlabdatePart();
			
			// Only product codes of at most two characters are written; "01" is kept, while "WALL"
			// leaves PRODUCT at its default. A null productType throws here.
			if(productType.Length <= 2)
				slabdatePart.PRODUCT = productType;

			slabdatePart.ELEMENT_WEIGHT = slabWeight;

			double area = 0.0;

			// contours must not be null, because its CONTOUR list is read before the null checks
			// further down. The area is that of the first contour, or zero when the list is empty.
			if (contours.CONTOUR.Count > 0)
			{
				area = contours.CONTOUR.First().AREA;
			}
			slabdatePart.ELEMENT_AREA = area;

			// Same widening as for the PXML slab: start from the element box and extend each side
			// that the steel box passes.
			double minX = elemBB.Min.X;
			double minY = elemBB.Min.Y;
			double minZ = elemBB.Min.Z;
			double maxX = elemBB.Max.X;
			double maxY = elemBB.Max.Y;
			double maxZ = elemBB.Max.Z;

			if (steelBB.Min.X < elemBB.Min.X)
				minX = steelBB.Min.X;
			if (steelBB.Min.Y < elemBB.Min.Y)
				minY = steelBB.Min.Y;
			if (steelBB.Min.Z < elemBB.Min.Z)
				minZ = steelBB.Min.Z;

			if (steelBB.Max.X > elemBB.Max.X)
				maxX = steelBB.Max.X;
			if (steelBB.Max.Y > elemBB.Max.Y)
				maxY = steelBB.Max.Y;
			if (steelBB.Max.Z > elemBB.Max.Z)
				maxZ = steelBB.Max.Z;

			// Sizes come from the element box only, converted to millimetres, rounded and cast to
			// int. Math.Round rounds halves to even, so 1234.5 mm becomes 1234 and 1235.5 becomes
			// 1236.
			slabdatePart.MAX_WIDTH = (int)Math.Round(UnitUtils.ConvertFromInternalUnits(elemBB.Max.Y - elemBB.Min.Y, UnitTypeId.Millimeters));
			slabdatePart.MAX_LENGTH = (int)Math.Round(UnitUtils.ConvertFromInternalUnits(elemBB.Max.X - elemBB.Min.X, UnitTypeId.Millimeters));
			slabdatePart.PRODUCTION_THICKNESS = (int)Math.Round(UnitUtils.ConvertFromInternalUnits(elemBB.Max.Z - elemBB.Min.Z, UnitTypeId.Millimeters));

			// Each projection is the distance the steel reaches past the element on that side, and
			// zero where it stays inside.
			double IronProjectionLeft = Math.Abs(minX - elemBB.Min.X);
			double IronProjectionRight = Math.Abs(maxX - elemBB.Max.X);
			double IronProjectionTop = Math.Abs(maxY - elemBB.Max.Y);
			double IronProjectionBottom = Math.Abs(minY - elemBB.Min.Y);

			// The ItIronProjection arguments go in the order left, right, bottom, top.
			CNCExport.UniCAMEntity700.ItIronProjection iha = new CNCExport.UniCAMEntity700.ItIronProjection(
												UnitUtils.ConvertFromInternalUnits(IronProjectionLeft, UnitTypeId.Millimeters),
												UnitUtils.ConvertFromInternalUnits(IronProjectionRight, UnitTypeId.Millimeters),
												UnitUtils.ConvertFromInternalUnits(IronProjectionBottom, UnitTypeId.Millimeters),
												UnitUtils.ConvertFromInternalUnits(IronProjectionTop, UnitTypeId.Millimeters));

			slabdatePart.IRON_PROJECTION = iha;

			// Null arguments are skipped, which leaves the defaults of a new ItSlabdatePart in
			// place.
			if(layers != null)
				slabdatePart.LAYER = layers;

			// The zero offset is always the local origin.
			slabdatePart.ZERO_OFFSET = new CNCExport.UniCAMEntity700.ItPoint(new XYZ());

			if(contours != null)
				slabdatePart.CONTOURS = contours;

			if(cutouts != null)
				slabdatePart.CUTOUTS = cutouts;
			if(mountparts != null)
				slabdatePart.MOUNTPARTS = mountparts;
			if(rodstocks != null)
				slabdatePart.RODSTOCKS = rodstocks;
			if(reinforcement != null)
				slabdatePart.REINFORCEMENT = reinforcement;

			return slabdatePart;
		}

		/// <summary>
		/// create UXML SlabDate from the given raw dataset
		/// </summary>
		public CNCExport.UniCAMEntity700.ItSlabDate CreateUXMLSlabDateRaw(string prodNo, string level, CNCExport.UniCAMEntity700.ItSlabdatePart slabdatePart)
		{
			CNCExport.UniCAMEntity700.ItSlabDate slabData = new CNCExport.UniCAMEntity700.ItSlabDate();

			// PRODUCT_ADDITION is fixed to "00".
			slabData.ELEMENT = prodNo;
			slabData.PRODUCT_ADDITION = "00";
			slabData.STOREY = level;
			// Storey text is cut to its first four characters, so "Level 1" becomes "Leve". Null
			// or shorter names pass unchanged.
			if ((slabData.STOREY != null) && (slabData.STOREY.Length > 4))
			{
				slabData.STOREY = slabData.STOREY.Substring(0, 4);
			}

			// Drawing data comes from the assembly's view sheet, so this method needs the assembly
			// constructor.
			ViewSheet viewSheet = Assembly.GetAssociatedAssemblyViewSheets();
			(slabData.DRAWING_NUMBER, slabData.CREATOR, slabData.SCETCH_DATE, slabData.REVISION_NUMBER) = Util.GetRevisionData(viewSheet);

			// sub data
			slabData.THICKNESS = slabdatePart.PRODUCTION_THICKNESS;

			// get point 1
			XYZ newP1 = Util.ConvertPointToMM(transform.Origin);

			// get point 2
			XYZ newP2 = newP1 + transform.BasisY * slabdatePart.MAX_WIDTH;

			// get point 3
			XYZ newP3 = newP1 + transform.BasisX * slabdatePart.MAX_LENGTH;

			// The coordinates use the same construction as the PXML product points: the origin in
			// millimetres, then MAX_WIDTH along BasisY and MAX_LENGTH along BasisX. slabdatePart's
			// sizes must therefore be set before this call.
			slabData.PROJECT_COORDS_1 = new CNCExport.UniCAMEntity700.ItProjectCoord(newP1);
			slabData.PROJECT_COORDS_2 = new CNCExport.UniCAMEntity700.ItProjectCoord(newP2);
			slabData.PROJECT_COORDS_3 = new CNCExport.UniCAMEntity700.ItProjectCoord(newP3);

			slabData.SLABDATE_PART = slabdatePart;

			return slabData;
		}
		/// <summary>
		/// create UXML contours, cutouts and layers from the given layer solids
		/// </summary>
		public bool CreateUXMLContoursCutoutsRaw(Dictionary<Solid, Tuple<string, double, bool>> LayerDictionary,
			CNCExport.UniCAMEntity700.ItContours ItContourList, CNCExport.UniCAMEntity700.ItCutouts ItCutouts,
			List<CNCExport.UniCAMEntity700.ItLayer> ItLayerList)
		{
			// Contours, cutouts and layers are filled into the lists passed in. The bool from
			// GetOutlineGeometry is returned unchanged.
			return GetOutlineGeometry.createUXMLSlabContourRaw(LayerDictionary,
				transform, ItContourList, ItCutouts, ItLayerList);
		}
		#endregion
		#region Rebar Export functionality

		/// <summary>
		/// Rebar-only PXML feed for the loose-rebar constructor. Bars come from rebarList, mount
		/// parts from those bars and from couplerList, and the slab is sized by rebarBBox; neither
		/// Assembly nor element is read.
		/// </summary>
		public bool FeedInPXMLRebarData()
        {
			// add all data into order
			var rebarOutlines = new List<CNCOutline>();
            // Filled during the steel step and read right after it, so the steel list must be
            // built first.
            var mountpartRebars = new List<Autodesk.Revit.DB.Element>();

			// gather all steel elements
			List<CNCSteel> steelRebarList = new List<CNCSteel>();
			steelRebarList.AddRange(FeedInRebarOnlySteelList(mountpartRebars));

			// Rebars handed back as mount parts become outlines in the same frame as the bars.
			rebarOutlines.AddRange(GetOutlineGeometry.FeedInRebarOnlyMountPartOutLineList(mountpartRebars, transform));

			// Every coupler becomes one mount part outline.
			foreach (Autodesk.Revit.DB.Element couplerElem in couplerList)
            {
				rebarOutlines.Add(GetOutlineGeometry.CreateCNCMountPart(couplerElem, transform));
			}

			// FeedInRebarSlabData sets the fixed name, part type and sizes. Product and order only
			// wrap the slab here; no product or order feed step runs.
			var rebarSlabData = new CNCSlab(rebarOutlines, steelRebarList);
            FeedInRebarSlabData(rebarSlabData);

            var productData = new CNCProduct(rebarSlabData);

            Order = new CNCOrder(productData);

            // This mode has no failure path, so the method returns true once the tree is built.
            documentInfo = new CNCDocInfo("1", "3");

            return true;
        }

        /// <summary>
        /// add all data by the given assembly instance
        /// </summary>
        /// <returns>true if feed in succeed</returns>
        public bool FeedInUXMLData(string version)
        {
            // add all data into order
            ItContours contourList = new ItContours();
            // Contours, cutouts and layers are filled by the geometry call below. When it reports
            // failure, the method returns false before ORDER and DOCUMENT are touched.
            ItCutouts cutouts = new ItCutouts();

            List<ItLayer> layerList = new List<ItLayer>();
            if (!GetOutlineGeometry.GetUnitechnikContourGeometry(element, Assembly, transform, contourList, cutouts, layerList))
            {
                return false;
            }

            // this one should read mountpart from slab and create mountparts
            ItMountparts mountparts = GetOutlineGeometry.GetUnitechnikMountParts(Assembly, element);

            // this will include all mountpart in all rodstock and steelmat that do not have host element
            List<ItMountpart> MultipleSegmentsRebarList = new List<ItMountpart>();

            // this is a list of rebars in rebar products
            ItReinforcement Reinforcement = FeedInUnitechnikFabricArea(MultipleSegmentsRebarList);

            // Fabric areas are processed before rodstocks, and both append the extra mount parts
            // they produce to one shared list. That list is merged into mountparts only after both
            // have run.
            ItRodstocks rodstocks = FeedInUnitechnikRodstocks(MultipleSegmentsRebarList);

            // after the multisegment rebars been processed,
            // need to add the mountpart that associated to the multisegment
            mountparts.MOUNTPART.AddRange(MultipleSegmentsRebarList);

            // Slabdate part, slab date and order are built in that order because each one wraps
            // the one before. Reinforcement may be null when no steel mats were found.
            ItSlabdatePart slabdatePart = FeedInUXMLSlabdatePart(Assembly, contourList,
                                                        cutouts, mountparts, rodstocks,
                                                        Reinforcement, layerList);
            ItSlabDate slabData = FeedInUXMLSlabDate(slabdatePart);

            // The order number is read from the assembly's "OrderNo" parameter.
            ORDER = FeedInUXMLOrderData(Assembly, slabData);
            DOCUMENT = new ItDocument(version);

            return true;
        }

        /// <summary>
        /// Rebar-only UXML feed for the loose-rebar constructor. Because element is null in that
        /// mode, the rodstock and fabric loops read rebarList. The result carries a placeholder
        /// contour and layer and is sized by rebarBBox.
        /// </summary>
        public bool FeedInUXMLRebarData(string version)
        {
            List<ItMountpart> MultipleSegmentsRebarList = new List<ItMountpart>();
            // Rodstocks run before fabric here, the reverse of FeedInUXMLData, so bar mount parts
            // come before fabric mount parts in the shared list.
            ItRodstocks rodstocks = FeedInUnitechnikRodstocks(MultipleSegmentsRebarList);
            ItReinforcement Reinforcement = FeedInUnitechnikFabricArea(MultipleSegmentsRebarList);
            ItMountparts mountparts = new ItMountparts();

            // we will export all rebar with raw geometry (not centerline), just append to same element
            mountparts.MOUNTPART = MultipleSegmentsRebarList;
            // MOUNTPART is the same list instance as MultipleSegmentsRebarList, so every coupler
            // added here also lands in that list, after the bar and fabric entries.
            foreach (Autodesk.Revit.DB.Element elem in couplerList)
            {
                mountparts.MOUNTPART.Add(GetOutlineGeometry.CreateItMountPart(elem, transform));
            }

            ItOrder order = new ItOrder();
            ItSlabdatePart slabdatePart = new ItSlabdatePart();
            // A placeholder layer with zero thickness, density and volume gives the slabdate part
            // a single layer entry without material values.
            ItLayer dummyLayer = new ItLayer();
            dummyLayer.TYPE = "00";
            dummyLayer.THICKNESS = 0;
            dummyLayer.QUALITY = "000";
            dummyLayer.DENSITY = 0;
            dummyLayer.VOLUME = 0;

            slabdatePart = FeedInUXMLRebarSlabdatePart(mountparts, rodstocks, Reinforcement, dummyLayer);

            ItSlabDate slabData = FeedInUXMLRebarSlabDate(slabdatePart);

            // Passing null for the assembly makes the order number "000".
            ORDER = FeedInUXMLOrderData(null, slabData);
            DOCUMENT = new ItDocument(version);
            return true;

        }

        /// <summary>
        /// Builds the UXML order around a slab date. The order number comes from the assembly's
        /// "OrderNo" parameter. With no assembly, no such parameter or a null value it becomes
        /// "000"; an empty string is kept as it is.
        /// </summary>
        private ItOrder FeedInUXMLOrderData(AssemblyInstance assembly, ItSlabDate slabData)
        {
            ItOrder orderData = new ItOrder();

            if (assembly != null)
            {
                if (assembly.LookupParameter("OrderNo") != null)
                {
                    orderData.ORDER_NO = assembly.LookupParameter("OrderNo").AsString();
                }
                if (orderData.ORDER_NO == null)
                    orderData.ORDER_NO = "000";
            }
            else
                orderData.ORDER_NO = "000";

            // Project title, site and owner come from the static document's project information.
            ItProject projectData = new ItProject(myRevitDoc.Title);
            ItBuildingSite siteData = new ItBuildingSite();
            siteData.NAME = myRevitDoc.ProjectInformation.Name;
            siteData.STREET = myRevitDoc.ProjectInformation.Address;
            siteData.PLACE = myRevitDoc.ProjectInformation.OrganizationName;
            ItBuildingOwner ownerData = new ItBuildingOwner();
            ownerData.NAME = myRevitDoc.ProjectInformation.ClientName;

            orderData.PROJECT = projectData;
            orderData.BUILDING_SITE = siteData;
            orderData.BUILDING_OWNER = ownerData;
            orderData.SLABDATE = slabData;

            return orderData;
        }

        /// <summary>
        /// Slab date for a loose rebar cage: a fixed element name and product addition, with no
        /// storey or drawing data. The three project coordinates derive from the cage origin and
        /// the part's MAX_WIDTH and MAX_LENGTH.
        /// </summary>
        private ItSlabDate FeedInUXMLRebarSlabDate(ItSlabdatePart slabdatePart)
        {
            ItSlabDate slabData = new ItSlabDate()
            {
                ELEMENT = "Rebar Cage",
                PRODUCT_ADDITION = "00",
                SLABDATE_PART = slabdatePart,
            };
            // The origin is the cage corner set by the loose-rebar constructor. P2 and P3 add the
            // width along BasisY and the length along BasisX; with identity axes, a 3000 × 1200
            // cage at P1 (0,0,0) gives P2 (0,1200,0) and P3 (3000,0,0).
            XYZ minPoint = Util.ConvertPointToMM(transform.Origin);
            XYZ newP1 = minPoint;
            XYZ newP2 = minPoint + transform.BasisY * (slabdatePart.MAX_WIDTH);
            XYZ newP3 = minPoint + transform.BasisX * (slabdatePart.MAX_LENGTH);

            slabData.PROJECT_COORDS_1 = new ItProjectCoord(newP1);
            slabData.PROJECT_COORDS_2 = new ItProjectCoord(newP2);
            slabData.PROJECT_COORDS_3 = new ItProjectCoord(newP3);

            return slabData;
        }

        /// <summary>
        /// Slab date for an assembly. Element number, storey and drawing data come from assembly
        /// and element parameters; sizes and project coordinates come from the slabdate part and
        /// the transform.
        /// </summary>
        private ItSlabDate FeedInUXMLSlabDate(ItSlabdatePart slabdatePart)
        {
            ItSlabDate slabData = new ItSlabDate();

            // sub data
            if (Assembly.LookupParameter("ProdNo") != null)
            {
                // A non-empty "ProdNo" value becomes the element number. An empty or null value,
                // or a missing parameter, falls back to the assembly name.
                string elementNo = Assembly.LookupParameter("ProdNo").AsString();
                if ((elementNo != null) && (!elementNo.Equals("")))
                {
                    slabData.ELEMENT = Assembly.LookupParameter("ProdNo").AsString();
                }
                else
                {
                    slabData.ELEMENT = Assembly.Name;
                }
            }
            else
            {
                slabData.ELEMENT = Assembly.Name;
            }

            slabData.PRODUCT_ADDITION = "00";

            // Storey is looked up in priority order: the assembly's "Storey" parameter, then the
            // element's level name, then the element's "Work Plane" text. If none of them has
            // text, STOREY stays null.
            Autodesk.Revit.DB.Parameter workPlaneName = Assembly.LookupParameter("Storey");
            Autodesk.Revit.DB.Element level = element.Level2();
            Autodesk.Revit.DB.Parameter workPlane = element.LookupParameter("Work Plane");
            if ((workPlaneName != null) && (workPlaneName.AsString() != null) && (!workPlaneName.AsString().Equals("")))
            {
                slabData.STOREY = workPlaneName.AsString();
            }
            else if ((level != null) && (level.Name != null) && (!level.Name.Equals("")))
            {
                slabData.STOREY = level.Name;
            }
            else if ((workPlane != null) && (workPlane.AsString() != null) && (!workPlane.AsString().Equals("")))
            {
                string levelString = workPlane.AsString();
                slabData.STOREY = levelString;
            }

            // Cut to four characters, as in CreateUXMLSlabDateRaw.
            if ((slabData.STOREY != null) && (slabData.STOREY.Length > 4))
            {
                slabData.STOREY = slabData.STOREY.Substring(0, 4);
            }

            // Drawing number, creator, sketch date and revision come from the assembly's view
            // sheet.
            ViewSheet viewSheet = Assembly.GetAssociatedAssemblyViewSheets();
            (slabData.DRAWING_NUMBER, slabData.CREATOR, slabData.SCETCH_DATE, slabData.REVISION_NUMBER) = Util.GetRevisionData(viewSheet);

            // sub data
            slabData.THICKNESS = slabdatePart.PRODUCTION_THICKNESS;

            // get point 1
            XYZ newP1 = Util.ConvertPointToMM(transform.Origin);

            // get point 2
            XYZ newP2 = newP1 + transform.BasisY * slabdatePart.MAX_WIDTH;

            // get point 3
            XYZ newP3 = newP1 + transform.BasisX * slabdatePart.MAX_LENGTH;

            // Coordinates are built as in the other slab dates: P1 is the origin in millimetres,
            // and P2 and P3 are offset by width and length along the local Y and X axes.
            slabData.PROJECT_COORDS_1 = new ItProjectCoord(newP1);
            slabData.PROJECT_COORDS_2 = new ItProjectCoord(newP2);
            slabData.PROJECT_COORDS_3 = new ItProjectCoord(newP3);

            slabData.SLABDATE_PART = slabdatePart;

            return slabData;
        }

        /// <summary>
        /// Slabdate part for a loose rebar cage: a fixed product "00" and area 1, with sizes from
        /// rebarBBox. It also holds a placeholder contour, no cutouts, the dummy layer, zero iron
        /// projection and the exported bars and mount parts.
        /// </summary>
        private ItSlabdatePart FeedInUXMLRebarSlabdatePart(ItMountparts mountparts, ItRodstocks rodstocks,
            ItReinforcement Reinforcement, ItLayer dummyLayer)
        {
            ItSlabdatePart slabdatePart = new ItSlabdatePart();
            slabdatePart.PRODUCT = "00";
            slabdatePart.ELEMENT_AREA = 1;

            XYZ minPoint = transform.Inverse.OfPoint(rebarBBox.Min);
            XYZ maxPoint = transform.Inverse.OfPoint(rebarBBox.Max);

            // Sizes are the extents of rebarBBox in millimetres, rounded and cast to int. Extents
            // of 9.84252, 3.93701 and 0.984252 ft give 3000, 1200 and 300 mm.
            slabdatePart.MAX_WIDTH = (int)Math.Round(UnitUtils.ConvertFromInternalUnits(rebarBBox.Max.Y - rebarBBox.Min.Y, UnitTypeId.Millimeters));
            slabdatePart.MAX_LENGTH = (int)Math.Round(UnitUtils.ConvertFromInternalUnits(rebarBBox.Max.X - rebarBBox.Min.X, UnitTypeId.Millimeters));
            slabdatePart.PRODUCTION_THICKNESS = (int)Math.Round(UnitUtils.ConvertFromInternalUnits(rebarBBox.Max.Z - rebarBBox.Min.Z, UnitTypeId.Millimeters));

            // The contour is a single line from (0,0,0) to (0,1,0), which gives the part a contour
            // entry without any slab outline.
            ItContours contourList = new ItContours();
            ItContour contour = new ItContour();
            contour.LINE.Add(new ItLine(new ItPoint(new XYZ(0.0, 0.0, 0.0)), new ItPoint(new XYZ(0.0, 1, 0))));
            contourList.CONTOUR = new List<ItContour>() { contour };
            slabdatePart.CONTOURS = contourList;

            // Empty cutouts and the one dummy layer fill the remaining part entries.
            ItCutouts cutout = new ItCutouts();
            slabdatePart.CUTOUTS = cutout;

            slabdatePart.LAYER = new List<ItLayer>() { dummyLayer };

            slabdatePart.ZERO_OFFSET = new ItPoint(new XYZ(0.0, 0.0, 0.0));

            slabdatePart.MOUNTPARTS = mountparts;
            slabdatePart.RODSTOCKS = rodstocks;
            // Reinforcement is null when no steel mats were produced, and the part then keeps its
            // default REINFORCEMENT.
            if(Reinforcement != null)
                slabdatePart.REINFORCEMENT = Reinforcement;

            // A rebar cage has no concrete body for steel to project from, so all four projections
            // are zero.
            ItIronProjection iha = new ItIronProjection(0.0, 0.0, 0.0, 0.0);
            slabdatePart.IRON_PROJECTION = iha;

            return slabdatePart;
        }

        /// <summary>
        /// Slabdate part for an assembly. Product type and weight come from the main element and
        /// the area from the first contour. Sizes and iron projections come from the element box
        /// widened by the assembly steel.
        /// </summary>
        private ItSlabdatePart FeedInUXMLSlabdatePart(Autodesk.Revit.DB.AssemblyInstance assembly, ItContours contours,
            ItCutouts cutouts, ItMountparts mountparts, ItRodstocks rodstocks, ItReinforcement Reinforcement,
            List<ItLayer> layers)
        {
            ItSlabdatePart slabdatePart = new ItSlabdatePart();
            slabdatePart.PRODUCT = Util.GetProductType(element);

            // GetSlabWeight returns the density times volume of the element's materials, summed.
            slabdatePart.ELEMENT_WEIGHT = GetSlabWeight(element);

            // First throws when the contour list is empty, so the contour step must have produced
            // at least one contour.
            double area = contours.CONTOUR.First().AREA;
            slabdatePart.ELEMENT_AREA = area;

            Autodesk.Revit.DB.BoundingBoxXYZ bb = element.get_BoundingBox(null);

            // The box is measured in the shared local frame, which the steel boxes below use as
            // well.
            bb = Util.getTransformedBoundingBox(transform, element);

            double minX = bb.Min.X;
            double minY = bb.Min.Y;
            double minZ = bb.Min.Z;
            double maxX = bb.Max.X;
            double maxY = bb.Max.Y;
            double maxZ = bb.Max.Z;

            // Each steel box is compared with the element box, and on every side a steel box
            // passes, its value replaces that side's extreme.
            foreach (Autodesk.Revit.DB.Element steel in assembly.GetAssemblySteel())
            {
                Autodesk.Revit.DB.BoundingBoxXYZ boundingBox = Util.getTransformedBoundingBox(transform, steel);

                if (boundingBox.Min.X < bb.Min.X) minX = boundingBox.Min.X;
                if (boundingBox.Min.Y < bb.Min.Y) minY = boundingBox.Min.Y;
                if (boundingBox.Min.Z < bb.Min.Z) minZ = boundingBox.Min.Z;

                if (boundingBox.Max.X > bb.Max.X) maxX = boundingBox.Max.X;
                if (boundingBox.Max.Y > bb.Max.Y) maxY = boundingBox.Max.Y;
                if (boundingBox.Max.Z > bb.Max.Z) maxZ = boundingBox.Max.Z;
            }

            // Sizes come from the element box alone; steel only affects the projections.
            slabdatePart.MAX_WIDTH = (int)Math.Round(UnitUtils.ConvertFromInternalUnits(bb.Max.Y - bb.Min.Y, UnitTypeId.Millimeters));
            slabdatePart.MAX_LENGTH = (int)Math.Round(UnitUtils.ConvertFromInternalUnits(bb.Max.X - bb.Min.X, UnitTypeId.Millimeters));
            slabdatePart.PRODUCTION_THICKNESS = (int)Math.Round(UnitUtils.ConvertFromInternalUnits(bb.Max.Z - bb.Min.Z, UnitTypeId.Millimeters));

            double IronProjectionLeft = Math.Abs(minX - bb.Min.X);
            double IronProjectionRight = Math.Abs(maxX - bb.Max.X);
            double IronProjectionTop = Math.Abs(maxY - bb.Max.Y);
            double IronProjectionBottom = Math.Abs(minY - bb.Min.Y);

            // Arguments go in the order left, right, bottom, top, as in CreateUXMLSlabdatePartRaw.
            ItIronProjection iha = new ItIronProjection(UnitUtils.ConvertFromInternalUnits(IronProjectionLeft, UnitTypeId.Millimeters),
                                                       UnitUtils.ConvertFromInternalUnits(IronProjectionRight, UnitTypeId.Millimeters),
                                                       UnitUtils.ConvertFromInternalUnits(IronProjectionBottom, UnitTypeId.Millimeters),
                                                       UnitUtils.ConvertFromInternalUnits(IronProjectionTop, UnitTypeId.Millimeters));

            slabdatePart.IRON_PROJECTION = iha;

            slabdatePart.LAYER = layers;

            slabdatePart.ZERO_OFFSET = new ItPoint(new XYZ());

            slabdatePart.CONTOURS = contours;
            slabdatePart.CUTOUTS = cutouts;
            slabdatePart.MOUNTPARTS = mountparts;
            slabdatePart.RODSTOCKS = rodstocks;
            if(Reinforcement != null)
                slabdatePart.REINFORCEMENT = Reinforcement;

            return slabdatePart;
        }

        /// <summary>
        /// Collects steel mats from fabric areas and loose fabric sheets. Mats go into an
        /// ItReinforcement, and extra mount parts from the fabric call go into the caller's list.
        /// Null is returned when no mat was made, so callers can leave REINFORCEMENT unset.
        /// </summary>
        private ItReinforcement FeedInUnitechnikFabricArea(List<ItMountpart> MultipleSegmentsRebarList)
        {
            CNCExport.UniCAMEntity700.ItReinforcement Reinforcement = new CNCExport.UniCAMEntity700.ItReinforcement();

            List<Autodesk.Revit.DB.Element> steelList = new List<Autodesk.Revit.DB.Element>();
            // element is null only after the loose-rebar constructor. That selects rebarList there
            // and the assembly steel otherwise.
            if (element != null)
            {
                steelList = Assembly.GetAssemblySteel();
            }
            else
            {
                steelList = rebarList;
            }

            // Remembers sheets already exported, so a sheet reached twice, through its fabric area
            // and on its own, yields one mat.
            List<Autodesk.Revit.DB.Element> processedSystems = new List<Autodesk.Revit.DB.Element>();

            foreach (Autodesk.Revit.DB.Element elem in steelList)
            {
                if (elem is FabricArea fibreArea)
                {
                    // A fabric area itself is not exported. Each of its sheets is looked up by id
                    // and exported instead.
                    var sheetGroup = fibreArea.GetFabricSheetElementIds();

                    foreach (var idSheet in sheetGroup)
                    {
                        List<ItMountpart> steelFabricList = new List<ItMountpart>();
                        Autodesk.Revit.DB.Element elemSheet = myRevitDoc.GetElement(idSheet);
                        if (!SystemHasBeenProcessed(elemSheet, processedSystems))
                        {
                            CNCExport.UniCAMEntity700.ItSteelMat fa = GetSteelGeometry.CreateUnitechnikFabric(elemSheet, transform, steelFabricList);
                            processedSystems.Add(elemSheet);
                            // The fabric call may return null. No mat is added then, but any mount
                            // parts it produced are still kept.
                            if (fa != null)
                            {
                                Reinforcement.STEELMAT.Add(fa);
                            }

                            if (steelFabricList.Count > 0)
                            {
                                MultipleSegmentsRebarList.AddRange(steelFabricList);
                            }
                        }
                    }
                }
                else if (elem is FabricSheet fibreSheet)
                {
                    // A sheet found directly in the steel list is handled like one reached through
                    // an area, sharing the same processed list.
                    Autodesk.Revit.DB.Element elemSheet = fibreSheet as Autodesk.Revit.DB.Element;
                    List<ItMountpart> steelFabricList = new List<ItMountpart>();
                    if (!SystemHasBeenProcessed(elemSheet, processedSystems))
                    {
                        CNCExport.UniCAMEntity700.ItSteelMat fa = GetSteelGeometry.CreateUnitechnikFabric(elemSheet, transform, steelFabricList);
                        processedSystems.Add(elemSheet);
                        if (fa != null)
                        {
                            Reinforcement.STEELMAT.Add(fa);
                        }

                        if (steelFabricList.Count > 0)
                        {
                            MultipleSegmentsRebarList.AddRange(steelFabricList);
                        }
                    }
                }
            }

            // Null rather than an empty object when no mat was made.
            if (Reinforcement.STEELMAT.Count > 0)
                return Reinforcement;
            else return null;
        }

        /// <summary>
        /// Builds rodstocks for the bar elements in the chosen steel list. Bars that belong to a
        /// reinforcement system are exported once through that system, and fabric is skipped
        /// because the fabric method handles it. Couplers become mount parts, and extra mount parts
        /// from the bar call are appended to the caller's list.
        /// </summary>
        private ItRodstocks FeedInUnitechnikRodstocks(List<ItMountpart> MultipleSegmentsRebarList)
        {
            CNCExport.UniCAMEntity700.ItRodstocks rodstocks = new CNCExport.UniCAMEntity700.ItRodstocks();

            List<Autodesk.Revit.DB.Element> steelList = new List<Autodesk.Revit.DB.Element>();
            // The same null check on element selects rebarList in loose-rebar mode and the
            // assembly steel otherwise.
            if (element != null)
            {
                steelList = Assembly.GetAssemblySteel();
            }
            else
            {
                steelList = rebarList;
            }

            List<Autodesk.Revit.DB.Element> processedSystems = new List<Autodesk.Revit.DB.Element>();

            foreach (Autodesk.Revit.DB.Element elem in steelList)
            {
                // Fresh lists for each element, so one element's results are never added twice.
                List<CNCExport.UniCAMEntity700.ItRodstock> ItRodstockList = new List<CNCExport.UniCAMEntity700.ItRodstock>();
                List<ItMountpart> steelMountPartList = new List<ItMountpart>();
                if (elem is RebarInSystem rebarInSystem)
                {
                    // Many RebarInSystem members share one system. Converting each member to its
                    // system and checking processedSystems exports every system once; 40 bars of
                    // one area reinforcement lead to a single rodstock call.
                    Autodesk.Revit.DB.Element rebarSystem = Util.ConvertRebarInSystemToSystem(rebarInSystem);
                    if (!SystemHasBeenProcessed(rebarSystem, processedSystems))
                    {
                        ItRodstockList = GetSteelGeometry.CreateUnitechinikRodstocks(rebarSystem, transform, steelMountPartList);
                        processedSystems.Add(rebarSystem);
                        if (ItRodstockList.Count > 0)
                        {
                            rodstocks.RODSTOCK.AddRange(ItRodstockList);
                        }
                        if (steelMountPartList.Count > 0)
                        {
                            MultipleSegmentsRebarList.AddRange(steelMountPartList);
                        }
                    }
                }
                else if ((elem is FabricSheet) || (elem is FabricArea))
                {
                    // do not export fibre area or fibre sheet in rebars
                    continue;
                }
                else if (elem is RebarCoupler)
                {
                    // coupler is different
                    MultipleSegmentsRebarList.Add(GetOutlineGeometry.CreateItMountPart(elem, transform));
                }
                else
                {
                    // Any other element, such as a plain rebar, is exported once by its own id.
                    if (!SystemHasBeenProcessed(elem, processedSystems))
                    {
                        ItRodstockList = GetSteelGeometry.CreateUnitechinikRodstocks(elem, transform, steelMountPartList);
                        processedSystems.Add(elem);
                        if (ItRodstockList.Count > 0)
                        {
                            rodstocks.RODSTOCK.AddRange(ItRodstockList);
                        }
                        if (steelMountPartList.Count > 0)
                        {
                            MultipleSegmentsRebarList.AddRange(steelMountPartList);
                        }
                    }
                }
            }

            // Always returns an object, whose RODSTOCK list may be empty.
            return rodstocks;
        }

        #endregion

        #region PXML feed function
        /// <summary>
        /// Fills the PXML order from the assembly: storey, order number, drawing data, fabricator
        /// notes and the twenty generic info parameters. Defaults and fixed application data are
        /// applied afterwards.
        /// </summary>
        private void FeedInOrderData(CNCOrder orderData)
		{
			// Storey priority is the assembly's "Storey" parameter, then the element's level name,
			// then the element's "Work Plane" text. If none applies, Storey keeps its previous
			// value.
			Autodesk.Revit.DB.Element level = element.Level2();
			Autodesk.Revit.DB.Parameter storeyName = Assembly.LookupParameter("Storey");
			Autodesk.Revit.DB.Parameter workPlane = element.LookupParameter("Work Plane");
			if ((storeyName != null) && (storeyName.AsString() != null) && (!storeyName.AsString().Equals("")))
			{
				orderData.Storey = storeyName.AsString();
			}
			else if ((level != null) && (level.Name != ""))
			{
				orderData.Storey = level.Name;
			}
			else if ((workPlane != null) && (workPlane.AsString() != null) && (!workPlane.AsString().Equals("")))
			{
				string levelString = workPlane.AsString();
				orderData.Storey = levelString;
			}

			// A missing "OrderNo" parameter, or a null value, gives "000".
			if (Assembly.LookupParameter("OrderNo") != null)
				orderData.OrderNo = Assembly.LookupParameter("OrderNo").AsString();

			if (orderData.OrderNo == null)
				orderData.OrderNo = "000";

            ViewSheet viewSheet = Assembly.GetAssociatedAssemblyViewSheets();
            (orderData.DrawingNumber, orderData.DrawingAuthor, orderData.DrawingDate, orderData.DrawingRevision) = Util.GetRevisionData(viewSheet);


            // The notes come from the assembly's "FABRICATOR_NOTES" parameter.
            orderData.Comment = Parameters.GetParameterAsString(Assembly, "FABRICATOR_NOTES");

			// All twenty parameters are looked up by name. LookupParameter returns null for a
			// missing one, and the list keeps that null, so index i still maps to field i + 1.
			List<Autodesk.Revit.DB.Parameter> parameters = new List<Autodesk.Revit.DB.Parameter>();
			parameters.Add(Assembly.LookupParameter("GenericOrderInfo01"));
			parameters.Add(Assembly.LookupParameter("GenericOrderInfo02"));
			parameters.Add(Assembly.LookupParameter("GenericOrderInfo03"));
			parameters.Add(Assembly.LookupParameter("GenericOrderInfo04"));
			parameters.Add(Assembly.LookupParameter("GenericOrderInfo05"));
			parameters.Add(Assembly.LookupParameter("GenericOrderInfo06"));
			parameters.Add(Assembly.LookupParameter("GenericOrderInfo07"));
			parameters.Add(Assembly.LookupParameter("GenericOrderInfo08"));
			parameters.Add(Assembly.LookupParameter("GenericOrderInfo09"));
			parameters.Add(Assembly.LookupParameter("GenericOrderInfo10"));
			parameters.Add(Assembly.LookupParameter("GenericOrderInfo11"));
			parameters.Add(Assembly.LookupParameter("GenericOrderInfo12"));
			parameters.Add(Assembly.LookupParameter("GenericOrderInfo13"));
			parameters.Add(Assembly.LookupParameter("GenericOrderInfo14"));
			parameters.Add(Assembly.LookupParameter("GenericOrderInfo15"));
			parameters.Add(Assembly.LookupParameter("GenericOrderInfo16"));
			parameters.Add(Assembly.LookupParameter("GenericOrderInfo17"));
			parameters.Add(Assembly.LookupParameter("GenericOrderInfo18"));
			parameters.Add(Assembly.LookupParameter("GenericOrderInfo19"));
			parameters.Add(Assembly.LookupParameter("GenericOrderInfo20"));

			// Missing parameters are skipped, so their fields keep what orderData already held.
			// The switch maps index 0 to GenericOrderInfo01 and so on up to index 19 and
			// GenericOrderInfo20.
			for (int i = 0; i < parameters.Count; i++)
			{
				if (parameters[i] == null)
					continue;
				switch (i + 1)
				{
					case 1:
						orderData.GenericOrderInfo01 = parameters[i].AsString();
						break;
					case 2:
						orderData.GenericOrderInfo02 = parameters[i].AsString();
						break;
					case 3:
						orderData.GenericOrderInfo03 = parameters[i].AsString();
						break;
					case 4:
						orderData.GenericOrderInfo04 = parameters[i].AsString();
						break;
					case 5:
						orderData.GenericOrderInfo05 = parameters[i].AsString();
						break;
					case 6:
						orderData.GenericOrderInfo06 = parameters[i].AsString();
						break;
					case 7:
						orderData.GenericOrderInfo07 = parameters[i].AsString();
						break;
					case 8:
						orderData.GenericOrderInfo08 = parameters[i].AsString();
						break;
					case 9:
						orderData.GenericOrderInfo09 = parameters[i].AsString();
						break;
					case 10:
						orderData.GenericOrderInfo10 = parameters[i].AsString();
						break;
					case 11:
						orderData.GenericOrderInfo11 = parameters[i].AsString();
						break;
					case 12:
						orderData.GenericOrderInfo12 = parameters[i].AsString();
						break;
					case 13:
						orderData.GenericOrderInfo13 = parameters[i].AsString();
						break;
					case 14:
						orderData.GenericOrderInfo14 = parameters[i].AsString();
						break;
					case 15:
						orderData.GenericOrderInfo15 = parameters[i].AsString();
						break;
					case 16:
						orderData.GenericOrderInfo16 = parameters[i].AsString();
						break;
					case 17:
						orderData.GenericOrderInfo17 = parameters[i].AsString();
						break;
					case 18:
						orderData.GenericOrderInfo18 = parameters[i].AsString();
						break;
					case 19:
						orderData.GenericOrderInfo19 = parameters[i].AsString();
						break;
					case 20:
						orderData.GenericOrderInfo20 = parameters[i].AsString();
						break;
					default:
						break;
				}
			}
			// Same defaults as in CreatePXMLOrderRaw: fields 1, 3, 5 and 9 from project
			// information, the rest of 1 to 12 empty.
			if (orderData.GenericOrderInfo01 == null)
				orderData.GenericOrderInfo01 = myRevitDoc.ProjectInformation.Name;
            if (orderData.GenericOrderInfo02 == null)
                orderData.GenericOrderInfo02 = "";
            if (orderData.GenericOrderInfo03 == null)
                orderData.GenericOrderInfo03 = myRevitDoc.ProjectInformation.Address;
            if (orderData.GenericOrderInfo04 == null)
                orderData.GenericOrderInfo04 = "";
            if (orderData.GenericOrderInfo05 == null)
                orderData.GenericOrderInfo05 = myRevitDoc.ProjectInformation.OrganizationName;
            if (orderData.GenericOrderInfo06 == null)
                orderData.GenericOrderInfo06 = "";
            if (orderData.GenericOrderInfo07 == null)
                orderData.GenericOrderInfo07 = "";
            if (orderData.GenericOrderInfo08 == null)
                orderData.GenericOrderInfo08 = "";
            if (orderData.GenericOrderInfo09 == null)
                orderData.GenericOrderInfo09 = myRevitDoc.ProjectInformation.ClientName;
            if (orderData.GenericOrderInfo10 == null)
                orderData.GenericOrderInfo10 = "";
            if (orderData.GenericOrderInfo11 == null)
                orderData.GenericOrderInfo11 = "";
            if (orderData.GenericOrderInfo12 == null)
                orderData.GenericOrderInfo12 = "";


            // Application name, id and version are fixed strings here rather than values read from
            // the running add-in.
            orderData.ApplicationName = "Revit Precast";
			orderData.ApplicationGUID = "3c028904-e50f-4a8c-b059-098de92d92fc";
            orderData.ApplicationVersion = "20.0.0.0";
        }
        /// <summary>
        /// Fills the PXML product: element number, product type, thickness, piece count and the
        /// three placement points.
        /// </summary>
        private void FeedInProductData(CNCProduct productData)
		{
			// A non-empty "ProdNo" value becomes the element number, and an empty value falls back
			// to the assembly name. When the parameter is missing, the null check below applies
			// the same fallback.
			if (Assembly.LookupParameter("ProdNo") != null)
			{
				string elementNo = Assembly.LookupParameter("ProdNo").AsString();
				if ((elementNo != null) && (!elementNo.Equals("")))
				{
					productData.ElementNo = elementNo;
				}
				else
				{
					productData.ElementNo = Assembly.Name.ToString();
				}
			}
			if (productData.ElementNo == null)
				productData.ElementNo = Assembly.Name.ToString();


			// Thickness is copied from the slab, so FeedInSlabData must have run before this
			// method.
			productData.ProductType = Util.GetProductType(element);
			productData.TotalThickness = productData.Slab.ProductionThickness;
			productData.PieceCount = Assembly.GetAssemblyPieceCount();

			// get point 1
			XYZ p1 = transform.Origin;
			p1 = new XYZ(UnitUtils.ConvertFromInternalUnits(p1.X, UnitTypeId.Millimeters),
						UnitUtils.ConvertFromInternalUnits(p1.Y, UnitTypeId.Millimeters),
						UnitUtils.ConvertFromInternalUnits(p1.Z, UnitTypeId.Millimeters));
			// Same three-point construction as CreatePXMLCNCProductRaw, using the slab's MaxWidth
			// and MaxLength in millimetres along BasisY and BasisX.
			XYZ newP1 = Util.ConvertPointToMM(transform.Origin);

			// get point 2
			XYZ newP2 = newP1 + transform.BasisY * productData.Slab.MaxWidth;

			// get point 3
			XYZ newP3 = newP1 + transform.BasisX * productData.Slab.MaxLength;

			productData.P1X = newP1.X;
			productData.P1Y = newP1.Y;
			productData.P1Z = newP1.Z;

			productData.P2X = newP2.X;
			productData.P2Y = newP2.Y;
			productData.P2Z = newP2.Z;

			productData.P3X = newP3.X;
			productData.P3Y = newP3.Y;
			productData.P3Z = newP3.Z;
		}
        /// <summary>
        /// Fills the PXML slab for an assembly. Name, part type, sizes and iron projections come
        /// from the element box widened by the assembly steel; it also sets the local position, the
        /// scaled weight and the lot area.
        /// </summary>
        private void FeedInSlabData(CNCSlab slabData, double slabWeight)
		{
			slabData.SlabNo = Assembly.Name;
			slabData.PartType = Util.GetProductType(element);

			// The box actually used is the one measured in the local frame, which the steel boxes
			// share.
			Autodesk.Revit.DB.BoundingBoxXYZ bb = element.get_BoundingBox(null);
			// get the transformation based on grid, get bounding box
			bb = Util.getTransformedBoundingBox(transform, element);

			double minX = bb.Min.X;
			double minY = bb.Min.Y;
			double minZ = bb.Min.Z;

			double maxX = bb.Max.X;
			double maxY = bb.Max.Y;
			double maxZ = bb.Max.Z;

			// Each steel box that passes the element box on a side replaces that side's extreme.
			foreach (Autodesk.Revit.DB.Element steel in Assembly.GetAssemblySteel())
			{
				Autodesk.Revit.DB.BoundingBoxXYZ boundingBox = Util.getTransformedBoundingBox(transform, steel);

				if (boundingBox.Min.X < bb.Min.X) minX = boundingBox.Min.X;
				if (boundingBox.Min.Y < bb.Min.Y) minY = boundingBox.Min.Y;
				if (boundingBox.Min.Z < bb.Min.Z) minZ = boundingBox.Min.Z;

				if (boundingBox.Max.X > bb.Max.X) maxX = boundingBox.Max.X;
				if (boundingBox.Max.Y > bb.Max.Y) maxY = boundingBox.Max.Y;
				if (boundingBox.Max.Z > bb.Max.Z) maxZ = boundingBox.Max.Z;
			}

			// Sizes come from the element box alone, in rounded millimetres.
			slabData.MaxLength = Math.Round(UnitUtils.ConvertFromInternalUnits(bb.Max.X - bb.Min.X, UnitTypeId.Millimeters));
			slabData.MaxWidth = Math.Round(UnitUtils.ConvertFromInternalUnits(bb.Max.Y - bb.Min.Y, UnitTypeId.Millimeters));
			slabData.ProductionThickness = Math.Round(UnitUtils.ConvertFromInternalUnits(bb.Max.Z - bb.Min.Z, UnitTypeId.Millimeters));

			// Projections are taken in X and Y only; each is the distance steel reaches past the
			// element, and zero where it stays inside.
			double IronProjectionLeft = Math.Abs(minX - bb.Min.X);
			double IronProjectionRight = Math.Abs(maxX - bb.Max.X);
			double IronProjectionTop = Math.Abs(maxY - bb.Max.Y);
			double IronProjectionBottom = Math.Abs(minY - bb.Min.Y);

			slabData.IronProjectionBottom = UnitUtils.ConvertFromInternalUnits(IronProjectionBottom, UnitTypeId.Millimeters);
			slabData.IronProjectionLeft = UnitUtils.ConvertFromInternalUnits(IronProjectionLeft, UnitTypeId.Millimeters);
			slabData.IronProjectionRight = UnitUtils.ConvertFromInternalUnits(IronProjectionRight, UnitTypeId.Millimeters);
			slabData.IronProjectionTop = UnitUtils.ConvertFromInternalUnits(IronProjectionTop, UnitTypeId.Millimeters);

			// As in CreatePXMLCNCSlabDataRaw, the inverse of the transform maps its own origin to
			// the local zero.
			XYZ transPosition = transform.Inverse.OfPoint(transform.Origin);

			slabData.X = transPosition.X;
			slabData.Y = transPosition.Y;
			slabData.Z = transPosition.Z;

			// Weight
			slabData.SlabWeight = slabWeight * 1000;

			// Sum of the areas of non-cutout shapes in "lot" outlines, with millimetre vertices
			// converted to metre values.
			double area = 0.0;

			foreach(var outline in slabData.Outline)
			{
				if(outline.type.Equals("lot"))
				{
					foreach(var shape in outline.Shape)
					{
						if (!shape.Cutout)
							area += Util.getPolygonArea(Util.convertCNCSVertexInMeterfromMM((shape.SVertex)));
					}
				}
			}

			slabData.SlabArea = area;
		}
		/// <summary>
		/// create CNC Slab data from the given list, only raw components.
		/// </summary>
		private void FeedInRebarSlabData(CNCSlab slabData)
        {
			// Name and part type are fixed because a loose cage has no assembly to take them from.
			slabData.SlabNo = "Rebar Cage";
			slabData.PartType = "00";

            // The rebar box is already measured in the transform's axes, so x, y and z are the
            // extents written below; mapping its corners once more through the inverse transform
            // would mix the axes of a rotated transform.
            BoundingBoxXYZ bb = rebarBBox;
            XYZ max = bb.Max;
            XYZ min = bb.Min;
            var x = max.X - min.X;
            var y = max.Y - min.Y;
            var z = max.Z - min.Z;

            // The eight corners of rebarBBox are listed, and each is mapped through the inverse
            // transform while running minima and maxima are tracked.
            List<XYZ> bbPointList = new List<XYZ>();

            bbPointList.Add(new XYZ(min.X, min.Y, min.Z));
            bbPointList.Add(new XYZ(min.X + x, min.Y, min.Z));
            bbPointList.Add(new XYZ(min.X + x, min.Y + y, min.Z));
            bbPointList.Add(new XYZ(min.X, min.Y + y, min.Z));
            bbPointList.Add(new XYZ(min.X, min.Y + y, min.Z + z));
            bbPointList.Add(new XYZ(min.X, min.Y, min.Z + z));
            bbPointList.Add(new XYZ(min.X + x, min.Y, min.Z + z));
            bbPointList.Add(new XYZ(max.X, max.Y, max.Z));

            double maxX = 0.0;
            double minX = 0.0;
            double maxY = 0.0;
            double minY = 0.0;
            double maxZ = 0.0;
            double minZ = 0.0;

            // firstRun seeds all six extremes with the first mapped corner, so the comparisons
            // start from a real point rather than from zero.
            bool firstRun = true;
            foreach (var xyz in bbPointList)
            {
                XYZ newPoint = transform.Inverse.OfPoint(xyz);

                if (firstRun)
                {
                    maxX = newPoint.X;
                    minX = newPoint.X;
                    maxY = newPoint.Y;
                    minY = newPoint.Y;
                    maxZ = newPoint.Z;
                    minZ = newPoint.Z;

                    firstRun = false;
                }
                else
                {
                    maxX = newPoint.X > maxX ? newPoint.X : maxX;
                    minX = newPoint.X < minX ? newPoint.X : minX;
                    maxY = newPoint.Y > maxY ? newPoint.Y : maxY;
                    minY = newPoint.Y < minY ? newPoint.Y : minY;
                    maxZ = newPoint.Z > maxZ ? newPoint.Z : maxZ;
                    minZ = newPoint.Z < minZ ? newPoint.Z : minZ;
                }
            }

            max = new XYZ(maxX, maxY, maxZ);
            min = new XYZ(minX, minY, minZ);

            // Length, width and thickness are the box extents x, y and z in rounded millimetres; x
            // = 9.84252 ft gives 3000 mm.
            slabData.MaxLength = Math.Round(UnitUtils.ConvertFromInternalUnits(x, UnitTypeId.Millimeters));
            slabData.MaxWidth = Math.Round(UnitUtils.ConvertFromInternalUnits(y, UnitTypeId.Millimeters));
            slabData.ProductionThickness = Math.Round(UnitUtils.ConvertFromInternalUnits(z, UnitTypeId.Millimeters));

            // The origin maps to the local zero through its own inverse, so X, Y and Z come out as
            // zero apart from rounding.
            XYZ transPosition = transform.Inverse.OfPoint(transform.Origin);

            slabData.X = transPosition.X;
            slabData.Y = transPosition.Y;
            slabData.Z = transPosition.Z;
        }

        /// <summary>
        /// Collects all PXML outlines for the assembly in the order lots, cutouts, mount parts. It
        /// returns false when no lot outline exists, and FeedInData then stops; slabweight is set
        /// by the lot call before that check.
        /// </summary>
        private bool FeedInOutLineList(List<CNCOutline> outlineList, List<Autodesk.Revit.DB.Element> mountPartRebar, out double slabweight)
        {
            List<CNCOutline> cutOuts = new List<CNCOutline>();
            List<CNCOutline> lotInMM = GetOutlineGeometry.GetLotOutlineGeometry(element, Assembly, cutOuts, out slabweight);
           
            if (lotInMM.Count == 0)
                return false;
            outlineList.AddRange(lotInMM);
            if (cutOuts.Count > 0)
            {
                outlineList.AddRange(cutOuts);
            }

            // mountPartRebar must already hold the rebars FeedInSteelList handed back, because
            // they are turned into mount part outlines here.
            outlineList.AddRange(GetOutlineGeometry.FeedInMountPartOutLineList(Assembly, element, mountPartRebar));
            return true;
        }

        /// <summary>
        /// Turns the assembly steel into CNCSteel entries, one per rebar system, fabric sheet or
        /// other steel element. The steel call may add rebars that are to be exported as mount
        /// parts to mountPartRebar.
        /// </summary>
        private List<CNCSteel> FeedInSteelList(List<Autodesk.Revit.DB.Element> mountPartRebar)
        {
            List<CNCSteel> steelList = new List<CNCSteel>();
            List<Autodesk.Revit.DB.Element> elemSteelList = Assembly.GetAssemblySteel();
            List<Autodesk.Revit.DB.Element> processedSystems = new List<Autodesk.Revit.DB.Element>();
            foreach (Autodesk.Revit.DB.Element elem in elemSteelList)
            {

                if (elem is RebarInSystem rebarInSystem)
                {
                    // Bars in a reinforcement system are exported once, through their system.
                    Autodesk.Revit.DB.Element rebarSystem = Util.ConvertRebarInSystemToSystem(rebarInSystem);
                    if (!SystemHasBeenProcessed(rebarSystem, processedSystems))
                    {
                        steelList.Add(GetSteelGeometry.CreatePXMLSteelMesh(rebarSystem, transform, mountPartRebar));
                        processedSystems.Add(rebarSystem);
                    }
                }
                else
                {
                    // A fabric area is replaced by its sheets, and continue skips the generic
                    // branch so the area itself is not exported.
                    if (elem is FabricArea fibreArea)
                    {
                        var sheetGroup = fibreArea.GetFabricSheetElementIds();

                        foreach (var item in sheetGroup)
                        {
                            Autodesk.Revit.DB.Element elemSheet = myRevitDoc.GetElement(item);
                            if (!SystemHasBeenProcessed(elemSheet, processedSystems))
                            {
                                steelList.Add(GetSteelGeometry.CreatePXMLSteelMesh(elemSheet, transform, mountPartRebar));
                                processedSystems.Add(elemSheet);
                            }
                        }

                        continue;
                    }
                    // Other steel is exported once, tracked by its id.
                    if (!SystemHasBeenProcessed(elem, processedSystems))
                    {
                        steelList.Add(GetSteelGeometry.CreatePXMLSteelMesh(elem, transform, mountPartRebar));
                        processedSystems.Add(elem);
                    }
                }
            }
            return steelList;
        }

        /// <summary>
        /// Same rules as FeedInSteelList, applied to rebarList from the loose-rebar constructor
        /// instead of the assembly steel.
        /// </summary>
        private List<CNCSteel> FeedInRebarOnlySteelList(List<Autodesk.Revit.DB.Element> mountPartRebar)
        {
            List<CNCSteel> steelList = new List<CNCSteel>();
            List<Autodesk.Revit.DB.Element> processedSystems = new List<Autodesk.Revit.DB.Element>();
            foreach (Autodesk.Revit.DB.Element elem in rebarList)
            {
                if (elem is RebarInSystem rebarInSystem)
                {
                    Autodesk.Revit.DB.Element rebarSystem = Util.ConvertRebarInSystemToSystem(rebarInSystem);
                    if (!SystemHasBeenProcessed(rebarSystem, processedSystems))
                    {
                        steelList.Add(GetSteelGeometry.CreatePXMLSteelMesh(rebarSystem, transform, mountPartRebar));
                        processedSystems.Add(rebarSystem);
                    }
                }
                else
                {
                    if (elem is FabricArea fibreArea)
                    {
                        var sheetGroup = fibreArea.GetFabricSheetElementIds();

                        foreach (var item in sheetGroup)
                        {
                            Autodesk.Revit.DB.Element elemSheet = myRevitDoc.GetElement(item);
                            if (!SystemHasBeenProcessed(elemSheet, processedSystems))
                            {
                                steelList.Add(GetSteelGeometry.CreatePXMLSteelMesh(elemSheet, transform, mountPartRebar));
                                processedSystems.Add(elemSheet);
                            }
                        }

                        continue;
                    }
                    if (!SystemHasBeenProcessed(elem, processedSystems))
                    {
                        steelList.Add(GetSteelGeometry.CreatePXMLSteelMesh(elem, transform, mountPartRebar));
                        processedSystems.Add(elem);
                    }
                }
            }
            return steelList;
        }

        #endregion
        /// <summary>
        /// Compares element ids rather than references, so two Element objects fetched separately
        /// for the same model element count as one. The list is scanned linearly, and the scan
        /// stops at the first match.
        /// </summary>
        private bool SystemHasBeenProcessed(Autodesk.Revit.DB.Element system, List<Autodesk.Revit.DB.Element> processedSystems)
		{
			bool processed = false;
			foreach (Autodesk.Revit.DB.Element elem in processedSystems)
			{
				if (elem.Id.Equals(system.Id))
				{
					processed = true;
					break;
				}
			}
			return processed;
		}



        /// <summary>
        /// get slab (lot) weight by its solid
        /// </summary>
        /// <param name="elem"></param>
        /// <returns></returns>
        private double GetSlabWeight(Autodesk.Revit.DB.Element elem)
		{  
			// The total is density multiplied by volume, summed over the materials found.
			double volume = 0.0; 

			// Non-wall elements take density from the material of each solid's first face. Walls
			// take it from each layer of their compound structure.
			if (!(elem is Wall wall))
			{
				// Solids are read from the factory's element field.
				List<Solid> solids = element.GetInstanceSolids();

				foreach (var solid in solids)
				{
					ElementId materialId = null;

					// Only the first face's material is used for each solid.
					materialId = solid.Faces[0].MaterialElementId;

					// Material, structural asset and density are read in a chain and multiplied by
					// the solid's volume, which Revit gives in cubic feet.
					var material = myRevitDoc.GetElement(materialId) as Material;
					ElementId assetId = material.StructuralAssetId;
					var propertyAset = myRevitDoc.GetElement(assetId) as PropertySetElement;
					var assetSA = propertyAset.GetStructuralAsset();
					double density = assetSA.Density;

					volume += density * solid.Volume;

				}
			}
			else
			{
				// get material volume from compound structure
				foreach (var layer in wall.WallType.GetCompoundStructure().GetLayers())
				{
					// Layers of zero width are skipped, as are layers whose material id prints as
					// -1, the value of InvalidElementId.
					if (Util.IsEqual(layer.Width, 0.0))
						continue;

					ElementId materialId = layer.MaterialId;
					if (materialId.ToString().Equals("-1"))
					{
						continue;
					}

					var material = myRevitDoc.GetElement(materialId) as Material;
					ElementId assetId = material.StructuralAssetId;
					var propertyAset = myRevitDoc.GetElement(assetId) as PropertySetElement;
					var assetSA = propertyAset.GetStructuralAsset();
					double density = assetSA.Density;

					
					// Each layer's density is multiplied by its share of the wall's "Volume"
					// parameter, in proportion to the layer width.
					double layerVolume1 = Parameters.GetParameterAsZeroBasedDouble(wall, "Volume")
						* layer.Width / wall.WallType.GetCompoundStructure().GetWidth();

					// Example: a wall Volume of 3.0 and a layer 0.5 wide out of a total width of
					// 0.8 give 1.875; with density 150 that layer adds 281.25.
					volume += density * layerVolume1;
				}
			}               
			return volume;
		}
	}
}
