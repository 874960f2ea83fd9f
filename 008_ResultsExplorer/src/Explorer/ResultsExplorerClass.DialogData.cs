/*
 * Keeps the dialog's project data in step with the results the document can reach, and walks the
 * user through checking it. Analyses are merged into a map of model name to analysis guid and
 * name, from Results Builder or from a snapshot taken by the external event. Guids that are no
 * longer listed are pruned, along with their parameters. Cached project and view data are read
 * back and refreshed, and a four-step verification panel reports each stage of loading. Grid
 * events switch the analysis or load case and keep the load-case lists and the header in step with
 * added or deleted combinations. Much state is shared on the instance: Dialog_DataSet,
 * Project_Header, RevitDocument and the verification flags.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ResultsBuilder;
using Autodesk.Revit.DB.ResultsBuilder.RemoteResults;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using static ResultsExplorer.Controls.VerificationTablePanel;
using ResultsExplorer.Dialog;
using ResultsExplorer.Forms;
using ResultsExplorer.Sdx;
using ResultsExplorer.Properties;
using System.Reflection;
using System.Linq.Expressions;

namespace ResultsExplorer.Explorer
{
    public partial class ResultsExplorerClass : Avf.AvfClient, System.Windows.Forms.IWin32Window, IDisposable
    {
        #region Анализ
        /// <summary>
        /// Does the same merge as Dialog_GetNewAnalysisFromResultsBuilder, but from the
        /// DataAnalysisExtEvent and DataAnalysisParametersExtEvent snapshots instead of a live
        /// query. The steps run in order: removed models are dropped, the guids known before are
        /// gathered, the snapshot is merged in, and stale guids are pruned. Always returns true.
        /// </summary>
        protected bool Dialog_GetNewAnalysisFromResultsBuilderNEW(DialogDataProject data, List<string> removedModels)
        {
            // Collects every guid the snapshot lists, across all of its models. A guid held by the
            // data but missing here is treated as stale.
            var actualGuids = new List<Guid>();

            // Gathered after the removed models are dropped, so guids that belonged only to those
            // models are not pruned from the parameters below.
            var oldGuids = new List<Guid>();

            foreach (var model in removedModels)
            {
                data.DataAnalysis.Remove(model);
            }

            foreach (var model in data.DataAnalysis.Keys)
            {
                oldGuids.AddRange(data.DataAnalysis[model].Keys);
            }

            // Models not yet known are copied whole from the external-event snapshot. For a model
            // that already exists, new guids are merged into its entry.
            foreach (var m in DataAnalysisExtEvent.Keys.ToList())
            {
                if (!data.DataAnalysis.Keys.Contains(m))
                {
                    var newDict = new Dictionary<Guid, string>();
                    foreach (var key in DataAnalysisExtEvent[m].Keys.ToList())
                    {
                        newDict.Add(key, DataAnalysisExtEvent[m][key]);
                    }
                    data.DataAnalysis.Add(m, newDict);
                }
                else
                {
                    foreach (var key in DataAnalysisExtEvent[m].Keys.ToList())
                    {
                        if (!data.DataAnalysis[m].ContainsKey(key)) data.DataAnalysis[m].Add(key, DataAnalysisExtEvent[m][key]);
                    }
                }
                // Every snapshot guid is recorded, whether it was newly added or already present.
                actualGuids.AddRange(DataAnalysisExtEvent[m].Keys.ToList());
            }

            // Only guids that were known before and are now unlisted are kept. Example: the data
            // holds model A with {g1, g2} and the snapshot holds A with {g2, g3}. The old guids
            // are {g1, g2} and the actual ones are {g2, g3}, so only g1 is removed and A ends as
            // {g2, g3}.
            oldGuids = oldGuids.Where(val => !actualGuids.Contains(val)).ToList();
            foreach (var oldGuid in oldGuids)
            {
                // A stale guid is removed from every model that holds it, not only from the model
                // it was first read under.
                foreach (var m in data.DataAnalysis.Keys)
                {
                    if (data.DataAnalysis[m].Keys.Contains(oldGuid)) data.DataAnalysis[m].Remove(oldGuid);
                }
                if (data.DataAnalysisParameters.Keys.Contains(oldGuid)) {
                    data.DataAnalysisParameters.Remove(oldGuid);
                }
            }

            // The keys here are analysis guids, as in data.DataAnalysisParameters. An entry is
            // created only for a guid that has none, and it takes only AnalysisInfo. Existing
            // entries keep all their settings.
            foreach (var m in DataAnalysisParametersExtEvent.Keys.ToList())
            {
                if (!data.DataAnalysisParameters.Keys.Contains(m))
                {
                    var newanalysisParams = new DialogDataProject.AnalysisParameters();
                    newanalysisParams.AnalysisInfo = DataAnalysisParametersExtEvent[m].AnalysisInfo;
                    data.DataAnalysisParameters.Add(m, newanalysisParams);
                }
            }
            return true;
        }

        /// <summary>
        /// If true as a result of this operation we have information about the result packages that we can loaded 
        /// </summary>
        protected bool Dialog_GetNewAnalysisFromResultsBuilder(DialogDataProject data, List<string> removedModels)
        {
            // Queries the document's remote results each call. Both the results packages and the
            // package descriptors feed the map, each under its own model name.
            var remote = RemoteResultsAccess.CreateRemoteResultsAccess(RevitDocument);
            var actualGuids = new List<Guid>();
            var oldGuids = new List<Guid>();

            foreach (var model in removedModels)
            {
                data.DataAnalysis.Remove(model);
            }

            foreach (var model in data.DataAnalysis.Keys)
            {
                oldGuids.AddRange(data.DataAnalysis[model].Keys);
            }

            foreach (var package in remote.ResultsPackages)
            {
                actualGuids.Add(package.GUID);
                // A new model gets a map holding just this package. For a known model a guid is
                // added only once, and the first analysis name stored for it is kept.
                if (!data.DataAnalysis.Keys.Contains(package.ModelName))
                {
                    var dictNewModel = new Dictionary<Guid, string>();
                    dictNewModel.Add(package.GUID, package.AnalysisName);
                    data.DataAnalysis.Add(package.ModelName, dictNewModel);
                }
                else
                {
                    var dictOldModel = data.DataAnalysis[package.ModelName];
                    if (!dictOldModel.Keys.Contains(package.GUID)) dictOldModel.Add(package.GUID, package.AnalysisName);
                }
            }

            // Descriptors are merged the same way as packages, using their PackageGuid. A guid
            // listed by both a package and a descriptor is added only once.
            foreach (var descriptor in remote.ResultsDescriptors)
            {
                actualGuids.Add(descriptor.PackageGuid);
                if (!data.DataAnalysis.Keys.Contains(descriptor.ModelName))
                {
                    var dictNewModel = new Dictionary<Guid, string>();
                    dictNewModel.Add(descriptor.PackageGuid, descriptor.AnalysisName);
                    data.DataAnalysis.Add(descriptor.ModelName, dictNewModel);
                }
                else
                {
                    var dictOldModel = data.DataAnalysis[descriptor.ModelName];
                    if (!dictOldModel.Keys.Contains(descriptor.PackageGuid)) dictOldModel.Add(descriptor.PackageGuid, descriptor.AnalysisName);
                }
            }

            // Same pruning as the snapshot variant: only guids known before and listed by neither
            // packages nor descriptors are removed.
            oldGuids = oldGuids.Where(val => !actualGuids.Contains(val)).ToList();
            foreach (var oldGuid in oldGuids)
            {
                foreach (var m in data.DataAnalysis.Keys)
                {
                    if (data.DataAnalysis[m].Keys.Contains(oldGuid)) data.DataAnalysis[m].Remove(oldGuid);
                }
                // Dictionary.Remove returns false on a missing key, so guids without parameters
                // pass through without error.
                data.DataAnalysisParameters.Remove(oldGuid);
            }

            // Packages are handled before descriptors, so when both carry the same guid the new
            // parameters take the package's AnalysisInfo.
            foreach (var package in remote.ResultsPackages)
            {
                if (!data.DataAnalysisParameters.Keys.Contains(package.GUID))
                {
                    var analysisParams = new DialogDataProject.AnalysisParameters
                    {
                        AnalysisInfo = package.AnalysisInfo
                    };
                    data.DataAnalysisParameters.Add(package.GUID, analysisParams);
                }
            }
            foreach (var descriptor in remote.ResultsDescriptors)
            {
                if (!data.DataAnalysisParameters.Keys.Contains(descriptor.PackageGuid))
                {
                    var analysisParams = new DialogDataProject.AnalysisParameters
                    {
                        AnalysisInfo = descriptor.AnalysisInfo
                    };
                    data.DataAnalysisParameters.Add(descriptor.PackageGuid, analysisParams);
                }
            }

            return true;
        }
        #endregion

        #region DataCache
        /// <summary>
        /// Reads data for the current nitrogen document from the data cache.
        /// </summary>
        /// <param name="dataProject">Reads data project from the data cache.</param>
        protected virtual bool Dialog_ReadDataProjectFromCache(Document doc, string path, out DialogDataProject dataProject)
        {
            // The out value is null on every failure path, including exceptions.
            dataProject = null;
            try
            {
                string modelId, projectId;
                // The nitrogen model id is the key the cached project is stored under; without it
                // nothing can be read.
                bool success = Project_GetNitrogenId(doc, path, out modelId, out projectId);
                if (!success)
                {
                    return false;
                }

                dataProject = DataCache_GetProject(modelId);
                if (dataProject != null)
                {
                    var removedModels = new List<string>();
                    // The model refresh must run first: the removedModels it returns is what the
                    // analysis refresh drops. Styles and default units are applied only after the
                    // analyses are current.
                    Dialog_GetNewModelFromResultsBuilder(dataProject, out removedModels);
                    Dialog_GetNewAnalysisFromResultsBuilder(dataProject, removedModels);
                    Dialog_SetResultsDataStyle(dataProject);
                    Dialog_SetResultsDataUnits_DefaultUnits(dataProject);
                    return true;
                }
                // Reached only when the cache holds no project, so this always returns false.
                return dataProject != null;
            }
            catch (Exception ex)
            {
                // Exceptions are reported through HandleException and turned into a false result
                // instead of being rethrown.
                HandleException(ex);
                return false;
            }
        }

        /// <summary>
        /// Reads data for the current nitrogen document from the data cache.
        /// </summary>
        /// <param name="dataView">Reads data view from the data cache.</param>
        protected virtual bool Dialog_ReadDataViewFromCache(DialogDataProject dataProject, string idView, out DialogDataView dataView)
        {
            dataView = null;
            try
            {
                // Reads and removal of cached views are serialized with any other code that locks
                // syncDialogDataSet.
                lock (syncDialogDataSet)
                {
                    dataView = DataCache_GetView(dataProject.Id, idView);

                    // A cached view is kept only while its selected model still exists and that
                    // model still lists its selected analysis. Otherwise the view is evicted from
                    // the cache, so a stale selection is not read back later.
                    if (!(dataView != null &&
                        dataProject.DataAnalysis.Keys.Contains(dataView.SelectedModelId) &&
                        dataProject.DataAnalysis[dataView.SelectedModelId].Keys.Contains(dataView.SelectedAnalysisId)))
                    {
                        DataCache_RemoveView(dataProject.Id, idView);
                        dataView = null;
                    }
                    else
                    {
                        // Default units are set before the default style for the restored view's
                        // physical results.
                        Dialog_SetResultsDataPhysical_DefaultUnits(dataProject, dataView);
                        Dialog_SetResultsDataPhysical_DefaultStyle(dataProject, dataView);
                    }
                }
                return dataView != null;
            }
            catch (Exception ex)
            {
                HandleException(ex);
                return false;
            }
        }
        #endregion

        #region Verification
        /// <summary>
        /// Verifies that nitrogen data can be read successfully for the current project file.<br/>
        /// If at least one verification step is failed, sets content to the verification panel.
        /// </summary>
        /// <param name="dataProject">Returns <see cref="DialogDataProject"/> data structure.</param>
        /// <param name="dataView">Returns <see cref="DialogDataView"/> data structure.</param>
        /// <returns><code>True</code> if all verification steps shown in the verification panel have been successfully accomplished; otherwise <code>false</code>.</returns>
        protected virtual bool Dialog_ReadDataProjectVerified(string path, out DialogDataProject dataProject, out DialogDataView dataView)
        {
            // Steps run at indexes 0 to 3 of the panel: project, models, consistency and view
            // data. Each step runs only if every earlier one succeeded and isContinueVerification
            // is still true.
            var isGood = false;
            var isOldVariantCalled = false;

            // A data download already in progress when verification starts lets a failed model
            // check at step 1 still count as passed.
            if (ResultsProvidersEventsManager.GetAsyncOperationCounter(ResultsProviderOperationType.DataDownload) > 0) { isOldVariantCalled = true; }

            try
            {
                isContinueVerification = true;
                isDialogVerificationPanelInRun = true;

                isStartDialog = true;
                

                dataProject = null;
                dataView = null;

                // Индикаторы верификации
                var isSetDialog = Dialog_SetNewVerificationPanel(path);
                // Returns false when cached verification data exists for the path. The cached
                // panel is then shown and no step runs. dataProject and dataView were nulled just
                // above, so the out parameters are assigned on this early return.
                if (isSetDialog)
                {
                    Dialog_ResultsForm.SetStatusText(Resources.Dialog_Connecting);
                }
                Dialog_ResultsForm.SetVerificationPanelVisible(true);
                Dialog_ResultsForm.SetGridPanelVisible(false);
                if (!isSetDialog) return false;


                isContinueVerification = true;

                // Начинаем верификацию
                isSetDialog = true;
                DelegateToSetDialogVerificationState setVerificationStateF = Dialog_ResultsForm.SetVerificationState;
                DelegateToSetDialogVerificationBreak setVerificationBreakF = Dialog_ResultsForm.SetVerificationBreak;
                DelegateToGetBool isCancelFromForm = Dialog_IsVerificationCancelled;

                // Maps a step's outcome to the state shown for it.
                Dictionary<bool, VerificationState> StateTranslate = new Dictionary<bool, VerificationState>()
                {
                    { true, VerificationState.Verified },
                    { false, VerificationState.Failed }
                };

                if (isContinueVerification && isSetDialog)
                {
                    try
                    {
                        Dialog_ResultsForm.SetVerificationState(0, VerificationState.InProgress);


                        if (isSetDialog = Project_GetNitrogenData(out dataProject))
                        {
   
                            // Reset is virtual. The base version clears the defined styles,
                            // MaxDiagramLength, the legend flag and IsEmpty before styles are read
                            // again.
                            this.Reset();

                            // Without an external event, step 0 fails even though the project data
                            // was read.
                            if (externalEvent == null)
                            {
                                isSetDialog = false;
                            }
                            else
                            {
                                // When isInTransaction is set, only Dialog_SetResultsDataStyle
                                // runs and the flag is cleared. Otherwise a transaction named
                                // after OnInitializeStyles creates the missing default styles.
                                // SetDefaultStyles finds the document modifiable, so it uses this
                                // transaction instead of starting its own.
                                if (isInTransaction)
                                {
                                    isSetDialog = Dialog_SetResultsDataStyle(dataProject);
                                    isInTransaction = false;
                                }
                                else
                                {
                                    isSetDialog = true;
                                    Transaction t = new Transaction(RevitDocument);
                                    t.SetName(EActionExternal.OnInitializeStyles.ToString());
                                    t.Start();
                                    SetStyles(RevitDocument);
                                    t.Commit();

                                    dataProject.MaxDiagramLenght = MaxDiagramLength;

                                    // Every kind of visualisation gets at least one name here: the
                                    // styles found in the document, or else its default name. The
                                    // kinds are stored in DataStyle under their integer enum
                                    // values.
                                    var definedStyles = GetDefinedStylesByVisualization(RevitDocument);
                                    dataProject.DataStyle = 
                                        new Dictionary<int, List<string>>(definedStyles.Count);

                                    foreach (var d in definedStyles.Keys) {
                                        dataProject.DataStyle.Add((int)d, definedStyles[d]);
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        isSetDialog = false;
                        HandleException(ex);
                    }
                    finally
                    {
                        // Runs even after an exception, so step 0 always ends marked Verified or
                        // Failed. A failure also places the no-project break at index 1.
                        Dialog_ResultsForm.SetVerificationState(0, StateTranslate[isSetDialog]);
                        // Отдельная внимательная веточка для проверки получения проекта.
                        if (!isSetDialog)
                        {
                            Dialog_ResultsForm.SetVerificationBreak(1, Resources.Dialog_Verification_NoProject);
                        }
                    }
                }

                if (isContinueVerification && isSetDialog)
                {
                    try
                    {
                        Dialog_ResultsForm.SetVerificationState(1, VerificationState.InProgress);
                        // Step 1 checks the model data. A failure is forgiven only when a download
                        // was running at entry.
                        isSetDialog = Project_GetNitrogenModelDataVerified(dataProject);
                        if (!isSetDialog)
                        {
                            if (isOldVariantCalled == true)
                            {
                                isSetDialog = true;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        isSetDialog = false;
                        HandleException(ex);
                    }
                    finally
                    {
                        Dialog_ResultsForm.SetVerificationState(1, StateTranslate[isSetDialog]);
                        // Отдельная внимательная веточка для проверки получения результатов на сервере.
                        if (!isSetDialog)
                        {
                            Dialog_ResultsForm.SetVerificationBreak(2, Resources.Dialog_Verification_NoResults);
                        }
                    }
                }

                if (isContinueVerification && isSetDialog)
                {
                    try
                    {
                        // Step 2 only switches its state. It fails only if that call throws.
                        Dialog_ResultsForm.SetVerificationState(2, VerificationState.InProgress);
                    }
                    catch (Exception ex)
                    {
                        isSetDialog = false;
                        HandleException(ex);
                    }
                    finally
                    {
                        Dialog_ResultsForm.SetVerificationState(2, StateTranslate[isSetDialog]);
                        // Отдельная внимательная веточка для проверки получения результатов на сервере.
                        if (!isSetDialog)
                        {
                            Dialog_ResultsForm.SetVerificationBreak(2, Resources.Dialog_Verification_NoResults);
                        }
                    }
                }

                if (isContinueVerification && isSetDialog)
                {
                    try
                    {
                        Dialog_ResultsForm.SetVerificationState(3, VerificationState.InProgress);
                        // Step 3 builds the view data. isGood becomes true only here, and only on
                        // success.
                        isSetDialog = Project_GetDialogDataView(dataProject, out dataView);
                        isGood = isSetDialog;
                    }
                    catch (Exception ex)
                    {
                        isSetDialog = false;
                        HandleException(ex);
                    }
                    finally
                    {
                        // The state of step 3 is written only on success. On failure it keeps the
                        // InProgress state set above.
                        if (isGood)
                            Dialog_ResultsForm.SetVerificationState(3, StateTranslate[isSetDialog]);
                    }
                }

                // On success the cached verification for the document path is dropped. On failure
                // the panel's data is stored, so the next call for that path shows it instead of
                // verifying again.
                if (isSetDialog) DataCache_RemoveVerification(RevitDocument.PathName);
                else DataCache_UpdateVerification(RevitDocument.PathName, Dialog_ResultsForm.GetVerificationPanelData());

                return isContinueVerification && isSetDialog;
            }
            finally
            {
                // The in-run flag is cleared on every exit, including the early return and
                // exceptions.
                isDialogVerificationPanelInRun = false;
            }
        }
        #endregion

        #region Grid Events
        /// <summary>
        /// Switches to another analysis, keeping the current load case when the current analysis
        /// lists it. If not, a null load case id and an empty name are passed.
        /// </summary>
        protected virtual void Dialog_OnChangeAnalysis(string idModel, Guid idAnalysis)
        {
            DialogDataView dataView = null;
            ElementId synchLoadState = null;
            string loadCaseName = string.Empty;

            if (this.Dialog_DataSet.Project.DataLoadCase.ContainsKey(Dialog_DataSet.View.SelectedAnalysisId))
            {
                if (this.Dialog_DataSet.Project.DataLoadCase[Dialog_DataSet.View.SelectedAnalysisId].ContainsKey(Dialog_DataSet.View.SelectedLoadCaseId))
                {    
                synchLoadState = Dialog_DataSet.View.SelectedLoadCaseId;
                var analysisGuid = Dialog_DataSet.View.SelectedAnalysisId;
                loadCaseName = Dialog_DataSet.Project.DataLoadCase[analysisGuid][synchLoadState];
                }
            }

            
            var r = Project_GetDialogDataView(Dialog_DataSet.Project, idModel, idAnalysis, synchLoadState, loadCaseName, out dataView);
            // On success the current view's state can be copied into the new view before it
            // replaces the old one. On failure the grid's analysis selector is set back to the
            // current analysis.
            if (r)
            {
                if (this.isDialogKeepSelectionForAnalysisChanged)
                {
                    Dialog_DataSet.View.CopyViewStateTo(dataView);
                }

                Dialog_DataSet.View = dataView;
                if (Dialog_IsVisible())
                {
                    Dialog_TryToInvoke(new Action(Dialog_ResultsForm.ShowAnalysis));
                }
            }
            else
            {
                Dialog_TryToInvoke(new DelegateToSetGuid(Dialog_ResultsForm.SetSelectedAnalysis), Dialog_DataSet.View.SelectedAnalysisId);
            }
        }


        /// <summary>
        /// Drops the deleted ids from every analysis's load-case map, then from the header, and
        /// reshows the analysis.
        /// </summary>
        protected virtual void Dialog_OnDeletedLoadsCombination(ICollection<ElementId> loads)
        {

            var data = Dialog_DataSet.Project;
            var view = Dialog_DataSet.View;

            foreach (var analysisGuid in data.DataLoadCase.Keys)
            {
                var dictCurr = data.DataLoadCase[analysisGuid];
                foreach(var id in loads)
                {
                    if (dictCurr.ContainsKey(id)) dictCurr.Remove(id);
                    // The header entry is removed only when exactly one entry has the id. Later
                    // analyses in the outer loop find none and leave the header unchanged.
                    var currLoad = Project_Header.LoadCase.Where(lc => lc.Id == id).ToList();
                    if (currLoad.Count == 1) Project_Header.LoadCase.Remove(currLoad[0]);
                }
            }

            Dialog_ResultsForm.ShowAnalysis();
        }

        /// <summary>
        /// Adds each new combination to the load-case map of each analysis, and once to the header.
        /// </summary>
        protected virtual void Dialog_OnAddedLoadsCombination(Document doc, ICollection<ElementId> loads)
        {
            var data = Dialog_DataSet.Project;
            var view = Dialog_DataSet.View;

            foreach (var analysisGuid in data.DataLoadCase.Keys)
            {
                var dictCurr = data.DataLoadCase[analysisGuid];
                // Analyses whose map holds only the id with value -1 are skipped and get no new
                // combinations.
                if (dictCurr.Count == 1 && dictCurr.Keys.ElementAt(0).Value == -1) continue;
                foreach (var id in loads)
                {
                    var com = doc.GetElement(id);
                    // Dictionary.Add throws if the id is already in this analysis's map.
                    dictCurr.Add(id, com.Name);

                    var sdxlc = new SdxLoadCase();
                    sdxlc.Id = id;
                    sdxlc.Name = com.Name;
                    sdxlc.IsNotEmpty = true;
                    sdxlc.IsEnvelope = false;
                    // Only a LoadCombination of type Envelope is marked as an envelope; every
                    // other element stays non-envelope.
                    if (com is LoadCombination)
                    {
                        sdxlc.IsEnvelope = ((com as LoadCombination).Type == LoadCombinationType.Envelope);
                    }
                    // An SdxLoadCase is added to Project_Header.LoadCase only once per id, even
                    // when several analyses are processed.
                    if (!Project_Header.LoadCase.Any(lc => lc.Id == id)) Project_Header.LoadCase.Add(sdxlc);
                }
            }
            
            Dialog_ResultsForm.ShowAnalysis();
        }

        /// <summary>
        /// Occurs when load case has been chagned in selection panel. Recreates dialog data with specified load and shows it at the screen.
        /// </summary>
        /// <param name="idModel">A model id.</param>
        /// <param name="idAnalysis">A analysis id.</param>
        /// <param name="idLoadCase">A load case id.</param>
        protected virtual void Dialog_OnChangeLoadCase(string idModel, Guid idAnalysis, ElementId idLoadCase)
        {

            // Choosing the analysis and load case already selected only redraws them, without
            // rebuilding the results.
            if (Dialog_DataSet.View.SelectedAnalysisId.Equals(idAnalysis) &&
                Dialog_DataSet.View.SelectedLoadCaseId.Equals(idLoadCase))
            {
                Dialog_TryToInvoke(new Action(Dialog_ResultsForm.ShowLoadCase));
            }
            else
            {
                string error;
                // The selected load case is updated only after the results were rebuilt. On
                // failure the error is reported and the selector goes back to the previous load
                // case.
                if (Dialog_SetResultsDataPhysical(Dialog_DataSet.Project, Dialog_DataSet.View, Project_Header, idLoadCase, out error))
                {
                    Dialog_DataSet.View.SelectedLoadCaseId = idLoadCase;
                    Dialog_TryToInvoke(new Action(Dialog_ResultsForm.ShowLoadCase));
                }
                else
                {
                    HandleError(error);
                    Dialog_TryToInvoke(new DelegateToSetElementId(Dialog_ResultsForm.SetSelectedLoadCase), Dialog_DataSet.View.SelectedLoadCaseId);
                }
            }
        }
        #endregion

        #region Dialog

        /// <summary>
        /// Sets the caption for the dialog window from the current document and view names.
        /// Sets the default caption if no document has been opened.
        /// </summary>
        protected virtual void Dialog_SetCaption() {
            // The caption is the document's file name without extension plus the view name. Any
            // exception while building it is swallowed and the caption is left unchanged.
            if (Dialog_ResultsForm != null) {
                if (isAnyDocumentOpened) {
                    if (RevitDocument != null && RevitView != null) {
                        try {
                            var captionBuilder = string.Format(Resources.CAPTION_FORMAT_ForResultsDialog,
                            Path.GetFileNameWithoutExtension(RevitDocument.PathName), RevitView.Name);
                            Dialog_ResultsForm.Text = captionBuilder;
                        }
                        catch {
                        }
                    }
                } else {
                    Dialog_ResultsForm.Text = Resources.CAPTION_Default;
                }
            }
        }

        /// <summary>
        /// Sets the new verification information to the verification panel.
        /// </summary>
        /// <param name="path">The document path which verification information should be shown in the verification panel.</param>
        /// <returns><code>True</code> if <paramref name="path"/> has no cached verification data and we have new verification panel set.
        /// Otherwise <code>false</code>.</returns>
        protected virtual bool Dialog_SetNewVerificationPanel(string path)
        {
            // Cached verification data is looked up by document path.
            var currentData = DataCache_GetVerification(path);
            if (currentData == null)
            {
                // Когда была создана новая панель то мы должны обновить только текст
                var data = new List<string> { Resources.Dialog_Verification_Status, Resources.Dialog_Verification_Models, Resources.Dialog_Verification_Consistency, Resources.Dialog_Verification_SetData };
                // Holds empty data for the four steps, matching the four step texts above.
                var currentDataEmpty = new VerificationData(4);
                Dialog_TryToInvoke(new DelegateToSetDialogVerificationData(Dialog_ResultsForm.SetVerificationPanelData), currentDataEmpty);
                // An existing panel only gets its texts and states reset to Unknown. Otherwise it
                // is created once and the flag records that.
                if (Dialog_IsVerificationPanelSet)
                {
                    Dialog_TryToInvoke(new DelegateToSetDialogVerificationText(Dialog_ResultsForm.SetVerificationText), data);
                    Dialog_TryToInvoke(new DelegateToSetDialogVerificationStateAll(Dialog_ResultsForm.SetVerificationState), VerificationState.Unknown);
                }
                else
                {
                    Dialog_TryToInvoke(new DelegateToSetDialogVerificationPanel(Dialog_ResultsForm.SetVerificationPanel), data, VerificationState.Unknown);
                    Dialog_IsVerificationPanelSet = true;
                }

                return true;
            }
            else
            {
                // The cached results are shown instead, and false tells the caller to skip
                // verification.
                Dialog_TryToInvoke(new DelegateToSetDialogVerificationData(Dialog_ResultsForm.SetVerificationPanelData), currentData);
                return false;
            }
        }
        #endregion

        #region Apply - Local 
        /// <summary>
        /// Sets physical results data to the browse list for the specified load case identifier.
        /// </summary>
        /// <param name="dataProject">The dialog data project</param>
        /// <param name="dataView">A view object containing data that has to be displayed at the screen</param>
        /// <param name="header">A data take from *.sdx</param>
        /// <param name="idLoadCase">The load case identifier.</param>
        /// <param name="error">Return the information about possible process mistake.</param>
        /// <returns>true, if browse list have been fill up with results data; otherwise, false.</returns>
        protected virtual bool Dialog_SetResultsDataPhysical(DialogDataProject dataProject, DialogDataView dataView, SdxHeader header, ElementId idLoadCase, out string error)
        {
            error = string.Empty;
            // Uses the current project and view selection, with the load case replaced by the one
            // requested.
            NitrogenId id = NitrogenId.GetSelected(dataProject, dataView);
            id.LoadCase = idLoadCase;
            if (dataView == null || header == null)
            {
                error = string.Format(Properties.Resources.PARSER_ERROR_LoadCaseNoData, id.LoadCase);
                return false;
            }

            try
            {
                // The checked, expanded and collapsed nodes are captured before the tree is
                // rebuilt, so the new tree can restore them.
                List<int> prevCheckedIds = dataView.GetCheckedResultIds();
                List<int> prevExpandedIds = dataView.GetExpandedNodeIds();
                var prevNoExpandedIds = dataView.GetNoExpandedGroup();
                #region 
                // The local IsEmpty shadows the inherited property and holds the load case's
                // IsNotEmpty flag. It starts true, so when the header has no load cases, or the
                // package is a peak mechanical one, the results are always built.
                bool IsEvenlope = false, IsCombination = false, IsEmpty = true;
                var remote = RemoteResultsAccess.CreateRemoteResultsAccess(RevitDocument);
                // The package type comes from the package when it exists, or else from its
                // descriptor. It stays None when neither is found.
                var current = remote.GetResultsPackage(id.AnalysisGuid);
                var descriptor = remote.GetResultsPackageDescriptor(id.AnalysisGuid);
                var type = ResultsPackageTypes.None;

                if (header.LoadCase.Count > 0)
                {
                    // Single throws when the load case id is missing or repeated in the header.
                    // The catch below turns that into the error text.
                    IsEvenlope = header.LoadCase.Single(s => s.Id.Equals(idLoadCase)).IsEnvelope;
                    IsCombination = header.LoadCase.Single(s => s.Id.Equals(idLoadCase)).IsCombination;

                    if (current == null)
                    {
                        if (descriptor != null)
                            type = descriptor.ResultsPackageTypes;
                    }
                    else
                    {
                        type = current.ResultsPackageType;
                    }

                    if (!((type == ResultsPackageTypes.Peak_LinearMechanical) || (type == ResultsPackageTypes.Peak_Mechanical) ))
                        IsEmpty = header.LoadCase.Single(s => s.Id.Equals(idLoadCase)).IsNotEmpty;
                }
                #endregion
                // A load case flagged as having no data clears the results and still reports
                // success.
                if (!IsEmpty)
                {
                    dataView.Result.Clear();
                    return true;
                }

                // Peak_Combination packages build the tree by the combination flag; every other
                // type builds it by the envelope flag.
                Dialog_SetResultsTreeForCurrLoad(type == ResultsPackageTypes.Peak_Combination ? IsCombination : IsEvenlope, dataView, header, out error);

                if (IsEvenlope)
                {
                    
                    // Envelope data comes from the package, or else from its descriptor. Nothing
                    // is loaded when neither exists.
                    if (current == null)
                    {
                        if (descriptor != null) header.SetDataForEnvelopes(descriptor, RevitDocument);
                    }
                    else header.SetDataForEnvelopes(current, RevitDocument);
                }

                if (dataView.Result != null)
                {
                    // Each measure's range is reset to inverted extremes, so the first value read
                    // sets both bounds. Example: with MaxValue at double.MinValue, any value such
                    // as 2.5 is larger and becomes the new maximum.
                    foreach (int key in Project_Header.Measure.Keys)
                    {
                        Project_Header.Measure[key].MaxValue = double.MinValue;
                        Project_Header.Measure[key].MinValue = double.MaxValue;
                    }
                    // Each top-level result is filled first, and its file names are set
                    // afterwards.
                    foreach (DialogGridTreeResult r in dataView.Result)
                    {
                        Dialog_SetResultsDataPhysical_Result(r, dataProject, header, id, prevNoExpandedIds, prevCheckedIds, prevExpandedIds);
                        Dialog_SetResultsDataPhysical_LocalStatus(r, id);
                    }

                    // The header and structure nodes get their file names too.
                    Dialog_SetResultsDataPhysical_LocalStatus(dataView.Header, id);
                    Dialog_SetResultsDataPhysical_LocalStatus(dataView.Structure, id);
                }
            }
            catch (Exception ex)
            {
                // Any exception is reported as its message and a false result.
                error = ex.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Names the result file of each available physical node for the load case, recursing
        /// through its children.
        /// </summary>
        protected virtual void Dialog_SetResultsDataPhysical_LocalStatus(DialogGridTreeFile file, NitrogenId id)
        {
            
                if (file == null) return;
                // Nodes that are not results, and unavailable ones, are skipped together with
                // their whole subtree.
                var res = file as DialogGridTreeResult;
                if (res != null && res.IsAvailable)
                {
                    // Only ids defined in EPhysical get a file name. Other nodes keep theirs.
                    if (res.IsPhysical && Enum.IsDefined(typeof(SdxData.EPhysical), res.IdPhysical))
                    {
                        file.FileName = SdxData.GetResultFileName(id.LoadCase.ToString(), res.IdPhysical);
                    }
                    if (res.IsParent)
                    {
                        foreach (DialogGridTreeResult child in res.Children)
                        {
                            Dialog_SetResultsDataPhysical_LocalStatus(child, id);
                        }
                    }
                }
            
        }
        #endregion
    }
}
