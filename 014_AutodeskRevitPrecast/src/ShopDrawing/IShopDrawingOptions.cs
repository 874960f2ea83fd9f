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
    (bool UseTemplateId, ElementId? TemplateId) TemplateId { get; }

    /// <summary>
    /// Flag, center of gravity symbol id to use.
    /// </summary>
    (bool UseCenterOfGravitySymbolId, ElementId? CenterOfGravitySymbolId) CenterOfGravitySymbolId { get; }

    /// <summary>
    /// Flag, tag family symbols to use.
    /// </summary>
    (bool UseTagSymbols, IEnumerable<ITagFamilySymbolOption>? TagSymbols) TagSymbols { get; }

    /// <summary>
    /// Flag, shop drawing name.
    /// </summary>
    (bool UseShopDrawingName, string? ShopDrawingName) ShopDrawingName { get; }

    /// <summary>
    /// Flag, generic assembly ecs to use.
    /// </summary>
    (bool UseAssemblyEcs, Transform? AssemblyEcs) AssemblyEcs { get; }

    /// <summary>
    /// Gets the overwrite mode.
    /// </summary>
    ShopDrawingOverwriteMode OverwriteMode { get; }

    /// <summary>
    /// Flag, dimensioning type id to use.
    /// </summary>
    (bool UseDimensionTypeId, ElementId? DimensionTypeId) DimensionTypeId { get; }

    /// <summary>
    /// Flag, the distance from dimension to dimension.
    /// </summary>
    (bool UseDimensionToDimensionDistance, double Distance) DimensionToDimensionDistance { get; }

    /// <summary>
    /// Flag, the distance from dimension to elements.
    /// </summary>
    (bool UseDimensionToElementDistance, double Distance) DimensionToElementDistance { get; }

    /// <summary>
    /// Flag, outline dimension name to use.
    /// </summary>
    (bool UseOutlineName, string? OutlineName) OutlineName { get; }

    /// <summary>
    /// Flag, extents dimension name to use.
    /// </summary>
    (bool UseExtentsName, string? ExtentsName) ExtentsName { get; }

    /// <summary>
    /// Flag, text note type name to use.
    /// </summary>
    (bool UseTextNoteTypeId, ElementId? TextNoteTypeId) TextNoteTypeId { get; }

    /// <summary>
    /// Flag, dimension line names to use.
    /// </summary>
    (bool UseDimLineNames, IEnumerable<IDimensionLineNameOption>? DimLineNames) DimLineNames { get; }
}
