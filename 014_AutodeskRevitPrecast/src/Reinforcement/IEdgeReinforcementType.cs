using Autodesk.Revit.DB;

namespace Autodesk.RevitPrecast.Reinforcement;

/// <summary>
/// Defines the edge reinforcement information for the solid slab engine to create reinforcements along the edges of precast elements.
/// </summary>
public interface IEdgeReinforcementType
{
    /// <summary>
    /// Gets the type of the edge reinforcement.
    /// </summary>
    EdgeReinforcementType Type { get; }

    /// <summary>
    /// Gets the number of layers of one bar.
    /// </summary>
    int NumberOfLayers { get; }

    /// <summary>
    /// Gets the length, the reinforcement bar of every side extends on both sides.
    /// </summary>
    double OverlappingLength { get; }

    /// <summary>
    /// Gets the Id of the rebar bar type to use.
    /// </summary>
    ElementId RebarBarTypeId { get; }

    /// <summary>
    /// Gets the dimension of the area which the reinforcement bar must cutout.
    /// </summary>
    double CutoutDimension { get; }
}
