/*
 * Field updater for WallSD that replaces the inherited part updater with a WallSD part updater
 * after base construction.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Jalranix.ZALRERIO.Reinforcement;

namespace Jalranix.ZALRERIO.PrecastWall.SolidWall
{
  public class ItUpdateWallFieldSD : ItUpdateWallFieldLF
  {
    public ItUpdateWallFieldSD(Document doc)
      : base(doc, ProductType.WallSD)
    {
      updateWallPartLF = new ItUpdateWallPartSD(doc);
    }
  }
}
