/*
 * Wall version of the area reinforcement: it places the bar plane across the wall's thickness from
 * which face and layer apply, and tags created elements as wall area reinforcement. Config reading
 * and writing and copying go straight to the base class. Plane positions here run from 0 to the
 * full thickness, not from the mid-plane as in the slab version.
 */
using Jalranix.ZALRERIO.Config;
using Jalranix.ZALRERIO.Geometry;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using System;

namespace Jalranix.ZALRERIO.Reinforcement
{
  [System.Runtime.Serialization.DataContractAttribute()]
  public class ItRebarAreaWall : ItRebarArea
  {
    public ItRebarAreaWall() : base()
    {
      init();
    }
    public ItRebarAreaWall(Document doc) : base(doc)
    {
      init();
    }
    /// <summary>
    /// The base constructor already copies the source; the copyFrom call copies it again.
    /// </summary>
    public ItRebarAreaWall(ItRebarArea rebarArea) : base(rebarArea)
    {
      copyFrom(rebarArea);
    }
    public ItRebarAreaWall(String sIronType,
                           IronDirection dirIron,
                           NumberOrDistance numberDistance,
                           Int32 iNumber,
                           Double dDistance,
                           Double dMaxDistance,
                           Document doc,
                           ItOffsetArea offsetWall = null)
      :
      base(sIronType, dirIron, numberDistance, iNumber, dDistance, dMaxDistance, doc, offsetWall)
    {
    }

    public override Boolean copyFrom(ItRebarArea rebarArea)
    {
      return (base.copyFrom(rebarArea));
    }

    public override Boolean readFromConfig(ItCfgNode node)
    {
      return (base.readFromConfig(node));
    }

    public override Boolean writeToConfig(ItCfgNode node)
    {
      return (base.writeToConfig(node));
    }

    protected override double GetRebarPlanePosition(ItReinfLayer reinfLayer,
                                                    double thickness,
                                                    ItRebarCover covers,
                                                    double diameterThis,
                                                    double diameterOther,
                                                    bool isOutside,
                                                    bool partIsLeftSide)
    {
      double rebarPlanePosition;
      // A center layer starts at mid-thickness and moves by the side offset, toward 0 on a
      // left-side part. Example: thickness 0.2, left side, offset 0.02 gives 0.08.
      if (reinfLayer.posReinfLayer == PosReinfLayer.Center)
      {
        rebarPlanePosition = (thickness / 2.0) + (partIsLeftSide ? -1 : 1) * (offset[OffsetArea.Side]);
        // With a neighbour layer, the plane moves half this bar's diameter, toward 0 when exactly
        // one of partIsLeftSide and isOutside is true.
        if (diameterOther.Ne(0, -1))
          rebarPlanePosition += (partIsLeftSide ^ isOutside ? -diameterThis / 2.0 : diameterThis / 2.0);
      }
      else if (!partIsLeftSide ^ reinfLayer.posReinfLayer == PosReinfLayer.Outside)
        rebarPlanePosition = thickness - covers.dExtCover - 
                             offset[OffsetArea.Side] - 
                             diameterThis / 2.0 - (isOutside ? 0 : diameterOther);
      else if (!partIsLeftSide ^ reinfLayer.posReinfLayer == PosReinfLayer.Inside)
          rebarPlanePosition = covers.dIntCover + 
                               offset[OffsetArea.Side] + 
                               diameterThis / 2.0 + (isOutside ? 0 : diameterOther);
      else
      {
        // Left-side parts with a layer that is neither Center, Inside nor Outside end here, assert
        // and get mid-thickness.
        ItDebug.assert(false, "Invalid ReinfLayer position detected.");
        rebarPlanePosition = thickness / 2.0;
      }

      return rebarPlanePosition;
    }

    protected override void setReinfData(AreaReinforcement reinf, Part part, PosReinfLayer layerPosition, bool bIsOutside)
    {
      // Saved under ItBase.guid with the wall reinforcement type, together with the owner part and
      // layer data from the base.
      var itRebar = CreateReinforcementData(part, layerPosition, bIsOutside);
      itRebar.reinforcementType = ReinforcementType.AreaReinfWall;
      reinf.save(itRebar, ItBase.guid);
    }

    [System.Runtime.Serialization.OnDeserializing]
    private void onDeserializing(System.Runtime.Serialization.StreamingContext context)
    {
      init();
    }
    /// <summary>
    /// No wall-specific state, so there is nothing extra to reset.
    /// </summary>
    private void init()
    { }
  }
}
