using Autodesk.Revit.DB;

namespace Autodesk.RevitPrecast.Reinforcement;

/// <summary>
/// Defines the girder reinforcement information for a reinforcement layer.
/// </summary>
public interface IReinforcementLayerGirders : IReinforcementLayer
{
    /// <summary>
    /// Gets the id of the girder reinforcement family symbol to use.
    /// </summary>
    ElementId GirderFamilySymbolId { get; }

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
    /// Gets the distance to the reference point of the distribution axis for the distance calculation.
    /// </summary>
    double OffsetDistributionStart { get; }

    /// <summary>
    /// Gets the distance to the end of the distribution axis for the distance calculation.
    /// </summary>
    double OffsetDistributionEnd { get; }

    /// <summary>
    /// Gets the distance to the reference point of the distribution axis for the length calculation.
    /// </summary>
    double OffsetLengthStart { get; }

    /// <summary>
    /// Gets the distance to the end of the distribution axis for the length calculation.
    /// </summary>
    double OffsetLengthEnd { get; }
}
