/*
 * Serialisable data-contract base for wall shop drawing records, adding only constructors to
 * ItShopDrawing.
 */
using System.Runtime.Serialization;

namespace Jalranix.ZALRERIO.ShopDrawing.Wall
{
  [DataContract]
  public class ItShopDrawingWall : ItShopDrawing
  {
    protected ItShopDrawingWall(ItShopDrawingWall src) : base(src)
    {
    }

    public ItShopDrawingWall() { }
  }
}
