using Autodesk.Revit.DB;

namespace Autodesk.RevitPrecast.Reinforcement;

/// <summary>
/// Defines the rebar information for a reinforcement layer.
/// </summary>
public interface IRebarArea
{
    /// <summary>
    /// Gets the RebarBarType identifier.
    /// </summary>
    ElementId RebarBarTypeId { get; }

    /// <summary>
    /// Gets the rebar direction, if vertical or horizontal.
    /// </summary>
    RebarDirection RebarDirection { get; }

    /// <summary>
    /// Gets the distribution type, if distribution by count or distance.
    /// </summary>
    DistributionType DistributionType { get; }

    /// <summary>
    /// Gets the rebar count. Only relevant if <see cref="DistributionType"/> is <see cref="DistributionType.Count"/>, otherwise 0.
    /// </summary>
    int Count { get; }

    /// <summary>
    /// Gets the distribution distance. Relevant only for a <see cref="DistributionType"/> of <see cref="DistributionType.Distance"/> and
    /// not considered if Count &gt; 0, otherwise 0.
    /// </summary>
    double Distance { get; }

    /// <summary>
    /// The maximal distance. Only relevant for a <see cref="DistributionType"/> of <see cref="DistributionType.MaxDistance"/> and is not considered if Distance is not 0 or Count &gt; 0.
    /// </summary>
    double MaxDistance { get; }

    /// <summary>
    /// Gets the distance to the reference point of the distribution lines for the distance calculation.
    /// </summary>
    double OffsetDistributionStart { get; }

    /// <summary>
    /// Gets the distance to the end of the distribution lines for the distance calculation.
    /// </summary>
    double OffsetDistributionEnd { get; }

    /// <summary>
    /// Gets the distance to the reference point of the reinforcement bar lines for the length calculation.
    /// </summary>
    double OffsetLengthStart { get; }

    /// <summary>
    /// Gets the distance to the end of the reinforcement bar lines for the length calculation.
    /// </summary>
    double OffsetLengthEnd { get; }
}
