using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

namespace Jalranix.ZALRERIO.Reinforcement
{
  public partial class ItRebarArea
  {
    /// <summary>
    /// Switches on the one layer of the area reinforcement this bar layer stands for and switches
    /// the other three off. The face follows the laterality rule of setCoverOffset (a left-side
    /// part swaps to the interior face, but outside, top and center layers stay on the exterior
    /// face); the direction follows ironDirection (the major direction's bars run along the area's
    /// major direction, which createReinforcement gives as a wall's vertical and a slab's stressing
    /// direction: vertical bars). Gives the bar type parameter of that layer and its number or
    /// spacing parameter.
    /// </summary>
    private void setActivArea(AreaReinforcement reinf,
                              PosReinfLayer pos,
                              bool partIsLeftSide,
                              out BuiltInParameter? activeArea,
                              out BuiltInParameter? numberOrDistanceParameter)
    {
      bool exterior = !partIsLeftSide ||
                      pos == PosReinfLayer.Outside ||
                      pos == PosReinfLayer.Top ||
                      pos == PosReinfLayer.Center;
      bool major = ironDirection == IronDirection.Vertical;

      var area = new AreaParameters { isNumber = numberOrDistance == NumberOrDistance.Number };
      if (exterior && major)
        area.assign(BuiltInParameter.REBAR_SYSTEM_ACTIVE_TOP_DIR_1, BuiltInParameter.REBAR_SYSTEM_BAR_TYPE_TOP_DIR_1,
                    BuiltInParameter.REBAR_SYSTEM_NUMBER_OF_LINES_TOP_DIR_1, BuiltInParameter.REBAR_SYSTEM_SPACING_TOP_DIR_1);
      else if (exterior)
        area.assign(BuiltInParameter.REBAR_SYSTEM_ACTIVE_TOP_DIR_2, BuiltInParameter.REBAR_SYSTEM_BAR_TYPE_TOP_DIR_2,
                    BuiltInParameter.REBAR_SYSTEM_NUMBER_OF_LINES_TOP_DIR_2, BuiltInParameter.REBAR_SYSTEM_SPACING_TOP_DIR_2);
      else if (major)
        area.assign(BuiltInParameter.REBAR_SYSTEM_ACTIVE_BOTTOM_DIR_1, BuiltInParameter.REBAR_SYSTEM_BAR_TYPE_BOTTOM_DIR_1,
                    BuiltInParameter.REBAR_SYSTEM_NUMBER_OF_LINES_BOTTOM_DIR_1, BuiltInParameter.REBAR_SYSTEM_SPACING_BOTTOM_DIR_1);
      else
        area.assign(BuiltInParameter.REBAR_SYSTEM_ACTIVE_BOTTOM_DIR_2, BuiltInParameter.REBAR_SYSTEM_BAR_TYPE_BOTTOM_DIR_2,
                    BuiltInParameter.REBAR_SYSTEM_NUMBER_OF_LINES_BOTTOM_DIR_2, BuiltInParameter.REBAR_SYSTEM_SPACING_BOTTOM_DIR_2);

      foreach (var layer in new[] { BuiltInParameter.REBAR_SYSTEM_ACTIVE_TOP_DIR_1, BuiltInParameter.REBAR_SYSTEM_ACTIVE_TOP_DIR_2,
                                    BuiltInParameter.REBAR_SYSTEM_ACTIVE_BOTTOM_DIR_1, BuiltInParameter.REBAR_SYSTEM_ACTIVE_BOTTOM_DIR_2 })
      {
        Parameter active = ((Element)reinf).get_Parameter(layer);
        active?.Set(layer == area.activeArea ? 1 : 0);
      }

      activeArea = area._barType;
      numberOrDistanceParameter = area._numberOrDistance;
    }
  }
}
