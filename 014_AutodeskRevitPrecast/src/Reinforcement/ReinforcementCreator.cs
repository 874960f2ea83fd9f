/*
 * Public entry point for creating reinforcement in precast wall or slab assemblies. Both public
 * methods pass a fixed element type to Create. Create checks its arguments and resolves the IDs to
 * elements, and it returns Ok at once if there are none. Otherwise it requires every element to be
 * a precast assembly of that type, checks the assemblies and the document through the core
 * creator, and copies the options. The core creator then runs. Expected failures become a Failed
 * result, and the internal result is mapped to the public ReinforcementResult.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Jalranix.ZALRERIO;
using Jalranix.ZALRERIO.Core;
using Autodesk.Revit.DB;
using Autodesk.RevitPrecast.Implementations;
using ElementType = Jalranix.ZALRERIO.ElementType;
using ReinforcementCreatorCore = Jalranix.ZALRERIO.Core.ReinforcementCreator;

namespace Autodesk.RevitPrecast.Reinforcement
{
    public static class ReinforcementCreator
    {
        public static ReinforcementResult CreateWallReinforcement(Document document,
                                                                  IEnumerable<ElementId> assemblyInstanceIds,
                                                                  IReinforcementOptions options)
        {
            return Create(document, assemblyInstanceIds, options, ElementType.kProductPrecastDetailWall);
        }

        public static ReinforcementResult CreateSlabReinforcement(Document document,
                                                                  IEnumerable<ElementId> assemblyInstanceIds,
                                                                  IReinforcementOptions options)
        {
            return Create(document, assemblyInstanceIds, options, ElementType.kProductPrecastDetailSlab);
        }

        private static ReinforcementResult Create(Document document,
                                                  IEnumerable<ElementId> assemblyInstanceIds,
                                                  IReinforcementOptions options,
                                                  ElementType elementType)
        {
            if (document == null)
                throw new ArgumentNullException("document");
            if (assemblyInstanceIds == null)
                throw new ArgumentNullException("assemblyInstanceIds");
            if(options == null)
                throw new ArgumentNullException("options");

            // GetElement is called for each ID, so an ID unknown to the document yields a null
            // entry here.
            List<Element> assemblyInstances = assemblyInstanceIds.Select(document.GetElement).ToList();

            // An empty ID list returns Ok before any of the assembly or document checks run.
            if (assemblyInstances.none())
                return ReinforcementResult.Ok;

            List<AssemblyInstance> assemblyInstaces = assemblyInstances.OfType<AssemblyInstance>().ToList();

            // OfType drops nulls and non-assembly elements, so a count mismatch catches both. For
            // example, three IDs that resolve to two assemblies give 3 ≠ 2 and throw. Each
            // remaining assembly must also have the requested product element type and pass
            // DbgModesContainer.ValidElement.
            if ((assemblyInstances.Count != assemblyInstaces.Count)
                || assemblyInstaces.any(instance => instance.productType().elementType() != elementType
                                                    || !DbgModesContainer.ValidElement(instance.productType())))
            {
                throw new ArgumentException("Illegal ElementId - assemblyInstanceIds must contain only ids of Precast "
                                            + elementType + " AssemblyInstances",
                                            "assemblyInstanceIds");
            }

            // The core creator's own list check raises the same ArgumentException as the
            // per-element check above.
            if (!ReinforcementCreatorCore.IsAssemblyListValid(assemblyInstaces))
            {
                throw new ArgumentException("Illegal ElementId - assemblyInstanceIds must contain only ids of Precast "
                                            + elementType + " AssemblyInstances",
                                            "assemblyInstanceIds");
            }

            // Reaching this check needs at least one valid assembly, because the document is only
            // checked after the assembly list passes.
            if (!ReinforcementCreatorCore.IsDocumentValid(document))
            {
                throw new InvalidOperationException("No RebarBarTypes or no RebarShapes are loaded in the document.");
            }

            Jalranix.ZALRERIO.Reinforcement.IReinforcementApiOptions apiOptions;

            try
            {
                // The options are copied with the element type, so wall and slab calls get options
                // built for their own product kind.
                apiOptions = ReinforcementApiOptionsImpl.CopyFrom(options, document, elementType);
            }
            catch (Exception e)
            {
                throw e;
            }

            ItUpdate.Result result;

            try
            {
                result = ReinforcementCreatorCore.Create(document, assemblyInstaces, apiOptions);
                // This reset runs only when Create returns normally. If Create throws, the line is
                // skipped.
                ExternalCommandWrapper.ResetEverythingAfterExecution(document);
            }
            catch (Exception e) when (IsExpectedPrecastException(e))
            {
                e.unused();
                result = ItUpdate.Result.Failed;
            }
            catch (Exception e) when (IsNotMemoryException(e))
            {
                throw e;
            }

            return result.ReinforcementResultToApi();
        }

        private static bool IsNotMemoryException(Exception eInternal)
        {
            return !(eInternal is StackOverflowException) && !(eInternal is OutOfMemoryException);
        }

        private static bool IsExpectedPrecastException(Exception e)
        {
            return e is Autodesk.Revit.Exceptions.ApplicationException
                   || e is ItException
                   || e is InvalidOperationException
                   || e is ArgumentException
                   || e is NotImplementedException
                   || e is NullReferenceException
                   || e is InvalidDataException;
        }
    }
}
