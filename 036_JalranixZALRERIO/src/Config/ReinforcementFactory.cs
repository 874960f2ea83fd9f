using Jalranix.ZALRERIO.Reinforcement;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.Config
{
  /// <summary>
  /// The factory class for reinforcement instance creation.
  /// </summary>
  public class ReinforcementFactory
  {
    #region Reinforcement Type

    /// <summary>
    /// Create a layer instance according to the reinforcement type.
    /// </summary>
    /// <param name="reinfType"></param>
    /// <param name="doc"></param>
    /// <returns></returns>
    public static ItReinfLayer getWallLayerInstance(ReinfTypeTruss reinfType, Document doc)
    {
      // An unhandled ReinfTypeTruss value leaves this null, so callers must check the result.
      ItReinfLayer pReinfLayer = null;
      switch (reinfType)
      {
        case ReinfTypeTruss.Bar:
          // These layers are built from only the document; their settings are left at the
          // constructor defaults for the caller to fill in.
          pReinfLayer = new ItReinfLayersBarsWall(doc);
          break;
        case ReinfTypeTruss.Mesh:
          pReinfLayer = new ItReinfLayerMeshWall(doc);
          break;
        case ReinfTypeTruss.Girder:
          pReinfLayer = new ItReinfLayerGirderWall(doc);
          break;
      }
      return pReinfLayer;
    }

    /// <summary>
    /// Create a layer instance according to the reinforcement type.
    /// </summary>
    /// <param name="reinfType"></param>
    /// <param name="doc"></param>
    /// <returns></returns>
    public static ItReinfLayer getSlabLayerInstance(ReinfTypeTruss reinfType, Document doc)
    {
      // The same mapping as the wall version, but for slab layer classes; an unhandled value again
      // returns null.
      ItReinfLayer pReinfLayer = null;
      switch (reinfType)
      {
        case ReinfTypeTruss.Bar:
          pReinfLayer = new ItReinfLayerBarsSlab(doc);
          break;
        case ReinfTypeTruss.Mesh:
          pReinfLayer = new ItReinfLayerMeshSlab(doc);
          break;
        case ReinfTypeTruss.Girder:
          pReinfLayer = new ItReinfLayerGirderSlab(doc);
          break;
      }
      return pReinfLayer;
    }


    #endregion

    #region get default config

    /// <summary>
    /// Create a default reinforcement type.
    /// </summary>
    /// <param name="prodType"></param>
    /// <param name="doc"></param>
    /// <param name="strReinfName"></param>
    /// <returns></returns>
    public static ItReinfTypeArea getDefaultReinfType(ProductType prodType, Document doc, string strReinfName = "ReinforcementName")
    {
      // Returns null for any product type not listed here, so callers must handle null.
      ItReinfTypeArea pItReinfType = null;

      switch (prodType)
      {
        case ProductType.Wall:
          // Every case takes the first area type of its product config; the name defaults to
          // "ReinforcementName" when none is given.
          pItReinfType = ItConfig.SolidWallReinforcement.AreaReinfType1(strReinfName, doc);
          break;
        case ProductType.SandwichWall:
          pItReinfType = ItConfig.SandwichWallReinforcement.AreaReinfType1(strReinfName, doc);
          break;
        case ProductType.DoubleWall:
          pItReinfType = ItConfig.DoubleWallReinforcement.AreaReinfType1(strReinfName, doc);
          break;
        case ProductType.Slab:
          pItReinfType = ItConfig.SolidSlabReinforcement.AreaReinfType1(strReinfName, doc);
          break;
        case ProductType.TTypeSlab:
          // Girder-slab products get bottom bars plus a girder truss layer, not meshes.
          pItReinfType = ItConfig.GirderSlabReinforcement.AreaReinfType1(strReinfName, doc);
          break;
      }

      return pItReinfType;
    }

    #endregion
  }
}
