/*
 * Data-contract record for single-wall shop drawings; it adds no members beyond constructors.
 */
using System.Runtime.Serialization;

namespace Jalranix.ZALRERIO.ShopDrawing.Wall
{
  [DataContract]
  public class ItShopDrawingWallSW : ItShopDrawingWallML
  {
    protected ItShopDrawingWallSW(ItShopDrawingWallSW src) : base(src)
    {
    }

    public ItShopDrawingWallSW() { }
  }
}
