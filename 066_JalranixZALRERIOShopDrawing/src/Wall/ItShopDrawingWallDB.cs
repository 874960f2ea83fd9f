/*
 * Data-contract record for double-wall shop drawings; it adds nothing beyond its ML base.
 */
using System.Runtime.Serialization;

namespace Jalranix.ZALRERIO.ShopDrawing.Wall
{
  [DataContract]
  public class ItShopDrawingWallDB : ItShopDrawingWallML
  {
    protected ItShopDrawingWallDB(ItShopDrawingWallDB src) : base(src)
    {
    }

    public ItShopDrawingWallDB() { }
  }
}
