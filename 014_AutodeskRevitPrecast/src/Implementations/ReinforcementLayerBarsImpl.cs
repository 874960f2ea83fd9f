/*
 * Presents an internal bars layer through the public IReinforcementLayerBars interface. Position,
 * cover and CFS flag are copied at construction, and the inside and outside rebar areas are
 * wrapped as RebarAreaFromImpl.
 */
using Jalranix.ZALRERIO.Reinforcement;
using Autodesk.Revit.DB;
using IReinforcementLayerBars = Autodesk.RevitPrecast.Reinforcement.IReinforcementLayerBars;
using IRebarArea = Autodesk.RevitPrecast.Reinforcement.IRebarArea;

namespace Autodesk.RevitPrecast.Implementations
{
    internal class ReinforcementLayerBarsImpl : ReinforcementLayerImpl, IReinforcementLayerBars
    {
        public ReinforcementLayerBarsImpl(Document document, ItReinfLayerBars bars)
        {
            Position = EnumUtils.ReinforcementLayerPositionToApi(bars.posReinfLayer);
            RebarAreaInside = new RebarAreaFromImpl(document, bars.ironsInside);
            RebarAreaOutside = new RebarAreaFromImpl(document, bars.ironsOutside);
            // The cover is read only from the outside area. CopyBarsLayerFromAPI writes the same
            // cover to both areas, so for layers built that way either area gives the same value.
            OffsetCover = bars.ironsOutside.offset[OffsetArea.Cover];
            ConvertToCFS = bars.ConvertToCFS;
        }

        public IRebarArea RebarAreaInside { get; }

        public IRebarArea RebarAreaOutside { get; }

        public double OffsetCover { get; }

        public bool ConvertToCFS { get; }
    }
}
