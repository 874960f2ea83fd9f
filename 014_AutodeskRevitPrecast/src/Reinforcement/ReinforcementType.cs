using Autodesk.Revit.DB;

namespace Autodesk.RevitPrecast.Reinforcement;

/// <summary>
/// Specifies the distribution type for reinforcements.
/// </summary>
public enum DistributionType
{
    /// <summary>
    /// Distribution by a given distance.
    /// </summary>
    Distance = 1,

    /// <summary>
    /// Distribution by a given max distance.
    /// </summary>
    MaxDistance = 2,

    /// <summary>
    /// Distribution by count.
    /// </summary>
    Count = 0
}

/// <summary>
/// Enumerates the available edge reinforcement type for the reinforcement along an edge of a precast element.
/// </summary>
public enum EdgeReinforcementType
{
    /// <summary>
    /// No reinforcement.
    /// </summary>
    None = 0,

    /// <summary>
    /// Corner bars
    /// </summary>
    CornerBars = 1,

    /// <summary>
    /// U-bars
    /// </summary>
    UBars = 2,

    /// <summary>
    /// L-bars
    /// </summary>
    LBars = 3,

    /// <summary>
    /// Straight bars
    /// </summary>
    StraightBars = 4
}

/// <summary>
/// Defines the reinforcement direction.
/// </summary>
public enum RebarDirection
{
    /// <summary>
    /// Vertical direction..
    /// </summary>
    Vertical = 1,

    /// <summary>
    /// Horizontal direction..
    /// </summary>
    Horizontal = 0,

    /// <summary>
    /// Transverse direction..
    /// </summary>
    Transverse = Horizontal,

    /// <summary>
    /// Longitudinal direction..
    /// </summary>
    Longitudinal = Vertical,
}
