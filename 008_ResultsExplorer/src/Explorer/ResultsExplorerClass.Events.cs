/*
 * Routes Revit application, notification and dialog events into the single ResultsExplorerClass
 * instance, builds the dialog's results tree from an SDX header, and runs queued external actions
 * inside Revit transactions. Static handlers check Instance and the isHandledApplicationEvents or
 * isHandledNotificationEvents flags before forwarding; with no instance, some of them instead
 * update static project data or the DataCacheProject cache. The form's callbacks are wired and
 * unwired through OnEvent_SetResultsDialogEventsHandlers, and closing the form clears Instance so
 * later Revit events take the no-instance paths. Work for the UI thread goes through
 * Dialog_TryToInvoke, while pending internal events are held in priority queues and single slots
 * guarded by syncInternalEvent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ResultsBuilder;
using Autodesk.Revit.DB.ResultsBuilder.RemoteResults;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using ResultsExplorer.Avf;
using ResultsExplorer.Dialog;
using ResultsExplorer.Forms;
using ResultsExplorer.Sdx;
using Application = Autodesk.Revit.ApplicationServices.Application;
using View = Autodesk.Revit.DB.View;

namespace ResultsExplorer.Explorer
{
    /// <summary>
    /// Entry point of Results Explorer to handle flow invoked regarding revit events.
    /// </summary>
    public partial class ResultsExplorerClass : AvfClient, IWin32Window, IDisposable
    {
        #region Singleton

        /// <summary>
        /// Singleton pattern
        /// </summary>
        internal static ResultsExplorerClass Instance
        {
            get
            {
                return objInstance;
            }
            private set
            {
                objInstance = value;
            }
        }

        /// <summary>
        /// Creates the singleton instance
        /// </summary>
        internal static ResultsExplorerClass Create()
        {
            // Returns the existing instance when one is set; otherwise a new one is built under
            // syncInstance and stored, so later calls return that same object until the form
            // closes and clears it.
            if (Instance == null)
            {
                lock (syncInstance)
                {
                    Instance = new ResultsExplorerClass();
                }
            }
            return Instance;
        }

        /// <summary>
        /// Instance is set to null in OnEvent_Dialog_FormClosing, so this turns false again once
        /// the dialog has been closed.
        /// </summary>
        public static bool IsCreated()
        {
            return Instance != null;
        }

        #endregion

        #region Dialog

        #region Methods

        /// <summary>
        /// Rebuilds dataView.Result as a tree with one node per header group, then measure and
        /// physical nodes below it; leaf nodes get their visualization id first and then a style
        /// derived from it and the measure id. Returns false with a resource message when the view
        /// or header is null or the header is invalid, leaving Result untouched. In envelope or
        /// combination mode the deformation and live load reduction groups are dropped and eligible
        /// physicals get MAX and MIN child nodes instead of being leaves themselves.
        /// </summary>
        protected virtual bool Dialog_SetResultsTreeForCurrLoad(bool isEnvelopeOrCombination, DialogDataView dataView, SdxHeader header, out string error)
        {
            error = string.Empty;
            if (dataView == null || header == null || !header.IsValid())
            {
                error = Properties.Resources.Info_CanNotReadHeader;
                return false;
            }

            // Capacity matches the header's group count; skipped groups simply leave the list
            // shorter.
            dataView.Result = new List<DialogGridTreeResult>(header.Tree.Count);
            for (var i = 0; i < header.Tree.Count; i++)
            {
                var sdxGroup = header.Tree[i];
                // The deformation group has no envelope form, so in envelope or combination mode
                // it is left out of the tree entirely.
                if (sdxGroup.Group == SdxData.EGroup.I_VG_RESULT_DEFORMATION && isEnvelopeOrCombination)
                {
                    continue;
                }
                var itemGroup = new DialogGridTreeResult(GetFriendlyName(sdxGroup.Group.ToString()), Array.Empty<DialogGridTreeResult>())
                {
                    IdGroup = (int)sdxGroup.Group
                };
                switch (sdxGroup.Group)
                {
                    case SdxData.EGroup.I_VG_RESULT_DEFORMATION:
                        // The deformation group is itself a selectable physical leaf with fixed
                        // physical and measure ids, an empty child list and a collapsed state.
                        itemGroup.IdPhysical = 3500;
                        itemGroup.IsPhysical = true;
                        itemGroup.IdMeasure = 100;
                        // Inside this case the group is the deformation group, so the comparison
                        // is false and the scale factor is +1.
                        itemGroup.ScaleFactor = sdxGroup.Group == SdxData.EGroup.I_VG_RESULT_SURFACE ? -1: +1;
                        // GetStyle needs IdVisualization, so the visualization must be resolved
                        // from the physical id before the style line.
                        itemGroup.IdVisualization = (int)GetVisualization(itemGroup.IdPhysical);
                        itemGroup.Style = GetStyle(itemGroup.IdVisualization, itemGroup.IdMeasure);
                        itemGroup.Children = new List<DialogGridTreeResult>();
                        itemGroup.IsExpanded = false;
                        break;
                    case SdxData.EGroup.I_VG_LTD_LIVE_LOAD_REDUCTION:
                    case SdxData.EGroup.I_VG_RESULT_BAR:
                    case SdxData.EGroup.I_VG_RESULT_NODE:
                    case SdxData.EGroup.I_VG_RESULT_SURFACE:
                        // A continue inside the switch continues the outer for loop, so in
                        // envelope or combination mode this group is never added to
                        // dataView.Result.
                        if (sdxGroup.Group == SdxData.EGroup.I_VG_LTD_LIVE_LOAD_REDUCTION && isEnvelopeOrCombination) continue;
                        // For these groups the measure level is flattened: the group's children
                        // are the physical leaves directly, each carrying its own measure id and a
                        // scale factor of 1.
                        itemGroup.Children = new List<DialogGridTreeResult>(sdxGroup.Count);
                        for (int j = 0, leng1 = sdxGroup.Count; j < leng1; j++)
                        {
                            var sdxMeasure = sdxGroup[j];
                            foreach (var sdxPhysical in sdxMeasure)
                            {
                                var groupName = GetFriendlyName(sdxPhysical.Physical.ToString());
                                var itemPhysical = new DialogGridTreeResult(groupName, Array.Empty<DialogGridTreeResult>())
                                {
                                    IdPhysical = (int)sdxPhysical.Physical,
                                    IsPhysical = true,
                                    IdMeasure = (int)sdxMeasure.Measure,
                                    ScaleFactor = 1,
                                };
                                itemPhysical.IdVisualization = (int)GetVisualization(itemPhysical.IdPhysical);
                                itemPhysical.Style = GetStyle(itemPhysical.IdVisualization, itemPhysical.IdMeasure);
                                itemGroup.Children.Add(itemPhysical);
                            }
                        }
                        break; // switch case sdxGroup.Group
                    // The remaining groups keep three levels, group then measure then physical,
                    // with MAX and MIN nodes added below physicals in envelope or combination
                    // mode.
                    default: // I_VG_RESULT_OTHER && I_VG_RESULT_REINFORCEMENT
                        itemGroup.Children = new List<DialogGridTreeResult>(sdxGroup.Count);
                        itemGroup.IsExcludingParent = sdxGroup.Group == SdxData.EGroup.I_VG_RESULT_SURFACE;
                        for (int j = 0, leng1 = sdxGroup.Count; j < leng1; j++)
                        {
                            var sdxMeasure = sdxGroup[j];
                            var itemMeasure = new DialogGridTreeResult(GetFriendlyName(sdxMeasure.Measure.ToString()), Array.Empty<DialogGridTreeResult>());
                            itemMeasure.Children = new List<DialogGridTreeResult>(sdxMeasure.Count);
                            // Surface measures under the other and reinforcement groups are
                            // flagged to exclude their parent.
                            if (sdxGroup.Group == SdxData.EGroup.I_VG_OTHER || sdxGroup.Group == SdxData.EGroup.I_VG_RESULT_REINFORCEMENT)
                                if (sdxMeasure.Measure == SdxData.EMeasure.I_UT_OTHER_SURFACE || sdxMeasure.Measure == SdxData.EMeasure.I_UT_REINF_AREA_SURFACE)
                                    itemMeasure.IsExcludingParent = true;

                            itemMeasure.IsExpanded = false;
                            itemMeasure.IdMeasure = (int)sdxMeasure.Measure;
                            // Custom "other" physicals share one enum value each, so k numbers
                            // them within this measure to give distinct ids; three such entries on
                            // a base value P get P, P+1 and P+2, with k counting across all four
                            // custom kinds together.
                            var k = -1;
                            foreach (var sdxPhysical in sdxMeasure)
                            {
                                DialogGridTreeResult itemPhysical = null;
                                DialogGridTreeResult itemEnvelope = null;
                                DialogGridTreeResult itemEnvelopeMin = null;
                                switch (sdxPhysical.Physical)
                                {
                                    case SdxData.EPhysical.I_RES_OTHER_NODE:
                                    case SdxData.EPhysical.I_RES_OTHER_BAR:
                                    case SdxData.EPhysical.I_RES_OTHER_SURF:
                                    case SdxData.EPhysical.I_RES_OTHER_SCALAR:
                                        // Custom physicals show their own PhysicalName rather than
                                        // a friendly name looked up from the enum.
                                        itemPhysical = new DialogGridTreeResult(sdxPhysical.PhysicalName, Array.Empty<DialogGridTreeResult>())
                                        {
                                            PhysicalName = sdxPhysical.PhysicalName
                                        };
                                        k++;
                                        itemPhysical.IdPhysical = (int)sdxPhysical.Physical + k;
                                        break;
                                    default:
                                        itemPhysical = new DialogGridTreeResult(GetFriendlyName(sdxPhysical.Physical.ToString()), Array.Empty<DialogGridTreeResult>());
                                        // True only in envelope or combination mode for the listed
                                        // force, moment, stress, displacement, rotation and
                                        // reaction measures, or for surface node displacement;
                                        // those physicals become containers holding a MAX and a
                                        // MIN leaf, and only the else path assigns IdPhysical to
                                        // the node itself.
                                        if (isEnvelopeOrCombination && 
                                           (!(sdxMeasure.Measure != SdxData.EMeasure.I_UT_FORCE &&
                                            sdxMeasure.Measure != SdxData.EMeasure.I_UT_MOMENT &&
                                            sdxMeasure.Measure != SdxData.EMeasure.I_UT_STRESS &&
                                            sdxMeasure.Measure != SdxData.EMeasure.I_UT_DISPLACEMENT &&
                                            sdxMeasure.Measure != SdxData.EMeasure.I_UT_ROTATION &&
                                            sdxMeasure.Measure != SdxData.EMeasure.I_UT_LINEAR_FORCE &&
                                            sdxMeasure.Measure != SdxData.EMeasure.I_UT_LINEAR_MOMENT &&
                                            sdxMeasure.Measure != SdxData.EMeasure.I_UT_LINEAR_STRESS &&
                                            sdxMeasure.Measure != SdxData.EMeasure.I_UT_REACTION_FORCE &&
                                            sdxMeasure.Measure != SdxData.EMeasure.I_UT_REACTION_MOMENT &&
                                            sdxMeasure.Measure != SdxData.EMeasure.I_UT_BAR_DISPLACEMENT) ||
                                            sdxMeasure.Measure == SdxData.EMeasure.I_UT_SURFACE_NODE_DISPLACEMENT))
                                        {
                                            itemPhysical.Children = new List<DialogGridTreeResult>();
                                            // MAX
                                            itemEnvelope = new DialogGridTreeResult(Properties.Resources.String_MAX, Array.Empty<DialogGridTreeResult>());
                                            itemEnvelope.IsPhysical = true;
                                            itemEnvelope.IsEnvelope = true;
                                            // With a base physical value P, MAX gets P+1 and MIN
                                            // below gets P+2; the visualization lookup subtracts
                                            // the offset again, so both leaves use the
                                            // visualization of P while keeping distinct ids.
                                            itemEnvelope.IdPhysical = (int)sdxPhysical.Physical + 1;
                                            itemEnvelope.IdMeasure = (int)sdxMeasure.Measure;
                                            itemEnvelope.ScaleFactor = sdxGroup.Group == SdxData.EGroup.I_VG_RESULT_SURFACE ? -1: +1;
                                            itemEnvelope.IdVisualization = (int)GetVisualization(itemEnvelope.IdPhysical - 1);
                                            itemEnvelope.Style = GetStyle(itemEnvelope.IdVisualization, itemEnvelope.IdMeasure);
                                            itemPhysical.Children.Add(itemEnvelope);
                                            // MIN
                                            itemEnvelopeMin = new DialogGridTreeResult(Properties.Resources.String_MIN, Array.Empty<DialogGridTreeResult>());
                                            itemEnvelopeMin.IsPhysical = true;
                                            itemEnvelopeMin.IsEnvelope = true;
                                            itemEnvelopeMin.IdPhysical = (int)sdxPhysical.Physical + 2;
                                            itemEnvelopeMin.IdMeasure = (int)sdxMeasure.Measure;
                                            itemEnvelopeMin.ScaleFactor = sdxGroup.Group == SdxData.EGroup.I_VG_RESULT_SURFACE ? -1 : +1;
                                            itemEnvelopeMin.IdVisualization = (int)GetVisualization(itemEnvelopeMin.IdPhysical - 2);
                                            itemEnvelopeMin.Style = GetStyle(itemEnvelopeMin.IdVisualization, itemEnvelopeMin.IdMeasure);
                                            itemPhysical.Children.Add(itemEnvelopeMin);
                                        }
                                        else
                                            itemPhysical.IdPhysical = (int)sdxPhysical.Physical;
                                        break;
                                }
                                // In plain load-case mode every physical node, including custom
                                // ones, becomes a selectable leaf with ids, scale and style; in
                                // envelope or combination mode these fields are set only on the
                                // MAX and MIN children.
                                if (!isEnvelopeOrCombination)
                                {
                                    itemPhysical.IsPhysical = true;
                                    // Physical id 3005 is paired with measure id 1011 instead of
                                    // its header measure, and that overridden measure also drives
                                    // the style chosen below.
                                    if (itemPhysical.IdPhysical == 3005)
                                    {
                                        itemPhysical.IdMeasure = 1011;
                                    }
                                    else
                                        itemPhysical.IdMeasure = (int)sdxMeasure.Measure;
                                    itemPhysical.ScaleFactor = sdxGroup.Group == SdxData.EGroup.I_VG_RESULT_SURFACE ? -1: +1;
                                    itemPhysical.IdVisualization = (int)GetVisualization(itemPhysical.IdPhysical);
                                    itemPhysical.Style = GetStyle(itemPhysical.IdVisualization, itemPhysical.IdMeasure);
                                }
                                itemMeasure.Children.Add(itemPhysical);
                            }
                            itemGroup.Children.Add(itemMeasure);
                        }
                        break;
                }
                // The group node is appended only after all of its children have been built.
                dataView.Result.Add(itemGroup);
            }
            return true;
        }

        /// <summary>
        /// Runs the delegate synchronously on the form's UI thread through Control.Invoke and
        /// returns true, or returns false without calling it when the dialog is not visible. Any
        /// exception from the invoke or from the delegate is swallowed and also reported as false,
        /// so callers cannot tell the two outcomes apart.
        /// </summary>
        private bool Dialog_TryToInvoke(Delegate method, params object[] args)
        {
            try
            {
                if (Dialog_IsVisible())
                {
                    // With no arguments the Invoke overload without an argument array is used.
                    if (args.IsNullOrEmpty())
                    {
                        Dialog_ResultsForm.Invoke(method);
                    }
                    else
                    {
                        Dialog_ResultsForm.Invoke(method, args);
                    }
                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        #endregion

        #region Event

        #region Provider

        /// <summary>
        /// The event arguments are not used; the opened-document handler receives null.
        /// </summary>
        internal static void OnEvent_Revit_DocumentOpened(object sender, DocumentOpenedEventArgs e)
        {
            if (Instance != null)
            {
                if (Instance.isHandledApplicationEvents)
                {
                    Instance.InternalEvent_OnOpenedDocument(null);
                }
            }
        }

        /// <summary>
        /// While the verification panel runs, isContinueVerification records whether the activated
        /// view belongs to the same file path as RevitDocument, so switching to a view of another
        /// project sets it false. The dialog is then told about the new document and view.
        /// </summary>
        internal static void OnEvent_Revit_ViewActivated(object sender, ViewActivatedEventArgs e)
        {
            if (Instance != null)
            {
                if (Instance.isHandledApplicationEvents)
                {
                    if (Instance.isDialogVerificationPanelInRun)
                    {
                        Instance.isContinueVerification = e.Document.PathName.Equals(Instance.RevitDocument.PathName);
                    }
                    Instance.Dialog_OnChangedDocumentView(e.Document, e.CurrentActiveView);
                }
            }
        }

        /// <summary>
        /// Sign-out goes into the single critical slot, replacing any critical event still pending.
        /// </summary>
        internal static void OnEvent_Revit_SignedOut()
        {
            if (Instance != null)
            {
                if (Instance.isHandledNotificationEvents)
                {
                    Instance.InternalEvent_SetCritical(
                        new InternalEvent(HandleSignedOut, null));
                }
            }
        }

        internal static void OnEvent_Revit_ProjectUpdate(string idProject)
        { }

        internal static void OnEvent_Revit_AnalysisSubmitted(string idProject, string idModel, string idAnalysis)
        { }

        /// <summary>
        /// Builds the analysis id; with no instance the static dialog data is updated under
        /// syncStaticEvent, otherwise the instance handles it only while notification events are
        /// enabled, and the event is dropped when they are not.
        /// </summary>
        internal static void OnEvent_Revit_AnalysisCompleted(string idProject, string idModel, Guid idAnalysis, string idResult)
        {
            var id = new NitrogenId
             {
                Project = idProject,
                Model = idModel,
                AnalysisGuid = idAnalysis,
                Result = idResult
            };

            if (Instance == null)
            {
                lock (syncStaticEvent)
                {
                    Project_UpdateDialogData_AddAnalysis(id);
                }
            }
            else
            {
                if (Instance.isHandledNotificationEvents)
                {
                    Instance.Project_UpdateDialogData_AddAnalysis_Handle(id);
                }
            }
        }

        /// <summary>
        /// Same split as analysis completion: static data under syncStaticEvent without an
        /// instance, or the instance handler with the document when notifications are enabled.
        /// </summary>
        internal static void OnEvent_Revit_AnalysisRemoved(Document doc, string idProject, string idModel, Guid idAnalysis)
        {
            var id = new NitrogenId
            {
                Project = idProject,
                Model = idModel,
                AnalysisGuid = idAnalysis
            };

            if (Instance == null)
            {
                lock (syncStaticEvent)
                {
                    Project_UpdateDialogData_RemoveAnalysis(id);
                }
            }
            else
            {
                if (Instance.isHandledNotificationEvents)
                {
                    Instance.Project_UpdateDialogData_RemoveAnalysis_Handle(doc, id);
                }
            }
        }

        /// <summary>
        /// The instance handler applies its own isHandledApplicationEvents check.
        /// </summary>
        internal static void OnEvent_Revit_AnalysisChanged(Guid guid)
        {
            if (Instance != null)
            {
                Instance.OnEvent_Handle_Revit_AnalysisChanged(guid);
            }
        }

        /// <summary>
        /// Unlike completion and removal, a renamed or modified analysis is ignored when no
        /// instance exists.
        /// </summary>
        internal static void OnEvent_Revit_AnalysisModified(string idProject, string idModel, Guid idAnalysis, string analysisName)
        {
            var id = new NitrogenId
            {
                Project = idProject,
                Model = idModel,
                AnalysisGuid = idAnalysis,
                AnalysisName = analysisName
            };

            if (Instance == null)
            {
                return;
            }
            else
            {
                if (Instance.isHandledNotificationEvents)
                {
                    Instance.Project_UpdateDialogData_ModifiedAnalysis_Handle(id);
                }
            }
        }

        internal static void OnEvent_Revit_ModelChanged(Document document)
        {
            if (Instance != null)
            {
                Instance.OnEvent_Handle_Revit_ModelChanged(document);
            }
        }

        /// <summary>
        /// With an instance the dialog handles the addition; without one, the cached project for
        /// this document path gets each new element id and name added to every load-case dictionary
        /// that has already been read.
        /// </summary>
        internal static void OnEvent_Revit_LoadsCombinationAdded(Document document, ICollection<ElementId> loads)
        {
            if (Instance != null)
            {
                Instance.OnEvent_Dialog_LoadsCombinationAdded(document, loads);
            }
            else
            {
                if (DataCacheProject != null)
                {
                    if (DataCacheProject.ContainsKey(document.PathName))
                    {
                        var project = DataCacheProject[document.PathName];
                        foreach (var key in project.DataLoadCase.Keys)
                        {
                            var loadCases = project.DataLoadCase[key];
                            // A dictionary holding a single key whose Value is -1 marks load cases
                            // not yet read from the model; skipping it keeps real entries from
                            // mixing with that marker.
                            if (loadCases.Count == 1 && loadCases.Keys.ElementAt(0).Value == -1)
                            {
                                // Load cases data not loaded
                                continue;
                            }
                            foreach (var id in loads)
                            {
                                var element = document.GetElement(id);
                                loadCases.Add(id, element.Name);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Without an instance, each deleted id is removed from every cached load-case dictionary
        /// of this path where present; missing ids are skipped.
        /// </summary>
        internal static void OnEvent_Revit_LoadsCombinationDeleted(string pathName, ICollection<ElementId> loads)
        {
            if (Instance != null)
            {
                Instance.OnEvent_Dialog_LoadsCombinationDeleted(loads);
            }
            else
            {
                if (DataCacheProject != null)
                {
                    if (DataCacheProject.ContainsKey(pathName))
                    {
                        var project = DataCacheProject[pathName];
                        foreach (var key in project.DataLoadCase.Keys)
                        {
                            var loadCases = project.DataLoadCase[key];
                            foreach (var id in loads)
                            {
                                if (loadCases.ContainsKey(id))
                                    loadCases.Remove(id);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// After a Save As the dialog is refreshed with the document's current active view.
        /// </summary>
        internal static void OnEvent_Revit_DocumentSavedAs(object sender, DocumentSavedAsEventArgs e)
        {
            if (Instance != null)
            {
                if (Instance.isHandledApplicationEvents)
                {
                    Instance.Dialog_OnChangedDocumentView(e.Document, e.Document.ActiveView);
                }
            }
        }

        /// <summary>
        /// Closing is handled right away with the document's path, while the document is still
        /// available.
        /// </summary>
        internal static void OnEvent_Revit_DocumentClosing(object sender, DocumentClosingEventArgs e)
        {
            if (Instance != null)
            {
                if (Instance.isHandledApplicationEvents)
                {
                    Instance.InternalEvent_Handle_OnClosingDocument(e.Document.PathName);
                }
            }
        }

        /// <summary>
        /// Closing completion is queued as a high-priority internal event instead of being handled
        /// inside the Revit callback.
        /// </summary>
        internal static void OnEvent_Revit_DocumentClosed(object sender, DocumentClosedEventArgs e)
        {
            if (Instance != null)
            {
                if (Instance.isHandledApplicationEvents)
                {
                    Instance.InternalEvent_Enqueue(new InternalEvent(Instance.InternalEvent_Handle_OnClosedAllDocuments, null), true);
                }
            }
            // Should not dispose external event handler if document are still opened
        }

        #endregion

        #region Dialog

        // Dialog View
        protected virtual void OnEvent_Dialog_HelpClicked(object sender, EventArgs e)
        {
            // Help and the results manager respond only while the dialog callbacks are wired;
            // Apply below runs without that check.
            if (isHandledDialogEvents)
            {
                RunHelp(null);
            }
        }

        protected virtual void OnEvent_Dialog_ApplyClicked(object sender, EventArgs e)
        {
            Visualizer_Apply();
        }

        protected virtual void OnEvent_Dialog_ResultsManagerClicked(object sender, EventArgs e)
        {
            if (isHandledDialogEvents)
            {
                ResultsManager_Execution();
            }
        }

        #endregion

        #region Handlers

        /// <summary>
        /// Sets the analysis status on the form; the flag passed is true when there is no project
        /// or it is invalid.
        /// </summary>
        protected virtual void OnEvent_Handle_Revit_AnalysisChanged(Guid guid)
        {
            if (isHandledApplicationEvents)
            {
                Dialog_TryToInvoke(new DelegateToSetBool(Dialog_ResultsForm.SetStatusAnalysis),
                    Dialog_DataSet.Project == null || !Dialog_DataSet.Project.IsValid());
            }
        }

        /// <summary>
        /// isModelChanged latches after the first change, so later changes are ignored until
        /// opening a document resets it in InternalEvent_OnOpenedDocument. The form status is
        /// refreshed only when the change comes from the same file path as RevitDocument.
        /// </summary>
        protected virtual void OnEvent_Handle_Revit_ModelChanged(Document document)
        {
            if (isHandledApplicationEvents)
            {
                if(!isModelChanged)
                {
                    isModelChanged = true;
                    if(RevitDocument.PathName == document.PathName)
                    {
                        Dialog_TryToInvoke(new DelegateToSetBool(Dialog_ResultsForm.SetStatus),
                            Dialog_DataSet.Project == null || !Dialog_DataSet.Project.IsValid());
                    }
                }
            }
        }

        #endregion

        #endregion

        #region Events-Form

        /// <summary>
        /// Tears down in order: unsubscribes from the static results-package, provider and
        /// remote-results events, clears Instance so static Revit handlers take their no-instance
        /// paths, stops application event handling, unwires the form callbacks, and disposes the
        /// external event before dropping the references.
        /// </summary>
        protected virtual void OnEvent_Dialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Remove AddIn_PackagesStatusChanged handler
            ResultsAccess.PackagesStatusChanged -= ResultsAccess_PackagesStatusChanged;
            ResultsAccess.PackagesAdded -= ResultsAccess_PackagesAdded;
            ResultsAccess.PackagesDeleted -= ResultsAccess_PackagesDeleted;
            ResultsAccess.PackagesModified -= ResultsAccess_PackedModified;
            ResultsProvidersEventsManager.ProviderEvent -= ResultsProvidersEventsManager_ProviderEvent;
            RemoteResultsAccess.ResultsDescriptorsChanged -= RemoteResultsAccess_ResultsDescriptorsChanged;

            Instance = null;
            isHandledApplicationEvents = false;

            this.OnEvent_SetResultsDialogEventsHandlers(false);
            externalEvent?.Dispose();
            if (resultsBuilderExternalEvent != null)
                resultsBuilderExternalEvent = null;
            externalEvent = null;
            externalEventHandler = null;
        }
        #endregion

        #region Events-Dialog

        /// <summary>
        /// Revit application events are handled only once the form is shown, so events arriving
        /// before then are ignored.
        /// </summary>
        protected virtual void OnEvent_Dialog_Shown(object sender, EventArgs e)
        {
            //  Handle Revit events
            isHandledApplicationEvents = true;
        }

        /// <summary>
        /// The form pulls the shared data set through this delegate; reading it under
        /// syncDialogDataSet orders the read with other code that takes the same lock.
        /// </summary>
        protected virtual DialogDataSet OnEvent_Dialog_ProvideDataSet()
        {
            lock (syncDialogDataSet)
            {
                return Dialog_DataSet;
            }
        }

        /// <summary>
        /// Every model is reported as coherent.
        /// </summary>
        protected bool OnEvent_Dialog_ProvideModelCoherency(string idModel)
        {
            return true;
        }

        /// <summary>
        /// An analysis is coherent when its results status is anything but NonExistent: the
        /// package's status when the package exists, else the descriptor's status, else
        /// NonExistent. For example, with neither a package nor a descriptor for the guid, the
        /// method returns false.
        /// </summary>
        protected bool OnEvent_Dialog_ProvideAnalysisCoherency(Guid guid)
        {
            var atat = ResultsStatus.NonExistent;
            var bigAccess = RemoteResultsAccess.CreateRemoteResultsAccess(RevitDocument);
            var res = bigAccess.GetResultsPackage(guid);
            var descriptor = bigAccess.GetResultsPackageDescriptor(guid);
            if (res == null)
            {
                if (descriptor != null)
                    atat = descriptor.ResultsStatus;
            }
            else
            {
                atat = res.GetResultsStatus();
            }

            return atat != ResultsStatus.NonExistent;
        }

        protected virtual void OnEvent_Dialog_ChangeAnalysis(string idModel, Guid idAnalysis)
        {
            Dialog_OnChangeAnalysis(idModel, idAnalysis);
        }

        protected virtual void OnEvent_Dialog_LoadsCombinationAdded(Document doc, ICollection<ElementId> loads)
        {
            Dialog_OnAddedLoadsCombination(doc, loads);
        }

        protected virtual void OnEvent_Dialog_LoadsCombinationDeleted(ICollection<ElementId> loads)
        {
            Dialog_OnDeletedLoadsCombination(loads);
        }

        /// <summary>
        /// The first load-case change after opening clears isStartDialog before the change is
        /// applied.
        /// </summary>
        protected virtual void OnEvent_Dialog_ChangeLoadCase(string idModel, Guid idAnalysis, ElementId idLoadCase)
        {
            if (isStartDialog)
            {
                isStartDialog = false;
            }
            Dialog_OnChangeLoadCase(idModel, idAnalysis, idLoadCase);
        }

        #endregion

        #region Event Maintenance

        /// <summary>
        /// Passing true wires the form's events and delegate callbacks once, with
        /// isHandledDialogEvents preventing duplicate subscriptions; passing false removes the
        /// event handlers and sets the callback properties to null. Nothing happens when no form
        /// exists.
        /// </summary>
        protected virtual void OnEvent_SetResultsDialogEventsHandlers(bool @set)
        {
            if (this.Dialog_ResultsForm != null)
            {
                if (@set && !this.isHandledDialogEvents)
                {
                    this.Dialog_ResultsForm.Shown += this.OnEvent_Dialog_Shown;
                    this.Dialog_ResultsForm.FormClosing += this.OnEvent_Dialog_FormClosing;
                    this.Dialog_ResultsForm.DataSetProvider = this.OnEvent_Dialog_ProvideDataSet;
                    this.Dialog_ResultsForm.CheckModelCoherency = this.OnEvent_Dialog_ProvideModelCoherency;
                    this.Dialog_ResultsForm.CheckAnalysisCoherency = this.OnEvent_Dialog_ProvideAnalysisCoherency;
                    this.Dialog_ResultsForm.ChangeAnalysis = this.OnEvent_Dialog_ChangeAnalysis;
                    this.Dialog_ResultsForm.ChangeLoadCase = this.OnEvent_Dialog_ChangeLoadCase;
                    this.Dialog_ResultsForm.ApplyClicked = this.OnEvent_Dialog_ApplyClicked;
                    this.Dialog_ResultsForm.HelpClicked = this.OnEvent_Dialog_HelpClicked;
                    this.Dialog_ResultsForm.ResultsManagerClicked = this.OnEvent_Dialog_ResultsManagerClicked;
                    this.isHandledDialogEvents = true;
                }
                else if (!@set && this.isHandledDialogEvents)
                {
                    this.Dialog_ResultsForm.Shown -= this.OnEvent_Dialog_Shown;
                    this.Dialog_ResultsForm.FormClosing -= this.OnEvent_Dialog_FormClosing;
                    this.Dialog_ResultsForm.ApplyClicked = null;
                    this.Dialog_ResultsForm.HelpClicked = null;
                    this.Dialog_ResultsForm.CheckModelCoherency = null;
                    this.Dialog_ResultsForm.ChangeAnalysis = null;
                    this.Dialog_ResultsForm.ChangeLoadCase = null;
                    this.Dialog_ResultsForm.DataSetProvider = null;
                    this.Dialog_ResultsForm.ResultsManagerClicked = null;
                    this.isHandledDialogEvents = false;
                }
            }

        }

        #endregion

        #endregion

        #region Reactor External

        /// <summary>
        /// Executes the pending externalAction with its externalActionArgs inside a transaction
        /// named after the action, committing when the action reports success and rolling back
        /// otherwise. Returns early when no action is pending or no active document exists, yet the
        /// finally block still resets the pending action and releases any waiting thread.
        /// </summary>
        private void External_OnRaiseEvent(UIApplication app)
        {
            var isHandled = true;
            // The transaction is created before the checks so the catch block can roll it back; it
            // stays null when there is no active document.
            var trans = app?.ActiveUIDocument?.Document != null ? new Transaction(app.ActiveUIDocument.Document) : null;
            try
            {
                if (externalAction == EActionExternal.Null)
                {
                    return; // Handled otherwise
                }
                if (app == null || app.ActiveUIDocument == null || app.ActiveUIDocument.Document == null)
                {
                    return; // Handled otherwise
                }
                // Commit transaction if succeed
                trans.SetName(externalAction.ToString());
                trans.Start();
                switch (externalAction)
                {
                    case EActionExternal.OnInitializeStyles:
                        SetStyles(app.ActiveUIDocument.Document);
                        break;
                    case EActionExternal.OnClearVisualization:
                        Visualization_Clear(app.ActiveUIDocument.Document, app.ActiveUIDocument.Document.ActiveView, docClosed: false, showMessage: false);
                        break;
                    case EActionExternal.OnExecuteAction:
                        // For a generic action the arguments must be a ToHandleExternalAction
                        // delegate whose result decides commit or rollback; any other argument
                        // rolls back.
                        if (externalActionArgs != null && externalActionArgs is ToHandleExternalAction)
                        {
                            isHandled = ((ToHandleExternalAction) externalActionArgs)(app);
                        }
                        else
                        {
                            isHandled = false; // internal error
                        }
                        break;


                    case EActionExternal.OnCreateVisualization:
                        // A successful create is committed on its own, then a fresh transaction is
                        // started for placing the legend, and the final commit or rollback below
                        // applies only to that second transaction; a failed create rolls back the
                        // first.
                        if (isHandled = Visualizer_Create(app))
                        {
                            trans.Commit();
                            // Transaction container reset after created visualization
                            trans = new Transaction(app.ActiveUIDocument.Document);
                            trans.SetName(externalAction.ToString());
                            trans.Start();
                            isHandled = Visualizer_SetLegendPosition(app, GetSpatialFieldManager(app.ActiveUIDocument.Document, app.ActiveUIDocument.ActiveView, null, null));
                        }
                        break;

                    case EActionExternal.OnExecuteManager:
                        // The results manager runs only after the delegate returns true, and its
                        // work stays inside the open transaction; when the arguments are not a
                        // delegate, isHandled stays true and the empty transaction is committed.
                        if (externalActionArgs != null && externalActionArgs is ToHandleExternalAction)
                        {
                            isHandled = ((ToHandleExternalAction) externalActionArgs)(app);
                            if (isHandled)
                            {
                                ResultsManager_Run();
                            }
                        }
                        break;
                }

                if (isHandled)
                {
                    trans.Commit();
                }
                else
                {
                    trans.RollBack();
                }

            }
            catch
            {
                // Any exception rolls back the open transaction and is not rethrown.
                trans?.RollBack();
            }
            finally
            {
                // Clearing the action means a later raise with nothing queued does nothing; the
                // finished signal is set once and then dropped so it cannot be set twice.
                externalAction = EActionExternal.Null;
                externalActionArgs = null;
                if (externalActionSignalFinished != null)
                {
                    externalActionSignalFinished.Set();
                    externalActionSignalFinished = null;
                }
            }
        }

        #endregion

        #region Queue

        /// <summary>
        /// Gets or sets the event timer queue
        /// </summary>
        private System.Timers.Timer QueueTimer
        {
            get;
            set;
        }

        /// <summary>
        /// Queue new class event
        /// </summary>
        /// <param name="newEvent">New event to be processed in queue</param>
        /// <param name="isHighPriority">If TRUE the event is put in the high priority queue.</param>
        protected void InternalEvent_Enqueue(InternalEvent newEvent, bool isHighPriority)
        {
            // Both queues share syncInternalEvent with the critical and view-changed slots, so
            // producers on any thread can add events safely.
            lock (syncInternalEvent)
            {
                if (isHighPriority)
                {
                    eventHighPriorityQueue.Enqueue(newEvent);
                }
                else
                {
                    eventLowPriorityQueue.Enqueue(newEvent);
                }
            }
        }

        /// <summary>
        /// Sets an event to be handled prior to all others
        /// </summary>
        /// <param name="newEvent">Event to defined as critical</param>
        protected void InternalEvent_SetCritical(InternalEvent newEvent)
        {
            // The critical slot holds one event; a newer critical event overwrites one not yet
            // processed.
            lock (syncInternalEvent)
            {
                eventCritical = newEvent;
            }
        }

        /// <summary>
        /// Sets an event for view changed
        /// </summary>
        /// <param name="newEvent">Event to defined as view changed</param>
        protected void InternalEvent_SetViewChanged(InternalEvent newEvent)
        {
            // Only the latest view change is kept, so rapid view switches collapse into a single
            // pending event.
            lock (syncInternalEvent)
            {
                eventChangedView = newEvent;
            }
        }

        /// <summary>
        /// Event signal finished
        /// </summary>
        protected void InternalEvent_SignalFinished()
        {
            // Releases whoever waits on the internal-event signal and hides the form's progress
            // indicator.
            if (signalInternalEventFinished != null)
            {
                signalInternalEventFinished.Set();
            }
            Dialog_TryToInvoke(new DelegateToSetBool(Dialog_ResultsForm.SetStatusProgressVisible), false);
        }

        /// <summary>
        /// Revit document opened handler
        /// </summary>
        protected virtual void InternalEvent_OnOpenedDocument(object args)
        {
            // Opening a document resets the model-changed latch, marks that a document is open,
            // sets the form status, then signals that handling finished.
            isModelChanged = false;
            isAnyDocumentOpened = true;
            Dialog_TryToInvoke(new DelegateToSetBool(Dialog_ResultsForm.SetStatus), true);
            InternalEvent_SignalFinished();
        }

        /// <summary>
        /// Handle event revit view changed
        /// </summary>
        protected virtual void InternalEvent_Handle_OnChangedDocumentView(object args)
        {
            // The argument must be a boxed KeyValuePair of document and view; any other object, or
            // null, makes this cast throw.
            var mArgs = (KeyValuePair<Document, View>) args;
            if (mArgs.Key == null || mArgs.Value == null)
            {
                // A missing document or view is reported through HandleError.
                HandleError(Properties.Resources.Exception_DataNotConsistent, true);
            }

            // The change is applied to the dialog only while it is visible.
            if (Dialog_IsVisible())
            {
                Dialog_OnChangedDocumentView(mArgs.Key, mArgs.Value);
            }
        }

        #endregion
    }
}
