using System.Collections.Generic;
using System.Linq;
using Jalranix.ZALRERIO.Events;
using Jalranix.ZALRERIO.Reinforcement;
using Jalranix.ZALRERIO.Reinforcement.Events;
using RalraNia;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.PrecastSlab
{
    /// <summary>
    /// Update task for hosting floor element level.
    /// </summary>
    public class ItUpdateSlabElement : ItUpdateSlabBase
    {
        /// <summary>
        /// Current part; overwritten at the start of updateNewElement and createReinforcement.
        /// createAssembly reads it, so it must be bound before that call.
        /// </summary>
        protected RevitElement<Part> part { set; get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ItUpdateSlabElement"/> class.
        /// Primary Constructor.
        /// </summary>
        /// <param name="doc">The Revit document.</param>
        /// <param name="productType">Product type of floor</param>
        public ItUpdateSlabElement(Document doc, ProductType productType)
            : base(doc, productType)
        {
        }

        /// <summary>
        /// Sets the fields for this updater, this gets passed a combination of the parameters. Some derived classes will just cast and use one of the parameters
        /// </summary>
        /// <param name="todo">ItToDo</param>
        /// <returns>True if successful, otherwise false.</returns>
        public override bool setFieldsFrom(ItToDo todo)
        {
            var result = false;
            if (base.setFieldsFrom(todo) && todo is ItToDoSlab todoSlab && todoSlab.isNotNull())
            {
                this.part = todoSlab.part;
                result = true;
            }

            return result;
        }

        public ItUpdate.Result updateNewElement(ItElemInfo elemInfo, ItToDo todo)
        {
            ItUpdate.Result result = ItUpdate.Result.Nothing;

            if (todo is ItToDoSlab todoSlab && todoSlab.isNotNull())
            {
                this.part = elemInfo.elem.To<Part>();
                this.floor = todoSlab.floor;
            }

            // Bit test on the status flags; only newly created parts get an assembly.
            if ((elemInfo.status & ElementStatus.NewlyCreated) == ElementStatus.NewlyCreated)
            {
                // Create assembly
                this.createAssembly(todo.assembliesContainer, elemInfo.assemblyData);

                // Regenerate
                this.doc.Regenerate();

                // Reinforcement (Update of Reinforcements is now done after wall update/build)
                if (elemInfo.elem.AssemblyInstanceId != ElementId.InvalidElementId)
                {
                    // Raised only when an assembly now exists. createAssembly's false return is
                    // ignored, and in that case the id stays invalid.
                    SplitIntEvents.OnAssemblyCreated(this.doc, elemInfo.elem.AssemblyInstanceId);
                }
            }

            // Always Nothing; this pass reports no flags even when an assembly is made.
            return result;
        }

        public virtual ItUpdate.Result updateReinforcement(ItElemInfo elemInfo, ItToDo todo)
        {
            ItToDoSlab todoSlab = todo as ItToDoSlab;
            Part element = elemInfo?.elem?.To<Part>();

            if (todoSlab.isNotNull())
            {
                element = elemInfo.elem.To<Part>();
                this.floor = todoSlab.floor;
            }

            // No part, no events: returns Nothing.
            if (element == null)
            {
                return ItUpdate.Result.Nothing;
            }

            // Null-safe chain: missing element data or a different area type leaves typeArea null
            // before the options are built.
            var slabElement = element?.load<ItSlabElement>(ItBase.guid);
            var typeArea = slabElement?.reinfTypeArea as ItReinfTypeAreaSlab;
            var apiReinforcementOptions = SlabReinforcementOptions.Create(typeArea);

            // The out flag lets an event handler take over. The after event below is still raised,
            // with an empty list when the managed path was skipped.
            ReinforcementIntEvents.OnCreatingReinforcementForAssembly(element.Document, element.AssemblyInstanceId, apiReinforcementOptions, this.productType, ReinforcementMode.Update, out bool stopManagedReinforcement);

            IEnumerable<ElementId> elements = Enumerable.Empty<ElementId>();
            if (!stopManagedReinforcement)
            {
                elements = this.updateReinforcement(this.floor, element);
            }

            ReinforcementIntEvents.OnCreatedReinforcementForAssembly(element.Document, element.AssemblyInstanceId, apiReinforcementOptions, this.productType, ReinforcementMode.Update, elements);
            // Ok whether reinforcement was made, skipped or empty.
            return ItUpdate.Result.Ok;
        }

        public ItUpdate.Result updateModifiedElement(ItElemInfo elemInfo, ItToDo todo)
        {
            ItUpdate.Result result = ItUpdate.Result.Nothing;

            // Does nothing and returns Nothing.
            return result;
        }

        protected virtual bool createAssembly(AssembliesContainer container, ItAssembly assemblyData)
        {
            // First attempt uses only connected parts plus the part itself, in "tough" mode.
            List<ElementId> memberIds = this.part.getPartElements(this.floor, PartExtensions.SearchOptions.OnlyConnected);
            AssemblyInstance assembly = null;

            try
            {
                memberIds.Add(this.part.Id);
                assembly = ItAssemblyUtils.createAssembly(this.part, memberIds, true);
            }
            catch
            {
                // Try again without "tough" mode because "tough" mode fails sometimes..
                memberIds = this.part.getPartElements(this.floor, PartExtensions.SearchOptions.IncludeAll);
                memberIds.Add(this.part.Id);
                // Fallback after any exception: all parts, non-tough mode. An exception here
                // propagates out of the catch.
                assembly = ItAssemblyUtils.createAssembly(this.part, memberIds, false);

                if (assembly == null)
                {
                    return false;
                }
            }

            if (assembly == null)
            {
                return false;
            }

            // Event is raised before data is saved or the assembly is registered.
            SplitIntEvents.OnInternalAssemblyInstanceCreated(assembly.Id);
            ItUpdate.setShellAndSideParameters(assembly);

            if (assemblyData == null)
            {
                // createElementData returns null in this class. Without an override and with no
                // assemblyData, the assembly exists but is neither saved to nor added to the
                // container.
                assemblyData = this.createElementData();
                if (assemblyData == null)
                {
                    return false;
                }
            }

            if (assemblyData is ItSlabAssembly slabAssembly)
            {
                // Only ItSlabAssembly data gets a reinforcement type, derived from the current
                // floor.
                slabAssembly.setReinforcementType(this.floor);
            }

            assemblyData.mainElementUid = this.part.UniqueId;
            assembly.save(assemblyData, ItBase.guid);
            // Unfreezes the updater only after the data is stored.
            assembly.setUpdaterFrozen(false);

            container.addAssembly(assembly, false);

            return true;
        }

        public ItUpdate.Result createReinforcement(ItElemInfo elemInfo, ItToDo todo)
        {
            // Parts that are not new return Ok before any binding or events.
            if (!elemInfo.status.HasFlag(ElementStatus.NewlyCreated))
            {
                return ItUpdate.Result.Ok;
            }

            if (todo is ItToDoSlab todoSlab && todoSlab.isNotNull())
            {
                this.part = elemInfo.elem.To<Part>();
                this.floor = todoSlab.floor;
            }

            if (elemInfo.data is not ItSlabElement partData || this.part == null)
            {
                return ItUpdate.Result.BadArguments;
            }

            // Non-load-bearing parts return Ok with no events.
            if (!this.part.isLoadBearingLayer())
            {
                return ItUpdate.Result.Ok;
            }

            var typeArea = partData.reinfTypeArea as ItReinfTypeAreaSlab;
            var apiReinforcementOptions = SlabReinforcementOptions.Create(typeArea);

            ReinforcementIntEvents.OnCreatingReinforcementForAssembly(this.part.Document, this.part.AssemblyInstanceId, apiReinforcementOptions, this.productType, ReinforcementMode.Create, out bool stopManagedReinforcement);

            IEnumerable<ElementId> elements = Enumerable.Empty<ElementId>();
            if (!stopManagedReinforcement)
            {
                elements = this.createReinforcement();
                // Regenerates only when the managed path created reinforcement.
                this.doc.Regenerate();
            }

            ReinforcementIntEvents.OnCreatedReinforcementForAssembly(this.part.Document, this.part.AssemblyInstanceId, apiReinforcementOptions, this.productType, ReinforcementMode.Create, elements);
            return ItUpdate.Result.Ok;
        }

        /// <summary>
        /// Hook for assembly data; null here makes createAssembly return false when none was passed
        /// in.
        /// </summary>
        protected virtual ItSlabAssembly createElementData()
        {
            return null;
        }

        /// <summary>
        /// Hook for new rebar; returns an empty list here.
        /// </summary>
        protected virtual IEnumerable<ElementId> createReinforcement()
        {
            return Enumerable.Empty<ElementId>();
        }

        /// <summary>
        /// Hook for updating rebar on an existing part; returns an empty list here.
        /// </summary>
        protected virtual IEnumerable<ElementId> updateReinforcement(Floor floor, RevitElement<Part> part)
        {
            return Enumerable.Empty<ElementId>();
        }
    }
}
