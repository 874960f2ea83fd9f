// Stand-in for the host API's event arguments of a document changed by a transaction, created, and
// reloaded from or synchronized with its central model (Autodesk.Revit.DB.Events).
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB.Events
{
    public enum UndoOperation { TransactionCommitted, TransactionUndone, TransactionRedone, TransactionGroupRolledBack }

    public class DocumentChangedEventArgs : RevitAPISingleEventArgs
    {
        private readonly Document m_document;
        private readonly ICollection<ElementId> m_added, m_modified, m_deleted;
        private readonly IList<string> m_names;

        internal DocumentChangedEventArgs(Document document, IEnumerable<ElementId> added, IEnumerable<ElementId> modified, IEnumerable<ElementId> deleted, string transactionName) : base(null)
        {
            m_document = document; m_added = added.ToList(); m_modified = modified.ToList(); m_deleted = deleted.ToList();
            // Only one name is kept here; Revit can list several transactions when an undo or redo
            // spans them.
            m_names = new List<string> { transactionName ?? string.Empty };
        }

        public Document GetDocument() => m_document;
        public ICollection<ElementId> GetAddedElementIds() => m_added.ToList();
        public ICollection<ElementId> GetModifiedElementIds() => m_modified.ToList();
        public ICollection<ElementId> GetDeletedElementIds() => m_deleted.ToList();
        public IList<string> GetTransactionNames() => m_names.ToList();
        /// <summary>
        /// This is always TransactionCommitted in this stub, unlike Revit, which also reports
        /// undone, redone and rolled-back changes.
        /// </summary>
        public UndoOperation Operation => UndoOperation.TransactionCommitted;
    }

    public class DocumentCreatedEventArgs : RevitAPIPostDocEventArgs
    {
        internal DocumentCreatedEventArgs(Document document, RevitAPIEventStatus status) : base(document, status) { }
    }

    public class DocumentReloadingLatestEventArgs : RevitAPIPreDocEventArgs
    {
        internal DocumentReloadingLatestEventArgs(Document document) : base(document) { }
    }

    public class DocumentReloadedLatestEventArgs : RevitAPIPostDocEventArgs
    {
        internal DocumentReloadedLatestEventArgs(Document document, RevitAPIEventStatus status) : base(document, status) { }
    }

    public class DocumentSynchronizingWithCentralEventArgs : RevitAPIPreDocEventArgs
    {
        internal DocumentSynchronizingWithCentralEventArgs(Document document, string comments) : base(document) { Comments = comments; }
        public string Comments { get; }
    }

    public class DocumentSynchronizedWithCentralEventArgs : RevitAPIPostDocEventArgs
    {
        internal DocumentSynchronizedWithCentralEventArgs(Document document, RevitAPIEventStatus status) : base(document, status) { }
    }
}
