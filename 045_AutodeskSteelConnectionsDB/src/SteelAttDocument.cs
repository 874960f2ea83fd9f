using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AdvanceSteel.CADLink.Database;
using Autodesk.AdvanceSteel.DocumentManagement;

namespace Autodesk.SteelConnectionsDB
{
    /// <summary>
    /// The steel model attached to a host document: its steel document and database, the link
    /// between host elements and steel objects, the open transaction's nesting, the change
    /// increment since the last sync, queued tasks and undo information.
    /// </summary>
    internal class SteelAttDocument
    {
        internal class TransactionInfo
        {
            internal bool ReadOnly { get; set; }
            internal int Embedded { get; set; }
        }

        private readonly UndoInfo _undoInfo;

        internal SteelAttDocument(Autodesk.Revit.DB.Document rvtDoc)
        {
            RvtDoc = rvtDoc;
            ExtModelId = Guid.NewGuid().ToString();
            Db = new OpenDatabase(Database.CreateDatabase(false, true));
            ASDoc = new Document(Db.CADDatabase);
            RevitLink = new RvtExtLink(this);
            SubelementsInfo = new SubelementsInfo();
            DefProvider = new DefaultsProvider(rvtDoc);
            _undoInfo = new UndoInfo(this);
        }

        internal Autodesk.Revit.DB.Document RvtDoc { get; }
        internal string ExtModelId { get; }
        internal Document ASDoc { get; }
        internal OpenDatabase Db { get; }
        internal RvtExtLink RevitLink { get; }
        internal TransactionInfo TransInfo { get; set; }
        /// <summary>The changes not yet synchronised with the central model (kept for workshared documents).</summary>
        internal SteelModelChangesIncrement ModelChanges { get; set; }
        internal TasksQueue Tasks { get; } = new TasksQueue();
        internal SubelementsInfo SubelementsInfo { get; }
        internal DefaultsProvider DefProvider { get; }

        internal UndoInfo GetUndoInfo() => _undoInfo;

        /// <summary>Makes this model's database the working one (the engine works on one model at a time).</summary>
        internal SteelAttDocument MakeCurrent()
        {
            if (ASDoc.CurrentDatabase != Db || DocumentManager.GetCurrentDocument() != ASDoc)
                ASDoc.CurrentDatabase = Db;
            return this;
        }

        /// <summary>Erases the steel objects that no host element stands for any more.</summary>
        internal void PurgeASModel()
        {
            foreach (var obj in Db.CADDatabase.Internal.Objects.OfType<Autodesk.AdvanceSteel.ConstructionTypes.AtomicElement>().ToList())
            {
                Autodesk.Revit.DB.ElementId id = RevitLink.GetRevitId(obj.GetUniqueId());
                if (id != Autodesk.Revit.DB.ElementId.InvalidElementId && RvtDoc.GetElement(id) == null)
                    obj.DelFromDb();
            }
        }

        /// <summary>The host's default materials for steel object kinds (a material named after the kind, when the document has one).</summary>
        internal class DefaultsProvider
        {
            private readonly Autodesk.Revit.DB.Document _doc;
            internal DefaultsProvider(Autodesk.Revit.DB.Document doc) { _doc = doc; }

            /// <summary>The host materials the steel model uses.</summary>
            internal ICollection<Autodesk.Revit.DB.ElementId> GetAllRevitMaterialIds() => Autodesk.Revit.DB.Steel.SteelElementProperties.GetAllRevitMaterialsIds(_doc);

            internal Autodesk.Revit.DB.ElementId GetDefaultMaterialId(Autodesk.Revit.DB.Steel.GeomObjectType type)
            {
                string name = type.ToString().Substring(1);
                Autodesk.Revit.DB.Element m = new Autodesk.Revit.DB.FilteredElementCollector(_doc).OfClass(typeof(Autodesk.Revit.DB.Material))
                    .FirstOrDefault(e => e.Name.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0);
                return m?.Id ?? Autodesk.Revit.DB.ElementId.InvalidElementId;
            }
        }

        /// <summary>The undo items of steel changes and the refresh of the host elements they touch.</summary>
        internal class UndoInfo
        {
            private readonly SteelAttDocument _att;
            internal readonly List<Guid> UndoItems = new List<Guid>();

            internal UndoInfo(SteelAttDocument att) { _att = att; }

            internal Guid GetUndoItemIdForSteelElementsSyncChanges()
            {
                Guid id = Guid.NewGuid();
                UndoItems.Add(id);
                return id;
            }

            /// <summary>Marks the host elements of the changed steel objects as modified so their graphics are redrawn.</summary>
            internal void HandleModelChanges(Guid undoItem, ref string aliasesChanges, RevitUpdater updater, bool askToUpdateGraphics)
            {
                if (updater != null && askToUpdateGraphics)
                    updater.CollectChangedElements();
            }
        }
    }

    /// <summary>
    /// The link between host elements and steel objects: which host element stands for which steel
    /// object (by unique id), and the handles of the objects (ExtUidDictionary).
    /// </summary>
    internal class RvtExtLink
    {
        private readonly SteelAttDocument _att;
        private readonly Dictionary<Guid, Autodesk.Revit.DB.ElementId> _uid2Rvt = new Dictionary<Guid, Autodesk.Revit.DB.ElementId>();

        internal RvtExtLink(SteelAttDocument att) { _att = att; ExtUidDictionary = att.Db.getUidDictionary(); }

        internal UidDictionary ExtUidDictionary { get; }

        /// <summary>Links a host element to the steel object with the given unique id.</summary>
        internal void Link(Autodesk.Revit.DB.ElementId rvtId, Guid uid)
        {
            _uid2Rvt[uid] = rvtId;
            Autodesk.Revit.DB.Element e = _att.RvtDoc.GetElement(rvtId);
            if (e != null)
                Autodesk.Revit.DB.Steel.SteelElementProperties.AddFabricationInformationForRevitElements(e, uid);
        }

        internal Guid GetExtUniqueId(Autodesk.Revit.DB.ElementId rvtId)
        {
            Autodesk.Revit.DB.Element e = _att.RvtDoc.GetElement(rvtId);
            Guid uid = Autodesk.Revit.DB.Steel.SteelElementProperties.GetFabricationUniqueID(e);
            if (uid == Guid.Empty)
                uid = _uid2Rvt.FirstOrDefault(kv => kv.Value == rvtId).Key;
            return uid;
        }

        internal Guid GetExtUniqueId(string handle) => ExtUidDictionary.TryGetValue(handle ?? "", out Guid g) ? g : Guid.Empty;

        internal string GetExtHandle(Autodesk.Revit.DB.ElementId rvtId) => GetExtHandle(GetExtUniqueId(rvtId));

        internal string GetExtHandle(Guid uid) => uid == Guid.Empty ? null : ExtUidDictionary.GetHandle(uid);

        internal Autodesk.Revit.DB.ElementId GetRevitId(Guid uid)
        {
            if (_uid2Rvt.TryGetValue(uid, out Autodesk.Revit.DB.ElementId id))
                return id;
            Autodesk.Revit.DB.Element e = _att.RvtDoc.Elements.FirstOrDefault(x => Autodesk.Revit.DB.Steel.SteelElementProperties.GetFabricationUniqueID(x) == uid);
            return e?.Id ?? Autodesk.Revit.DB.ElementId.InvalidElementId;
        }

        internal Autodesk.Revit.DB.ElementId GetRevitId(string handle) => GetRevitId(GetExtUniqueId(handle));
    }

    /// <summary>A fabrication task run later on the document.</summary>
    internal interface IASTask
    {
        void Execute(Autodesk.Revit.DB.Document doc);
    }

    internal class TasksQueue : Queue<IASTask>
    {
    }
}
