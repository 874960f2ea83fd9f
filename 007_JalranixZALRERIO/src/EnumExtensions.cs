/*
 * Classifies ProductType values by their numeric position in the enum. Values from Hollowcore up
 * to but not including WallDB count as floors, and values from WallDB through WallPA count as
 * walls. elementType maps floors to Slab, walls to Wall and anything else to None.
 */
namespace Jalranix.ZALRERIO
{
  public static class EnumExtensions
  {
    public static bool isFloor(this ProductType productType)
    {
      return ((int)productType >= (int)ProductType.Hollowcore
        && (int)productType < (int)ProductType.WallDB);
    }
    public static bool isWall(this ProductType productType)
    {
      return ((int)productType >= (int)ProductType.WallDB
      && (int)productType <= (int)ProductType.WallPA);
    }
    public static bool isMultiLayerWall(this ProductType productType)
    {
      return productType == ProductType.WallDB || productType == ProductType.WallSW;
    }

    public static ElementType elementType(this ProductType productType)
    {
      if (productType.isFloor())
        return ElementType.Slab;
      if (productType.isWall())
        return ElementType.Wall;
      return ElementType.None;
    }
  }
}
