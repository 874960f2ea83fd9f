namespace Jalranix.ZALRERIO
{
  /// <summary>
  /// The precast product kinds. EnumExtensions relies on the order: floor types lie from
  /// Hollowcore up to, not including, WallDB; wall types from WallDB to WallPA.
  /// </summary>
  public enum ProductType
  {
    None,

    Hollowcore,
    ProductType_HowCoSlab,
    ProductType_Slab,
    ProductType_Girder,

    WallDB,
    WallSW,
    ProductType_Wall,
    ProductType_WallML,
    ProductType_WallMLSlice,
    WallPA,
  }

  /// <summary>
  /// The kind of element a product is made from.
  /// </summary>
  public enum ElementType
  {
    None,
    Slab,
    Wall,
  }
}
