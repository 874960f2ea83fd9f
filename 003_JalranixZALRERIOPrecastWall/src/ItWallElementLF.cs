/*
 * Wall part data subtype that adds nothing to its base; its conversion override only forwards to
 * the base conversion.
 */
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.PrecastWall
{
  public class ItWallElementLF : ItWallElement
  {
    public ItWallElementLF()
      : base ()
		{ }
    public ItWallElementLF(ProductType productType)
      : base(productType)
    { }
    public override void convertPartData(ItBase elementData)
    {
      base.convertPartData(elementData);
    }
  }
}
