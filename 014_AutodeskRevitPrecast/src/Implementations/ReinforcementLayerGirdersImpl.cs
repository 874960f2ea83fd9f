/*
 * Presents an internal girder layer through the public IReinforcementLayerGirders interface. The
 * constructor copies position, distribution settings and offsets, and looks up the girder family
 * symbol id by family and type name. All values are fixed after construction.
 */
using System.Linq;
using Jalranix.ZALRERIO.Reinforcement;
using Autodesk.Revit.DB;
using IReinforcementLayerGirders = Autodesk.RevitPrecast.Reinforcement.IReinforcementLayerGirders;

namespace Autodesk.RevitPrecast.Implementations
{
    internal class ReinforcementLayerGirdersImpl : ReinforcementLayerImpl, IReinforcementLayerGirders
    {
        private readonly ItReinfLayerGirder _girders;

        public ReinforcementLayerGirdersImpl(Document document, ItReinfLayerGirder girders)
        {
            _girders = girders;

            Position = EnumUtils.ReinforcementLayerPositionToApi(_girders.posReinfLayer);
            GirderFamilySymbolId = GetGirderSymbolId(document, _girders);
            DistributionType = EnumUtils.DistributionTypeToApi(_girders.numberOrDistance);
            Count = _girders.number;
            Distance = _girders.distance;
            MaxDistance = _girders.maxDistance;
            // Distribution offsets come from the longitudinal slots and length offsets from the
            // transversal slots. This mirrors how CopyGirderLayerFromAPI passes them into
            // ItOffsetArea.
            OffsetDistributionStart = _girders.offset[OffsetArea.LongitudinalStart];
            OffsetDistributionEnd = _girders.offset[OffsetArea.LongitudinalEnd];
            OffsetLengthStart = _girders.offset[OffsetArea.TransversalStart];
            OffsetLengthEnd = _girders.offset[OffsetArea.TransversalEnd];
        }

        public ElementId GirderFamilySymbolId { get; }

        public Reinforcement.DistributionType DistributionType { get; }

        public int Count { get; }

        public double Distance { get; }

        public double MaxDistance { get; }

        public double OffsetDistributionStart { get; }

        public double OffsetDistributionEnd { get; }

        public double OffsetLengthStart { get; }

        public double OffsetLengthEnd { get; }

        /// <summary>
        /// Searches all FamilySymbol element types for the first one whose family name equals
        /// girderName and whose type name equals girderType. If none is found, it returns
        /// ElementId.InvalidElementId rather than throwing. If several match, the first in
        /// collector order is used.
        /// </summary>
        private static ElementId GetGirderSymbolId(Document document, ItReinfLayerGirder girders)
        {
            return new FilteredElementCollector(document).WhereElementIsElementType()
                                                            .OfClass(typeof(FamilySymbol))
                                                            .OfType<FamilySymbol>()
                                                            .FirstOrDefault(sym => sym.FamilyName == girders.girderName && sym.Name == girders.girderType)?.Id ?? ElementId.InvalidElementId;
        }
    }
}
