/*
 * Checks a user's selection of precast assemblies and then creates reinforcement for their parts.
 * Create gathers the parts to reinforce and raises a creating event whose handlers may cancel. It
 * then opens one transaction that stores the chosen area and edge reinforcement types in each
 * part's extended data and deletes elements previously held by every part of the assemblies. After
 * that transaction commits, a to-do list runs the creation stage on the gathered parts.
 * IsAssemblyListValid and IsDocumentValid are the checks callers run first, and
 * IsAssemblyListValid trims the caller's list in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RalraNia;
using MivoVel;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Jalranix.ZALRERIO.PrecastWall;

namespace Jalranix.ZALRERIO.Core
{
    public partial class ReinforcementCreator
    {
        /// <summary>
        /// Localised texts are resolved once, when the class is first used, and are shared by every
        /// call.
        /// </summary>
        private static readonly string _lclWarning = Localisation.Localise("Warning");
        private static readonly string _lclMessageNoRebar = Localisation.Localise("messageMissingRebarFamilies");
        private static readonly string _lclError = Localisation.Localise("error");
        private static readonly string _lclInvalidSelection = Localisation.Localise("errSplitBeforeReinf");
        private static readonly string _lclNotHomogenousSelection = Localisation.Localise("errNotHomogenousSelection");
        private static readonly string _lclCreateReinfTransaction = Localisation.Localise("createReinfTransaction");
        private static readonly string _lclDeleteReinfTransaction = Localisation.Localise("ZALRERIO DeleteReinforcement");

        /// <summary>
        /// Entry point of the create reinforcement command. It receives all the options, given by the user during
        /// the wizard, the command and the selected assemblies as a parameter.
        /// </summary>
        /// <param name="document">Document reference.</param>
        /// <param name="selectedAssemblies">Selected assemblies which may be modified.</param>
        /// <param name="options">The options which store the data from the wizard and creating commands relevant information.</param>
        public static ItUpdate.Result Create(Document document, List<AssemblyInstance> selectedAssemblies,
            Jalranix.ZALRERIO.Reinforcement.IReinforcementApiOptions options)
        {
            // Without options nothing is changed and neither event is raised.
            if (options == null)
                return ItUpdate.Result.cancelled;
            // The sorted set with the element id comparer removes duplicates when parts are shared
            // between assemblies, and it gives a stable order.
            ISet<ElementId> filteredParts = new SortedSet<ElementId>(RvtComparer.ElementIdComparer);
            GetStructPartFromAllAssemblies(document, selectedAssemblies, filteredParts);
            // An empty set means the selection was not checked with IsAssemblyListValid; this path
            // returns failed without raising either event.
            if (filteredParts.none())
            {
                ItDebug.assert(false, "All callers of the reinforcement creator must verify the assembly list before calling this method.");
                return ItUpdate.Result.failed;
            }
            // ToList materialises the ids once, so both events receive the same sequence.
            IEnumerable<ElementId> assemblyIds = selectedAssemblies.Select(el => el.Id).ToList();
            // The product type of the first assembly stands for all of them, which relies on the
            // homogeneous-selection check; First cannot throw here because a non-empty part set
            // implies at least one assembly.
            ProductType productType = selectedAssemblies.First().productType();
            // Handlers can set isCancelled; otherwise result starts as successful and is later
            // replaced by the to-do list result.
            Jalranix.ZALRERIO.Reinforcement.Events.ReinforcementIntEvents.OnCreatingReinforcement(document, assemblyIds, options, productType, Jalranix.ZALRERIO.Reinforcement.ReinforcementMode.Create, out var isCancelled);
            ItUpdate.Result result = isCancelled ? ItUpdate.Result.cancelled : ItUpdate.Result.successful;
            if (!isCancelled)
            {
                // Settings writes and deletions are committed before the to-do list runs, so the
                // creation stage reads the new stored types and finds no old elements.
                using (var t = ItTransactionManager.Instance.start(document, _lclCreateReinfTransaction))
                {
                    PrepareForReinforcing(document, filteredParts, selectedAssemblies, options);
                    t.commit();
                }
                if (filteredParts.any())
                {
                    result = ExecuteTodoList(document, filteredParts);
                }
            }
            // Raised whether or not creation was cancelled, so listeners always receive a matching
            // end notification.
            Jalranix.ZALRERIO.Reinforcement.Events.ReinforcementIntEvents.OnCreatedReinforcement(document, assemblyIds, options, productType, Jalranix.ZALRERIO.Reinforcement.ReinforcementMode.Create);
            return result;
        }

        /// <summary>
        /// Runs the create-reinforcement stage over the gathered part ids, and its result becomes
        /// the command's result.
        /// </summary>
        private static ItUpdate.Result ExecuteTodoList(Document document, ISet<ElementId> filteredParts)
        {
            return new CreatorToDoList(document)
            {
                newElements = filteredParts,
                stage = ExecutingCommand.kCreateReinforcement
            }.run();
        }

        /// <summary>
        /// The element type of the first Part found decides whether slab or wall settings are
        /// written. Deletion covers every part of the assemblies, including extension parts left
        /// out of filteredParts, so old elements are removed even from parts that will not be
        /// reinforced.
        /// </summary>
        private static void PrepareForReinforcing(Document document, ISet<ElementId> filteredParts, List<AssemblyInstance> assemblies, Jalranix.ZALRERIO.Reinforcement.IReinforcementApiOptions options)
        {
            RevitElement<Part> part = filteredParts.Select(id => document.GetElement(id)).OfType<Part>().Select(p => new RevitElement<Part>(p)).ToList().FirstOrDefault();
            ElementType elemType = part?.Element.productType().elementType() ?? default(ElementType);
            SaveSettingsToAssemblies(assemblies, options, elemType);
            ISet<ElementId> associatedParts = new SortedSet<ElementId>(RvtComparer.ElementIdComparer);
            GetAllPartsFromAllAssemblies(document, assemblies, associatedParts);
            deleteOldElementsFromParts(document, associatedParts);
        }

        /// <summary>
        /// Unions the Part members of each assembly into the shared set; null entries in the list
        /// are skipped.
        /// </summary>
        private static void GetAllPartsFromAllAssemblies(Document document, IEnumerable<AssemblyInstance> assemblies,ISet<ElementId> associatedParts)
        {
            foreach (AssemblyInstance assembly in assemblies)
            {
                if(null == assembly)
                    continue;
            
                IEnumerable<ElementId> partsInAsmb = assembly.GetMemberIds().Where(id => document.GetElement(id) is Part);
                associatedParts.UnionWith(partsInAsmb);
            }
        }
        
        
        /// <summary>
        /// Deletions run in their own transaction. On any exception it is rolled back and the
        /// exception is rethrown, so Create never reaches its own commit.
        /// </summary>
        private static void deleteOldElementsFromParts(Document document, ISet<ElementId> associatedParts)
        {
            // With no parts, no transaction is started.
            if (associatedParts.Count > 0)
            {
                using (ItTransaction t = ItTransactionManager.Instance.start(document, _lclDeleteReinfTransaction))
                {
                    try
                    {
                        foreach (ElementId id in associatedParts)
                        {
                            // Ids that no longer resolve to a Part are skipped.
                            var part = document.GetElement(id) as Part;
                            if (part != null)
                                deleteAllElementsFromAPart((RevitElement<Part>)part);
                        }

                        t.commit();
                    }
                    catch (Exception ex)
                    {
                        ex.unused();
                        t.rollback();
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Adds every Part of each assembly, except that for extension product types only the
        /// main-hold shell part is kept. Example: an HCS extension assembly with a main-hold part
        /// and an extension-hold part contributes only the main-hold id.
        /// </summary>
        private static void GetStructPartFromAllAssemblies(Document document, IEnumerable<AssemblyInstance> assemblies, ISet<ElementId> filteredParts)
        {
            foreach (AssemblyInstance assembly in assemblies)
            {
                if (null == assembly)
                    continue;             
                
                IEnumerable<ElementId> partsInAsmb = assembly.GetMemberIds().Where(id => document.GetElement(id) is Part);
                foreach(var partId in partsInAsmb)
                {
                    var elem = document.GetElement(partId);
                    // The explicit conversion may yield null, which the next check skips.
                    RevitElement<Part> p = (RevitElement<Part>)(elem as Part);
                    if (p == null)
                        continue;

                    // Ignore Extensions for Reinforcement Creation
                    if (ProductType.kHCS_Extension == elem.productType() || ProductType.kChimneyPanel_Extension == elem.productType()) 
                    {
                        if (p.shellType() == ShellType.kMain_Hold)
                            filteredParts.Add(partId);
                    }
                    else
                    {
                        filteredParts.Add(partId);
                    }
                }
            }
        }

        /// <summary>
        /// Only slab and wall element types write settings; any other type leaves stored data
        /// unchanged.
        /// </summary>
        private static void SaveSettingsToAssemblies(List<AssemblyInstance> assemblies, Jalranix.ZALRERIO.Reinforcement.IReinforcementApiOptions options, ElementType elemType)
        {
            if (elemType == ElementType.kSlab)
            {
                SaveDataToSlabAssemblies(assemblies, options.AreaReinforcementType);
            }
            else if (elemType == ElementType.kWall)
            {
                SaveDataToWallAssemblies(assemblies, options.AreaReinforcementType, options.EdgeReinforcementType);
            }
        }

        private static void SaveDataToWallAssemblies(List<AssemblyInstance> assemblies, Jalranix.ZALRERIO.Reinforcement.ItReinfTypeArea areaReinfType, Jalranix.ZALRERIO.Reinforcement.ItReinfTypeWallEdge edgeReinfType)
        {
            // Handle assembly
            foreach (var assembly in assemblies)
            {
                // getParts may return null, and such assemblies are skipped.
                List<RevitElement<Part>> parts = assembly.getParts();
                if (!parts.isNull())
                {
                    foreach (var part in parts)
                    {
                        // try to load extended data
                        ItWallElement extendedData = part.load<ItWallElement>(ItBase.guid);
                        // Parts without stored wall data are left alone rather than initialised.
                        if (null != extendedData)
                        {
                            SaveDataToWallPart(extendedData, part, areaReinfType, edgeReinfType);
                        }
                    }
                }
            }
        }

        private static void SaveDataToSlabAssemblies(List<AssemblyInstance> assemblies, Jalranix.ZALRERIO.Reinforcement.ItReinfTypeArea areaReinfType)
        {
            // Handle assembly
            foreach (var assembly in assemblies)
            {
                List<RevitElement<Part>> parts = assembly.getParts();
                if (!parts.isNull())
                {
                    foreach (var part in parts)
                    {
                        // try to load extended data
                        ItBasePart extendedData = part.load<ItBasePart>(ItBase.guid);
                        // Parts without stored base data are skipped, as in the wall path.
                        if (null != extendedData)
                        {
                            WriteAreaReinfToSlabData(extendedData, part, areaReinfType);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A null new type clears the stored area type and leaves reinfStatus as it was. Otherwise
        /// the values are copied into the existing object, or into a new wall-area object when none
        /// exists, and the status is set to light.
        /// </summary>
        private static void WriteAreaReinfToWallData(ItWallElement extendedData, Jalranix.ZALRERIO.Reinforcement.ItReinfTypeArea areaReinfTypeNew)
        {
            if (areaReinfTypeNew == null)
            {
                extendedData.reinfTypeArea = null;
                return;
            }
            if (extendedData.reinfTypeArea == null)
            {
                // An existing object is reused, so copyFrom overwrites its fields in place.
                extendedData.reinfTypeArea = new Jalranix.ZALRERIO.Reinforcement.ItReinfTypeAreaWall();
            }
            extendedData.reinfTypeArea.copyFrom(areaReinfTypeNew);
            extendedData.reinfStatus = ReinforcementStatus.kLight;
        }

        /// <summary>
        /// Same rules as the area writer: null clears the edge type without touching the status,
        /// and non-null copies the values and sets the status to light.
        /// </summary>
        private static void WriteEdgeReinfToWallData(ItWallElement extendedData, Jalranix.ZALRERIO.Reinforcement.ItReinfTypeWallEdge edgeReinfTypeNew)
        {
            if (edgeReinfTypeNew == null)
            {
                extendedData.reinfTypeEdge = null;
                return;
            }
            if (extendedData.reinfTypeEdge == null)
            {
                extendedData.reinfTypeEdge = new Jalranix.ZALRERIO.Reinforcement.ItReinfTypeWallEdge();
            }
            extendedData.reinfTypeEdge.copyFrom(edgeReinfTypeNew);
            extendedData.reinfStatus = ReinforcementStatus.kLight;
        }

        /// <summary>
        /// Both kinds are written to the same data object before one save. Example: area given and
        /// edge null stores the area type, removes the edge type and sets the status to light.
        /// </summary>
        private static void SaveDataToWallPart(ItWallElement extendedData, Part part, Jalranix.ZALRERIO.Reinforcement.ItReinfTypeArea areaReinfTypeNew, Jalranix.ZALRERIO.Reinforcement.ItReinfTypeWallEdge edgeReinfTypeNew)
        {
            WriteAreaReinfToWallData(extendedData, areaReinfTypeNew);
            WriteEdgeReinfToWallData(extendedData, edgeReinfTypeNew);
            part.save(extendedData, ItBase.guid);
        }

        /// <summary>
        /// Unlike the wall path, a fresh slab-area object is always created before copying, and the
        /// data is saved even when the area type was cleared.
        /// </summary>
        private static void WriteAreaReinfToSlabData(ItBasePart partData, Part part, Jalranix.ZALRERIO.Reinforcement.ItReinfTypeArea areaReinfType)
        {
            if (partData == null)
            {
                partData = new ItBasePart();
            }

            if (areaReinfType == null)
            {
                partData.reinfTypeArea = null;
            }
            else
            {
                partData.reinfTypeArea = new Jalranix.ZALRERIO.Reinforcement.ItReinfTypeAreaSlab();
                partData.reinfTypeArea.copyFrom(areaReinfType);
                partData.reinfStatus = ReinforcementStatus.kLight;  
            }

            part.save(partData, ItBase.guid);
        }

        /// <summary>
        /// Checks run in order and the first failure reports and returns false: a mixed selection
        /// shows a dialog; round walls, HCS assemblies, and truss assemblies or product types
        /// rejected by DbgModesContainer post failures naming the elements. Then assemblies lacking
        /// required shell parts are removed from the caller's list, and the result is true only if
        /// any remain.
        /// </summary>
        public static bool IsAssemblyListValid(List<AssemblyInstance> selectedAssemblies)
        {
            if (!SelectionUtil.isSelectionHomogenous(selectedAssemblies))
            {
                // All Assemblies must be from the same type.
                ModalDialog.Show(_lclError, _lclNotHomogenousSelection, ModalDialogButtons.Close,
                    ModalDialogResult.Close);
                return false;
            }

            if (SelectionUtil.HasRoundWalls(selectedAssemblies, out var roundWalls))
            {
                ItFailures.postFailure(ItFailures.CurvedWallsNotSupportedError, roundWalls);
                return false;
            }

            // The query is lazy: any() enumerates it, and postFailure receives it to enumerate
            // again.
            var hcsAssemblies = selectedAssemblies.Where(assembly => assembly.productType() == ProductType.kHCS)
                .Select(el => el.Id);

            if (hcsAssemblies.any())
            {
                ItFailures.postFailure(ItFailures.reinforcementForHCS, hcsAssemblies);
                return false;
            }

            System.Func<AssemblyInstance, bool> isTrussResultSpliWarning = instance => (instance.productType() == ProductType.kTruss);
            System.Func<AssemblyInstance, bool> isProductTypeNotVaild = instance => !DbgModesContainer.ValidElement(instance.productType());
            // Or combines the two predicates, so an assembly is flagged when either one holds.
            IEnumerable<ElementId> splitInvalidElements = selectedAssemblies.Where(isTrussResultSpliWarning.Or(isProductTypeNotVaild)).Select(el => el.Id);

            if (splitInvalidElements.any())
            {
                ItFailures.postFailure(ItFailures.spliElemForReinforcement, splitInvalidElements);
                return false;
            }

            // This changes the caller's list, so Create later receives only the remaining
            // assemblies.
            removeExcludedPartsAssemblies(selectedAssemblies);
            if (selectedAssemblies.Any())
            {
                return true;
            }
            
            // All elements have been removed from the selection.
            return false;
        }

        /// <summary>
        /// At least one rebar bar type and one rebar shape must exist in the document; otherwise a
        /// warning dialog is shown and false is returned.
        /// </summary>
        public static bool IsDocumentValid(Document document)
        {
            var barTypes = document.getRebarBarTypes();
            var shapes = document.getRebarShapes();

            if (barTypes.none() || shapes.none())
            {
                ModalDialog.Show(_lclWarning, _lclMessageNoRebar, ModalDialogButtons.Ok, ModalDialogResult.Ok);
                return false;
            }
            return true;
        }

        /// <summary>
        /// An assembly is removed when it has no main-hold part, or when it is an HCS extension
        /// without an extension-hold part; a failure is posted for each one removed.
        /// </summary>
        private static void removeExcludedPartsAssemblies(List<AssemblyInstance> selectedAssemblies)
        {
            List<AssemblyInstance> removingAssemblies = new List<AssemblyInstance>();

            foreach (AssemblyInstance assembly in selectedAssemblies)
            {
                if (assembly.getPartOfShellType(ShellType.kMain_Hold).isNull()
                    || (assembly.productType() == ProductType.kHCS_Extension && assembly.getPartOfShellType(ShellType.kExtension_Hold).isNull()))
                {
                    ItFailures.PostFailure(ItFailures.ExcludedPartsReinforcement, assembly.Id);
                    removingAssemblies.Add(assembly);
                }
            }

            // Removal happens after the scan because removing items while the foreach iterates the
            // same list would throw InvalidOperationException.
            foreach (AssemblyInstance assembly in removingAssemblies)
            {
                selectedAssemblies.Remove(assembly);
            }

        }
    }
}
