/*
 * Slab version of the area reinforcement: it places the bar plane relative to the slab's mid-plane
 * for Bottom and Top layers and tags created elements as slab area reinforcement. All other
 * behavior, including config reading and writing and copying, is passed on to the base class
 * unchanged.
 */
using Jalranix.ZALRERIO.Config;
using Jalranix.ZALRERIO.Geometry;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using System;

namespace Jalranix.ZALRERIO.Reinforcement
{
  [System.Runtime.Serialization.DataContractAttribute()]
  public class ItRebarAreaSlab : ItRebarArea
  {
    public ItRebarAreaSlab() : base()
    {
      init();
    }
    public ItRebarAreaSlab(Document doc) : base(doc)
    {
      init();
    }
    /// <summary>
    /// The base constructor has already copied the source; the copyFrom call repeats the same copy.
    /// </summary>
    public ItRebarAreaSlab(ItRebarArea rebarArea) : base(rebarArea)
    {
      copyFrom(rebarArea);
    }
    public ItRebarAreaSlab(String sIronType,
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

      // Positions are measured from the mid-plane, so a bottom layer is negative. Example:
      // thickness 0.2, inner cover 0.025, side offset 0, bar 0.012, outer layer: -0.1 + 0.025 +
      // 0.006 = -0.069. An inner layer also adds the neighbour's diameter to clear it.
      if (reinfLayer.posReinfLayer == PosReinfLayer.Bottom)
        rebarPlanePosition = -thickness / 2.0 + covers.dIntCover +
                             offset[OffsetArea.Side] +
                             diameterThis / 2.0 + (isOutside ? 0 : diameterOther);
      else if (reinfLayer.posReinfLayer == PosReinfLayer.Top)
        rebarPlanePosition = thickness / 2.0 - covers.dExtCover -
                             offset[OffsetArea.Side] -
                             diameterThis / 2.0 - (isOutside ? 0 : diameterOther);
      else
      {
        // Any other layer position asserts and falls back to thickness/2.
        ItDebug.assert(false, "Invalid ReinfLayer position detected.");
        rebarPlanePosition = thickness / 2.0;
      }

      return rebarPlanePosition;
    }

    protected override void setReinfData(AreaReinforcement reinf, Part part, PosReinfLayer layerPosition, bool bIsOutside)
    {
      // Saved under ItBase.guid with the slab reinforcement type, together with the owner part and
      // layer data from the base.
      var itRebar = CreateReinforcementData(part, layerPosition, bIsOutside);
      itRebar.reinforcementType = ReinforcementType.AreaReinfSlab;
      reinf.save(itRebar, ItBase.guid);
    }

    [System.Runtime.Serialization.OnDeserializing]
    private void onDeserializing(System.Runtime.Serialization.StreamingContext context)
    {
      init();
    }
    /// <summary>
    /// No slab-specific state, so there is nothing extra to reset.
    /// </summary>
    private void init()
    { }
  }
}
