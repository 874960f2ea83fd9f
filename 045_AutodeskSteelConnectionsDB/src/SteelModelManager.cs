using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.DocumentManagement;

namespace Autodesk.SteelConnectionsDB
{
    /// <summary>The user-interface side the model manager asks about (set by the UI layer when present).</summary>
    internal interface ISteelUIProxy
    {
        bool IsInSketchMode(Autodesk.Revit.DB.Document doc);
    }

    /// <summary>
    /// Keeps the steel model attached to each host document: creates it on demand, finds it, opens
    /// access scopes on it and finds its objects by unique id, external id or handle.
    /// </summary>
    internal class SteelModelManager
    {
        private static SteelModelManager _instance;
        private readonly ConditionalWeakTable<Autodesk.Revit.DB.Document, SteelAttDocument> _attachments = new ConditionalWeakTable<Autodesk.Revit.DB.Document, SteelAttDocument>();

        internal static SteelModelManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new SteelModelManager();
                    // Changes committed by a write session go into the model's change increment.
                    FabricationOnlyTransaction.AttachmentsModified += sad => SteelDwgServices.Instance.Changes.IntegrateAndResetChanges(sad);
                }
                return _instance;
            }
        }

        private readonly List<WeakReference<SteelAttDocument>> _all = new List<WeakReference<SteelAttDocument>>();

        internal ISteelUIProxy UIProxy { get; set; }

        /// <summary>The attachment whose steel database is the given drawing (null when none).</summary>
        internal SteelAttDocument FindByDatabase(Autodesk.AutoCAD.DatabaseServices.Database db)
        {
            foreach (var w in _all)
                if (w.TryGetTarget(out SteelAttDocument att) && att.Db.CADDatabase.Internal == db)
                    return att;
            return null;
        }

        /// <summary>Attaches an empty steel model to the document when it has none; true when it has one.</summary>
        internal bool CreateAttachedModel(Autodesk.Revit.DB.Document doc)
        {
            if (doc == null)
                return false;
            _attachments.GetValue(doc, d =>
            {
                var att = new SteelAttDocument(d);
                _all.Add(new WeakReference<SteelAttDocument>(att));
                return att;
            });
            return true;
        }

        internal SteelAttDocument GetAttachments(Autodesk.Revit.DB.Document doc)
        {
            if (doc == null)
                return null;
            SteelAttDocument sad;
            return _attachments.TryGetValue(doc, out sad) ? sad.MakeCurrent() : null;
        }

        /// <summary>The attachment whose steel database is the given one.</summary>
        internal SteelAttDocument GetAttachments(Autodesk.AdvanceSteel.CADLink.Database.Database db) => db == null ? null : FindByDatabase(db.Internal)?.MakeCurrent();

        internal DocumentAccess GetASLowLevelModelAccess(SteelAttDocument att, bool readOnly, bool allowChangesPropagation)
        {
            return new DocumentAccess(att.ASDoc, readOnly, allowChangesPropagation);
        }

        internal FilerObject GetASObject(Autodesk.Revit.DB.Document doc, Guid uid)
        {
            SteelAttDocument att = GetAttachments(doc);
            return att?.Db.CADDatabase.Internal.Objects.OfType<FilerObject>().FirstOrDefault(o => o.GetUniqueId() == uid);
        }

        internal FilerObject GetASObject(Autodesk.Revit.DB.Document doc, string handle)
        {
            return GetAttachments(doc) == null ? null : FilerObject.GetFilerObjectByHandle(handle);
        }

        internal FilerObject GetASObject(Autodesk.Revit.DB.Document doc, ExtObjectId extId)
        {
            return extId == null ? null : GetASObject(doc, extId.UniqueId);
        }

        /// <summary>Runs the fabrication tasks queued for the document, in order.</summary>
        internal void ExecuteAllTasks(Autodesk.Revit.DB.Document doc, bool bRefreshGraphics = true)
        {
            SteelAttDocument att = GetAttachments(doc);
            if (att == null)
                return;
            while (att.Tasks.Count > 0)
            {
                IASTask task = att.Tasks.Dequeue();
                task.Execute(doc);
            }
        }

        /// <summary>
        /// Replaces, in a saved steel model file, each object's host material reference (the host
        /// material's unique id) by that material's name, and optionally saves the file.
        /// </summary>
        internal static void MapMaterialsToAS(Autodesk.Revit.DB.Document doc, string fileName, bool save)
        {
            if (doc == null || !System.IO.File.Exists(fileName))
                return;
            var db = new Autodesk.AutoCAD.DatabaseServices.Database();
            if (!db.ReadDwgFile(fileName))
                return;
            foreach (var element in db.Objects.OfType<Autodesk.AdvanceSteel.ConstructionTypes.AtomicElement>())
            {
                string material = element.GetData("Material", "");
                Autodesk.Revit.DB.Element rvtMaterial = string.IsNullOrEmpty(material) ? null : doc.GetElement(material);
                if (rvtMaterial != null)
                    element.Data["Material"] = rvtMaterial.Name;
            }
            if (save)
                db.SaveAs(fileName);
        }
    }
}
