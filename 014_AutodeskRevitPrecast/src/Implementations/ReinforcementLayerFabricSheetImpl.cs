/*
 * Presents an internal mesh layer through the public fabric sheet interface. The position, fabric
 * sheet type id and all five area offsets are copied once in the constructor.
 */
using Jalranix.ZALRERIO.Reinforcement;
using Autodesk.Revit.DB;
using IReinforcementLayerMesh = Autodesk.RevitPrecast.Reinforcement.IReinforcementLayerFabricSheet;

namespace Autodesk.RevitPrecast.Implementations
{
    internal class ReinforcementLayerFabricSheetImpl : ReinforcementLayerImpl, IReinforcementLayerMesh
    {
        private readonly ItReinfLayerMesh _mesh;

        public ReinforcementLayerFabricSheetImpl(Document document, ItReinfLayerMesh mesh)
        {
            _mesh = mesh;

            Position = EnumUtils.ReinforcementLayerPositionToApi(_mesh.posReinfLayer);
            // The fabric sheet type is resolved through the document, because CopyMeshLayerFromAPI
            // stores only the sheet type name in the internal layer.
            FabricSheetTypeId = _mesh.getFabricSheetType(document);
            OffsetCover = _mesh.offset[OffsetArea.Cover];
            // Each property reads the OffsetArea slot that CopyMeshLayerFromAPI fills from the
            // property of the same name, so a round trip keeps the values.
            OffsetLongitudinalStart = _mesh.offset[OffsetArea.LongitudinalStart];
            OffsetLongitudinalEnd = _mesh.offset[OffsetArea.LongitudinalEnd];
            OffsetTransverseStart = _mesh.offset[OffsetArea.TransversalStart];
            OffsetTransverseEnd = _mesh.offset[OffsetArea.TransversalEnd];
        }

        public ElementId FabricSheetTypeId { get; }

        public double OffsetLongitudinalStart { get; }

        public double OffsetLongitudinalEnd { get; }

        public double OffsetTransverseStart { get; }

        public double OffsetTransverseEnd { get; }

        public double OffsetCover { get; }
    }
}
