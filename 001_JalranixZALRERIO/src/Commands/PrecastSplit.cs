using System;
using System.Collections.Generic;
using System.Linq;
using Jalranix.ZALRERIO.Core;
using Jalranix.ZALRERIO.Events;
using Jalranix.ZALRERIO.Geometry;
using Jalranix.ZALRERIO.PrecastSlab;
using Jalranix.ZALRERIO.PrecastSlab.GirderSlab;
using Jalranix.ZALRERIO.PrecastSlab.HollowcoreSlab;
using Jalranix.ZALRERIO.PrecastSlab.SolidSlab;
using Jalranix.ZALRERIO.PrecastWall;
using Jalranix.ZALRERIO.PrecastWall.DoubleWall;
using Jalranix.ZALRERIO.PrecastWall.SandwichWall;
using Jalranix.ZALRERIO.PrecastWall.SolidWall;
using MivoVel;
using Autodesk.Precast.UI.Slab;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Structure;
using static RalraNia.Localisation;

namespace Jalranix.ZALRERIO.Commands {

    /// <summary>
    /// This class allows to perform actually the split action
    /// based on the parameters selected by user
    /// </summary>
    public class PrecastSplit {

        private static readonly string _lclTransactionSplit = RalraNia.Localisation.Localise("transactionNameSplit");

        /// <summary>
        /// Execute the splitting functionality.
        /// </summary>
        /// <param name="document">document where the elements are presented for split</param>
        /// <param name="selectedElements">list of elements selected by the user</param>
        /// <param name="references">list of gridlines or reference plane selected by the user</param>
        public static CmdResult DoSplit(Document document, List<Element> selectedElements, List<Element> references) {

            // Null entries are dropped before any ids are collected, so the splitting and split
            // events never receive a null element.
            selectedElements = selectedElements.WhereNotNull().ToList();
            references = references.WhereNotNull().ToList();

            // The ids are captured before old parts are deleted, so the event handlers see the
            // user's original selection even if some of those elements become invalid.
            List<ElementId> origSelElemIds = selectedElements.Select(el => el.Id)
                .Concat(references.Select(el => el.Id)).ToList();

            SplitIntEvents.OnSplitting(document, origSelElemIds);

            try {
                List<ElementId> createdWallParts = [];
                List<ElementId> createdFloorParts = [];

                using (ItTransaction tr = ItTransactionManager.Instance.start(
                    document,
                    _lclTransactionSplit)) {
                    // Removing assemblies, parts and their divisions from the old selected elements that exist
                    deleteOldElements(document, selectedElements);

                    // Removing old parts and assemblies can delete selected elements, such as
                    // parts, so only elements that are still valid go on to the split.
                    selectedElements = selectedElements.Where(el => el.isValid()).ToList();
                    removeUnsupportedSelectedElements(ref selectedElements);

                    // Identify slabs
                    ISet<ElementId> selectedSlabsIds = new SortedSet<ElementId>(RvtComparer.ElementIdComparer);
                    ISet<ElementId> slabsAsMainElementsIds = new SortedSet<ElementId>(RvtComparer.ElementIdComparer);
                    collectSlabs(selectedElements, selectedSlabsIds, slabsAsMainElementsIds);

                    // We show the dialog of the slabs if needed
                    bool bSplitSlabs = true;
                    // The slab dialog runs inside the outer transaction, so cancelling it also
                    // rolls back the deletion of old parts and assemblies.
                    if (TransferInfoOrShowDialog(document, selectedSlabsIds, slabsAsMainElementsIds, ref bSplitSlabs) == CmdResult.Cancelled) {
                        tr.rollback();
                        return CmdResult.Cancelled;
                    }

                    // We iterate and split all the elements selected
                    foreach (Element element in selectedElements) {
                        // Each element gets its own nested transaction, so one element can be
                        // rolled back while the work on the others is kept.
                        using (ItTransaction innerTransaction =
                            ItTransactionManager.Instance.start(document, "innerTransactionPerElement")) {
                            try {
                                // identify what kind of element is the selected one w.r.t to the main one
                                Element mainElement = null;
                                SplitElementType splitType = SplitElementType.InvalidElementType;
                                // Curtain walls and parts whose main element is neither a floor
                                // nor a wall leave mainElement null and are skipped without any
                                // failure.
                                identifyElemType(element, ref mainElement, ref splitType);
                                if (mainElement == null)
                                    continue;

                                ItSplit.Result status = ItSplit.Result.OK;

                                status = split(new SplitInfo() {
                                    SplitType = splitType,
                                    SplitSlabs = bSplitSlabs,
                                    MainElement = mainElement,
                                    References = references,
                                    SelectedElement = element
                                }, createdWallParts, createdFloorParts);


                                // These two results post a failure, but neither is OK nor
                                // NOTVALIDSPLIT, so the code below also rolls everything back.
                                if (status == ItSplit.Result.HCTOOTHICK) {
                                    ItFailures.PostFailure(ItFailures.ErrorElemHeightIsOverMaxHeight, element.Id);
                                } else if (status == ItSplit.Result.HCTOOSHORT) {
                                    ItFailures.PostFailure(ItFailures.ErrorElemDimIsLessThanMinDim, element.Id);
                                }

                                // NOTVALIDSPLIT keeps the element unsplit, but the command still
                                // goes on with the remaining elements.
                                if (status == ItSplit.Result.OK || status == ItSplit.Result.NOTVALIDSPLIT) {
                                    innerTransaction.commit();
                                } else {
                                    innerTransaction.rollback();

                                    // Rolling back everything
                                    tr.rollback();
                                    switch (status) {
                                        case ItSplit.Result.CANCEL:
                                            return CmdResult.Cancelled;
                                        default:
                                            return CmdResult.Failed;
                                    }
                                }
                            } catch (Exceptions.SplitByOpeningNotSupportedException ex) {
                                // This failure affects only this element; its inner transaction is
                                // undone and the loop moves on to the next element.
                                ItFailures.PostFailure(ItFailures.SplitByOpeningNotSupported, ex.ElementId);
                                innerTransaction.rollback();
                            }
                        }
                    }

                    //Force parts to show
                    document.Regenerate();
                    makePartsVisible(document);

                    tr.commit();
                    // A commit can still end in an error status, for example when a posted failure
                    // is not resolved; that case is reported as cancelled.
                    if (tr.Status == ItTransactionStatus.Error) {
                        return CmdResult.Cancelled;
                    }
                }

                List<ElementId> assemblyInstanceIds = new List<ElementId>();
                // The handler is attached only while assemblies are created, so it collects only
                // the instances made by this split.
                EventHandler<ElementId> internalAssemblyHandler = (sender, id) => {
                    assemblyInstanceIds.Add(id);
                };

                SplitIntEvents.InternalAssemblyInstanceCreated += internalAssemblyHandler;
                // Assemblies are created after the split transaction has been committed, so they
                // are built from parts that are already saved.
                createAssemblies(document, createdWallParts, createdFloorParts);
                SplitIntEvents.InternalAssemblyInstanceCreated -= internalAssemblyHandler;

                SplitIntEvents.OnSplit(document, origSelElemIds, assemblyInstanceIds);

                return CmdResult.Succeeded;
            } finally {
                // The finally block runs on every exit path, including cancel, error and
                // exceptions, so these global settings are always restored after the split.
                ItGlobals.IsUpdaterActive = true;
                IItExternalCommand.ignoreList.Remove(BuiltInFailures.DPartFailures.DeletingDPartWillDeleteAllPartsWarning);
            }
        }

        /// <summary>
        /// This method takes in account if the selected element has a floor or a hostFloor parts as a
        /// main element to add this floor as a selected Slab and the main element
        /// </summary>
        /// <param name="selectedElements"> the selected elements by the user</param>
        /// <param name="selectedSlabsIds">a list of Ids of a slab which contain the selected floor element </param>
        /// <param name="slabsAsMainElementsIds">a list of Ids of a slab which contain the floor or the hostFloor as a main part</param>
        private static void collectSlabs(List<Element> selectedElements, ISet<ElementId> selectedSlabsIds, ISet<ElementId> slabsAsMainElementsIds) {

            // 1) Add the Ids of the elements selected in the list if the element type is a floor
            // and the floor is structural
            var floorElements = (from elem in selectedElements.OfType<Floor>()
                                 where 1 == elem.get_Parameter(BuiltInParameter.FLOOR_PARAM_IS_STRUCTURAL).AsInteger()
                                 select elem);
            // A SortedSet with the ElementId comparer already drops duplicates; Distinct only
            // removes them earlier.
            selectedSlabsIds.UnionWith(floorElements.Select(elem => elem.Id).Distinct());

            // Part selections are mapped to their main floor, so several parts of one slab give a
            // single slab id.
            var partFloorOrHostFloor = selectedElements.OfType<Part>().Select(p => new RevitElement<Part>(p)).
                Where(elem => elem.getMainElement() is Floor).
                Where(elem=>1==elem.getMainElement().get_Parameter(BuiltInParameter.FLOOR_PARAM_IS_STRUCTURAL).AsInteger());
            // 2) Add the Ids of the elements selected in the list if the element type is a part and
            // has a main element of type a floor       
            slabsAsMainElementsIds.UnionWith(partFloorOrHostFloor.Select(elem => elem.getMainElement().Id).Distinct());
        }

        /// <summary>
        /// This method removes the selected floors and the selected parts of floors
        /// that have at least one slanted face, since their split is not supported.
        /// </summary>
        /// <param name="selectedElements">selected elements by the user</param>
        private static void removeUnsupportedSelectedElements(ref List<Element> selectedElements) {
            // Not supported shared layers parts
            var selFloors = selectedElements.OfType<Floor>().Select(floor => floor.Id);
            // Both plain floors and parts of floors are removed only when they also have a slanted
            // face relative to the Z axis; walls and wall parts are never filtered here.
            var partFloorOrHostFloor = selectedElements.OfType<Part>().Select(p => new RevitElement<Part>(p)).
                Where(part => part.getMainElement() is Floor).
                Select(part => part.Id);

            // Store the parts of floors and the floors that we don't want to allow to split
            var allFilteredIds = partFloorOrHostFloor.ToList();

            allFilteredIds.AddRange(selFloors);

            selectedElements.RemoveAll(elem =>
                allFilteredIds.Contains(elem.Id) && elem.HasAtLeastOneSlantedFace(ItGeVector3d.kZAxis, true));

        }

        /// <summary>
        /// Split the selected element according to its type w.r.t. the main element
        /// </summary>
        /// <param name="splitInfo">information about the element to split</param>
        /// <param name="createdWallParts">list of Ids of the created parts after the split of a wall</param>
        /// <param name="createdFloorParts">list of Ids of the created parts after the split of a floor</param>
        private static ItSplit.Result split(SplitInfo splitInfo, List<ElementId> createdWallParts, List<ElementId> createdFloorParts) {
            ItSplit.Result status = ItSplit.Result.OK;

            switch (splitInfo.SplitType) {
                case SplitElementType.Wall:
                    status = splitWall(splitInfo, createdWallParts);
                    break;
                case SplitElementType.Floor:
                    status = splitSlab(splitInfo, createdFloorParts);
                    break;
                case SplitElementType.WallPart:
                    status = splitWall(splitInfo, createdWallParts);
                    // The selected part is added as well as the new pieces, because it is kept and
                    // needs an assembly too. This keeps the split pieces and the original part
                    // together.
                    createdWallParts.Add(splitInfo.SelectedElement.Id);
                    break;
                case SplitElementType.FloorPart:
                    status = splitSlab(splitInfo, createdFloorParts);
                    createdFloorParts.Add(splitInfo.SelectedElement.Id);
                    break;
            }

            return status;
        }

        /// <summary>
        /// Show the slab properties dialog for the selected slabs and the slabs without slab data
        /// </summary>
        /// <param name="document">document which contains the slabs</param>
        /// <param name="selectedSlabsIds">Ids of the selected floors</param>
        /// <param name="slabsAsMainElementsIds">Ids of the floors which are the main element of selected parts</param>
        /// <param name="bSplitSlabs">set to false if the user does not want to split the slabs</param>
        private static CmdResult TransferInfoOrShowDialog(Document document, ISet<ElementId> selectedSlabsIds, ISet<ElementId> slabsAsMainElementsIds, ref bool bSplitSlabs) {
            CmdResult result = CmdResult.Succeeded;
            List<Element> slabsWithoutData = new List<Element>();
            List<Element> slabsWithData = new List<Element>();

            IEnumerable<Floor> mainFloors = slabsAsMainElementsIds.Select(id => document.GetElement(id)).OfType<Floor>();
            // Main floors without slab data go to the dialog so their data can be set. Floors that
            // already have data keep it and are not shown.
            mainFloors.split<Element>(slab => slab.load<ItSlab>(ItBase.guid) == null, out slabsWithoutData, out slabsWithData);

            IEnumerable<Floor> selectedFloors = selectedSlabsIds.Select(id => document.GetElement(id)).OfType<Floor>();

            // When no part main floors exist, only the directly selected floors are shown; an
            // empty list shows no dialog.
            if (mainFloors.any()) {
                List<Element> slabs = selectedFloors.ToList<Element>();
                foreach (Element slab in slabsWithoutData) {
                    slabs.Add(slab);
                }

                if (CmdResult.Cancelled == showSlabDialog(slabs, ref bSplitSlabs)) {
                    return CmdResult.Cancelled;
                }
            } else if (CmdResult.Cancelled == showSlabDialog(selectedFloors.ToList<Element>(), ref bSplitSlabs)) {
                return CmdResult.Cancelled;
            }

            return result;
        }

        /// <summary>
        /// Show the slab properties dialog if there are slabs
        /// </summary>
        /// <param name="slabs">slabs to show in the dialog</param>
        /// <param name="bSplitSlabs">set to false if the user does not confirm the dialog</param>
        private static CmdResult showSlabDialog(List<Element> slabs, ref bool bSplitSlabs) {
            if (!slabs.any()) {
                return CmdResult.Succeeded;
            }

            DlgSlabProperties dialog = DlgSlabProperties.Create(slabs);
            // If the dialog cannot be created, this is treated the same as the user cancelling.
            System.Windows.Forms.DialogResult dialogResult = dialog != null
                ? dialog.ShowDialog()
                : System.Windows.Forms.DialogResult.Cancel;

            if (dialogResult == System.Windows.Forms.DialogResult.Cancel) {
                return CmdResult.Cancelled;
            }

            // Any result other than OK or Cancel keeps the command running but turns off slab
            // splitting for every selected slab.
            if (dialogResult != System.Windows.Forms.DialogResult.OK) {
                bSplitSlabs = false;
            }

            return CmdResult.Succeeded;
        }

        /// <summary>
        /// Create the assemblies for the parts created by the split.
        ///
        /// This is only done if createdWallParts or createdFloorParts is not empty.
        /// </summary>
        /// <param name="document">document in which we are doing the split</param>
        /// <param name="createdWallParts">list of Ids of the created parts after the split of a wall</param>
        /// <param name="createdFloorParts">list of Ids of the created parts after the split of a floor</param>
        internal static void createAssemblies(Document document, List<ElementId> createdWallParts, List<ElementId> createdFloorParts) {
            if (createdWallParts.Count > 0 || createdFloorParts.Count > 0) {
                // Wall and floor part ids are merged into one sorted set, so one id is never
                // listed twice.
                ISet<ElementId> createds = new SortedSet<ElementId>(RvtComparer.ElementIdComparer);
                foreach (ElementId splittedId in createdWallParts) {
                    createds.Add(splittedId);
                }

                foreach (ElementId splittedId in createdFloorParts) {
                    createds.Add(splittedId);
                }

                new CreatorToDoList(document) {
                    newElements = createds,
                    stage = ExecutingCommand.Split
                }.run();
            }
        }

        /// <summary>
        /// Method to split a slab element.
        /// </summary>
        /// <param name="splitInfo">information about the slab to split and the user selection</param>
        /// <param name="createdFloorParts">list of ids of the created parts with the split</param>
        private static ItSplit.Result splitSlab(SplitInfo splitInfo, List<ElementId> createdFloorParts) {
            ItSplit.Result status = ItSplit.Result.OK;

            Floor floor = splitInfo.MainElement as Floor;
            Element el = splitInfo.SelectedElement;

            //If the floor is not structural
            if (1 != floor.get_Parameter(BuiltInParameter.FLOOR_PARAM_IS_STRUCTURAL).AsInteger()) {
                // A non-structural floor is never split. Answering Yes skips it with OK; any other
                // answer cancels the whole command.
                if (new ModalDialog(RalraNia.Localisation.Localise("msgTitleFloorNotStructural")) {
                        MainInstruction = RalraNia.Localisation.Localise("msgTextFloorNotStructural"),
                        CommonButtons = ModalDialogButtons.YesNo,
                        MainContent = RalraNia.Localisation.Localise("msgQuestionFloorNotStructural")
                    }.Show() is not ModalDialogResult.Yes) {
                    return ItSplit.Result.CANCEL;
                } else {
                    return status;
                }
            }
            //if the floor is structural and the user selected to split the slabs
            if (splitInfo.SplitSlabs) {
                ItSplitSlab splitSlab = null;
                ItSlab slab = floor.load<ItSlab>(ItBase.guid);

                // A floor with no slab data is left unsplit and returns OK.
                if (slab != null) {
                    if (slab is ItSlabHC) {
                        splitSlab = new ItSplitSlabHC();
                    } else if (slab is ItSlabSD) {
                        splitSlab = new ItSplitSlabSD();
                    } else if (slab is ItSlabGD) {
                        splitSlab = new ItSplitSlabGD();
                    }

                    // If the slab data is none of the three known kinds, splitSlab stays null
                    // here.
                    var canSplitStatus = splitSlab.canSplit(el);
                    if (canSplitStatus == CanSplitResult.Ok) {
                        // Slabs are split by their own slab data, so an empty reference list is
                        // passed; the user's references are used only for walls.
                        status = splitSlab.splitElement(el, [], ref createdFloorParts);
                    } else {
                        status = handleSplitErrors(canSplitStatus, el);
                    }
                }
            }

            return status;
        }

        /// <summary>
        /// Method to split a wall element.
        /// </summary>
        /// <param name="splitInfo">information about the wall to split, the references and the user selection</param>
        /// <param name="createdWallParts">list of ids of the created parts with the split</param>
        private static ItSplit.Result splitWall(SplitInfo splitInfo, List<ElementId> createdWallParts) {
            ItSplit.Result status = ItSplit.Result.OK;

            Wall wall = splitInfo.MainElement as Wall;
            Element el = splitInfo.SelectedElement;
            SplitElementType splitType = splitInfo.SplitType;

            if (!wall.isStructural()) {
                if (new ModalDialog(RalraNia.Localisation.Localise("msgTitleWallNotStructural")) {
                        MainInstruction = RalraNia.Localisation.Localise("msgTextWallNotStructural"),
                        CommonButtons = ModalDialogButtons.YesNo,
                        MainContent = RalraNia.Localisation.Localise("msgQuestionWallNotStructural")
                    }.Show() is not ModalDialogResult.Yes) {
                    return ItSplit.Result.CANCEL;
                } else {
                    return status;
                }
            }

            // we can split if the sum of the covers is less than the width of the wall
            double dExteriorCover = default;
            double dInteriorCover = default;
            // The non-short-circuit operator is used so both out parameters are always set. The
            // width check runs if either cover was found; a missing cover counts as zero. For
            // example, a width of 0.6 with covers of 0.3 and 0.3 leaves zero and is rejected.
            if ((wall.getExteriorRebarCover(out dExteriorCover) | wall.getInteriorRebarCover(out dInteriorCover))
                && (wall.Width - dExteriorCover - dInteriorCover).Le(0d, -1d)) {
                ItFailures.PostFailure(ItFailures.WidthLessThanCovers, wall.Id);
                return ItSplit.Result.CANCEL;
            }

            //obtain the reference planes, we need this in order to know how to divide the wall, cuz a wall can have a sloped reference line or splittedPlane
            List<ElementId> referencesIds = getReferencePlanes(splitInfo.References, wall);

            ProductType productType = wall.WallType.getProductType();

            // Solid walls split all layers. A selected sandwich or double wall splits only its
            // outer layer, and a selected part of such a wall uses simple part creation.
            ItPartsToDivide elementsToDivide = productType == ProductType.Wall
                                                    ? new ItPartsToDivide(PartCreationType.ALLLAYERS)
                                                    : splitType == SplitElementType.Wall
                                                        ? new ItPartsToDivide(PartCreationType.ONLYOUTERLAYER)
                                                        : new ItPartsToDivide(PartCreationType.SIMPLEPARTCREATION);
            // The variable is declared dynamic because the three split wall classes are called
            // through the same splitElement method.
            dynamic splitWall = null;
            if (DbgModesContainer.ValidElement(productType)) {
                switch (productType) {
                    case var _ when productType == ProductType.Wall:
                        splitWall = new ItSplitWallSD(elementsToDivide);
                        break;
                    case var _ when productType == ProductType.Sandwich:
                        splitWall = new ItSplitWallSW(elementsToDivide);
                        break;
                    case var _ when productType == ProductType.Double: //PD/CB
                        splitWall = new ItSplitWallDB(elementsToDivide);
                        break;
                }
            }

            // Product types that are unknown or not enabled post a failure and return
            // NOTVALIDSPLIT, so the element stays unsplit and the command goes on.
            if (splitWall == null) {
                ItFailures.PostFailure(ItFailures.UnknownPrecastElementType, wall.Id);
                status = ItSplit.Result.NOTVALIDSPLIT;
            } else {
                status = splitWall.splitElement(el, referencesIds, ref createdWallParts);
            }

            return status;
        }

        /// <summary>
        /// Identify what kind of element is the selected element wrt to the main one
        /// </summary>
        /// <param name="element">selected element by the user (i.e. floor, wall, part, curtainWallPart)</param>
        /// <param name="main">main element which relates to the selected by the user (i.e floor or wall)</param>
        /// <param name="splitType">enum value that indicates the type of element</param>
        private static void identifyElemType(Element element, ref Element main, ref SplitElementType splitType) {
            if (element is Floor) {
                splitType = SplitElementType.Floor;
                main = element as Floor;
            } else if (element is Wall && (element as Wall).CurtainGrid == null) {
                splitType = SplitElementType.Wall;
                main = element as Wall;
            } else if (element is Part) {
                Element mainElem = new RevitElement<Part>(element as Part).getMainElement();
                if (mainElem is Floor) {
                    splitType = SplitElementType.FloorPart;
                    main = mainElem as Floor;
                } else if (mainElem is Wall) {
                    splitType = SplitElementType.WallPart;
                    main = mainElem as Wall;
                }
            }
        }

        /// <summary>
        /// Method which handle the split errors found according to the type of the product
        /// </summary>
        /// <param name="canSplit">CanSplitResult enum which reflects if an element can be split or not and why</param>
        /// <param name="element">element to split</param>
        private static ItSplit.Result handleSplitErrors(CanSplitResult canSplit, Element element) {
            ItSplit.Result res = ItSplit.Result.OK;
            // The lambda writes the result into res; codes that are not handled leave res as OK.
            Action<FailureDefinitionId, ItSplit.Result> postFailureIfErrorFound = (FailureDefinitionId failId, ItSplit.Result CmdResult) => {
                ItFailures.PostFailure(failId, element.Id);
                res = CmdResult;
            };

            switch (canSplit) {
                case CanSplitResult.WrongElementHeight:
                    postFailureIfErrorFound(ItFailures.HCHeightInvalid, ItSplit.Result.NOTVALIDSPLIT);
                    break;
                case CanSplitResult.WrongSideSizes:
                    postFailureIfErrorFound(ItFailures.HCSlabBadTemplate, ItSplit.Result.ERROR);
                    break;
                default:
                    break;
            }

            return res;
        }

        /// <summary>
        /// Make en entire document's list of floors and walls, their parts visible
        /// </summary>
        /// <param name="document">document which contains the views</param>
        private static void makePartsVisible(Document document) {
            FilteredElementCollector itemCollector = new FilteredElementCollector(document);
            itemCollector.WhereElementIsNotElementType();
            itemCollector.OfClass(typeof(View));
            // Views in assemblies and views that show parts only are left unchanged, so those
            // settings are kept.
            foreach (View view in itemCollector.ToElements().LooseCast<View>()
                .Where(view => !view.IsTemplate)
                .Where(view => !view.AssemblyInstanceId.isValid())
                .Where(view => view.PartsVisibility != PartsVisibility.ShowPartsOnly)) {
                try {
                    view.PartsVisibility = PartsVisibility.ShowPartsAndOriginal;
                } catch (Exception setViewVisibilityException) {
                    setViewVisibilityException.unused();
                    //Probably not an error. Revit does not allow this to be set for certain types of views.
                }
            }
        }

        /// <summary>
        /// Obtain the assemblies associated to parts
        /// </summary>
        /// <param name="document">document which contains the presented elements</param>
        /// <param name="partIds">Ids of the parts to loop an find assemblies</param>
        /// <param name="assemblyIds"> a list of assembly Ids, where the found associated assemblies are going to be appended</param>
        private static void GetAssemblies(Document document, ICollection<ElementId> partIds, List<ElementId> assemblyIds) {
            foreach (ElementId id in partIds) {
                Element partElement = document.GetElement(id);
                if (partElement != null && partElement.AssemblyInstanceId.isValid()) {
                    assemblyIds.Add(partElement.AssemblyInstanceId);
                }
            }
        }

        /// <summary>
        /// Delete the assemblies, rebars and loose assembly dims associated with the selected element
        /// </summary>
        /// <param name="document">document which contains the presented objects</param>
        /// <param name="partIds">List of Ids the division level parts </param>
        private static void DeleteAssemblyElems(Document document, ICollection<ElementId> partIds) {
            foreach (ElementId id in partIds) {
                ElementsRemoval removal = new ElementsRemoval(document.GetElement(id));
                // All XDataType values are passed, so every kind of generic data linked to the
                // part is deleted.
                XDataType[] genericDataObjectTypes = Enum.GetValues(typeof(XDataType)).Cast<XDataType>().ToArray();
                removal.execute(ProcessType.Delete, genericDataObjectTypes);
                removal.execute(ProcessType.XData, ElementsRemoval.genericObjLst);
            }
        }

        /// <summary>
        /// Disassemble the assemblies
        /// </summary>
        /// <param name="document">document which contains the assemblies</param>
        /// <param name="assemblyIds">Ids of the assemblies who going to be disassembled</param>
        private static void Dissasemble(Document document, List<ElementId> assemblyIds) {
            foreach (ElementId id in assemblyIds) {
                if (document.GetElement(id) is AssemblyInstance assembly) {
                    assembly.Disassemble();
                }
            }
        }

        /// <summary>
        /// Its the Id of the part or the Parts in the whole Assembly
        /// </summary>
        /// <param name="elem">element selected for the split</param>
        /// <param name="partIds">List of Ids the division level parts</param>
        /// <param name="bDeletePart">bool to indicate if the parts are to be deleted</param>
        private static void GetPartsToProcess(Element elem, out ICollection<ElementId> partIds, out bool bDeletePart) {
            // Parts that are directly associated with the element are deleted. When the selection
            // is itself a division part, it is kept and only reprocessed.
            bDeletePart = true;

            //Remove the element parts
            partIds = PartUtils.GetAssociatedParts(elem.Document, elem.Id, true, true);
            // Having no associated parts means the element is a leaf part, or it has no parts at
            // all.
            if (partIds.none()) {
                RevitElement<Part> part = elem as Part;

                // A non-part element with no parts has nothing to process, so partIds stays empty.
                if (part.isNull()) {
                    return;
                }

                // Sandwich and double walls store their layers as neighbouring parts, so all of
                // those layers are cleared together.
                if (elem.productType() == ProductType.Double || elem.productType() == ProductType.Sandwich) {
                    partIds = part.NeighborLayerParts().ToList();
                }

                partIds.Add(part.Id);

                bDeletePart = false;
            }
        }

        /// <summary>
        /// delete the parts and their neighbor if its a double wall or a sandwich wall
        /// </summary>
        /// <param name="document">document which contains the selected elements</param>
        /// <param name="selectedElements">the selected elements in the split command</param>
        private static void deleteOldElements(Document document, IEnumerable<Element> selectedElements) {
            foreach (Element element in selectedElements) {
                if (element.isInvalid())
                    continue;

                GetPartsToProcess(element, out ICollection<ElementId> partIds, out bool bDeletePart);
                List<ElementId> assemblyIds = new List<ElementId>();
                // Assembly ids must be read before the data removal and disassembly below, because
                // these steps remove the links between the parts and their assemblies.
                GetAssemblies(document, partIds, assemblyIds);
                DeleteAssemblyElems(document, partIds);
                Dissasemble(document, assemblyIds);
                // The part shapes are reset before deletion so that cutters made by the earlier
                // split do not leave openings in the host.
                ResetPartsShape(document, partIds);

                // The non-short-circuit and operator still gives the right result here, because
                // both operands are plain bools.
                if (partIds.Count > 0 & bDeletePart) {
                    document.Delete(partIds);
                }
            }

            // Regeneration makes the deletions take effect before the remaining elements are
            // checked for validity.
            document.Regenerate();
        }

        /// <summary>
        /// reset the parts shape, required to avoid host opening due to the cutters made in the walls/slabs
        /// </summary>
        /// <param name="document">document which contains the objects</param>
        /// <param name="partIds">list of Ids of the parts</param>
        private static void ResetPartsShape(Document document, ICollection<ElementId> partIds) {
            foreach (ElementId id in partIds) {
                if (document.GetElement(id) is Part part) {
                    part.ResetPartShape();
                }
            }
        }

        /// <summary>
        /// Get the list of grid planes that are on same direction (wrt wall) and same plane (or inside) of the selected wall
        /// </summary>
        /// <param name="references">grids and reference planes selected by the user</param>
        /// <param name="wall">wall to split</param>
        private static List<ElementId> getReferencePlanes(List<Element> references, Wall wall) {
            ItGeVector3d wallDir = wall.direction();
            ItGeVector3d wallNormal = wall.normal();
            List<ElementId> refPlanesInWall = new List<ElementId>();

            foreach (Element el in references) {
                if (el is ReferencePlane refPlane) {
                    // the ref planes must be in the same direction or inside the right wall

                    if (wallDir.isParallelTo(refPlane.GetPlane().Normal.asVector(), null) ||
                        wallNormal.isParallelTo(refPlane.GetPlane().Normal.asVector(), null)) {
                        refPlanesInWall.Add(refPlane.Id);
                    }
                }else if(el is Grid grid) {
                    refPlanesInWall.Add(grid.Id);
                }
            }

            return refPlanesInWall;
        }
    }
}
