/*
 * Lifter handling for WallSD parts that passes the part and assembly data straight to its base.
 */
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.PrecastWall.SolidWall
{
  public class ItLiftersWallSD : ItLiftersWall
  {
    public ItLiftersWallSD(Part part, ItWallAssembly elemData)
      : base(part, elemData)
    {
    }
  }
}
