namespace Autodesk.RevitPrecast.Reinforcement;

/// <summary>
/// Defines the rebar reinforcement information for a reinforcement layer.
/// </summary>
public interface IReinforcementLayerBars : IReinforcementLayer
{
    /// <summary>Gets the rebar information for the directions towards the U-shaped steal moulds.</summary>
    IRebarArea? RebarAreaInside { get; }

    /// <summary>
    /// Gets the rebar information for the directions towards the inner core. If no inner core exists, the bars will be placed, so they are exported as out-tops.
    /// </summary>
    IRebarArea? RebarAreaOutside { get; }

    /// <summary>
    /// Gets the offset of the reinforcement layer from the borders of the precast element.
    /// </summary>
    double OffsetCover { get; }

    /// <summary>
    /// Gets a value indicating whether steel rebars of this layer shall be converted to Cost Fitting Systems or not.
    /// </summary>
    bool ConvertToCFS { get; }
}
