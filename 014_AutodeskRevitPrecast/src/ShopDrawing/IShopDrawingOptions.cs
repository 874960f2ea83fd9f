using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace Autodesk.RevitPrecast.ShopDrawing;

/// <summary>
/// Options for the SolidSlab engine functions
/// </summary>
public interface IShopDrawingOptions
{
    /// <summary>
    /// Flag, template id to use.
    /// </summary>
    (bool isDefined, ElementId? value) TemplateId { get; }

    /// <summary>
    /// Flag, center of gravity symbol id to use.
    /// </summary>
    (bool isDefined, ElementId? value) CenterOfGravitySymbolId { get; }

    /// <summary>
    /// Flag, tag family symbols to use.
    /// </summary>
    (bool isDefined, IEnumerable<ITagFamilySymbolOption>? value) TagSymbols { get; }

    /// <summary>
    /// Flag, shop drawing name.
    /// </summary>
    (bool isDefined, string? value) ShopDrawingName { get; }

    /// <summary>
    /// Flag, generic assembly ecs to use.
    /// </summary>
    (bool isDefined, Transform? value) AssemblyEcs { get; }

    /// <summary>
    /// Gets the overwrite mode.
    /// </summary>
    ShopDrawingOverwriteMode OverwriteMode { get; }

    /// <summary>
    /// Flag, dimensioning type id to use.
    /// </summary>
    (bool isDefined, ElementId? value) DimensionTypeId { get; }

    /// <summary>
    /// Flag, the distance from dimension to dimension.
    /// </summary>
    (bool isDefined, double value) DimensionToDimensionDistance { get; }

    /// <summary>
    /// Flag, the distance from dimension to elements.
    /// </summary>
    (bool isDefined, double value) DimensionToElementDistance { get; }

    /// <summary>
    /// Flag, outline dimension name to use.
    /// </summary>
    (bool isDefined, string? value) OutlineName { get; }

    /// <summary>
    /// Flag, extents dimension name to use.
    /// </summary>
    (bool isDefined, string? value) ExtentsName { get; }

    /// <summary>
    /// Flag, text note type name to use.
    /// </summary>
    (bool isDefined, ElementId? value) TextNoteTypeId { get; }

    /// <summary>
    /// Flag, dimension line names to use.
    /// </summary>
    (bool isDefined, IEnumerable<IDimensionLineNameOption>? value) DimLineNames { get; }
}
