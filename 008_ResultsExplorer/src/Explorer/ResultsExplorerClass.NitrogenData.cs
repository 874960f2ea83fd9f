/*
 * Runs the explorer's queued internal events and gathers the Revit-side data that feeds its
 * results dialog. A timer picks pending events in priority order and runs one at a time. After
 * each one it blocks until the handler, or a callback the handler started, raises
 * InternalEvent_SignalFinished. Document-close and analysis add, remove and modify handlers update
 * the cached per-project dialog data, whose model, analysis and parameter dictionaries are merged
 * or pruned by the Project_UpdateDialogData helpers. Results Manager work goes through a Revit
 * external event. Model and analysis lists are read from ResultsAccess, either into the ExtEvent
 * dictionaries or directly into a DialogDataProject.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ResultsBuilder;
using Autodesk.Revit.DB.ResultsBuilder.RemoteResults;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using ResultsExplorer.Addin;
using ResultsExplorer.Avf;
using ResultsExplorer.Dialog;
using ResultsExplorer.Forms;
using ResultsExplorer.Properties;
using ResultsExplorer.Sdx;
using ResultsManager;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;

namespace ResultsExplorer.Explorer
{
    /// <summary>
    /// Classe para verificação de resultados.
    /// </summary>
    public partial class ResultsExplorerClass : AvfClient
    {
        #region REVIT EVENTS

        /// <summary>
        /// Runs as a queued event when a document closes. It clears that document's cached view and
        /// verification data. If the dialog shows the closed project, it also detaches the Revit
        /// document, the view and the dialog project. An empty path is reported through HandleError
        /// and nothing is cleared, but the finally block still releases the waiting timer.
        /// </summary>
        protected virtual void InternalEvent_Handle_OnClosingDocument(string path)
        {
            try
            {
                if (string.IsNullOrEmpty(path))
                {
                    HandleError(Resources.Exception_DataNotConsistent, true);
                    return;
                }

                // Cleared here so that a following OnClosedAllDocuments event closes the results
                // dialog.
                isAnyDocumentOpened = false;

                // With no document passed, the id is the path itself, so the view cache below and
                // the verification cache are both keyed by the same path string.
                if (Project_GetNitrogenId(null, path, out string id, out string error))
                {
                    DataCache_RemoveView(id);
                }

                DataCache_RemoveVerification(path);

                // Project_GetNitrogenData builds project data with Id set to
                // RevitDocument.PathName, so a match here means the closed document is the one the
                // dialog is showing.
                if (Dialog_DataSet.Project != null && Dialog_DataSet.Project.Id.Equals(id))
                {
                    RevitDocument = null;
                    RevitView = null;

                    // Only the dialog project reference is cleared under syncDialogDataSet;
                    // RevitDocument and RevitView above are cleared outside the lock.
                    lock (syncDialogDataSet)
                    {
                        Dialog_DataSet.Project = null;
                    }
                }
            }
            finally
            {
                // Releases signalInternalEventFinished, on which InternalTimer_Elapsed is blocked;
                // without it no further queued event would run.
                InternalEvent_SignalFinished();
            }
        }
        /// <summary>
        /// Closes the results form only when isAnyDocumentOpened is still false, as
        /// OnClosingDocument leaves it.
        /// </summary>
        protected virtual void InternalEvent_Handle_OnClosedAllDocuments(object args)
        {
            if (!isAnyDocumentOpened)
            {
                Dialog_TryToInvoke(Dialog_ResultsForm.Close);
            }

            InternalEvent_SignalFinished();
        }

        #region SDX - ExternalApp

        /// <summary>
        /// Expects a NitrogenId as argument. The catch-all and the finally block release the timer
        /// even when the update throws.
        /// </summary>
        protected virtual void InternalEvent_Handle_OnRemovedAnalysis(object args)
        {
            try
            {
                var id = args as NitrogenId;
                if (id == null)
                {
                    HandleError(Resources.Exception_DataNotConsistent, true);
                }

                Project_UpdateDialogData_RemoveAnalysis_Handle(null, id);
            }
            catch (Exception) { }
            finally
            {
                InternalEvent_SignalFinished();
            }
        }
        /// <summary>
        /// Same structure as the removal handler, passing the id to the add-analysis path so a
        /// newly calculated analysis can enter the cached project data.
        /// </summary>
        protected virtual void InternalEvent_Handle_OnCalculatedAnalysis(object args)
        {
            try
            {
                var id = args as NitrogenId;
                if (id == null)
                {
                    HandleError(Resources.Exception_DataNotConsistent, true);
                }

                Project_UpdateDialogData_AddAnalysis_Handle(id);
            }
            catch
            {
            }
            finally
            {
                InternalEvent_SignalFinished();
            }
        }
        /// <summary>
        /// Forwards a modified analysis id to its update handler, swallowing failures and
        /// signalling in the finally block so the timer never stays blocked.
        /// </summary>
        protected virtual void InternalEvent_Handle_OnModifiedAnalysis(object args)
        {

            try
            {
                var id = args as NitrogenId;
                if (id == null)
                {
                    HandleError(Resources.Exception_DataNotConsistent, true);
                }

                Project_UpdateDialogData_ModifiedAnalysis_Handle(id);
            }
            catch
            {
            }
            finally
            {
                InternalEvent_SignalFinished();
            }
        }

        #endregion

        #region SDX - plot verification

        /// <summary>
        /// Resets the model-changed flag, refreshes the dialog status flags and applies the
        /// visualization. This handler raises no finished signal itself.
        /// </summary>
        protected virtual void InternalEvent_Handle_OnApplyClicked(object args)
        {
            isModelChanged = false;
            // SetStatus receives true when there is no dialog project or it is not valid;
            // SetStatusAnalysis is set to false in every case.
            Dialog_TryToInvoke(new Action<bool>(Dialog_ResultsForm.SetStatus), Dialog_DataSet.Project == null || !Dialog_DataSet.Project.IsValid());
            Dialog_TryToInvoke(new Action<bool>(Dialog_ResultsForm.SetStatusAnalysis), false);

            Visualizer_Apply();
        }
        /// <summary>
        /// Unlike the other handlers, this one raises no finished signal itself. The signal comes
        /// from ResultsManager_Create when the external event runs, or from ResultsManager_Execution
        /// when no external event exists.
        /// </summary>
        protected virtual void InternalEvent_Handle_OnResultsManagerClicked(object args)
        {
            isModelChanged = false;
            Dialog_TryToInvoke(new Action<bool>(Dialog_ResultsForm.SetStatus), Dialog_DataSet.Project == null || !Dialog_DataSet.Project.IsValid());
            Dialog_TryToInvoke(new Action<bool>(Dialog_ResultsForm.SetStatusAnalysis), false);

            ResultsManager_Execution();
        }

        #endregion

        #region TIMERS

        /// <summary>
        /// On each tick, picks at most one pending event, runs it and waits for its completion
        /// before the timer is allowed to fire again.
        /// </summary>
        private void InternalTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            bool started = false;

            try
            {
                // The timer stays stopped for the whole run, so ticks cannot overlap even when a
                // handler is slow; the finally block restarts it.
                QueueTimer.Stop();

                InternalEvent eventInternal = null;
                lock (syncInternalEvent)
                {
                    // Priority order: the single critical event first, then the single
                    // changed-view event, then the high-priority queue, then the low-priority
                    // queue. Each slot is cleared or dequeued under syncInternalEvent, so an event
                    // is taken once. Example: with a changed-view event and three high-priority
                    // items pending, this tick runs the view change and the next tick runs the
                    // first high-priority item.
                    if (eventCritical != null)
                    {
                        eventInternal = eventCritical;
                        eventCritical = null;
                    }
                    else if (eventChangedView != null)
                    {
                        eventInternal = eventChangedView;
                        eventChangedView = null;
                    }
                    else if (!eventHighPriorityQueue.IsNullOrEmpty())
                    {
                        eventInternal = eventHighPriorityQueue.Dequeue();
                    }
                    else if (eventInternal == null && !eventLowPriorityQueue.IsNullOrEmpty())
                    {
                        eventInternal = eventLowPriorityQueue.Dequeue();
                    }
                }

                // syncInternalEventExecute allows only one event to execute at a time among all
                // code holding this lock.
                lock (syncInternalEventExecute)
                {
                    if (eventInternal != null && eventInternal.DoWork != null)
                    {
                        StartUpApp.ForceCultureInfo();

                        // Reset before DoWork so that a signal left over from an earlier event
                        // cannot let WaitOne return early.
                        signalInternalEventFinished.Reset();

                        // Records that the UI was locked, so the finally block re-enables
                        // interaction and restores the cursor only in that case.
                        started = true;
                        Dialog_TryToInvoke(Dialog_ResultsForm.SetInteraction, false);
                        Dialog_TryToInvoke(Dialog_ResultsForm.SetCursor, Cursors.WaitCursor);

                        try
                        {
                            eventInternal.DoWork(eventInternal.Args);
                        }
                        catch
                        {
                            // A handler that throws before signalling would leave WaitOne blocked
                            // forever, so the signal is raised here instead.
                            InternalEvent_SignalFinished();
                        }

                        // Blocks this timer thread until the handler, or a callback it started
                        // such as ResultsManager_Create, calls InternalEvent_SignalFinished.
                        signalInternalEventFinished.WaitOne();
                    }
                }
            }
            finally
            {
                if (started)
                {
                    Dialog_TryToInvoke(Dialog_ResultsForm.SetInteraction, true);
                    Dialog_TryToInvoke(Dialog_ResultsForm.SetCursor, Cursors.Default);
                }

                // Restarted on every path, including when no event was pending.
                QueueTimer.Start();
            }
        }
        #endregion

        #endregion

        #region REVIT EVENTS - EXTERNAl

        #region RESULTS MANAGER

        /// <summary>
        /// Only signals completion when no external event exists. Otherwise it stores the action and its
        /// callback, then raises the event, so ResultsManager_Create runs later inside Revit's API
        /// context.
        /// </summary>
        internal void ResultsManager_Execution()
        {
            if (externalEvent == null)
            {
                InternalEvent_SignalFinished();
                return;
            }

            // Subscribes to the Results Manager selection event before the manager is created.
            ResultsManager_AddSelectedResultsHandler();
            externalAction = EActionExternal.OnExecuteManager;
            // The external event handler later runs this stored delegate with the UIApplication;
            // externalAction tells it which action is pending.
            externalActionArgs = (ToHandleExternalAction)ResultsManager_Create;
            externalEvent.Raise();
        }

        internal void ResultsManager_AddSelectedResultsHandler()
        {
            // Removing before adding makes the call idempotent: after any number of calls there is
            // one subscription, so each selection is handled once.
            ResultsManager.Command.SelectedResults -= Command_SelectedResults;
            ResultsManager.Command.SelectedResults += Command_SelectedResults;
        }

        /// <summary>
        /// Runs through the external event. Creation failures are swallowed, and the return value
        /// reports whether the executor exists. The finally block releases the timer that is still
        /// waiting on the clicked event.
        /// </summary>
        private bool ResultsManager_Create(UIApplication app)
        {
            try
            {
                ResultsManager.Executor.Create(RevitDocument);
            }
            catch (Exception) { }
            finally
            {
                InternalEvent_SignalFinished();
            }

            return ResultsManager.Executor.Created;
        }

        /// <summary>
        /// Starts the Results Manager on the results currently active in the dialog, and does
        /// nothing if the executor was never created.
        /// </summary>
        private void ResultsManager_Run()
        {
            if (ResultsManager.Executor.Created)
                ResultsManager.Executor.Instance.Run(Dialog_ResultsForm.GetActiveResultsGuid());
        }

        /// <summary>
        /// Handles the selection off the raising thread. A background thread, which does not keep
        /// the process alive, receives the selected results GUID.
        /// </summary>
        private void Command_SelectedResults(object sender, SelectedResultsEventArgs e)
        {
            var action = new ParameterizedThreadStart(DialogResultsFormSelectResults);
            var thread = new Thread(action);
            thread.IsBackground = true;
            thread.Start(e.SelectedResultsGuid);
        }

        /// <summary>
        /// obj is the boxed GUID passed in by Command_SelectedResults. The work is handed to the
        /// executor's TotalEventsExecute under the name "OnSelectedResults". Its lambda resolves
        /// the model name and selects that result in the dialog.
        /// </summary>
        private void DialogResultsFormSelectResults(object obj)
        {

            if (ResultsManager.Executor.Created)
            {
                ResultsManager.Executor.Instance.TotalEventsExecute("OnSelectedResults",
                    () =>
                    {
                        var resultGuid = (Guid)obj;

                        var access = RemoteResultsAccess.CreateRemoteResultsAccess(RevitDocument);
                        var results = access.GetResultsPackage(resultGuid);

                        var modelName = string.Empty;
                        // A full package supplies the model name; otherwise the descriptor is
                        // tried. If neither exists, the model name stays empty and the GUID is
                        // still passed on.
                        if (results != null)
                            modelName = results.ModelName;
                        else
                        {
                            ResultsPackageDescriptor descriptor = access.GetResultsPackageDescriptor(resultGuid);
                            if (descriptor != null)
                                modelName = descriptor.ModelName;
                        }

                        // Dialog errors are swallowed so a failed selection does not propagate
                        // into the executor.
                        try
                        {
                            Dialog_ResultsForm.SelectResults(modelName, resultGuid);
                        }
                        catch (Exception)
                        {
                        }
                    }, null, true);
            }
        }

        #endregion

        #endregion

        #region PROJECT
        private SdxHeader Project_Header { get; set; }
        private SdxStructure Project_Structure { get; set; }

        /// <summary>
        /// Returns false in every case. An empty id gives the null-or-empty message, and any other
        /// id gives the project-not-found message.
        /// </summary>
        protected static bool Project_GetNitrogenData_Handle(string id, out string error)
        {
            error = string.Empty;

            if (string.IsNullOrEmpty(id))
            {
                error = Resources.PARSER_ERROR_ProjectIdIsNullOrEmpty;
                return false;
            }

            try
            {
                error = Resources.PARSER_ERROR_ProjectNotFound;
                return false;
            }
            catch
            {
                error = Resources.PARSER_ERROR_DesktopClientNull;
                return false;
            }
        }
        /// <summary>
        /// An analysis id qualifies only when both project and model are filled. Beyond that the
        /// decision rests on CanReadSdx, and any exception it throws counts as not readable.
        /// </summary>
        protected static bool Project_UpdateDialogData_IsAnalysisOk(NitrogenId id)
        {
            if (id == null || string.IsNullOrEmpty(id.Project) || string.IsNullOrEmpty(id.Model))
            {
                return false;
            }

            try
            {
                return CanReadSdx(id);
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Merges one analysis into a project's data. New dictionaries are built with the new model
        /// and analysis first, then the existing entries are copied in after them. The project is
        /// reassigned only at the end, so a failure returns false and leaves dataProject as it was,
        /// apart from an empty DataModel created when it was null.
        /// </summary>
        protected static bool Project_UpdateDialogData_UpdateProjectData(DialogDataProject dataProject, string project, string model, Guid analysis, string result)
        {
            try
            {
                //DataModel
                if (dataProject.DataModel == null)
                {
                    dataProject.DataModel = new Dictionary<string, string>();
                }

                // Example: an existing DataModel of {A:A} plus model B gives {B:B, A:A}. Adding
                // model A instead skips the existing key, so A appears once.
                var dataModel = new Dictionary<string, string>
                {
                    { model, model }
                };

                foreach (var key in dataProject.DataModel.Keys)
                {
                    if (!dataModel.Keys.Contains(key))
                        dataModel.Add(key, dataProject.DataModel[key]);
                }

                var dataAnalysis = new Dictionary<string, Dictionary<Guid, string>>
                {
                    { model, new Dictionary<Guid, string>() }
                };
                dataAnalysis[model].Add(analysis, result);

                // Existing analyses of the same model are added next to the new one. If the new
                // GUID already exists under that model, Add throws and the whole merge returns
                // false.
                foreach (var key in dataProject.DataAnalysis.Keys)
                {
                    if (!dataAnalysis.Keys.Contains(key))
                    {
                        dataAnalysis.Add(key, new Dictionary<Guid, string>());
                    }

                    foreach (var item in dataProject.DataAnalysis[key].Keys)
                    {
                        dataAnalysis[key].Add(item, dataProject.DataAnalysis[key][item]);
                    }
                }

                // Parameters for the new analysis come from GetNitrogenAnalysisParameters; a
                // duplicate GUID here also throws and aborts the merge.
                var dataAnalysisParameters = new Dictionary<Guid, DialogDataProject.AnalysisParameters>
                {
                    { analysis, GetNitrogenAnalysisParameters(analysis) }
                };

                foreach (var key in dataProject.DataAnalysisParameters.Keys)
                {
                    dataAnalysisParameters.Add(key, dataProject.DataAnalysisParameters[key]);
                }

                dataProject.DataModel = dataModel;
                dataProject.DataAnalysis = dataAnalysis;
                dataProject.DataAnalysisParameters = dataAnalysisParameters;

                return true;
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// Adds an analysis only when the id passes the analysis check and its project is already
        /// cached. The cache entry is rewritten only when the merge succeeded.
        /// </summary>
        protected static void Project_UpdateDialogData_AddAnalysis(NitrogenId id)
        {
            if (!Project_UpdateDialogData_IsAnalysisOk(id))
            {
                return;
            }

            var dataProject = DataCache_GetProject(id.Project);
            if (dataProject == null)
            {
                return;
            }

            if (Project_UpdateDialogData_UpdateProjectData(dataProject, id.Project, id.Model, id.AnalysisGuid, id.Result))
            {
                DataCache_UpdateProject(id.Project, dataProject);
            }
        }

        /// <summary>
        /// Removes as much as the id names. An empty project removes nothing. An empty model
        /// removes the whole project with its verification and view caches. An uncached project
        /// loses only its analysis views. An empty analysis GUID removes the model. Otherwise the
        /// analysis goes, then its model or project if they become empty.
        /// </summary>
        protected static void Project_UpdateDialogData_RemoveAnalysis(NitrogenId id)
        {
            var dataId = id;
            if (dataId == null || string.IsNullOrEmpty(dataId.Project))
            {
                return;
            }

            if (string.IsNullOrEmpty(dataId.Model))
            {
                DataCache_RemoveProject(dataId.Project);
                DataCache_RemoveVerification(dataId.Project);
                DataCache_RemoveView(dataId.Project);
                return;
            }

            var dataProject = DataCache_GetProject(dataId.Project);
            if (dataProject == null)
            {
                if (!dataId.AnalysisGuid.IsNullOrEmpty())
                {
                    DataCache_RemoveViewByAnalysis(dataId.Project, dataId.AnalysisGuid);
                }

                return;
            }

            if (dataId.AnalysisGuid.IsNullOrEmpty())
            {
                Project_UpdateDialogData_RemoveModel(dataProject, dataId.Model);

                // When the removed model was the last one, the cache entry is not rewritten.
                if (dataProject.DataModel.Count > 0)
                {
                    DataCache_UpdateProject(dataId.Project, dataProject);
                }

                return;
            }

            Project_UpdateDialogData_RemoveAnalysis(dataProject, dataId.Model, dataId.AnalysisGuid);

            // Example: a model whose only analysis is g1. Removing g1 leaves zero analyses, so the
            // model is removed. If it was the project's only model, the project, its verification
            // and its views are dropped.
            if (dataProject.DataAnalysis.ContainsKey(dataId.Model) && dataProject.DataAnalysis[dataId.Model].Count == 0)
            {
                Project_UpdateDialogData_RemoveModel(dataProject, dataId.Model);

                if (dataProject.DataModel.Count == 0)
                {
                    DataCache_RemoveProject(dataId.Project);
                    DataCache_RemoveVerification(dataProject.Id);
                    DataCache_RemoveView(dataId.Project);
                }
                else
                {
                    DataCache_UpdateProject(dataId.Project, dataProject);
                }
            }
            else
            {
                DataCache_UpdateProject(dataId.Project, dataProject);
            }
        }
        /// <summary>
        /// Removes each analysis of the model through the per-analysis helper, so its parameters,
        /// envelopes, load cases, units and views go too, then drops the model's own entries.
        /// Invalid input or a failure inside ends silently.
        /// </summary>
        protected static void Project_UpdateDialogData_RemoveModel(DialogDataProject dataProject, string idModel)
        {
            if (dataProject == null || !dataProject.IsValid() || string.IsNullOrEmpty(idModel))
            {
                return;
            }

            try
            {
                if (dataProject.DataAnalysis.ContainsKey(idModel))
                {
                    // Keys are copied to a list because each call removes from the very dictionary
                    // being iterated, which would otherwise throw.
                    var listDataAnalysis = dataProject.DataAnalysis[idModel].Keys.ToList();
                    foreach (var item in listDataAnalysis)
                    {
                        Project_UpdateDialogData_RemoveAnalysis(dataProject, idModel, item);
                    }

                    dataProject.DataAnalysis.Remove(idModel);
                }

                if (dataProject.DataModel.Keys.Contains(idModel))
                {
                    dataProject.DataModel.Remove(idModel);
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Deletes one analysis GUID from every per-analysis dictionary of the project and from the
        /// view cache. Dictionaries without that entry are skipped.
        /// </summary>
        protected static void Project_UpdateDialogData_RemoveAnalysis(DialogDataProject dataProject, string idModel, Guid idAnalysis)
        {
            if (dataProject == null || !dataProject.IsValid() || string.IsNullOrEmpty(idModel) || idAnalysis.IsNullOrEmpty())
            {
                return;
            }

            try
            {
                if (dataProject.DataAnalysis.ContainsKey(idModel))
                {
                    if (dataProject.DataAnalysis[idModel].Keys.Contains(idAnalysis))
                    {
                        dataProject.DataAnalysis[idModel].Remove(idAnalysis);
                    }
                }

                if (dataProject.DataAnalysisParameters.ContainsKey(idAnalysis))
                {
                    dataProject.DataAnalysisParameters.Remove(idAnalysis);
                }

                if (dataProject.DataEnvelope.ContainsKey(idAnalysis))
                {
                    dataProject.DataEnvelope.Remove(idAnalysis);
                }

                if (dataProject.DataLoadCase.ContainsKey(idAnalysis))
                {
                    dataProject.DataLoadCase.Remove(idAnalysis);
                }

                if (dataProject.DataUnits.ContainsKey(idAnalysis))
                {
                    dataProject.DataUnits.Remove(idAnalysis);
                }

                DataCache_RemoveViewByAnalysis(dataProject.Id, idAnalysis);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Validates only the id. An empty id fails with PARSER_ERROR_IdNotValid; any other id
        /// returns true with the path left empty.
        /// </summary>
        protected static bool Project_GetFile(NitrogenId id, string fileName, out string path, out string error)
        {
            path = string.Empty;
            error = string.Empty;

            if (NitrogenId.IsNullOrEmpty(id))
            {
                error = Resources.PARSER_ERROR_IdNotValid;
                return false;
            }

            return true;
        }
        /// <summary>
        /// An empty GUID gives null; any other GUID gives parameters whose dead load case name is
        /// the resource AnalysisSelfWeightIgnore.
        /// </summary>
        protected static DialogDataProject.AnalysisParameters GetNitrogenAnalysisParameters(Guid analysis)
        {
            if (analysis.IsNullOrEmpty())
            {
                return null;
            }

            var deadLoadCaseIndex = string.Empty;

            return new DialogDataProject.AnalysisParameters()
            {
                ProfileName = deadLoadCaseIndex,
                DeadLoadCaseName = Resources.AnalysisSelfWeightIgnore
            };
        }

        /// <summary>
        /// Returns true for any id, so Project_UpdateDialogData_IsAnalysisOk reduces to its project
        /// and model checks.
        /// </summary>
        protected static bool CanReadSdx(NitrogenId id)
        {
            return true;
        }
        #endregion

        /// <summary>
        /// Returns false with an empty error for any id.
        /// </summary>
        protected bool Project_GetNitrogenData(string id, out string error)
        {

            error = string.Empty;
            return false;
        }

        /// <summary>
        /// Treats every id as coming from Nitrogen; being virtual, derived classes can change this.
        /// </summary>
        protected virtual bool Project_IsFromNitrogen(string id)
        {
            return true;
        }

        /// <summary>
        /// Returns false with an empty error for any path.
        /// </summary>
        protected bool Project_GetNitrogenDataFromPath(string path, out string error)
        {
            error = string.Empty;
            return false;
        }

        /// <summary>
        /// The id is the document's PathName when a document is given, else the given path. It
        /// always succeeds with an empty error.
        /// </summary>
        protected bool Project_GetNitrogenId(Document doc, string path, out string id, out string error)
        {
            id = doc != null ? doc.PathName : path;

            error = string.Empty;
            return true;
        }
        /// <summary>
        /// Creates fresh dialog project data whose Id is RevitDocument.PathName, the key
        /// OnClosingDocument compares against. RevitDocument must be set, since its PathName is
        /// read.
        /// </summary>
        protected bool Project_GetNitrogenData(out DialogDataProject data)
        {
            data = new DialogDataProject();

            data.Id = RevitDocument.PathName;
            data.Name = "Test project";

            return  true;
        }
        /// <summary>
        /// Fills DataModelExtEvent with the distinct model names of the given document's results
        /// packages and descriptors, each mapped to itself. The dictionary is cleared first so
        /// models from an earlier call do not remain.
        /// </summary>
        protected bool Project_SetNitrogenModelDataVerified(Document docExtEvent)
        {
            DataModelExtEvent.Clear();

            ResultsAccess access = ResultsAccess.CreateResultsAccess(docExtEvent);
            foreach (var package in access.ResultsPackages)
            {
                if (!DataModelExtEvent.Keys.Contains(package.ModelName))
                {
                    DataModelExtEvent.Add(package.ModelName, package.ModelName);
                }
            }

            // Descriptors whose model already came from a package are skipped, so a model present
            // in both appears once.
            foreach (var resultDescriptor in access.ResultsDescriptors)
            {
                if (!DataModelExtEvent.Keys.Contains(resultDescriptor.ModelName))
                {
                    DataModelExtEvent.Add(resultDescriptor.ModelName, resultDescriptor.ModelName);
                }
            }

            return true;
        }

        /// <summary>
        /// Same collection as Project_SetNitrogenModelDataVerified, but reads RevitDocument,
        /// creates the access before clearing, and returns nothing.
        /// </summary>
        protected void VoidProject_SetNitrogenModelDataVerified()
        {
            ResultsAccess access = ResultsAccess.CreateResultsAccess(RevitDocument);

            DataModelExtEvent.Clear();

            foreach (var package in access.ResultsPackages)
            {
                if (!DataModelExtEvent.Keys.Contains(package.ModelName))
                {
                    DataModelExtEvent.Add(package.ModelName, package.ModelName);
                }
            }

            foreach (var resultDescriptor in access.ResultsDescriptors)
            {
                if (!DataModelExtEvent.Keys.Contains(resultDescriptor.ModelName))
                {
                    DataModelExtEvent.Add(resultDescriptor.ModelName, resultDescriptor.ModelName);
                }
            }
        }

        /// <summary>
        /// Copies DataModelExtEvent into a new DataModel, so the result reflects whatever the last
        /// Set call collected. The keys are snapshot with ToList before the loop.
        /// </summary>
        protected bool Project_GetNitrogenModelDataVerifiedNEW(DialogDataProject data)
        {
            data.DataModel = new Dictionary<string, string>();

            foreach (var model in DataModelExtEvent.Keys.ToList())
            {
                data.DataModel.Add(model, DataModelExtEvent[model]);
            }

            return true;
        }

        /// <summary>
        /// Reads models, analyses and analysis parameters straight from RevitDocument into data,
        /// replacing all three dictionaries.
        /// </summary>
        protected bool Project_GetNitrogenModelDataVerified(DialogDataProject data)
        {
            data.DataModel = new Dictionary<string, string>();

            ResultsAccess access = ResultsAccess.CreateResultsAccess(RevitDocument);

            List<ResultsPackageDescriptor> resultDescriptors = access.ResultsDescriptors.ToList();
            CustomResultsPackageDescriptorComparer descriptorComparer = new CustomResultsPackageDescriptorComparer();
            // Sorting with the custom comparers fixes the insertion order of models: descriptor
            // models come first in comparer order, then models seen only in packages.
            resultDescriptors.Sort(descriptorComparer);

            foreach (var resultDescriptor in resultDescriptors)
            {
                if (!data.DataModel.Keys.Contains(resultDescriptor.ModelName))
                {
                    data.DataModel.Add(resultDescriptor.ModelName, resultDescriptor.ModelName);
                }
            }

            List<ResultsPackage> packages = access.ResultsPackages.ToList();
            CustomResultsPackageComparer packageComparer = new CustomResultsPackageComparer();
            packages.Sort(packageComparer);

            foreach (var package in packages)
            {
                if (!data.DataModel.Keys.Contains(package.ModelName))
                {
                    data.DataModel.Add(package.ModelName, package.ModelName);
                }
            }

            // Each model maps package GUID to analysis name. Add throws if a GUID repeats within
            // one model, and in the parameter loops below if it repeats anywhere, so package GUIDs
            // must be unique across descriptors and packages.
            data.DataAnalysis = new Dictionary<string, Dictionary<Guid, string>>();

            foreach (var resultDescriptor in resultDescriptors)
            {
                if (!data.DataAnalysis.Keys.Contains(resultDescriptor.ModelName))
                {
                    var analysis = new Dictionary<Guid, string>
                    {
                        { resultDescriptor.PackageGuid, resultDescriptor.AnalysisName }
                    };
                    data.DataAnalysis.Add(resultDescriptor.ModelName, analysis);
                }
                else
                {
                    data.DataAnalysis[resultDescriptor.ModelName].Add(resultDescriptor.PackageGuid, resultDescriptor.AnalysisName);
                }
            }

            foreach (var package in packages)
            {
                if (!data.DataAnalysis.Keys.Contains(package.ModelName))
                {
                    var analysis = new Dictionary<Guid, string>
                    {
                        { package.GUID, package.AnalysisName }
                    };
                    data.DataAnalysis.Add(package.ModelName, analysis);
                }
                else
                {
                    data.DataAnalysis[package.ModelName].Add(package.GUID, package.AnalysisName);
                }
            }

            data.DataAnalysisParameters = new Dictionary<Guid, DialogDataProject.AnalysisParameters>();
            foreach (var resultDescriptor in resultDescriptors)
            {
                var analysis = new DialogDataProject.AnalysisParameters()
                {
                    AnalysisInfo = resultDescriptor.AnalysisInfo
                };
                data.DataAnalysisParameters.Add(resultDescriptor.PackageGuid, analysis);
            }

            foreach (var package in packages)
            {
                var analysis = new DialogDataProject.AnalysisParameters()
                {
                    AnalysisInfo = package.AnalysisInfo
                };
                data.DataAnalysisParameters.Add(package.GUID, analysis);
            }

            // True only when at least one model with an analysis was found. An empty document
            // gives false but still leaves empty dictionaries in data.
            return data.DataAnalysis.Count > 0;
        }

        /// <summary>
        /// Rebuilds only data.DataModel from RevitDocument, listing descriptor models before
        /// package-only models, with no sorting.
        /// </summary>
        protected void VoidProject_GetNitrogenModelDataVerified(DialogDataProject data)
        {
            data.DataModel = new Dictionary<string, string>();

            ResultsAccess access = ResultsAccess.CreateResultsAccess(RevitDocument);

            foreach (var resultDescriptor in access.ResultsDescriptors)
            {
                if (!data.DataModel.Keys.Contains(resultDescriptor.ModelName))
                {
                    data.DataModel.Add(resultDescriptor.ModelName, resultDescriptor.ModelName);
                }
            }

            foreach (var package in access.ResultsPackages)
            {
                if (!data.DataModel.Keys.Contains(package.ModelName))
                {
                    data.DataModel.Add(package.ModelName, package.ModelName);
                }
            }
        }

        /// <summary>
        /// Stores the UIApplication in RevitAppExtEvent.
        /// </summary>
        public void SetRevitApplication(UIApplication app)
        {
            RevitAppExtEvent = app;
        }

        /// <summary>
        /// Rebuilds DataAnalysisExtEvent (model to package GUID to analysis name) and
        /// DataAnalysisParametersExtEvent (package GUID to AnalysisInfo) from the given document,
        /// descriptors first, then packages. Both dictionaries are cleared first. A repeated GUID
        /// makes Add throw and leaves them partly filled.
        /// </summary>
        protected bool Project_SetNitrogenAnalysisData(Document docExtEvent)
        {
            //DataAnalysis
            DataAnalysisExtEvent.Clear();

            ResultsAccess access = ResultsAccess.CreateResultsAccess(docExtEvent);

            foreach (var resultDescriptor in access.ResultsDescriptors)
            {
                if (!DataAnalysisExtEvent.Keys.Contains(resultDescriptor.ModelName))
                {
                    Dictionary<Guid, string> analysis = new Dictionary<Guid, string>();
                    analysis.Add(resultDescriptor.PackageGuid, resultDescriptor.AnalysisName);
                    DataAnalysisExtEvent.Add(resultDescriptor.ModelName, analysis);
                }
                else
                {
                    DataAnalysisExtEvent[resultDescriptor.ModelName].Add(resultDescriptor.PackageGuid, resultDescriptor.AnalysisName);
                }
            }

            // Packages whose model was already added by a descriptor are appended to that model's
            // dictionary rather than creating a second entry.
            foreach (var package in access.ResultsPackages)
            {
                if (!DataAnalysisExtEvent.Keys.Contains(package.ModelName))
                {
                    Dictionary<Guid, string> analysis = new Dictionary<Guid, string>();
                    analysis.Add(package.GUID, package.AnalysisName);
                    DataAnalysisExtEvent.Add(package.ModelName, analysis);
                }
                else
                {
                    DataAnalysisExtEvent[package.ModelName].Add(package.GUID, package.AnalysisName);
                }
            }

            //DataAnalysisParameters
            DataAnalysisParametersExtEvent.Clear();
            // Unlike the analysis map above, parameters are keyed by GUID alone, so a GUID shared
            // by two models also throws here.
            foreach (var resultDescriptor in access.ResultsDescriptors)
            {
                var analysis = new DialogDataProject.AnalysisParameters()
                {
                    AnalysisInfo = resultDescriptor.AnalysisInfo
                };
                DataAnalysisParametersExtEvent.Add(resultDescriptor.PackageGuid, analysis);
            }

            foreach (var package in access.ResultsPackages)
            {
                var analysis = new DialogDataProject.AnalysisParameters()
                {
                    AnalysisInfo = package.AnalysisInfo
                };
                DataAnalysisParametersExtEvent.Add(package.GUID, analysis);
            }

            return true;
        }

        /// <summary>
        /// Same as Project_SetNitrogenAnalysisData, but reads RevitDocument and returns nothing.
        /// </summary>
        protected void VoidProject_SetNitrogenAnalysisData()
        {
            //DataAnalysis
            DataAnalysisExtEvent.Clear();

            ResultsAccess access = ResultsAccess.CreateResultsAccess(RevitDocument);

            foreach (var resultDescriptor in access.ResultsDescriptors)
            {
                if (!DataAnalysisExtEvent.Keys.Contains(resultDescriptor.ModelName))
                {
                    Dictionary<Guid, string> analysis = new Dictionary<Guid, string>();
                    analysis.Add(resultDescriptor.PackageGuid, resultDescriptor.AnalysisName);
                    DataAnalysisExtEvent.Add(resultDescriptor.ModelName, analysis);
                }
                else
                {
                    DataAnalysisExtEvent[resultDescriptor.ModelName].Add(resultDescriptor.PackageGuid, resultDescriptor.AnalysisName);
                }
            }

            foreach (var package in access.ResultsPackages)
            {
                if (!DataAnalysisExtEvent.Keys.Contains(package.ModelName))
                {
                    Dictionary<Guid, string> analysis = new Dictionary<Guid, string>();
                    analysis.Add(package.GUID, package.AnalysisName);
                    DataAnalysisExtEvent.Add(package.ModelName, analysis);
                }
                else
                {
                    DataAnalysisExtEvent[package.ModelName].Add(package.GUID, package.AnalysisName);
                }
            }

            //DataAnalysisParameters
            DataAnalysisParametersExtEvent.Clear();
            foreach (var resultDescriptor in access.ResultsDescriptors)
            {
                var analysis = new DialogDataProject.AnalysisParameters()
                {
                    AnalysisInfo = resultDescriptor.AnalysisInfo
                };
                DataAnalysisParametersExtEvent.Add(resultDescriptor.PackageGuid, analysis);
            }

            foreach (var package in access.ResultsPackages)
            {
                var analysis = new DialogDataProject.AnalysisParameters()
                {
                    AnalysisInfo = package.AnalysisInfo
                };
                DataAnalysisParametersExtEvent.Add(package.GUID, analysis);
            }
        }

    }
}
