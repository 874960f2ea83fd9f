/*
 * Part data for WallSD whose validity check reports a wrong data type when the part's main element
 * is not a wall, and otherwise returns the base result.
 */
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.PrecastWall.SolidWall
{
  public class ItWallPartSD : ItWallElementLF
  {
    public ItWallPartSD()
      : base (ProductType.WallSD)
		{ }

    public override ValidityResult checkValidity(RevitElement<Part> part, bool bTestWeight = true)
    {
      ValidityResult retVal = base.checkValidity(part, bTestWeight);
      Wall mainElement = part.getMainElement() as Wall;
      if (mainElement == null)
      {
        return ValidityResult.PartHasWrongDataType;
      }
      return retVal;
    }
  }
}
