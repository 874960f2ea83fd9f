/*
 * Base class for the read-only API views of internal reinforcement layers. It holds the shared
 * Position, which subclass constructors set, and provides a factory that picks the wrapper class
 * from the runtime type of the internal layer.
 */
using System;
using Jalranix.ZALRERIO.Reinforcement;
using Autodesk.Revit.DB;
using IReinforcementLayer = Autodesk.RevitPrecast.Reinforcement.IReinforcementLayer;
using ReinforcementLayerPosition = Autodesk.RevitPrecast.Reinforcement.ReinforcementLayerPosition;

namespace Autodesk.RevitPrecast.Implementations
{
    internal abstract class ReinforcementLayerImpl
    {
        protected ReinforcementLayerImpl()
        {
        }

        public ReinforcementLayerPosition Position { get; protected set; }

        /// <summary>
        /// The checks run in the order bars, mesh, girder, and the first match wins. A null layer
        /// or any other layer class matches none of them and throws InvalidOperationException.
        /// </summary>
        public static IReinforcementLayer Create(Document document, ItReinfLayer layer)
        {
            var internalTypeBars = layer as ItReinfLayerBars;
            var internalTypeMesh = layer as ItReinfLayerMesh;
            var internalTypeGirders = layer as ItReinfLayerGirder;

            if (internalTypeBars != null)
            {
                return new ReinforcementLayerBarsImpl(document, internalTypeBars);
            }
            if (internalTypeMesh != null)
            {
                return new ReinforcementLayerFabricSheetImpl(document, internalTypeMesh);
            }
            if (internalTypeGirders != null)
            {
                return new ReinforcementLayerGirdersImpl(document, internalTypeGirders);
            }

            throw new InvalidOperationException("Invalid data in user configuration, can not read Reinforcement Type");
        }
    }
}
