/*
 * Wraps an internal area reinforcement type in the public interface. The constructor copies the
 * name and converts every internal layer into a public layer at once. ToInternal hands back the
 * same internal object, so it can go back to the core code unchanged.
 */
using System;
using System.Collections.Generic;
using Jalranix.ZALRERIO.Reinforcement;
using Autodesk.Revit.DB;

namespace Autodesk.RevitPrecast.Implementations
{
    internal class AreaReinforcementTypeImpl : Reinforcement.IAreaReinforcementType
    {
        private readonly ItReinfTypeArea _internalType;

        public AreaReinforcementTypeImpl(Document document, ItReinfTypeArea internalType)
        {
            _internalType = internalType;
            Name = _internalType.nameReinfType;
            Layers = ConvertLayers(document, _internalType.layers);
        }

        public string Name { get; }

        public IEnumerable<Reinforcement.IReinforcementLayer> Layers { get; }

        public ItReinfTypeArea ToInternal()
        {
            return _internalType;
        }

        private static IEnumerable<Reinforcement.IReinforcementLayer> ConvertLayers(Document document,
                                                                                    List<ItReinfLayer> internalTypeLayers)
        {
            // Each internal layer becomes one public layer via ReinforcementLayerImpl.Create, in
            // the same order. The list is pre-sized to the layer count, so three internal layers
            // give a list of exactly three.
            var result = new List<Reinforcement.IReinforcementLayer>(internalTypeLayers.Count);

            foreach (ItReinfLayer itReinfLayer in internalTypeLayers)
            {
                Reinforcement.IReinforcementLayer layer = ReinforcementLayerImpl.Create(document, itReinfLayer);
                result.Add(layer);
            }

            return result;
        }
    }
}
