// Stand-in for the host API's application events around a document's changes
// (Autodesk.Revit.ApplicationServices): DocumentChanged, raised by the stand-in after each committed
// transaction with what it added, modified and deleted (a handler's exception is journaled);
// DocumentCreated, reloading from and synchronizing with a central model, and saving (the stand-in
// creates no new models, has no central models and saves none, so nothing raises those);
// and the ControlledApplication's forwarding of them and of FailuresProcessing.
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;

namespace Autodesk.Revit.ApplicationServices
{
    public partial class Application
    {
        public event EventHandler<DocumentChangedEventArgs> DocumentChanged;
        public event EventHandler<DocumentCreatedEventArgs> DocumentCreated;
        public event EventHandler<DocumentReloadingLatestEventArgs> DocumentReloadingLatest;
        public event EventHandler<DocumentReloadedLatestEventArgs> DocumentReloadedLatest;
        public event EventHandler<DocumentSynchronizingWithCentralEventArgs> DocumentSynchronizingWithCentral;
        public event EventHandler<DocumentSynchronizedWithCentralEventArgs> DocumentSynchronizedWithCentral;
        public event EventHandler<DocumentSavingEventArgs> DocumentSaving;
        public event EventHandler<DocumentSavingAsEventArgs> DocumentSavingAs;

        internal void RaiseDocumentChanged(Document document, Document.ChangeLog log, string transactionName) =>
            Raise(DocumentChanged, new DocumentChangedEventArgs(document, log.Added, log.Modified, log.Deleted, transactionName));
    }

    public partial class ControlledApplication
    {
        public event EventHandler<DocumentChangedEventArgs> DocumentChanged { add => Application.DocumentChanged += value; remove => Application.DocumentChanged -= value; }
        public event EventHandler<DocumentCreatedEventArgs> DocumentCreated { add => Application.DocumentCreated += value; remove => Application.DocumentCreated -= value; }
        public event EventHandler<DocumentReloadingLatestEventArgs> DocumentReloadingLatest { add => Application.DocumentReloadingLatest += value; remove => Application.DocumentReloadingLatest -= value; }
        public event EventHandler<DocumentReloadedLatestEventArgs> DocumentReloadedLatest { add => Application.DocumentReloadedLatest += value; remove => Application.DocumentReloadedLatest -= value; }
        public event EventHandler<DocumentSynchronizingWithCentralEventArgs> DocumentSynchronizingWithCentral { add => Application.DocumentSynchronizingWithCentral += value; remove => Application.DocumentSynchronizingWithCentral -= value; }
        public event EventHandler<DocumentSynchronizedWithCentralEventArgs> DocumentSynchronizedWithCentral { add => Application.DocumentSynchronizedWithCentral += value; remove => Application.DocumentSynchronizedWithCentral -= value; }
        public event EventHandler<DocumentSavingEventArgs> DocumentSaving { add => Application.DocumentSaving += value; remove => Application.DocumentSaving -= value; }
        public event EventHandler<DocumentSavingAsEventArgs> DocumentSavingAs { add => Application.DocumentSavingAs += value; remove => Application.DocumentSavingAs -= value; }
        public event EventHandler<FailuresProcessingEventArgs> FailuresProcessing { add => Application.FailuresProcessing += value; remove => Application.FailuresProcessing -= value; }
    }
}
