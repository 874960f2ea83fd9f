using Jalranix.ZALRERIO.Dimensioning;
using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace Jalranix.ZALRERIO.ShopDrawing;

public interface IShopDrawingOptions {

    // Settings validity
    bool GetTemplateId(out ElementId templateId);
    bool GetCenterOfGravitySymbolId(out ElementId centerOfGravitySymbolId);
    bool GetTagSymbols(out IEnumerable<ITagSymbolOption> tagSymbolOptions);

    // Shop drawing data
    bool GetShopDrawingName(out string name);
    /// <summary>
    /// Transform for the assembly's ecs, handed out by the same true/false pattern as the other
    /// getters.
    /// </summary>
    bool GetAssemblyEcs(out Transform ecs);

    // Behavioral queries
    public OverwriteMode OverwriteMode { get; }
}

/// <summary>
/// Pairs a filter for family instances with the tag family symbol used for matching instances.
/// </summary>
public interface ITagSymbolOption : IFamilyInstanceFilter {

    ElementId TagFamilySymbolId { get; }
}

/// <summary>
/// How to handle existing shop drawings
/// </summary>
//341963: This is really part of the shop drawing options as it dictates what the plugin can do
public enum OverwriteMode { 
    /// <summary>
    /// Undefined comes first, so a default OverwriteMode value is Undefined rather than a chosen
    /// behaviour.
    /// </summary>
    Undefined,
    Default = Undefined,
    Ask,
    Overwrite,
    CreateAdditional 
}
