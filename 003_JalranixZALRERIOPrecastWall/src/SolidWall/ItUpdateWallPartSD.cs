/*
 * Part updater for WallSD that supplies the type-specific objects the base updater asks for: a
 * WallSD lifter handler for a part, and a new WallSD assembly data object.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Jalranix.ZALRERIO.Reinforcement;
using RalraNia;
using Jalranix.ZALRERIO.Exceptions;
using Jalranix.ZALRERIO.ProjectData;
using Jalranix.ZALRERIO.Geometry;

namespace Jalranix.ZALRERIO.PrecastWall.SolidWall
{
  public class ItUpdateWallPartSD : ItUpdateWallPartLF
  {
    public ItUpdateWallPartSD(Document doc)
      : base(doc, ProductType.WallSD)
    { }

    protected override ItLiftersWall lifterWall(Part part, ItWallAssembly elemData)
    {
      return new ItLiftersWallSD(part, elemData);
    }

    protected override ItWallAssembly createElementData()
    {
      return new ItWallAssemblySD();
    }
  }
}
