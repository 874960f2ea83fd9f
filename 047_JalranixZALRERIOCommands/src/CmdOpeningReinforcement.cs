/*
 * Revit external command that lets the user pick openings, doors and windows in precast walls,
 * groups them by opening type and shows an options dialog for each group. It then rewrites each
 * opening's stored reinforcement settings and rebuilds its rebars. execute runs everything in one
 * outer transaction: getUserSelection gathers and filters the selection, sortSelectedElements
 * buckets it, and UpdateReinforcementStatus handles each opening in its own inner transaction. For
 * hosts whose product type is lintel girder, the wall girders of the affected assemblies are
 * rebuilt through UpdateWallGirdersStatus, recreateWallGirders and
 * removePreExistingWallGirdersAfterLintelChange. ItGlobals.IsUpdaterActive is cleared before the
 * commit and set again after the outer transaction block.
 */
namespace Jalranix.ZALRERIO.Commands
{
    #region Required namespaces

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using Jalranix.ZALRERIO.Commands;
    using Jalranix.ZALRERIO.Exceptions;
    using Jalranix.ZALRERIO.Geometry;
    using Jalranix.ZALRERIO.PrecastWall;
    using Jalranix.ZALRERIO.Reinforcement;
    using Autodesk.Precast.UI.Openings;
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.DB;
    using RalraNia;
    using MivoVel;
    using Result = Autodesk.Revit.UI.Result;
    using System.Windows.Forms;

    #endregion Required namespaces
    
    /// <summary>
    /// Manual transaction mode means Revit opens no transaction for this command, so execute starts
    /// and ends its own through ItTransactionManager.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Journaling(JournalingMode.UsingCommandData)]
    [Obfuscation(ApplyToMembers = false, Exclude = true)]
    class CmdOpeningReinforcement : IItExternalCommand
    {
        #region Constants & Globals

        /// <summary>
        /// Reason text passed to rollback when an exception aborts the outer transaction.
        /// </summary>
        private const string strException = "Exception";
        /// <summary>
        /// Reason text passed to rollback when the user ends the selection prompt with nothing
        /// picked.
        /// </summary>
        private const string strUserCancelled = "user canceled";

        // localisation globals
        private static readonly string _lclNoSelectionMessage =
            Localisation.Localise("messageSelectOpenings");
        /// <summary>
        /// These localised texts are resolved once, when the class is first used, and shared by
        /// every run of the command.
        /// </summary>
        private static readonly string _lclStrWarningTitle = Localisation.Localise("messageTitleWarning");
        private static readonly string _lclStrGirderTooShort = Localisation.Localise("messageTextNothingToDoGirderToShort");
        private static readonly string _lclOpeningReinfTransactionGr =
            Localisation.Localise(
                "transactionNameCmdOpeningReinforcement");

        #endregion Constants & Globals

        #region Inherited Methods
        
        // pass the method to execute external command
        public override string TransactionName { 
            // The same localised name is also given to the outer transaction started in execute.
            get { return _lclOpeningReinfTransactionGr; }
        }

        public override ExecutingCommand ExecutingCmd
        {
            get { return ExecutingCommand.CmdOpeningReinforcement; }
        }

        // pass the method to execute external command
        public override CmdResult execute(CommandData commandData,
            ref string message, ElementSet elements)
        {
            // Stays Succeeded unless the catch block runs; the early returns below bypass it.
            var result = CmdResult.Succeeded;
            var doc = commandData.ActiveDocument;

            // Resets the transaction manager for this document before the outer transaction is
            // started on it.
            ItTransactionManager.Instance.reset(doc);

            using (var trans = ItTransactionManager.Instance.start(doc,
                    _lclOpeningReinfTransactionGr))
            {
                try
                {
                    List<Element> selectedElements;
                    // On an empty first selection getUserSelection has already rolled back; when
                    // filtering removes every element it returns false without a rollback call.
                    if (!getUserSelection(doc, trans, out selectedElements))
                    {
                        return CmdResult.Cancelled;
                    }

                    // sort the selectedElements list by openingtype
                    List<Tuple<OpeningType, List<Element>>> tupelList;
                    sortSelectedElements(selectedElements, out tupelList);

                    // Groups come in the order in which each opening type first appeared in the
                    // selection, and each group gets its own dialog.
                    foreach (var oneTupple in tupelList)
                    {
                        // The dialog receives only this group's elements, so its options apply to
                        // openings of a single type.
                        var dlgOpening = new DlgOpeningsOptions(oneTupple.Item2);

                        // show the dialog
                        var dialogResult = dlgOpening.ShowDialog();

                        // if the cancel button was pressed then exit
                        if (dialogResult != System.Windows.Forms.DialogResult.OK)
                        {
                            // Cancelling any dialog undoes the whole outer transaction, including
                            // groups already processed, and the command reports Failed rather than
                            // Cancelled.
                            trans.rollback();
                            return CmdResult.Failed;
                        }

                        // Each opening in the group is updated inside its own inner transaction,
                        // nested in the outer one.
                        var modifiedElements = UpdateReinforcementStatus(dlgOpening, oneTupple.Item2);
                    }

                    // Early returns happen before this line, so they leave the flag unchanged; it
                    // is switched back on after the using block.
                    ItGlobals.IsUpdaterActive = false;
                    trans.commit();
                }
                catch (Exception e)
                {
                    // The exception text goes back to Revit through the ref message parameter.
                    message = e.Message;
                    ItLogging.print("CmdOpeningReinforcement");
                    ItLogging.printException(e);

                    // Rollback is attempted only while the transaction is still started and can be
                    // rolled back.
                    if (trans.Status == ItTransactionStatus.Started && trans.canRollback())
                    {
                        trans.rollback(strException);
                    }

                    ignoreList.Remove(BuiltInFailures.GeneralFailures.DuplicateValue);
                    result = CmdResult.Failed;
                }
            }

            // Reached after a commit or after the catch block, so the flag is restored on both
            // paths.
            ItGlobals.IsUpdaterActive = true;

            return result;
        }
        #endregion Inherited Methods

        #region Protected & Private Methods

        /// <summary>
        /// getSelectedElements: Select the elements with filter.
        /// </summary>
        /// <returns></returns>
        private List<Element> getSelectedElements()
        {
            // Three alternatives combined with a logical OR: any Opening class element, or any
            // element in the doors or windows category.
            var openingFilter = new ElementClassFilter(typeof(Opening));

            // Select door and window also
            var doorFilter = new ElementCategoryFilter(BuiltInCategory.OST_Doors);
            var windowFilter = new ElementCategoryFilter(BuiltInCategory.OST_Windows);

            var neededCategories = new List<ElementFilter> { openingFilter, doorFilter, windowFilter };
            var filter = new LogicalOrFilter(neededCategories);

            var canvas = CanvasDocument.GetInstance(CmdData);
            // When no canvas instance is available the null-conditional leaves selectedElements
            // null.
            var selectedElements = canvas?.RequestSelection(filter);

            // The as cast yields null when the selection is not a List<Element>.
            return selectedElements as List<Element>;
        }

        /// <summary>
        /// getUserSelection: Requesting for a user selection
        /// </summary>
        /// <param name="doc">Revit Document</param>
        /// <param name="trans"></param>
        /// <param name="selectedElements">Returns UI Document elements</param>
        /// <returns>TRUE/FALSE</returns>
        private bool getUserSelection(Document doc, ItTransaction trans, out List<Element> selectedElements)
        {
            // Stays true unless the user ends the prompt with nothing selected.
            var status = true;

            // Get previously selected elements
            selectedElements = getSelectedElements();

            // If nothing preselected, ask user to select one
            if (selectedElements.none())
            {
                // Ask for one opening
                selectedElements = CanvasDocument.GetInstance(CmdData)?.RequestSelection(
                    _lclNoSelectionMessage,
                    new List<Type> { typeof(Opening), typeof(FamilyInstance) },
                    CheckFor.MustHaveOne);

                // Still nothing picked: treated as a user cancel, so the outer transaction is
                // rolled back here and execute returns Cancelled.
                if (selectedElements.none())
                {
                    trans.rollback(strUserCancelled);
                    status = false;
                    return status;
                }
            }

            // Filters the list in place and may post failures explaining why elements were
            // dropped.
            filterSelectedElements(selectedElements);

            // if there are no elements in list, skip remaining steps
            if (!selectedElements.any())
            {
                // Every element was rejected; no rollback here, and execute returns Cancelled.
                return false;
            }

            return status;
        }
        /// <summary>
        /// filterSelectedElements: Filter the elements
        /// </summary>
        /// <param name="selectedElements"></param>
        /// <returns></returns>
        private void filterSelectedElements(List<Element> selectedElements)
        {
            // IsInvalidElement is used as the RemoveAll predicate, so true means the element is
            // dropped.
            selectedElements.RemoveAll(IsInvalidElement);
        }

        /// <summary>
        /// IsInvalidElement: Validation rules for the element
        /// </summary>
        /// <param name="elem"></param>
        /// <returns></returns>
        private bool IsInvalidElement(Element elem)
        {
            // The type check runs first, so getHost is only reached for openings, doors and
            // windows.
            bool isValid = IsValidElementType(elem);
            if (!isValid)
            {
                return true;
            }

            var host = elem.getHost();
            // A valid-typed element is dropped only when its host is unsplit, as judged by
            // IsHostUnsplit.
            var isUnSplit = IsHostUnsplit(elem, host);

            if (isUnSplit)
            {
                // Show message to split precast host
                var elementIds = new List<ElementId>{ elem.Id, host.Id };
                // The failure names both the opening and its host, so both ids are attached to the
                // warning.
                ItFailures.postFailure(ItFailures.spliElemForReinforcement, elementIds);
            }

            return isUnSplit;
        }

        private bool IsHostUnsplit(Element elem, Element host)
        {
            var dividedParts = host.GetDividedParts();
            // Unsplit means the host has no divided parts, or has parts that fail the assembly
            // check; the short-circuit skips that check when there are none.
            var isUnSplit = dividedParts.none() || !AssembliesAreValid(elem, dividedParts); 

            return isUnSplit;
        }

        private bool AssembliesAreValid(Element elem, List<Part> parts)
        {
            // Only parts whose bounding box contains the opening's midpoint count as belonging to
            // the opening.
            var intersectingParts = GetPartsForOpening(elem, parts);
            // Needs at least one such part in an assembly, and every assembly reached from these
            // parts must have a product type other than None. Example: parts P1 in assembly A with
            // a product type and P2 outside any assembly gives true; with no part containing the
            // midpoint, any is false and the host counts as unsplit.
            var isValid = intersectingParts.any(IsInAssembly);
            isValid = isValid && GetAssemblies(intersectingParts).All(HasProductType);
            return isValid;
        }

        private static bool HasProductType(AssemblyInstance assembly)
        {
            return assembly.productType() != ProductType.None;
        }

        private IEnumerable<AssemblyInstance> GetAssemblies(List<Part> intersectingParts)
        {
            // Parts outside an assembly resolve to no element, and OfType keeps only real
            // AssemblyInstance results, so those parts contribute nothing.
            return intersectingParts.Select(part => Document.GetElement(part.AssemblyInstanceId))
                .OfType<AssemblyInstance>();
        }

        private static bool IsInAssembly(Element element)
        {
            // A part belongs to an assembly when its AssemblyInstanceId is anything other than
            // InvalidElementId.
            return element.AssemblyInstanceId != ElementId.InvalidElementId;
        }
        
        private bool IsValidElementType(Element elem)
        {
            // isValidOpeningType runs first and may post a failure even when the element is later
            // accepted as a door or window.
            bool isValidType = isValidOpeningType(elem) || isValidDoorWindowType(elem);
            return isValidType;
        }

        private bool isValidDoorWindowType(Element elem)
        {
            // Doors and windows are accepted purely by built-in category.
            bool isValid =
                elem.Category.isBuiltInCategory(BuiltInCategory.OST_Doors)
                || elem.Category.isBuiltInCategory(BuiltInCategory.OST_Windows);

            return isValid;
        }

        private bool isValidOpeningType(Element elem)
        {
            // Openings hosted by structural framing or cut as shafts are rejected even though they
            // are Opening instances, each with its own posted failure.
            bool isValid = elem is Opening;

            if (elem.Category.isBuiltInCategory(BuiltInCategory.OST_StructuralFramingOpening))
            {
                // Openings hosted by beams are not supported
                ItFailures.PostFailure(ItFailures.BadHostOnOpeningReinf, elem.Id);
                isValid = false;
            }
            else if (elem.Category.isBuiltInCategory(BuiltInCategory.OST_ShaftOpening))
            {
                // This is for "Shaft opening" element
                ItFailures.PostFailure(ItFailures.OpeningReinfOnShaft, elem.Id);
                isValid = false;
            }

            return isValid;
        }

        private List<Part> GetPartsForOpening(Element element, List<Part> parts)
        {
            // A null view gives the element's model bounding box, whose midpoint stands for the
            // opening's position.
            var boundingBox = element.get_BoundingBox(null);
            var pointAtTheMiddle = boundingBox.midPoint();
            // The collector is limited to the ids of the given parts, so only those are tested.
            var collector = new FilteredElementCollector(Document, parts.Select(part => part.Id).ToList());
            // The test uses each part's bounding box, not its exact geometry, so a part whose box
            // merely encloses the midpoint also matches.
            ElementFilter filter = new BoundingBoxContainsPointFilter(pointAtTheMiddle);
            collector.WherePasses(filter);
            var resultCollection = collector.ToElements();
            IEnumerable<Element> list = resultCollection.ToList();
            // OfType keeps only Part instances from the collected elements.
            var intersectingParts = list.OfType<Part>().ToList();
            return intersectingParts;
        }

        /// <summary>
        /// sortSelectedElements: To sort the elements
        /// </summary>
        /// <param name="selElems"></param>
        /// <param name="selectedElements"></param>
        /// <returns></returns>
        private void sortSelectedElements(List<Element> selElems, out List<Tuple<OpeningType, List<Element>>> selectedElements)
        {
            // Builds one tuple per opening type, preserving the first-appearance order of types;
            // elements of type None are left out.
            selectedElements = new List<Tuple<OpeningType, List<Element>>>();

            foreach (var elem in selElems)
            {
                // get the opening type of the item
                var typ = elem.getOpeningType();

                // add it to corresponding list
                addElemToList(selectedElements, typ, elem);
            }
        }

        /// <summary>
        /// addElemToList: Add elements to list
        /// </summary>
        /// <param name="selectedElements">Used to get the matching tuple from the list by opening type</param>
        /// <param name="typ">Opening type</param>
        /// <param name="elem">Revit element, which shall be added to the list of elements</param>
        private void addElemToList(List<Tuple<OpeningType, List<Element>>> selectedElements, OpeningType typ, Element elem)
        {
            // if type is none, leave now
            if (typ == OpeningType.None)
            {
                // Elements with no opening type are never placed in a group, so no dialog or
                // update handles them.
                return;
            }

            // look for existing entry
            foreach (var oneTupple in selectedElements)
            {
                // check if entries opening type equals our type
                if (oneTupple.Item1 == typ)
                {
                    // Type already has a group: the element joins it and the search stops.
                    oneTupple.Item2.Add(elem);
                    return;
                }
            }

            // nothing found, so store the information in a new tupple and add the tupple to the list
            var l = new List<Element>();
            // First element of a new type starts a new group, appended at the end of the list.
            l.Add(elem);
            var newTuple = new Tuple<OpeningType, List<Element>>(typ, l);
            selectedElements.Add(newTuple);
        }

        /// <summary>
        /// OpeningInfo: Handling the opening information
        /// </summary>
        /// <param name="elem">The opening element</param>
        /// <param name="wall">The host element</param>
        /// <param name="openingData">Opening Item object, where the data will be saved</param>
        /// <returns>The type of the opening</returns>
        public static OpeningType OpeningInfo(Element elem, out Wall wall, out ItOpeningBase openingData)
        {
            // determine type of opening
            var openingType = elem.getOpeningType();

            // determine host of the opening
            wall = elem.getHost() as Wall;

            // load openingData
            openingData = elem.load<ItOpeningBase>(ItBase.guid);

            // if openingdata is not defined, then we create a base opening data and
            // store it.
            if (openingData.isNull())
            {
                // No stored data: a default instance for this opening type is created and attached
                // to the element as extension data.
                openingData = openingType.getOpeningDataInstance();

                if (openingData.isNull())
                {
                    // The opening type offers no data instance, so the opening is reported as None
                    // and callers skip it.
                    return OpeningType.None;
                }
                openingData.addExtensionData(elem);
            }

            // wall is null when the host is not a Wall; callers check for that.
            return openingType;
        }

        /// <summary>
        /// UpdateReinforcementStatus: Apply the dialog settings and recreate the reinforcement
        /// </summary>
        /// <param name="dlgOpening"></param>
        /// <param name="openings"></param>
        /// <returns></returns>
        private IEnumerable<ElementId> UpdateReinforcementStatus(DlgOpeningsOptions dlgOpening, List<Element> openings)
        {
            if (openings.none())
            {
                // An empty group yields an empty id list without starting any inner transaction.
                return Enumerable.Empty<ElementId>();
            }

            var doc = openings[0].Document;

            var modifiedElements = new List<ElementId>();

            // Open inner transaction for each of the opening
            foreach (var currentOpening in openings)
            {               
                // Per-opening inner transaction: a SplitByOpeningNotSupportedException undoes only
                // this opening, while any other exception reaches execute and undoes everything.
                using (var tInner = TransactionManager.start(Document, "innerTransactionPerElement"))
                {
                    try
                    {
                        Wall host = null;
                        ItOpeningBase openingData = null;
                        var typ = OpeningInfo(currentOpening, out host, out openingData);

                        // if opening type/opening data is undefined, skip this element
                        if ((typ == OpeningType.None) || host.isNull() || openingData.isNull())
                        {
                            // Skipped openings leave the using block without a commit, so nothing
                            // is kept for them.
                            continue;
                        }

                        // Determine product type of the host
                        var productType = host.getProductType();

                        // Overwrite OpeningType from Settings
                        if (dlgOpening.reinfTypeOpeningNew == null)
                        {
                            // Reset from 'System Settings'
                            openingData.reinfTypeOpening = null;
                        }
                        else
                        {
                            // A fresh instance receives a copy of the dialog values, so openings
                            // never share the dialog's own setting object.
                            openingData.reinfTypeOpening = openingData.getReinfTypeInstance();
                            openingData.reinfTypeOpening.copyFrom(dlgOpening.reinfTypeOpeningNew);
                        }

                        // The host's product type decides which lintel setting is written: lintel
                        // girder hosts get reinfTypeLintelGirder, all others reinfTypeLintel.
                        if (productType != ProductType.LintelGirder)
                        {
                            // Overwrite LintelType from Settings
                            if (dlgOpening.reinfTypeLintelNew == null)
                            {
                                // Reset from 'System Settings'
                                openingData.reinfTypeLintel = null;
                            }
                            else
                            {
                                // As for the opening setting, a null dialog value resets to system
                                // settings, otherwise a new object copies the dialog values.
                                openingData.reinfTypeLintel = new ItReinfTypeLintel();
                                openingData.reinfTypeLintel.copyFrom(dlgOpening.reinfTypeLintelNew);
                            }
                        }
                        else
                        {
                            // Overwrite LintelGirder Type from Settings
                            if (dlgOpening.reinfTypeLintelGirderNew == null)
                            {
                                // Reset from 'System Settings'
                                openingData.reinfTypeLintelGirder = null;
                            }
                            else
                            {
                                openingData.reinfTypeLintelGirder = new ItReinfTypeLintelGirder();
                                openingData.reinfTypeLintelGirder.copyFrom(dlgOpening.reinfTypeLintelGirderNew);
                            }
                        }

                        // Save Opening status and input
                        currentOpening.save(openingData);

                        // Delete all rebars of ReinfType Opening
                        ItReinfType.deleteRebars(host.Document, currentOpening,
                        (typ == OpeningType.Door)
                            ? ReinforcementType.DoorOpening
                            : ReinforcementType.WindowOpening);

                        // Opening reinforcement
                        if (openingData.reinfTypeOpening != null)
                        {
                            // Opening rebars of the door kind (type Door) or the window kind
                            // (every other type) were just deleted; new ones are created only
                            // while an opening setting remains.
                            var rebarIds = openingData.reinfTypeOpening.createReinforcement(
                                 currentOpening, host, null, null, null);

                            // Created rebar ids are collected into the result list.
                            modifiedElements.AddRange(rebarIds);
                        }

                        // Delete all rebars of ReinfType Lintel
                        ItReinfType.deleteRebars(host.Document, currentOpening, ReinforcementType.Lintel);

                        // Lintel reinforcement
                        if (ProductType.LintelGirder != productType)
                        {
                            // Lintel rebars were deleted for every opening; for non-girder hosts
                            // they are rebuilt only when a lintel setting remains.
                            if (openingData.reinfTypeLintel != null)
                            {
                                var rebarIds = openingData.reinfTypeLintel.createReinforcement(
                                    currentOpening, host, null, null, null);

                                modifiedElements.AddRange(rebarIds);
                            }
                        }
                        else
                        {
                            // True when the stored girder setting is null, or when the dialog
                            // gives a girder setting without family or family type. A null dialog
                            // setting already nulled the stored one above, so the else branch
                            // always has a non-null dialog setting.
                            var createNewReinforcement = openingData.reinfTypeLintelGirder == null
                                                         || (dlgOpening.reinfTypeLintelGirderNew != null
                                                             && (string.IsNullOrEmpty(dlgOpening.reinfTypeLintelGirderNew.family) 
                                                             || string.IsNullOrEmpty(dlgOpening.reinfTypeLintelGirderNew.familyType)));
                            if (createNewReinforcement)
                            {
                                // In this case the opening's associated girders are deleted
                                // instead of being created.
                                var associatedGirders = ItOpeningBase.getAssociatedGirders(currentOpening);
                                currentOpening.Document.Delete(associatedGirders);
                            }
                            else
                            {
                                // we need to create an opening before we create the wall girders.
                                try
                                {
                                    // Creation uses the dialog's setting object directly, not the
                                    // copy stored on the opening data.
                                    var rebarIds = dlgOpening.reinfTypeLintelGirderNew.createReinforcement(
                                        currentOpening, host, null, null, null);
                                    if (rebarIds.any())
                                    {
                                        // Wall girders are rebuilt only when the lintel girder
                                        // creation actually produced rebars.
                                        var wallGirders = UpdateWallGirdersStatus(host, currentOpening);
                                        modifiedElements.AddRange(wallGirders);
                                    }
                                }
                                catch (LintelToShortException)
                                {
                                    // A lintel too short for a girder only shows a warning; the
                                    // inner transaction still commits the saved settings and other
                                    // rebars.
                                    ModalDialog.Show(CmdOpeningReinforcement._lclStrWarningTitle,
                                        CmdOpeningReinforcement._lclStrGirderTooShort, ModalDialogButtons.Ok,
                                        ModalDialogResult.Ok);
                                }
                            }
                        }

                        // Committing keeps every change made for this opening before moving to the
                        // next.
                        tInner.commit();
                    }
                    catch (SplitByOpeningNotSupportedException e)
                    {
                        // The failure is posted for the element carried by the exception, then
                        // only this opening's changes are undone.
                        ItFailures.PostFailure(ItFailures.SplitByOpeningNotSupported, e.ElementId);
                        tInner.rollback();
                    }
                }
            }

            // Contains ids of created rebars and rebuilt wall girders from committed openings
            // only.
            return modifiedElements;
        }

        private IEnumerable<ElementId> UpdateWallGirdersStatus(Wall wall, Element opening)
        {
            if (wall.isNull() || opening.isNull())
            {
                // Missing wall or opening yields an empty result and no changes.
                return Enumerable.Empty<ElementId>();
            }

            var doc = wall.Document;

            // Wall girders are only rebuilt when the wall carries stored data with an area
            // reinforcement type.
            var wallOpeningInputOasified = wall.load<ItWallML>(ItBase.guid);
            var modifiedElements = new List<ElementId>();
            if (wallOpeningInputOasified.isNotNull() && wallOpeningInputOasified.reinfTypeArea.isNotNull())
            {
                var parts = opening.GetAdjacentParts();
                // Assemblies are taken from the parts adjacent to the opening, dropping parts
                // whose assembly id is invalid.
                var assemblyIds = parts.Select(p => p.AssemblyInstanceId).Where(id => id.isValid());
                // Distinct ensures an assembly shared by several adjacent parts is rebuilt only
                // once.
                foreach (var assemblyId in assemblyIds.Distinct())
                {
                    var assembly = doc.GetElement(assemblyId) as AssemblyInstance;
                    // Ids that do not resolve to an AssemblyInstance are skipped.
                    if (assembly.isNull()) continue;
                    var modifiedWallGirders = recreateWallGirders(assembly, wall);
                    modifiedElements.AddRange(modifiedWallGirders);
                }
            }

            return modifiedElements;
        }

        private IEnumerable<ElementId> recreateWallGirders(AssemblyInstance assembly, Wall wall)
        {
            // Rebuilding needs both wall shell parts and an area reinforcement definition; if any
            // is missing the result is empty.
            var areaReinforcementDefinition = assembly.GetAreaReinfDefinition();
            var part1 = (Part)assembly.getPartOfShellType(ShellType.Wall1);
            var part2 = (Part)assembly.getPartOfShellType(ShellType.Wall2);
            var modifiedElements = new List<ElementId>();
            if (part1.isNotNull() && part2.isNotNull() && areaReinforcementDefinition.isNotNull())
            {
                var removedGirderRebars = removePreExistingWallGirdersAfterLintelChange(assembly, part1, part2);
                // New girders are created only when the removal step actually removed members from
                // the assembly.
                if (removedGirderRebars)
                {
                    // Only girder layers of the definition are passed on, so other area
                    // reinforcement layers are not recreated.
                    var wallGirders = areaReinforcementDefinition.layers.Where(layer => layer is ItReinfLayerGirder).ToList();
                    var rebarIds = areaReinforcementDefinition.createReinforcement(part1, wall, assembly, part2, wallGirders);
                    modifiedElements.AddRange(rebarIds);
                }
            }

            return modifiedElements;
        }

        private bool removePreExistingWallGirdersAfterLintelChange(AssemblyInstance assembly, Element part1,
            Element part2)
        {
            // Recreate non-existing wall girders
            if (assembly == null || part1 == null || part2 == null)
            {
                // Any null argument means nothing is removed and no rebuild follows.
                return false;
            }

            var doc = part1.Document;

            // compare members count
            var beforeRebarCount = assembly.GetMemberIds().Count;

            // remove all rebars of type "Wall girders" and "Girders" from part 1
            var part1Remover = new ElementsRemoval(part1);
            // Removes elements of part 1 tagged with the wall-lintel XData type.
            part1Remover.execute(ProcessType.processByXDataType, XDataType.XDataTypeWallLintel);

            // remove all rebars of type "Wall girders" and "Girders" from part 2
            var part2Remover = new ElementsRemoval(part2);
            // Same removal for part 2, so both shells lose their wall-lintel rebars before the
            // count is compared.
            part2Remover.execute(ProcessType.processByXDataType, XDataType.XDataTypeWallLintel);

            var afterRebarCount = assembly.GetMemberIds().Count;

            // True only when membership dropped. Example: 40 members before and 36 after gives
            // true, while 40 and 40 gives false and no girders are rebuilt.
            return (afterRebarCount < beforeRebarCount);
        }
        #endregion Protected & Private Methods
    }
}
