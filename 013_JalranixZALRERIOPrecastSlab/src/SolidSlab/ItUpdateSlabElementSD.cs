/*
 * Updates split solid slab parts: it places area reinforcement, builds assembly data and creates
 * assemblies with lifters. The reinforcement type comes from the part's data, falling back to the
 * floor's data. Assembly data receives a copy of the floor's area type. Lifter creation is wrapped
 * in creating and created events that report the ids produced.
 */
using Jalranix.ZALRERIO.Events;
using Jalranix.ZALRERIO.ProjectData;
using Jalranix.ZALRERIO.Reinforcement;
using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Linq;

namespace Jalranix.ZALRERIO.PrecastSlab.SolidSlab
{
    public class ItUpdateSlabElementSD : ItUpdateSlabElement
    {
        public ItUpdateSlabElementSD(Document doc) : base(doc, ProductType.kSlab)
        { }

        /// <summary>
        /// create reinforcement inside split part or adopted assembly
        /// </summary>
        protected override IEnumerable<ElementId> createReinforcement()
        {
            ItReinfTypeAreaSlab areaType = null;
            // add area reinforcement from the part data
            var _slabData = part.load<ItBasePart>();
            if (_slabData != null)
                areaType = _slabData.reinfTypeArea as ItReinfTypeAreaSlab;

            // if not then from the floor data
            if (areaType == null)
            {
                var _slabDataSD = floor.load<ItSlabSD>(ItBase.guid);
                if (_slabDataSD != null)
                    areaType = _slabDataSD.reinfTypeArea;
                // no data - no reinforcement placement
                if (areaType == null || areaType.layers.Count < 1)
                    return Enumerable.Empty<ElementId>();
            }

            return areaType.createReinforcement(part, floor);
        }

        protected override ItSlabAssembly createElementData()
        {
            var _data = new ItSlabAssemblySD();
            var _slabDataSD = floor.load<ItSlabSD>(ItBase.guid);
            if (_slabDataSD != null && _slabDataSD.reinfTypeArea != null)
            {
                // The assembly gets its own new instance filled by copyFrom rather than a
                // reference to the floor's area type object.
                _data.reinfTypeArea = new ItReinfTypeAreaSlab();
                _data.reinfTypeArea.copyFrom(_slabDataSD.reinfTypeArea);
            }
            return _data;
        }

        protected override bool createAssembly(AssembliesContainer containedAssemblies, ItAssembly assemblyData)
        {

            // Order matters: the creating event fires, then a local handler subscribes to collect
            // created ids, lifters are built, and the handler is removed. The created event then
            // receives the collected ids.
            SplitIntEvents.OnCreatingLifterBracing(doc, part.Id, productType);
            var createdElements = new List<ElementId>();
            void handler(object? sender, ElementId id) => createdElements.Add(id);
            SplitIntEvents.InternalLifterBracingCreated += handler;
            var itLifters = new ItLiftersSlab(part, assemblyData as ItSlabAssembly);
            var res = itLifters.create();
            // A lifter failure only posts a failure for the part; assembly creation still
            // continues through the base.
            if (res != ItLifters.Result.Succeeded)
                ItFailures.PostFailure(ItFailures.LiftersNotPlaced, part.Id);
            SplitIntEvents.InternalLifterBracingCreated -= handler;
            SplitIntEvents.OnCreatedLifterBracing(doc, part.Id, productType, createdElements);
            return base.createAssembly(containedAssemblies, assemblyData);
        }
    }
}
