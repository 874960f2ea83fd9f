/*
 * Data-contract wall record shared by the DB and SW records, adding only constructors.
 */
using System.Runtime.Serialization;

namespace Jalranix.ZALRERIO.ShopDrawing.Wall
{
  [DataContract]
  public class ItShopDrawingWallML : ItShopDrawingWallLF
  {
    public ItShopDrawingWallML() { }

    protected ItShopDrawingWallML(ItShopDrawingWallML src) : base(src)
    {
    }
  }
}
