using Jalranix.ZALRERIO.Extensions;

using Autodesk.Revit.DB;

using Jalranix.ZALRERIO.ShopDrawing.Slab;
using Jalranix.ZALRERIO.ShopDrawing.Wall;

namespace Jalranix.ZALRERIO.ShopDrawing
{
	/// <summary>
	/// A factory that produces an <see cref="ItCreateShopDrawing"/> type based on the <see cref="ProductType"/>.
	/// </summary>
	internal static class CreateShopDrawingFactory
	{

		/// <summary>
		/// Get an <see cref="ItCreateShopDrawing"/> type that can create an ShopDrawing for the assemblyInstance.
		/// </summary>
		/// <param name="productType">The type being used.</param>
		/// <param name="assembly">The assembly instance for the ShopDrawing.</param>
		/// <returns>The CreateShopDrawing object that can create an ShopDrawing for the product type.</returns>
		public static ItCreateShopDrawing getCreator(ProductType productType, AssemblyInstance assembly)
		{
			switch (productType)
			{
				case ProductType.SL:
				{
					return new ItCreateShopDrawingSlabHC(assembly);
				}
				case ProductType.SD:
				{
					return new ItCreateShopDrawingSlabSD(assembly);
				}
				case ProductType.GD:
				{
					return new ItCreateShopDrawingSlabGD(assembly);
				}
				case ProductType.WallSD:
				{
					return new ItCreateShopDrawingWallSD(assembly);
				}
				case ProductType.WallSW:
				{
					return new ItCreateShopDrawingWallSW(assembly);
				}
				case ProductType.WallDB:
				{
					return new ItCreateShopDrawingWallDB(assembly);
				}
				// Product types without a dedicated builder, including None, yield null, so
				// callers must check the result before use.
				default:
				{
					return null;
				}
			}
		}

		/// <summary>
		/// Builds the generic creator for a user-defined assembly; an invalid assembly gives null
		/// instead of a creator.
		/// </summary>
		public static ItCreateShopDrawing GetForUserDefinedAssembly(AssemblyInstance assembly)
		{
			if(assembly.isInvalid())
			{
				return null;
			}

			return new CreateShopDrawingGeneric(assembly);
		}

	}

}
