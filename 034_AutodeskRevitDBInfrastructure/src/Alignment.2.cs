/*
 * Wraps one alignment in a Revit document: a DirectShape element in the alignments category,
 * tracked only by its document and element id. Static finders filter a document or view for
 * alignment elements and resolve each one by the GUID string kept in AlignmentSchema. The
 * stored-data properties validate first and then read element parameters or schema values. The
 * geometry queries rebuild a scaled Alignment3d from the stored JSON on every call and dispose it
 * when done. Creation and update build a DirectShapeType with 3D and detail-view geometry,
 * register it in the DirectShapeLibrary under the GUID, then write the schema and cell values; the
 * aliases make every throw use Revit's exception types.
 */
using ArgumentException = Autodesk.Revit.Exceptions.ArgumentException;
using ArgumentNullException = Autodesk.Revit.Exceptions.ArgumentNullException;
using InvalidOperationException = Autodesk.Revit.Exceptions.InvalidOperationException;

namespace Autodesk.Revit.DB.Infrastructure
{
	public class Alignment
	{
		/// <summary>
		/// Stays InvalidElementId until a finder or CreateAlignment sets it through an object
		/// initializer; with Document still null, Element is null and IsValid returns false.
		/// </summary>
		ElementId AlignmentId { get; set; } = ElementId.InvalidElementId;

		Document? Document { get; set; } = null;

		/// <summary>
		/// Looked up again on every access rather than cached, so it always reflects the document's
		/// current contents; it is null whenever Document is null.
		/// </summary>
		public Element? Element { get => Document?.GetElement( AlignmentId ); }

		/// <summary>
		/// Private, so instances come only from Get and CreateAlignment, which always set both
		/// Document and AlignmentId.
		/// </summary>
		private Alignment() { }

		/// <summary>
		/// Checks the document before the element, so an instance with no document fails without
		/// any element lookup.
		/// </summary>
		public bool IsValid()
		{
			if ( !Utilities.IsSupportedDocument( Document ) )
				return false;

			return IsValid( Element );
		}

		/// <summary>
		/// Accepts only a DirectShape whose category is OST_Alignments; a null element fails the
		/// type test and also returns false.
		/// </summary>
		public static bool IsValid( Element element )
		{
			if ( !(element is DirectShape) )
				return false;

			Category? category = element.Category;
			if ( category == null )
				return false;

			if ( category.BuiltInCategory != BuiltInCategory.OST_Alignments )
				return false;

			return true;
		}

		/// <summary>
		/// Each collected element goes through Get(element), which scans the document's alignments
		/// again to match its GUID; elements with no stored GUID are skipped rather than returned.
		/// </summary>
		public static ICollection<Alignment> GetAlignments( Document document )
		{
			var result = new List<Alignment>();

			var collector = Utilities.AlignmentFilter(document, null);
			foreach ( var element in collector.ToElements() )
			{
				Alignment? alignment = Get( element );
				if ( alignment != null )
					result.Add( alignment );
			}

			return result;
		}

		/// <summary>
		/// Passing the view id narrows only the collector; each Alignment built is still resolved
		/// by GUID across the whole document.
		/// </summary>
		public static ICollection<Alignment> GetAlignments( View view )
		{
			var result = new List<Alignment>();

			var filter = Utilities.AlignmentFilter( view.Document, view.Id );

			foreach ( var element in filter.ToElements() )
			{
				Alignment? alignment = Get( element );
				if ( alignment != null )
					result.Add( alignment );
			}

			return result;
		}

		/// <summary>
		/// The stored string is parsed with the Guid constructor, which throws a FormatException if
		/// it is not in a GUID format.
		/// </summary>
		public Guid GUID
		{
			get
			{
				if ( !IsValid() )
					throw new InvalidOperationException( "Invalid alignment" );

				return new Guid( AlignmentSchema.GetGUID( Element! ) );
			}
		}

		public string Name
		{
			get
			{
				if ( !IsValid() )
					throw new InvalidOperationException( "Invalid alignment" );

				// Read straight from the IFC alignment name parameter, which AlignmentCell.SetName
				// writes during create and update.
				return Element!.get_Parameter( BuiltInParameter.IFC_ALIGNMENT_NAME ).AsString();
			}
		}

		public string Description
		{
			get
			{
				if ( !IsValid() )
					throw new InvalidOperationException( "Invalid alignment" );

				return Element!.get_Parameter( BuiltInParameter.IFC_ALIGNMENT_DESCRIPTION ).AsString();
			}
		}

		/// <summary>
		/// Computed by Utilities from the element, unlike the displayed stations, which are read
		/// back from parameters written through AlignmentCell.
		/// </summary>
		public double StartStation
		{
			get
			{
				if ( !IsValid() )
					throw new InvalidOperationException( "Invalid alignment" );

				return Utilities.GetAlignmentStartStation( Element! );
			}
		}

		public double EndStation
		{
			get
			{
				if ( !IsValid() )
					throw new InvalidOperationException( "Invalid alignment" );

				return Utilities.GetAlignmentEndStation( Element! );
			}
		}

		/// <summary>
		/// This and DisplayedEndStation set the inclusive range that the station-based queries
		/// below check their arguments against.
		/// </summary>
		public double DisplayedStartStation
		{
			get
			{
				if ( !IsValid() )
					throw new InvalidOperationException( "Invalid alignment" );

				return Element!.get_Parameter( BuiltInParameter.IFC_DISPLAYED_ALIGNMENT_START_STATION ).AsDouble();
			}
		}

		public double DisplayedEndStation
		{
			get
			{
				if ( !IsValid() )
					throw new InvalidOperationException( "Invalid alignment" );

				return Element!.get_Parameter( BuiltInParameter.IFC_DISPLAYED_ALIGNMENT_END_STATION ).AsDouble();
			}
		}

		/// <summary>
		/// Converts the displayed start and end stations to distances along the scaled alignment
		/// and asks for the horizontal curve ends between them. Each tuple's Item1 becomes the
		/// station and Item3 and Item4 the curve types on either side; Item2 is not read.
		/// </summary>
		public IList<HorizontalCurveEndpoint> GetDisplayedHorizontalCurveEndpoints()
		{
			using ( Aec.AlignmentCLR.Alignment3d scaled = RevitAlignmentData.GetScaledAlignment( AlignmentSchema.GetJSON( Element! ) ) )
			{
				double fromSta = scaled.GetDistanceAtStation(DisplayedStartStation);
				double toSta = scaled.GetDistanceAtStation(DisplayedEndStation);
				var horizontalCurveEndsData = RevitAlignmentData.GetDisplayedHorizontalCurveEndsData(scaled, fromSta, toSta);
				IList<HorizontalCurveEndpoint> result = new List<HorizontalCurveEndpoint>();
				foreach ( var item in horizontalCurveEndsData )
				{
					var e = new HorizontalCurveEndpoint
					{
						Station = item.Item1,
						PreviousCurveType = HorizontalCurveEndpoint.ToHorizontalCurveType( item.Item3 ),
						NextCurveType = HorizontalCurveEndpoint.ToHorizontalCurveType( item.Item4 )
					};
					result.Add( e );
				}
				return result;
			}
		}

		/// <summary>
		/// Compares guid.ToString(), the lowercase hyphenated form, with each stored string, so a
		/// match needs the stored GUID in exactly that form. The first matching element wins, and
		/// null means none matched.
		/// </summary>
		public static Alignment? Get( Document document, Guid guid )
		{
			if ( document == null )
				throw new ArgumentNullException( $"{nameof( document )}" );

			if ( !Utilities.IsSupportedDocument( document ) )
				throw new InvalidOperationException( "unsupported document" );

			var collector = Utilities.AlignmentFilter( document, null );
			foreach ( var element in collector.ToElements() )
			{
				string gdioString = AlignmentSchema.GetGUID( element );
				if ( guid.ToString().CompareTo( gdioString ) == 0 )
					return new Alignment { Document = document, AlignmentId = element.Id };
			}

			return null;
		}

		/// <summary>
		/// Throws for a non-alignment element and returns null when no GUID is stored. Otherwise it
		/// resolves through the document-wide GUID search, so it returns the first element carrying
		/// that GUID.
		/// </summary>
		public static Alignment? Get( Element alignmentElement )
		{
			if ( !Alignment.IsValid( alignmentElement ) )
				throw new ArgumentException( "Invalid alignment element.", $"{nameof( alignmentElement )}" );

			string guid = AlignmentSchema.GetGUID( alignmentElement );
			if ( string.IsNullOrEmpty( guid ) )
				return null;

			return Get( alignmentElement.Document, new Guid( guid ) );
		}

		/// <summary>
		/// Compares the units id stored on the element at creation or update with the document's
		/// current stationing units; a units change in the document makes this false.
		/// </summary>
		internal static bool MatchesDocumentStationingUnits( Element alignmentElement )
		{
			var forgeId = new DB.ForgeTypeId( AlignmentSchema.GetGeometryStationingUnits( alignmentElement ) );
			var stationingUnits = Utilities.GetStationingUnitsType( alignmentElement.Document );
			return forgeId.NameEquals( stationingUnits );
		}

		/// <summary>
		/// Null and unsupported-document checks come before any element is created; a null result
		/// from CreateAlignmentElement is passed on as null.
		/// </summary>
		internal static Alignment? CreateAlignment( Document document, AlignmentData alignmentData )
		{
			if ( document == null )
				throw new ArgumentNullException( $"{nameof( document )}" );

			if ( alignmentData == null )
				throw new ArgumentNullException( $"{nameof( alignmentData )}" );

			if ( !Utilities.IsSupportedDocument( document ) )
				throw new InvalidOperationException( "unsupported document" );

			var alignmentShape = CreateAlignmentElement( document, alignmentData );


			if ( alignmentShape == null )
				return null;

			return new Alignment { Document = document, AlignmentId = alignmentShape.Id };
		}

		/// <summary>
		/// Finds the existing alignment by the GUID of the incoming data; if none exists it returns
		/// without creating one. The current state is rebuilt as an AlignmentData, with JSON plus
		/// distances converted from the displayed stations, so Equals can compare it with the
		/// input.
		/// </summary>
		internal static void UpdateAlignment( Document document, AlignmentData data )
		{
			if ( document == null )
				throw new ArgumentNullException( $"{nameof( document )}" );

			if ( data == null )
				throw new ArgumentNullException( $"{nameof( data )}" );

			if ( !Utilities.IsSupportedDocument( document ) )
				throw new InvalidOperationException( "Unsupported document" );

			var rvtAlignmentData = new RevitAlignmentData( document, data );
			var gdioAlignments = Alignment.Get( document, new Guid( rvtAlignmentData.GUID ) );
			if ( gdioAlignments == null )
				return;

			var alignmentElement = gdioAlignments.Element as DirectShape;
			var shapeType = document.GetElement(alignmentElement!.GetTypeId()) as DirectShapeType;
			if ( alignmentElement == null || shapeType == null )
				throw new InvalidOperationException( "Invalid alignment" );

			var ifcRevitAlignmentData = new AlignmentData
			{
				JSON = AlignmentSchema.GetJSON( alignmentElement ),
				DisplayedStartDistance = Utilities.GetDistanceAtStation( alignmentElement, gdioAlignments.DisplayedStartStation ),
				DisplayedEndDistance = Utilities.GetDistanceAtStation( alignmentElement, gdioAlignments.DisplayedEndStation ),
			};

			// if the data are unchanged and the stationing units are the same, nothing to do
			if ( ifcRevitAlignmentData.Equals( data ) && Alignment.MatchesDocumentStationingUnits( alignmentElement ) )
				return;

			{
				// The shape is replaced here by the plan-view (detail view) shape from the 2D
				// curves and points. The 3D shape is appended on the next statement.
				var builder = new ViewShapeBuilder(DirectShapeTargetViewType.DetailView);
				// SetShape on the builder replaces the type's existing shape with only the
				// detail-view curves and points; the old 3D geometry is dropped here.
				foreach (var c in rvtAlignmentData.TypeCurves2d)
					builder.AddCurve(c as Curve);
				foreach (var p in rvtAlignmentData.Points2d)
					builder.AddPoint(p as Point);
				shapeType.SetShape(builder);
			}

			// Points come before curves in the appended 3D list; after this the type holds both
			// view representations again.
			shapeType.AppendShape( new List<GeometryObject>(rvtAlignmentData.Points3d.Concat(rvtAlignmentData.TypeCurves3d)), DirectShapeTargetViewType.ThreeD );

			var gdio = rvtAlignmentData.GUID;
			{
				var library = DirectShapeLibrary.GetDirectShapeLibrary(document);

				// The GUID is registered only if the library has no definition for it yet, so an
				// update reuses an existing registration.
				var defintionId = library.FindDefinitionType(gdio);
				if ( defintionId == ElementId.InvalidElementId )
				{
					library.AddDefinitionType( gdio, shapeType.Id );
				}

				// The element's shape becomes an instance of the library definition found by GUID,
				// placed with the data's instance transform.
				var geoObES = DirectShape.CreateGeometryInstance( document, gdio, rvtAlignmentData.InstanceTrf );
				alignmentElement!.SetShape( geoObES );

				// Units, JSON and GUID are written before the cell values, so the two
				// GetStationAtDistance calls below run after the new JSON is stored.
				AlignmentSchema.SetGeometryStationingUnits( alignmentElement, Utilities.GetStationingUnitsType( document ).TypeId );
				AlignmentSchema.SetJSON( alignmentElement, rvtAlignmentData.JSON );
				AlignmentSchema.SetGUID( alignmentElement, rvtAlignmentData.GUID );

				AlignmentCell.SetName( alignmentElement, rvtAlignmentData.Name );
				AlignmentCell.SetDescription( alignmentElement, rvtAlignmentData.Description );
				AlignmentCell.SetDisplayedStartStation( alignmentElement, Utilities.GetStationAtDistance( alignmentElement, rvtAlignmentData.DisplayedStartDistance ) );
				AlignmentCell.SetDisplayedEndStation( alignmentElement, Utilities.GetStationAtDistance( alignmentElement, rvtAlignmentData.DisplayedEndDistance ) );
			}
		}

		/// <summary>
		/// Builds a new DirectShapeType with the resource name, disallowing duplicate names. It
		/// adds 3D curves and points and detail-view curves and points as four separate appends,
		/// then registers the type in the library under the data's GUID before creating the
		/// instance from that type.
		/// </summary>
		static DirectShape CreateAlignmentElement( Document doc, AlignmentData alignmentData )
		{
			var rvtAlignmentData = new RevitAlignmentData(doc, alignmentData);

			var gdio = rvtAlignmentData.GUID;

			var name = Properties.Resources.AlignmentTypeName;

			var typeOptions = new DirectShapeTypeOptions();
			typeOptions.AllowDuplicateNames = false;
			var dsType = DirectShapeType.Create(doc, name, new ElementId( BuiltInCategory.OST_Alignments ), typeOptions)!;
			dsType.AppendShape( new List<GeometryObject>(rvtAlignmentData.TypeCurves3d), DirectShapeTargetViewType.ThreeD);
			dsType.AppendShape( new List<GeometryObject>(rvtAlignmentData.Points3d), DirectShapeTargetViewType.ThreeD);
			dsType.AppendShape( new List<GeometryObject>(rvtAlignmentData.TypeCurves2d), DirectShapeTargetViewType.DetailView);
			dsType.AppendShape( new List<GeometryObject>(rvtAlignmentData.Points2d), DirectShapeTargetViewType.DetailView);

			var library = DirectShapeLibrary.GetDirectShapeLibrary(doc);
			library.AddDefinitionType( gdio, dsType.Id );

			var dsInstance = DirectShape.CreateElementInstance( doc, dsType.Id, new ElementId( BuiltInCategory.OST_Alignments ),
				gdio, rvtAlignmentData.InstanceTrf );
			dsInstance.ApplicationId = Properties.Resources.DefaultAlignmentApplicationId;
			dsInstance.ApplicationDataId = Properties.Resources.DefaultAlignmentApplicationDataId;

			// Stops users from changing the type, copying, locking or moving the instance, while
			// still allowing tags along its curve.
			var options = dsInstance.GetOptions();
			options.AllowsChangeTypeId = false;
			options.AllowsCopy = false;
			options.AllowsLock = false;
			options.AllowsMove = false;
			options.PresentationType = PresentationTypeInternal.ICE;
			options.AllowsTagAlongCurve = true;
			dsInstance.SetOptions( options );

			AlignmentSchema.SetGeometryStationingUnits( dsInstance, Utilities.GetStationingUnitsType( doc ).TypeId );
			AlignmentSchema.SetJSON( dsInstance, rvtAlignmentData.JSON );
			AlignmentSchema.SetGUID( dsInstance, rvtAlignmentData.GUID );

			// The cell is attached before any of the cell setters, which write name, description
			// and displayed stations onto the new instance.
			AlignmentCell.AttachCell( dsInstance );
			AlignmentCell.SetName( dsInstance, rvtAlignmentData.Name );
			AlignmentCell.SetDescription( dsInstance, rvtAlignmentData.Description );
			AlignmentCell.SetDisplayedStartStation( dsInstance, Utilities.GetStationAtDistance( dsInstance, rvtAlignmentData.DisplayedStartDistance ) );
			AlignmentCell.SetDisplayedEndStation( dsInstance, Utilities.GetStationAtDistance( dsInstance, rvtAlignmentData.DisplayedEndDistance ) );

			return dsInstance;
		}

		/// <summary>
		/// ValuesByPoint reuses aecAlignment as its out parameter for the closest point; this
		/// method discards that point and the first out value and returns only the station.
		/// </summary>
		public double GetClosestStation( XYZ point )
		{
			var aecAlignment = point;
			using ( var alignment = RevitAlignmentData.GetScaledAlignment( AlignmentSchema.GetJSON( Element! ) ) )
			{
				var status = AlignmentServer.ValuesByPoint( alignment, Document!, aecAlignment, out double dummy1, out aecAlignment, out double station );
				if ( status != AlignmentServiceStatus.Success )
					throw new InvalidOperationException( "Internal error getting alignment data." );

				return station;
			}
		}

		/// <summary>
		/// Same call as GetClosestStation, but this keeps the projected point written back into
		/// aecAlignment and discards both numeric outputs.
		/// </summary>
		public XYZ GetClosestPoint( XYZ point )
		{
			var aecAlignment = point;
			using ( var alignment = RevitAlignmentData.GetScaledAlignment( AlignmentSchema.GetJSON( Element! ) ) )
			{
				var status = AlignmentServer.ValuesByPoint( alignment, Document!, aecAlignment, out double dummy1, out aecAlignment, out double dummy2 );
				if ( status != AlignmentServiceStatus.Success )
					throw new InvalidOperationException( "Internal error getting alignment data." );

				return aecAlignment;
			}
		}

		/// <summary>
		/// The station must lie within the displayed range under MathComparisonUtils tolerance;
		/// with a displayed range of 100 to 500, a station of 600 throws ArgumentException before
		/// any lookup.
		/// </summary>
		public XYZ GetPointAtStation( double station )
		{
			using ( var alignment = RevitAlignmentData.GetScaledAlignment( AlignmentSchema.GetJSON( Element! ) ) )
			{
				if ( Autodesk.Revit.DB.MathComparisonUtils.IsGreaterThan( station, this.DisplayedEndStation )
				||   Autodesk.Revit.DB.MathComparisonUtils.IsLessThan( station, this.DisplayedStartStation ) )
					throw new ArgumentException( "Argument is out of bounds.", $"{nameof( station )}" );

				var status = AlignmentServer.ValuesByStation( alignment, Document!, station, out XYZ revitPoint, out double distance );
				if ( status != AlignmentServiceStatus.Success )
					throw new InvalidOperationException( "Internal error getting alignment data." );

				return revitPoint;
			}
		}

		/// <summary>
		/// Both stations are checked against the displayed range, then each is converted to a
		/// distance along the alignment. The result is signed: if fromStation maps to distance 250
		/// and toStation to 150, the result is -100.
		/// </summary>
		public double GetDistance( double fromStation, double toStation )
		{
			using ( var alignment = RevitAlignmentData.GetScaledAlignment( AlignmentSchema.GetJSON( Element! ) ) )
			{
				if ( Autodesk.Revit.DB.MathComparisonUtils.IsGreaterThan( fromStation, this.DisplayedEndStation )
				|| Autodesk.Revit.DB.MathComparisonUtils.IsLessThan( fromStation, this.DisplayedStartStation ) )
					throw new ArgumentException( "Argument is out of bounds.", $"{nameof( fromStation )}" );

				if ( Autodesk.Revit.DB.MathComparisonUtils.IsGreaterThan( toStation, this.DisplayedEndStation )
				   || Autodesk.Revit.DB.MathComparisonUtils.IsLessThan( toStation, this.DisplayedStartStation ) )
					throw new ArgumentException( "Argument is out of bounds.", $"{nameof( toStation )}" );

				var status = AlignmentServer.ValuesByStation( alignment, Document!, fromStation, out XYZ dummy, out double distance );
				if ( status != AlignmentServiceStatus.Success )
					throw new InvalidOperationException( "Internal error getting alignment data." );

				status = AlignmentServer.ValuesByStation( alignment, Document!, toStation, out dummy, out double toDistance );
				if ( status != AlignmentServiceStatus.Success )
					throw new InvalidOperationException( "Internal error getting alignment data." );

				return toDistance - distance;
			}
		}

		/// <summary>
		/// Reports failure by returning false rather than throwing, so the callers can turn it into
		/// their own exception; only a missing vertical profile throws here.
		/// </summary>
		private bool GetVerticalParam( Aec.AlignmentCLR.Alignment3d alignment, double station, ref Aec.AlignmentCLR.VCurve vCurve, ref double param )
		{
			if ( alignment.Vertical == null )
				throw new InvalidOperationException( "Internal error getting alignment data." );

			// Besides the distance, this call yields a 3D point whose Z is used below as the
			// elevation on the profile.
			var status = AlignmentServer.ValuesByStation( alignment, Document!, station, out XYZ dummy, out double distance );
			if ( status != AlignmentServiceStatus.Success )
				return false;

			var aecStatus = alignment.Vertical.GetCurveAtDistance( distance, vCurve );
			if ( !Utilities.Succeeded( aecStatus, "GetVerticalParam" ) )
				return false;

			// The profile point is (distance along, elevation), so the curve parameter is looked
			// up in the vertical profile's own two-dimensional space.
			var vertDistStation = new Aec.AlignmentCLR.Vec2d { X = distance, Y = dummy.Z };
			if ( !vCurve.GetParamAtPoint( vertDistStation, ref param, null ) )
				return false;

			// Parameters outside 0 to 1 mean the point is not on the curve segment found, so they
			// count as failure.
			if ( param < 0 || param > 1 )
				return false;

			return true;
		}

		public XYZ GetVCurveTangentAtStation( double station )
		{
			using ( var alignment = RevitAlignmentData.GetScaledAlignment( AlignmentSchema.GetJSON( Element! ) ) )
			{
				if ( Autodesk.Revit.DB.MathComparisonUtils.IsGreaterThan( station, this.DisplayedEndStation )
				|| Autodesk.Revit.DB.MathComparisonUtils.IsLessThan( station, this.DisplayedStartStation ) )
					throw new ArgumentException( "Argument is out of bounds.", $"{nameof( station )}" );

				Aec.AlignmentCLR.VCurve vCurve = new Aec.AlignmentCLR.VCurve();
				// Starts at -1, outside the accepted 0 to 1 range, so an unset value can never
				// pass as a result.
				double param = -1;

				if ( !GetVerticalParam( alignment, station, ref vCurve, ref param ) )
					throw new InvalidOperationException( "Internal error getting alignment data." );

				var vTangent = new Aec.AlignmentCLR.Vec2d();
				bool status = vCurve.GetTangent( param, vTangent );
				if ( !status )
					throw new InvalidOperationException( "Internal error getting alignment data." );

				// The result is a profile vector: X is the distance-along component, Y the
				// elevation component, and Z is always zero. It is not a plan-view direction.
				return new XYZ( vTangent.X, vTangent.Y, 0 );
			}
		}

		public XYZ GetVCurveNormalAtStation( double station )
		{
			using ( var alignment = RevitAlignmentData.GetScaledAlignment( AlignmentSchema.GetJSON( Element! ) ) )
			{
				if ( Autodesk.Revit.DB.MathComparisonUtils.IsGreaterThan( station, this.DisplayedEndStation )
				   || Autodesk.Revit.DB.MathComparisonUtils.IsLessThan( station, this.DisplayedStartStation ) )
					throw new ArgumentException( "Argument is out of bounds.", $"{nameof( station )}" );

				Aec.AlignmentCLR.VCurve vCurve = new Aec.AlignmentCLR.VCurve();
				double param = -1;

				if ( !GetVerticalParam( alignment, station, ref vCurve, ref param ) )
					throw new InvalidOperationException( "Internal error getting alignment data." );

				var vNormal = new Aec.AlignmentCLR.Vec2d();
				bool status = vCurve.GetNormal( param, vNormal );
				if ( !status )
					throw new InvalidOperationException( "Internal error getting alignment data." );

				// Same layout as the tangent: profile distance in X, elevation in Y, zero Z.
				return new XYZ( vNormal.X, vNormal.Y, 0 );
			}
		}

		public XYZ GetHCurveTangentAtStation( double station )
		{
			using ( var alignment = RevitAlignmentData.GetScaledAlignment( AlignmentSchema.GetJSON( Element! ) ) )
			{
				if ( Autodesk.Revit.DB.MathComparisonUtils.IsGreaterThan( station, this.DisplayedEndStation )
				  || Autodesk.Revit.DB.MathComparisonUtils.IsLessThan( station, this.DisplayedStartStation ) )
					throw new ArgumentException( "Argument is out of bounds.", $"{nameof( station )}" );

				// Converts the station with the alignment's own GetDistanceAtStation instead of
				// AlignmentServer; only the tangent from GetPointAtDistance is used, not the
				// point.
				double dist = alignment.GetDistanceAtStation( station );
				Aec.AlignmentCLR.Vec3d pt = new Aec.AlignmentCLR.Vec3d();
				Aec.AlignmentCLR.Vec3d tan = new Aec.AlignmentCLR.Vec3d();
				Aec.AlignmentCLR.StatusCode status = alignment.GetPointAtDistance( dist, pt, tan, null );
				if ( !Utilities.Succeeded( status, "GetHCurveTangentAtStation" ) )
					throw new InvalidOperationException( "Internal error getting alignment data." );

				// Dropping Z before normalizing yields a unit vector in plan, so a sloped
				// alignment still returns a horizontal direction.
				var vT3d = new XYZ( tan.X, tan.Y, 0 );
				return vT3d.Normalize();
			}
		}

		public XYZ GetHCurveNormalAtStation( double station )
		{
			using ( var alignment = RevitAlignmentData.GetScaledAlignment( AlignmentSchema.GetJSON( Element! ) ) )
			{
				if ( Autodesk.Revit.DB.MathComparisonUtils.IsGreaterThan( station, this.DisplayedEndStation )
				   || Autodesk.Revit.DB.MathComparisonUtils.IsLessThan( station, this.DisplayedStartStation ) )
					throw new ArgumentException( "Argument is out of bounds.", $"{nameof( station )}" );

				double dist = alignment.GetDistanceAtStation( station );
				Aec.AlignmentCLR.Vec3d pt = new Aec.AlignmentCLR.Vec3d();
				Aec.AlignmentCLR.Vec3d tan = new Aec.AlignmentCLR.Vec3d();
				Aec.AlignmentCLR.StatusCode status = alignment.GetPointAtDistance( dist, pt, tan, null );
				if ( !Utilities.Succeeded( status, "GetHCurveNormalAtStation" ) )
					throw new InvalidOperationException( "Internal error getting alignment data." );

				// The perpendicular is taken from the full 3D tangent, then flattened to plan and
				// normalized like the tangent.
				Aec.AlignmentCLR.Vec3d peTan = Aec.AlignmentCLR.Alignment3d.GetPerpendicular( tan );
				var vT3d = new XYZ( peTan.X, peTan.Y, 0 );
				return vT3d.Normalize();
			}
		}
	}
}
