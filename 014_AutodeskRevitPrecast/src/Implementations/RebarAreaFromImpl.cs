/*
 * Exposes an engine rebar area as a read-only public IRebarArea whose values are all read once in
 * the constructor. The direction and distribution conversions throw InvalidOperationException when
 * the engine value has no public member, so construction itself can fail. The bar type id is
 * resolved against the given document.
 */
using Jalranix.ZALRERIO.Reinforcement;
using Autodesk.Revit.DB;
using Autodesk.RevitPrecast.Reinforcement;

namespace Autodesk.RevitPrecast.Implementations;

internal class RebarAreaFromImpl : IRebarArea
{
    readonly ItRebarArea _rebarArea;
    public RebarAreaFromImpl(Document document, ItRebarArea rebarArea)
    {
        _rebarArea = rebarArea;
        RebarBarTypeId = _rebarArea.getBarTypeId(document);
        RebarDirection = EnumUtils.RebarDirectionToApi(rebarArea.ironDirection);
        DistributionType = EnumUtils.DistributionTypeToApi(rebarArea.numberOrDistance);
        Count = rebarArea.number;
        Distance = rebarArea.distance;
        MaxDistance = rebarArea.maxDistance;
        // The engine keeps its four offsets in one collection keyed by OffsetArea: start and end
        // of the distribution, and start and end along the bar length.
        OffsetDistributionStart = rebarArea.offset[OffsetArea.OffsetDistributionStart];
        OffsetDistributionEnd = rebarArea.offset[OffsetArea.OffsetDistributionEnd];
        OffsetLengthStart = rebarArea.offset[OffsetArea.OffsetLengthStart];
        OffsetLengthEnd = rebarArea.offset[OffsetArea.OffsetLengthEnd];
    }
    public ElementId RebarBarTypeId { get; }

    public RebarDirection RebarDirection { get; }

    public DistributionType DistributionType { get; }

    public int Count { get; }

    public double Distance { get; }

    public double MaxDistance { get; }

    public double OffsetDistributionStart { get; }

    public double OffsetDistributionEnd { get; }

    public double OffsetLengthStart { get; }

    public double OffsetLengthEnd { get; }
}
