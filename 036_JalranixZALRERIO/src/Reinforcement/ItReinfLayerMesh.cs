/*
 * Defines mesh (welded wire fabric) reinforcement layers that turn a part of a wall or floor host
 * into Revit FabricArea elements, plus small extension helpers that read fabric wire diameters and
 * list sheets or rebars. createReinforcement resolves the sheet type named by meshType and a
 * fabric area type, then gets a cover offset and a rebar plane position from GetLocationData and
 * the subclass's GetRebarPlanePosition. It asks reinfContour for contours, which the slab and wall
 * subclasses override to pick host faces, and creates one fabric area per closed contour. meshType
 * and offset are the persisted state, kept through config nodes, DataContract serialization,
 * copyFrom and Equals, with init restoring their defaults.
 */
using Jalranix.ZALRERIO.Exceptions;
using Jalranix.ZALRERIO.Geometry;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using RalraNia;
using Part = Autodesk.Revit.DB.Part;
using AssemblyInstance = Autodesk.Revit.DB.AssemblyInstance;
using Floor = Autodesk.Revit.DB.Floor;

namespace Jalranix.ZALRERIO.Reinforcement
{

  /// <summary>
  /// Base for mesh layers: subclasses must supply GetRebarPlanePosition and may override
  /// reinfContour and getReinforcementType, which createReinforcement calls.
  /// </summary>
  [DataContract]
  public abstract class ItReinfLayerMesh : ItReinfLayer
  {
    /// <summary>
    /// Child node name under which readFromConfig and writeToConfig store meshType.
    /// </summary>
    const string _NodeFabricType = "FabricType";

    /// <summary>
    /// Name of the fabric sheet type; getFabricSheetType compares it with each sheet type's Name
    /// using exact string equality, so case and spacing must match.
    /// </summary>
    [DataMember] public string meshType { get; set; }
    /// <summary>
    /// Per-side offsets indexed by OffsetArea; the null initializer is replaced by init in every
    /// constructor shown here.
    /// </summary>
    [DataMember] public ItOffsetArea offset { get; set; } = null;

    public ItReinfLayerMesh() { init(); }
    public ItReinfLayerMesh( Document doc ) : base( doc ) { init(); }

    #region "setter"
    /// <summary>
    /// Restores defaults; also runs from onDeserializing because DataContractSerializer does not
    /// call constructors, so members missing from the stream still get these values.
    /// </summary>
    void init()
    {
      meshType = string.Empty;
      offset = new ItOffsetArea();
      reinforcementKind = ReinforcementKind.Mesh;
    }
    #endregion

    /// <summary>
    /// init runs first and the copied values then overwrite it; a new ItOffsetArea is built from
    /// the other layer's, so the two layers don't hold the same offset object.
    /// </summary>
    public ItReinfLayerMesh( ItReinfLayerMesh other ) : base( other ) { init(); meshType = other.meshType; offset = new ItOffsetArea( other.offset ); }
    /// <summary>
    /// The parameter named offset hides the property, hence this.offset on assignment.
    /// </summary>
    public ItReinfLayerMesh( PosReinfLayer posLayer, string sMeshType, Document doc, ItOffsetArea offset = null ) : base( ReinforcementKind.Mesh, posLayer, doc ) { init(); meshType = sMeshType; this.offset = new ItOffsetArea( offset ); }

    #region serialization
    /// <summary>   Reads from configuration file. </summary>
    /// <param name="node">     [in] The configuration node. </param>
    /// <param name="reinfType">[in] Type of the reinf. </param>
    /// <returns>   True if it succeeds, false if it fails. </returns>
    public override bool readFromConfig( Jalranix.ZALRERIO.Config.ItCfgNode node, ReinforcementType reinfType = ReinforcementType.NotDefined )
    {
      // The base part must read successfully before the fabric type and offsets are read from the
      // same node, in the same order writeToConfig writes them.
      if( !base.readFromConfig( node, reinfType ) ) return false;
      meshType = node[_NodeFabricType].value;
      offset.readFromConfig( node );
      return true;
    }

    /// <summary>   Write to configuration file. </summary>
    /// <param name="node"> [in,out] The configuration node. </param>
    /// <returns>   True if it succeeds, false if it fails. </returns>
    public override bool writeToConfig( Jalranix.ZALRERIO.Config.ItCfgNode node )
    {
      if( !base.writeToConfig( node ) ) return false;
      // appendChild adds a new child each call, and the offsets then go into the same node rather
      // than the child.
      node.appendChild( _NodeFabricType ).value = meshType;
      offset.writeToConfig( node );
      return true;
    }
    #endregion

    #region "processing"

    /// <summary>
    /// Throws rather than returning an empty result when inputs or fabric types can't be resolved;
    /// on success returns the ids of the FabricArea elements created, one per closed contour.
    /// </summary>
    public override IEnumerable<ElementId> createReinforcement( RevitElement<Part> part, HostObject host, double dThickness, List<ItSolid> solidsPart, List<ItReinfLayer> layers, ItRebarCover covers, AssemblyInstance assembly = null, double dIronDiameterAcross = 0 )
    {
      if( part.isNull() || host.isNull() || solidsPart.none() )
      {
        throw new ReinforcementFailureException( "part or host or solidsPart is null or empty." );
      }

      // Overwrites the doc field with the host's document, which GetLocationData, createFabricArea
      // and setShellParam all use afterwards.
      doc      = host.Document;

      // Null here means no sheet type carries the meshType name.
      ElementId idFabricSheetType = getFabricSheetType( doc );
      if( idFabricSheetType == null )
      {
        throw new InvalidFabricTypeException();
      }

      if( !( doc.GetElement( idFabricSheetType ) is FabricSheetType fabricSheetType ) )
      {
        throw new InvalidFabricTypeException();
      }

      // In the shown code getFabricAreaType returns either an existing type or a newly created
      // default; the type check still guards what GetElement returns.
      ElementId idFabricAreaType = getFabricAreaType( doc );
      if( !( doc.GetElement( idFabricAreaType ) is FabricAreaType fabricAreaType ) )
      {
        throw new InvalidFabricTypeException();
      }

      // Used twice: for the rebar plane position and for choosing FabricLocation below.
      bool partIsLeftSide = part.isLeftSide();

      // Also reads the field posReinfLayer and the Side offset; the rebar plane position ends up
      // inside reinfOffset and the cover offset becomes the area's CoverOffset.
      GetLocationData( part, dThickness, covers, fabricSheetType, posReinfLayer, partIsLeftSide, out double dCoverOffset, out double dYRebarPosition );

      // prepare offset     
      double offsetStart = offset[ OffsetArea.Start ].Ne( 0 ) ? offset[ OffsetArea.Start ] : covers.dOtherCover;
      // A side whose offset Ne(0) does not treat as nonzero falls back to covers.dOtherCover; for
      // example End = 0 and dOtherCover = 0.05 give offsetEnd = 0.05, so a stored zero always
      // means "use the cover".
      double offsetEnd   = offset[ OffsetArea.End ].Ne( 0 ) ? offset[ OffsetArea.End ] : covers.dOtherCover;
      double offsetBottom= offset[ OffsetArea.Bottom ].Ne( 0 ) ? offset[ OffsetArea.Bottom ] : covers.dOtherCover;
      double offsetTop   = offset[ OffsetArea.Top ].Ne( 0 ) ? offset[ OffsetArea.Top ] : covers.dOtherCover;
      // Bundles the four edge offsets with the rebar plane position for reinfContour.
      ReinfOffset reinfOffset = new ReinfOffset( offsetStart, offsetEnd, offsetBottom, offsetTop, dYRebarPosition );

      double dMajorDirDiameter = 0;
      double dMinorDirDiameter = 0;
      // getDiameters leaves 0 for any wire type it can't resolve; its return value is not checked
      // here.
      fabricSheetType.getDiameters( out dMajorDirDiameter, out dMinorDirDiameter );

      // Minor spacing and diameter drive the horizontal bars and major ones the vertical bars,
      // matching bIronHorizontal: true in the call below.
      SpacingAndDiameter horizontalSpDiam = new SpacingAndDiameter( fabricSheetType.MinorSpacing, dMinorDirDiameter );
      SpacingAndDiameter verticalSpDiam = new SpacingAndDiameter( fabricSheetType.MajorSpacing, dMajorDirDiameter );

      // be careful: main direction is minor direction
      List<List<Curve>> contours;
      // Virtual call: the slab and wall overrides replace sideFaces with the host's bottom/top or
      // interior/exterior faces and then call the base; holes are ignored and dOtherCover is
      // passed as concrete cover.
      var result = reinfContour( host, solidsPart, posReinfLayer, covers.dOtherCover, reinfOffset, out contours,
        part.ecs(), horizontalSpDiam, verticalSpDiam, bIronHorizontal: true, bIgnoreHoles: true );
      if( result != ItReinfType.Result.Ok )
      {
        throw new ReinforcementFailureException( "Error in reinfContour: " + result.ToString() );
      }

      // create list of curve loops
      List<CurveLoop> curveLoops = new List<CurveLoop>();
      foreach( var curves in contours )
      {
        var _loop = CurveLoop.Create( curves );
        // Contours that don't form a closed loop are dropped without error; if none remain,
        // createFabricArea throws.
        if( !_loop.IsOpen()) curveLoops.Add( _loop );
      }

      // Global Z is the major direction for every host that is not a Floor, such as walls.
      XYZ mainDir = new XYZ( 0, 0, 1 );

      // for floors take the stressing direction
      if( host is Floor floor )
      {
        mainDir = floor.stressingDirection( false ).asXYZ();
      }

      FabricLocation location = FabricLocation.TopOrExterior;
      // BottomOrInterior is chosen when exactly one of "part is not on the left side" and "layer
      // is Outside or Bottom" holds; e.g. left side with Outside gives false ^ true = true,
      // Interior, while right side with Outside gives true ^ true = false, Exterior.
      if( !partIsLeftSide ^ (posReinfLayer == PosReinfLayer.Outside || posReinfLayer == PosReinfLayer.Bottom) )
      {
        location = FabricLocation.BottomOrInterior;
      }

      return createFabricArea( curveLoops, part, assembly, mainDir, location, idFabricAreaType, idFabricSheetType, dCoverOffset );
    }

    /// <summary>
    /// Works out the area's cover offset and the rebar plane position from the wire diameter of the
    /// sheet's major direction; the rebar plane comes from the subclass.
    /// </summary>
    private void GetLocationData( Part part, double dThickness, ItRebarCover covers, FabricSheetType fabricSheetType, PosReinfLayer posLayer, bool partIsLeftSide, out double dCoverOffset, out double dYRebarPosition )
    {
      // Starts at the Side offset; when the wire type can't be resolved the method returns with
      // this value and a plane position of 0.
      dCoverOffset = offset[ OffsetArea.Side ];
      dYRebarPosition = 0;

      ElementId idFabricWireType;
      // Custom sheets take the wire type of their first major wire item (InvalidElementId if that
      // item is missing); other sheets use MajorDirectionWireType.
      if( fabricSheetType.IsCustom() && fabricSheetType.MajorNumberOfWires > 0 )
      {
        FabricWireItem item = fabricSheetType.GetWireItem( 0, WireDistributionDirection.Major );
        idFabricWireType = item.isNotNull() ? item.WireType : ElementId.InvalidElementId;
      }
      else
      {
        idFabricWireType = fabricSheetType.MajorDirectionWireType;
      }
     
      if( !doc.GetElement( idFabricWireType, out FabricWireType wireTypeOutside ) )
      {
        return;
      }

      if( posReinfLayer == PosReinfLayer.Center )
      {
        // Moves a Center layer toward mid-thickness; e.g. thickness 0.2, exterior cover 0.03, wire
        // 0.008, Side 0 give 0.1 - 0.03 - 0.008 = 0.062.
        dCoverOffset += dThickness / 2 - covers.dExtCover - wireTypeOutside.WireDiameter;
      }

      dYRebarPosition = GetRebarPlanePosition( dThickness, covers, wireTypeOutside, partIsLeftSide );
    }

    /// <summary>
    /// Creates a separate FabricArea for each loop, so every closed contour becomes its own area
    /// with its own sheets; throws if there are no loops or any id is null.
    /// </summary>
    IEnumerable<ElementId> createFabricArea( List<CurveLoop> curveLoops, Part part, AssemblyInstance assembly, XYZ mainDir, FabricLocation location, ElementId idFabricAreaType, ElementId idFabricSheetType, double dOffset )
    {
      if( curveLoops.none() || part.isNull() || idFabricAreaType.isNull() || idFabricSheetType.isNull() )
      {
        throw new ReinforcementFailureException( "curveLoops, part, fabricAreaTypeId or fabricSheetTypeId is null" );
      }

      List<ElementId> idFabricAreas = new List<ElementId>();

      foreach( var curveLoop in curveLoops )
      {
        List<CurveLoop> loops = new List<CurveLoop>();
        loops.Add( curveLoop );
        // XYZ.Zero is passed as the origin of the major direction.
        FabricArea fabricArea = Autodesk.Revit.DB.Structure.FabricArea.Create(
          part.Document, part,
          loops, mainDir,
          XYZ.Zero, idFabricAreaType, idFabricSheetType );
        fabricArea.FabricLocation = location;
        fabricArea.CoverOffset = dOffset;

        // Links the new area back to its part (unique id and id value), reinforcement type and
        // layer position, stored on the area under ItBase.guid.
        ItReinforcement itReinforcement = new ItReinforcement();
        itReinforcement.uniqueOwner = part.UniqueId;
        itReinforcement.owner = part.Id.Value;
        itReinforcement.reinforcementType = getReinforcementType();
        itReinforcement.LayerPosition = posReinfLayer;
        fabricArea.save( itReinforcement, ItBase.guid );

        // Regenerate runs before the sheet ids are read, so the query sees the document after the
        // new area has been processed.
        doc.Regenerate();

        idFabricAreas.Add( fabricArea.Id );
        IList<ElementId> sheetIds = fabricArea.GetFabricSheetElementIds();

        // The assembly is looked up from the part only once; because the parameter is reassigned,
        // later loops reuse it.
        if( assembly == null && part.AssemblyInstanceId != ElementId.InvalidElementId )
        {
          assembly = doc.GetElement( part.AssemblyInstanceId ) as AssemblyInstance;
        }

        // Only the generated sheets, not the fabric area itself, are added to the assembly.
        if( assembly != null && sheetIds.any() )
        {
          assembly.AddMemberIds( sheetIds );
        }

        setShellParam( sheetIds, part );
      }

      return idFabricAreas;
    }

    /// <summary>
    /// Ids that don't resolve to a FabricSheet are skipped by OfType; setShellType is applied to
    /// each sheet with the owning part.
    /// </summary>
    private void setShellParam( IList<ElementId> meshIds, Part part )
    {
      IEnumerable<FabricSheet> sheets = meshIds.Select( id => doc.GetElement( id ) ).OfType<FabricSheet>();
      foreach( var sheet in sheets )
      {
        sheet.setShellType( part );
      }
    }

    /// <summary>
    /// Returns the first sheet type whose name equals meshType, or null when none does, which
    /// createReinforcement reports as an invalid fabric type; the doc parameter hides the field.
    /// </summary>
    public ElementId getFabricSheetType( Document doc )
    {
      IEnumerable<FabricSheetType> sheetTypes = doc.getFabricSheetTypes();

      // Match existing meshType
      foreach( FabricSheetType sheetType in sheetTypes )
      {
        if( sheetType.Name == meshType )
        {
          return sheetType.Id;
        }
      }

      return null;
    }

    /// <summary>
    /// Ignores meshType and returns the first fabric area type found; only when the document has
    /// none does it create a default, which changes the document.
    /// </summary>
    public ElementId getFabricAreaType( Document doc )
    {
      IEnumerable<FabricAreaType> fabricAreaTypes = doc.getFabricAreaTypes();

      // Match existing fabricAreaType
      // use the default one
      foreach( FabricAreaType fabricAreaType in fabricAreaTypes )
      {
        return fabricAreaType.Id;
      }

      // Create default
      return FabricAreaType.CreateDefaultFabricAreaType( doc );
    }

    /// <summary>
    /// Slab and wall subclasses override this to tag their fabric areas.
    /// </summary>
    public virtual ReinforcementType getReinforcementType() => ReinforcementType.NotDefined;

    /// <summary>
    /// Returns the rebar plane position across the thickness, which createReinforcement passes to
    /// reinfContour inside ReinfOffset.
    /// </summary>
    protected abstract double GetRebarPlanePosition( double dThickness, ItRebarCover covers, FabricWireType wireTypeOutside, bool partIsLeftSide );

    #endregion

    #region ItsBase ...
    /// <summary>
    /// The base part is copied first; null resets this layer and returns false, and a layer that is
    /// not a mesh returns false after the base part has already been copied.
    /// </summary>
    public override bool copyFrom( ItReinfLayer reinfLayer )
    {
      if( !base.copyFrom( reinfLayer ) ) return false;

      if( reinfLayer == null )
      {
        init();
        return false;
      }

      if( !(reinfLayer is ItReinfLayerMesh rebarMesh) )
      {
        return false;
      }

      meshType = rebarMesh.meshType;
      offset.copyFrom( rebarMesh.offset );

      return true;
    }

    /// <summary>
    /// Null and reference checks come first, then any ItReinfLayer is passed to the typed overload.
    /// </summary>
    public override bool Equals( object obj )
    {
      if( obj == null )
      {
        return false;
      }

      if( this == obj )
      {
        return true;
      }

      // Only an object that is an ItReinfLayer, including any derived instance such as another
      // mesh layer, gets past this check.
      if( !(obj is ItReinfLayer) )
      {
        return false;
      }

      return this.Equals( (ItReinfLayer)obj );
    }

    /// <summary>
    /// Equal only when the base fields match, the other is also a mesh layer, and meshType and
    /// offset are equal.
    /// </summary>
    public override bool Equals( ItReinfLayer other )
    {
      if( other == null )
      {
        return false;
      }

      if( this == other )
      {
        return true;
      }

      if( !base.Equals( other ) )
      {
        return false;
      }

      if( !(other is ItReinfLayerMesh rebarMesh) )
      {
        return false;
      }

      return meshType == rebarMesh.meshType &&
              offset.Equals( rebarMesh.offset );
    }

    /// <summary>
    /// Every instance returns the same hash, so equal layers always hash alike whatever their
    /// mutable fields; hashed collections then rely on Equals for each lookup.
    /// </summary>
    public override int GetHashCode() => 2016;
    #endregion

    /// <summary>
    /// Returns false only when no sheet type is found for meshType; both diameters are read from
    /// the sheet type's MajorDirectionWireType, and each stays 0 if that wire type doesn't resolve.
    /// </summary>
    public override bool getReinfDataForGirderSelection( Document doc, out double barInsideDiameter, out double barOutsideDiameter, out IronDirection ironDirection )
    {
      ironDirection = IronDirection.Horizontal;

      barInsideDiameter = 0;
      barOutsideDiameter = 0;

      FabricSheetType fabricSheetType =
              doc.getFabricSheetType( this.meshType );

      if( fabricSheetType.isNull() )
      {
        return false;
      }

      if( doc.GetElement( fabricSheetType.MajorDirectionWireType ) is FabricWireType wireTypeInside )
      {
        barInsideDiameter = wireTypeInside.WireDiameter;
      }

      FabricWireType wireTypeOutside = doc.GetElement( fabricSheetType.MajorDirectionWireType ) as FabricWireType;
      if( wireTypeOutside != null ) barOutsideDiameter = wireTypeOutside.WireDiameter;

      return true;
    }

    /// <summary>
    /// Resets meshType, offset and reinforcementKind before deserialized members are applied.
    /// </summary>
    [OnDeserializing]
    void onDeserializing( StreamingContext context )
    {
      init();
    }

  }  // end ItReinfLayerMesh

  /// <summary>
  /// Slab mesh: Bottom layers trace the host's bottom faces and any other position its top faces;
  /// the plane position is measured from mid-thickness.
  /// </summary>
  [DataContract]
  public class ItReinfLayerMeshSlab : ItReinfLayerMesh
  {
    /// <summary>
    /// Only these two constructors default to Bottom; the copy and position constructors take the
    /// position from their source.
    /// </summary>
    public ItReinfLayerMeshSlab() { posReinfLayer = PosReinfLayer.Bottom; init(); }
    public ItReinfLayerMeshSlab( Document doc ) : base( doc ) { posReinfLayer = PosReinfLayer.Bottom; init(); }

    #region "setter"
    void init()
    {
    }
    #endregion

    public ItReinfLayerMeshSlab( ItReinfLayerMeshSlab other ) : base( other ) { init(); }
    public ItReinfLayerMeshSlab( PosReinfLayer posLayer, string sMeshType, Document doc, ItOffsetArea offset = null ) : base( posLayer, sMeshType, doc, offset ) { init(); }

    #region serialization
    /// <summary>   Reads from configuration file. </summary>
    /// <param name="node">     [in] The configuration node. </param>
    /// <param name="reinfType">[in] Type of the reinf. </param>
    /// <returns>   True if it succeeds, false if it fails. </returns>
    public override bool readFromConfig( Jalranix.ZALRERIO.Config.ItCfgNode node, ReinforcementType reinfType = ReinforcementType.NotDefined )
    {
      return base.readFromConfig( node, reinfType );
    }

    /// <summary>   Write to configuration file. </summary>
    /// <param name="node"> [in,out] The configuration node. </param>
    /// <returns>   True if it succeeds, false if it fails. </returns>
    public override bool writeToConfig( Jalranix.ZALRERIO.Config.ItCfgNode node )
    {
      return base.writeToConfig( node );
    }
    #endregion

    #region "processing"
    /// <summary>communicate with FabricSheet API</summary>
    /// <remarks>For internal use.</remarks>
    public override ItReinfType.Result reinfContour( HostObject host, List<ItSolid> solids, PosReinfLayer positionReinfLayer, double dConcreteCover, ReinfOffset offset, out List<List<Curve>> contours, ItGeMatrix3d matPartToWcs, SpacingAndDiameter horizontalSpDiam, SpacingAndDiameter verticalSpDiam, bool bIronHorizontal = true, IList<Reference> sideFaces = null, bool bIgnoreHoles = false )
    {
      // Any sideFaces passed by the caller are replaced.
      if( positionReinfLayer == PosReinfLayer.Bottom )
      {
        sideFaces = HostObjectUtils.GetBottomFaces( host );
      }
      else
      {
        sideFaces = HostObjectUtils.GetTopFaces( host );
      }

      return base.reinfContour( host, solids, positionReinfLayer, dConcreteCover, offset, out contours, matPartToWcs, horizontalSpDiam, verticalSpDiam, bIronHorizontal, sideFaces, bIgnoreHoles );
    }

    /// <summary>
    /// Measured from the slab's middle plane; e.g. for Bottom with thickness 0.2, interior cover
    /// 0.03, Side 0 and wire 0.008 the result is -0.1 + 0.03 + 0.008 = -0.062, and Top mirrors this
    /// with the exterior cover.
    /// </summary>
    protected override double GetRebarPlanePosition( double dThickness, ItRebarCover covers, FabricWireType wireTypeOutside, bool partIsLeftSide )
    {
      double dYRebarPosition;
      if( posReinfLayer == PosReinfLayer.Bottom )
      {
        dYRebarPosition = -dThickness / 2 + (covers.dIntCover + offset[ OffsetArea.Side ]);

        // consider diameter of fiber mesh in order to position correctly the rebars
        // otherwise the distance (offset) between mesh and trimmedFace would be 1/2 fiber diameter.
        dYRebarPosition += (wireTypeOutside != null) ? wireTypeOutside.WireDiameter : 0;
      }
      else if( posReinfLayer == PosReinfLayer.Top )
      {
        dYRebarPosition = dThickness / 2 - (covers.dExtCover + offset[ OffsetArea.Side ]);

        // consider diameter of fiber mesh in order to position correctly the rebars
        // otherwise the distance (offset) between mesh and trimmedFace would be 1/2 fiber diameter.
        dYRebarPosition -= (wireTypeOutside != null) ? wireTypeOutside.WireDiameter : 0;
      }
      else
      {
        // Positions other than Bottom or Top assert and fall back to the top surface, thickness /
        // 2.
        ItDebug.assert( false, "Invalid ReinfLayer position detected." );
        dYRebarPosition = dThickness / 2;
      }

      return dYRebarPosition;
    }

    public override ReinforcementType getReinforcementType() => ReinforcementType.AreaReinfSlab;

    #endregion

    [OnDeserializing]
    void onDeserializing( StreamingContext context )
    {
      init();
    }
  }  // end ItReinfLayerMeshSlab

  /// <summary>
  /// Wall mesh: Outside layers trace the exterior side faces and every other position the interior
  /// ones; the plane position is measured from one face, 0 to thickness.
  /// </summary>
  [DataContract]
  public class ItReinfLayerMeshWall : ItReinfLayerMesh
  {
    public ItReinfLayerMeshWall() { init(); }
    public ItReinfLayerMeshWall( Document doc ) : base( doc ) { init(); }

    #region "setter"
    void init()
    {
    }
    #endregion

    public ItReinfLayerMeshWall( ItReinfLayerMeshWall other ) : base( other ) { init(); }
    public ItReinfLayerMeshWall( PosReinfLayer posLayer, string sMeshType, Document doc, ItOffsetArea offset = null ) : base( posLayer, sMeshType, doc, offset ) { init(); }

    #region serialization
    /// <summary>   Reads from configuration file. </summary>
    /// <param name="node">     [in] The configuration node. </param>
    /// <param name="reinfType">[in] Type of the reinf. </param>
    /// <returns>   True if it succeeds, false if it fails. </returns>
    public override bool readFromConfig( Jalranix.ZALRERIO.Config.ItCfgNode node, ReinforcementType reinfType = ReinforcementType.NotDefined )
    {
      return base.readFromConfig( node, reinfType );
    }

    /// <summary>   Write to configuration file. </summary>
    /// <param name="node"> [in,out] The configuration node. </param>
    /// <returns>   True if it succeeds, false if it fails. </returns>
    public override bool writeToConfig( Jalranix.ZALRERIO.Config.ItCfgNode node )
    {
      return base.writeToConfig( node );
    }
    #endregion

    #region "processing"
    /// <summary>
    /// Returns 0 when there is no wire type; the outer and inner branches swap with the part's
    /// side.
    /// </summary>
    protected override double GetRebarPlanePosition( double dThickness, ItRebarCover covers, FabricWireType wireTypeOutside, bool partIsLeftSide )
    {
      double dYRebarPosition = 0;

      if( wireTypeOutside.isNull() )
      {
        return dYRebarPosition;
      }

      if( posReinfLayer == PosReinfLayer.Center )
      {
        // Center sits at mid-thickness, shifted by the Side offset toward 0 for left-side parts
        // and away from it otherwise.
        dYRebarPosition = dThickness / 2 + (partIsLeftSide ? -1 : 1) * offset[ OffsetArea.Side ];
      }
      else if( !(partIsLeftSide ^ posReinfLayer == PosReinfLayer.Outside) )
      {
        dYRebarPosition = dThickness - covers.dExtCover - offset[ OffsetArea.Side ] - wireTypeOutside.WireDiameter;
      }
      else if( !(partIsLeftSide ^ posReinfLayer == PosReinfLayer.Inside) )
      {
        dYRebarPosition = covers.dIntCover + offset[ OffsetArea.Side ] + wireTypeOutside.WireDiameter;
      }
      else
      {
        ItDebug.assert( false, "Invalid ReinfLayer position detected." );
        dYRebarPosition = dThickness / 2;
      }

      return dYRebarPosition;
    }

    /// <summary>communicate with FabricSheet API</summary>
    /// <remarks>For internal use.
    /// </remarks>
    public override ItReinfType.Result reinfContour( HostObject host, List<ItSolid> solids, PosReinfLayer positionReinfLayer, double dConcreteCover, ReinfOffset offset, out List<List<Curve>> contours, ItGeMatrix3d matPartToWcs, SpacingAndDiameter horizontalSpDiam, SpacingAndDiameter verticalSpDiam, bool bIronHorizontal = true, IList<Reference> sideFaces = null, bool bIgnoreHoles = false )
    {
      // Center and Inside both use the interior faces; only Outside selects the exterior ones.
      ShellLayerType shellLayerType = ShellLayerType.Interior;
      if( positionReinfLayer == PosReinfLayer.Outside )
      {
        shellLayerType = ShellLayerType.Exterior;
      }

      sideFaces = HostObjectUtils.GetSideFaces( host, shellLayerType );

      return base.reinfContour( host, solids, positionReinfLayer, dConcreteCover, offset, out contours, matPartToWcs, horizontalSpDiam, verticalSpDiam, bIronHorizontal, sideFaces, bIgnoreHoles );
    }

    public override ReinforcementType getReinforcementType() => ReinforcementType.AreaReinfWall;

    #endregion

    [OnDeserializing]
    void onDeserializing( StreamingContext context )
    {
      init();
    }
  }  // end ItReinfLayerMeshWall

  /// <summary>
  /// Returns true whenever the area's sheet type resolves, even if one or both diameters stay 0.
  /// </summary>
  public static class ItFabricAreaExtensions
  {
    /// <summary>   Gets the diameters. </summary>
    /// <param name="fabricArea">           The fabric area. </param>
    /// <param name="dMajorDirDiameter">    [out] The major dir diameter. </param>
    /// <param name="dMinorDirDiameter">    [out] The minor dir diameter. </param>
    /// <returns>   True if it succeeds, false if it fails. </returns>
    public static bool getDiameters( this FabricArea fabricArea, out double dMajorDirDiameter, out double dMinorDirDiameter )
    {
      dMajorDirDiameter = 0;
      dMinorDirDiameter = 0;

      if( fabricArea.Document.GetElement( fabricArea.FabricSheetTypeId ) is FabricSheetType fabricSheetType )
      {
        fabricSheetType.getDiameters( out dMajorDirDiameter, out dMinorDirDiameter );
        return true;
      }

      return false;
    }

    /// <summary>   Gets the sheets. </summary>
    /// <param name="fabricArea">   The fabric area. </param>
    /// <returns>   The sheets. </returns>
    public static List<FabricSheet> getSheets( this FabricArea fabricArea )
    {
      // Ids that don't resolve to a FabricSheet are dropped.
      return fabricArea.GetFabricSheetElementIds().Select( i => fabricArea.Document.GetElement( i ) ).OfType<FabricSheet>().ToList();
    }
  }
  public static class ItFabricSheetTypeExtensions
  {
    /// <summary>   Gets the diameters. </summary>
    /// <param name="fabricSheetType">      Type of the fabric sheet. </param>
    /// <param name="dMajorDirDiameter">    [out] The major dir diameter. </param>
    /// <param name="dMinorDirDiameter">    [out] The minor dir diameter. </param>
    /// <returns>   True if it succeeds, false if it fails. </returns>
    public static bool getDiameters( this FabricSheetType fabricSheetType, out double dMajorDirDiameter, out double dMinorDirDiameter )
    {
      // Each diameter stays 0 if its wire type doesn't resolve; returns true only when Gt reports
      // both as greater than 0.
      dMajorDirDiameter = 0;
      dMinorDirDiameter = 0;

      var _tmpFabricWireType = fabricSheetType.Document.GetElement( fabricSheetType.MajorDirectionWireType ) as FabricWireType;
      if( _tmpFabricWireType != null ) dMajorDirDiameter = _tmpFabricWireType.WireDiameter;

      _tmpFabricWireType = fabricSheetType.Document.GetElement( fabricSheetType.MinorDirectionWireType ) as FabricWireType;
      if( _tmpFabricWireType != null ) dMinorDirDiameter = _tmpFabricWireType.WireDiameter;

      if( dMajorDirDiameter.Gt( 0 ) && dMinorDirDiameter.Gt( 0 ) ) return true;

      return false;
    }
  }
  public static class ItAreaReinforcementExtensions
  {
    /// <summary>   Gets the rebars. </summary>
    /// <param name="areaReinf">    The area reinf. </param>
    /// <returns>   The rebars. </returns>
    public static List<RebarInSystem> getRebars( this AreaReinforcement areaReinf )
    {
      // Ids that don't resolve to a RebarInSystem are dropped.
      return areaReinf.GetRebarInSystemIds().Select( i => areaReinf.Document.GetElement( i ) ).OfType<RebarInSystem>().ToList();
    }
  }
}
