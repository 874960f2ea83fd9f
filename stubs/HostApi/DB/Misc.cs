// Stand-in for smaller host API types: sub-transactions and transaction groups (a rolled-back group
// puts the document back as it was when the group started), updater ids,
// references to geometry, shared-parameter definition files and family placement enums.
using System;

namespace Autodesk.Revit.DB
{
    public enum FamilyPlacementType { Invalid = -1, OneLevelBased, OneLevelBasedHosted, TwoLevelsBased, ViewBased, WorkPlaneBased, CurveBased, CurveBasedDetail, CurveDrivenStructural, Adaptive }
    public enum FamilyHostingBehavior { None, Wall, Floor, Ceiling, Roof, Face }

    public class SubTransaction : IDisposable
    {
        private TransactionStatus m_status = TransactionStatus.Uninitialized;
        public SubTransaction(Document document) { Document = document; }
        public Document Document { get; }
        public TransactionStatus Start() { Document.CheckModifiable(); Document.BeginUndoScope(); return m_status = TransactionStatus.Started; }
        public TransactionStatus Commit() { Document.EndUndoScope(false); return m_status = TransactionStatus.Committed; }
        public TransactionStatus RollBack() { Document.EndUndoScope(true); return m_status = TransactionStatus.RolledBack; }
        public TransactionStatus GetStatus() => m_status;
        public bool HasStarted() => m_status == TransactionStatus.Started;
        public void Dispose() { if (m_status == TransactionStatus.Started) RollBack(); }
    }

    public class TransactionGroup : IDisposable
    {
        private TransactionStatus m_status = TransactionStatus.Uninitialized;
        public TransactionGroup(Document document) : this(document, null) { }
        public TransactionGroup(Document document, string name) { Document = document; Name = name; }
        public Document Document { get; }
        public string Name { get; set; }
        private Document.Snapshot m_start;
        public TransactionStatus Start() { m_start = Document.TakeSnapshot(); return m_status = TransactionStatus.Started; }
        public TransactionStatus Start(string name) { Name = name; return Start(); }
        public TransactionStatus Commit() => m_status = TransactionStatus.Committed;
        /// <summary>
        /// In this stub Assimilate is the same as Commit. In Revit it merges the group's
        /// transactions into one undo step.
        /// </summary>
        public TransactionStatus Assimilate() => m_status = TransactionStatus.Committed;
        /// <summary>Takes back what the group's transactions committed.</summary>
        public TransactionStatus RollBack() { if (m_start != null) Document.RestoreSnapshot(m_start); return m_status = TransactionStatus.RolledBack; }
        public TransactionStatus GetStatus() => m_status;
        public bool HasStarted() => m_status == TransactionStatus.Started;
        public void Dispose() { if (m_status == TransactionStatus.Started) RollBack(); }
    }

    public class UpdaterId
    {
        public UpdaterId(AddInId addInId, Guid updaterGuid) { AddInId = addInId; Guid = updaterGuid; }
        public AddInId AddInId { get; }
        public Guid Guid { get; }
        public Guid GetGUID() => Guid;
        public AddInId GetAddInId() => AddInId;
        public override bool Equals(object obj) => obj is UpdaterId o && o.Guid == Guid;
        public override int GetHashCode() => Guid.GetHashCode();
    }

    public class AddInId
    {
        public AddInId(Guid guid) { Guid = guid; }
        public Guid Guid { get; }
        public Guid GetGUID() => Guid;
        /// <summary>The name the add-in was registered under.</summary>
        internal string Name { get; set; }
        public string GetAddInNameFromDocument(Document aDocument) => Name ?? string.Empty;
    }
}
