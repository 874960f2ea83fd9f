/*
 * Part data subtype of the LF wall part that only forwards its constructors.
 */
namespace Jalranix.ZALRERIO.PrecastWall
{
  public class ItWallElementML : ItWallElementLF
  {
    public ItWallElementML()
      : base ()
		{ }
    public ItWallElementML(ProductType productType)
      : base(productType)
    { }
  }
}
