/*
 * Holds one serializable area-reinforcement setting (bar type name, bar direction,
 * number-or-spacing layout, offsets) and turns it into Revit AreaReinforcement elements on a Part.
 * Settings travel through DataContract serialization or through the readFromConfig/writeToConfig
 * pair, and init supplies the defaults both at construction and before deserialization.
 * createReinforcement is the entry point: it finds the cover offset and rebar-plane position
 * through GetLocationData and the overridable GetRebarPlanePosition, asks the layer for contours,
 * then createAreaReinforcement builds one element per contour and sets its parameters in a fixed
 * order. Wall and slab subclasses supply the plane position and the stored reinforcement data,
 * while the base versions only assert.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalranix.ZALRERIO.Config;
using Jalranix.ZALRERIO.Exceptions;
using Jalranix.ZALRERIO.Geometry;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Boolean = System.Boolean;
using Double = System.Double;
using Enum = System.Enum;
using Integer = System.Int32;
using Math = System.Math;
using Object = System.Object;
using String = System.String;

namespace Jalranix.ZALRERIO.Reinforcement
{
  [System.Runtime.Serialization.DataContractAttribute()]
  public partial class ItRebarArea : System.Runtime.Serialization.IExtensibleDataObject
  {
    /// <summary>
    /// Child node names used by readFromConfig and writeToConfig; both sides must use the same
    /// names, or settings written earlier can no longer be read.
    /// </summary>
    private const string _NodeRebarBarType = @"RebarBarType";
    private const string _NodeIronDirection = @"IronDirection";
    private const string _NodeNumberOrDistance = @"NumberOrDistance";
    private const string _NodeNumber = @"Number";
    private const string _NodeDistance = @"Distance";
    private const string _NodeMaxDistance = @"MaxDistance";

    [System.Runtime.Serialization.DataMemberAttribute()]
    public String ironType { get; set; }
    [System.Runtime.Serialization.DataMemberAttribute()]
    public IronDirection ironDirection { get; set; }
    [System.Runtime.Serialization.DataMemberAttribute()]
    public NumberOrDistance numberOrDistance { get; set; }
    [System.Runtime.Serialization.DataMemberAttribute()]
    public Integer number { get; set; }
    [System.Runtime.Serialization.DataMemberAttribute()]
    public Double distance { get; set; }
    [System.Runtime.Serialization.DataMemberAttribute()]
    public Double maxDistance { get; set; }
    [System.Runtime.Serialization.DataMemberAttribute()]
    public ItOffsetArea offset;
    /// <summary>
    /// Set from the host's document by createReinforcement; createAreaReinforcement reads element
    /// types from it, so it must be set before that method runs.
    /// </summary>
    [System.Runtime.Serialization.IgnoreDataMemberAttribute()]
    public Document doc
    {
      get;
      set;
    }
    /// <summary>
    /// An empty or null bar type name marks an area with no reinforcement; config written with a
    /// null name stores an empty string, so it still reads back as none.
    /// </summary>
    [System.Runtime.Serialization.IgnoreDataMemberAttribute()]
    public Boolean IsNone { get { return string.IsNullOrEmpty(ironType); } }

    public ItRebarArea()
    {
      init();
    }
    public ItRebarArea(Document doc)
    {
      init();
      this.doc = doc;
    }
    /// <summary>
    /// Runs init through the default constructor first, so a null source still leaves defaults and
    /// a non-null offset.
    /// </summary>
    public ItRebarArea(ItRebarArea rebarArea) : this()
    {
      copyFrom(rebarArea);
    }
    public ItRebarArea(String sIronType,
                       IronDirection dirIron,
                       NumberOrDistance numberDistance,
                       Integer iNumber,
                       Double dDistance,
                       Double dMaxDistance,
                       Document doc,
                       ItOffsetArea offset = null) : this()
    {
      // Checks that at least one of the count, spacing and maximum spacing is non-zero, using the
      // project's Eq helper for the comparison.
      ItDebug.assert(!iNumber.Eq(0) || !dDistance.Eq(0.0, -1.0) || !dMaxDistance.Eq(0.0, -1.0), "Failure in: ");
      ironType = sIronType;
      ironDirection = dirIron;
      numberOrDistance = numberDistance;
      number = iNumber;
      distance = dDistance;
      maxDistance = dMaxDistance;
      // Gives this instance its own offset object, so later edits do not reach the caller's
      // ItOffsetArea.
      this.offset = new ItOffsetArea(offset);
      this.doc = doc;
    }

    public virtual Boolean copyFrom(ItRebarArea rebarArea)
    {
      // A null source resets the layout values and offset to defaults and returns false; init does
      // not touch ironType or doc, so those keep their current values.
      if (rebarArea == null)
      {
        init();
        return false;
      }

      ironType = rebarArea.ironType;

      ironDirection = rebarArea.ironDirection;
      numberOrDistance = rebarArea.numberOrDistance;

      number = rebarArea.number;
      distance = rebarArea.distance;
      maxDistance = rebarArea.maxDistance;

      // Copies the offset into a new object rather than sharing the source's instance.
      offset = new ItOffsetArea(rebarArea.offset);

      doc = rebarArea.doc;

      return true;
    }

    public override bool Equals(Object obj)
    {
      if (ReferenceEquals(null, obj))
        return false;
      if (ReferenceEquals(this, obj))
        return true;
      if (obj.GetType() != GetType())
        return false;
      return Equals((ItRebarArea)obj);
    }

    public virtual Boolean Equals(ItRebarArea other)
    {
      if (ReferenceEquals(null, other))
        return false;
      if (ReferenceEquals(this, other))
        return true;
      // Spacings are compared with the Ne helper instead of !=, and the offsets by value through
      // Equals; doc takes no part in equality.
      if (ironType != other.ironType ||
          ironDirection != other.ironDirection ||
          numberOrDistance != other.numberOrDistance ||
          number != other.number ||
          distance.Ne(other.distance, -1.0) ||
          maxDistance.Ne(other.maxDistance, -1.0) ||
          !offset.Equals(other.offset))
        return false;
      return true;
    }

    public override Int32 GetHashCode()
    {
      // Every instance returns the same hash, which stays consistent with Equals whatever fields
      // differ, so hashed collections fall back on Equals to tell items apart.
      return (2016);
    }

    public virtual Boolean readFromConfig(ItCfgNode node)
    {
      // No null check on node; Enum.Parse and Integer.Parse throw when a stored value is not a
      // valid enum name or integer.
      ironType = node[_NodeRebarBarType].value;

      ironDirection = (IronDirection)Enum.Parse(typeof(IronDirection), node[_NodeIronDirection].value);
      numberOrDistance = (NumberOrDistance)Enum.Parse(typeof(NumberOrDistance), node[_NodeNumberOrDistance].value);

      number = Integer.Parse(node[_NodeNumber].value);
      distance = node[_NodeDistance].value.asDoubleCfg();
      maxDistance = node[_NodeMaxDistance].value.asDoubleCfg();

      // The offset reads its own values from the same node, so it must be non-null here, which
      // init guarantees.
      offset.readFromConfig(node);

      return (true);
    }

    public virtual Boolean writeToConfig(ItCfgNode node)
    {
      if (node == null)
        return (false);

      // Each value becomes a new child of node; the names match the ones readFromConfig looks up.
      node.appendChild(_NodeRebarBarType).value = ironType ?? String.Empty;

      node.appendChild(_NodeIronDirection).value = ironDirection.ToString();
      node.appendChild(_NodeNumberOrDistance).value = numberOrDistance.ToString();

      node.appendChild(_NodeNumber).value = number.ToString();
      node.appendChild(_NodeDistance).value = distance.toStringCfg();
      node.appendChild(_NodeMaxDistance).value = maxDistance.toStringCfg();

      offset.writeToConfig(node);

      return (true);
    }

    public ElementId getBarTypeId(Document document)
    {
      return document.getBarTypeId(ironType);
    }
    public Boolean setBarType(AreaReinforcement reinf, Document document, BuiltInParameter? barType)
    {
      Boolean isSet = false;

      var barTypeId = document.getBarTypeId(ironType);
      // Returns false and asserts when the bar type name finds no id, when no parameter is given,
      // or when the element lacks that parameter.
      if (barTypeId.isNotNull() && barType.HasValue)
      {
        var barTypeParam = ((Element)reinf).get_Parameter((BuiltInParameter)barType);
        if (barTypeParam.isNotNull())
        {
          ItDebug.assert(!barTypeParam.IsReadOnly, "trying to set a READ ONLY Parameter!");
          isSet = barTypeParam.Set(barTypeId);
        }
      }

      ItDebug.assert(isSet, ItError.Parameterization);
      return isSet;
    }

    public bool setCoverOffset(AreaReinforcement reinf,
                               PosReinfLayer pos,
                               double dOffset,
                               Boolean partIsLeftSide)
    {
      Parameter coverOffsetParam = null;

      // Outside, Top and Center layers always use the left cover parameter; any other layer uses
      // the left one only on a part that is not on the left side, so an Inside layer on a
      // left-side part sets the right parameter.
      Boolean keepsLaterality = !partIsLeftSide;
      if (pos == PosReinfLayer.Outside ||
          pos == PosReinfLayer.Top ||
          pos == PosReinfLayer.Center)
        keepsLaterality = true;

      if (keepsLaterality)
        coverOffsetParam = ((Element)reinf).get_Parameter((BuiltInParameter)ItParam._ParameterAR_COVER_OFFSET_LEFT);
      else
        coverOffsetParam = ((Element)reinf).get_Parameter((BuiltInParameter)ItParam._ParameterAR_COVER_OFFSET_RIGHT);

      // The result of Set is not checked, so true only means the parameter was found.
      if (coverOffsetParam == null)
        return false;

      coverOffsetParam.Set(dOffset);

      return true;
    }

    public Boolean setLayoutRule(AreaReinforcement reinf,
                                 BuiltInParameter? numberOrDistanceParameter)
    {
      if (!numberOrDistanceParameter.HasValue)
        return false;

      var layoutRuleParam = ((Element)reinf).get_Parameter((BuiltInParameter)ItParam._ParameterAR_LAY_RULE);
      var numberOrDistanceParam = ((Element)reinf).get_Parameter((BuiltInParameter)numberOrDistanceParameter);

      // Number mode writes the bar count with the fixed-number rule; Distance and MaxDistance both
      // use the maximum-spacing rule and write distance or maxDistance into the same parameter.
      // Any other mode writes nothing but still returns true.
      if (numberOrDistance == NumberOrDistance.Number)
      {
        layoutRuleParam.Set((Integer)ItParam._TypeAR_LAY_RULE_NumbNoEnds);
        numberOrDistanceParam.Set(number);
      }
      else if (numberOrDistance == NumberOrDistance.MaxDistance ||
               numberOrDistance == NumberOrDistance.Distance)
      {
        layoutRuleParam.Set((Integer)ItParam._TypeAR_LAY_RULE_MaxSpacing);
        numberOrDistanceParam.Set(numberOrDistance == NumberOrDistance.MaxDistance ? maxDistance : distance);
      }

      return true;
    }

    public System.Collections.Generic.IEnumerable<ElementId> createReinforcement(RevitElement<Part> part,
                                                                                 HostObject host,
                                                                                 Double thickness,
                                                                                 List<ItSolid> solidsPart,
                                                                                 ItReinfLayer reinfLayer,
                                                                                 RebarBarType barType,
                                                                                 RebarBarType barTypeNeighbour,
                                                                                 Boolean isOutside,
                                                                                 ItRebarCover covers,
                                                                                 AssemblyInstance assembly = null)
    {
      if (barType == null)
        throw new ReinforcementFailureException("barType == null");

      // Overwrites doc with the host's document, which createAreaReinforcement then uses for its
      // type lookups.
      doc = host.Document;
      var isSlab = (host is Floor);
      var partIsLeftSide = part.isLeftSide();
      // A flipped wall swaps its faces, so the part's side is inverted for walls; slabs keep the
      // side as reported.
      if (!isSlab && part.getWall().Flipped)
        partIsLeftSide = !partIsLeftSide;

      PosReinfLayer posReinfLayer;
      double coverOffset, rebarPlanePosition;
      GetLocationData(part, thickness, reinfLayer, barType, barTypeNeighbour, covers, isOutside, isSlab, partIsLeftSide,
        out posReinfLayer, out coverOffset, out rebarPlanePosition);

      // Each edge cover is the area's own offset when that is non-zero, otherwise the common other
      // cover. Example: Start offset 0 and dOtherCover 0.05 give dCoverExtreme1 = 0.05, while a
      // Start offset of 0.08 is used as is.
      var dCoverExtreme1 = ((Double)offset[OffsetArea.Start]).Ne(0.0, -1.0) ? offset[OffsetArea.Start] : covers.dOtherCover;
      var dCoverExtreme2 = ((Double)offset[OffsetArea.End]).Ne(0.0, -1.0) ? offset[OffsetArea.End] : covers.dOtherCover;
      var dCoverInt1 = ((Double)offset[OffsetArea.Bottom]).Ne(0.0, -1.0) ? offset[OffsetArea.Bottom] : covers.dOtherCover;
      var dCoverInt2 = ((Double)offset[OffsetArea.Top]).Ne(0.0, -1.0) ? offset[OffsetArea.Top] : covers.dOtherCover;

      var reinfOffset = new ReinfOffset(dCoverExtreme1, dCoverExtreme2, dCoverInt1, dCoverInt2, rebarPlanePosition);

      var isHorizontal = (ironDirection == IronDirection.Horizontal);

      var spacingAndDiameterV = new SpacingAndDiameter(0, 0);
      var spacingAndDiameterH = new SpacingAndDiameter(0, 0);

      // Spacing and diameter are passed on only in Distance mode. Horizontal bars fill the V entry
      // and vertical bars the H entry, and the other stays at zero; in Number or MaxDistance mode
      // both stay zero.
      if (numberOrDistance == NumberOrDistance.Distance)
      {
        if (isHorizontal)
        {
          spacingAndDiameterV.Spacing = distance;
          spacingAndDiameterV.Diameter = barType.BarModelDiameter;
        }
        else
        {
          spacingAndDiameterH.Spacing = distance;
          spacingAndDiameterH.Diameter = barType.BarModelDiameter;
        }
      }

      List<List<Curve>> contours;
      ItReinfType.Result result = reinfLayer.reinfContour(host, solidsPart, posReinfLayer, covers.dOtherCover, reinfOffset,
                                                          out contours,
                                                          part.ecs(false),
                                                          spacingAndDiameterV, spacingAndDiameterH,
                                                          ironDirection == IronDirection.Horizontal,
                                                          null, true);
      // Any result other than Ok aborts with the result's name in the message, before any element
      // is created.
      if (result != ItReinfType.Result.Ok)
        throw new ReinforcementFailureException("reinfContour: " + result);

      // Walls lay out their area reinforcement along the Z axis; slabs take the part's stressing
      // direction.
      var majorDir = XYZ.BasisZ;
      if (isSlab)
        majorDir = part.stressingDirection(false).asXYZ();

      return this.createAreaReinforcement(part, host, majorDir, contours, reinfLayer,
        coverOffset, bIsSlab: isSlab, partIsLeftSide: partIsLeftSide, bIsOutside: isOutside, assembly: assembly);
    }

    private void GetLocationData(RevitElement<Part> part,
                                 double thickness,
                                 ItReinfLayer reinfLayer,
                                 RebarBarType barType,
                                 RebarBarType barTypeNeighbour,
                                 ItRebarCover covers,
                                 Boolean isOutside,
                                 Boolean isSlab,
                                 Boolean partIsLeftSide,
                                 out PosReinfLayer posReinfLayer,
                                 out double coverOffset,
                                 out double rebarPlanePosition)
    {
      // The thickness comes from the part's width, not from the caller's thickness argument.
      var dThickness = part.width(false);

      var dDiameterThis = barType.BarModelDiameter;
      var dDiameterOther = (barTypeNeighbour.isNotNull() ? barTypeNeighbour.BarModelDiameter : 0.0);

      posReinfLayer = reinfLayer.posReinfLayer;

      // An inner layer sits on top of its neighbour, so its side cover grows by the neighbour's
      // diameter. Example: side offset 0, inner layer, neighbour 0.012 gives 0.012.
      coverOffset = offset[OffsetArea.Side] + (isOutside ? 0 : dDiameterOther);

      // A center layer moves in to the middle: thickness 0.3, outer cover 0.03 and outer diameter
      // 0.01 add 0.15 - 0.03 - 0.01 = 0.11.
      if (reinfLayer.posReinfLayer == PosReinfLayer.Center)
        coverOffset += ((dThickness / 2.0) - covers.dExtCover - (isOutside ? dDiameterThis : dDiameterOther));

      rebarPlanePosition = this.GetRebarPlanePosition(reinfLayer, dThickness, covers, dDiameterThis, dDiameterOther,
        isOutside: isOutside, partIsLeftSide: partIsLeftSide);
    }

    /// <summary>
    /// This virtual method must be overriden by derivated rebar areas.
    /// </summary>
    /// <param name="thickness">Thickness of the current Part</param>
    /// <param name="diameterThis">Diameter of currently reinforcement bar to be drawn</param>
    /// <param name="diameterOther">Diameter of reinforcement bars supporting the current bar</param>
    protected virtual double GetRebarPlanePosition(ItReinfLayer reinfLayer,
                                                   double thickness,
                                                   ItRebarCover covers,
                                                   double diameterThis,
                                                   double diameterOther,
                                                   Boolean isOutside,
                                                   Boolean partIsLeftSide)
    {
      // Returns 0 after the assertion, so a base instance would place bars at plane position 0.
      ItDebug.assert(false, "this method must not be called on the base class. Once RebarArea is abstract, make this method abstract too.");

      return( 0 );
    }

    private IEnumerable<ElementId> createAreaReinforcement(Part part,
                                                           HostObject host,
                                                           XYZ majorDir,
                                                           List<List<Curve>> contours,
                                                           ItReinfLayer reinfLayer,
                                                           Double dOffsetSide,
                                                           Boolean bIsSlab,
                                                           Boolean partIsLeftSide,
                                                           Boolean bIsOutside,
                                                           AssemblyInstance assembly)
    {
      var ids = new List<ElementId>();
      var numberOfReinforcements = 0;

      // basic control
      if (part.isNull() || host.isNull() || contours.none() || reinfLayer.isNull())
        throw new ReinforcementFailureException("part or host or contour or reinfLayer is null.");

      // Each contour becomes a separate AreaReinforcement; a failure on one contour posts a
      // failure for the host and the loop goes on with the next.
      foreach (List<Curve> contour in contours)
      {
        var areaReinforcementTypeId = doc.getAreaReinforcementTypeId();
        var barTypeId = doc.getBarTypeId(ironType);
        try
        {
          // Created in the part's document and hosted on the part, with the bar type looked up by
          // ironType in doc.
          AreaReinforcement reinf = AreaReinforcement.Create(part.Document,
            part,
            contour,
            majorDir, areaReinforcementTypeId,
            barTypeId, ElementId.InvalidElementId);
          // Regenerate runs before any parameter is set or any rebar-in-system id is read, so the
          // new element is fully built first.
          doc.Regenerate();

          // The id is recorded right after creation, so it stays in the result even if a later
          // step in this iteration throws.
          ids.Add(reinf.Id);

          BuiltInParameter? activeArea;
          BuiltInParameter? numberOrDistanceParameter;

          // setActivArea supplies which parameters hold the bar type and the count or spacing;
          // setLayoutRule and setBarType depend on these values.
          setActivArea(reinf, reinfLayer.posReinfLayer, partIsLeftSide, out activeArea, out numberOrDistanceParameter);

          setLayoutRule(reinf, numberOrDistanceParameter);
          setCoverOffset(reinf, reinfLayer.posReinfLayer, dOffsetSide, partIsLeftSide);

          setBarType(reinf, doc, activeArea);

          setReinfData(reinf, part, reinfLayer.posReinfLayer, bIsOutside);

          var ids2 = reinf.GetRebarInSystemIds();
          // Rebar-in-system members join the assembly only when an assembly is given and there are
          // any.
          if (assembly != null && ids2.any())
            assembly.AddMemberIds(ids2);
          numberOfReinforcements++;

          setShellParam(ids2, part);
        }
        catch (Exception e)
        {
          // The exception is not rethrown; the caller sees only the ids of the elements that were
          // created.
          ItFailures.PostFailure(ItFailures.ReinforcementFailed, host.Id);
          e.unused();
        }
      }

      return ids;
    }

    /// <summary>
    /// Subclasses tag and store reinforcement data on the new element; the base only asserts.
    /// </summary>
    protected virtual void setReinfData(AreaReinforcement reinf, Part part, PosReinfLayer layerPosition, Boolean bIsOutside)
    {
      ItDebug.assert(false, "this method must not be called on the base class. Once RebarArea is abstract, make this method abstract too.");
    }

    /// <summary>
    /// Builds the record that links reinforcement to its Part through both the element id and the
    /// unique id, plus the layer position and side.
    /// </summary>
    protected ItReinforcement CreateReinforcementData(Part part, PosReinfLayer layerPosition, Boolean bIsOutside)
    {
      var reinforcement = new ItReinforcement();
      reinforcement.uniqueOwner = part.UniqueId;
      reinforcement.owner = part.Id.Value;
      reinforcement.LayerPosition = layerPosition;
      reinforcement.IsOutside = bIsOutside;
      return reinforcement;
    }

    private void setShellParam(IList<ElementId> rebarInSystemIds, Part part)
    {
      // Ids that do not resolve to a RebarInSystem are dropped by OfType, so only real
      // rebar-in-system elements get the shell type.
      var rebarInSystems = (from id in rebarInSystemIds
                            select doc.GetElement(id)).OfType<RebarInSystem>();
      foreach (var rebarInSystem in rebarInSystems)
        rebarInSystem.setShellType(part);
    }

    public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }

    /// <summary>
    /// DataContract deserialization does not run constructors, so init here gives defaults to
    /// members missing from the stream and ensures offset is never null.
    /// </summary>
    [System.Runtime.Serialization.OnDeserializing]
    private void onDeserializing(System.Runtime.Serialization.StreamingContext context)
    {
      init();
    }

    private void init()
    {
      // Defaults are Distance mode, horizontal bars and the configured count and spacings; a fresh
      // offset is always created.
      numberOrDistance = NumberOrDistance.Distance;
      ironDirection = IronDirection.Horizontal;
      number = ItConfig._ConstRebarNumber;
      distance = ItConfig._ConstRebarDistance;
      maxDistance = ItConfig._ConstRebarMaxDistance;
      offset = new ItOffsetArea();
    }

    private sealed class AreaParameters
    {
      public BuiltInParameter activeArea;
      public BuiltInParameter _barType;
      public BuiltInParameter _numberOrDistance;
      public Boolean isNumber;

      /// <summary>
      /// isNumber must be set before assign, because it decides whether the number or the spacing
      /// parameter is kept.
      /// </summary>
      internal void assign(BuiltInParameter activeAreaParam,
                           BuiltInParameter barTypeParam,
                           BuiltInParameter numberParam,
                           BuiltInParameter spacingParam)
      {
        activeArea = activeAreaParam;
        _barType = barTypeParam;
        _numberOrDistance = isNumber ? numberParam : spacingParam;
      }
    }
  }
}
