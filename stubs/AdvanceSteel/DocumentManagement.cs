// Stand-in for the steel engine's document management (Autodesk.AdvanceSteel.DocumentManagement):
// the steel document and its open databases, the current document, and access scopes whose
// changes are kept on Commit and put back on DiscardAllChanges.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AdvanceSteel.CADLink.Database;

namespace Autodesk.AdvanceSteel.DocumentManagement
{
    public class IdMappingEventArgs : EventArgs
    {
        public IdMappingEventArgs(IDictionary<Guid, Guid> mapping) { UidMapping = mapping; }
        public IDictionary<Guid, Guid> UidMapping { get; }
    }

    /// <summary>A database opened in a steel document.</summary>
    public class OpenDatabase
    {
        public OpenDatabase(Database database) { CADDatabase = database; }
        public Database CADDatabase { get; }

        public UidDictionary getUidDictionary() => new UidDictionary(CADDatabase);

        /// <summary>The id of the object with the handle (kNull when the database holds none).</summary>
        public CADLink.Database.ObjectId getObjectIdFromHandle(string handle) =>
            getUidDictionary().ContainsKey(handle ?? "") ? new CADLink.Database.ObjectId(handle) : CADLink.Database.ObjectId.kNull;

        /// <summary>Raised when objects were copied into the database, with their old and new unique ids.</summary>
        public event EventHandler<IdMappingEventArgs> ObjectsInserted
        {
            add => CADDatabase.ObjectsInserted += value;
            remove => CADDatabase.ObjectsInserted -= value;
        }
    }

    public class Document : IDisposable
    {
        private readonly List<OpenDatabase> m_databases = new List<OpenDatabase>();
        private OpenDatabase m_current;

        public Document() { }
        public Document(Database database) { CurrentCADDatabase = database; }

        public IEnumerable<OpenDatabase> Databases => m_databases;

        /// <summary>The database the document works on; setting it makes it the working drawing too.</summary>
        public OpenDatabase CurrentDatabase
        {
            get => m_current;
            set
            {
                m_current = value;
                if (value != null && !m_databases.Contains(value))
                    m_databases.Add(value);
                if (value != null)
                    AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase = value.CADDatabase.Internal;
                DocumentManager.Current = this;
            }
        }

        public Database CurrentCADDatabase
        {
            get => m_current?.CADDatabase;
            set => CurrentDatabase = m_databases.FirstOrDefault(d => d.CADDatabase == value) ?? new OpenDatabase(value);
        }

        internal void Remove(Database database)
        {
            m_databases.RemoveAll(d => d.CADDatabase == database);
            if (m_current?.CADDatabase == database)
                m_current = m_databases.LastOrDefault();
        }

        public void Dispose() { }
    }

    public static class DocumentManager
    {
        internal static Document Current;

        public static Document GetCurrentDocument() => Current;
        public static void SetCurrentDocument(Document document) { Current = document; }

        /// <summary>The steel database of the working drawing.</summary>
        public static Database GetCurrentDatabase()
        {
            var working = AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase;
            OpenDatabase open = Current?.Databases.FirstOrDefault(d => d.CADDatabase.Internal == working);
            if (open != null)
                return open.CADDatabase;
            return Current?.CurrentDatabase?.CADDatabase;
        }

        public static void DestroyDatabase(Database database)
        {
            Current?.Remove(database);
            database?.Dispose();
        }
    }

    /// <summary>
    /// An access scope on a steel document: what the objects were when it opened is kept, so that
    /// DiscardAllChanges puts them back; Commit keeps the changes. A read-only scope refuses changes
    /// only by convention of its callers.
    /// </summary>
    public class DocumentAccess : IDisposable
    {
        private readonly Document m_doc;
        private Dictionary<long, AutoCAD.DatabaseServices.IDbObject> m_before;
        private AutoCAD.DatabaseServices.Database m_db;

        public DocumentAccess(Document doc, bool readOnly) : this(doc, readOnly, true) { }

        public DocumentAccess(Document doc, bool readOnly, bool allowChangesPropagation)
        {
            m_doc = doc;
            ReadOnly = readOnly;
            AllowChangesPropagation = allowChangesPropagation;
            m_db = doc?.CurrentDatabase?.CADDatabase?.Internal;
            m_before = m_db?.Snapshot();
        }

        public bool ReadOnly { get; }
        public bool AllowChangesPropagation { get; }

        public void Commit() => m_before = null;

        public void DiscardAllChanges()
        {
            if (m_before != null && m_db != null)
                m_db.Restore(m_before);
            m_before = null;
        }

        public void Dispose() => m_before = null;
    }
}
