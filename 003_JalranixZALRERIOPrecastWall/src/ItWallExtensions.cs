/*
 * Creates wall data matching a wall's product type and attaches it to the wall. WallSD, WallSW and
 * WallDB each get their own data built from the document and wall width; the data is saved on the
 * wall and returned. Any other product type yields null and saves nothing.
 */
using Autodesk.Revit.DB;
using Jalranix.ZALRERIO.PrecastWall.SolidWall;
using Jalranix.ZALRERIO.PrecastWall.SandwichWall;
using Jalranix.ZALRERIO.PrecastWall.DoubleWall;

namespace Jalranix.ZALRERIO.PrecastWall
{
	public static class ItWallExtensions
  {
    public static ItWall createExtendedData(this Wall adwall, ProductType productType = ProductType.AllItems)
    {
      // AllItems means no type was given, so the wall's own type is used.
      if (productType == ProductType.AllItems)
      {
        productType = adwall.getProductType();
      }

      ItWall itWall = null;
      switch (productType)
      {
        case ProductType.WallSD:
          itWall = new ItWallSD(adwall.Document, adwall.Width);
          break;
        case ProductType.WallSW:
          itWall = new ItWallSW(adwall.Document, adwall.Width);
          break;
        case ProductType.WallDB:
          itWall = new ItWallDB(adwall.Document, adwall.Width);
          break;
      }

      if (itWall != null)
      {
        adwall.save(itWall);
      }
			return itWall;
    }
  }
}
