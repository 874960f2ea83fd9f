/*
 * Turns the element ids collected by the updaters (new, modified and deleted elements, changed
 * parameters) into an ordered queue of update commands for precast walls, slabs, openings,
 * dimensions and assemblies, and then runs that queue. run first moves modified family symbols out
 * of modifiedElements. Inside one transaction it sorts new and modified elements by kind with
 * sortElements, builds ItElemInfo trees for floors, walls and openings, and calls createToDoList
 * to get five groups: Initialize, Door/Window/Opening, Wall, Floor, Finish. The stage property
 * decides which handlers enter the queue and whether missing extended data may be created, so
 * callers set it before calling run. When the precast add-in is the active add-in, the updater's
 * document triggers are removed before the commands run and registered again in finally; otherwise
 * the global updater flag is switched off.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalranix.ZALRERIO.Commands;
using Jalranix.ZALRERIO.Dimensioning;
using Jalranix.ZALRERIO.Exceptions;
using Jalranix.ZALRERIO.PrecastSlab;
using Jalranix.ZALRERIO.PrecastSlab.GirderSlab;
using Jalranix.ZALRERIO.PrecastSlab.HollowcoreSlab;
using Jalranix.ZALRERIO.PrecastSlab.SolidSlab;
using Jalranix.ZALRERIO.PrecastWall;
using Jalranix.ZALRERIO.PrecastWall.DoubleWall;
using Jalranix.ZALRERIO.PrecastWall.SandwichWall;
using Jalranix.ZALRERIO.PrecastWall.SolidWall;
using Jalranix.ZALRERIO.ProjectData;
using Jalranix.ZALRERIO.Serializable;
using RalraNia;
using MivoVel;
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;

namespace Jalranix.ZALRERIO.Core
{
    /// <summary>
    /// One instance works on one document. Callers fill newElements, modifiedElements,
    /// deletedElements and modifiedParameters and set stage, then call run. The updater objects
    /// built in the constructor supply the handler delegates that are queued, and they also receive
    /// the shared deleted and modified sets.
    /// </summary>
    public class CreatorToDoList
    {
        private static readonly string _lclErrorDuringUpdater = Localisation.Localise("errorDuringCommand");
        private static readonly string _lclWarningTitle = Localisation.Localise("messageTitleWarning");
        private static readonly string _lclToDoResetCreatedRebars = Localisation.Localise("toDoResetCreatedRebars");
        private static readonly string _lclToDoDeleteMountingParts = Localisation.Localise("toDoDeleteMountingParts");
        private static readonly string _lclToDoSetAssemblyParams = Localisation.Localise("toDoSetAssemblyParams");
        private static readonly string _lclToDoDeleteAnnotations = Localisation.Localise("toDoDeleteAnnotations");
        private static readonly string _lclToDoDeleteDimAnnotations = Localisation.Localise("toDoDeleteDimAnnotations");
        private static readonly string _lclToDoDeleteHostedElements = Localisation.Localise("toDoDeleteHostedElements");
        private static readonly string _lclToDoSaveGeometry = Localisation.Localise("toDoSaveGeometry");
        private static readonly string _lclToDoHCSSyncFam = Localisation.Localise("toDoHCSSyncFam");
        private static readonly string _lclToDoHCSCreateHoles = Localisation.Localise("toDoHCSCreateHoles");
        private static readonly string _lclToDoHCSCreateParts = Localisation.Localise("toDoHCSCreateParts");
        private static readonly string _lclToDoFloorSetPartIndex = Localisation.Localise("toDoFloorSetPartIndex");
        private static readonly string _lclToDoHCSNewElem = Localisation.Localise("toDoHCSNewElem");
        private static readonly string _lclToDoSolidWall = Localisation.Localise("toDoSolidWall");
        private static readonly string _lclToDoSandwichWall = Localisation.Localise("toDoSandwichWall");
        private static readonly string _lclToDoDoubleWall = Localisation.Localise("toDoDoubleWall");
        private static readonly string _lclToDoSolidSlab = Localisation.Localise("toDoSolidSlab");
        private static readonly string _lclToDoGirderSlab = Localisation.Localise("toDoGirderSlab");
        private static readonly string _lclToDoHCSModifiedElem = Localisation.Localise("toDoHCSModifiedElem");
        private static readonly string _lclToDoSolidSlabModifiedElem = Localisation.Localise("toDoSolidSlabModifiedElem");
        private static readonly string _lclToDoGirderSlabModifiedElem = Localisation.Localise("toDoGirderSlabModifiedElem");

        private static readonly string _lclToDoModifiedDoor = Localisation.Localise("toDoModifiedDoor");
        private static readonly string _lclToDoModifiedWindow = Localisation.Localise("toDoModifiedWindow");
        private static readonly string _lclToDoModifiedOpening = Localisation.Localise("toDoModifiedOpening");
        private static readonly string _lclToDoUpdateDimText = Localisation.Localise("toDoUpdateDimText");
        private static readonly string _lclToDoAddRebarInSystemToAssembly = Localisation.Localise("toDoAddRebarInSystemToAssembly");
        private static readonly string _lclToDoWallCreatePosNr = Localisation.Localise("toDoWallCreatePosNr");
        private static readonly string _lclToDoFloorCreatePosNr = Localisation.Localise("toDoFloorCreatePosNr");
        private static readonly string _lclToDoSetRebarParam = Localisation.Localise("toDoSetRebarParam");
        private static readonly string _lclToDoSetRebarPartParam = Localisation.Localise("toDoSetRebarPartParam");
        private static readonly string _lclToDoWallSheetParam = Localisation.Localise("toDoWallSheetParam");
        private static readonly string _lclToDoFloorSheetParam = Localisation.Localise("toDoFloorSheetParam");
        private static readonly string _lclToDoOtherSheetParam = Localisation.Localise("toDoOtherSheetParam");
        private static readonly string _lclToDoResetCache = Localisation.Localise("toDoResetCache");
        private static readonly string _lclToDoSlabShiftDir = Localisation.Localise("toDoSlabShiftDir");
        /// <summary>
        /// The document the sets refer to; every updater and every to-do created here is bound to
        /// it.
        /// </summary>
        public Document doc { get; set; }
        /// <summary>
        /// Used for commands that apply to all product types (rebar reset, annotation cleanup, part
        /// index, sheet parameters, geometry saving), which is why it is built with
        /// ProductType.None.
        /// </summary>
        public ItUpdate updaterBase { get; set; }
        public ItUpdateWallSD updaterWallSolid { get; set; }
        public ItUpdateWallSW updaterWallSandwich { get; set; }
        public ItUpdateWallDB updaterWallDouble { get; set; }
        public ItUpdateSlab updaterSlab { get; set; }
        public ItUpdateSlabHC updaterSlabHC { get; set; }
        public ItUpdateSlabFieldHC updaterSlabFieldHC { get; set; }
        public ItUpdateSlabElementHC updaterSlabPartHC { get; set; }
        public ItUpdateSlabSD updaterSlabSolid { get; set; }
        public ItUpdateSlabFlg updaterSlabGirder { get; set; }
        public ItUpdateDoor updaterDoor { get; set; }
        public ItUpdateWindow updaterWindow { get; set; }
        public ItUpdateOpening updaterOpening { get; set; }
        public ItUpdateAssembly updaterAssembly { get; set; }
        /// <summary>
        /// Set at the very start of run, before validation, so it is true even when run returns
        /// early.
        /// </summary>
        public bool hasRun { get; private set; }
        /// <summary>
        /// Sorted by the element id comparer, so sortElements visits ids in a fixed order. run
        /// removes the ids of modified family symbols from this set before sorting.
        /// </summary>
        public ISet<ElementId> modifiedElements { get; set; } = new SortedSet<ElementId>(RvtComparer.ElementIdComparer);
        public ISet<ElementId> newElements { get; set; } = new SortedSet<ElementId>(RvtComparer.ElementIdComparer);
        /// <summary>
        /// Holds raw id values instead of ElementId. run hands this same set to updaterBase,
        /// updaterSlab and updaterSlabPartHC, and PartAssembliesShouldBeUpdated checks stored part
        /// descriptors against it.
        /// </summary>
        public ISet<long> deletedElements { get; set; } = new SortedSet<long>();
        /// <summary>
        /// Each tuple pairs an element id with the ids of its changed parameters.
        /// addParametersToList skips entries whose element no longer resolves or whose parameter
        /// list is empty.
        /// </summary>
        public List<Tuple<ElementId, List<ElementId>>> modifiedParameters { get; set; } = new List<Tuple<ElementId, List<ElementId>>>();

        /// <summary>
        /// Of the values checked here, GenerateField, CreateReinforcement and UpdateFinish choose
        /// which handlers are queued. Under UpdateFinish, sortElements does not create extended
        /// data for walls, floors or parts that have none.
        /// </summary>
        public ExecutingCommand stage { get; set; }

        // constructor
        public CreatorToDoList(Document doc)
        {
            // Every updater is created eagerly and bound to the same document. Their handler
            // methods are the delegates stored in the ItToDo update lists.
            this.doc = doc;
            updaterBase = new ItUpdate(doc, ProductType.None);
            updaterWallSolid = new ItUpdateWallSD(doc);
            updaterWallSandwich = new ItUpdateWallSW(doc);
            updaterWallDouble = new ItUpdateWallDB(doc);
            updaterSlab = new ItUpdateSlab(doc);
            updaterSlabHC = new ItUpdateSlabHC(doc);
            updaterSlabFieldHC = new ItUpdateSlabFieldHC(doc);
            updaterSlabPartHC = new ItUpdateSlabElementHC(doc);
            updaterSlabSolid = new ItUpdateSlabSD(doc);
            updaterSlabGirder = new ItUpdateSlabFlg(doc);
            updaterDoor = new ItUpdateDoor(doc);
            updaterWindow = new ItUpdateWindow(doc);
            updaterOpening = new ItUpdateOpening(doc);
            updaterAssembly = new ItUpdateAssembly(doc);
        }

        /// <summary>
        /// Start of the run, the methode builds the timeline for the TaskManager and start the command in the right order.
        /// </summary>
        public ItUpdate.Result run()
        {
            // Starts as NothingDone. Each handler's result is OR-ed into it, so the return value
            // combines the outcomes of all handlers that ran.
            ItUpdate.Result ret = ItUpdate.Result.NothingDone;
            try
            {
                // Marked before the document check. The finally block still runs on the early
                // returns below, so updaters are re-registered even when nothing was done.
                hasRun = true;

                // A null, invalid or read-only document ends the run without touching the model
                // and reports CommandParametersNotFullfilled.
                if (doc.isNull() || !doc.IsValidObject || doc.IsReadOnly)
                    return ItUpdate.Result.CommandParametersNotFullfilled;

                // get list of modified families
                var modifiedFamilies = new List<ElementId>();
                // If the filter comes back null, symbol ids stay in modifiedElements and are
                // sorted like any other element.
                ElementFilter filterSymbols = null;
                filterSymbols = RegisterUpdater.getSymbolFilter(doc);
                if (filterSymbols.isNotNull())
                {
                    if (modifiedElements.Any())
                    {
                        // The collector is limited to the modified ids. The Any check avoids
                        // building it from an empty id collection, which the Revit API rejects.
                        var collector = new FilteredElementCollector(doc, modifiedElements);
                        collector.WherePasses(filterSymbols);
                        modifiedFamilies.AddRange(collector.ToElementIds());
                        // Symbol ids are taken out here so sortElements does not treat them as
                        // doors or windows. They reach the queue through addSymbolsToList,
                        // attached to the info of their host.
                        modifiedElements.ExceptWith(modifiedFamilies);
                    }
                }
                // Assigned inside the transaction and read by the command loops after the using
                // block has committed.
                var lstToDo = default(List<ItToDoGroup>);
                // Sorting saves extended data on elements, project information and parts, so it
                // must run inside a transaction. Commit keeps that data; the early exit rolls it
                // back.
                using (ItTransaction trans = ItTransactionManager.Instance.start(doc, Localisation.Localise("transactionNameZALRERIOUpdate") + " Trs"))
                {
                    var dicOriginalElementsNew = new Dictionary<ProductType, List<Tuple<RevitElement<Element>, ItBase>>>();
                    var dicFieldsNew = new Dictionary<ProductType, List<Tuple<RevitElement<Element>, ItBase>>>();
                    var dicElementsNew = new Dictionary<ProductType, List<Tuple<RevitElement<Element>, ItBase>>>();
                    var doorsNew = new List<Tuple<RevitElement<Element>, ItBase>>();
                    var windowsNew = new List<Tuple<RevitElement<Element>, ItBase>>();
                    var openingsNew = new List<Tuple<RevitElement<Element>, ItBase>>();
                    // sortElements only collects dimensions when its list argument is not null, so
                    // new Dimension elements are dropped here and only modified ones get a text
                    // update.
                    List<Tuple<RevitElement<Element>, ItBase>> dimensionsNew = null; // dimensions dont need to be created if new. just want to update the text.
                    // Shared by both sortElements calls, so assembly instances from the new set
                    // and from the modified set end up in one list that the finish group works on.
                    var assemblies = new List<Element>();
                    sortElements(newElements, dicOriginalElementsNew, dicFieldsNew, dicElementsNew, doorsNew, windowsNew, openingsNew, dimensionsNew, assemblies);

                    var dicOriginalElementsChanged = new Dictionary<ProductType, List<Tuple<RevitElement<Element>, ItBase>>>();
                    var dicFieldsChanged = new Dictionary<ProductType, List<Tuple<RevitElement<Element>, ItBase>>>();
                    var dicElementsChanged = new Dictionary<ProductType, List<Tuple<RevitElement<Element>, ItBase>>>();
                    var doorsChanged = new List<Tuple<RevitElement<Element>, ItBase>>();
                    var windowsChanged = new List<Tuple<RevitElement<Element>, ItBase>>();
                    var openingsChanged = new List<Tuple<RevitElement<Element>, ItBase>>();
                    var dimensionsChanged = new List<Tuple<RevitElement<Element>, ItBase>>();
                    // The second pass uses the modified set after the symbol ids have been
                    // removed, so changed symbols are not counted as changed doors or windows.
                    sortElements(modifiedElements, dicOriginalElementsChanged, dicFieldsChanged, dicElementsChanged, doorsChanged, windowsChanged, openingsChanged, dimensionsChanged, assemblies);

                    // if no changed or new elements and no modified famlies and no modified elements nothing has to be done
                    if ((dicOriginalElementsNew.none()) && (dicFieldsNew.none()) && (dicElementsNew.none()) &&
                        (doorsNew.none()) && (windowsNew.none()) && (openingsNew.none()) &&
                        (dicOriginalElementsChanged.none()) && (dicFieldsChanged.none()) && (dicElementsChanged.none()) &&
                        (doorsChanged.none()) && (windowsChanged.none()) && (openingsChanged.none()) &&
                        (deletedElements.none()) && (modifiedParameters.none()) && (dimensionsChanged.none()) && (modifiedFamilies.none()) && (assemblies.none()))
                    {
                        // Rolling back discards any extended data that sortElements created during
                        // this run.
                        trans.rollback("Nothing to do");
                        return ItUpdate.Result.CommandParametersNotFullfilled;
                    }

                    var floors = new List<ItElemInfo>();
                    // Each builder replaces the list passed to it through its out parameter.
                    // Floors are built before walls, but both draw on the same modifiedParameters
                    // and modifiedSymbols.
                    updateListForSlab(dicOriginalElementsNew, dicFieldsNew, dicElementsNew, dicOriginalElementsChanged, dicFieldsChanged, dicElementsChanged, modifiedFamilies, out floors);

                    var walls = new List<ItElemInfo>();
                    updateListForWall(dicOriginalElementsNew, dicFieldsNew, dicElementsNew, dicOriginalElementsChanged, dicFieldsChanged, dicElementsChanged, modifiedFamilies, out walls);

                    var listDoors = new List<ItElemInfo>();
                    var listWindows = new List<ItElemInfo>();
                    var listOpenings = new List<ItElemInfo>();
                    // Doors, windows and openings get flat info lists without children. Elements
                    // that are both new and changed get both status flags.
                    updateListForOpenings(doorsNew, windowsNew, openingsNew, doorsChanged, windowsChanged, openingsChanged, out listDoors, out listWindows, out listOpenings);

                    // The queue is only built here. Handlers run after commit, each in its own
                    // context, outside this transaction.
                    lstToDo = createToDoList(floors, walls, listDoors, listWindows, listOpenings, modifiedFamilies, dimensionsChanged, assemblies);

                    // The updaters share these set instances. updaterSlabPartHC also gets
                    // modifiedElements, which by now no longer holds symbol ids.
                    updaterBase.deletedElements = deletedElements;
                    updaterSlab.deletedElements = deletedElements;
                    updaterSlabPartHC.deletedElements = deletedElements;
                    updaterSlabPartHC.modifiedMainObjects = modifiedElements;

                    // Removing the document triggers keeps the handlers' own changes from firing
                    // the updater again while the queue runs. The finally block registers them
                    // again.
                    if (ItRegisterUpdaterBase.instance.isNotNull() && IsPrecastAddInRunning())
                        UpdaterRegistry.RemoveDocumentTriggers(ItRegisterUpdaterBase.instance.getUpdaterId(), doc);
                    else
                        ItGlobals.IsUpdaterActive = false;

                    // Commit happens before any handler runs, so the saved extended data is in the
                    // model when handlers load it.
                    trans.commit();
                }

                #region run commands

                // This counting pass repeats the loop structure of the execution pass exactly, so
                // the progress maximum equals the number of NotifyProgress calls. Example: in the
                // Wall group (maximalIteration 4), one wall with handlers of priorities
                // 1,1,1,2,2,3 counts 6. A handler whose priority is above its group's
                // maximalIteration is neither counted nor run.
                var numberOfCommands = 0;
                for (var i = 0; i < lstToDo.Count; i++)
                {
                    var grp = lstToDo[i];
                    // The stage loop sits outside the to-do loop, so every priority-1 handler of
                    // every to-do in a group runs before any priority-2 handler. Example: walls A
                    // and B, each with createGaps at 1 and updateNewElement at 2, run as
                    // A.createGaps, B.createGaps, A.updateNewElement, B.updateNewElement.
                    for (var iStage = 1; iStage <= grp.maximalIteration; iStage++)
                    {
                        for (var j = 0; j < grp.Count; j++)
                        {
                            var toDo = grp[j];
                            for (var k = 0; k < toDo.updates.Count; k++)
                            {
                                if (toDo.updates[k].Item2 == iStage)
                                    numberOfCommands++;
                            }
                        }
                    }
                }
                // Sets the number of steps for the progress display that NotifyProgress advances
                // below.
                CommandProgressScope.SetMaximum(numberOfCommands);

                for (var i = 0; i < lstToDo.Count; i++)
                {
                    var grp = lstToDo[i];
                    for (var iStage = 1; iStage <= grp.maximalIteration; iStage++)
                    {
                        for (var j = 0; j < grp.Count; j++)
                        {
                            var toDo = grp[j];
                            for (var k = 0; k < toDo.updates.Count; k++)
                            {
                                var commandTuple = toDo.updates[k];
                                if (commandTuple.Item2 == iStage)
                                {
                                    // Progress is reported before the exclusion check, so skipped
                                    // handlers still advance the bar and the count set above is
                                    // reached.
                                    CommandProgressScope.NotifyProgress(true, toDo.name, 1);
                                    // To-dos without an element info (global commands such as the
                                    // rebar reset) always run. To-dos for excluded elements are
                                    // skipped.
                                    if (((toDo.elemInfo == null) || !toDo.elemInfo.hasStatus(ElementStatus.Excluded)))
                                    {
                                        try
                                        {
                                            // Handlers receive the whole ItToDo and read their
                                            // element info, container and annotator from it.
                                            ret |= commandTuple.Item1(toDo);
                                        }
                                        catch (SplitByOpeningNotSupportedException e)
                                        {
                                            // This exception only posts a Revit failure for the
                                            // element, and the loop goes on with the next handler.
                                            // Any other exception leaves the loops and is handled
                                            // by the outer catches.
                                            ItFailures.PostFailure(ItFailures.SplitByOpeningNotSupported, e.ElementId);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                #endregion run commands
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                // A user cancel is rethrown without the error dialog.
                throw;
            }
            catch (ModificationForbiddenException)
            {
                // if changes to the project are not allowed by Revit
                // show as warning instead of error
            }
            catch (Exception)
            {
                // The warning dialog is shown for any other failure and the exception is rethrown.
                // A ModificationForbiddenException is swallowed instead, and run returns the
                // results gathered so far.
                ModalDialog.Show(_lclWarningTitle, _lclErrorDuringUpdater, ModalDialogButtons.Ok, ModalDialogResult.Ok);
                throw;
            }
            finally
            {
                // Runs on every exit, including the early returns and rethrown exceptions, and
                // restores the triggers removed before the commands ran.
                if (ItRegisterUpdaterBase.instance.isNotNull() && IsPrecastAddInRunning())
                    ItRegisterUpdaterBase.instance.registerAll(doc);
                else
                    ItGlobals.IsUpdaterActive = false;
            }

            // Reached after a normal run or after a swallowed ModificationForbiddenException.
            return ret;
        }

        /// <summary>
        /// Check whether the precast add-in is active
        /// </summary>
        /// <returns>True if the precast add-in is the active add-in.</returns>
        private bool IsPrecastAddInRunning()
        {
            // Compares the GUID of the add-in Revit reports as active with the add-in id stored in
            // the registered updater's id.
            return doc.Application.ActiveAddInId.GetGUID() == ItRegisterUpdaterBase.instance.getUpdaterId().GetAddInId().GetGUID();
        }

        /// <summary>
        /// Decides the RecreateFamilies flag of an info. Invalid or excluded parts give false, and
        /// parts that are only new give true. Wall and slab fields give false. Any other part gives
        /// true when its stored descriptor differs from one built from its current state, or when
        /// it contains a deleted or a modified or new opening.
        /// </summary>
        private bool PartAssembliesShouldBeUpdated(RevitElement<Part> part)
        {
            // The null check comes first because IsInvalid and Element are read on the part.
            if ((part == null) || part.IsInvalid() || part.Element.Excluded)
                return false;

            // Example: a part id present in newElements but absent from modifiedElements returns
            // true without building any descriptor.
            if (!modifiedElements.Contains(part.Id) && newElements.Contains(part.Id))
                return true;

            // Parts carrying field data are not checked any further.
            var fieldWall = part.load<ItWallField>();
            var fieldSlab = part.load<ItSlabField>();
            if (fieldWall.isNotNull() || fieldSlab.isNotNull())
                return false;

            DescriptorComparer realPartDescriptor = null;
            DescriptorComparer loadedPartDescriptor = null;
            var deleteOpeningInPart = false;
            // The kind of the part's main element picks the descriptor type. Anything that is not
            // a Floor is handled as a wall part.
            if (part.getMainElement() is Floor)
            {
                realPartDescriptor = new FloorPartDescriptor(part);
                loadedPartDescriptor = part.load<FloorPartDescriptor>(FloorPartDescriptor.guid);
                // A part with no stored descriptor counts as changed.
                if (loadedPartDescriptor == null)
                    return true;

                // The check against deleted ids runs only when something was deleted.
                deleteOpeningInPart = deletedElements.any() && ((FloorPartDescriptor)loadedPartDescriptor).HasAtLeastOneDeletedOpening(deletedElements);
            }
            else
            {
                realPartDescriptor = new WallPartDescriptor(part);
                loadedPartDescriptor = part.load<WallPartDescriptor>(WallPartDescriptor.guid);
                if (loadedPartDescriptor == null)
                    return true;

                deleteOpeningInPart = deletedElements.any() && ((WallPartDescriptor)loadedPartDescriptor).HasAtLeastOneDeletedOpening(deletedElements);
            }

            // Resolved again for every part checked, from both the new and the modified sets.
            var modifiedOpenings = GetModifiedOpenings();
            var modifiedOpeningInPart = modifiedOpenings.any() && part.ContainsOneElement(modifiedOpenings);

            // Descriptor equality is defined by the descriptor classes. Any single one of the
            // three triggers is enough.
            if (!loadedPartDescriptor.Equals(realPartDescriptor) || modifiedOpeningInPart || deleteOpeningInPart)
                return true;

            return false;
        }

        /// <summary>
        /// Resolves every id in both sets, drops ids that no longer resolve, merges the two
        /// sequences and keeps the elements for which IsOpeningType is true.
        /// </summary>
        private List<Element> GetModifiedOpenings()
        {
            var newOpeningElements = newElements.Select(idElem => doc.GetElement(idElem)).Where(elem => elem.isNotNull());
            var modifiedOpeningElements = modifiedElements.Select(idElem => doc.GetElement(idElem)).Where(elem => elem.isNotNull());
            return modifiedOpeningElements.Union(newOpeningElements).Where(elem => elem.IsOpeningType()).ToList();
        }

        /// <summary>
        /// Called for the element that triggered an info, which may be a Part, a wall, a floor or
        /// an assembly. The result is false when the part wrapper reports invalid; otherwise
        /// PartAssembliesShouldBeUpdated decides.
        /// </summary>
        private bool FamiliesShouldBeRecreated(RevitElement<Element> element)
        {
            var newPart = (RevitElement<Part>)(element.Element as Part);
            if (newPart.IsInvalid())
                return false;

            return PartAssembliesShouldBeUpdated(newPart);
        }

        /// <summary>
        /// Updates info list for slab type elements
        /// </summary>
        /// <param name="newOriginalElements"></param>
        /// <param name="newFields"></param>
        /// <param name="newElems"></param>
        /// <param name="changedOriginalElements"></param>
        /// <param name="changedFields"></param>
        /// <param name="changedElements"></param>
        /// <param name="modifiedSymbols"></param>
        /// <param name="floors"></param>
        private void updateListForSlab(Dictionary<ProductType, List<Tuple<RevitElement<Element>, ItBase>>> newOriginalElements,
                                       Dictionary<ProductType, List<Tuple<RevitElement<Element>, ItBase>>> newFields,
                                       Dictionary<ProductType, List<Tuple<RevitElement<Element>, ItBase>>> newElems,
                                       Dictionary<ProductType, List<Tuple<RevitElement<Element>, ItBase>>> changedOriginalElements,
                                       Dictionary<ProductType, List<Tuple<RevitElement<Element>, ItBase>>> changedFields,
                                       Dictionary<ProductType, List<Tuple<RevitElement<Element>, ItBase>>> changedElements,
                                       List<ElementId> modifiedSymbols,
                                       out List<ItElemInfo> floors)
        {
            // Original elements are added before fields and parts, and new before changed.
            // addOriginalElememtsToList ignores an element already in the list and keeps its first
            // status, while addElemToList merges status flags into an existing info.
            floors = new List<ItElemInfo>();

            // Each slab kind (hollow core, solid, girder) is looked up separately. A kind with no
            // entry in the dictionary is simply skipped.
            if (newOriginalElements.TryGetValue(ProductType.SlabHC, out var newOriginalElementsHC))
                addOriginalElememtsToList(floors, newOriginalElementsHC, ProductType.SlabHC, ElementStatus.New);

            if (newOriginalElements.TryGetValue(ProductType.SlabSD, out var newOriginalElementsSD))
                addOriginalElememtsToList(floors, newOriginalElementsSD, ProductType.SlabSD, ElementStatus.New);

            if (newOriginalElements.TryGetValue(ProductType.SlabFlg, out var newOriginalElementsFlg))
                addOriginalElememtsToList(floors, newOriginalElementsFlg, ProductType.SlabFlg, ElementStatus.New);

            if (newFields.TryGetValue(ProductType.SlabHC, out var newFieldsHC))
                addElemToList(floors, newFieldsHC, ProductType.SlabHC, ElementStatus.New);

            if (newFields.TryGetValue(ProductType.SlabSD, out var newFieldsSD))
                addElemToList(floors, newFieldsSD, ProductType.SlabSD, ElementStatus.New);

            if (newFields.TryGetValue(ProductType.SlabFlg, out var newFieldsFlg))
                addElemToList(floors, newFieldsFlg, ProductType.SlabFlg, ElementStatus.New);

            if (newElems.TryGetValue(ProductType.SlabHC, out var newElementsHC))
                addElemToList(floors, newElementsHC, ProductType.SlabHC, ElementStatus.New);

            if (newElems.TryGetValue(ProductType.SlabSD, out var newElementsSD))
                addElemToList(floors, newElementsSD, ProductType.SlabSD, ElementStatus.New);

            if (newElems.TryGetValue(ProductType.SlabFlg, out var newElementsFlg))
                addElemToList(floors, newElementsFlg, ProductType.SlabFlg, ElementStatus.New);

            if (changedOriginalElements.TryGetValue(ProductType.SlabHC, out var changedOriginalElementsHC))
                addOriginalElememtsToList(floors, changedOriginalElementsHC, ProductType.SlabHC, ElementStatus.Changed);

            if (changedOriginalElements.TryGetValue(ProductType.SlabSD, out var changedOriginalElementsSD))
                addOriginalElememtsToList(floors, changedOriginalElementsSD, ProductType.SlabSD, ElementStatus.Changed);

            if (changedOriginalElements.TryGetValue(ProductType.SlabFlg, out var changedOriginalElementsFlg))
                addOriginalElememtsToList(floors, changedOriginalElementsFlg, ProductType.SlabFlg, ElementStatus.Changed);

            if (changedFields.TryGetValue(ProductType.SlabHC, out var changedFieldsHC))
                addElemToList(floors, changedFieldsHC, ProductType.SlabHC, ElementStatus.Changed);

            if (changedFields.TryGetValue(ProductType.SlabSD, out var changedFieldsSD))
                addElemToList(floors, changedFieldsSD, ProductType.SlabSD, ElementStatus.Changed);

            if (changedFields.TryGetValue(ProductType.SlabFlg, out var changedFieldsFlg))
                addElemToList(floors, changedFieldsFlg, ProductType.SlabFlg, ElementStatus.Changed);

            if (changedElements.TryGetValue(ProductType.SlabHC, out var changedElementsHC))
                addElemToList(floors, changedElementsHC, ProductType.SlabHC, ElementStatus.Changed);

            if (changedElements.TryGetValue(ProductType.SlabSD, out var changedElementsSD))
                addElemToList(floors, changedElementsSD, ProductType.SlabSD, ElementStatus.Changed);

            if (changedElements.TryGetValue(ProductType.SlabFlg, out var changedElementsFlg))
                addElemToList(floors, changedElementsFlg, ProductType.SlabFlg, ElementStatus.Changed);

            // Parameter and symbol changes are attached last, so they reuse infos already built
            // above. They are called once for each slab kind, and each call keeps only hosts or
            // parents that are floors for that kind.
            addParametersToList(floors, ProductType.SlabHC, modifiedParameters);
            addSymbolsToList(floors, ProductType.SlabHC, modifiedSymbols);

            addParametersToList(floors, ProductType.SlabSD, modifiedParameters);
            addSymbolsToList(floors, ProductType.SlabSD, modifiedSymbols);

            addParametersToList(floors, ProductType.SlabFlg, modifiedParameters);
            addSymbolsToList(floors, ProductType.SlabFlg, modifiedSymbols);
        }

        /// <summary>
        /// Updates info list for wall type elements 
        /// </summary>
        /// <param name="newOriginalElements"></param>
        /// <param name="newFields"></param>
        /// <param name="newElems"></param>
        /// <param name="changedOriginalElements"></param>
        /// <param name="changedFields"></param>
        /// <param name="changedElements"></param>
        /// <param name="modifiedSymbols"></param>
        /// <param name="walls"></param>
        private void updateListForWall(Dictionary<ProductType, List<Tuple<RevitElement<Element>, ItBase>>> newOriginalElements,
                                       Dictionary<ProductType, List<Tuple<RevitElement<Element>, ItBase>>> newFields,
                                       Dictionary<ProductType, List<Tuple<RevitElement<Element>, ItBase>>> newElems,
                                       Dictionary<ProductType, List<Tuple<RevitElement<Element>, ItBase>>> changedOriginalElements,
                                       Dictionary<ProductType, List<Tuple<RevitElement<Element>, ItBase>>> changedFields,
                                       Dictionary<ProductType, List<Tuple<RevitElement<Element>, ItBase>>> changedElements,
                                       List<ElementId> modifiedSymbols,
                                       out List<ItElemInfo> walls)
        {
            // Same order as for slabs: originals, then fields, then parts, new before changed,
            // then parameters and symbols. The three wall kinds are solid, sandwich and double
            // walls.
            walls = new List<ItElemInfo>();

            if (newOriginalElements.TryGetValue(ProductType.SolidWall, out var newOriginalElementsSD))
                addOriginalElememtsToList(walls, newOriginalElementsSD, ProductType.SolidWall, ElementStatus.New);

            if (newOriginalElements.TryGetValue(ProductType.SandwichWall, out var newOriginalElementsSW))
                addOriginalElememtsToList(walls, newOriginalElementsSW, ProductType.SandwichWall, ElementStatus.New);

            if (newOriginalElements.TryGetValue(ProductType.DoubleWall, out var newOriginalElementsDB))
                addOriginalElememtsToList(walls, newOriginalElementsDB, ProductType.DoubleWall, ElementStatus.New);

            if (newFields.TryGetValue(ProductType.SolidWall, out var newFieldsSD))
                addElemToList(walls, newFieldsSD, ProductType.SolidWall, ElementStatus.New);

            if (newFields.TryGetValue(ProductType.SandwichWall, out var newFieldsSW))
                addElemToList(walls, newFieldsSW, ProductType.SandwichWall, ElementStatus.New);

            if (newFields.TryGetValue(ProductType.DoubleWall, out var newFieldsDB))
                addElemToList(walls, newFieldsDB, ProductType.DoubleWall, ElementStatus.New);

            if (newElems.TryGetValue(ProductType.SolidWall, out var newElementsSD))
                addElemToList(walls, newElementsSD, ProductType.SolidWall, ElementStatus.New);

            if (newElems.TryGetValue(ProductType.SandwichWall, out var newElementsSW))
                addElemToList(walls, newElementsSW, ProductType.SandwichWall, ElementStatus.New);

            if (newElems.TryGetValue(ProductType.DoubleWall, out var newElementsDB))
                addElemToList(walls, newElementsDB, ProductType.DoubleWall, ElementStatus.New);

            if (changedOriginalElements.TryGetValue(ProductType.SolidWall, out var changedOriginalElementsSD))
                addOriginalElememtsToList(walls, changedOriginalElementsSD, ProductType.SolidWall, ElementStatus.Changed);

            if (changedOriginalElements.TryGetValue(ProductType.SandwichWall, out var changedOriginalElementsSW))
                addOriginalElememtsToList(walls, changedOriginalElementsSW, ProductType.SandwichWall, ElementStatus.Changed);

            if (changedOriginalElements.TryGetValue(ProductType.DoubleWall, out var changedOriginalElementsDB))
                addOriginalElememtsToList(walls, changedOriginalElementsDB, ProductType.DoubleWall, ElementStatus.Changed);

            if (changedFields.TryGetValue(ProductType.SolidWall, out var changedFieldsSD))
                addElemToList(walls, changedFieldsSD, ProductType.SolidWall, ElementStatus.Changed);

            if (changedFields.TryGetValue(ProductType.SandwichWall, out var changedFieldsSW))
                addElemToList(walls, changedFieldsSW, ProductType.SandwichWall, ElementStatus.Changed);

            if (changedFields.TryGetValue(ProductType.DoubleWall, out var changedFieldsDB))
                addElemToList(walls, changedFieldsDB, ProductType.DoubleWall, ElementStatus.Changed);

            if (changedElements.TryGetValue(ProductType.SolidWall, out var changedElementsSD))
                addElemToList(walls, changedElementsSD, ProductType.SolidWall, ElementStatus.Changed);

            if (changedElements.TryGetValue(ProductType.SandwichWall, out var changedElementsSW))
                addElemToList(walls, changedElementsSW, ProductType.SandwichWall, ElementStatus.Changed);

            if (changedElements.TryGetValue(ProductType.DoubleWall, out var changedElementsDB))
                addElemToList(walls, changedElementsDB, ProductType.DoubleWall, ElementStatus.Changed);

            // Parameter and symbol changes are passed with each wall product type. The helpers use
            // isWall() on that type to accept only wall hosts or wall parents.
            addParametersToList(walls, ProductType.SolidWall, modifiedParameters);
            addSymbolsToList(walls, ProductType.SolidWall, modifiedSymbols);

            addParametersToList(walls, ProductType.SandwichWall, modifiedParameters);
            addSymbolsToList(walls, ProductType.SandwichWall, modifiedSymbols);

            addParametersToList(walls, ProductType.DoubleWall, modifiedParameters);
            addSymbolsToList(walls, ProductType.DoubleWall, modifiedSymbols);
        }

        /// <summary>
        /// Updates info list for opening type elements 
        /// </summary>
        /// <param name="newDoors"></param>
        /// <param name="newWindows"></param>
        /// <param name="newOpenings"></param>
        /// <param name="changedDoors"></param>
        /// <param name="changedWindows"></param>
        /// <param name="changedOpenings"></param>
        /// <param name="doors"></param>
        /// <param name="windows"></param>
        /// <param name="openings"></param>
        private void updateListForOpenings(List<Tuple<RevitElement<Element>, ItBase>> newDoors,
                                           List<Tuple<RevitElement<Element>, ItBase>> newWindows,
                                           List<Tuple<RevitElement<Element>, ItBase>> newOpenings,
                                           List<Tuple<RevitElement<Element>, ItBase>> changedDoors,
                                           List<Tuple<RevitElement<Element>, ItBase>> changedWindows,
                                           List<Tuple<RevitElement<Element>, ItBase>> changedOpenings,
                                           out List<ItElemInfo> doors,
                                           out List<ItElemInfo> windows,
                                           out List<ItElemInfo> openings)
        {
            // New entries are added first, and a changed element already in the list gets the
            // Changed flag added. Example: a door in both sets ends up with New and Changed.
            doors = new List<ItElemInfo>();
            addOpeningsToList(doors, newDoors, ElementStatus.New);
            addOpeningsToList(doors, changedDoors, ElementStatus.Changed);

            windows = new List<ItElemInfo>();
            addOpeningsToList(windows, newWindows, ElementStatus.New);
            addOpeningsToList(windows, changedWindows, ElementStatus.Changed);

            openings = new List<ItElemInfo>();
            addOpeningsToList(openings, newOpenings, ElementStatus.New);
            addOpeningsToList(openings, changedOpenings, ElementStatus.Changed);
        }

        /// <summary>
        /// Iterate through elements set and sort them into element-, (door-, window-, opening-, dimension-, and assembly-) array.
        /// </summary>
        /// <param name="elementsToSort"></param>
        /// <param name="originalElements"></param>
        /// <param name="fields"></param>
        /// <param name="elements"></param>
        /// <param name="doors"></param>
        /// <param name="windows"></param>
        /// <param name="openings"></param>
        /// <param name="dimensions"></param>
        /// <param name="assemblies"></param>
        public void sortElements(
            ISet<ElementId> elementsToSort,
            Dictionary<ProductType, List<Tuple<RevitElement<Element>, ItBase>>> originalElements,
            Dictionary<ProductType, List<Tuple<RevitElement<Element>, ItBase>>> fields,
            Dictionary<ProductType, List<Tuple<RevitElement<Element>, ItBase>>> elements,
            List<Tuple<RevitElement<Element>, ItBase>> doors,
            List<Tuple<RevitElement<Element>, ItBase>> windows,
            List<Tuple<RevitElement<Element>, ItBase>> openings,
            List<Tuple<RevitElement<Element>, ItBase>> dimensions,
            List<Element> assemblies = null)
        {
            // Ids that no longer resolve are skipped. Each remaining element goes into at most one
            // output: floors and walls go to the originals, parts to fields or elements, then
            // openings, doors, windows, dimensions or assemblies.
            foreach (var idElem in elementsToSort)
            {
                var elem = doc.GetElement(idElem);
                if (elem.isNull())
                    continue;

                // Floors and walls with stored data are grouped by that data's product type. Under
                // UpdateFinish, elements without data reach addElement with null and are dropped.
                if (elem is Floor || elem is Wall)
                {
                    var baseData = elem.load<ItBase>();
                    // Only non-structural walls get new data here. A floor without data, or a
                    // structural wall without data, is not collected outside UpdateFinish.
                    if (baseData.isNull() && stage != ExecutingCommand.UpdateFinish) // create extended data only while inializing or save geometry
                    {
                        if (!(elem is Floor) && elem is Wall wall && !wall.isStructural())
                        { // structural walls does not have to become a prec. wall
                            baseData = createExtendedDataWall(elem);
                            elem.save(baseData);
                            // The data is saved on the element before it is grouped, so later
                            // lookups through load find it.
                            addElement(ref originalElements, elem, baseData);
                        }
                    }
                    else
                    {
                        addElement(ref originalElements, elem, baseData);
                    }
                }
                else if (elem is Part)
                {
                    // The part is wrapped so its main element and extended data can be read.
                    var part = (RevitElement<Part>)(elem as Part);

                    var main = part.getMainElement();
                    var baseData = elem.load<ItBase>(ItBase.guid);

                    // Returns the part's own sub-parts, with nested parts included. A part without
                    // any is a leaf in the part tree.
                    var assoc = PartUtils.GetAssociatedParts(elem.Document, elem.Id, true, true);
                    // A modified wall field that has no sub-parts left is classified again below,
                    // even though it already has data. So a field whose children are gone can
                    // become a wall element.
                    var modifiedPartWithoutAssoc = baseData is ItWallField && modifiedElements.Contains(idElem) && assoc.none();

                    // Under UpdateFinish, parts without data are only classified through the
                    // modified-field case.
                    if ((baseData.isNull() && stage != ExecutingCommand.UpdateFinish) || modifiedPartWithoutAssoc)// create extended data only while inializing or save geometry
                    {
                        if (main is Floor floor)
                        {
                            // The part's type is decided by isSlabPart. When it cannot decide, the
                            // part is not collected.
                            var loadbareFloor = floor.load<ItBase>();

                            if (isSlabPart(part, floor, out var bIsSlabPart))
                            {
                                if (bIsSlabPart)
                                {
                                    // createExtendedDataPart gives element data and
                                    // createExtendedDataFeld gives field data. The result is saved
                                    // on the part before it is grouped.
                                    baseData = floor.createExtendedDataPart();
                                    elem.save(baseData);
                                    addElement(ref elements, elem, baseData);
                                }
                                else
                                {
                                    baseData = floor.createExtendedDataFeld();
                                    elem.save(baseData);
                                    addElement(ref fields, elem, baseData);
                                }
                            }
                        }
                        else if (main is Wall wall)
                        {
                            var loadableWall = wall.load<ItBase>();

                            // The main wall needs its own data before its parts can be classified.
                            // If none can be built, the part is skipped.
                            if (loadableWall.isNull())
                            {
                                loadableWall = createExtendedDataWall(wall);

                                if (loadableWall.isNull())
                                    continue;

                                wall.save(loadableWall);
                            }

                            // isWallPart decides between element and field. When it cannot decide,
                            // the part is not collected.
                            if (isWallPart(part, wall, out var bIsWallPart))
                            {
                                if (bIsWallPart)
                                {
                                    baseData = wall.createExtendedDataPart();
                                    // Creation can return null; in that case nothing is saved and
                                    // the part is not collected.
                                    if (baseData != null)
                                    {
                                        elem.save(baseData);
                                        addElement(ref elements, elem, baseData);
                                    }
                                }
                                else
                                {
                                    baseData = wall.createExtendedDataFeld();
                                    if (baseData != null)
                                    {
                                        elem.save(baseData);
                                        addElement(ref fields, elem, baseData);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Parts that already have data are grouped when the data kind matches the
                        // main element. Example: a wall part carrying slab data matches neither
                        // test and is dropped.
                        if ((main is Floor && baseData is ItSlabElement) || (main is Wall && baseData is ItWallElement))
                        {
                            addElement(ref elements, elem, baseData);
                        }
                        else if ((main is Floor && baseData is ItSlabField) || (main is Wall && baseData is ItWallField))
                        {
                            addElement(ref fields, elem, baseData);
                        }
                    }
                }
                else if (elem is Opening opening)
                {
                    // Missing opening data is created in memory and filled through
                    // addExtensionData. This branch does not save it on the element.
                    var openingData = opening.load<ItOpeningBase>();
                    if (openingData.isNull())
                    {
                        openingData = new ItOpening();
                        openingData.addExtensionData(opening);
                    }
                    var tuple = new Tuple<RevitElement<Element>, ItBase>(opening, openingData);
                    openings.Add(tuple);
                }
                else if (elem is FamilyInstance)
                {
                    // Doors and windows are recognised by comparing category names with the
                    // built-in door and window categories. Other family instances are ignored.
                    var categoryDoors = doc.Settings.Categories.get_Item(BuiltInCategory.OST_Doors);
                    var categoryWindows = doc.Settings.Categories.get_Item(BuiltInCategory.OST_Windows);
                    if (elem.Category.Name == categoryDoors.Name)
                    {
                        var door = (elem as FamilyInstance);
                        // Doors and windows load ItOpeningBase data the same way as openings, and
                        // get ItDoor or ItWindow data when none is stored.
                        var doorData = door.load<ItOpeningBase>();
                        if (doorData.isNull())
                        {
                            doorData = new ItDoor();
                            doorData.addExtensionData(door);
                        }
                        var tuple = new Tuple<RevitElement<Element>, ItBase>(door, doorData);
                        doors.Add(tuple);
                    }
                    else if (elem.Category.Name == categoryWindows.Name)
                    {
                        var window = (elem as FamilyInstance);
                        var windowData = window.load<ItOpeningBase>();
                        if (windowData.isNull())
                        {
                            windowData = new ItWindow();
                            windowData.addExtensionData(window);
                        }
                        var tuple = new Tuple<RevitElement<Element>, ItBase>(window, windowData);
                        windows.Add(tuple);
                    }
                }
                else if ((dimensions != null) && elem is Dimension)
                {
                    var dim = (elem as Dimension);
                    var dimData = dim.load<ItDimension>();
                    if (dimensions != null)
                    {
                        var tuple = new Tuple<RevitElement<Element>, ItBase>(dim, dimData);
                        dimensions.Add(tuple);
                    }
                }
                else if ((assemblies != null) && elem is AssemblyInstance)
                {
                    // Assembly instances are collected only when the caller passed a list. The
                    // default null makes them fall through without effect.
                    assemblies.Add(elem);
                }
            }
        }

        #region findElements

        /// <summary>
        /// Adds the element to the dictionary of new or changed elements
        /// </summary>
        /// <param name="elements"></param>
        /// <param name="elem"></param>
        private bool addElement(ref Dictionary<ProductType, List<Tuple<RevitElement<Element>, ItBase>>> elements, Element elem, ItBase baseData)
        {
            // Returns false and adds nothing for a missing element or missing data. Otherwise the
            // tuple goes into the list for the data's product type, and that list is created the
            // first time the type is seen.
            if (elem.isNull() || baseData.isNull())
                return false;

            var tuple = new Tuple<RevitElement<Element>, ItBase>(elem, baseData);

            if (elements.TryGetValue(baseData.productType, out var orgElements))
            {
                orgElements.Add(tuple);
            }
            else
            {
                orgElements = new List<Tuple<RevitElement<Element>, ItBase>>();
                orgElements.Add(tuple);
                elements.Add(baseData.productType, orgElements);
            }

            return true;
        }

        /// <summary>
        /// Setup extended data of the floor as original if there is no extended data
        /// </summary>
        /// <param name="elem"></param>
        /// <returns>The extended Data</returns>
        public static ItBase createExtendedDataFloor(Element elem)
        {
            // Existing data is returned unchanged. Otherwise new hollow core slab data is saved
            // under ItBase.guid and returned, so a floor without data defaults to a hollow core
            // slab.
            var ext = elem.load<ItBase>(ItBase.guid);
            if (ext.isNull())
            {
                ext = new ItSlabHC();
                elem.save(ext, ItBase.guid);
            }
            return ext;
        }

        /// <summary>
        /// Setup extended data of the wall as original if there is no extended data
        /// </summary>
        /// <param name="elem"></param>
        /// <returns>The extended Data</returns>
        public static ItBase createExtendedDataWall(Element elem)
        {
            // Existing data is returned unchanged. Otherwise the wall's createExtendedData builds
            // it, and this method does not save it; the callers in sortElements save the result.
            var ext = elem.load<ItBase>(ItBase.guid);
            if (ext.isNull())
            {
                var wall = elem as Wall;

                if (wall.isNotNull())
                {
                    var thicknessRvt = wall.Width;
                }
                ext = wall.createExtendedData();
            }

            return ext;
        }

        /// <summary>
        /// Determine whether the Partelement is a slab element or a slab field
        /// </summary>
        /// <param name="part">The partelement to check</param>
        /// <param name="floor">The parent floor of the partelement</param>
        /// <param name="bIsSlabPart">Output: Element has to be a slab element (true) or a slab field (false)</param>
        /// <returns>The partelement could be determined as a slab element or a slab field</returns>
        public bool isSlabPart(RevitElement<Part> part,
                               Floor floor,
                               out bool bIsSlabPart)
        {
            // The return value says whether the part could be classified; bIsSlabPart says element
            // (true) or field (false). Callers ignore the part when the return value is false.
            bIsSlabPart = false;
            // A floor with no load-bearing layer height is not handled as a precast slab.
            if (floor.heightLoadBearingLayer().Eq(0))
                return false;

            // Parts are only classified under floors that carry slab data.
            var loadedSlab = floor.load<ItSlab>(ItBase.guid);
            if (loadedSlab.isNull())
                return false;

            var fieldSlab = part.load<ItSlabElement>(ItBase.guid);
            // Local extents of the part are computed from the loaded element data. Without extents
            // no width can be measured.
            var extents = part.getLocalExtents(fieldSlab, false);

            if (extents.isNull())
                return false;

            if (fieldSlab.isNull())// slab elements and fields are created by the slab creator and stored in extended data.
            {
                if (loadedSlab is ItSlabSD) // solid slab: due to the extended data created by pm, modified parts could be stored by the slab creator as solid slab field. Therefore it has to be taken into consideration the the part is within the min max range of element widths in first place. Check type max width to determine: slab element vs slab field
                {
                    // Solid slab widths come from project data. When the project information has
                    // none, it is created and saved there; when it has some, the loaded copy gets
                    // the document attached.
                    var projInfo = doc.ProjectInformation;
                    var projDataBase = projInfo.load<ItProjectData>(ItProjectData.guid);
                    if (projDataBase.isNull())
                    {
                        projDataBase = ItProjectData.Instance(doc);
                        doc.ProjectInformation.save(projDataBase, ItProjectData.guid);
                    }
                    else
                    {
                        projDataBase.doc = doc;
                    }
                    var projDataSD = projDataBase.getProjData(ProductType.SlabSD) as ItProjDataSlabSD;
                    if (projDataSD.isNull())
                        return false;

                    // Width is measured along the part's local x. Example: with maxElementWidth
                    // 2.4, a part from 0 to 2.0 has width 2.0 and is an element; a part with width
                    // 3.0 or 0 is a field.
                    var actMaxWidth = extents.maxPoint.x - extents.minPoint.x;
                    bIsSlabPart = actMaxWidth.Gt(0) && actMaxWidth.Le(projDataSD.maxElementWidth);

                    // A solid slab part that has sub-parts of its own is a field, even when its
                    // width would fit an element.
                    if (bIsSlabPart && PartUtils.GetAssociatedParts(doc, part.Element.Id, false, true).any())
                        bIsSlabPart = false;
                }
                if (loadedSlab is ItSlabHC hcSlab && hcSlab.isValid) // hollow core slab: due to the extended data created by pm, modified parts could be stored by the slab creator as hc slab field. Therefore it has to be taken into consideration the the part is within the min max range of element widths in first place. Check type max width to determine: slab element vs slab field
                {
                    if (ItHCType.Instance.isNull())
                        return false;

                    // Example: with a type width of 1.2 the limit is 1.32, so a part 1.30 wide is
                    // an element and one 1.35 wide is a field.
                    var actMaxWidth = extents.maxPoint.x - extents.minPoint.x;

                    var maxWidthType = ItHCType.Instance.width;
                    bIsSlabPart = actMaxWidth.Gt(0) && actMaxWidth.Le(maxWidthType * 1.1); // 10% variance allowed
                }

                // For floor data that is neither solid slab data nor valid hollow core data, the
                // part counts as classified and stays a field.
                return true;
            }
            else if (floor.load<ItSlabSD>(ItBase.guid).isNull()) // Without solid slab data on the floor the part cannot be determined.
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// The return value says whether the part could be classified; bIsWallPart says element
        /// (true) or field (false). A part that has sub-parts is a field.
        /// </summary>
        public bool isWallPart(RevitElement<Part> part,
                               Wall wall,
                               out bool bIsWallPart)
        {
            bIsWallPart = false;
            if (PartUtils.GetAssociatedParts(doc, part.Id, true, false).Count > 0)
                return true;

            // Project data is loaded or created in the same way as in isSlabPart, and created data
            // is saved on the project information.
            var projectInfo = doc.ProjectInformation;
            var projDataBase = projectInfo.load<ItProjectData>(ItProjectData.guid);
            if (projDataBase.isNull())
            {
                projDataBase = ItProjectData.Instance(doc);
                doc.ProjectInformation.save(projDataBase, ItProjectData.guid);
            }
            else
            {
                projDataBase.doc = doc;
            }

            // The solid wall project data supplies the maximum length for every wall type. Without
            // it, no wall part can be classified.
            var projDataSD = projDataBase.getProjData(ProductType.SolidWall) as ItProjDataWallSD;
            if (projDataSD.isNotNull())
            {
                var maxWidthType = ((ItProjDataWall)projDataSD).maxWallLength;
                var extents = part.getLocalExtents();

                if (extents.isNull())
                    return false;

                var partMaxLength = extents.maxPoint.x - extents.minPoint.x;
                // Allows 0.1 percent over the limit. Example: with maxWallLength 10 a part 10.005
                // long is an element, one 10.02 long is a field, and one of length 0 is a field.
                if (partMaxLength.Gt(0) && partMaxLength.Le(maxWidthType * 1.001))
                    bIsWallPart = true;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Adds original elements to the info list
        /// </summary>
        /// <param name="listElems"></param>
        /// <param name="elementsToAdd"></param>
        /// <param name="productType"></param>
        /// <param name="status"></param>
        private void addOriginalElememtsToList(List<ItElemInfo> listElems, List<Tuple<RevitElement<Element>, ItBase>> elementsToAdd, ProductType productType, ElementStatus status)
        {
            // Each element becomes a top-level info unless one is already listed. An existing info
            // keeps its first data and status.
            for (var i = 0; i < elementsToAdd.Count; i++)
            {
                var elemInfo = ItElemInfoList.find(listElems, elementsToAdd[i].Item1);
                if (elemInfo == null)
                {
                    elemInfo = new ItElemInfo();
                    elemInfo.elem = elementsToAdd[i].Item1;
                    elemInfo.data = elementsToAdd[i].Item2;
                    elemInfo.status = status;
                    elemInfo.productType = productType;
                    listElems.Add(elemInfo);
                }
            }
        }

        /// <summary>
        /// Adds elements to the info list is they are not already in it
        /// </summary>
        /// <param name="listElems"></param>
        /// <param name="elementsToAdd"></param>
        /// <param name="productType"></param>
        /// <param name="status"></param>
        private void addElemToList(List<ItElemInfo> listElems, List<Tuple<RevitElement<Element>, ItBase>> elementsToAdd, ProductType productType, ElementStatus status)
        {
            // Parts are not added flat. The parent wall or floor is added together with its whole
            // part tree, and the status is then OR-ed onto the part's info if find locates it.
            // Other elements become top-level infos, and listed ones get the status merged in.
            for (var i = 0; i < elementsToAdd.Count; i++)
            {
                var elemInfo = ItElemInfoList.find(listElems, elementsToAdd[i].Item1);
                if (elemInfo == null)
                {
                    var part = (RevitElement<Part>)(elementsToAdd[i].Item1.Element as Part);
                    if (part != (RevitElement<Part>)null)
                    {
                        var parentElem = part.getMainElement();
                        // The part itself is passed as the triggering element, so the parent's
                        // RecreateFamilies flag reflects this part when the parent info is first
                        // created.
                        addChildrenToList(listElems, parentElem, productType, part.To<Element>(), status);
                        elemInfo = ItElemInfoList.find(listElems, part.To<Element>());
                        if (elemInfo != null)
                            elemInfo.status |= status;
                    }
                    else
                    {
                        elemInfo = new ItElemInfo();
                        elemInfo.elem = elementsToAdd[i].Item1;
                        elemInfo.data = elementsToAdd[i].Item2;
                        elemInfo.status = status;
                        elemInfo.productType = productType;
                        listElems.Add(elemInfo);
                    }
                }
                else
                {
                    elemInfo.status |= status;
                }
            }
        }

        /// <summary>
        /// Add openings to info list if they are not already in it
        /// </summary>
        /// <param name="listOpenings"></param>
        /// <param name="openingsToAdd"></param>
        /// <param name="status"></param>
        private void addOpeningsToList(List<ItElemInfo> listOpenings, List<Tuple<RevitElement<Element>, ItBase>> openingsToAdd, ElementStatus status)
        {
            // Opening infos have no children and use ProductType.NONE. A repeat gets its status
            // flags merged.
            for (var i = 0; i < openingsToAdd.Count; i++)
            {
                var elemInfo = ItElemInfoList.find(listOpenings, openingsToAdd[i].Item1);
                if (elemInfo == null)
                {
                    elemInfo = new ItElemInfo();
                    elemInfo.elem = openingsToAdd[i].Item1;
                    elemInfo.data = openingsToAdd[i].Item2;
                    elemInfo.status = status;
                    elemInfo.productType = ProductType.NONE;
                    listOpenings.Add(elemInfo);
                }
                else
                {
                    elemInfo.status |= status;
                }
            }
        }

        /// <summary>
        /// Add children to the list
        /// </summary>
        /// <param name="list"></param>
        /// <param name="parentElem"></param>
        /// <param name="prodType"></param>
        /// <param name="element"></param>
        /// <param name="elementStatus"></param>
        /// <returns>One of the parts is not invalid (volume <= 0)</returns>
        private bool addChildrenToList(List<ItElemInfo> listElemInfo,
                                       RevitElement<Element> parentElem,
                                       ProductType prodType,
                                       RevitElement<Element> element,
                                       ElementStatus elementStatus = 0)
        {
            // The product type passed in is kept only when the parent has no stored data. Example:
            // a call with SolidWall for a wall whose data says SandwichWall builds the tree as
            // SandwichWall.
            var productType = prodType;
            var parentData = parentElem.load<ItBase>();
            if (parentData.isNull())
            {
                // When the parent has no data and none can be created, nothing is added and false
                // is returned.
                parentData = createExtendedData(parentElem);
                if (parentData.isNull())
                    return false;
            }
            else
            {
                productType = parentData.productType;
            }

            var parentElemInfo = ItElemInfoList.find(listElemInfo, parentElem);
            // A new parent info starts with no status. Status flags are set by the callers on the
            // triggering element's info.
            if (parentElemInfo == null)
            {
                parentElemInfo = new ItElemInfo();
                parentElemInfo.elem = parentElem;
                parentElemInfo.data = parentData;
                parentElemInfo.status = 0;
                parentElemInfo.productType = productType;
                parentElemInfo.RecreateFamilies = FamiliesShouldBeRecreated(element);
                listElemInfo.Add(parentElemInfo);
            }

            // The tree is walked again even when the parent info already existed, so children
            // missing from earlier calls are added.
            return addChildrenToList(parentElem, ref parentElemInfo, productType, elementStatus);
        }

        /// <summary>
        /// Add children to info list
        /// </summary>
        /// <param name="parentElem"></param>
        /// <param name="parentElemInfo"></param>
        /// <param name="prodType"></param>
        /// <param name="elementStatus"></param>
        /// <returns></returns>
        private bool addChildrenToList(Element parentElem,
                                       ref ItElemInfo parentElemInfo,
                                       ProductType prodType,
                                       ElementStatus elementStatus)
        {
            // Mirrors the part tree below parentElem. It looks at the direct sub-parts and
            // recurses into each of them, so nested parts become nested infos.
            if (parentElem == null || parentElemInfo == null)
                return false;

            foreach (var child in PartUtils.GetAssociatedParts(doc, parentElem.Id, true, false))
            {
                var partElem = (RevitElement<Part>)(doc.GetElement(child) as Part);
                // Null parts, parts with zero or negative volume, and excluded parts are skipped,
                // and so is everything below them.
                if (partElem.isNull() || partElem.volume().Le(0) || partElem.Element.Excluded)
                    continue;

                var baseData = partElem.load<ItBase>();
                if (baseData.isNull())
                {
                    // When a sub-part has no data and none can be built, the walk stops and false
                    // is returned, and the remaining siblings are not visited.
                    baseData = createExtendedData(partElem);
                    if (baseData.isNull())
                        return false;
                }

                // Infos are looked up among the parent's children only, so the same part under
                // another parent is not matched.
                var childInfo = ItElemInfoList.find(parentElemInfo.children, doc.GetElement(child));
                if (childInfo == null)
                {
                    childInfo = new ItElemInfo();
                    childInfo.elem = partElem.To<Element>();
                    childInfo.data = baseData;

                    if (partElem.isNotNull())
                    {
                        if ((baseData is ItSlabElement) || (baseData is ItWallElement))
                        {
                            // Under UpdateFinish, a changed walk leaves frozen element parts out
                            // completely: no info is created and their sub-parts are not visited.
                            if (((elementStatus == ElementStatus.Changed) && (stage == ExecutingCommand.UpdateFinish)) && partElem.Element.isFrozenForUpdate())
                            {
                                continue;
                            }
                            else if (partElem.AssemblyInstanceId.isValid()) // get assembly of the part to get more data for the elements
                            {
                                childInfo.assembly = partElem.Document.GetElement(partElem.AssemblyInstanceId) as AssemblyInstance;
                                if (childInfo.assembly.isNotNull())
                                    childInfo.assemblyData = childInfo.assembly.load<ItAssembly>();
                            }
                            else
                            {
                                // Parts without an assembly get assembly data built from their
                                // wall or floor. It is kept on the info only and not saved.
                                var mainElement = partElem.getMainElement();
                                if (mainElement != null)
                                {
                                    if (mainElement is Wall mw)
                                        childInfo.assemblyData = mw.createExtendedDataAssembly() as ItAssembly;
                                    if (mainElement is Floor fl)
                                        childInfo.assemblyData = fl.createExtendedDataAssembly() as ItAssembly;
                                }
                            }
                        }
                    }

                    childInfo.status = 0;
                    childInfo.productType = prodType;
                    childInfo.parent = parentElemInfo;
                    // Each child gets its own RecreateFamilies flag from its own state, not from
                    // the part that triggered the walk.
                    childInfo.RecreateFamilies = FamiliesShouldBeRecreated(partElem.To<Element>());
                    parentElemInfo.children.Add(childInfo);
                }

                // Recursion also runs for children that were already listed, so their subtrees are
                // completed.
                addChildrenToList(partElem, ref childInfo, prodType, elementStatus);
            }
            return true;
        }

        private bool addParametersToList(List<ItElemInfo> listElemInfo,
                                         ProductType prodType,
                                         List<Tuple<ElementId, List<ElementId>>> modifiedParameters)
        {
            // ret turns false when any entry is skipped, but processing goes on with the rest.
            var ret = true;
            for (var i = 0; i < modifiedParameters.Count; i++)
            {
                var elem = doc.GetElement(modifiedParameters[i].Item1);
                if (elem == null)
                {
                    ret = false;
                    continue;
                }
                if (modifiedParameters[i].Item2.Count() <= 0)
                {
                    ret = false;
                    continue;
                }
                var productType = prodType;

                // Stored data on the changed element overrides the product type used for its tree.
                var baseData = elem.load<ItBase>(ItBase.guid);
                if (baseData != null)
                    productType = baseData.productType;

                Element parentElem = null;
                // A wall or floor is its own parent. A part uses its main element when that
                // matches the wall or floor kind asked for. An assembly uses its main element
                // whatever prodType says.
                if ((prodType.isWall() && elem is Wall) || (prodType.isFloor() && elem is Floor))
                {
                    parentElem = elem;
                }
                else if (elem is Part part)
                {
                    var mainElem = ((RevitElement<Part>)part).getMainElement();
                    if ((mainElem != null) && ((prodType.isWall() && mainElem is Wall) || (prodType.isFloor() && mainElem is Floor)))
                        parentElem = mainElem;
                }
                else if (elem is AssemblyInstance assembly)
                {
                    parentElem = assembly.getMainElement();
                }

                if (parentElem == null)
                {
                    ret = false;
                    continue;
                }

                // After the tree is built, the changed element's info is marked and receives the
                // changed parameter ids.
                addChildrenToList(listElemInfo, parentElem, productType, elem, 0);
                var childrenInfo = ItElemInfoList.find(listElemInfo, elem);
                if (childrenInfo != null)
                {
                    childrenInfo.status |= ElementStatus.ModifiedParameter;
                    childrenInfo.modifiedParameters.AddRange(modifiedParameters[i].Item2);
                }
            }

            return ret;
        }

        /// <summary>
        /// Returns stored data or creates it. Floor data is saved here, wall data by the wall's
        /// createExtendedData. Part data is returned without
        /// being saved. Other element types give null.
        /// </summary>
        private ItBase createExtendedData(Element elem)
        {
            // Parts are classified with isSlabPart or isWallPart. A part that cannot be classified
            // gives null, and so does a part whose main element is neither a floor nor a wall.
            var ext = elem.load<ItBase>(ItBase.guid);
            if (ext.isNull())
            {
                if (elem is Floor)
                {
                    ext = new ItSlabHC();
                    elem.save(ext, ItBase.guid);
                }
                else if (elem is Wall)
                {
                    ext = (elem as Wall).createExtendedData();
                }
                else if (elem is Part)
                {
                    var part = (RevitElement<Part>)(elem as Part);
                    var save = part.getMainElement();

                    if (save is Floor floor)
                    {
                        if (!isSlabPart(part, floor, out var bIsSlabPart))
                            return null;

                        if (bIsSlabPart)
                            ext = floor.createExtendedDataPart();
                        else
                            ext = floor.createExtendedDataFeld();
                    }
                    else if (save is Wall wall)
                    {
                        if (!isWallPart(part, wall, out var bIsWallPart))
                            return null;

                        if (bIsWallPart)
                            ext = wall.createExtendedDataPart();
                        else
                            ext = wall.createExtendedDataFeld();
                    }
                }
                else
                {
                    return null;
                }
            }
            return ext;
        }

        /// <summary>
        /// Add host elements of the modified symbols to the Info list
        /// </summary>
        /// <param name="listElemInfo"></param>
        /// <param name="prodType"></param>
        /// <param name="modifiedSymbols"></param>
        /// <returns>false if there is no modified symbol or symbol was not valid</returns>
        private bool addSymbolsToList(List<ItElemInfo> listElemInfo,
                                      ProductType prodType,
                                      ICollection<ElementId> modifiedSymbols)
        {
            // A null list counts as success. Each symbol must be a family instance with stored
            // data and a host. Otherwise ret becomes false and the symbol is skipped.
            if (modifiedSymbols == null)
                return true;

            var ret = true;
            foreach (var idSymbol in modifiedSymbols)
            {
                var symbol = doc.GetElement(idSymbol) as FamilyInstance;
                if (symbol == null)
                {
                    ret = false;
                    continue;
                }
                var symbolData = symbol.load<ItBase>(ItBase.guid);
                if (symbolData == null)
                {
                    ret = false;
                    continue;
                }

                // The host decides where the change is attached. It can be a wall or floor, or a
                // part whose main element matches the kind asked for.
                var host = symbol.Host;
                if (host == null)
                {
                    ret = false;
                    continue;
                }
                var productType = prodType;

                var baseData = host.load<ItBase>(ItBase.guid);
                if (baseData != null)
                    productType = baseData.productType;

                Element parentElem = null;
                if ((prodType.isWall() && host is Wall) || (prodType.isFloor() && host is Floor))
                {
                    parentElem = host;
                }
                else if (host is Part part)
                {
                    var mainElem = ((RevitElement<Part>)part).getMainElement();
                    if ((mainElem != null) && ((prodType.isWall() && mainElem is Wall) || (prodType.isFloor() && mainElem is Floor)))
                        parentElem = mainElem;
                }

                if (parentElem == null)
                {
                    ret = false;
                    continue;
                }

                // The host's tree is built first. The host's info is then marked as having a
                // modified symbol and receives the symbol with its data.
                addChildrenToList(listElemInfo, parentElem, productType, host, 0);
                var childrenInfo = ItElemInfoList.find(listElemInfo, host);
                if (childrenInfo != null)
                {
                    childrenInfo.status |= ElementStatus.ModifiedSymbol;
                    childrenInfo.modifiedSymbols.Add(new Tuple<Element, ItBase>(symbol, symbolData));
                }
            }

            return ret;
        }

        #endregion findElements

        #region CreateToDoList

        /// <summary>
        /// Creates the processing queues for all created and modified elements. Defines the order and need for commands. Initialize the parameters for the commands
        /// </summary>
        /// <param name="floorElems"></param>
        /// <param name="wallElems"></param>
        /// <param name="doors"></param>
        /// <param name="windows"></param>
        /// <param name="openings"></param>
        /// <param name="modifiedSymbols"></param>
        /// <param name="modifiedDimensions"></param>
        /// <param name="updatedAssemblies"></param>
        /// <returns></returns>
        private List<ItToDoGroup> createToDoList(List<ItElemInfo> floorElems,
                                                 List<ItElemInfo> wallElems,
                                                 List<ItElemInfo> doors,
                                                 List<ItElemInfo> windows,
                                                 List<ItElemInfo> openings,
                                                 ICollection<ElementId> modifiedSymbols,
                                                 List<Tuple<RevitElement<Element>, ItBase>> modifiedDimensions,
                                                 List<Element> updatedAssemblies)
        {
            // The groups run in list order. The second constructor argument is the highest
            // priority a group runs. The Wall group needs 4 because wall handlers use priorities 1
            // to 4; all other groups use 1.
            var result = new List<ItToDoGroup>();

            var grpInit = new ItToDoGroup("Initialize", 1);
            InitializeCommand(ref grpInit);
            result.Add(grpInit);

            var grpOpen = new ItToDoGroup("Door/Window/Opening", 1);
            createToDoListForOpenings(ref grpOpen, doors, windows, openings);
            result.Add(grpOpen);

            // Wall and floor queue building create the assembly containers and annotators. The
            // finish group receives the same instances, so its position-number and
            // assembly-parameter to-dos use the containers the wall and floor to-dos were given.
            AssembliesContainer assembliesContainerForWall;
            ItAnnotation annotatorForWall;
            var grpWall = new ItToDoGroup("Wall", 4);
            createToDoListForWall(ref grpWall, wallElems, out assembliesContainerForWall, out annotatorForWall);
            result.Add(grpWall);

            AssembliesContainer assembliesContainerForFloor;
            ItAnnotation annotatorForSlab;
            var grpFloor = new ItToDoGroup("Floor", 1);
            createToDoListForFloor(ref grpFloor, floorElems, out assembliesContainerForFloor, out annotatorForSlab);
            result.Add(grpFloor);

            var grpFinish = new ItToDoGroup("Finish", 1);
            finishToDoList(ref grpFinish,
                           floorElems,
                           wallElems,
                           modifiedDimensions,
                           updatedAssemblies,
                           assembliesContainerForWall,
                           annotatorForWall,
                           assembliesContainerForFloor,
                           annotatorForSlab);
            result.Add(grpFinish);

            return result;
        }

        #region sort by type

        private void InitializeCommand(ref ItToDoGroup grpInit)
        {
            // Global cleanup to-dos have no element info, so run never skips them for exclusion.
            // They run before any opening, wall or floor handler.
            var newToDo = new ItToDo(doc, _lclToDoResetCreatedRebars);
            newToDo.updates.Add(new Tuple<ItUpdateHandler, int>(updaterBase.resetCreatedRebars, 1));
            grpInit.Add(newToDo);

            newToDo = new ItToDo(doc, _lclToDoDeleteMountingParts);
            newToDo.updates.Add(new Tuple<ItUpdateHandler, int>(updaterBase.deleteMountingParts, 1));
            grpInit.Add(newToDo);

            newToDo = new ItToDo(doc, _lclToDoDeleteAnnotations);
            newToDo.updates.Add(new Tuple<ItUpdateHandler, int>(updaterBase.deleteAnnotationSymbols, 1));
            grpInit.Add(newToDo);

            newToDo = new ItToDo(doc, _lclToDoDeleteDimAnnotations);
            newToDo.updates.Add(new Tuple<ItUpdateHandler, int>(updaterBase.deleteTextNote, 1));
            grpInit.Add(newToDo);

            newToDo = new ItToDo(doc, _lclToDoDeleteHostedElements);
            newToDo.updates.Add(new Tuple<ItUpdateHandler, int>(updaterBase.deleteElementsHostedByThisPart, 1));
            grpInit.Add(newToDo);
        }

        /// <summary>
        /// Sets ToDo command into given ToDo item. Each command has a priority. Priority 1 will be called before 2 and 2 will be called before 3 and so on...
        /// </summary>
        /// <param name="updaterHandler"></param>
        /// <param name="priority"></param>
        /// <param name="elemInfo"></param>
        /// <param name="newToDo"></param>
        /// <param name="annotator"></param>
        private void setToDoObject(ItUpdateHandler updaterHandler, int priority, ItElemInfo elemInfo, ref ItToDo newToDo, AssembliesContainer containerAssemblies = null, ItAnnotation annotator = null)
        {
            // The handler is appended to the to-do's update list. Element info, container and
            // annotator are replaced only when a non-null value is passed. Example: setPartIndex
            // with elem and then determineNeighbours with null keeps elem on the to-do.
            newToDo.updates.Add(new Tuple<ItUpdateHandler, int>(updaterHandler, priority));

            if (elemInfo != null)
                newToDo.elemInfo = elemInfo;

            if (containerAssemblies != null)
                newToDo.assembliesContainer = containerAssemblies;

            if (annotator != null)
                newToDo.assemblyAnnotater = annotator;
        }

        private void createToDoListForWall(ref ItToDoGroup grpWall,
                                           List<ItElemInfo> wallElems,
                                           out AssembliesContainer assembliesContainerForWall,
                                           out ItAnnotation annotatorForWall)
        {
            // One container and one annotator are shared by every wall to-do and later by the
            // finish group.
            assembliesContainerForWall = new AssembliesContainer(doc);
            annotatorForWall = new ItAnnotationWall(doc);
            foreach (var elem in wallElems)
            {
                // Product types switched off in the debug modes container get no wall to-do.
                if (!DbgModesContainer.ValidElement(elem.productType))
                    continue;

                // Solid wall is the default. A product type outside the three wall cases keeps the
                // solid updater and a solid wall to-do.
                ItUpdateWallLF updaterWall = updaterWallSolid;
                ItToDo toDoWall = new ItToDoWallSD((Wall)elem.elem, _lclToDoSolidWall);
                switch (elem.productType)
                {
                    case ProductType.SolidWall:
                        break;

                    case ProductType.SandwichWall:
                        updaterWall = updaterWallSandwich;
                        toDoWall = new ItToDoWallSW((Wall)elem.elem, _lclToDoSandwichWall);
                        break;

                    case ProductType.DoubleWall:
                        updaterWall = updaterWallDouble;
                        toDoWall = new ItToDoWallDB((Wall)elem.elem, _lclToDoDoubleWall);
                        break;
                }

                // New walls: part index, neighbours and gaps at priority 1; overlapping edges and
                // new-element update at 2; reinforcement at 3; lifters and bracings at 4 for
                // double walls. Only walls with wall data get the priority 1 and 2 steps.
                if (elem.hasStatus(ElementStatus.New))
                {
                    if ((stage == ExecutingCommand.GenerateField) || (stage == ExecutingCommand.UpdateFinish))
                    {
                        if (elem.elem.Element.load<ItWall>().isNotNull())
                        {
                            setToDoObject(updaterWall.setPartIndex, 1, elem, ref toDoWall, assembliesContainerForWall, annotatorForWall);
                            setToDoObject(updaterWall.determineNeighbours, 1, null, ref toDoWall);
                            // Under UpdateFinish, double walls get no createGaps. Every other
                            // combination does.
                            if ((stage != ExecutingCommand.UpdateFinish) || (ProductType.DoubleWall != elem.productType))
                            {
                                setToDoObject(updaterWall.createGaps, 1, null, ref toDoWall);
                            }
                            setToDoObject(updaterWall.searchForOverlappingEdges, 2, null, ref toDoWall);
                            setToDoObject(updaterWall.updateNewElement, 2, null, ref toDoWall);
                        }
                    }
                    // CreateReinforcement creates the reinforcement and also sets element info,
                    // container and annotator. UpdateFinish only updates existing reinforcement.
                    if (stage == ExecutingCommand.CreateReinforcement)
                        setToDoObject(updaterWall.createReinforcement, 3, elem, ref toDoWall, assembliesContainerForWall, annotatorForWall);
                    else if (stage == ExecutingCommand.UpdateFinish)
                        setToDoObject(updaterWall.updateReinforcement, 3, null, ref toDoWall);
                    if (((stage == ExecutingCommand.CreateReinforcement) || (stage == ExecutingCommand.UpdateFinish)) && (ProductType.DoubleWall == elem.productType))
                        setToDoObject(updaterWallDouble.CreateLiftersAndBracings, 4, elem, ref toDoWall, assembliesContainerForWall, annotatorForWall);
                }
                else
                {
                    // Existing walls count as reinforced when any descendant element info has a
                    // reinforcement status other than None.
                    var hasReinforcers = elem.GetChildrenRecursive().any(elemInfo => elemInfo.data is ItWallElementLF wallElement && wallElement.reinfStatus != ReinforcementStatus.None);
                    toDoWall.elemInfo = elem;
                    toDoWall.assembliesContainer = assembliesContainerForWall;
                    toDoWall.assemblyAnnotater = annotatorForWall;
                    // Gaps and the modified-element update run for all changed walls, and for
                    // walls that are not double walls even when only a parameter or symbol
                    // changed.
                    if (((elem.status & ElementStatus.Changed) == ElementStatus.Changed) || (elem.productType != ProductType.DoubleWall))
                    {
                        setToDoObject(updaterWall.createGaps, 1, null, ref toDoWall);
                        setToDoObject(updaterWall.updateModifiedElement, 1, null, ref toDoWall);
                    }
                    // Reinforced double walls use the double wall updater for reinforcement, and
                    // their lifters and bracings are updated at priority 2. Other reinforced walls
                    // use their own updater.
                    if (hasReinforcers && (ProductType.DoubleWall != elem.productType))
                        setToDoObject(updaterWall.updateReinforcement, 1, null, ref toDoWall);
                    if (hasReinforcers && (ProductType.DoubleWall == elem.productType))
                    {
                        setToDoObject(updaterWallDouble.updateReinforcement, 1, null, ref toDoWall);
                        setToDoObject(updaterWallDouble.UpdateLiftersAndBracings, 2, null, ref toDoWall);
                    }
                    // Position numbers are checked at priority 3, after the other handlers of
                    // every existing wall.
                    setToDoObject(updaterWall.checkPosNrs, 3, null, ref toDoWall);
                }
                //create todo entry only if there are any handlers in the queue
                if (toDoWall.updates.any())
                    grpWall.Add(toDoWall);
            }
        }

        private void createToDoListForFloor(ref ItToDoGroup grpFloor,
                                            List<ItElemInfo> floorElems,
                                            out AssembliesContainer assembliesContainerForFloor,
                                            out ItAnnotation annotatorForSlab)
        {
            // One container and one annotator are shared by all floor to-dos. Every floor handler
            // uses priority 1, so within a to-do the handlers run in the order they were added.
            assembliesContainerForFloor = new AssembliesContainer(doc);
            annotatorForSlab = new ItAnnotationSlab(doc);
            foreach (var elem in floorElems)
            {
                if (!DbgModesContainer.ValidElement(elem.productType))
                    continue;
                var newToDo = default(ItToDo);

                // Hollow core slabs in GenerateField or UpdateFinish get their family synced
                // (UpdateFinish only), then holes, then parts, each as its own to-do.
                if (elem.productType == ProductType.SlabHC)
                {
                    if ((stage == ExecutingCommand.GenerateField) || (stage == ExecutingCommand.UpdateFinish))
                    {
                        if (stage == ExecutingCommand.UpdateFinish)
                        {
                            newToDo = new ItToDo(doc, _lclToDoHCSSyncFam);
                            setToDoObject(updaterSlabPartHC.SyncHCFamily, 1, elem, ref newToDo);
                            grpFloor.Add(newToDo);
                        }

                        newToDo = new ItToDo(doc, _lclToDoHCSCreateHoles);
                        setToDoObject(updaterSlabPartHC.createHoles, 1, elem, ref newToDo, assembliesContainerForFloor, annotatorForSlab);
                        grpFloor.Add(newToDo);
                        // Parts are created except for infos whose status is exactly New under
                        // UpdateFinish. Example: an info with New and Changed still gets
                        // createAllParts.
                        if ((stage != ExecutingCommand.UpdateFinish) || (elem.status != ElementStatus.New))
                        {
                            newToDo = new ItToDo(doc, _lclToDoHCSCreateParts);
                            setToDoObject(updaterSlabPartHC.createAllParts, 1, elem, ref newToDo, assembliesContainerForFloor, annotatorForSlab);
                            grpFloor.Add(newToDo);
                        }
                    }
                }

                if (elem.hasStatus(ElementStatus.New))
                {
                    // Every new floor gets a part index to-do from the general updater first.
                    newToDo = new ItToDo(doc, _lclToDoFloorSetPartIndex);
                    setToDoObject(updaterBase.setPartIndex, 1, elem, ref newToDo);
                    grpFloor.Add(newToDo);

                    if (elem.productType == ProductType.SlabHC)
                    {
                        if (elem.hasStatus(ElementStatus.New) && elem.elem.isNotNull() && ((stage == ExecutingCommand.GenerateField) || (stage == ExecutingCommand.UpdateFinish)))
                        {
                            // New hollow core slabs are updated as new elements only in
                            // GenerateField or UpdateFinish.
                            newToDo = new ItToDoSlabHB(elem.elem.Element as Floor, elem.data as ItSlabHC, _lclToDoHCSNewElem);
                            setToDoObject(updaterSlabHC.updateNewElement, 1, elem, ref newToDo, assembliesContainerForFloor, annotatorForSlab);
                            grpFloor.Add(newToDo);
                        }
                    }
                    else if ((elem.productType == ProductType.SlabSD) || (elem.productType == ProductType.SlabFlg))
                    {
                        if (elem.hasStatus(ElementStatus.New))
                        {
                            ItUpdateSlab updater = null;
                            if (elem.productType == ProductType.SlabSD)
                            {
                                updater = updaterSlabSolid;
                                newToDo = new ItToDoSlabSD(elem.elem.Element as Floor, elem.data as ItSlabSD, _lclToDoSolidSlab);
                            }
                            else
                            {
                                updater = updaterSlabGirder;
                                newToDo = new ItToDoSlabFlg(elem.elem.Element as Floor, elem.data as ItSlabGD, _lclToDoGirderSlab);
                            }

                            // Solid and girder slabs: CreateReinforcement creates reinforcement,
                            // and also the new-element update when the debug assembly numbering
                            // flag is set. UpdateFinish updates both. GenerateField only updates
                            // the element.
                            switch (stage)
                            {
                                case ExecutingCommand.CreateReinforcement:
                                    setToDoObject(updater.createReinforcement, 1, elem, ref newToDo, assembliesContainerForFloor, annotatorForSlab);
                                    if (DbgModesContainer.Instance().AssemblyNumbering)
                                        setToDoObject(updater.updateNewElement, 1, elem, ref newToDo, assembliesContainerForFloor, annotatorForSlab);
                                    break;

                                case ExecutingCommand.UpdateFinish:
                                    setToDoObject(updater.updateReinforcement, 1, elem, ref newToDo);
                                    setToDoObject(updater.updateNewElement, 1, elem, ref newToDo, assembliesContainerForFloor, annotatorForSlab);
                                    break;

                                case ExecutingCommand.GenerateField:
                                    setToDoObject(updater.updateNewElement, 1, elem, ref newToDo, assembliesContainerForFloor, annotatorForSlab);
                                    break;
                            }

                            grpFloor.Add(newToDo);
                        }
                    }//if the element is not new
                }
                else if (elem.productType == ProductType.SlabHC)
                {
                    if (elem.elem.isNotNull())
                    {
                        // Existing hollow core slabs update reinforcement, then the modified
                        // element, then position numbers, and the to-do receives the container and
                        // annotator last.
                        newToDo = new ItToDoSlabHB(elem.elem.Element as Floor, elem.data as ItSlabHC, _lclToDoHCSModifiedElem);
                        setToDoObject(updaterSlabHC.updateReinforcement, 1, elem, ref newToDo);
                        setToDoObject(updaterSlabHC.updateModifiedElement, 1, elem, ref newToDo);
                        setToDoObject(updaterSlabHC.checkPosNrs, 1, elem, ref newToDo, assembliesContainerForFloor, annotatorForSlab);
                        grpFloor.Add(newToDo);
                    }
                }
                else
                {
                    // Existing solid and girder slabs update reinforcement. Position numbers are
                    // checked through the hollow core updater for them too.
                    ItUpdateSlab updater = null;
                    if (elem.productType == ProductType.SlabSD)
                    {
                        updater = updaterSlabSolid;
                        newToDo = new ItToDoSlabSD(elem.elem.Element as Floor, elem.data as ItSlabSD, _lclToDoSolidSlabModifiedElem);
                    }
                    else
                    {
                        updater = updaterSlabGirder;
                        newToDo = new ItToDoSlabFlg(elem.elem.Element as Floor, elem.data as ItSlabGD, _lclToDoGirderSlabModifiedElem);
                    }
                    setToDoObject(updater.updateReinforcement, 1, elem, ref newToDo);
                    setToDoObject(updaterSlabHC.checkPosNrs, 1, elem, ref newToDo, assembliesContainerForFloor, annotatorForSlab);
                    grpFloor.Add(newToDo);
                }
            }
        }

        private void createToDoListForOpenings(ref ItToDoGroup grpOpen,
                                               List<ItElemInfo> doors,
                                               List<ItElemInfo> windows,
                                               List<ItElemInfo> openings)
        {
            // Only openings flagged Changed get a reinforcement reset. Openings that are only new
            // get no to-do here.
            ItToDo newToDo;
            foreach (var elem in doors)
            {
                if (elem.hasStatus(ElementStatus.Changed))
                {
                    newToDo = new ItToDo(elem.elem.Document, _lclToDoModifiedDoor);
                    newToDo.updates.Add(new Tuple<ItUpdateHandler, int>(updaterDoor.resetReinforcement, 1));
                    newToDo.elemInfo = elem;
                    grpOpen.Add(newToDo);
                }
            }
            foreach (var elem in windows)
            {
                if (elem.hasStatus(ElementStatus.Changed))
                {
                    newToDo = new ItToDo(elem.elem.Document, _lclToDoModifiedWindow);
                    newToDo.updates.Add(new Tuple<ItUpdateHandler, int>(updaterWindow.resetReinforcement, 1));
                    newToDo.elemInfo = elem;
                    grpOpen.Add(newToDo);
                }
            }
            foreach (var elem in openings)
            {
                if (elem.hasStatus(ElementStatus.Changed))
                {
                    newToDo = new ItToDo(elem.elem.Document, _lclToDoModifiedOpening);
                    newToDo.updates.Add(new Tuple<ItUpdateHandler, int>(updaterOpening.resetReinforcement, 1));
                    newToDo.elemInfo = elem;
                    grpOpen.Add(newToDo);
                }
            }
        }

        private void finishToDoList(ref ItToDoGroup grpFinish,
                                    List<ItElemInfo> floorElems,
                                    List<ItElemInfo> wallElems,
                                    List<Tuple<RevitElement<Element>, ItBase>> modifiedDimensions,
                                    List<Element> updatedAssemblies,
                                    AssembliesContainer assembliesContainerForWall,
                                    ItAnnotation annotatorForWall,
                                    AssembliesContainer assembliesContainerForFloor,
                                    ItAnnotation annotatorForSlab)
        {
            // Each modified dimension gets its own text update to-do. Its info has no status and
            // no children.
            for (var i = 0; i < modifiedDimensions.Count; i++)
            {
                var info = new ItElemInfo();
                info.elem = modifiedDimensions[i].Item1;
                info.data = modifiedDimensions[i].Item2;
                var newToDo = new ItToDo(doc, _lclToDoUpdateDimText);
                newToDo.updates.Add(new Tuple<ItUpdateHandler, int>(updaterBase.moveText2Dimension, 1));
                newToDo.elemInfo = info;
                grpFinish.Add(newToDo);
            }

            // A global to-do for rebar in a rebar system that is not in an assembly.
            var todo = new ItToDo(doc, _lclToDoAddRebarInSystemToAssembly);
            todo.updates.Add(new Tuple<ItUpdateHandler, int>(updaterBase.FixRebarInSystemNotInAssembly, 1));
            grpFinish.Add(todo);

            // Wall position numbers are created through the solid wall updater for all wall types,
            // using the wall container.
            todo = new ItToDo(doc, _lclToDoWallCreatePosNr);
            todo.updates.Add(new Tuple<ItUpdateHandler, int>(updaterWallSolid.createPosNumber, 1));
            todo.assembliesContainer = assembliesContainerForWall;
            todo.assemblyAnnotater = annotatorForWall;
            grpFinish.Add(todo);

            todo = new ItToDo(doc, _lclToDoFloorCreatePosNr);
            todo.updates.Add(new Tuple<ItUpdateHandler, int>(updaterSlab.createPositionNumbers, 1));
            todo.assembliesContainer = assembliesContainerForFloor;
            todo.assemblyAnnotater = annotatorForSlab;
            grpFinish.Add(todo);

            // Assembly parameter to-dos come after position numbering because all finish handlers
            // share priority 1 and run in list order.
            refreshAssembliesToDo(ref grpFinish,
                                  updatedAssemblies,
                                  assembliesContainerForWall,
                                  assembliesContainerForFloor);

            // Rebar parameters are set only when reinforcement is being created or finished.
            // Partitions are set once for the whole document when no assemblies changed, and once
            // for each changed assembly otherwise.
            if ((stage == ExecutingCommand.CreateReinforcement) || (stage == ExecutingCommand.UpdateFinish))
            {
                todo = new ItToDo(doc, _lclToDoSetRebarParam);
                todo.updates.Add(new Tuple<ItUpdateHandler, int>(updaterBase.setRebarLengthParameters, 1));
                grpFinish.Add(todo);

                if (updatedAssemblies.none())
                {
                    todo = new ItToDo(doc, _lclToDoSetRebarPartParam);
                    todo.updates.Add(new Tuple<ItUpdateHandler, int>(updaterBase.setPartitionsForReinforcement, 1));
                    grpFinish.Add(todo);
                }
                else
                {
                    foreach (var assembly in updatedAssemblies)
                    {
                        var info = new ItElemInfo();
                        info.elem = assembly;

                        todo = new ItToDo(doc, _lclToDoSetRebarPartParam);
                        todo.updates.Add(new Tuple<ItUpdateHandler, int>(updaterBase.setPartitionsForReinforcement, 1));
                        todo.elemInfo = info;
                        grpFinish.Add(todo);
                    }
                }
            }

            // Sheet parameters are refreshed for each top-level wall and floor info.
            foreach (var elemInfo in wallElems)
            {
                todo = new ItToDo(doc, _lclToDoWallSheetParam);
                todo.elemInfo = elemInfo;
                todo.updates.Add(new Tuple<ItUpdateHandler, int>(updaterBase.refreshShopDrawingParameters, 1));
                grpFinish.Add(todo);
            }

            foreach (var elemInfo in floorElems)
            {
                todo = new ItToDo(doc, _lclToDoFloorSheetParam);
                todo.elemInfo = elemInfo;
                todo.updates.Add(new Tuple<ItUpdateHandler, int>(updaterBase.refreshShopDrawingParameters, 1));
                grpFinish.Add(todo);
            }

            // Changed assemblies that belong to no top-level wall or floor info get their sheet
            // parameters refreshed separately.
            IEnumerable<AssemblyInstance> wallAssemblies = wallElems.Select(info => info.assembly);
            IEnumerable<AssemblyInstance> floorAssemblies = floorElems.Select(info => info.assembly);
            foreach (var assembly in updatedAssemblies.Except(wallAssemblies.Union(floorAssemblies), RvtComparer.ElementEqualityComparer))
            {
                var info = new ItElemInfo();
                info.assembly = (AssemblyInstance)assembly;
                info.elem = assembly;

                todo = new ItToDo(doc, _lclToDoOtherSheetParam);
                todo.elemInfo = info;
                todo.updates.Add(new Tuple<ItUpdateHandler, int>(updaterBase.refreshShopDrawingParameters, 1));
                grpFinish.Add(todo);
            }

            // The geometry cache is reset before geometry is saved, since the save to-dos follow
            // in list order.
            todo = new ItToDo(doc, _lclToDoResetCache);
            todo.updates.Add(new Tuple<ItUpdateHandler, int>(updaterBase.resetGeometryCache, 1));
            grpFinish.Add(todo);

            // Leaf assemblies of the wall trees are collected while the wall save to-dos are
            // added, so the loop below can leave them out.
            var createdAssemblies = new List<AssemblyInstance>();
            foreach (var elemInfo in wallElems)
            {
                todo = new ItToDo(doc, _lclToDoSaveGeometry);
                todo.elemInfo = elemInfo;
                todo.updates.Add(new Tuple<ItUpdateHandler, int>(updaterBase.saveGeometryInPart, 1));
                // Double walls can get an extra geometry save after the part save.
                if (elemInfo.productType == ProductType.DoubleWall)
                    AddSaveGeometryForDW(todo, elemInfo);
                grpFinish.Add(todo);

                gatherAssemblies(elemInfo, createdAssemblies);
            }
            foreach (var elemInfo in floorElems)
            {
                todo = new ItToDo(doc, _lclToDoSaveGeometry);
                todo.elemInfo = elemInfo;
                todo.updates.Add(new Tuple<ItUpdateHandler, int>(updaterBase.saveGeometryInPart, 1));
                grpFinish.Add(todo);
            }

            // Changed assemblies not reached through a wall tree get a geometry save when their
            // part belongs to a wall. The to-do uses a new info marked Changed. Assemblies whose
            // part belongs to a floor get none here.
            foreach (var assembly in updatedAssemblies.Except(createdAssemblies, RvtComparer.ElementEqualityComparer).ToList())
            {
                var part = ((AssemblyInstance)assembly).getPart();

                if (part.isNull())
                    continue;

                if (part.getMainElement() is Wall)
                {
                    var elemInfo = new ItElemInfo();
                    elemInfo.elem = part.To<Element>();
                    elemInfo.status = ElementStatus.Changed;

                    todo = new ItToDo(doc, _lclToDoSaveGeometry);
                    todo.elemInfo = elemInfo;
                    todo.updates.Add(new Tuple<ItUpdateHandler, int>(updaterBase.saveGeometryInPart, 1));
                    grpFinish.Add(todo);
                }
            }
        }

        private void AddSaveGeometryForDW(ItToDo newToDo,
                                          ItElemInfo info)
        {
            // New double walls get the extra save only when reinforcement is created or finished.
            // Existing ones get it when any descendant element has reinforcement. It runs after
            // saveGeometryInPart because both use priority 1.
            if (info.hasStatus(ElementStatus.New))
            {
                if ((stage == ExecutingCommand.CreateReinforcement) || (stage == ExecutingCommand.UpdateFinish))
                {
                    newToDo.updates.Add(new Tuple<ItUpdateHandler, int>(updaterWallDouble.saveGeometry, 1));
                }
            }
            else if (info.GetChildrenRecursive().any(elemInfo => elemInfo.data is ItWallElementLF wallElement && wallElement.reinfStatus != ReinforcementStatus.None))
            { // form update single wall add-in
                newToDo.updates.Add(new Tuple<ItUpdateHandler, int>(updaterWallDouble.saveGeometry, 1));
            }
        }

        /// <summary>
        /// Creates toDO Lists for the update of all elements.
        /// </summary>
        /// <param name="grpFinish"></param>
        /// <param name="updatedAssemblies"></param>
        /// <param name="assembliesContainerForWall"></param>
        /// <param name="assembliesContainerForFloor"></param>
        private void refreshAssembliesToDo(ref ItToDoGroup grpFinish,
                                           List<Element> updatedAssemblies,
                                           AssembliesContainer assembliesContainerForWall,
                                           AssembliesContainer assembliesContainerForFloor)
        {
            // The assembly updater receives the shared newElements set before any handler runs.
            updaterAssembly.CreatorNewElements = newElements;
            var todo = new ItToDo(doc, _lclToDoSetAssemblyParams);
            todo.updates.Add(new Tuple<ItUpdateHandler, int>(updaterAssembly.refreshMassWidthLengthParams, 1));
            // Renaming is queued only when the debug assembly numbering flag is off.
            if (!DbgModesContainer.Instance().AssemblyNumbering)
                todo.updates.Add(new Tuple<ItUpdateHandler, int>(updaterAssembly.renameAssemblies, 1));

            // The first two to-dos refresh the floor and the wall container. The third refreshes a
            // new container that holds the ids of the changed assembly instances and has no rename
            // step.
            todo.assembliesContainer = assembliesContainerForFloor;
            grpFinish.Add(todo);

            todo = new ItToDo(doc, _lclToDoSetAssemblyParams);
            todo.updates.Add(new Tuple<ItUpdateHandler, int>(updaterAssembly.refreshMassWidthLengthParams, 1));
            if (!DbgModesContainer.Instance().AssemblyNumbering)
                todo.updates.Add(new Tuple<ItUpdateHandler, int>(updaterAssembly.renameAssemblies, 1));

            todo.assembliesContainer = assembliesContainerForWall;
            grpFinish.Add(todo);

            todo = new ItToDo(doc, _lclToDoSetAssemblyParams);
            todo.updates.Add(new Tuple<ItUpdateHandler, int>(updaterAssembly.refreshMassWidthLengthParams, 1));
            var assembliesContainer = new AssembliesContainer(doc);
            todo.assembliesContainer = assembliesContainer;
            foreach (var item in updatedAssemblies)
            {
                assembliesContainer.AssembliesToUpdate.Add(item.Id);
            }
            grpFinish.Add(todo);
        }

        private void gatherAssemblies(ItElemInfo info, List<AssemblyInstance> assemblies)
        {
            // Assemblies are collected only at leaves of the info tree. An info that has children
            // is not added, even if it has an assembly of its own.
            if (info.children.none() && (info.assembly != null))
            {
                assemblies.Add(info.assembly);
                return;
            }
            foreach (var child in info.children)
            {
                gatherAssemblies(child, assemblies);
            }
        }

        private void processShiftingDirection(Element symbol,
                                              ItSymbolDataBase symbolData,
                                              ItToDoGroup todoList,
                                              List<ItElemInfo> elemList)
        {
            // Only shifting-direction symbol data is handled. The part stored in that data leads
            // to its main floor.
            var newFrame = symbolData as ItShiftingDirection;
            if (newFrame.isNotNull())
            {
                var partSymbol = (RevitElement<Part>)(symbol.Document.GetElement(newFrame.partId) as Part);
                var floorSymbol = partSymbol.isNotNull()
                                      ? partSymbol.getMainElement() as Floor
                                      : null;
                if (floorSymbol.isNotNull())
                {
                    var todo = new ItToDoSlab(floorSymbol, _lclToDoSlabShiftDir);
                    todo.shiftingDirection = newFrame;
                    todo.symbol = symbol;
                    // The to-do gets the floor's info from the given list, if one is there.
                    todo.elemInfo = ItElemInfoList.find(elemList, floorSymbol);
                    // The handler is queued only when setFieldsFrom accepts the to-do.
                    if (updaterSlab.setFieldsFrom(todo))
                    {
                        todo.updates.Add(new Tuple<ItUpdateHandler, int>(updaterSlab.processShiftingDirection, 1));
                        todoList.Add(todo);
                    }
                }
            }
        }

        #endregion sort by type

        #endregion CreateToDoList
    }
}
