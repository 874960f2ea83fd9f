// Stand-in for the host API's Transaction and TransactionStatus: one open transaction a document,
// with its states; committing hands the changes to the stand-in application (updaters, events),
// rolling back takes back the elements it added.
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public enum TransactionStatus { Uninitialized, Started, RolledBack, Committed, Pending, Error, Proceed }

    public class Transaction : IDisposable
    {
        private TransactionStatus m_status = TransactionStatus.Uninitialized;
        private string m_name;

        public Transaction(Document document) : this(document, null) { }
        public Transaction(Document document, string name)
        {
            Document = document ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException("document");
            m_name = name;
        }

        public Document Document { get; }
        /// <summary>
        /// Always true here, even after Dispose, whereas in the host a disposed transaction no
        /// longer counts as a valid object.
        /// </summary>
        public bool IsValidObject => true;

        private FailureHandlingOptions m_failureOptions = new FailureHandlingOptions();
        public FailureHandlingOptions GetFailureHandlingOptions() => m_failureOptions;
        public void SetFailureHandlingOptions(FailureHandlingOptions options) => m_failureOptions = options ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException("options");

        public string GetName() => m_name;
        public void SetName(string name) => m_name = name;
        public TransactionStatus GetStatus() => m_status;
        public bool HasStarted() => m_status == TransactionStatus.Started;
        public bool HasEnded() => m_status == TransactionStatus.Committed || m_status == TransactionStatus.RolledBack;

        public TransactionStatus Start(string name) { m_name = name; return Start(); }
        public TransactionStatus Start()
        {
            if (m_status == TransactionStatus.Started)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("The transaction has already been started.");
            if (string.IsNullOrEmpty(m_name))
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("The transaction must have a name.");
            if (Document.OpenTransaction != null)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("Another transaction is open in the document.");
            if (Document.IsReadOnly)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("The document is read-only.");
            Document.OpenTransaction = this;
            Document.TransactionLog = new Document.ChangeLog();
            Document.BeginUndoScope();
            m_status = TransactionStatus.Started;
            return m_status;
        }

        public TransactionStatus Commit()
        {
            CheckStarted();
            Document.ChangeLog log = Document.TransactionLog;
            // The stand-in application runs the updaters while the transaction is still open,
            // as the host does before it commits.
            Document.Application?.OnTransactionCommitting(Document, log);
            // The failures posted in the transaction go through its preprocessor and the
            // application's handlers; errors left unresolved take the transaction back.
            if (!Document.ProcessFailures(m_failureOptions, m_name))
                return RollBack();
            Document.OpenTransaction = null;
            Document.TransactionLog = null;
            Document.EndUndoScope(false);
            m_status = TransactionStatus.Committed;
            Document.Application?.OnTransactionCommitted(Document, log, m_name);
            return m_status;
        }

        public TransactionStatus Commit(FailureHandlingOptions options) { SetFailureHandlingOptions(options); return Commit(); }
        public TransactionStatus RollBack(FailureHandlingOptions options) { SetFailureHandlingOptions(options); return RollBack(); }

        public TransactionStatus RollBack()
        {
            CheckStarted();
            Document.ChangeLog log = Document.TransactionLog;
            Document.PostedFailures.Clear();
            Document.EndUndoScope(true);
            foreach (ElementId id in log.Added)
                Document.RemoveElement(id);
            foreach (ElementId id in log.Added)
                Document.RunLog.Added.Remove(id);
            Document.OpenTransaction = null;
            Document.TransactionLog = null;
            m_status = TransactionStatus.RolledBack;
            return m_status;
        }

        private void CheckStarted()
        {
            if (m_status != TransactionStatus.Started)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("The transaction has not been started.");
        }

        public void Dispose()
        {
            if (m_status == TransactionStatus.Started)
                RollBack();
        }
    }
}
