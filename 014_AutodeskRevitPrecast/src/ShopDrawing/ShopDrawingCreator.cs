namespace Autodesk.RevitPrecast.ShopDrawing;

using System;
using Autodesk.Revit.DB;


using IInternalOptions = Jalranix.ZALRERIO.ShopDrawing.IShopDrawingAPIOptions;
using Jalranix.ZALRERIO.ShopDrawing;
using Autodesk.RevitPrecast.Implementations;

/// <summary>
/// Abstract factory to create shop drawings for Precast Elements
/// </summary>
public abstract class ShopDrawingCreator
{
	/// <summary>
	/// Create a shop drawing for the given Part
	/// </summary>
	/// <param name="options">
	/// the options with which the shop drawing should be created.
	/// To obtain default options, you can create an instance of <see cref="ShopDrawingDefaultOptions"/>.
	/// </param>
	/// <param name="createdSheetId">
	/// Outparameter which will get valid when the function
	/// returns successfully and a new shop drawing for the element was created.
	/// </param>
	/// <returns>
	/// the result of the operation
	/// </returns>
	/// <exception cref="ArgumentNullException">options is <c>null</c></exception>
	/// <exception cref="ArgumentException">
	/// The options are invalid (or the ones with which this factory instance was created).
	/// Check the exception message for further details.
	/// </exception>
	public abstract ShopDrawingResults Create(IShopDrawingOptions options, out ElementId createdSheetId);
}
