using Autodesk.Revit.DB;

namespace Autodesk.RevitPrecast.ShopDrawing;

/// <summary>
/// Defines the dimension line name which can be applied for a family.
/// </summary>
public interface IDimensionLineNameOption
{
    /// <summary>
    /// Gets the built in category the family is assigned to.
    /// </summary>
    BuiltInCategory Category { get; }

    /// <summary>
    /// Gets the family id.
    /// </summary>
    ElementId FamilyId { get; }

    /// <summary>
    /// Gets the family symbol id.
    /// </summary>
    ElementId FamilySymbolId { get; }

    /// <summary>
    /// Gets the annotation to use for the dimension name.
    /// </summary>
    string Annotation { get; }
}
