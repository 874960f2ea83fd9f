/*
 * Data-contract wall record that the SD and ML records derive from, with constructors only.
 */
using System.Runtime.Serialization;

namespace Jalranix.ZALRERIO.ShopDrawing.Wall
{
  [DataContract]
  public class ItShopDrawingWallLF : ItShopDrawingWall
  {
    protected ItShopDrawingWallLF(ItShopDrawingWallLF src) : base(src)
    {
    }

    public ItShopDrawingWallLF() { }
  }
}
