namespace Autodesk.RevitPrecast.Reinforcement;

/// <summary>
/// The base interface of a reinforcement layer.
/// </summary>
public interface IReinforcementLayer
{
    /// <summary>
    /// Gets the position within the element.
    /// </summary>
    ReinforcementLayerPosition Position { get; }
}
