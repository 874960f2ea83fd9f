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
	public virtual (bool isDefined, ElementId value) TemplateId => (false, null);

	/// <inheritdoc />
	public virtual (bool isDefined, ElementId value) CenterOfGravitySymbolId => (false, null);

	/// <inheritdoc />
	public virtual (bool isDefined, IEnumerable<ITagFamilySymbolOption> value) TagSymbols => (false, null);

	/// <inheritdoc />
	public virtual (bool isDefined, string value) ShopDrawingName => (false, null);

	/// <inheritdoc />
	public virtual (bool isDefined, Transform value) AssemblyEcs => (false, null);

	/// <inheritdoc />
	public virtual ShopDrawingOverwriteMode OverwriteMode => ShopDrawingOverwriteMode.Ask;

	/// <inheritdoc />
	public virtual (bool isDefined, ElementId value) DimensionTypeId => (false, null);

	/// <inheritdoc />
	public virtual (bool isDefined, double value) DimensionToDimensionDistance => (false, 0);

	/// <inheritdoc />
	public virtual (bool isDefined, double value) DimensionToElementDistance => (false, 0);

	/// <inheritdoc />
	public virtual (bool isDefined, string value) OutlineName => (false, null);

	/// <inheritdoc />
	public virtual (bool isDefined, string value) ExtentsName => (false, null);

	/// <inheritdoc />
	public virtual (bool isDefined, ElementId value) TextNoteTypeId => (false, null);

	/// <inheritdoc />
	public virtual (bool isDefined, IEnumerable<IDimensionLineNameOption> value) DimLineNames => (false, null);
}
