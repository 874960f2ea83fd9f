namespace Autodesk.RevitPrecast.Reinforcement;

/// <summary>
/// Defines the reinforcement options for the precast element.
/// </summary>
public interface IReinforcementOptions
{
    /// <summary>
    /// Gets the area reinforcement type to use.
    /// </summary>
    IAreaReinforcementType? AreaReinforcement { get; }

    /// <summary>
    /// Gets the edge reinforcement information for the solid slab engine to create reinforcements along the edges of precast elements.
    /// </summary>
    IEdgeReinforcementType? EdgeReinforcement { get; }
}
