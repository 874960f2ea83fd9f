namespace Autodesk.RevitPrecast.ShopDrawing;

using System.Collections.Generic;
using Autodesk.Revit.DB;

/// <summary>
/// A convenient class to pass default options to create shop drawings
/// and allows to override specific options.
/// </summary>
/// <seealso cref="ShopDrawingCreator.Create(IShopDrawingOptions, out ElementId)" />
public class ShopDrawingDefaultOptions : IShopDrawingOptions
{
	/// <inheritdoc />
	public virtual (bool IsOverridden, ElementId Value) TemplateId => (false, null);

	/// <inheritdoc />
	public virtual (bool IsOverridden, ElementId Value) CenterOfGravitySymbolId => (false, null);

	/// <inheritdoc />
	public virtual (bool IsOverridden, IEnumerable<ITagFamilySymbolOption> Value) TagSymbols => (false, null);

	/// <inheritdoc />
	public virtual (bool IsOverridden, string Value) ShopDrawingName => (false, null);

	/// <inheritdoc />
	public virtual (bool IsOverridden, Transform Value) AssemblyEcs => (false, null);

	/// <inheritdoc />
	public virtual ShopDrawingOverwriteMode OverwriteMode => ShopDrawingOverwriteMode.Ask;

	/// <inheritdoc />
	public virtual (bool IsOverridden, ElementId Value) DimensionTypeId => (false, null);

	/// <inheritdoc />
	public virtual (bool IsOverridden, double Value) DimensionToDimensionDistance => (false, 0);

	/// <inheritdoc />
	public virtual (bool IsOverridden, double Value) DimensionToElementDistance => (false, 0);

	/// <inheritdoc />
	public virtual (bool IsOverridden, string Value) OutlineName => (false, null);

	/// <inheritdoc />
	public virtual (bool IsOverridden, string Value) ExtentsName => (false, null);

	/// <inheritdoc />
	public virtual (bool IsOverridden, ElementId Value) TextNoteTypeId => (false, null);

	/// <inheritdoc />
	public virtual (bool IsOverridden, IEnumerable<IDimensionLineNameOption> Value) DimLineNames => (false, null);
}
