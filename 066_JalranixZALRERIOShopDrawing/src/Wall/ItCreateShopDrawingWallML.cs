/*
 * Abstract layer that only forwards the assembly instance and product type to the wall LF base.
 */
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.ShopDrawing.Wall
{
  internal abstract class ItCreateShopDrawingWallML : ItCreateShopDrawingWallLF
  {
    protected ItCreateShopDrawingWallML(AssemblyInstance instance, ProductType productGroup) : base(instance, productGroup)
    {
    }
  }
}
