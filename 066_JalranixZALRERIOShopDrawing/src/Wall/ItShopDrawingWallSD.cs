/*
 * Data-contract record for single-wall double-shell shop drawings, with constructors only and no
 * fields.
 */
using System.Runtime.Serialization;

namespace Jalranix.ZALRERIO.ShopDrawing.Wall
{
  [DataContract]
  public class ItShopDrawingWallSD : ItShopDrawingWallLF
  {
    protected ItShopDrawingWallSD(ItShopDrawingWallSD src) : base(src)
    {
    }

    public ItShopDrawingWallSD() { }
  }
}
