using Jalranix.ZALRERIO.Dimensioning;

namespace Jalranix.ZALRERIO.ShopDrawing;

/// <summary>
/// All options of one shop-drawing run: the shop-drawing and the dimensioning options in one object.
/// </summary>
public interface IShopDrawingAPIOptions : IShopDrawingOptions, IDimensioningOptions {
}
