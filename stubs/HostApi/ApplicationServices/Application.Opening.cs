// Stand-in for the host API's application around opening models (Autodesk.Revit.ApplicationServices):
// the events of a document and its links opening, of worksharing progress and of progress in general,
// the user name, and the check of the user's settings. The host raises each event to every handler;
// an exception in one handler is journaled and does not stop the others or the open.
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;

namespace Autodesk.Revit.ApplicationServices
{
    public partial class Application
    {
        public event EventHandler<DocumentOpeningEventArgs> DocumentOpening;
        public event EventHandler<DocumentOpenedEventArgs> DocumentOpened;
        public event EventHandler<LinkedResourceOpeningEventArgs> LinkedResourceOpening;
        public event EventHandler<LinkedResourceOpenedEventArgs> LinkedResourceOpened;
        public event EventHandler<WorksharedOperationProgressChangedEventArgs> WorksharedOperationProgressChanged;
        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

        /// <summary>The signed-in user, else the user of this machine.</summary>
        public string Username
        {
            get
            {
                string user = AdWebServicesBase.GetInstance().GetLoginUserName();
                return string.IsNullOrEmpty(user) ? Environment.UserName : user;
            }
        }

        /// <summary>Throws when the user's settings do not allow working on shared models (no user name).</summary>
        public static void ValidateUserConfigurationSettings(bool forCloud)
        {
            if (string.IsNullOrEmpty(Current?.Username))
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("The user name is not set.");
        }

        private void Raise<T>(EventHandler<T> handlers, T args) where T : EventArgs
        {
            if (handlers == null)
                return;
            foreach (EventHandler<T> handler in handlers.GetInvocationList())
            {
                try
                {
                    handler(this, args);
                }
                catch (Exception e)
                {
                    WriteJournalComment($"Event handler {handler.Method.DeclaringType?.FullName}.{handler.Method.Name} failed: {e.GetType().Name}: {e.Message}", false);
                }
            }
        }

        internal void RaiseDocumentOpening(string pathName) => Raise(DocumentOpening, new DocumentOpeningEventArgs(pathName));
        /// <summary>Set while the user interface opens a model to activate: the host makes the opened model the active document before it raises DocumentOpened.</summary>
        internal bool ActivatesOpenedModel { get; set; }

        internal void RaiseDocumentOpened(Document document, RevitAPIEventStatus status)
        {
            if (ActivatesOpenedModel && document != null)
            {
                ActivatesOpenedModel = false;
                ActiveUIDocumentOfSession = new Autodesk.Revit.UI.UIDocument(document);
            }
            Raise(DocumentOpened, new DocumentOpenedEventArgs(document, status));
        }

        internal void RaiseLinkedResourceOpening(string pathName) => Raise(LinkedResourceOpening, new LinkedResourceOpeningEventArgs(pathName));
        internal void RaiseLinkedResourceOpened(string pathName, RevitAPIEventStatus status) => Raise(LinkedResourceOpened, new LinkedResourceOpenedEventArgs(pathName, status));
        internal void RaiseWorksharedOperationProgressChanged(WorksharedOperationProgressChangedEventArgs args) => Raise(WorksharedOperationProgressChanged, args);
        internal void RaiseProgressChanged(string caption, ProgressStage stage, int position, int upperRange) => Raise(ProgressChanged, new ProgressChangedEventArgs(caption, stage, position, upperRange));

        /// <summary>Callers of the host that open cloud models (stubs/CloudServices registers the cloud open).</summary>
        internal static Func<Application, CloudPath, OpenOptions, Document> OpenCloudModel { get; set; }

        /// <summary>Opens a model as the user interface does: events around it, progress while loading.</summary>
        internal Document OpenModel(ModelPath path, OpenOptions options)
        {
            if (path is CloudPath cloud)
            {
                if (OpenCloudModel == null)
                    throw new Autodesk.Revit.Exceptions.RevitServerCommunicationException("Cloud models cannot be opened in this session.");
                return OpenCloudModel(this, cloud, options);
            }
            string file = path.GetPath();
            RaiseDocumentOpening(file);
            Document document;
            try
            {
                document = OpenDocumentFile(file);
            }
            catch
            {
                RaiseDocumentOpened(null, RevitAPIEventStatus.Failed);
                throw;
            }
            RaiseDocumentOpened(document, RevitAPIEventStatus.Succeeded);
            return document;
        }

        /// <summary>Adds a document opened another way than from a file of its own.</summary>
        internal void AddDocument(Document document) => m_documents.Add(document);
    }
}
