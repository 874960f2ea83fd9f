/*
 * Keeps per-cut copy/paste state for steel elements in a singleton. Entries are keyed by the cut
 * Guid and chosen through the shared CurrentCutId. On copy, only elements with an external handle
 * are kept, their linked objects and related objects are gathered, and all of them are written
 * into a separate CAD database held by the cut's data. Before paste, the target gains fabrication
 * data if it has none and the cut becomes current. On paste, pasted steel elements and materials
 * are registered, the stored database is inserted with handle mappings captured by an event, and
 * ids are remapped. The dummy-parent stage and cut destruction work through the same current
 * entry, and two small data holders follow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AdvanceSteel.CADAccess;
using ACSDB = Autodesk.AutoCAD.DatabaseServices;
using ASDOM = Autodesk.AdvanceSteel.DocumentManagement;
using RevitDB = Autodesk.Revit.DB;
using RevitDBSteel = Autodesk.Revit.DB.Steel;

namespace Autodesk.SteelConnectionsDB
{
    /// <summary>
    /// This class manages the Revit copy and paste operations for steel elements.
    /// </summary>
    class CopyPasteManagerEx
    {
        /// <summary>
        /// Eagerly created single instance; with the private constructor, every caller shares this
        /// one object and its state.
        /// </summary>
        private static CopyPasteManagerEx _instance = new CopyPasteManagerEx();

        private CopyPasteManagerEx()
        {
        }

        public static CopyPasteManagerEx Instance
        {
            get
            {
                return _instance;
            }
        }


        /// <summary>
        /// Selects the entry used by GetCurrentCopyPasteData, IsReplaceDummyParentsActive and the
        /// static insert handler. It is set by OnCopyElements and BeforePasteElements, and reset to
        /// Empty only when the current cut is destroyed.
        /// </summary>
        private Guid CurrentCutId { get; set; }
        /// <summary>
        /// One entry per cut id: added (or overwritten) by CreateCopyPasteData, removed by
        /// OnCutWillBeDestroyed.
        /// </summary>
        private Dictionary<Guid, CopyPasteDataEx> _data = new Dictionary<Guid, CopyPasteDataEx>();

        /// <summary>
        /// An empty id short-circuits to false. Otherwise true only if copy data was created, which
        /// OnCopyElements does only when at least one copied element had an external handle.
        /// </summary>
        public bool HasCutting(System.Guid cutId)
        {
            bool bHasCutting = false;
            if (cutId != System.Guid.Empty)
            {
                bHasCutting = _data.ContainsKey(cutId);
            }
            return bHasCutting;
        }

        /// <summary>
        /// Store the copied data into AutoCad clipboard, externaly to Revit.
        /// </summary>
        public void OnCopyElements(RevitDB.Document sourceDoc, ISet<RevitDB.ElementId> arrIdsCopied, System.Guid cutId)
        {
            SteelAttDocument db = SteelModelManager.Instance.GetAttachments(sourceDoc);
            // A document without steel attachments, or an empty selection, does nothing, and the
            // DuringCopy flag is not touched.
            if ((null != db) && (arrIdsCopied.Count > 0))
            {
                SCAssert.Assert(!IsReplaceDummyParentsActive(), "Paste stage should be inactive!");
                // Queued tasks of the source document are executed before anything is read for the
                // copy.
                SteelModelManager.Instance.ExecuteAllTasks(sourceDoc);
                SteelModelSyncState.Instance(sourceDoc).DuringCopy = true;

                // Set even when no data gets created below; then GetCurrentCopyPasteData asserts
                // for this cut until another cut becomes current.
                CurrentCutId = cutId;

                var arrIdsToCopy = new List<RevitDB.ElementId>();
                // Keeps only ids whose link yields a non-blank external handle. For example, with
                // three copied ids of which one has no handle, two are copied. If RevitLink is
                // null, nothing is kept.
                foreach (RevitDB.ElementId eleId in arrIdsCopied)
                {
                    RvtExtLink objLink = db.RevitLink;
                    if (null != objLink)
                    {
                        string sAcadHandle = objLink.GetExtHandle(eleId);
                        if (!string.IsNullOrWhiteSpace(sAcadHandle))
                        {
                            arrIdsToCopy.Add(eleId);
                        }
                    }
                }

                // materials
                var arrRevitMaterialsWithSteelProp = RevitDBSteel.SteelElementProperties.GetAllRevitMaterialsIds(sourceDoc);

                // With nothing linked, no entry is created, so HasCutting(cutId) stays false and
                // CanPasteElements later refuses this cut.
                if (arrIdsToCopy.Count > 0)
                {
                    var cpData = Instance.CreateCopyPasteData(cutId);
                    Instance.CopyToClipboard(sourceDoc, arrIdsToCopy, arrRevitMaterialsWithSteelProp, cpData);
                }

                SteelModelSyncState.Instance(sourceDoc).DuringCopy = false;
            }
        }

        /// <summary>
        /// Register the Pasted Elements with dependencies later used for cloning DYN parameters.
        /// </summary>
        private void RegisterPastedElems(RevitDB.Document doc, IDictionary<RevitDB.ElementId, RevitDB.ElementId> idsMap)
        {
            // Keys are source ids and values are pasted ids. Elements with steel properties are
            // checked first; a Material without them goes to the material register; anything else
            // is ignored.
            foreach (var item in idsMap)
            {
                var pastedElem = doc.GetElement(item.Value);
                var eleProp = RevitDBSteel.SteelElementProperties.GetSteelElementProperties(pastedElem);
                if (eleProp != null)
                {
                    GetCurrentCopyPasteData().RegisterPastedElement(item.Key, item.Value);
                }
                else if (pastedElem is RevitDB.Material)
                {
                    GetCurrentCopyPasteData().RegisterPastedMaterial(item.Key, item.Value);
                }
            } // foreach
        }

        /// <summary>
        /// Register and prepare the data before elements are pasted.
        /// </summary>
        public bool CanPasteElements(RevitDB.Document targetDoc, System.Guid cutId)
        {
            // Refuses a null document, a cut with no stored data, or a target in sketch mode.
            // Without a UI proxy the sketch check is skipped.
            if (targetDoc == null)
                return false;

            if (!Instance.HasCutting(cutId))
                return false;

            if (SteelModelManager.Instance.UIProxy != null && SteelModelManager.Instance.UIProxy.IsInSketchMode(targetDoc))
                return false;

            return true;
        }

        /// <summary>
        /// Register and prepare the data before elements are pasted.
        /// </summary>
        public void BeforePasteElements(RevitDB.Document targetDoc, System.Guid cutId)
        {
            if (!CanPasteElements(targetDoc, cutId))
                return;

            var db = SteelModelManager.Instance.GetAttachments(targetDoc);
            // A target with no attachments gets fabrication data added, but only if this cut has
            // data.
            if (db == null)
                db = TryToAddfabricationDataOnPaste(targetDoc, cutId);

            // If the target still has no attachments, neither DuringPaste nor CurrentCutId
            // changes, and OnPasteElements later returns without work.
            if (null != db)
            {
                SteelModelSyncState.Instance(targetDoc).DuringPaste = true;
                CurrentCutId = cutId;
            }
        }

        /// <summary>
        /// This event triggers after End Trans is occured.
        /// Updates elements coded dynamic sketch -for any newly pasted elements.
        /// This function should: paste the data, do the remapping operations.
        /// </summary>
        public void OnPasteElements(RevitDB.Document targetDoc, System.Guid cutId, IDictionary<RevitDB.ElementId, RevitDB.ElementId> idsMap)
        {
            if (!CanPasteElements(targetDoc, cutId))
                return;

            SCAssert.Assert(!IsReplaceDummyParentsActive(), "Paste stage should be inactive!");

            SteelAttDocument attDoc = SteelModelManager.Instance.GetAttachments(targetDoc);
            if (null != attDoc)
            {
                // Works on the current cut rather than the cutId argument, so it relies on
                // BeforePasteElements having made this cut current.
                this.HandlePastedRvtElements(targetDoc, idsMap);
                // After insertion, the document's current database is pointed back at the
                // attachment database.
                attDoc.ASDoc.CurrentDatabase = attDoc.Db;

                // This is the only place in the class that clears DuringPaste after a successful
                // BeforePasteElements.
                SteelModelSyncState.Instance(targetDoc).DuringPaste = false;
            }
        }

        /// <summary>
        /// Multiple host level materials can be mixed in the pasted model -so find all compatible dummy parents.
        /// </summary>
        public void OnReplaceDummyParents(RevitDB.Document targetDoc, RevitDB.ElementId elemId, bool accepted, IDictionary<Guid, Guid> guidMap)
        {
            // An empty map returns early and does not create PasteUtil, so the stage does not
            // become active.
            if (guidMap.Count() == 0)
                return;

            // Created lazily; once non-null, IsReplaceDummyParentsActive reports true for this cut
            // until its entry is removed.
            if (GetCurrentCopyPasteData().PasteUtil == null)
                GetCurrentCopyPasteData().PasteUtil = new PasteDbUtl();

            GetCurrentCopyPasteData().PasteUtil.OnReplaceDummyParents(targetDoc, elemId, accepted, guidMap);
        }

        /// <summary>
        /// Multiple host level materials can be mixed in the pasted model -so find all compatible dummy parents.
        /// </summary>
        public void AfterReplaceDummyParents(RevitDB.Document targetDoc)
        {
            // Runs only after OnReplaceDummyParents has created PasteUtil. Tasks are executed
            // without notifying clients before the data finishes the stage.
            if (!IsReplaceDummyParentsActive())
                return;
            CopyPasteDataEx info = GetCurrentCopyPasteData();
            if (info == null)
                return;

            bool bNotifyClients = false;
            SteelModelManager.Instance.ExecuteAllTasks(targetDoc, bNotifyClients);

            info.AfterReplaceDummyParents(targetDoc);
        }

        /// <summary>
        /// 1. Called when the memory link is destroyed (includes cut and copy operations cause new links are created),
        /// 2. Called when the document is being destroyed.
        /// </summary>
        public void OnCutWillBeDestroyed(Guid cutId)
        {
            CopyPasteDataEx info = null;
            // Unknown ids are ignored. The entry is told about removal before it leaves the
            // dictionary, and the current id is cleared only if it pointed at this cut.
            if (_data.TryGetValue(cutId, out info))
            {
                info.OnRemoveCutting();
                _data.Remove(cutId);
                if (CurrentCutId == cutId)
                {
                    CurrentCutId = Guid.Empty;
                }
            }
        }

        private CopyPasteDataEx CreateCopyPasteData(Guid cutId)
        {
            CopyPasteDataEx retValue = new CopyPasteDataEx();
            // Indexer assignment, so a repeated cut id replaces the earlier data instead of
            // throwing.
            _data[cutId] = retValue;
            return retValue;
        }

        /// <summary>
        /// This is how external register between rvt element id and AS proxy guid is maintained:
        /// 1. New pasted elements - are handled as below.
        /// 2. Cut and Paste operations : Nothing changed -_ as the external links are also cut and pasted.
        /// 3. Undo and Redo operations are not affected.
        /// </summary>
        public void HandlePastedRvtElements(RevitDB.Document targetDoc, IDictionary<RevitDB.ElementId, RevitDB.ElementId> idsMap)
        {
            // GetCurrentCopyPasteData asserts and returns null when the current cut has no entry;
            // that case is handled here.
            var cpData = GetCurrentCopyPasteData();
            if (cpData == null)
            {
                SCAssert.Assert(false, "No CopyPasteData object");
                return;
            }

            // CopyDb is null when CopyToClipboard returned early or Wblock threw, so nothing is
            // pasted.
            if (cpData.CopyDb == null)
                return;

            // Errors from registration or insertion are reported through the assert and then
            // swallowed.
            try
            {
                RegisterPastedElems(targetDoc, idsMap);
                PasteFromClipboard(targetDoc, cpData);
            }
            catch (Exception ex)
            {
                SCAssert.Assert(false, ex);
            }
        }


        /// <summary>
        /// Handle the stage BEFORE COPY.
        /// The copied data is stored as a dependency block tree into AutoCad clipboard.
        /// NOTE: features designed to store the pasted elements order are not used for CopyBlock:
        /// BlockReferenceIdEnumerator - need FilterSortHelper dependecy.
        /// </summary>
        public void CopyToClipboard(RevitDB.Document sourceDoc, IList<RevitDB.ElementId> copiedElems, IList<RevitDB.ElementId> rvtMaterials, CopyPasteDataEx cpData)
        {
            if (copiedElems.Count == 0)
                return;

            // Original id-to-handle and material id-to-unique-id mappings are recorded inside a
            // read-only fabrication transaction, before the Wblock.
            using (new FabricationReadOnlyTransaction(sourceDoc))
            {
                // store this info before copy completes
                cpData.InitOrigId2OrigHandle(sourceDoc, copiedElems);
                cpData.InitOrigMatId2OrigUniqueId(sourceDoc, rvtMaterials);

                // Ordered with the copied elements' own representations first, then those of
                // related objects.
                List<ACSDB.ObjectId> ids = GetAcadEntsIds(sourceDoc, copiedElems).ToList();

                ACSDB.ObjectIdCollection idsToCopy = new ACSDB.ObjectIdCollection();
                foreach (var id in ids)
                {
                    idsToCopy.Add(id);
                }

                SteelAttDocument attDoc = SteelModelManager.Instance.GetAttachments(sourceDoc);
                // Without attachments this returns after the mappings are recorded, leaving CopyDb
                // null.
                if (attDoc == null)
                    return;

                try
                {
                    // Writes the collected ids from the working database into a new database,
                    // using the origin as base point, and keeps it on the cut's data.
                    cpData.CopyDb = ACSDB.HostApplicationServices.WorkingDatabase.Wblock(idsToCopy, Autodesk.AutoCAD.Geometry.Point3d.Origin);
                }
                catch (Exception ex)
                {
                    SCAssert.Assert(false, ex);
                }
            }
        }

        /// <summary>
        /// Handle the stage AFTER Paste.
        /// </summary>
        public void PasteFromClipboard(RevitDB.Document targetDoc, CopyPasteDataEx cpData)
        {
            // Queued tasks of the target are executed before the insertion transaction opens.
            SteelModelManager.Instance.ExecuteAllTasks(targetDoc);

            var attDoc = SteelModelManager.Instance.GetAttachments(targetDoc);
            if (attDoc == null)
                return;

            using (FabricationTransaction ftr = new FabricationTransaction(targetDoc, false, "Paste fabrication data"))
            {
                // Attach handler to handle ObjectInserted (cache new handle-s info).
                ASDOM.OpenDatabase db = attDoc.Db;
                // The handler is attached only around Insert. It is static and records mappings on
                // the current cut's data through the singleton.
                db.ObjectsInserted += AcadEvent_PasteDb_Handler;

                try
                {
                    // copy paste from clipboard
                    if (cpData.CopyDb != null)
                    {
                        // The identity matrix inserts the copied objects at their stored
                        // positions.
                        db.CADDatabase.Internal.Insert(Autodesk.AutoCAD.Geometry.Matrix3d.Identity, cpData.CopyDb, true);
                    }
                }
                catch (Exception ex)
                {
                    SCAssert.Assert(false, ex);
                }

                // Detach the ObjectInserted handler.
                db.ObjectsInserted -= AcadEvent_PasteDb_Handler;

                // The copy-to-paste map filled by the insert handler is handed to the transaction
                // before remapping and commit.
                ftr.OldNewObjectsDictionary = cpData.CopyPasteUidsMap;

                // remap ext object OK
                cpData.RemapExtObjectIdForPastedElem(targetDoc);
                ftr.Commit();
            }

            // Runs after the transaction is disposed, whether or not insertion succeeded.
            attDoc.PurgeASModel();
        }

        /// <summary>
        /// Add fabrication data to the target document -if needed.
        /// </summary>
        private SteelAttDocument TryToAddfabricationDataOnPaste(RevitDB.Document TargetDoc, Guid cutId)
        {
            SteelAttDocument db = null;
            // Rechecks the cut; for an unknown cut no fabrication data is added and null is
            // returned.
            if (Instance.HasCutting(cutId))
            {
                try
                {
                    FabricationDataHelper.AddFabricationData(TargetDoc);
                    db = SteelModelManager.Instance.GetAttachments(TargetDoc);
                    SCAssert.Assert(db != null, "Cannot add fabrication data!");
                    SteelModelSyncState.Instance(TargetDoc).DuringPaste = true;
                }
                catch (Exception ex)
                {
                    SCAssert.Assert(false, ex);
                }
                finally
                {
                    // If attachments are still missing after an exception or a failed add,
                    // DuringPaste is cleared again so the flag does not stay set.
                    if (db == null)
                    {
                        SteelModelSyncState.Instance(TargetDoc).DuringPaste = false;
                    }
                }
            }
            return db;
        }


        private System.Collections.Generic.ICollection<ACSDB.ObjectId> GetAcadEntsIds(RevitDB.Document doc, ICollection<RevitDB.ElementId> elemIds)
        {
            // Resolves each element to its external object id and skips missing elements or ids.
            // It then gathers the handles of every related object into a set, so duplicates
            // collapse. Finally it returns the representation ids of the direct objects in input
            // order, followed by those of the related objects.
            var retVal = new System.Collections.Generic.List<ACSDB.ObjectId>();
            var extIds = new System.Collections.Generic.List<ExtObjectId>();
            foreach (var id in elemIds)
            {
                var elem = doc.GetElement(id);
                SCAssert.Assert(elem != null, "Cannot open the Revit element !");
                if (elem != null)
                {
                    var extId = elem.GetExtObjectId(doc);
                    SCAssert.Assert(extId != null, "The external object id is null !");
                    if (extId != null)
                    {
                        extIds.Add(extId);
                    }
                }
            }

            // With no external ids, an empty list is returned and no related objects are explored.
            if (extIds.Count == 0)
                return retVal;

            // Use a dictionnary to ensure that all handles are unique.
            System.Collections.Generic.HashSet<string> asHandles = new System.Collections.Generic.HashSet<string>();
            // add dependencies
            if (extIds.Count > 0)
            {
                List<FilerObject> toExplore = new List<FilerObject>();
                foreach (var extId in extIds)
                {
                    FilerObject doc1Obj = SteelModelManager.Instance.GetASObject(doc, extId);
                    if (doc1Obj != null)
                    {
                        List<FilerObject> list = new List<FilerObject> { doc1Obj };
                        // Related objects are looked up one element at a time, each from a
                        // single-item list.
                        toExplore.AddRange(CloneController.GetRelatedObjects(list));
                    }
                }

                foreach (var doc2Obj in toExplore)
                {
                    asHandles.Add(doc2Obj.Handle);
                }
            }

            if (extIds.Count > 0)
            {
                // keep the order in extIds
                foreach (var id in extIds)
                {
                    var doc1Obj = SteelModelManager.Instance.GetASObject(doc, id);
                    SCAssert.Assert(doc1Obj != null, "Cannot open the AS filer object !");
                    if (doc1Obj != null)
                    {
                        // Objects whose representation id is null contribute nothing to the
                        // result.
                        var repId = DatabaseManager.GetReprId(doc1Obj);
                        if (!repId.IsNull())
                        {
                            ACSDB.ObjectId resId = new ACSDB.ObjectId(repId.AsOldId());
                            retVal.Add(resId);
                        }
                    }
                }

                // second the related objects
                foreach (var asHandle in asHandles)
                {
                    var fObj = SteelModelManager.Instance.GetASObject(doc, asHandle);
                    SCAssert.Assert(fObj != null, "Cannot open the AS filer object !");
                    if (fObj != null)
                    {
                        var repId = DatabaseManager.GetReprId(fObj);
                        if (!repId.IsNull())
                        {
                            ACSDB.ObjectId resId = new ACSDB.ObjectId(repId.AsOldId());
                            retVal.Add(resId);
                        }
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Static so it can be attached and detached as the same delegate; it forwards mappings to
        /// whichever cut is current.
        /// </summary>
        internal static void AcadEvent_PasteDb_Handler(object sender, ASDOM.IdMappingEventArgs args)
        {
            _instance.GetCurrentCopyPasteData().InitCopyHandle2PasteHandle(args);
        }


        /// <summary>
        /// Active means a current cut is set, its entry exists and OnReplaceDummyParents has
        /// created PasteUtil.
        /// </summary>
        public bool IsReplaceDummyParentsActive()
        {
            if (CurrentCutId == System.Guid.Empty)
                return false;
            CopyPasteDataEx info = null;
            if (!_data.TryGetValue(CurrentCutId, out info))
                return false;
            return info.PasteUtil != null;
        }


        /// <summary>
        /// A missing entry triggers an assert and returns null; callers such as
        /// HandlePastedRvtElements check for null.
        /// </summary>
        public CopyPasteDataEx GetCurrentCopyPasteData()
        {
            CopyPasteDataEx info = null;

            Guid idKey = CurrentCutId;
            if (!_data.TryGetValue(idKey, out info))
            {
                SCAssert.Assert(false, "Current copy/paste data is null !");
            }
            return info;
        }
    }

    /// <summary>
    /// Holds four independent lists; nothing in the class ties their lengths or order together.
    /// </summary>
    class CustomConnectionInput
    {
        public List<Autodesk.AdvanceSteel.CADLink.Database.ObjectId> _beams = new List<Autodesk.AdvanceSteel.CADLink.Database.ObjectId>();
        public List<Autodesk.AdvanceSteel.Modelling.Beam.eEnd> _beamEnds = new List<Autodesk.AdvanceSteel.Modelling.Beam.eEnd>();
        public List<Autodesk.AdvanceSteel.CADLink.Database.ObjectId> _drivens = new List<Autodesk.AdvanceSteel.CADLink.Database.ObjectId>();
        public List<Autodesk.AdvanceSteel.CADLink.Database.ObjectId> _removedObjs = new List<Autodesk.AdvanceSteel.CADLink.Database.ObjectId>();
    }

    /// <summary>
    /// Defaults to an empty hash, an empty Guid and no binary data.
    /// </summary>
    class CustomTemplateInfo
    {
        public string _hash = string.Empty;
        public Guid _uid = Guid.Empty;
        public byte[] _binaryData = null;
    }
}
