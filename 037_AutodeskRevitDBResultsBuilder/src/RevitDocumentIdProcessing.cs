/*
 * Keeps a process-wide registry that gives each open Revit document a Guid, persisted through
 * extensible storage on a DataStorage element so a reopened document can get its earlier Guid
 * back. RegisterDocument creates or reads the Guid and hooks the document's closing, saving and
 * save-as events. Saving writes the Guid. Closing records the event's integer document id for
 * later lookup and removal. Save-as notifies listeners with the current Guid, then re-registers
 * the document. Writes happen only when the global switch and the per-document flag both allow
 * them and the Guid was not itself read from storage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace Autodesk.Revit.DB.ResultsBuilder
{
    /// <summary>
    /// IsLoaded is set once the Guid has been read from storage, and it blocks any later write.
    /// ClosingId stays 0 until the closing event fires.
    /// </summary>
    internal class RevitDocumentId
    {
        public Document Document { get; set; }
        public int ClosingId { get; set; }
        public Guid Guid { get; set; }
        public bool IsLoaded { get; set; }
        public bool CanSaveId { get; set; }
    }

    /// <summary>
    /// All lookups are linear scans that return the first match, by Document.Equals, by ClosingId,
    /// or by the Guid's string form.
    /// </summary>
    internal class RevitDocumentIdCollection : List<RevitDocumentId>
    {
        public RevitDocumentId GetDocumentId(Document document)
        {
            foreach (RevitDocumentId id in this)
            {
                if (id.Document != null && id.Document.Equals(document))
                {
                    return id;
                }
            }
            return null;
        }

        /// <summary>
        /// Because ClosingId defaults to 0, a lookup with 0 matches the first entry whose closing
        /// event has not yet fired.
        /// </summary>
        public RevitDocumentId GetDocumentId(int closingId)
        {
            foreach (RevitDocumentId id in this)
            {
                if (id.ClosingId == closingId)
                {
                    return id;
                }
            }
            return null;
        }

        public bool RemoveDocumentId(Document document)
        {
            RevitDocumentId id_removal = null;
            foreach (RevitDocumentId id in this)
            {
                if (id.Document != null && id.Document.Equals(document))
                {
                    id_removal = id;
                    break;
                }
            }
            if (id_removal != null)
            {
                this.Remove(id_removal);
                return true;
            }

            return false;
        }

        public bool RemoveDocumentId(int closingId)
        {
            RevitDocumentId id_removal = null;
            foreach (RevitDocumentId id in this)
            {
                if (id.ClosingId == closingId)
                {
                    id_removal = id;
                    break;
                }
            }
            if (id_removal != null)
            {
                this.Remove(id_removal);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Compares against Guid.ToString(), which is lowercase, hyphenated and without braces, so
        /// a braced or uppercase string finds nothing.
        /// </summary>
        public bool RemoveDocumentId(String uniqueId)
        {
            RevitDocumentId id_removal = null;
            foreach (RevitDocumentId id in this)
            {
                if (id.Guid.ToString() == uniqueId)
                {
                    id_removal = id;
                    break;
                }
            }
            if (id_removal != null)
            {
                this.Remove(id_removal);
                return true;
            }
            return false;
        }

        public bool ContainsDocumentId(Document document)
        {
            foreach (RevitDocumentId id in this)
            {
                if (id.Document != null && id.Document.Equals(document))
                {
                    return true;
                }
            }
            return false;
        }

        public bool ContainsDocumentId(int closingId)
        {
            foreach (RevitDocumentId id in this)
            {
                if (id.ClosingId == closingId)
                {
                    return true;
                }
            }
            return false;
        }

        public Document GetDocument(String uniqueId)
        {
            foreach (RevitDocumentId id in this)
            {
                if (id.Guid.ToString() == uniqueId)
                {
                    return id.Document;
                }
            }
            return null;
        }
    }

    //Creates our special event argument for handling SaveAs document
    //We need to know the document GUID before it has been saved as
    internal class RevitDocumentsManagerSaveAsArgs : EventArgs
    {
        public RevitDocumentsManagerSaveAsArgs() { }
        /// <summary>
        /// Holds the Guid the document had when the save-as began, before it is re-registered.
        /// </summary>
        public Guid Guid { get; set; }
    }

    internal static class RevitDocumentsManager
    {        
        /// <summary>
        /// Shared by all callers; lockerSaveAs serializes only the save-as handler.
        /// </summary>
        static RevitDocumentIdCollection documents = new RevitDocumentIdCollection();
        static object lockerSaveAs = new Object();

        /// <summary>
        /// Global write switch, off by default, so nothing is stored until EnableSave(true) is
        /// called.
        /// </summary>
        static bool enableSave = false;

        /// <summary>
        /// Identifies the storage schema; entities written under one schema id are not found by a
        /// lookup under another.
        /// </summary>
        static readonly string DocumentIdGuid = "{62C7A40C-09F4-4DB7-AF74-C0DF34C27B8E}";
        static readonly string DocumentGuid = "DocumentGuid";

        public static event EventHandler<RevitDocumentsManagerSaveAsArgs> DocumentSavingAs;

        /// <summary>
        /// Calling it again for a registered document returns the existing entry. For a new entry,
        /// a random Guid is replaced by the stored one when LoadDocumentId finds it.
        /// </summary>
        public static RevitDocumentId RegisterDocument(Document document)
        {
            if (documents.ContainsDocumentId(document))
            {
                return documents.GetDocumentId(document);
            }

            RevitDocumentId id = new RevitDocumentId();
            id.Document = document;
            id.Guid = Guid.NewGuid();
            LoadDocumentId(id);

            // Detaching before attaching keeps each handler from being attached twice to the same
            // document.
            document.DocumentClosing -= new EventHandler<DocumentClosingEventArgs>(document_DocumentClosing);
            document.DocumentSaving -= new EventHandler<DocumentSavingEventArgs>(document_DocumentSaving);
            document.DocumentSavingAs -= new EventHandler<DocumentSavingAsEventArgs>(document_DocumentSavingAs);

            document.DocumentClosing += new EventHandler<DocumentClosingEventArgs>(document_DocumentClosing);
            document.DocumentSaving += new EventHandler<DocumentSavingEventArgs>(document_DocumentSaving);
            document.DocumentSavingAs += new EventHandler<DocumentSavingAsEventArgs>(document_DocumentSavingAs);

            documents.Add(id);

            return id;
        }
        /// <summary>
        /// The order of steps matters. Listeners get the current Guid first, then the entry is
        /// removed and rebuilt. The new entry gets a fresh Guid unless one is already stored. It
        /// keeps the old save permission and is then written, subject to SaveDocumentId's checks.
        /// </summary>
        private static void document_DocumentSavingAs(object sender, Autodesk.Revit.DB.Events.DocumentSavingAsEventArgs e)
        {
            lock (lockerSaveAs)
            {
                RevitDocumentId id = documents.GetDocumentId(e.Document);
                if (id != null)
                {
                    if (DocumentSavingAs != null)
                    {
                        DocumentSavingAs(null, new RevitDocumentsManagerSaveAsArgs() { Guid = id.Guid });
                    }

                    UnRegisterDocument(id.Guid.ToString());
                    RevitDocumentId newId = RegisterDocument(id.Document);
                    newId.CanSaveId = id.CanSaveId;
                    SaveDocumentId(newId);
                }
            }
        }
        /// <summary>
        /// Runs SaveDocumentId for registered documents; unregistered documents are ignored.
        /// </summary>
        static void document_DocumentSaving(object sender, Autodesk.Revit.DB.Events.DocumentSavingEventArgs e)
        {
            RevitDocumentId id = documents.GetDocumentId(e.Document);
            if (id != null)
            {
                SaveDocumentId(id);
            }
        }
        static void document_DocumentClosing(object sender, Autodesk.Revit.DB.Events.DocumentClosingEventArgs e)
        {
            RevitDocumentId id = documents.GetDocumentId(e.Document);
            if (id != null)
            {
                id.ClosingId = e.DocumentId;
            }
        }
        /// <summary>
        /// Only this overload detaches the event handlers; the closing-id and Guid-string overloads
        /// remove the entry and leave the handlers attached.
        /// </summary>
        public static void UnRegisterDocument(Document document)
        {
            documents.RemoveDocumentId(document);

            document.DocumentClosing -= new EventHandler<DocumentClosingEventArgs>(document_DocumentClosing);
            document.DocumentSaving -= new EventHandler<DocumentSavingEventArgs>(document_DocumentSaving);
            document.DocumentSavingAs -= new EventHandler<DocumentSavingAsEventArgs>(document_DocumentSavingAs);
        }
        public static void UnRegisterDocument(int closingId)
        {
            documents.RemoveDocumentId(closingId);
        }
        public static void UnRegisterDocument(String uniqueId)
        {
            documents.RemoveDocumentId(uniqueId);
        }
        /// <summary>
        /// Registers the document on a miss, so every call yields a Guid; the closing-id overloads
        /// instead return Guid.Empty or null on a miss.
        /// </summary>
        public static Guid GetDocumentGuid(Document document)
        {
            RevitDocumentId id = documents.GetDocumentId(document);
            if (id != null)
            {
                return id.Guid;
            }
            id = RegisterDocument(document);
            return id.Guid;
        }
        public static String GetDocumentGuidAsString(Document document)
        {
            RevitDocumentId id = documents.GetDocumentId(document);
            if (id != null)
            {
                return id.Guid.ToString();
            }
            id = RegisterDocument(document);
            return id.Guid.ToString();
        }
        public static Boolean ContainsDocument(Document document)
        {
            if (documents.GetDocumentId(document) != null)
            {
                return true;
            }
            return false;
        }
        public static Guid GetDocumentGuid(int closingId)
        {
            RevitDocumentId id = documents.GetDocumentId(closingId);
            if (id != null)
            {
                return id.Guid;
            }
            return new Guid();
        }
        public static String GetDocumentGuidAsString(int closingId)
        {
            RevitDocumentId id = documents.GetDocumentId(closingId);
            if (id != null)
            {
                return id.Guid.ToString();
            }
            return null;
        }
        public static Document GetDocument(String uniqueId)
        {
            return documents.GetDocument(uniqueId);
        }

        /// <summary>
        /// Has no effect on a document that is not registered.
        /// </summary>
        public static void EnableSave(Document document, bool enable)
        {
            RevitDocumentId id = documents.GetDocumentId(document);
            if (id != null)
            {
                id.CanSaveId = enable;
            }
        }

        public static void EnableSave(bool enable)
        {
            enableSave = enable;
        }

        /// <summary>
        /// Schema.Lookup reuses a schema already known in the session; otherwise one with a single
        /// string field is built.
        /// </summary>
        static Schema BuildSchema()
        {
            Guid guid = new Guid(DocumentIdGuid);

            Schema schema = Schema.Lookup(guid);
            if (schema == null)
            {
                SchemaBuilder sb = new SchemaBuilder(guid);
                ResultsAccess.CommonSchemaBuilderInitialization(sb, ResultsAccess.StorageVersionType.NoVersion);

                sb.SetSchemaName("ResultsAccessRevitDocumentId");
                sb.AddSimpleField(DocumentGuid, typeof(String));

                schema = sb.Finish();
            }
            return schema;
        }

        /// <summary>
        /// Returns the first element that carries an entity of the given schema. A new DataStorage
        /// is created only when create is true, which needs an open transaction; otherwise it
        /// returns null.
        /// </summary>
        static Element GetStorageElement(Document document, Guid guid, bool create = false)
        {
            FilteredElementCollector collector = new FilteredElementCollector(document);
            ExtensibleStorageFilter filter = new ExtensibleStorageFilter(guid);
            Element elem = null;

            System.Collections.Generic.IList<Element> list = collector.WherePasses(filter).ToElements();

            if (list.Count > 0)
            {
                elem = list[0];
            }
            else
            {
                if (create)
                {
                    elem = DataStorage.Create(document);
                }
            }

            return elem;
        }

        /// <summary>
        /// Skips the write when the Guid came from storage, when the document's flag is off, or
        /// when the global switch is off; otherwise it stores the Guid string in its own
        /// transaction.
        /// </summary>
        private static void SaveDocumentId(RevitDocumentId id)
        {
            if (id.IsLoaded || !id.CanSaveId || !enableSave)
            {
                return;
            }

            Schema schemaRevitDocumentId_ = BuildSchema();

            Entity entityRevitDocumentId = new Entity(schemaRevitDocumentId_);
            entityRevitDocumentId.Set<String>(DocumentGuid, id.Guid.ToString());

            Transaction transaction = new Transaction(id.Document);
            transaction.SetName("ResultsAccessRevitDocumentId");
            transaction.Start();
            GetStorageElement(id.Document, schemaRevitDocumentId_.GUID, true).SetEntity(entityRevitDocumentId);
            transaction.Commit();
        }

        /// <summary>
        /// With no storage element or no valid entity, the random Guid stays and IsLoaded stays
        /// false. A stored string that is not a valid Guid makes the Guid constructor throw
        /// FormatException.
        /// </summary>
        private static void LoadDocumentId(RevitDocumentId id)
        {
            Schema schemaRevitDocumentId_ = BuildSchema();

            Element elem = GetStorageElement(id.Document, schemaRevitDocumentId_.GUID);
            if (elem == null)
            {
                return;
            }

            Entity entityRevitDocumentId = elem.GetEntity(schemaRevitDocumentId_);
            if (entityRevitDocumentId != null && entityRevitDocumentId.IsValid())
            {
                id.Guid = new Guid(entityRevitDocumentId.Get<String>(DocumentGuid));
                id.IsLoaded = true;
            }
        }
    }
}
