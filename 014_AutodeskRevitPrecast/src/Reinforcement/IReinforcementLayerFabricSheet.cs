using Autodesk.Revit.DB;

namespace Autodesk.RevitPrecast.Reinforcement;

/// <summary>
/// Defines the fabric sheet reinforcement information for a reinforcement layer.
/// </summary>
public interface IReinforcementLayerFabricSheet : IReinforcementLayer
{
    /// <summary>
    /// Gets the FabricSheetType identifier.
    /// </summary>
    ElementId FabricSheetTypeId { get; }

    /// <summary>
    /// Gets the offset in longitudinal direction of the outer boundaries of the fabric sheet rectangles.
    /// </summary>
    double OffsetLongitudinalStart { get; }

    /// <summary>
    /// Gets the offset in longitudinal direction of the outer boundaries of the fabric sheet rectangles.
    /// </summary>
    double OffsetLongitudinalEnd { get; }

    /// <summary>
    /// Gets the offset in transverse direction of the outer boundaries of the fabric sheet rectangles.
    /// </summary>
    double OffsetTransverseStart { get; }

    /// <summary>
    /// Gets the offset in transverse direction of the outer boundaries of the fabric sheet rectangles.
    /// </summary>
    double OffsetTransverseEnd { get; }
    
    /// <summary>
    /// Gets the offset within the reinforcement layer of the outer boundaries of the fabric sheet rectangles.
    /// </summary>
    double OffsetCover { get; }
}
