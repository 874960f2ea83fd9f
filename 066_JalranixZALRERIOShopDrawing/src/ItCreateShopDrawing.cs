/*
 * Builds a shop drawing sheet for one assembly in Revit. It creates a sheet from a title-block
 * template and reads the template's nested placeholder instances into mapViewLinkedData. It then
 * creates a detail section, 3D view or schedule for each placeholder and places them as viewports.
 * Create runs three transactions in order: PrepareShopDrawing commits the sheet and views;
 * CreateTemporaryDetailingAndMeasureResults dimensions and tags, measures the annotated extents,
 * then rolls everything back; a final transaction sets scales, redoes dimensions and tags with the
 * measured margins, moves viewports and stores the sheet id on the assembly type.
 * mapViewLinkedData and mSheetData are the state shared by every step. ShopDrawingIntEvents fire
 * around each stage and can skip it, in which case the matching "done" event still fires.
 */
using Jalranix.ZALRERIO.Config;
using Jalranix.ZALRERIO.Dimensioning;
using Jalranix.ZALRERIO.Exceptions;
using Jalranix.ZALRERIO.Extensions;
using Jalranix.ZALRERIO.Geometry;
using Jalranix.ZALRERIO.ShopDrawing.Events;
using Jalranix.ZALRERIO.UserInterface;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

using RalraNia;
using MivoVel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

using ApplicationException = System.ApplicationException;
using ArgumentException = Autodesk.Revit.Exceptions.ArgumentException;
using InvalidOperationException = Autodesk.Revit.Exceptions.InvalidOperationException;


namespace Jalranix.ZALRERIO.ShopDrawing
{
    internal abstract class ItCreateShopDrawing
    {
        /// <summary>
        /// Transaction name for the two committed transactions, in Create and PrepareShopDrawing;
        /// the measuring pass opens its own transaction under a different name.
        /// </summary>
        private const string _JALRANIX = "JALRANIX";
        /// <summary>
        /// Name given to viewToDelete when checkExistingSheet overwrites existing views; the view
        /// is renamed rather than deleted there.
        /// </summary>
        private const string _sTempViewToDelete = "TempViewToDelete";


        /// <summary>
        /// Holds the created sheet, its Outline (SheetBoundBox) and the title-block symbol. It is
        /// filled in PrepareShopDrawing and read by every placement and event call, and all
        /// viewport and schedule positions are offsets from SheetBoundBox.Min.
        /// </summary>
        protected SheetData mSheetData { get; set; }
        /// <summary>
        /// Built from the title-block instance in PrepareShopDrawing and handed to every
        /// ShopDrawingIntEvents call; it is null until PrepareShopDrawing reaches that step.
        /// </summary>
        private TemplateData TemplateData { get; set; }

        /// <summary>
        /// Looked up once per instance so that each created 2D and 3D view can have its parts made
        /// visible.
        /// </summary>
        private readonly Category mPartsCategory;
        public ElementId idAssembly => assembly.Id;

        protected AssemblyInstance assembly { get; }
        protected RevitElement<Part> part { get; }
        protected Document doc { get; }
        protected ProductType productType { get; }
        /// <summary>
        /// Keyed by the name of each placeholder sub-component of the title block, with "2"
        /// appended on a name clash. Each value collects the view, viewport, template name,
        /// template positions, measured extents and role flags of one slot.
        /// </summary>
        protected Dictionary<string, ViewportData> mapViewLinkedData { get; }

        /// <summary>
        /// Fails at once with a localised ItException when no assembly is given. It clears cached
        /// geometry for the assembly and, when one is found, its part, before any solids or extents
        /// are read for this drawing.
        /// </summary>
        protected ItCreateShopDrawing(AssemblyInstance instance, ProductType productType)
        {
            if (instance == null)
            {
                throw new ItException(Localisation.Localise("errorMessageShopDWGNoAssemblyFound"));
            }


            this.productType = productType;
            assembly = instance;
            ItGeometryCache.resetCache(assembly);
            doc = assembly.Document;

            part = assembly.getPart();
            if (part.isNotNull())
            {
                ItGeometryCache.resetCache(part);
            }

            mPartsCategory = CategoryExtensions.getCategory(BuiltInCategory.OST_Parts, doc);
            mapViewLinkedData = new Dictionary<string, ViewportData>();
            mSheetData = new SheetData();
        }

        /// <summary>
        /// Returns the early result of PrepareShopDrawing unchanged (InvalidElements, Cancelled or
        /// NoTemplate). In that case nothing from the prepare transaction stays in the document,
        /// and newAssemblyView is whatever PrepareShopDrawing left, null if it failed before
        /// createSheet. On success the sheet, views and viewports already exist when the measuring
        /// and final passes start.
        /// </summary>
        public virtual ItShopDrawing.Result Create(View viewToDelete, string userSelectedTemplate, out View newAssemblyView,
                                                          IShopDrawingAPIOptions options)
        {
            // Empties the slot map so a repeated Create on the same object starts only from the
            // placeholders of the new sheet.
            mapViewLinkedData.Clear();


            if (!PrepareShopDrawing(viewToDelete, out newAssemblyView, options, out ItShopDrawing.Result result))
            {
                return result;
            }

            CommandProgressScope.NotifyProgress(true, assembly.Name, 1);
            List<ItSolid> solids;
            // The measuring pass runs in a rolled-back transaction of its own, before the final
            // one. Its returned mounting-part dimension data and the assembly solids are handed to
            // CreateFinalDetailing. The annotated extents it wrote into mapViewLinkedData survive
            // the rollback because they are plain objects.
            var listMountPartsDimensionData = CreateTemporaryDetailingAndMeasureResults(options, out solids);

            // setScaleFactors runs first inside this transaction: it reads the plain extents from
            // PrepareShopDrawing and the annotated extents from the measuring pass, both taken at
            // the initial scale of 40. Only after that are final dimensions and tags created at
            // the chosen scales.
            using (var transaction = ItTransactionManager.Instance.start(doc, _JALRANIX,
                                                                              ErrorHandlerInvalidDimensions.instance))

            {
                //set scalefactors
                setScaleFactors();

                // final run to add all dimensions needed after all geometry has been finished
                CreateFinalDetailing(options, listMountPartsDimensionData, solids);

                // Regenerates so the viewport bounding boxes reflect the new scales, dimensions
                // and tags before the viewports are moved by their sheet boxes.
                doc.Regenerate();
                CommandProgressScope.NotifyProgress(true, assembly.Name, 1);
                // translate our viewports to the final destination
                TranslateViewportsAndScheduleInstancesWithEvents(options);

                //hideViewportFrame
                hideViewportFrame(mSheetData.Sheet);

                //save Sheet Id to assembly type parameter 
                var assemblyType = doc.GetElement(assembly.GetTypeId());
                // Loads the assembly type's stored ItAssembly, or starts a new one when none is
                // stored. Only sheetUid is replaced, so any other stored values are written back
                // as they were.
                var itAssembly = assemblyType.load<ItAssembly>(ItBase.guid, false) ?? new ItAssembly();
                itAssembly.sheetUid = mSheetData.Sheet.UniqueId;
                assemblyType.save(itAssembly, ItBase.guid, false);

                // create Annotation for the center of gravity
                createCenterOfGravitySymbol(options);

                // Commits the scales, final annotations, viewport moves, hidden frames, stored
                // sheet id and centre-of-gravity symbol together.
                transaction.commit();
            }


            // Move the newly created view to the front.
            try
            {
                // Switching the active view happens after the commit. An InvalidOperationException
                // here is swallowed, so the result stays Succeeded even when the sheet cannot be
                // brought to the front.
                var cui = CanvasDocument.GetInstance(doc);
                cui?.SetActiveView(mSheetData.Sheet);
            }
            catch (InvalidOperationException e)
            {
                e.unused();
                // Not much we can do here
            }

            return ItShopDrawing.Result.Succeeded;
        }

        /// <summary>
        /// Runs every setup step in one transaction, and each failure path rolls it back, so no
        /// partial sheet or view stays behind. The order matters: validate the assembly, resolve
        /// existing drawings, pick the template, orient the assembly, create the sheet, read
        /// placeholders, resolve schedule templates, create views, adjust rebar and view settings,
        /// place viewports, then record the plain extents.
        /// </summary>
        private bool PrepareShopDrawing(View viewToDelete, out View newAssemblyView,
                                        IShopDrawingAPIOptions options,
                                        out ItShopDrawing.Result result)


        {
            using (var transaction = ItTransactionManager.Instance.start(doc, _JALRANIX,
                                                                         ErrorHandlerInvalidDimensions.instance))
            {
                // Assigns the out parameter first so the early returns below hand back null.
                newAssemblyView = null;
                if (assembly == null)
                {
                    ItFailures.PostFailure(ItFailures.ShopDrawingInvalidElementsWarning, ElementId.InvalidElementId);
                    transaction.rollback();
                    result = ItShopDrawing.Result.InvalidElements;
                    return false;
                }

                // An assembly without solids is refused with the same warning as a missing
                // assembly, but posted on the assembly's id.
                if (assembly.getSolids().none())
                {
                    ItFailures.PostFailure(ItFailures.ShopDrawingInvalidElementsWarning, assembly.Id);
                    transaction.rollback();
                    result = ItShopDrawing.Result.InvalidElements;
                    return false;
                }


                // in case we have an existing view of the same sort remove it.
                result = checkExistingSheet(viewToDelete, options);

                // Cancelled from the dialog or options rolls back; colliding views are only
                // deleted on the overwrite path, which returns Succeeded.
                if (result != ItShopDrawing.Result.Succeeded)
                {
                    transaction.rollback();
                    return false;
                }


                // The template comes from the options' symbol id when given, otherwise from
                // configuration; getTemplate has already posted any failure when it returns null.
                mSheetData.Template = getTemplate(options);
                if (mSheetData.Template == null)
                {
                    transaction.rollback();
                    result = ItShopDrawing.Result.NoTemplate;
                    return false;
                }

                // The assembly is re-oriented before any view exists, so the assembly views
                // created below follow the new transform.
                setAssemblyTransformation(assembly, part, options);

                createSheet(options, out newAssemblyView, mSheetData.Template);
                // The symbol's bounding box with no view supplies the origin against which
                // placeholder locations are turned into offsets.
                var boxTemplate =  mSheetData.Template.GetBoundingBox(null);

                // Regeneration lets the title-block instance placed by CreateSheet be found by the
                // collector that follows.
                doc.Regenerate();

                // May be null; GetViewportPositionsFromTemplate then adds no slots and the sheet
                // gets no views.
                var sheetFamilyInstance = GetSheetFamilyInstance();

                TemplateData = TemplateData.Create(sheetFamilyInstance);
                // Placeholders must be in mapViewLinkedData before checkScheduleTemplates runs,
                // because it only looks at the schedule slots found here.
                GetViewportPositionsFromTemplate(sheetFamilyInstance, TemplateData, boxTemplate);

                // first go thru all schedule viewports and assure that their templates are close to the one driving!

                checkScheduleTemplates();


                // here we create an own struct which holds all infos about sheets and view relationships.
                // currently there is an pitfall that assemblies will have a FALSE storage slot of AssemblyType
                var viewData = new ItShopDrawingView
                {
                    ownerSheet = mSheetData.Sheet.Id.Value,
                    uniqueOwnerSheet = mSheetData.Sheet.UniqueId,
                    ownerAssemblyType = assembly.GetTypeId().Value,
                    uniqueOwnerAssemblyType = doc.GetElement(assembly.GetTypeId()).UniqueId
                };
              

                // The viewData record carries the sheet and assembly type ids and is saved on
                // every created view and schedule; checkExistingSheet matches its
                // uniqueOwnerAssemblyType to find these views on a later run.
                createViewsAndSchedules(viewData, options);
                // Regenerates so the new views can be queried for category visibility in
                // checkFor_RebarOnlyView.
                doc.Regenerate();

                // The three calls adjust slot roles and view settings before viewports are placed:
                // swapping dimension and rebar roles, obscuring rebar, then crop and detail level.
                checkFor_RebarOnlyView();
                setRebarObscurred();
                hideNeighbourViews();

                // Viewports are placed only after all views exist. The
                // getViewportDimensions(false) call that follows stores the bare viewport boxes in
                // mViewportExtents, the baseline the later annotated boxes are compared with.
                createViewPorts();
                // recalculate bounding boxes for the viewports
                getViewportDimensions(false);

                // Commits the sheet, views, schedules and viewports so the measuring pass can open
                // its own transaction on top of them.
                transaction.commit();
            }

            return true;
        }

        /// <summary>
        /// Searches every title-block instance in the document, not just those on the new sheet,
        /// and takes the first whose Name matches the template symbol's Name; it returns null when
        /// none matches.
        /// </summary>
        private FamilyInstance GetSheetFamilyInstance()
        {
            var spe = new FilteredElementCollector(doc);
            spe.WhereElementIsNotElementType();
            spe.OfClass(typeof(FamilyInstance));
            spe.OfCategory(BuiltInCategory.OST_TitleBlocks);
            IList<FamilyInstance> instances = spe.ToElements().OfType<FamilyInstance>().ToList();
            FamilyInstance sheetFamilyInstance = instances.FirstOrDefault(inst => inst.Name == mSheetData.Template.Name);


            return sheetFamilyInstance;
        }

        /// <summary>
        /// Repeats the detailing of the measuring pass, now committed and with isFinalRun true. The
        /// margins are recomputed from freshly measured annotated boxes against the plain boxes
        /// kept since PrepareShopDrawing.
        /// </summary>
        private void
        CreateFinalDetailing(IShopDrawingAPIOptions options,
                             List<ItMountingPartDimensionData> listMountPartsDimensionData,
                             List<ItSolid> solids)
        {
            var rebarData = getRebarViewData();
            // Reinforcement annotation runs only when hasBrarerio finds its folder and some slot
            // with a view is flagged mCreateRebarAnnotation.
            if (hasBrarerio() && rebarData.isNotNull())
            {
                createReinforcementAnnotation(rebarData.mView, true);
            }


            // A handler that sets the stop flag skips all final dimensions and tags.
            // OnDetailedViews is still raised so listeners see the stage close.
            var stopProce = false;
            ShopDrawingIntEvents
               .OnDetailingViews(assembly, options, mSheetData.Sheet.Id, TemplateData, true, out stopProce);
            if (stopProce)
            {
                ShopDrawingIntEvents.OnDetailedViews(assembly, options, mSheetData.Sheet.Id, TemplateData, true);
                return;

            }



            // Measures the annotated boxes again at the current state, after setScaleFactors, so
            // the margins below match the final scale.
            getViewportDimensions(withDescription: true);
            var mainViewData = FindMainViewData();
            // Each delta is annotated minus plain extent of the main viewport, all zero when no
            // main viewport exists. Example: plain Min.X 0.10 and annotated Min.X 0.08 give
            // deltaLeft -0.02, and plain Max.X 0.50 with annotated 0.53 gives deltaRight 0.03.
            var  mainViewportIsValid = mainViewData.isNotNull() && mainViewData.mViewport.isNotNull();
            var deltaLeft = mainViewportIsValid
                            ? mainViewData.mViewportExtentsAnnotated.Min.X - mainViewData.mViewportExtents.Min.X
                            : 0;
            var deltaBottom = mainViewportIsValid
                              ? mainViewData.mViewportExtentsAnnotated.Min.Y - mainViewData.mViewportExtents.Min.Y
                              : 0;
            var deltaRight = mainViewportIsValid
                             ? mainViewData.mViewportExtentsAnnotated.Max.X - mainViewData.mViewportExtents.Max.X
                             : 0;
            var deltaTop = mainViewportIsValid
                           ? mainViewData.mViewportExtentsAnnotated.Max.Y - mainViewData.mViewportExtents.Max.Y
                           : 0;
            // Dimension part data should not be reused across calls, because the AssociatedDimLineCreated flag exists in part data
            // AssemblySplitUtils.CreateFrontAndBackView re-uses part data and that causes errors.
            ItListMountingPartDimensionData.resetAssociatedDimLineCreated(listMountPartsDimensionData);
            // Uses the mounting-part data gathered in the measuring pass with its dim-line flags
            // reset just above, and the solids returned from that pass.
            createDimensionsInViews(solids, listMountPartsDimensionData, deltaLeft, deltaRight, deltaTop, deltaBottom,
                                    options, true);

            // Tags are added after dimensions, in the main 2D view only; createTagsInViews is
            // where that selection is made.
            createTagsInViews(options, true);

            // tags and dims are changing the boundingbox in a undesired manner so reax foe the final one.
            ItGeometryCache.ResetShopDrawingBoundingBoxes(doc);

            // Fires whether or not any dimensions or tags were created in this pass.
            ShopDrawingIntEvents.OnDetailedViews(assembly, options, mSheetData.Sheet.Id, TemplateData, true);

        }

        /// <summary>
        /// Everything this method adds to the document is undone by the rollback at its end. What
        /// survives is the returned dimension data, the solids, and the extents written into
        /// ViewportData objects, which are managed objects outside the document. Its purpose is to
        /// learn how far annotations grow beyond each viewport.
        /// </summary>
        private List<ItMountingPartDimensionData> CreateTemporaryDetailingAndMeasureResults(IShopDrawingAPIOptions options,
                                                                                             out List<ItSolid> solids)
        {
            using (var transaction = ItTransactionManager.Instance.start(doc, "rollmeback"))
            {
                // first we add reinforcements to get a more reliable overall bounding box .... only necessary for brarerio
                var rebarData = getRebarViewData();
                // Rebar annotation is added first so the measured boxes already include it, under
                // the same hasBrarerio condition as the final pass.
                if (hasBrarerio() && rebarData.isNotNull())
                {
                    createReinforcementAnnotation(rebarData.mView, false);
                }

                // Regenerates so viewport boxes include anything just added before they are
                // measured.
                doc.Regenerate();
                // These annotated boxes only feed the margin deltas of this pass; they are
                // overwritten again at the end of the method.
                getViewportDimensions(withDescription: true);


                //we need to calculate the detailling (dimension and tags) differently for left,right, and top,bottom,
                //because of the translation to the sheet we need the delta margin left and delta margin top but not the right/bottom value.
                var mainViewData = FindMainViewData();
                // Same margin computation as the final pass, all zero without a main viewport.
                var mainViewportIsValid = mainViewData.isNotNull() && mainViewData.mViewport.isNotNull();
                var deltaLeft = mainViewportIsValid
                                ? mainViewData.mViewportExtentsAnnotated.Min.X - mainViewData.mViewportExtents.Min.X
                                : 0;
                var deltaBottom = mainViewportIsValid
                                  ? mainViewData.mViewportExtentsAnnotated.Min.Y - mainViewData.mViewportExtents.Min.Y
                                  : 0;
                var deltaRight = mainViewportIsValid
                                 ? mainViewData.mViewportExtentsAnnotated.Max.X - mainViewData.mViewportExtents.Max.X
                                 : 0;
                var deltaTop = mainViewportIsValid
                               ? mainViewData.mViewportExtentsAnnotated.Max.Y - mainViewData.mViewportExtents.Max.Y
                               : 0;

                // collect all necessary data for the dimensioning and tagging
                // First only measure distances so we store i an extra list all data until we future try create the final dims
                // the reason is that we are not able to set the right offset and Location for the textfields without knowing
                // the rough outline

                // create a map of the ECS of all relevant views based on parts coordinate system
                var mapMatWcsToEcsView = new Dictionary<View, ItGeMatrix3d>();
                // Only slots with a 2D, non-schedule view get an ECS entry, so 3D views and
                // schedules never take part in mounting-part measuring.
                var valideView = mapViewLinkedData.Where(n => n.Value.mView.isNotNull() && !n.Value.mIs3DView && !n.Value.mIsSchedule);

                foreach (var ecsOfView in valideView)
                {
                    // Add needs each View to appear once; each slot here owns the view createView
                    // made for it.
                    mapMatWcsToEcsView.Add(ecsOfView.Value.mView, ecsOfView.Value.mView.getEcsInverse());
                }


                // Produces one dimension-data record per top-level mounting part, expressed in the
                // coordinate system of every view in the map.
                getDimensionData(mapMatWcsToEcsView, out var listOfMountPartDimData);


                // going for all parts to cut holes into the solids (we will use it for splitted parts views)
                solids = assembly.getSolids();


                bool stopProcess;
                ShopDrawingIntEvents
                   .OnDetailingViews(assembly, options, mSheetData.Sheet.Id, TemplateData, false, out stopProcess);
                // When a handler stops this stage, no temporary dimensions or tags are created, so
                // the annotated boxes below equal the plain ones and the scale fit gets no margin.
                if (!stopProcess)
                {
                    createDimensionsInViews(solids, listOfMountPartDimData, deltaLeft, deltaRight, deltaTop, deltaBottom,
                        options, false);


                    createTagsInViews(options, false);
                }

                // Raised whether or not the stage was stopped.
                ShopDrawingIntEvents
                   .OnDetailedViews(assembly, options, mSheetData.Sheet.Id, TemplateData, false);

                // tags and dims are changing the boundingbox in a undesired manner so reax foe the final one.
                ItGeometryCache.ResetShopDrawingBoundingBoxes(doc);

                // These annotated boxes, taken after temporary dimensions and tags, are what
                // getScaleFactor later reads through setScaleFactors.
                getViewportDimensions(withDescription: true);

                // Removes the temporary rebar annotation, dimensions and tags from the document
                // before the final transaction starts.
                transaction.rollback();

                // Returned for CreateFinalDetailing, which resets its dim-line flags before reuse.
                return listOfMountPartDimData;
            }
        }

        /// <summary>
        /// For every schedule slot with a template name, looks up a ViewSchedule of that exact name
        /// in the document and stores it on the slot. Names not found are gathered and loaded from
        /// the schedule template file in one batch. Slots with a blank name are skipped here;
        /// createSchedule warns about them later.
        /// </summary>
        private void checkScheduleTemplates()
        {
            // after removing additional sheets it can happen that some schedules are deleted in the meantime.
            var missingTemplates = mapViewLinkedData.Values.Where(data => data.mIsSchedule);
            var missingTemplatesVals = new List<ViewportData>();

            foreach (var scheduleData in missingTemplates)
            {
                if (!string.IsNullOrWhiteSpace(scheduleData.mTemplate))
                {
                    var sked = getScheduleTemplate(scheduleData);
                    if (sked != null)
                    {
                        scheduleData.mScheduleTemplate = sked;
                    }
                    else
                    {
                        missingTemplatesVals.Add(scheduleData);
                    }
                }
            }

            if (missingTemplatesVals.Any())
            {
                loadScheduleTemplates(missingTemplatesVals);
            }
        }

        /// <summary>
        /// Opens the schedule template file in the common families folder, named by a localised
        /// setting plus the template extension. It copies every schedule whose name matches a
        /// missing slot into the document, then maps the copies back to slots by name. An
        /// ApplicationException skips the load, leaving those slots for createSchedule to look up
        /// and warn about.
        /// </summary>
        private void loadScheduleTemplates(List<ViewportData> missingTemplates)
        {
            var familiesPath = FamiliesProvider.GetFamiliesPath(FamilyGroup.CommonFamilyGroup);
            try
            {
                var templateFile = doc.Application.OpenDocumentFile(Path.Combine(familiesPath,
                               _cfgTemplateFileName + FamiliesProvider.RevitTemplateExtension));

                var fspe = new FilteredElementCollector(templateFile);
                fspe.WhereElementIsNotElementType();
                var schedules = fspe.OfClass(typeof(ViewSchedule)).OfType<ViewSchedule>().ToList();

                var idsOfMissingSchedulesInTemplates = new List<ElementId>();
                var count = missingTemplates.Count;
                var iCur = 0;
                foreach (var element in schedules)
                {
                    // Matches by exact schedule name against any of the missing slots.
                    var any = missingTemplates.Any(data => data.mTemplate == element.Name);
                    if (any)
                    {
                        idsOfMissingSchedulesInTemplates.Add(element.Id);
                        // Stops scanning once there are as many matches as missing slots; for
                        // example, with two missing templates it breaks on the second match.
                        if (++iCur == count)
                        {
                            break;
                        }
                    }
                }

                if (idsOfMissingSchedulesInTemplates.Any())
                {
                    var copyOptions = new CopyPasteOptions();
                    // The handler keeps the document's own types when copied elements bring types
                    // of the same name.
                    IDuplicateTypeNamesHandler duplicateTypeHandler = new DoNothingHandler();
                    copyOptions.SetDuplicateTypeNamesHandler(duplicateTypeHandler);
                    var copiedIds =
                        ElementTransformUtils.CopyElements(templateFile, idsOfMissingSchedulesInTemplates, doc,
                                                           Transform.Identity, copyOptions);

                    doc.Regenerate();
                    // Copied elements are matched back to slots by name; a copy that is not a
                    // ViewSchedule leaves the slot's template null through the as-cast.
                    var newElements = copiedIds.Select(doc.GetElement);
                    foreach (var newElement in newElements)
                    {
                        var vportData = missingTemplates.FirstOrDefault(d => newElement.Name == d.mTemplate);
                        if (vportData != null)
                        {
                            vportData.mScheduleTemplate = newElement as ViewSchedule;
                        }
                    }
                }

                // Closes the template document without saving it.
                templateFile.Close(false);
            }
            catch (ApplicationException e)
            {
                e.unused();
            }
        }

        /// <summary>
        /// Returns the first slot that has a view and is flagged for rebar annotation, or null;
        /// both detailing passes use it to decide whether rebar annotation runs.
        /// </summary>
        private ViewportData getRebarViewData()
        {
            var rebarData = mapViewLinkedData.Values.
                FirstOrDefault(data => data.isNotNull() && data.mView.isNotNull() && data.mCreateRebarAnnotation);
            return rebarData;
        }

       

        /// <summary>
        /// Looks at all slots sharing the main view's orientation, the main slot included. Swaps
        /// roles only when there are exactly two of them, one with rebar visible and one with rebar
        /// hidden. The rebar-visible view then gets rebar annotation and no dimensions, and the
        /// rebar-hidden view gets dimensions. Example: a main front view and a second front view
        /// that shows rebar. With three same-orientation slots, or two that agree on rebar
        /// visibility, nothing changes.
        /// </summary>
        private void checkFor_RebarOnlyView()
        {
            ViewportData neighborViewWithDims = null;
            ViewportData neighborViewWithAnnotation = null;
            var count = 0;
            // Only the first slot flagged mIsMainView is used; with none the roles stay as the
            // template set them.
            var mainView = mapViewLinkedData.Values.FirstOrDefault(data => data.mIsMainView);
            if (mainView == null)
            {
                return;
            }

            // A main slot without an orientation, such as a 3D slot, gives nothing to compare
            // against.
            if (mainView.mViewOrientation.HasValue == false)
            {
                return;
            }

            var idMainOrientation = mainView.mViewOrientation.Value;

            foreach (var viewData in mapViewLinkedData.Values)
            {
                if (viewData.mViewOrientation.HasValue)
                {
                    if (viewData.mViewOrientation.Value == idMainOrientation)
                    {
                        count++;

                        // With two same-orientation views that agree on visibility, the later one
                        // overwrites the earlier in the same variable, so the other variable stays
                        // null and the swap is skipped.
                        var isRebarVisible = !viewData.mView.GetCategoryHidden(CategoryExtensions.getCategory(BuiltInCategory.OST_Rebar, doc).Id);
                        if (isRebarVisible)
                        {
                            neighborViewWithDims = viewData;
                        }
                        else
                        {
                            neighborViewWithAnnotation = viewData;
                        }
                    }
                }
            }

            if (
                count == 2
                && neighborViewWithDims != null
                && neighborViewWithAnnotation != null
            )
            {
                neighborViewWithDims.mCreateDimensions = false;
                neighborViewWithDims.mCreateRebarAnnotation = true;
                neighborViewWithAnnotation.mCreateDimensions = true;
                neighborViewWithAnnotation.mCreateRebarAnnotation = false;
            }
        }

        /// <summary>
        /// Raises the moving events around translateViewportsAndScheduleInstances; a stopping
        /// handler leaves every viewport and schedule where PrepareShopDrawing put it.
        /// </summary>
        private void TranslateViewportsAndScheduleInstancesWithEvents(IShopDrawingAPIOptions options)
        {
            bool stopProcess;
            ShopDrawingIntEvents.OnMovingViewports(assembly, options, mSheetData.Sheet.Id, TemplateData, out stopProcess);
            if (stopProcess)
            {
                ShopDrawingIntEvents.OnMovedViewports(assembly, options, mSheetData.Sheet.Id, TemplateData);
                return;
            }
            translateViewportsAndScheduleInstances();
            ShopDrawingIntEvents.OnMovedViewports(assembly, options, mSheetData.Sheet.Id, TemplateData);
        }

        /// <summary>
        /// The base version only moves 3D viewports and schedules; 2D viewports stay where
        /// Viewport.Create put them unless a subclass override moves them. A 3D viewport is shifted
        /// so its sheet box Min lands on mLocation. Example: mLocation (1.00, 0.50) and box Min
        /// (0.90, 0.45) give a move of (0.10, 0.05, 0).
        /// </summary>
        protected virtual void translateViewportsAndScheduleInstances()
        {
            //move viewports
            var viewsPortsData = mapViewLinkedData.Values.Where(d => d.isNotNull() && d.mIs3DView);
            foreach (var data in viewsPortsData)
            {
                if (data.mViewport.isNotNull() && data.mLocation.isNotNull())
                {
                    // move by using the BoundingBox of the ViewPort
                    var bb = data.mViewport.GetBoundingBox(mSheetData.Sheet);
                    var move = new XYZ(data.mLocation.X - bb.Min.X,
                                       data.mLocation.Y - bb.Min.Y,
                                       0);

                    // Viewport.Create centred the viewport on mLocation, so this shift puts its
                    // lower-left corner there instead.
                    data.mViewport.Location.Move(move);



                    // move the stored ViewData too ...
                    bb.Move(move);
                }

            }

            //move ScheduleViews
            var scheduleData = mapViewLinkedData.Values.Where(d => d.isNotNull() && d.mIsSchedule);
            foreach (var data in scheduleData)
            {
                var scheduleSheetInstance = data.mSheetInstance;

                if (scheduleSheetInstance != null
                    && mSheetData.SheetBoundBox != null
                    && data.mMinPos != null)
                {
                    // A schedule's point becomes the sheet outline Min plus its template offset.
                    // Example: outline Min (0.05, 0.03) and offset (0.60, 0.40) give (0.65, 0.43,
                    // 0).
                    var final = new UV(mSheetData.SheetBoundBox.Min.U + data.mMinPos.U,
                                       mSheetData.SheetBoundBox.Min.V + data.mMinPos.V);

                    scheduleSheetInstance.Point = new XYZ(final.U, final.V, 0);
                }
            }
        }

        private static bool hasBrarerio()
        {
            // Checks for a fixed folder under the common application data folder; the result
            // decides whether reinforcement annotation is attempted in both detailing passes.
            var brarerio = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\hteroihguteriugheiurhgiuerhaiugtera");
            return brarerio.Exists;
        }




        // recalculate the bounding boxes after temporary changes
        private void getViewportDimensions(bool withDescription)
        {
            // With withDescription true the box goes to mViewportExtentsAnnotated, otherwise to
            // mViewportExtents. PrepareShopDrawing stores the bare boxes once with false, and both
            // detailing passes overwrite the annotated ones. Slots without a viewport, schedules
            // among them, are skipped and keep their earlier values.
            foreach (var entry in mapViewLinkedData)
            {
                if (!entry.Value.mViewport.isNull())
                {
                    var bb = entry.Value.mViewport.GetBoundingBox(mSheetData.Sheet);
                    if (withDescription)
                    {
                        entry.Value.mViewportExtentsAnnotated =
                            bb.Copy() ?? new BoundingBoxXYZ();
                    }
                    else
                    {
                        entry.Value.mViewportExtents =
                            bb.Copy() ?? new BoundingBoxXYZ();
                    }
                }
            }
        }




        /// <summary>
        ///     Create the viewports with the OrientationViews that we have collected previously
        /// </summary>
        private void createViewPorts()
        {
            // Schedules become ScheduleSheetInstances and every other slot becomes a Viewport.
            // Slots without a view are skipped inside the two helpers.
            foreach (var entry in mapViewLinkedData)
            {
                if (!entry.Value.mIsSchedule)
                {
                    createViewPortView(entry);
                }
                else
                {
                    createViewPortSchedule(entry);
                }
            }
        }

        /// <summary>
        /// A schedule slot whose view was never created, for example because a template was missing
        /// or an event stopped it, gets no sheet instance.
        /// </summary>
        private void createViewPortSchedule(KeyValuePair<string, ViewportData> entry)
        {
            if (entry.Value.mView.isInvalid())
            {
                return;
            }

            // Places the schedule at the bare template offset;
            // translateViewportsAndScheduleInstances later sets its point to the sheet outline Min
            // plus this offset.
            var loc = new ItGePoint3d(entry.Value.mMinPos.asPoint());
            var sheetInstance = ScheduleSheetInstance.Create(doc, mSheetData.Sheet.Id, entry.Value.mView.Id, loc);
            var bb = sheetInstance.GetBoundingBox(mSheetData.Sheet);
            // Schedules get mViewportExtents here, because getViewportDimensions only measures
            // slots with a Viewport.
            entry.Value.mViewportExtents = bb;
            entry.Value.mSheetInstance = sheetInstance;
        }

        private void createViewPortView(KeyValuePair<string, ViewportData> entry)
        {
            if (entry.Value.mView == null)
            {
                return;
            }

            // When mMinPos is null no viewport is created, and mViewport and mLocation stay null,
            // so later moves and alignment skip the slot.
            var viewport = createViewPort(entry.Value.mView, entry.Value.mMinPos, out XYZ pos);
            entry.Value.mViewport = viewport;
            entry.Value.mLocation = pos;
        }




        /// <summary>
        ///     Create a viewport for an existing view (passed by reference) and move it to the location.
        /// </summary>
        /// <param name="view"> view to create this view for </param>
        /// <param name="min"> the bottom left viewport position from the template </param>
        /// <param name="locPlan"></param>
        /// <returns>the newly created viewport</returns>
        private Viewport createViewPort(View view, UV min, out XYZ locPlan)
        {
            // Returns null and a null location when the template gave no position. Otherwise it
            // creates the viewport centred on the sheet outline Min plus the template offset and
            // switches it to a type without title or extension line.
            Viewport vp = null;
            locPlan = null;
            if (min != null)
            {
                // Example: outline Min (0.05, 0.03) and slot offset (0.40, 0.20) give locPlan
                // (0.45, 0.23, 0), which is also stored as mLocation for the later corner move.
                locPlan = new XYZ(mSheetData.SheetBoundBox.Min.U + min.U,
                                  mSheetData.SheetBoundBox.Min.V + min.V,
                                  0);
                // make sure the "borders" are part of our drawing and compatible with their x/y offsets.
                // So we need to remove the title.
                vp = Viewport.Create(doc, mSheetData.Sheet.Id, view.Id, locPlan);
                // Without the title the viewport's box covers only the view itself, which keeps
                // the x/y offsets from the template consistent.
                removeTitle(vp);
            }

            return vp;
        }




        /// <summary>
        /// Creates the assembly sheet from the template symbol and names it. It lets the subclass
        /// store its sheet data, then records the sheet Outline that all placements are offset
        /// from.
        /// </summary>
        private void createSheet(IShopDrawingOptions options,
                                 out View newAssemblyView,
                                 FamilySymbol fsTemplate)
        {
            // The options' drawing name is used when given; otherwise the assembly type name is
            // used.
            if (options.isNull() || !options.GetShopDrawingName(out var sheetName))
            {
                sheetName = assembly.AssemblyTypeName;
            }

            // The new sheet is also handed back as newAssemblyView on the next line.
            mSheetData.Sheet = AssemblyViewUtils.CreateSheet(doc, idAssembly, fsTemplate.Id);

            newAssemblyView = mSheetData.Sheet;


            // give the sheet an more specific name than Sheet1,Sheet2 ...
            renameSheet(mSheetData.Sheet, sheetName);

            // connect our internal data id with named field in revit template file (uniqueId addition by Brarerio)
            saveSheetData(mSheetData.Sheet);

            // get the sheet BoundingBox
            mSheetData.SheetBoundBox = mSheetData.Sheet.Outline;
        }



        /// <summary>
        ///     Create all views for which we have collected minimum requierments.
        /// </summary>
        /// <param name="viewData"> ItShopDrawingView </param>
        /// <param name="options"></param>
        private void createViewsAndSchedules(ItShopDrawingView viewData, IShopDrawingAPIOptions options)
        {
            // Visits slots in dictionary order. A non-schedule slot gets its view created and then
            // its viewer rotated and moved; a schedule slot gets a schedule built from its
            // template.
            foreach (var entry in mapViewLinkedData)
            {
                var data = entry.Value;
                if (!data.mIsSchedule)
                {
                    createView(viewData, entry.Key, data, options);
                    RotateAndMoveViewer(viewData, options, data, entry);
                }
                else
                {
                    createSchedule(viewData, entry.Key, data, options);
                }
            }
        }

        /// <summary>
        /// Nothing happens, and no positioning events fire, when the view has no viewer. A stopping
        /// handler skips both rotation and move but still receives OnPositionedViewer.
        /// </summary>
        private void RotateAndMoveViewer(ItShopDrawingView viewData, IShopDrawingAPIOptions options, ViewportData data, KeyValuePair<string, ViewportData> entry)
        {
            var viewer = data.mView.getViewer();
            if (viewer.isNull())
            {
                return;
            }

            bool stopProcess;
            ShopDrawingIntEvents.OnPositioningViewer(assembly, options, mSheetData.Sheet.Id, TemplateData, data,
                                                     viewer, out stopProcess);
            if (stopProcess)
            {
                ShopDrawingIntEvents.OnPositionedViewer(assembly, options, mSheetData.Sheet.Id, TemplateData, data, viewer);

                return;
            }


            // Rotation comes before the viewer move so the subclass move sees the view's final
            // orientation.
            rotateView(data);
            moveViewer(viewData, entry.Key, data);

            
            ShopDrawingIntEvents.OnPositionedViewer(assembly, options, mSheetData.Sheet.Id, TemplateData, data, viewer);
        }



        /// <summary>
        /// The base class leaves the viewer where the assembly view put it.
        /// </summary>
        protected virtual void moveViewer(ItShopDrawingView viewData, string key, ViewportData viewportData)
        {
        }

        /// <summary>
        /// Rotates the view about its own view direction through the midpoint of the part's world
        /// extents, and only when getViewRotation supplies an angle.
        /// </summary>
        protected virtual void rotateView(ViewportData data)
        {
            if (data != null && getViewRotation(data, out double angle))
            {
                var partCenter = part.getWorldExtents().midPoint;
                var vd = data.mView.ViewDirection.asVector();
                data.mView.rotate(partCenter, vd, angle);
            }
        }

        /// <summary>
        /// The base class never asks for rotation; subclasses return true with an angle to turn
        /// rotateView on.
        /// </summary>
        protected virtual bool getViewRotation(ViewportData data, out double angle)
        {
            angle = 0;
            return false;
        }

        /// <summary>
        /// Builds a new assembly schedule of the template's kind and copies fields, filters,
        /// sorting and appearance from the template. It then renames the schedule to the slot name
        /// and tags it with viewData. A blank template name or a template not found posts a warning
        /// and leaves the slot without a view, so no sheet instance is made for it. Neither warning
        /// path raises OnCreatedView.
        /// </summary>
        private void createSchedule(ItShopDrawingView viewData,
                                    string name,
                                    ViewportData data,
                                    IShopDrawingAPIOptions options)
        {
            if (!data.mIsSchedule)
            {
                return;
            }
            //need to create an new schedule based on the Template
            bool stopProcess;
            ShopDrawingIntEvents.OnCreatingView(assembly, data, options, mSheetData.Sheet.Id, TemplateData, out stopProcess);
            if (stopProcess)
            {
                ShopDrawingIntEvents.OnCreatedView(assembly, data, options, mSheetData.Sheet.Id, TemplateData);
                return;
            }
            var scheduleTypeName = data.mTemplate;

            if (string.IsNullOrWhiteSpace(scheduleTypeName))
            {
                ItFailures.PostFailure(ItFailures.ScheduleTemplateNotSetWarning, idAssembly);
                return;
            }

            // Prefers the template resolved in checkScheduleTemplates and falls back to a fresh
            // search of the document by name.
            var scheduleTemplate = data.mScheduleTemplate ?? getScheduleTemplate(data);
            if (scheduleTemplate == null)
            {
                ItFailures.PostFailure(ItFailures.ScheduleTemplateNotFoundWarning, idAssembly);
                return;
            }

            var definitionTemplate = scheduleTemplate.Definition;
            // The schedule kind follows the template definition: material takeoff, parts list, or
            // a single category.
            var newSchedule = createScheduleImpl(definitionTemplate);
            data.mView = newSchedule;
            // Fields are copied before filters and sorting because both of those resolve their
            // columns among the target's newly created fields through findField.
            scheduleCopyFields(newSchedule, definitionTemplate);
            scheduleCopyFilter(newSchedule, definitionTemplate);
            scheduleCopySorting(newSchedule, definitionTemplate);
            scheduleCopyAppearance(newSchedule, scheduleTemplate);


            // rename the view
            renameView(newSchedule, name);
            // Saving viewData lets checkExistingSheet recognise this schedule as belonging to the
            // assembly type on a later run.
            newSchedule.save(viewData, ItBase.guid, false);

            data.mView = newSchedule;
            ShopDrawingIntEvents.OnCreatedView(assembly, data, options, mSheetData.Sheet.Id, TemplateData);
        }

        private static void scheduleCopyAppearance(ViewSchedule target, ViewSchedule source)
        {
            // bodies are unique per schedule
            target.BodyTextTypeId = source.BodyTextTypeId;
            // Header and title text types are copied the same way as the body text type above.
            target.HeaderTextTypeId = source.HeaderTextTypeId;
            target.TitleTextTypeId = source.TitleTextTypeId;

            target.Definition.ShowGrandTotal = source.Definition.ShowGrandTotal;
            // Grand-total count and title are copied only when the template shows a grand total;
            // otherwise the new schedule keeps its own values for them.
            if (source.Definition.ShowGrandTotal)
            {
                target.Definition.ShowGrandTotalCount = source.Definition.ShowGrandTotalCount;
                target.Definition.ShowGrandTotalTitle = source.Definition.ShowGrandTotalTitle;
            }

            // Headers, title and grid-line visibility follow the template as well.
            target.Definition.ShowHeaders = source.Definition.ShowHeaders;
            target.Definition.ShowTitle = source.Definition.ShowTitle;
            target.Definition.ShowGridLines = source.Definition.ShowGridLines;
        }

        /// <summary>
        /// Rebuilds sort and group fields against the newly created fields. A source sort field
        /// whose column was dropped in scheduleCopyFields gets a null from findField and is skipped.
        /// </summary>
        private static void scheduleCopySorting(ViewSchedule target, ScheduleDefinition source)
        {
            var oldSortFields = source.GetSortGroupFields();
            // Removes any sort or group fields the new schedule started with, so only the
            // template's are present afterwards.
            target.Definition.ClearSortGroupFields();

            var createdFields = target.Definition.GetFieldOrder().Select(target.Definition.GetField).ToList();

            foreach (var oldSortField in oldSortFields)
            {
                var oldField = source.GetField(oldSortField.FieldId);

                var newField = findField(createdFields, oldField);
                if (newField == null)
                {
                    continue;
                }


                // The new sort field points at the target's field id and keeps the template's sort
                // order.
                var sortGroupField = new ScheduleSortGroupField(newField.FieldId, oldSortField.SortOrder);
                sortGroupField.ShowBlankLine = oldSortField.ShowBlankLine;
                // Footer count and title are copied only when the template shows a footer for this
                // group.
                if (oldSortField.ShowFooter)
                {
                    sortGroupField.ShowFooter = oldSortField.ShowFooter;
                    sortGroupField.ShowFooterCount = oldSortField.ShowFooterCount;
                    sortGroupField.ShowFooterTitle = oldSortField.ShowFooterTitle;
                }

                sortGroupField.ShowHeader = oldSortField.ShowHeader;

                target.Definition.AddSortGroupField(sortGroupField);

                // Itemisation is copied inside the loop, so it is only taken from the template
                // when at least one sort field is re-added.
                target.Definition.IsItemized = source.IsItemized;
            }
        }

        private static void scheduleCopyFilter(ViewSchedule target, ScheduleDefinition source)
        {
            // Filters whose field was not recreated are dropped, and each remaining one is rebuilt
            // against the target's field id.
            var oldFilters = source.GetFilters();
            target.Definition.ClearFilters();

            var createdFields = target.Definition.GetFieldOrder().Select(target.Definition.GetField).ToList();

            foreach (var oldFilter in oldFilters)
            {
                var oldField = source.GetField(oldFilter.FieldId);

                var newField = findField(createdFields, oldField);
                if (newField == null)
                {
                    continue;
                }

                ScheduleFilter newFilter = null;
                // Exactly one branch matches the value kind stored in the filter; a filter of none
                // of these kinds leaves newFilter null and is not added.
                if (oldFilter.IsNullValue)
                {
                    newFilter = new ScheduleFilter(newField.FieldId, oldFilter.FilterType);
                }
                else if (oldFilter.IsDoubleValue)
                {
                    newFilter = new ScheduleFilter(newField.FieldId, oldFilter.FilterType, oldFilter.GetDoubleValue());
                }
                else if (oldFilter.IsElementIdValue)
                {
                    newFilter = new ScheduleFilter(newField.FieldId, oldFilter.FilterType, oldFilter.GetElementIdValue());
                }
                else if (oldFilter.IsIntegerValue)
                {
                    newFilter = new ScheduleFilter(newField.FieldId, oldFilter.FilterType, oldFilter.GetIntegerValue());
                }
                else if (oldFilter.IsStringValue)
                {
                    newFilter = new ScheduleFilter(newField.FieldId, oldFilter.FilterType, oldFilter.GetStringValue());
                }

                if (!newFilter.isNull())
                {
                    target.Definition.AddFilter(newFilter);
                }
            }
        }

        /// <summary>
        /// Rebuilds the template's columns in order on the new schedule, then runs a second pass
        /// for percentage links. Calculated fields and fields with neither a schedulable field nor
        /// a valid parameter are skipped with a warning. Custom fields are added through their
        /// custom field id, and every other field by field type and parameter id.
        /// </summary>
        private void scheduleCopyFields(ViewSchedule target, ScheduleDefinition source)
        {
            var newDef = target.Definition;
            newDef.ClearFields();
            var oldFields = source.GetFieldOrder().Select(source.GetField).ToList();

            foreach (var oldField in oldFields)
            {
                // Calculated fields cannot be recreated this way, so each one posts a warning and
                // is left out.
                if (oldField.IsCalculatedField)
                {
                    ItFailures.PostFailure(ItFailures.ScheduleCanNotContainCalculatedFieldsWarning, idAssembly);
                    continue;
                }

                // A field with no schedulable field and an invalid parameter id cannot be matched
                // to anything in the target.
                if (!oldField.HasSchedulableField && !oldField.ParameterId.isValid())
                {
                    ItFailures.PostFailure(ItFailures.ScheduleCanNotIdentifyFieldWarning, idAssembly);
                    continue;
                }

                ScheduleField newField;
                // Custom fields are added through their custom field id rather than a parameter
                // id.
                if (oldField.FieldType == ScheduleFieldType.CustomField)
                {
                    var cfData = oldField.GetCustomFieldData();
                    if (cfData.isNull())
                    {
                        // A custom field whose data is missing is skipped without a warning.
                        continue;
                    }

                    var customFieldId = cfData.GetCustomFieldId();
                    newField = newDef.AddField(new SchedulableField(customFieldId));
                }
                else
                {
                    newField = newDef.AddField(oldField.FieldType, oldField.ParameterId);
                }

                // Heading, widths, alignment, hidden state, format and style are copied onto the
                // new column.
                newField.ColumnHeading = oldField.ColumnHeading;
                newField.GridColumnWidth = oldField.GridColumnWidth;
                // DisplayType is only changed when the template shows totals; other display types
                // keep the new field's default.
                if (oldField.DisplayType == ScheduleFieldDisplayType.Totals)
                {
                    newField.DisplayType = ScheduleFieldDisplayType.Totals;
                }

                newField.HeadingOrientation = oldField.HeadingOrientation;
                newField.HorizontalAlignment = oldField.HorizontalAlignment;
                newField.IsHidden = oldField.IsHidden;
                newField.SheetColumnWidth = oldField.SheetColumnWidth;
                // Totals columns are set not to total by assembly type.
                if (oldField.DisplayType == ScheduleFieldDisplayType.Totals)
                {
                    newField.TotalByAssemblyType = false;
                }

                newField.SetFormatOptions(oldField.GetFormatOptions());
                newField.SetStyle(oldField.GetStyle());
            }

            // update the percentages after all fields are created since the order of creation is unpredictable (current schedule is a bit silly in that regard)
            var createdFields = newDef.GetFieldOrder().Select(newDef.GetField).ToList();
            // Percentage links name other fields by id, and those ids only exist once every field
            // has been added, so this second pass runs after the first loop.
            foreach (var oldField in oldFields)
            {
                // A PercentageBy that points at a skipped kind of field (calculated or
                // unidentifiable) is left unset.
                if (oldField.PercentageBy != ScheduleFieldId.InvalidScheduleFieldId)
                {
                    var percentageByField = source.GetField(oldField.PercentageBy);
                    if (percentageByField.IsCalculatedField ||
                        (!percentageByField.HasSchedulableField && !percentageByField.ParameterId.isValid()))
                    {
                        continue;
                    }

                    // Both ends are found again by parameter id among the new fields; a link is
                    // set only when both are found.
                    var newField = findField(createdFields, oldField);
                    var newPercentageByField = findField(createdFields, percentageByField);

                    if (newField.isNotNull() && newPercentageByField.isNotNull())
                    {
                        newField.PercentageBy = newPercentageByField.FieldId;
                    }
                }

                // The same rule applies to PercentageOf, with the skip condition written as its
                // positive form.
                if (oldField.PercentageOf != ScheduleFieldId.InvalidScheduleFieldId)
                {
                    var percentageOfField = source.GetField(oldField.PercentageOf);
                    if (!percentageOfField.IsCalculatedField &&
                        (percentageOfField.HasSchedulableField || percentageOfField.ParameterId.isValid()))
                    {
                        var newField = findField(createdFields, oldField);
                        var newPercentageOfField = findField(createdFields, percentageOfField);
                        if (newField.isNotNull() && newPercentageOfField.isNotNull())
                        {
                            newField.PercentageOf = newPercentageOfField.FieldId;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Takes the parameter id from the field's schedulable field when it has one, otherwise
        /// from the field itself. It returns the first new field whose parameter id, or
        /// schedulable-field parameter id, is equal. When two new fields share a parameter, the
        /// first in field order is returned.
        /// </summary>
        private static ScheduleField findField(IEnumerable<ScheduleField> newFields, ScheduleField field)
        {
            ElementId paramId;
            if (field.HasSchedulableField)
            {
                paramId = field.GetSchedulableField().ParameterId;
            }
            else
            {
                paramId = field.ParameterId;
            }

            var sf = newFields.FirstOrDefault(f => f.ParameterId == paramId
                                                   || (f.HasSchedulableField &&
                                                       (f.GetSchedulableField().ParameterId == paramId)));
            return sf;
        }

        /// <summary>
        ///     Returns the ScheduleTemplate for the specified data
        /// </summary>
        /// <param name="scheduleData"></param>
        /// <returns></returns>
        private ViewSchedule getScheduleTemplate(ViewportData scheduleData)
        {
            // Searches every ViewSchedule in the document for an exact name match with the slot's
            // template name; the first match wins and null means none.
            var fspe = new FilteredElementCollector(doc);
            fspe.WhereElementIsNotElementType();

            var scheduleViews = fspe.OfClass(typeof(ViewSchedule)).OfType<ViewSchedule>();
            var scheduleTemplate = scheduleViews.FirstOrDefault(v => v.Name == scheduleData.mTemplate);
            return scheduleTemplate;
        }


        private ViewSchedule createScheduleImpl(ScheduleDefinition def)
        {
            ViewSchedule schedule;
            // Material takeoffs become assembly material takeoffs, definitions with an invalid
            // category become parts lists, and all others become single-category schedules. Each
            // is created without a view template and assigned to the assembly.
            if (def.IsMaterialTakeoff)
            {
                schedule = AssemblyViewUtils.CreateMaterialTakeoff(doc, idAssembly, ElementId.InvalidElementId, true);
            }
            else
            {
                var categoryId = def.CategoryId;
                if (categoryId == ElementId.InvalidElementId)
                {
                    schedule = AssemblyViewUtils.CreatePartList(doc, idAssembly, ElementId.InvalidElementId, true);
                }
                else
                {
                    schedule = AssemblyViewUtils.CreateSingleCategorySchedule(doc,
                                                                              idAssembly,
                                                                              categoryId,
                                                                              ElementId.InvalidElementId,
                                                                              true);
                }
            }

            return schedule;
        }

        /// <summary>
        ///     This function creates the 3D,top,front,Left,BackRight views for the ShopDrawing based on the former undo operateions
        /// </summary>
        /// <param name="viewData"> istance of ItShopDraing View</param>
        /// <param name="name"> The name of this view </param>
        /// <param name="data"> Desired View orientation </param>
        /// <param name="options"></param>
        private void createView(ItShopDrawingView viewData, string name, ViewportData data,
                                IShopDrawingAPIOptions options)
        {
            // Schedule slots are handled by createSchedule, so this method ignores them.
            if (data.mIsSchedule)
            {
                return;
            }

            bool stopProcess;
            // OnCreatingView is raised before the existing-view check, so a slot that already has
            // a view gets that event without a matching OnCreatedView.
            ShopDrawingIntEvents.OnCreatingView(assembly, data, options, mSheetData.Sheet.Id, TemplateData, out stopProcess);
            if (stopProcess)
            {
                ShopDrawingIntEvents.OnCreatedView(assembly, data, options, mSheetData.Sheet.Id, TemplateData);
                return;
            }
            if (data?.mView != null)
            {
                return; // Oh, this data has a view. We're done.
            }

            // A slot with an orientation that is not 3D becomes an assembly detail section in that
            // orientation.
            if (data.mViewOrientation.HasValue && !data.mIs3DView)
            {
                //  for 2D views...
                var view = createViewSection(data.mViewOrientation.Value);
                if (view == null)
                {
                    // Failing to create a section aborts the whole drawing with an exception
                    // rather than a posted failure.
                    throw new ItException("Can not create a view port for the View:" + name);
                }

                data.mView = view;

                // write Guids to view
                view.save(viewData, ItBase.guid, false);
                // With no view template found, the section falls back to wireframe display.
                var viewTemplateId = lookupTemplate(data);
                view.ViewTemplateId = viewTemplateId;
                if (viewTemplateId == ElementId.InvalidElementId)
                {
                    view.DisplayStyle = DisplayStyle.Wireframe;
                }

                // 40 is only the starting scale. The plain and annotated extents are measured at
                // it, and setScaleFactors replaces it in the final transaction.
                view.Scale = 40;
            }

            if (data.mIs3DView)
            {
                // 3D slots get an assembly 3D orthographic view with parts visible, shown
                // hidden-line where the display style can be changed.
                var view = AssemblyViewUtils.Create3DOrthographic(doc, idAssembly, ElementId.InvalidElementId, true);
                if (view == null)
                {
                    throw new ItException("Can not create a view port for the View:" + name);
                }

                data.mView = view;
                view.setPartsVisible(mPartsCategory, true);
                if (view.CanModifyDisplayStyle())
                {
                    view.DisplayStyle = DisplayStyle.HLR;
                }

                // write Guids to view
                view.save(viewData, ItBase.guid, false);

                //Set front view to our template if available
                var templateId = lookupTemplate(data);
                // The template id is set even when invalid, which leaves the view without a
                // template.
                view.ViewTemplateId = templateId;
                view.Scale = 40;
            }

            // Raised after a view was created for the slot, whether 2D or 3D.
            ShopDrawingIntEvents.OnCreatedView(assembly, data, options, mSheetData.Sheet.Id, TemplateData);

        }


        private View createViewSection(AssemblyDetailViewOrientation orientationTop)
        {
            // Creates a detail section of the assembly in the given orientation with no view
            // template, assigned to the assembly, and makes parts visible in it.
            var view = AssemblyViewUtils.CreateDetailSection(doc, idAssembly, orientationTop, ElementId.InvalidElementId, true);
            view.setPartsVisible(mPartsCategory, true);

            return view;
        }


        private void createReinforcementAnnotation(View viewFront, bool finalRun = false)
        {
        }


        /// <summary>
        /// An element id from the options that is not a FamilySymbol yields null here, as does a
        /// failed config lookup. The failure posted then is whatever the subclass returns, and
        /// nothing is posted when that is null.
        /// </summary>
        private FamilySymbol getTemplate(IShopDrawingOptions options)
        {
            FamilySymbol templateSymbol;
            if (options != null && options.GetTemplateId(out ElementId symbolId))
            {
                templateSymbol = doc.GetElement(symbolId) as FamilySymbol;
            }
            else
            {
                templateSymbol = GetTemplateFromConfig();
            }


            if (templateSymbol == null)
            {
                var error = GetTemplateNotFoundFailure(options);
                if (error.isNotNull())
                {
                    ItFailures.PostFailure(error, ElementId.InvalidElementId);
                }
            }

            return templateSymbol;
        }

        /// <summary>
        /// Gives the angle and axis used to orient the assembly when the options supply no
        /// coordinate system.
        /// </summary>
        protected abstract Tuple<double, ItGeVector3d> getFacingSideRotation(AssemblyInstance assemblyInstance);
        /// <summary>
        /// Called once the new sheet has its number, before its outline is read.
        /// </summary>
        protected abstract void saveSheetData(ViewSheet sheet);
        /// <summary>
        /// The failure posted when no template symbol is found; returning null posts nothing.
        /// </summary>
        protected abstract FailureDefinitionId GetTemplateNotFoundFailure(IShopDrawingOptions options);

        /// <summary>
        /// Reads the template family and type names from configuration; an empty family name posts
        /// TemplateNoSelection and returns null. It first looks for a title-block symbol whose Name
        /// equals the configured family name. Failing that, it asks getSymbol with the family and
        /// type names and loading allowed. An ApplicationException from either lookup returns null.
        /// </summary>
        private FamilySymbol GetTemplateFromConfig()
        {
            GetTemplateNameFromConfig(out var sTemplateName, out var sTemplateType);

            string templateFamilyName = sTemplateName;
            string templateFamilyType = sTemplateType;

            if (string.IsNullOrEmpty(templateFamilyName))
            {
                ItFailures.PostFailure(ItFailures.TemplateNoSelection, assembly.Id);
                return null;
            }

            var fspe = new FilteredElementCollector(doc);
            fspe.OfClass(typeof(FamilySymbol))
                .OfCategory(BuiltInCategory.OST_TitleBlocks);

            var symbols = fspe.ToElements().OfType<FamilySymbol>().ToList();

            try
            {
                var templateSymbol =
                    symbols.FirstOrDefault(symbol => symbol.Name == templateFamilyName) ??
                    doc.getSymbol(productType, FamilyGroup.TitleBlockFamilyGroup, templateFamilyName,
                                  templateFamilyType, LoadBehaviour.AttemptLoadIfNotFound);

                return templateSymbol;
            }
            catch (ApplicationException e)
            {
                e.unused();
                return null;
            }
        }

        private void GetTemplateNameFromConfig(out string templateName, out string templateType)
        {
            // Reads the template names from the product-specific node of the configuration,
            // created when it does not exist yet.
            var myConfig = new ItConfig(doc);
            //Get/Create the configuration object
            var config = myConfig.GetOrCreate();

            //Read the values from the configuration XML
            var sProductKey = ItConfig.getShopDrawingPathForProduct(productType);

            // Every step of the node path is null-conditional, so a missing product node gives
            // null names instead of an exception.
            var myConfigNodeTemplate = config?.rootNode?[sProductKey];

            ItDebug.assert(myConfigNodeTemplate.isNotNull(), "getTemplate failed for: " + sProductKey);

            var familyNameConfigNode =
                myConfigNodeTemplate?[ItConfig.formatConfigNodePath("Template", "FamilyName")];
            templateName = familyNameConfigNode?.value;

            var familyTypeConfigNode =
                myConfigNodeTemplate?[ItConfig.formatConfigNodePath("Template", "FamilyType")];
            templateType = familyTypeConfigNode?.value;

            // A missing family name clears the type as well, so a type is never returned without
            // its family.
            if (templateName == null)
            {
                ItDebug.assert(false, "getTemplate is null for: " + sProductKey);
                templateName = templateType = null;
            }
        }




        // Now hide all views that show neighbouring views 
        private void hideNeighbourViews()
        {
            // For every non-schedule view, turns the annotation crop on when the view has that
            // parameter. It also sets a writable, non-zero detail level to 2, so coarse and fine
            // views become medium while a view reporting 0 is left alone.
            foreach (var entry in mapViewLinkedData)
            {
                if (entry.Value.mView != null && !entry.Value.mIsSchedule)
                {
                    //Use the setVisibility attribute, to show/hide preset information for the ShopDrawing
                    var hidePartTagsParameter =
                        entry.Value.mView.get_Parameter(BuiltInParameter.VIEWER_ANNOTATION_CROP_ACTIVE);
                    if (hidePartTagsParameter != null)
                    {
                        hidePartTagsParameter.Set(1);
                    }

                    var viewerDetailSettingParameter =
                        entry.Value.mView.get_Parameter(BuiltInParameter.VIEW_DETAIL_LEVEL);
                    if (!viewerDetailSettingParameter.IsReadOnly && viewerDetailSettingParameter.AsInteger() != 0)
                    {
                        viewerDetailSettingParameter.Set(2);
                    }
                }
            }
        }

        private void setRebarObscurred()
        {
            // Collects the assembly's member elements and sets every Rebar and RebarInSystem among
            // them to be obscured in each non-schedule view. Example: 3 bars and 5 views give 15
            // calls.
            var allMemberCol = new FilteredElementCollector(doc, assembly.GetMemberIds());
            var members =
                allMemberCol.WhereElementIsNotElementType().ToElements() as IList<Element>;

            var rebar = members.OfType<Rebar>().ToList();
            var systems = members.OfType<RebarInSystem>();
            var allWalls = mapViewLinkedData.Values;

            foreach (var r in rebar)
            {
                foreach (var wall in allWalls)
                {
                    if (wall.mView != null && !wall.mIsSchedule)
                    {
                        r.SetUnobscuredInView(wall.mView, false);
                    }
                }
            }

            foreach (var rs in systems)
            {
                foreach (var wall in allWalls)
                {
                    if (wall.mView != null && !wall.mIsSchedule)
                    {
                        rs.SetUnobscuredInView(wall.mView, false);
                    }
                }
            }
        }

        /// <summary>
        /// Every 2D view gets the one scale chosen for the main view, and every 3D view gets one
        /// shared 3D scale, so views of the same kind on the sheet match.
        /// </summary>
        private void setScaleFactors()
        {
            var iScale2d = GetBest2DScaleFactor();

            // The scale factor should be the very same for all 3D views.create
            // so we use the largest of all 3D views

            var iScale3d = GetBest3dScaleFactor();

            var views = mapViewLinkedData.Values.Where(entry => entry?.mView != null && !entry.mIsSchedule);
            foreach (var entryValue in views)
            {
                entryValue.mView.Scale = entryValue.mIs3DView ? iScale3d : iScale2d;
            }
        }

        /// <summary>
        /// Goes through the 3D slots in order. A slot allowing exactly one scale sets the result to
        /// that scale outright. Any other slot raises the result to its fitted scale and snaps it
        /// up to the smallest allowed scale above it. Example: fitted 37 with allowed {20, 25, 50,
        /// 100} gives 50. With no 3D slot the result stays -1.
        /// </summary>
        private int GetBest3dScaleFactor()
        {
            var iScale3d = -1;
            var views3d = mapViewLinkedData.Values.Where(entry => entry?.mView != null && !entry.mIsSchedule && entry.mIs3DView);
            foreach (var entryValue in views3d)
            {
                if (entryValue.mScales != null && entryValue.mScales.Count() == 1)
                {
                    iScale3d = entryValue.mScales.FirstOrDefault();
                }
                else
                {
                    var iScale = -2;
                    getScaleFactor(entryValue, out iScale);
                    iScale3d = Math.Max(iScale3d, iScale);
                    if (entryValue.mScales != null)
                    {
                        // When no allowed scale is above the current value, DefaultIfEmpty keeps
                        // the current value.
                        var sortedValues = entryValue.mScales.Where(i => i > iScale3d);
                        iScale3d = sortedValues.DefaultIfEmpty(iScale3d).Min();
                    }
                }
            }

            return iScale3d;
        }

        /// <summary>
        /// Returns -1 when there is no main view. A main view allowing exactly one scale decides
        /// alone. Otherwise the largest fitted scale over all 2D views is snapped up to the
        /// smallest of the main view's allowed scales above it, and kept as it is when none is
        /// larger.
        /// </summary>
        private int GetBest2DScaleFactor()
        {
            //use the main view to get scale
            var mainView = FindMainViewData();
            var views = mapViewLinkedData.Values.Where(entry => entry?.mView != null && !entry.mIsSchedule && !entry.mIs3DView).ToList();
            var iScaleView = -1;

            if (mainView.isNull())
            {
                return iScaleView;
            }

            if (mainView.mScales.isNotNull() && mainView.mScales.Count() == 1)
            {
                iScaleView = mainView.mScales.FirstOrDefault();
            }
            else
            {
                foreach (var entryValue in views)
                {
                    if (!entryValue.mIsSchedule)
                    {
                        getScaleFactor(entryValue, out var iScale);
                        iScaleView = Math.Max(iScaleView, iScale);
                    }
                }

                if (mainView.mScales.isNotNull())
                {
                    var sortedValues = mainView.mScales.Where(i => i > iScaleView);
                    iScaleView = sortedValues.DefaultIfEmpty(iScaleView).Min();
                }
            }

            return iScaleView;
        }

        /// <summary>
        /// Finds the smallest scale denominator at which the view, together with its annotation
        /// margin, fits its template slot; 20 is returned when inputs are missing. Paper size
        /// shrinks as the denominator grows, so the needed factor is element size divided by the
        /// room left after the margin. Example: slot width 0.5, margin 0.1, element width 0.6 at
        /// scale 40 give sx = 1.5. With sy = 1.2 the result is floor(40 × 1.5) + 1 = 61.
        /// </summary>
        private static void getScaleFactor(ViewportData viewData, out int iScale)
        {
            iScale = 20;

            if (viewData?.mView != null && viewData.mMinPos != null && viewData.mMaxPos != null)
            {
                var maxViewportPos =
                    new UV(viewData.mMaxPos.U - viewData.mMinPos.U,
                           viewData.mMaxPos.V - viewData.mMinPos.V);

                var viewExtentsTemplate = viewData.mViewportExtents;
                var viewExtentsAnnotated = viewData.mViewportExtentsAnnotated;
                if (viewExtentsTemplate == null || viewExtentsAnnotated == null)
                {
                    return;
                }

                // The margin is how far the annotated box reaches beyond the plain box, summed
                // over both sides. Example: plain X from 0.10 to 0.50 and annotated X from 0.08 to
                // 0.53 give 0.02 + 0.03 = 0.05.
                var extraDistance = new UV(viewExtentsTemplate.Min.X - viewExtentsAnnotated.Min.X +
                                           (viewExtentsAnnotated.Max.X - viewExtentsTemplate.Max.X),
                                           viewExtentsTemplate.Min.Y - viewExtentsAnnotated.Min.Y +
                                           (viewExtentsAnnotated.Max.Y - viewExtentsTemplate.Max.Y));

                var maxElementExtent = new UV(viewExtentsTemplate.Max.X - viewExtentsTemplate.Min.X,
                                              viewExtentsTemplate.Max.Y - viewExtentsTemplate.Min.Y);

                // Degenerate plain extents keep the default 20.
                if (maxElementExtent.U.Gt(0) && maxElementExtent.V.Gt(0))
                {
                    var sx = maxElementExtent.U / (maxViewportPos.U - extraDistance.U);
                    var sy = maxElementExtent.V / (maxViewportPos.V - extraDistance.V);
                    var temp = Math.Max(sx, sy);

                    // When the margin uses up the whole slot both ratios turn non-positive and the
                    // default 20 stays.
                    if (temp.Gt(0))
                    {
                        var currentScale = viewData.mView.Scale;
                        iScale = (int) Math.Floor(currentScale * temp) + 1;
                    }
                }
            }
        }


        /// <summary>
        /// Each nested family instance of the title block that has a point location becomes a slot.
        /// Its position relative to the template box Min is turned into a slot by
        /// ViewportData.Create, and instances it declines are skipped. Every slot also goes into
        /// templateData.Viewports. A null title-block instance gives no slots.
        /// </summary>
        private void GetViewportPositionsFromTemplate(FamilyInstance sheetFamilyInstance,
                                                      TemplateData templateData, BoundingBoxXYZ boxTemplate)
        {
            UV origMinTmplView = new UV(boxTemplate.Min.X, boxTemplate.Min.Y);

            foreach (var idSubComponent in sheetFamilyInstance?.GetSubComponentIds() ??
                                           Enumerable.Empty<ElementId>())
            {
                var subElement = doc.GetElement(idSubComponent);
                var subInstance = subElement as FamilyInstance;
                var loc = (subInstance?.Location as LocationPoint)?.Point;
                if (loc != null)
                {
                    var mData = ViewportData.Create(subInstance, loc, origMinTmplView);
                    if (mData != null)
                    {
                        templateData.Viewports.Add(mData);
                        var name = subElement.Name;
                        // A duplicate placeholder name gets "2" appended; for example, a second
                        // "Front" becomes "Front2".
                        if (mapViewLinkedData.ContainsKey(name))
                        {
                            name += 2.ToString();
                        }

                        mData.Name = name;
                        mapViewLinkedData[name] = mData;
                    }
                }
            }
        }

        /// <summary>
        ///     Returns the viewport entry with the largest viewport.
        /// </summary>
        /// <returns></returns>
        protected ViewportData FindMainViewData()
        {
            // Prefers the first slot flagged mIsMainView that has a view. Otherwise it picks the
            // 2D non-schedule slot with the largest template area (width × height of mMaxPos −
            // mMinPos). Example: 0.4 × 0.3 = 0.12 beats 0.5 × 0.2 = 0.10, and a later slot must be
            // strictly larger to replace an earlier one. It returns null when no slot qualifies.
            var mainViews = mapViewLinkedData.Values.Where(n => n?.mView.isNotNull() is true && n.mIsMainView).ToList();
            ViewportData mainView = null;

            if (mainViews.Any())
            {
                mainView = mainViews.FirstOrDefault();
            }
            else
            {
                {
                    var extent = double.MinValue;
                    var viewportsLinkedAndValid = mapViewLinkedData.Values.Where(n => n?.mView.isNotNull() is true
                                                                                      && n.mMinPos.isNotNull() &&
                                                                                      n.mMaxPos.isNotNull()
                                                                                      && !n.mIsSchedule &&
                                                                                      !n.mIs3DView);
                    foreach (var viewData in viewportsLinkedAndValid)
                    {
                        var diff = viewData.mMaxPos - viewData.mMinPos;
                        var eMax = diff.U * diff.V;
                        if (eMax.Gt(extent))
                        {
                            mainView = viewData;
                            extent = eMax;
                        }
                    }
                }
            }

            return mainView;
        }


        protected ElementId lookupTemplate(ViewportData data)
        {
            // A blank template name gives an invalid id with no warning; createView then switches
            // 2D sections to wireframe.
            if (string.IsNullOrWhiteSpace(data?.mTemplate))
            {
                return ElementId.InvalidElementId; // then grab the default template
            }

            var fspe = new FilteredElementCollector(doc);
            fspe.OfClass(typeof(View));

            // Only view templates with the exact name count; the first found is used.
            IEnumerable<View> views = fspe.OfType<View>();
            views = views.Where(v => v.IsTemplate && v.Name == data.mTemplate);

            var myTemplate = views.FirstOrDefault();
            if (myTemplate.isNotNull())
            {
                return myTemplate.Id;
            }

            // Subclasses may supply a replacement template; the warning is posted only when that
            // also fails.
            myTemplate = handleMissingTemplate(data);
            if (myTemplate.isNotNull())
            {
                return myTemplate.Id;
            }

            // not found with any writing so return invalid id and report a warning!
            ItFailures.PostFailure(ItFailures.ViewTemplateNotFoundWarning, idAssembly);
            return ElementId.InvalidElementId;
        }

        protected virtual View handleMissingTemplate(ViewportData data)
        {
            // The base class offers no replacement template.
            return null;
        }


        /// <summary>
        ///     gets the dimensions for all views
        /// </summary>
        /// <param name="solids"></param>
        /// <param name="listOfMountPartDimData"></param>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <param name="top"></param>
        /// <param name="bottom"></param>
        /// <param name="options"></param>
        /// <returns></returns>
        protected virtual bool createDimensionsInViews(IEnumerable<ItSolid> solids,
                                                       IEnumerable<ItMountingPartDimensionData> listOfMountPartDimData,
                                                       double left, double right, double top, double bottom,
                                                       IShopDrawingAPIOptions options,
                                                       bool isFinalRun)
        {
            // Without solids nothing is dimensioned and false is returned; in every other case the
            // result is true, even if single views fail.
            if (solids == null)
            {
                return false;
            }

            // Only 2D, non-schedule slots flagged mCreateDimensions are dimensioned;
            // checkFor_RebarOnlyView may have moved that flag between two views.
            var viewsRelevantForDimensions = mapViewLinkedData.Values.Where(n => n?.mView.isNotNull() is true
                                                                                 && !n.mIs3DView && !n.mIsSchedule
                                                                                 && n.mCreateDimensions);
            foreach (var viewportData in viewsRelevantForDimensions)
            {
                // The main view gets full dimensioning; every other view only gets its overall
                // extents dimensioned.
                var onlyDimensionExtents = !viewportData.mIsMainView;
                CreateDimensionsInSingleView(solids, listOfMountPartDimData, left, right, top, bottom, options,
                                             isFinalRun, viewportData, onlyDimensionExtents);
            }


            return true;
        }

        protected void CreateDimensionsInSingleView(IEnumerable<ItSolid> solids,
                                                    IEnumerable<ItMountingPartDimensionData> listOfMountPartDimData,
                                                    double left, double right, double top, double bottom,
                                                    IShopDrawingAPIOptions options,
                                                    bool isFinalRun, ViewportData viewportData,
                                                    bool bDimensionOnlyExtents)
        {
            // A stopping handler skips this view but still receives OnDimensionedView.
            ShopDrawingIntEvents
               .OnDimensioningView(assembly, viewportData, options, mSheetData.Sheet.Id, TemplateData, isFinalRun,
                                   out bool stopProcess);
            if (stopProcess)
            {
                ShopDrawingIntEvents.OnDimensionedView(assembly, viewportData, options, mSheetData.Sheet.Id,
                                                       TemplateData, isFinalRun);
                return;
            }

            // A new dimensioning object is made per view, bound to that view, the assembly's part
            // and the product type.
            var dimClass = new ItCreateDimensionPart(part, assembly, viewportData.mView, productType);

            var useWholeViewport = true;
            // The margin deltas of the main viewport are passed the same for every view.
            var success = dimClass.createViewDimensions2(bDimensionOnlyExtents, useWholeViewport, solids, options
                                                        , out List<ElementId> outDimLineIds
                                                        , listOfMountPartDimData, left, right, top, bottom);
            // A failed view only posts CantCreateDimensionLines with the view and assembly ids;
            // the remaining views are still processed.
            if (!success)
            {
                ItFailures.postFailure(ItFailures.CantCreateDimensionLines,
                                       new[]
                                       {
                                           viewportData.mView.Id,
                                           assembly.Id
                                       });
            }

            ShopDrawingIntEvents.OnDimensionedView(assembly, viewportData, options, mSheetData.Sheet.Id, TemplateData,
                                                   isFinalRun);
        }

        // Now change each view to create a detailling with tags
        private bool createTagsInViews(IShopDrawingAPIOptions options, bool isFinalRun)
        {
            // Parts are left out, so only the other assembly members are considered for tags.
            var members = assembly.GetMemberIds().Select(doc.GetElement).WhereNot(el => el is Part).ToList();

            // allow to pass in options for tagsymbols
            var tagSymbolOptions = GetTagSymbolSettings(options).ToList();
            // Tags are created only in main 2D views that are not schedules.
            var relevantViews = mapViewLinkedData.Values.Where(n => n?.mView.isNotNull() is true && n.mIsMainView && !n.mIs3DView && !n.mIsSchedule);


            foreach (var viewData in relevantViews)
            {
                var stopProcess = false;
                ShopDrawingIntEvents
                   .OnTaggingView(assembly, viewData, options, mSheetData.Sheet.Id, TemplateData, isFinalRun, out stopProcess);
                // A stopping handler skips the view and still receives OnTaggedView.
                if (stopProcess)
                {
                    ShopDrawingIntEvents.OnTaggedView(assembly, viewData, options, mSheetData.Sheet.Id, TemplateData, isFinalRun);
                    continue;
                }



                foreach (var element in members)
                {
                    // Only family instances for which a tag type resolves through the tag options
                    // are tagged.
                    if (!element.isNull() && getAnnotationSymbolForElement(tagSymbolOptions, element, out var tagSymbolTypeId))
                    {
                        try
                        {
                            // Each tag has a leader, is tagged by category and placed at the
                            // midpoint of the element's box in that view, and is then switched to
                            // the configured tag type.
                            var tag = IndependentTag.Create(doc,
                                                            viewData.mView.Id,
                                                            new Reference(element),
                                                            true, // addLeader
                                                            TagMode.TM_ADDBY_CATEGORY,
                                                            TagOrientation.Horizontal,
                                                            ItBoundingBoxXYZExtensions.midPoint(element.GetBoundingBox(viewData.mView)));
                            tag.ChangeTypeId(tagSymbolTypeId);
                        }
                        catch (InvalidOperationException)
                        {
                            // Seems you are not able to tag every kind of element, which makes sense
                        }
                    }
                }

                ShopDrawingIntEvents.OnTaggedView(assembly, viewData, options, mSheetData.Sheet.Id, TemplateData, isFinalRun);
            }

            return true;
        }

        /// <summary>
        /// Tag options given through the options object win, with null treated as none.
        /// Configuration is read only when options is null. Options that exist but report no tag
        /// symbols give a null configuration node to getTagSymbolOptionsFromConfig.
        /// </summary>
        private IEnumerable<ITagSymbolOption> GetTagSymbolSettings(IShopDrawingOptions options)
        {
            IEnumerable<ITagSymbolOption> tagSymbolOptions;
            if (options.isNotNull() && options.GetTagSymbols(out tagSymbolOptions))
            {
                return tagSymbolOptions ?? Enumerable.Empty<ITagSymbolOption>();
            }

            //Get/Create the configuration object
            var config = options == null ? new ItConfig(doc).GetOrCreate() : null;
            var nodeAnnotationTypes = config?.rootNode?[ItConfig.formatConfigNodePath("BuiltInParts", "Annotation")];

            tagSymbolOptions = getTagSymbolOptionsFromConfig(nodeAnnotationTypes, doc, ItCategoryComboBoxData.entryDescriptionNode);
            return tagSymbolOptions;
        }

        // renames the sheet uses a recursion if that name already is taken.
        private void renameSheet(ViewSheet sheet, string sheetName, int count = 0)
        {
            // SheetNumber must be unique in the document, so a Revit ArgumentException retries
            // with "_" appended. The count stops it after 101 attempts, the last with 100
            // underscores, and the sheet then keeps the number CreateSheet gave it.
            if (count > 100)
            {
                return;
            }

            try
            {
                sheet.SheetNumber = sheetName;
            }
            catch (ArgumentException e)
            {
                e.unused();
                renameSheet(sheet, sheetName + "_", ++count);
            }
        }

        // renames any view uses a recursion if that name already is taken.
        private void renameView(View view, string viewName, int count = 0)
        {
            // Same retry scheme as renameSheet, applied to the view Name.
            if (count > 100)
            {
                return;
            }

            try
            {
                view.Name = viewName;
            }
            catch (ArgumentException e)
            {
                e.unused();
                renameView(view, viewName + "_", ++count);
            }
        }


        /// <summary>
        ///     switch off the titles of any viewport to avoid line intersections between viewports
        /// </summary>
        /// <param name="vp"> viewport to switch of titles for </param>
        private void removeTitle(Viewport vp)
        {
            // A null viewport, from a slot without template position, is ignored.
            if (vp == null)
            {
                return;
            }

            // Searches all element types in the document by the localised name and uses the first
            // match.
            var fspe = new FilteredElementCollector(vp.Document);
            fspe.WhereElementIsElementType();

            var elements = fspe.ToElements();
            var found = false;
            foreach (Autodesk.Revit.DB.ElementType element in elements)
            {
                if (element.Name == _ZalrerioViewportNoTitleNoLine)
                {
                    found = true;
                    vp.ChangeTypeId(element.Id);
                    break;
                }
            }

            if (!found)
            {
                // When no such type exists, the viewport's current type is duplicated under that
                // name with title and extension line switched off where writable. Later viewports
                // then find it by name, so the duplicate is made once per document.
                if (vp.Document.GetElement(vp.GetTypeId()) is Autodesk.Revit.DB.ElementType currentViewportType)
                {
                    var viewportType = currentViewportType.Duplicate(_ZalrerioViewportNoTitleNoLine);
                    var titleParam = viewportType.get_Parameter(BuiltInParameter.VIEWPORT_ATTR_SHOW_TITLE);
                    if (!titleParam.IsReadOnly)
                    {
                        titleParam.Set(0);
                    }

                    var lineParam = viewportType.get_Parameter(BuiltInParameter.VIEWPORT_ATTR_SHOW_EXTENSION_LINE);
                    if (!lineParam.IsReadOnly)
                    {
                        lineParam.Set(0);
                    }

                    vp.ChangeTypeId(viewportType.Id);
                }
            }
        }



        // setPosNrParam
        // copy POS nr a and POS nd B (in not empty) to sheet posnr param
        public void setPosNrParam(ViewSheet sheet)
        {
            // Copies the assembly's position-number string to the sheet's parameter when both
            // exist and the assembly one has a value. A read-only sheet parameter is treated as a
            // type parameter and raises ItSharedParameterIsTypeInsteadOfInstanceParam.
            var posParam = ItParameter.getParameter(assembly, ItGlobals.POSNUMBERPARAM, false, false);
            if (posParam.isNotNull() && posParam.HasValue)
            {
                var sheetParam = ItParameter.getParameter(sheet, ItGlobals.POSNOSHEETPARAM, true, true);
                if (sheetParam.isNotNull())
                {
                    if (sheetParam.IsReadOnly)
                    {
                        throw new ItSharedParameterIsTypeInsteadOfInstanceParam(
                                                                                Localisation.Localise("errormessage_is_type_param",
                                                                                                      new[]
                                                                                                      {
                                                                                                          "posnrShopDWGparamname"
                                                                                                      }));
                    }

                    sheetParam.Set(posParam.AsString());
                }
            }
        }

        private ItShopDrawing.Result checkExistingSheet(View viewToDelete,
                                                               IShopDrawingOptions options)
        {
            // A view collides when it belongs to this assembly instance, or when its stored
            // ItShopDrawingView names this assembly's type. Views of other instances of the same
            // type therefore collide too. Templates and viewToDelete never count.
            var assemblyType = doc.GetElement(assembly.GetTypeId()) as AssemblyType;
            var idsOfCollidingViews = new List<ElementId>();

            var fspe = new FilteredElementCollector(doc);
            fspe.OfClass(typeof(View));
            fspe.WhereElementIsNotElementType();

            // Collects every non-type View; sheets and schedules are Views too, so earlier sheets
            // and schedules can be found as collisions.
            var views = fspe.ToElements().OfType<View>();
            var viewToDeleteId = viewToDelete != null ? viewToDelete.Id : ElementId.InvalidElementId;

            foreach (var element in views.Where(element => element.Id != viewToDeleteId))
            {
                if (element.IsTemplate)
                {
                    continue;
                }

                // Direct ownership by the assembly instance is checked first, and the stored
                // record only when that fails.
                if (element.AssociatedAssemblyInstanceId == assembly.Id)
                {
                    idsOfCollidingViews.Add(element.Id);
                }
                else
                {
                    // find that corresponding
                    var shopDrawiungView = element.load<ItShopDrawingView>(ItBase.guid, false);
                    // only if UniqueId is ok
                    if (shopDrawiungView != null
                        && shopDrawiungView.uniqueOwnerAssemblyType == assemblyType?.UniqueId)
                    {
                        idsOfCollidingViews.Add(element.Id);
                    }
                }
            }

            if (idsOfCollidingViews.Any())
            {
                //check if there has been set "overwriteMode" in the APIObject
                if (options.isNotNull())
                {
                    var overwriteMode = options.OverwriteMode;
                    // Default is treated as Ask, which maps to NotSet below and so opens the
                    // dialog.
                    if (overwriteMode == OverwriteMode.Default)
                    {
                        overwriteMode = OverwriteMode.Ask;
                    }

                    switch (overwriteMode)
                    {
                        case OverwriteMode.CreateAdditional:
                            modalDialogRes = ModalDialogResult.CreateAdditional;
                            break;

                        case OverwriteMode.Overwrite:
                            modalDialogRes = ModalDialogResult.OverwriteExisting;
                            break;

                        default:

                            modalDialogRes = ModalDialogResult.NotSet;
                            break;
                    }
                }

                // Reached as well when options is null, in which case the mode is left as the
                // field already holds it.
                if (modalDialogRes == ModalDialogResult.NotSet)
                {
                    //check if there has been set to "ask"
                    modalDialogRes = AskUserForExistingSheets();
                }

                // The third command link and Cancel both end the run as Cancelled, and
                // PrepareShopDrawing rolls back.
                if (modalDialogRes == ModalDialogResult.CommandLink3 || modalDialogRes == ModalDialogResult.Cancel)
                {
                    return ItShopDrawing.Result.Cancelled;
                }

                // Only OverwriteExisting deletes the colliding views; any other result goes on to
                // create an additional sheet next to them.
                if (modalDialogRes == ModalDialogResult.OverwriteExisting)
                {
                    doc.Delete(idsOfCollidingViews);

                    // rename the viewToDelete to await delete due to current views instability on selection 
                    if (viewToDelete != null)
                    {
                        // viewToDelete was left out of the deletion and is renamed to the temp
                        // name instead.
                        viewToDelete.Name = _sTempViewToDelete;
                    }
                }
            }


            return ItShopDrawing.Result.Succeeded;
        }

        // in case we already have an existing drawing for this assembly ask how to proceed
        private ModalDialogResult modalDialogRes;

        /// <summary>
        /// Localised file name, without extension, of the schedule template file read by
        /// loadScheduleTemplates.
        /// </summary>
        private static readonly string _cfgTemplateFileName = Localisation.Localise("cfgScheduleTemplateFileName_Loc_MM");
        private static string _lcl_ExistingViewsTitle = Localisation.Localise("existingViewsTitle");
        /// <summary>
        /// Localised name of the viewport type without title and extension line, found or created
        /// by removeTitle.
        /// </summary>
        private static string _ZalrerioViewportNoTitleNoLine = Localisation.Localise("ZalrerioViewportNoTitleNoLine");

        private ModalDialogResult AskUserForExistingSheets()
        {
            // Selects the assembly and refreshes the active view before the dialog, so the user
            // sees which assembly the question is about.
            var cui = CanvasDocument.GetInstance(doc);
            cui.SelectElementIds(new[]
                                                      {
                                                          assembly.Id
                                                      });
            doc.Regenerate();
            cui.RefreshActiveView();

            Thread.Yield();

            var windowTitle = _lcl_ExistingViewsTitle;

            // Offers delete-and-create, create-additional and cancel as three command links; the
            // raw dialog result goes to checkExistingSheet.
            var modalDialog = new ModalDialog(windowTitle)
            {
                MainInstruction = _lcl_ExistingViewsTitle
            };
            modalDialog.AddCommandLink(ModalDialogCommandLinkId.CommandLink1,
                                       Localisation.Localise("existingViewsDeleteAndCreateButton"));
            modalDialog.AddCommandLink(ModalDialogCommandLinkId.CommandLink2,
                                       Localisation.Localise("existingViewsJustCreateButton"));
            modalDialog.AddCommandLink(ModalDialogCommandLinkId.CommandLink3,
                                       Localisation.Localise("existingViewsCancelButton"));

            var result = modalDialog.Show();

            return result;
        }


        private void hideViewportFrame(ViewSheet sheet)
        {
            // Collects generic-annotation family instances owned by the sheet. Those that
            // ViewportData recognises as placeholder instances are hidden on the sheet, and
            // HideElements is only called when there is something to hide.
            var fspe = new FilteredElementCollector(doc, sheet.Id);
            fspe.WhereElementIsNotElementType();
            fspe.OfClass(typeof(FamilyInstance));
            fspe.OfCategory(BuiltInCategory.OST_GenericAnnotation);

            IList<Element> elements = fspe.ToElements();

            ICollection<ElementId> hide = new List<ElementId>();

            foreach (var element in elements)
            {
                var instance = element as FamilyInstance;
                if (ViewportData.IsViewportTemplateInstance(instance))
                {
                    hide.Add(element.Id);
                }
            }

            if (!hide.none())
            {
                sheet.HideElements(hide);
            }
        }

        protected virtual void setAssemblyTransformation(AssemblyInstance element, RevitElement<Part> part,
                                                         IShopDrawingOptions options)
        {
            if (element == null)
            {
                return;
            }

            Transform trans;
            // A coordinate system from the options is applied directly; otherwise one is built
            // from the part's orientation and the subclass rotation.
            if (options == null || !options.GetAssemblyEcs(out trans))
            {
                var facingSideRotation = getFacingSideRotation(element);
                var angle = facingSideRotation.Item1;
                var vector = facingSideRotation.Item2;

                var eye =
                    element.GetTransform(); // still needed to transform AAD  later; RestorePrecastLiteData needs it

                // The assembly's current origin is kept so re-orienting does not move it.
                var origin = eye.Origin;
                var ecs = part.isNotNull() ? part.ecs() : ItGeMatrix3d.kIdentity;
                // The translation is cleared before the rotation about the world origin is
                // pre-multiplied, so the turn changes only direction; the saved origin is restored
                // just after.
                ecs.setTranslation(ItGeVector3d.kOrigin);

                var rotationAtOrigin = ItGeMatrix3d.rotation(angle, vector, ItGePoint3d.kOrigin);
                ecs.preMultBy(rotationAtOrigin);

                trans = ecs.asTransform();
                trans.Origin = origin;
            }

            element.SetTransform(trans);
        }

        private void getDimensionData(Dictionary<View, ItGeMatrix3d> mapMatWcsToEcsView,
                                      out List<ItMountingPartDimensionData> listOfMountPartDimData)

        {
            // Create lists of dimension parts in element local coordinate space of the viewsb
            // This spares us from creating each viewports dimension parts separately each time passing through
            // all the parts of the assembly
            listOfMountPartDimData = new List<ItMountingPartDimensionData>();

            // Only top-level mounting parts (SuperComponent null) with dimension data are listed,
            // one record per part. The same list is measured once and reused by both detailing
            // passes, which is why the final pass resets its flags.
            var mountingParts = assembly.getMountingParts();
            if (mountingParts != null)
            {
                foreach (var idMemberPart in mountingParts)
                {
                    var element = doc.GetElement(idMemberPart);
                    if (element is FamilyInstance instance && instance.SuperComponent == null &&
                        ItCreateDimensionPart.getDimensionData(instance, mapMatWcsToEcsView, out var dimData))
                    {
                        listOfMountPartDimData.Add(dimData);
                    }
                }
            }
        }

        private void createCenterOfGravitySymbol(IShopDrawingOptions options)
        {
            // get the idMainView as reference
            var mainView= mapViewLinkedData.Values.FirstOrDefault(v => v.isNotNull() && v.mIsMainView);
            if ((mainView?.mView).isNull())
            {
                return;
            }

            // read from config which family to use on the sheet
            if (!GetCenterOfGravityFamilySymbol(options, out FamilySymbol famSymbol))
            {
                return;
            }


            // create an sets its location to the reaqal center of gravity, which might be different from the bb.midPoint
            var pos = assembly.getRealCenterOfGravityWorld();
            // The symbol is placed at the real centre of gravity in world space, in the main view
            // and aligned with its up direction.
            var anno = doc.createNewAnnotation(pos, mainView.mView.UpDirection, famSymbol, mainView.mView);

            if (anno.isNull())
            {
                return;
            }

            // set "X" and "Y" in symbol 
            var param = anno.LookupParameter("X") ?? anno.LookupParameter("X".ToLower());
            var paramY = anno.LookupParameter("Y") ?? anno.LookupParameter("Y".ToLower());
            if (param.isNull() && paramY.isNull())
            {
                return;
            }

            // mm based ... should be ok
            // just project to mainView and get the relative distance in x
            // just project to mainView and get the relative distance in y
            var ecsInv = mainView.mView.getEcsInverse();
            // Only the rotation of the view's inverse ECS is kept, so projected points give
            // in-view x and y without the view's translation.
            ecsInv.setTranslation(ItGeVector3d.kOrigin);


            var ecs = GetAssemblyECS(assembly, options);
            var cogProjected = ecsInv * pos;
            var bb = assembly.getLocalExtents();
            // The assembly's local box corners are turned by the assembly coordinate system and
            // then into view axes, so they compare directly with the projected centre of gravity.
            var minInView = ecsInv * ecs * bb.minPoint;
            var maxInView = ecsInv * ecs * bb.maxPoint;

            var dimPosY = cogProjected.y - minInView.y;
            // X is measured from the box's max x edge, and from the min x edge in back and top
            // views. Both values are written as absolute distances. Example: projected x 2.0
            // against max x 5.0 gives -3.0, stored as 3.0.
            var dimPosX = cogProjected.x - maxInView.x;
            if (IsBackView.Or(IsTopView)(mainView))
            {
                dimPosX = cogProjected.x - minInView.x;
            }

            if (param != null)
            {
                param.Set(Math.Abs(dimPosX));
            }

            if (paramY != null)
            {
                paramY.Set(Math.Abs(dimPosY));
            }
        }

        /// <summary>
        /// The options' coordinate system takes precedence over the assembly's own one.
        /// </summary>
        private static ItGeMatrix3d GetAssemblyECS(AssemblyInstance assemblyInstance, IShopDrawingOptions options)
        {
            Transform matrix;
            ItGeMatrix3d ecs;
            if (options != null && options.GetAssemblyEcs(out matrix))
            {
                ecs = matrix.asMatrix();
            }
            else
            {
                ecs = assemblyInstance.ecs();
            }

            return ecs;
        }

        /// <summary>
        /// A symbol id from the options of InvalidElementId means no symbol and no warning. Without
        /// options the family and type come from configuration, where an empty name or the
        /// localised no-selection entry means no symbol. A warning is posted only when a symbol was
        /// wanted but not found, and the result is whether a symbol exists.
        /// </summary>
        private bool GetCenterOfGravityFamilySymbol(IShopDrawingOptions options, out FamilySymbol famSymbol)
        {
            bool bCreate;
            ElementId symbolId;
            if (options != null && options.GetCenterOfGravitySymbolId(out symbolId))
            {
                // the API has a preference to not use any symbol at all
                famSymbol = doc.GetElement(symbolId) as FamilySymbol;
                bCreate = symbolId != ElementId.InvalidElementId;
            }
            else
            {
                var myConfig = new ItConfig(doc);
                //Get/Create the configuration object
                var config = myConfig.GetOrCreate();

                var keyPath = ItConfig.getBasePathForProduct(productType) +
                              ItConfig.formatConfigNodePath("ShopDrawing", "CenterOfGravityDisplayFamily");
                var shopDrawingCogSymbol = config?.rootNode?[keyPath];

                //read relevant information's for using the ShopDrawing tool

                var cogSymbolDesiredFamily = shopDrawingCogSymbol?["FamilyName"]?.value;
                var cogSymbolDesiredFamilyType = shopDrawingCogSymbol?["FamilyType"]?.value;
                bCreate = !string.IsNullOrWhiteSpace(cogSymbolDesiredFamily) &&
                          cogSymbolDesiredFamily != Localisation.Localise("cfgNoSelection");
                famSymbol = bCreate
                                ? doc.getSymbol(ProductType.Shopdrawing, FamilyGroup.AnnotationFamilyGroup,
                                                cogSymbolDesiredFamily, cogSymbolDesiredFamilyType,
                                                LoadBehaviour.AttemptLoadIfNotFound)
                                : null;
            }

            if (bCreate && famSymbol.isNull())
            {
                ItFailures.PostFailure(ItFailures.CenterOfGravityFamilyNotFound, ElementId.InvalidElementId);
            }

            return famSymbol.isNotNull();
        }

        public ItShopDrawing.Result Create(IShopDrawingAPIOptions options, out ElementId createdSheetId)
        {
            // The active view is passed as viewToDelete only when it belongs to this assembly;
            // otherwise null is passed, so no view is renamed.
            var view = doc.getActiveView();

            // first check if we have the right active view
            if (view?.AssemblyInstanceId != assembly?.Id)
            {
                view = null;
            }

            var result = Create(view, null, out var createdView, options);
            // Gives InvalidElementId when no sheet was created.
            createdSheetId = createdView?.Id ?? ElementId.InvalidElementId;
            return result;
        }

        /// <summary>
        /// The base class accepts any options with an empty message.
        /// </summary>
        public virtual bool ValidateOptions(IShopDrawingAPIOptions internalOptions, out string message)
        {
            message = string.Empty;
            return true;
        }

        public static bool getAnnotationSymbolForElement(IEnumerable<ITagSymbolOption> tagSymbolOptions,
                                                                Element element,
                                                                out ElementId tagSymbolTypeId)
        {
            // Stays null on the early returns, which happen for a null element, no options, a
            // non-family element, or a missing family.
            tagSymbolTypeId = null;
            if (element == null)
            {
                return false;
            }

            var familyInstance = element as FamilyInstance;
            var familySymbol = familyInstance?.Symbol;
            var family = familySymbol?.Family;
            if (tagSymbolOptions.none() || familyInstance == null || family == null)
            {
                return false;
            }

            var elementCategory = element.Category.toBuiltIn();
            var optionsCategoryData =
                tagSymbolOptions.Where(data => data != null && data.Category == elementCategory).ToList();
            var optionsFamily = optionsCategoryData.Where(data => data?.FamilyId == family.Id).ToList();
            var optionsFamilySymbol = optionsFamily.Where(data => data?.FamilySymbolId == familySymbol.Id).ToList();
            // Most specific option first: exact family type, then that family with
            // InvalidElementId as any type, then the category with InvalidElementId as any family.
            // Example: no exact type match but a family-wide entry picks the family-wide tag type.
            var optionsForConcreteSymbols = optionsFamilySymbol.FirstOrDefault() ??
                                            optionsFamily.FirstOrDefault(data =>
                                                                             data.FamilySymbolId ==
                                                                             ElementId.InvalidElementId) ??
                                            optionsCategoryData.FirstOrDefault(data =>
                                                                                   data.FamilyId ==
                                                                                   ElementId.InvalidElementId);

            tagSymbolTypeId = optionsForConcreteSymbols?.TagFamilySymbolId ?? ElementId.InvalidElementId;
            var doc = element.Document;
            var annoBySymbol = doc.GetElement(tagSymbolTypeId);
            // True only when the chosen tag type id names an element in the element's document.
            return annoBySymbol.isNotNull();
        }

        /// <summary>
        ///   Read out configuration for TagSymbols used to annotate parts in a shopdrawing
        /// </summary>
        public static IEnumerable<ITagSymbolOption> getTagSymbolOptionsFromConfig(ItCfgNode nodeAnnotationTypes, Document doc, string cfgNodeName)
        {
            // For each configured entry, resolves the tagged family and type within the entry's
            // category. The annotation family and type are resolved with INVALID, which turns off
            // the category check. Null entries are skipped, and WhereNotNull drops any option
            // Create returned as null.
            var result = new List<ITagSymbolOption>();

            var configData = ItCategoryComboBoxData.getAnnotationConfiguration(nodeAnnotationTypes, doc, cfgNodeName);

            // Ask Revit for all available family symbols.
            var spe = new FilteredElementCollector(doc);
            var allSymbols = spe.WhereElementIsElementType().OfType<FamilySymbol>().ToList();
            foreach (var categoryData in configData)
            {
                if (categoryData.isNull())
                {
                    continue;
                }

                BuiltInCategory builtInCategory = categoryData.category.toBuiltIn();
                var familyId = GetFamilyId(allSymbols, builtInCategory, categoryData.familyName);
                var annotationId = GetFamilySymbolId(allSymbols, builtInCategory, familyId, categoryData.familySymbolName);

                var fId = GetFamilyId(allSymbols, BuiltInCategory.INVALID, categoryData.annotationFamilyName);
                var fsymId = GetFamilySymbolId(allSymbols, BuiltInCategory.INVALID, fId, categoryData.annotationFamilyTypeName);
                var newSymbolData = TagSymbolOption.Create(builtInCategory, familyId, annotationId, fsymId);
                result.Add(newSymbolData);
            }

            return result.WhereNotNull();
        }

        private static ElementId GetFamilySymbolId(List<FamilySymbol> allSymbols, BuiltInCategory builtInCategory,
                                                   ElementId familyId, string familySymbolName)
        {
            // INVALID as category matches symbols of every category.
            bool fitsCategory(FamilySymbol symbol) =>
                builtInCategory == BuiltInCategory.INVALID || symbol?.Category?.toBuiltIn() == builtInCategory;

            // null means a family was named but not found, and it propagates as not found.
            // InvalidElementId means no family was named, and getAnnotationSymbolForElement reads
            // that as any family.
            if (familyId.isNull())
            {
                return null;
            }

            if (familyId == ElementId.InvalidElementId)
            {
                return ElementId.InvalidElementId;
            }

            // A blank type name yields InvalidElementId, read as any type of the family.
            if (string.IsNullOrWhiteSpace(familySymbolName))
            {
                return ElementId.InvalidElementId;
            }

            // Returns the first symbol in the family with that exact name, or null when none
            // matches.
            var fitsFamilyName = allSymbols.FirstOrDefault(symbol =>
                                                               fitsCategory(symbol) && symbol?.Family?.Id == familyId &&
                                                               symbol?.Name == familySymbolName);

            // some annotation types may only exist for the 2D-document type which limits there use for 3D-views ....
            //so we need to look at the annotation symol as well
            return fitsFamilyName?.Id;
        }

        private static ElementId GetFamilyId(List<FamilySymbol> allSymbols, BuiltInCategory builtInCategory,
                                             string familyName)
        {
            bool fitsCategory(FamilySymbol symbol) =>
                builtInCategory == BuiltInCategory.INVALID || symbol?.Category?.toBuiltIn() == builtInCategory;

            // A blank family name gives InvalidElementId; a named family not found among the
            // symbols gives null.
            if (string.IsNullOrWhiteSpace(familyName))
            {
                return ElementId.InvalidElementId;
            }

            var fitsFamilyName = allSymbols.FirstOrDefault(symbol => fitsCategory(symbol) && symbol?.Family?.Name == familyName);

            return fitsFamilyName?.Family?.Id;
        }

        protected void AlignViewportInYDirection(ViewportData viewData, BoundingBoxXYZ boxPlanDim,
                                                 ViewportData mainViewData)
        {
            // Moves the viewport so its sheet box Min lands on mLocation, plus a vertical shift.
            // The shift is (main plain Min.Y − boxPlanDim.Min.Y) − (own plain Min.Y − current box
            // Min.Y). Example: 0.30 − 0.28 = 0.02 and 0.50 − 0.49 = 0.01 give an extra 0.01
            // upward.
            if (viewData == null || viewData?.mViewport == null || boxPlanDim == null || mainViewData == null)
            {
                return;
            }

            var bbViewport = viewData.mViewport.GetBoundingBox(mSheetData.Sheet);
            var deltaDim = mainViewData.mViewportExtents.Min.Y -
                           boxPlanDim.Min.Y -
                           (viewData.mViewportExtents.Min.Y - bbViewport.Min.Y);

            var move = new XYZ(viewData.mLocation.X - bbViewport.Min.X,
                               viewData.mLocation.Y - bbViewport.Min.Y + deltaDim,
                               0);


            viewData.mViewport.Location.Move(move);

            // move the stored ViewData too ...
            bbViewport.Move(move);
        }

        protected void AlignViewportInXDirection(ViewportData viewData, BoundingBoxXYZ boxPlanDim,
                                                 ViewportData mainViewData)
        {
            // The horizontal counterpart of AlignViewportInYDirection; the extra shift uses Min.X
            // values and is added to the x move only.
            if (viewData == null || viewData.mViewport == null || boxPlanDim == null || mainViewData == null)
            {
                return;
            }

            var bbViewport = viewData.mViewport.GetBoundingBox(mSheetData.Sheet);
            var deltaDim = mainViewData.mViewportExtents.Min.X -
                           boxPlanDim.Min.X -
                           (viewData.mViewportExtents.Min.X - bbViewport.Min.X);

            var move = new XYZ(viewData.mLocation.X - bbViewport.Min.X + deltaDim,
                               viewData.mLocation.Y - bbViewport.Min.Y,
                               0);
            viewData.mViewport.Location.Move(move);


            // move the stored ViewData too ...
            bbViewport.Move(move);
        }

        /// <summary>
        /// Each predicate compares the slot's orientation and returns false for a null slot or a
        /// slot without orientation.
        /// </summary>
        protected static readonly Func<ViewportData, bool> IsLeftView = (viewData) => viewData?.mViewOrientation == AssemblyDetailViewOrientation.ElevationLeft;
        protected static readonly Func<ViewportData, bool> IsRightView = (viewData) => viewData?.mViewOrientation == AssemblyDetailViewOrientation.ElevationRight;
        protected static readonly Func<ViewportData, bool> IsFrontView = (viewData) => viewData?.mViewOrientation == AssemblyDetailViewOrientation.ElevationFront;
        protected static readonly Func<ViewportData, bool> IsBackView = (viewData) => viewData?.mViewOrientation == AssemblyDetailViewOrientation.ElevationBack;
        protected static readonly Func<ViewportData, bool> IsTopView = (viewData) => viewData?.mViewOrientation == AssemblyDetailViewOrientation.ElevationTop;
        protected static readonly Func<ViewportData, bool> IsBottomView = (viewData) => viewData?.mViewOrientation == AssemblyDetailViewOrientation.ElevationBottom;

        protected static bool IsLeftOrRightView(ViewportData viewData)
        {
            return IsLeftView.Or(IsRightView)(viewData);
        }

        protected static bool IsFrontOrBackView(ViewportData viewData)
        {
            return IsFrontView.Or(IsBackView)(viewData);
        }

        protected static bool IsTopOrBottomView(ViewportData viewData)
        {
            return IsTopView.Or(IsBottomView)(viewData);
        }

        /// <summary>
        /// True only for slots with a placed viewport and an orientation that are neither schedules
        /// nor 3D, which are the 2D viewports left in place by the base translation.
        /// </summary>
        protected static bool IsValidViewDataForTranslation(ViewportData viewData)
        {
            return !(viewData?.mViewport is null)
                   && (viewData.mViewOrientation.HasValue)
                   && (!viewData.mIsSchedule)
                   && (!viewData.mIs3DView);
        }

        /// <summary>
        /// Keeps the destination document's types when copied schedules bring types with the same
        /// names, so the copies use the document's existing types.
        /// </summary>
        private class DoNothingHandler : IDuplicateTypeNamesHandler
        {
            public DuplicateTypeAction OnDuplicateTypeNamesFound(DuplicateTypeNamesHandlerArgs args)
            {
                return DuplicateTypeAction.UseDestinationTypes;
            }
        }
                      
    }
}
