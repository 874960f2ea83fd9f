using Autodesk.Revit.DB;

namespace Autodesk.RevitPrecast.ShopDrawing;

/// <summary>
/// Defines the tag family symbol which can be applied for a family.
/// </summary>
public interface ITagFamilySymbolOption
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
    /// Gets the tag family symbol id.
    /// </summary>
    ElementId TagFamilySymbolId { get; }
}
