/*
 * Runs a modeless results dialog inside Revit and keeps it in step with the active document, view
 * and results packages. The constructor builds the Revit external event, the internal event queues
 * with their timer, and the form, then shows it. Run hands a document, view and analysis id to
 * Dialog_OnChangedDocumentView, which re-subscribes to ResultsAccess and RemoteResultsAccess
 * events and picks one of three paths: reload the project (Dialog_OnShowProject), refresh only the
 * view (Dialog_OnShowView), or just show the grid. Static dictionaries guarded by their own locks
 * cache project, view and verification data across instances. The dialog paths call
 * InternalEvent_SignalFinished when they finish.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ResultsBuilder;
using Autodesk.Revit.DB.ResultsBuilder.RemoteResults;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using ResultsExplorer.Dialog;
using ResultsExplorer.Forms;
using static ResultsExplorer.Controls.VerificationTablePanel;

namespace ResultsExplorer.Explorer
{
    public partial class ResultsExplorerClass 
        : ResultsExplorer.Avf.AvfClient, System.Windows.Forms.IWin32Window, System.IDisposable
    {
        private ManualResetEvent externalActionSignalFinished;
        private const int InternalTimerPeriod = 300;
        /// <summary>
        /// Pending internal events split by priority. Both queues start empty in the constructor.
        /// </summary>
        private Queue<InternalEvent> eventLowPriorityQueue;
        private Queue<InternalEvent> eventHighPriorityQueue;
        private InternalEvent eventCritical;
        private InternalEvent eventChangedView;
        /// <summary>
        /// Created unsignaled in the constructor and disposed in Dispose.
        /// </summary>
        private ManualResetEvent signalInternalEventFinished;
        private const string ProjectAnalysisStatusFilter = "complete";
        public UIApplication RevitAppExtEvent;
        public Guid guidExtEvent;

        /// <summary>
        /// Read by Dialog_OnShowView. When a view has no cached state, the current view's state is
        /// copied into the new view data only if this is true. With the default false, a new view
        /// starts with freshly built state.
        /// </summary>
        private bool isDialogKeepSelectionForNewView = false;
        private bool isDialogKeepSelectionForAnalysisChanged = true;
        private bool isDialogVerificationPanelInRun = false;
        /// <summary>
        /// Dialog_IsVerificationCancelled returns the negation of this flag, so verification counts
        /// as cancelled until this is set to true.
        /// </summary>
        private bool isContinueVerification = false;
        public bool isStartDialog = false;
        /// <summary>
        /// Guards the paired assignment of Dialog_DataSet.Project and Dialog_DataSet.View in
        /// Dialog_OnShowProject.
        /// </summary>
        private object syncDialogDataSet = new object();
        /// <summary>
        /// Set by Run: true when an analysis id comes from the results manager, false for
        /// Guid.Empty.
        /// </summary>
        public bool isInTransaction = false;
        private bool isHandledDialogEvents = false;
        private bool isHandledApplicationEvents = false;
        private bool isHandledNotificationEvents = true;
        private bool isAnyDocumentOpened = false;
        private bool isModelChanged = false;

        private EActionExternal externalAction = EActionExternal.Null;
        private object externalActionArgs = null;
        private ExternalEventHandler externalEventHandler = null;
        private ExternalEvent externalEvent = null;
        private ResultsBuilderExternalEvent resultsBuilderExternalEvent = null;
        private readonly object syncInternalEvent = new object();
        private readonly object syncInternalEventExecute = new object();

        /// <summary>
        /// Model names used by Dialog_GetNewModelFromResultsBuilderNEW as the full set of current
        /// models. Its keys are added to a project's DataModel, and project models not found here
        /// are removed.
        /// </summary>
        public Dictionary<string, string> DataModelExtEvent = new Dictionary<string, string>();
        public Dictionary<string, Dictionary<Guid, string>> DataAnalysisExtEvent = new Dictionary<string, Dictionary<Guid, string>>();
        public Dictionary<Guid, DialogDataProject.AnalysisParameters> DataAnalysisParametersExtEvent = new Dictionary<Guid, DialogDataProject.AnalysisParameters>();

        private object syncVisualizerRegularData = new object();
        private object syncVisualizerComplementaryData = new object();

        // State, context infomation
        protected ResultsExplorerClass() : base()
        {
            Visualizer_UseSelection = true;

            ResultsExplorer.Addin.StartUpApp.ForceCultureInfo();
          
            // The caches are static and shared by every instance. Initialization creates only the
            // dictionaries that are still null, so a new instance keeps data cached by earlier
            // ones.
            DataCache_Initialize();

            // External-Event Interfaces
            this.externalEventHandler = new ExternalEventHandler(this.External_OnRaiseEvent);
            // A Revit external event lets this modeless dialog ask Revit to run
            // External_OnRaiseEvent later in a valid API context. Code running outside that
            // context may not change the model directly.
            this.externalEvent = ExternalEvent.Create(this.externalEventHandler);
            this.resultsBuilderExternalEvent = new ResultsBuilderExternalEvent();

            // Dialog Events 
            eventHighPriorityQueue = new Queue<InternalEvent>();
            eventLowPriorityQueue = new Queue<InternalEvent>();
            signalInternalEventFinished = new ManualResetEvent(false);
            // A System.Timers.Timer without a SynchronizingObject raises Elapsed on a thread-pool
            // thread every 100 ms. InternalTimer_Elapsed therefore runs off the UI thread, and it
            // starts ticking before the form exists.
            QueueTimer = new System.Timers.Timer(100);
            QueueTimer.Elapsed += InternalTimer_Elapsed;
            QueueTimer.Start();

            // Dialog Views
            Dialog_ResultsForm = new AvfSelectResultForm();            
            Dialog_DataSet = new DialogDataSet();

            // Hooks up the dialog's event handlers. The true argument is the subscribe direction.
            OnEvent_SetResultsDialogEventsHandlers(true);
            
             
            Dialog_IsVerificationPanelSet = false;
            isModelChanged = false;
            // Passes this object as the IWin32Window owner, so the form's owner is the handle
            // returned by Handle.
            Dialog_ResultsForm.Show(this);
        }

        public IntPtr Handle
        {
            // Returns the main window handle of the current process, which is the host
            // application's main window when loaded inside Revit. It serves as the owner window
            // for the dialog.
            get { return Process.GetCurrentProcess().MainWindowHandle; }
        }

        public Document RevitDocument { get; set; }
        protected View RevitView { get; set; }

        public ResultsBuilderExternalEvent ResultsBuilderExternalEvent
        {
            get
            {
                return this.resultsBuilderExternalEvent;
            }
        }

        /// <summary>
        /// The timer is disposed first so no further Elapsed ticks start while the wait handle and
        /// the form are being disposed.
        /// </summary>
        public void Dispose()
        {
            if (QueueTimer != null) { QueueTimer.Dispose(); }
            QueueTimer = null;

            if (signalInternalEventFinished != null) { signalInternalEventFinished.Dispose(); }
       
            if (Dialog_ResultsForm != null && !Dialog_ResultsForm.IsDisposed) { Dialog_ResultsForm.Dispose(); }
            Dialog_ResultsForm = null;
        }

        /// <summary>Starts a process.</summary>
        /// <param name="document">Document that provides revit model data to retrieve results</param>
        /// <param name="view">Defines 3D view for graphical displays.</param>
        /// <param name="analysisFromManager">Identifies which analysis will be operated on with this view.</param>
        /// <param name="message">Result of the process</param>
        ///
        protected internal Result Run(
            Document document, View view, Guid analysisFromManager, ref string message)
        {
            // Run fails if the form was closed, disposed or hidden. In that case message receives
            // the resource text and the state is left unchanged.
            if (Dialog_ResultsForm == null || Dialog_ResultsForm.IsDisposed || !Dialog_ResultsForm.Visible)
            {
                message = ResultsExplorer.Properties.Resources.Dialog_CannotGetDialog;
                return Result.Failed;
            }

            Dialog_ResultsForm.RevitDocument = document;

            this.GuidFromResultsManger = analysisFromManager;
            // Example: Guid.Empty gives false. Any other id gives true and also makes
            // Dialog_OnChangedDocumentView take the full project reload path.
            this.isInTransaction = (this.GuidFromResultsManger == Guid.Empty) ? false : true;
            Dialog_ResultsForm.Focus();


            // Dialog_OnChangedDocumentView compares the incoming document with RevitDocument to
            // decide whether verification is needed. That comparison sees the previous document
            // because the assignment below comes after this call.
            Dialog_OnChangedDocumentView(document, view);
            RevitDocument = document;

            return Result.Succeeded;
        }

        protected static void HandleException(Exception ex) { HandleError(ex.Message); }

        /// <summary>
        /// With debugOnly true the error is dropped and no dialog is shown. With false it is shown
        /// like HandleError(error).
        /// </summary>
        protected static void HandleError(string error, bool debugOnly)
        {
            if (debugOnly)
            {
            }
            else { HandleError(error); }
        }

        protected static void HandleError(string error)
        {
            HandleMessage(new KeyValuePair<string, string>(ResultsExplorer.Properties.Resources.String_CaptionError, error));
        }

        protected static void HandleWarning(string warning)
        {
            HandleMessage(new KeyValuePair<string, string>(ResultsExplorer.Properties.Resources.String_CaptionWarning, warning));
        }
        protected static void HandleMessage(KeyValuePair<string, string> message) { RunTaskDialog(message.Key, message.Value); }
        
 
        /// <summary>
        /// Shows the signed-out warning, closes the results form through Dialog_TryToInvoke, and
        /// signals that the current internal event has finished. The close and signal steps run
        /// only when a current Instance exists.
        /// </summary>
        protected static void HandleSignedOut(object args)
        {
            HandleMessage(new KeyValuePair<string, string>(ResultsExplorer.Properties.Resources.String_CaptionWarning, ResultsExplorer.Properties.Resources.Info_SignedOut));
            if (Instance != null)
            {
                Instance.Dialog_TryToInvoke(Instance.Dialog_ResultsForm.Close);
                Instance.InternalEvent_SignalFinished();
            }

        }

        /// <summary>
        /// Shows a Revit TaskDialog with a warning icon and a single Close button. With
        /// TitleAutoPrefix false, the title appears exactly as given, without the add-in name
        /// prefix.
        /// </summary>
        protected static TaskDialogResult RunTaskDialog(string title, string message)
        {
            Autodesk.Revit.UI.TaskDialog taskDialog = new TaskDialog(title);
            taskDialog.TitleAutoPrefix = false;
            taskDialog.MainIcon = TaskDialogIcon.TaskDialogIconWarning;
            taskDialog.CommonButtons = TaskDialogCommonButtons.Close;
            taskDialog.MainInstruction = message;
            taskDialog.TitleAutoPrefix = false;
            return taskDialog.Show();
        }
        /// <summary>
        /// Opens Revit contextual help by a fixed context id, then signals that the internal event
        /// has finished.
        /// </summary>
        protected void RunHelp(object myUrl)
        {
            Autodesk.Revit.UI.ContextualHelp help = new ContextualHelp(ContextualHelpType.ContextId, "CONC_RESULTS_EXPLORER_DIALOG");
            help.Launch();

            this.InternalEvent_SignalFinished();            
        }

        /// <summary>
        /// Project data keyed by project key. Stored entries are the same objects callers hold, so
        /// changes made after storing are visible through the cache.
        /// </summary>
        internal static Dictionary<string, DialogDataProject> DataCacheProject { get; set; }
        /// <summary>
        /// View data keyed first by project key, then by view key. Dialog_OnShowView and
        /// Dialog_OnShowProject use the Revit view UniqueId as the view key.
        /// </summary>
        internal static Dictionary<string, Dictionary<string, DialogDataView>> DataCacheView { get; set; }
        /// <summary>
        /// Verification data keyed by document path.
        /// </summary>
        protected internal static Dictionary<string, VerificationData> DataCacheVerification { get; set; }

        /// <summary>
        /// Each cache is created under its own lock and only if it is still null, so repeated calls
        /// keep existing entries.
        /// </summary>
        internal static void DataCache_Initialize()
        {
            lock (syncDataCacheProject)
            {
                if (DataCacheProject == null)
                {
                    DataCacheProject = new Dictionary<string, DialogDataProject>();
                }
            }
            lock (syncDataCacheView)
            {
                if (DataCacheView == null)
                {
                    DataCacheView = new Dictionary<string, Dictionary<string, DialogDataView>>();
                }
            }
            lock (syncDataCacheVerification)
            {
                if (DataCacheVerification == null)
                {
                    DataCacheVerification = new Dictionary<string, VerificationData>();
                }
            }
        }
 
        /// <summary>
        /// Removes one verification entry. An empty cache or a missing path is a no-op, so removing
        /// twice is harmless.
        /// </summary>
        internal static void DataCache_RemoveVerification(string path)
        {

            lock (syncDataCacheVerification)
            {
                if (DataCacheVerification.IsNullOrEmpty()) { return; }
                if (DataCacheVerification.ContainsKey(path))
                {
                    DataCacheVerification.Remove(path);
                }
            }
        }


        internal static void DataCache_RemoveProject(string keyProject)
        {
            lock (syncDataCacheProject)
            {
                if (DataCacheProject.IsNullOrEmpty()) { return; }
                if (DataCacheProject.ContainsKey(keyProject))
                {
                    DataCacheProject.Remove(keyProject);
                }
            }
        }

        /// <summary>
        /// Drops every cached view of one project at once.
        /// </summary>
        internal static void DataCache_RemoveView(string keyProject)
        {
            lock (syncDataCacheView)
            {
                if (DataCacheView.IsNullOrEmpty()) { return; }
                if (DataCacheView.ContainsKey(keyProject))
                {
                    DataCacheView.Remove(keyProject);
                }
            }
        }
        internal static void DataCache_RemoveView(string keyProject, string keyView)
        {
            lock (syncDataCacheView)
            {
                if (DataCacheView.IsNullOrEmpty()) { return; }
                if (DataCacheView.ContainsKey(keyProject))
                {
                    if (DataCacheView[keyProject].ContainsKey(keyView)) { DataCacheView[keyProject].Remove(keyView); }
                }
            }
        }
        /// <summary>
        /// Rebuilds the project's inner dictionary, keeping only views whose SelectedAnalysisId
        /// differs from idAnalysis. Example: views v1 (analysis g1) and v2 (g2); removing g1 leaves
        /// only v2. The inner dictionary is replaced by a new instance.
        /// </summary>
        internal static void DataCache_RemoveViewByAnalysis(string keyProject, Guid idAnalysis)
        {
            lock (syncDataCacheView)
            {
                if (DataCacheView.IsNullOrEmpty()) { return; }
                if (DataCacheView.ContainsKey(keyProject))
                {
                    DataCacheView[keyProject] = DataCacheView[keyProject]
                        .Where(data => !data.Value.SelectedAnalysisId.Equals(idAnalysis))
                        .ToDictionary(r => r.Key, r => r.Value);
                }
            }
        }


        /// <summary>
        /// An empty path is ignored. A null cache is recreated, and the indexer overwrites any
        /// existing entry for the same path.
        /// </summary>
        internal static void DataCache_UpdateVerification(string path, VerificationData data)
        {
            if (string.IsNullOrEmpty(path)) { return; }
            lock (syncDataCacheVerification)
            {
                if (DataCacheVerification == null) { DataCacheVerification = new Dictionary<string, VerificationData>(); }
                DataCacheVerification[path] = data;
            }
        }

        internal static void DataCache_UpdateProject(string keyProject, DialogDataProject data)
        {
            if (string.IsNullOrEmpty(keyProject)) { return; }
            lock (syncDataCacheProject)
            {
                if (DataCacheProject == null) { DataCacheProject = new Dictionary<string, DialogDataProject>(); }
                DataCacheProject[keyProject] = data;
            }
        }

        internal static void DataCache_UpdateView(string keyProject, string keyView, DialogDataView data)
        {
            // Both keys must be non-empty. The project bucket is created on first use.
            if (string.IsNullOrEmpty(keyProject) || string.IsNullOrEmpty(keyView)) { return; }
            lock (syncDataCacheView)
            {
                if (DataCacheView == null) { DataCacheView = new Dictionary<string, Dictionary<string, DialogDataView>>(); }
                if (!DataCacheView.ContainsKey(keyProject))
                {
                    DataCacheView.Add(keyProject, new Dictionary<string, DialogDataView>());
                }
                // Stores a new DialogDataView built from data rather than data itself.
                // DataCache_GetView likewise returns a new instance, so callers never hold the
                // cached object.
                DataCacheView[keyProject][keyView] = new DialogDataView(data);
            }
        }

        internal static VerificationData DataCache_GetVerification(string path)
        {
            // The null check runs before taking the lock, and a null cache returns null the same
            // way as a missing key.
            if (DataCacheVerification == null) { return null; }
            lock (syncDataCacheVerification)
            {
                VerificationData data;
                if (DataCacheVerification.TryGetValue(path, out data))
                {
                    return data;
                }
                return null;
            }
        }

        internal static DialogDataProject DataCache_GetProject(string keyProject)
        {
            if (DataCacheProject == null) { return null; }
            lock (syncDataCacheProject)
            {
                DialogDataProject data;
                if (DataCacheProject.TryGetValue(keyProject, out data))
                {
                    return data;
                }
                return null;
            }
        }

        internal static DialogDataView DataCache_GetView(string keyProject, string keyView)
        {
            if (DataCacheView == null) { return null; }
            // Empty keys return null without touching the lock.
            if (string.IsNullOrEmpty(keyProject) || string.IsNullOrEmpty(keyView)) { return null; }
            lock (syncDataCacheView)
            {
                if (DataCacheView.ContainsKey(keyProject))
                {
                    if (DataCacheView[keyProject].ContainsKey(keyView))
                    {
                        return new DialogDataView( DataCacheView[keyProject][keyView]);
                    }
                    return null;
                }
                return null;
            }
        }




        protected AvfSelectResultForm Dialog_ResultsForm { get; set; }

        protected DialogDataSet Dialog_DataSet { get; set; }

        protected bool Dialog_IsVerificationPanelSet { get; set; }

        /// <summary>
        /// Reports the analysis selected in the current view data to the results manager, or
        /// Guid.Empty when no view data is loaded.
        /// </summary>
        public Guid GuidToResultsManger() { return (Dialog_DataSet.View != null) ? Dialog_DataSet.View.SelectedAnalysisId : Guid.Empty; }

        public Guid GuidFromResultsManger { get; set; }

        // Controls Wrappers 
        protected bool Dialog_IsVisible() { return Dialog_ResultsForm != null && !Dialog_ResultsForm.IsDisposed && Dialog_ResultsForm.Visible; }

        public void Dialog_Focus()
        {
            if (Dialog_IsVisible()) { Dialog_ResultsForm.Focus(); }
        }

        /// <summary>
        /// Verification is treated as cancelled whenever isContinueVerification is false, including
        /// before any verification starts.
        /// </summary>
        protected bool Dialog_IsVerificationCancelled() { return !isContinueVerification; }


        // Controls Events Handlers 
        protected virtual void Dialog_OnChangedDocumentView(Document document, View view)
        {
            bool isVerification;
            // Reading PathName checks that the document is still valid. If the document is
            // invalid, the method signals finished and returns before any state or subscription
            // changes.
            try { string path = document.PathName; }
            catch (InvalidObjectException) { InternalEvent_SignalFinished(); return; }
            isAnyDocumentOpened = true;

            // A full project reload is needed when the document changed or when no project or view
            // data is loaded. This compares against the previous RevitDocument, before the next
            // line overwrites it.
            isVerification = RevitDocument != document || Dialog_DataSet.Project == null || Dialog_DataSet.View == null;
 
            RevitDocument = document;

            // Each handler is removed before it is added. Removing a handler that is not attached
            // does nothing in C#, so each handler stays subscribed exactly once however often the
            // view changes.
            ResultsAccess.PackagesStatusChanged -= ResultsAccess_PackagesStatusChanged;
            ResultsAccess.PackagesStatusChanged += ResultsAccess_PackagesStatusChanged;

            RemoteResultsAccess.ResultsDescriptorsChanged -= RemoteResultsAccess_ResultsDescriptorsChanged;
            RemoteResultsAccess.ResultsDescriptorsChanged += RemoteResultsAccess_ResultsDescriptorsChanged;

            ResultsAccess.PackagesAdded -= ResultsAccess_PackagesAdded;
            ResultsAccess.PackagesAdded += ResultsAccess_PackagesAdded;

            ResultsAccess.PackagesDeleted -= ResultsAccess_PackagesDeleted;
            ResultsAccess.PackagesDeleted += ResultsAccess_PackagesDeleted;

            ResultsAccess.PackagesModified -= ResultsAccess_PackedModified;
            ResultsAccess.PackagesModified += ResultsAccess_PackedModified;

        
            // The view-change test must run before RevitView is overwritten.
            bool isShowView = RevitView != view;
            RevitView = view;
            Dialog_TryToInvoke(Dialog_SetCaption);

            // A project reload runs when verification is needed or the results manager supplied an
            // analysis. The manager id is cleared only after Dialog_OnShowProject, which reads it,
            // so the next call does not repeat the request. A changed view with an unchanged
            // project only refreshes the view. Otherwise only the grid is shown and the finished
            // signal is raised here.
            if (isVerification || this.GuidFromResultsManger != Guid.Empty)
            {
                Dialog_TryToInvoke(Dialog_ResultsForm.SetStatusText, ResultsExplorer.Properties.Resources.Dialog_Connecting);
                Dialog_TryToInvoke(Dialog_ResultsForm.SetGridPanelVisible, false);
                Dialog_TryToInvoke(Dialog_ResultsForm.SetVerificationPanelVisible, false);

                Dialog_OnShowProject();
                this.GuidFromResultsManger = Guid.Empty;
                return;
            }
            if (isShowView) { Dialog_OnShowView(); return; }

            Dialog_TryToInvoke(Dialog_ResultsForm.SetGridPanelVisible, true);
            InternalEvent_SignalFinished();
        }

        public void ResultsProvidersEventsManager_ProviderEvent(object sender, ResultsProviderEventArgs e)
        {
            // Only provider state changes are reported; every other event type is ignored without
            // signaling.
            if (e.Type != ResultsProviderEventType.ProviderStateChanged) { return; }
            System.Windows.Forms.MessageBox.Show(string.Format("Description =   {0}", e.Message.Description));
            InternalEvent_SignalFinished();
        }

        public void RemoteResultsAccess_ResultsDescriptorsChanged(object sender, ResultsDescriptorsChangedEventArgs e)
        {
            // Completed analyses also make the event's document the current RevitDocument before
            // each descriptor is forwarded. Removed analyses forward their descriptors without
            // changing it. Other actions are ignored.
            switch (e.Action)
            {
                case ResultsDescriptorsChangedAction.AnalysisCompleted:
                    {
                        RevitDocument = e.Document;
                        foreach (ResultsPackageDescriptor descriptor in e.Descriptors)
                        {
                            OnEvent_Revit_AnalysisCompleted(e.Document.PathName, descriptor.ModelName, descriptor.PackageGuid, descriptor.AnalysisName);
                        }
                    }
                    break;

                case ResultsDescriptorsChangedAction.AnalysisRemoved:
                    {
                        foreach (ResultsPackageDescriptor descriptor in e.Descriptors)
                        {
                            OnEvent_Revit_AnalysisRemoved(e.Document, e.Document.PathName, descriptor.ModelName, descriptor.PackageGuid);
                        }
                    }
                    break;
            }
        }

        public void ResultsAccess_PackagesDeleted(object sender, PackagesDeletedEventArgs e)
        {
            // Deleted packages carry only a guid, so the model name is found by scanning the
            // current project's analyses per model. If there is no project or no match, the model
            // name stays empty.
            foreach (Guid guid in e.DeletedPackages)
            {
                string ModelTmp = string.Empty;
                DialogDataProject project = Dialog_DataSet.Project;
                if (project != null)
                {
                    foreach (string model in project.DataAnalysis.Keys)
                    {
                        if (project.DataAnalysis[model].Keys.Contains(guid)) { ModelTmp = model; break; }
                    }
                }
                OnEvent_Revit_AnalysisRemoved(e.Document, e.Document.PathName, ModelTmp, guid);
            }
        }
        public void ResultsAccess_PackagesStatusChanged(object sender, PackagesStatusChangedEventArgs e)
        {
            // For each changed guid, OnEvent_Revit_AnalysisChanged is called once per package in
            // the document. Example: 2 changed guids and 3 packages give 6 calls.
            ResultsAccess access = ResultsAccess.CreateResultsAccess(e.Document);
            foreach (Guid guid in e.ChangedPackages)
            {
                ResultsPackage package = access.GetResultsPackage(guid);
                foreach (ResultsPackage item in access.ResultsPackages)
                {
                    OnEvent_Revit_AnalysisChanged(guid);
                }
            }
        }
        public void ResultsAccess_PackagesAdded(object sender, PackagesAddedEventArgs e)
        {
            // Each added guid is resolved through ResultsAccess to get the model and analysis
            // names that are forwarded.
            ResultsAccess access = ResultsAccess.CreateResultsAccess(e.Document);
            foreach (Guid guid in e.AddedPackages)
            {
                ResultsPackage package = access.GetResultsPackage(guid);
                OnEvent_Revit_AnalysisCompleted(e.Document.PathName, package.ModelName, package.GUID, package.AnalysisName);
            }
        }
        public void ResultsAccess_PackedModified(object sender, PackagesModifiedEventArgs e)
        {
            ResultsAccess access = ResultsAccess.CreateResultsAccess(e.Document);
            // Iterates the event's AddedPackages and forwards each package's names as a
            // modification.
            foreach (Guid guid in e.AddedPackages)
            {
                ResultsPackage package = access.GetResultsPackage(guid);
                OnEvent_Revit_AnalysisModified(e.Document.PathName, package.ModelName, package.GUID, package.AnalysisName);
            }
        }
        // Controls Thread safe methods
        /// <summary>
        /// Refresh the selected View based on recorded Visual Controls status 
        /// </summary>
        protected virtual void Dialog_OnShowView()
        {
            try
            {

                DialogDataView data;
                // The Revit view's UniqueId is tried first as the cache key. On a miss, view data
                // is built from the current selections. That requires loaded project and view data
                // and a DataLoadCase entry for the selected analysis and load case; a missing key
                // throws and is reported by the catch below.
                if (!Dialog_ReadDataViewFromCache(Dialog_DataSet.Project, this.RevitView.UniqueId.ToString(), out data))
                {
                    if (Project_GetDialogDataView(Dialog_DataSet.Project,
                        Dialog_DataSet.View.SelectedModelId,
                        Dialog_DataSet.View.SelectedAnalysisId,
                        Dialog_DataSet.View.SelectedLoadCaseId,
                        Dialog_DataSet.Project.DataLoadCase[Dialog_DataSet.View.SelectedAnalysisId][Dialog_DataSet.View.SelectedLoadCaseId],
                        out data))
                    {
                        // if copy ViewState from the existing View to the new View when needed
                        if (isDialogKeepSelectionForNewView)
                        {
                            Dialog_DataSet.View.CopyViewStateTo(data);
                        }
                    }
                }

                // When no data was found or built, the dialog keeps showing the previous view.
                if (data != null)
                {
                    Dialog_DataSet.View = data;
                    Dialog_TryToInvoke(Dialog_ResultsForm.ShowProject);
                    Dialog_TryToInvoke(Dialog_ResultsForm.SetGridPanelVisible, true);
                }
            }
            catch (Exception exception) { HandleException(exception); }
            finally
            {
                // The finally block signals finished on success, on a handled exception, and when
                // nothing was shown.
                this.InternalEvent_SignalFinished();
            }
        }
        protected virtual void Dialog_OnShowProject()
        {
            bool bUpdateProject = true;
            DialogDataProject dataProject = null;
            DialogDataView dataView = null;
            try
            {
                lock (syncDialogDataSet)
                {
                    // The current project and view are cleared first, so a failed load leaves no
                    // stale data selected.
                    Dialog_DataSet.Project = null;
                    Dialog_DataSet.View = null;
                }


                // On a project cache hit without a manager analysis id, a cached view is preferred
                // and a new one is built only on a miss. With a manager id, the view is always
                // rebuilt, ignoring cached view state. On a cache miss,
                // Dialog_ReadDataProjectVerified loads both project and view.
                if (bUpdateProject = Dialog_ReadDataProjectFromCache(RevitDocument, RevitDocument.PathName, out dataProject))
                {
                    if (GuidExtensions.IsNullOrEmpty(GuidFromResultsManger))
                    {
                        if (!Dialog_ReadDataViewFromCache(dataProject, this.RevitView.UniqueId.ToString(), out dataView))
                        {
                            bUpdateProject = Project_GetDialogDataView(dataProject, out dataView);
                        }
                    }
                    else
                    {
                        bUpdateProject = Project_GetDialogDataView(dataProject, out dataView);
                    }
                }

                else { bUpdateProject = Dialog_ReadDataProjectVerified(RevitDocument.PathName, out dataProject, out dataView); }

                if (bUpdateProject)
                {
                    lock (syncDialogDataSet)
                    {
                        Dialog_DataSet.Project = dataProject;
                        // The project is stored under its own Id, so a later
                        // Dialog_ReadDataProjectFromCache can find it.
                        DataCache_UpdateProject(dataProject.Id, Dialog_DataSet.Project);
                        Dialog_DataSet.View = dataView;
                    }


                    Dialog_TryToInvoke(Dialog_ResultsForm.ShowProject);
                    Dialog_TryToInvoke(Dialog_ResultsForm.SetVerificationPanelVisible, false);
                    Dialog_TryToInvoke(Dialog_ResultsForm.SetGridPanelVisible, true);
                }
                else
                {
                    // When loading fails, SetStatus(true) runs and the grid stays hidden.
                    Dialog_TryToInvoke(new Action<bool>(Dialog_ResultsForm.SetStatus), true);
                }
            }
            catch (Exception exception) { HandleException(exception); }
            finally { this.InternalEvent_SignalFinished(); }
        }

        /// <summary>
        /// Makes the project's DataModel match DataModelExtEvent. Missing keys are added with their
        /// values, and keys absent from DataModelExtEvent are removed and reported in
        /// removedModels. Existing entries keep their old values. Example: DataModel {A, B} and ext
        /// {B, C} add C and remove A, leaving {B, C} with removedModels [A]. The method returns
        /// true in every case.
        /// </summary>
        protected bool Dialog_GetNewModelFromResultsBuilderNEW(DialogDataProject data, out List<string> removedModels)
        {

            removedModels = data.DataModel.Keys.ToList();

            foreach (string key in DataModelExtEvent.Keys.ToList())
            {
                if (!data.DataModel.Keys.Contains(key))
                {
                    data.DataModel.Add(key, DataModelExtEvent[key]);
                }
            }

            removedModels = removedModels.Where<string>(name => !DataModelExtEvent.Keys.Contains(name)).ToList<string>();
            foreach (string model in removedModels)
            {
                data.DataModel.Remove(model);
            }

            return (true);
        }

        /// <summary>
        /// Same sync, but the current model set is every model name found in the document's results
        /// packages and descriptors. A name is both key and value. Example: DataModel {A, B},
        /// packages naming B, descriptors naming C, gives {B, C} and removedModels [A].
        /// </summary>
        protected bool Dialog_GetNewModelFromResultsBuilder(DialogDataProject data, out List<string> removedModels)
        {
            ResultsAccess access = ResultsAccess.CreateResultsAccess(this.RevitDocument);

            List<string> actualModels = new List<string>();

            removedModels = data.DataModel.Keys.ToList();

            foreach (ResultsPackage item in access.ResultsPackages)
            {
                if (!actualModels.Contains(item.ModelName))
                    actualModels.Add(item.ModelName);

                if (!data.DataModel.Keys.Contains(item.ModelName))
                {
                    data.DataModel.Add(item.ModelName, item.ModelName);
                }
            }

            foreach (ResultsPackageDescriptor item in access.ResultsDescriptors)
            {
                if (!actualModels.Contains(item.ModelName))
                    actualModels.Add(item.ModelName);

                if (!data.DataModel.Keys.Contains(item.ModelName))
                {
                    data.DataModel.Add(item.ModelName, item.ModelName);
                }
            }

            // Removed models are those present before the sync that appear in neither packages nor
            // descriptors. Models just added cannot be in this list because they came from
            // actualModels.
            removedModels = removedModels.Where<string>(name => !actualModels.Contains(name)).ToList<string>();
            foreach (string model in removedModels)
            {
                data.DataModel.Remove(model);
            }

            return (true);
        }
    }
}
