/*
 * Updates the parts of girder slabs: it creates reinforcement, builds the assembly data and
 * rebuilds girder reinforcement bars. Reinforcement settings come from the part's ItBasePart when
 * present, otherwise from the floor's ItSlabGD.
 */
using Jalranix.ZALRERIO.Reinforcement;
using Autodesk.Revit.DB;

using System;
using System.Collections.Generic;
using System.Linq;


namespace Jalranix.ZALRERIO.PrecastSlab.GirderSlab
{
    public class ItUpdateSlabElementGD : ItUpdateSlabElement
    {

        public ItUpdateSlabElementGD(Document doc) : base(doc, ProductType.ProductTypeSlabGirder)
        {
        }
        
        
        #region overrides
        /// <summary>
        /// The part's area reinforcement type wins. Only when it is missing is the floor's ItSlabGD
        /// used, and then an absent type or one with no layers yields an empty result.
        /// </summary>
        protected override IEnumerable<ElementId> createReinforcement()
        {
            ItReinfTypeAreaSlab reinfTypeArea = null;
            var sp = part.load<ItBasePart>();
            if (sp is not null)
                reinfTypeArea = sp.reinfTypeArea as ItReinfTypeAreaSlab;

            if (reinfTypeArea is null)
            {
                var fa = floor.load<ItSlabGD>(ItBase.guid);
                if (fa is not null)
                    reinfTypeArea = fa.reinfTypeArea;

                if (reinfTypeArea is null || reinfTypeArea.layers.Count < 1)
                    return Enumerable.Empty<ElementId>();
            }

            var assemblyInstance = doc.GetElement(part.AssemblyInstanceId) as AssemblyInstance;

            var ret = reinfTypeArea.createReinforcement(part, floor, assemblyInstance);
            return ret;
        }
        /// <summary>
        /// The floor's reinforcement settings are copied into a new ItReinfTypeAreaSlab rather than
        /// assigned, so the assembly does not hold the floor's object.
        /// </summary>
        protected override ItSlabAssembly createElementData()
        {
            var subAs = new ItSlabAssemblyGD();

            var parentSlabGD = floor.load<ItSlabGD>(ItBase.guid);
            if (parentSlabGD is not null && parentSlabGD.reinfTypeArea is not null)
            {
                subAs.reinfTypeArea = new ItReinfTypeAreaSlab();
                subAs.reinfTypeArea.copyFrom(parentSlabGD.reinfTypeArea);
            }

            return subAs;
        }

        /// <summary>
        /// Only load-bearing parts are handled. Extended data is refreshed, existing girder bars
        /// are deleted, and bars are recreated from the girder layers alone. The ids of the new
        /// elements are returned.
        /// </summary>
        protected override IEnumerable<ElementId> updateReinforcement(Floor floor, RevitElement<Part> part)
        {
            if (part.isNull())
                return Enumerable.Empty<ElementId>();

            if (!part.isLoadBearingLayer())
                return Enumerable.Empty<ElementId>();

            var rdRet = new List<ElementId>();

            part.UpdateReinfExtendedData(ReinforcementKind.Area);

            var lay = (part.load<ItBasePart>())?.reinfTypeArea as ItReinfTypeAreaSlab;

            if (lay.isNotNull())
            {
                // Removal happens before the layer check, so a part without girder layers ends up
                // with no girder bars.
                RemoveGirders(part);

                List<ItReinfLayer> layerSlabGirder = lay.layers.Where(layer => layer is ItReinfLayerGirder).ToList();
                if (layerSlabGirder.any())
                {
                    AssemblyInstance assemblyInstance = null;
                    var elemId = part.AssemblyInstanceId;
                    // With no valid assembly id, the reinforcement is created with a null assembly
                    // instance.
                    if (elemId.isValid())
                    {
                        assemblyInstance = doc.GetElement(elemId) as AssemblyInstance;
                    }

                    var rd = lay.createReinforcement(part, floor, assemblyInstance, null, layerSlabGirder);
                    rdRet.AddRange(rd);
                }
            }

            return rdRet;
        }

        /// <summary>
        /// Deletes the elements on the part that are tagged with the ItSlabGirderReinfBar data
        /// type.
        /// </summary>
        void RemoveGirders(Part part)
        {
            var instance = new ElementsRemoval(part);
            instance.execute(ProcessType.Delete, new[] { XDataType.ItSlabGirderReinfBar});
        }

        #endregion //overrides
    }
}
