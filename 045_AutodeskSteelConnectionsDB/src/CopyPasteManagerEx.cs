/*
 * Copies steel fabrication data from one Revit document and pastes it into another, keeping one
 * data object per cut Guid. On copy, it keeps the copied elements that have an external handle and
 * gathers their Advance Steel objects plus related objects. It then writes their entities into a
 * separate CAD database held by that cut's data object. Before paste it may add fabrication data
 * to the target and sets the DuringPaste flag. On paste it registers old-to-new element and
 * material ids, inserts the stored database inside a fabrication transaction while an
 * ObjectsInserted handler records handle mappings, and remaps external ids. CurrentCutId selects
 * the entry that GetCurrentCopyPasteData returns, and the entry stays in the dictionary until
 * OnCutWillBeDestroyed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.CADLink.Database;
using Autodesk.AdvanceSteel.DocumentManagement;
using Autodesk.AdvanceSteel.Modelling;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.Steel;
using Document = Autodesk.Revit.DB.Document;
using Material = Autodesk.Revit.DB.Material;
using ObjectId = Autodesk.AutoCAD.DatabaseServices.ObjectId;

namespace Autodesk.SteelConnectionsDB
{
    internal class CopyPasteManagerEx // Singleton
    {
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
        /// Guid.Empty is never looked up, so it always reports false for an empty cut id.
        /// </summary>
        public bool HasCutting(Guid cutId)
        {
            bool res = false;
            if (cutId != Guid.Empty)
            {
                res = _data.ContainsKey(cutId);
            }

            return res;
        }

        /// <summary>
        /// Runs pending tasks on the source first, then sets DuringCopy for the duration of the
        /// copy and makes cutId current. DuringCopy is reset only on normal completion.
        /// </summary>
        public void OnCopyElements(Document sourceDoc, ISet<ElementId> arrIdsCopied, Guid cutId)
        {
            var attDoc = SteelModelManager.Instance.GetAttachments(sourceDoc);
            if (attDoc != null && arrIdsCopied.Count > 0)
            {
                SCAssert.Assert(!IsReplaceDummyParentsActive(), "Paste stage should be inactive!");
                SteelModelManager.Instance.ExecuteAllTasks(sourceDoc);
                SteelModelSyncState.Instance(sourceDoc).DuringCopy = true;
                Instance.CurrentCutId = cutId;

                var steelElems = new List<ElementId>();
                foreach (var elemId in arrIdsCopied)
                {
                    // If the document has no link, every element is skipped and no copy data is
                    // created.
                    var link = attDoc.RevitLink;
                    if (link == null)
                        continue;

                    string strHandle = link.GetExtHandle(elemId);
                    // Only ids the link maps to a non-blank handle count as steel elements; e.g.
                    // of 5 copied ids where 2 have handles, steelElems holds 2.
                    if (!string.IsNullOrWhiteSpace(strHandle))
                    {
                        steelElems.Add(elemId);
                    }
                }

                // Materials come from the whole source document, not only from the copied
                // elements.
                var rvtMaterials = SteelElementProperties.GetAllRevitMaterialsIds(sourceDoc);
                if (steelElems.Count > 0)
                {
                    // A data object is created only when at least one steel element was copied; an
                    // existing entry for the same cutId is replaced.
                    var copyPasteData = Instance.CreateCopyPasteData(cutId);
                    Instance.CopyToClipboard(sourceDoc, steelElems, rvtMaterials, copyPasteData);
                }

                SteelModelSyncState.Instance(sourceDoc).DuringCopy = false;
            }
        }

        /// <summary>
        /// idsMap keys are source ids and values are pasted ids. Elements with steel properties are
        /// registered as elements, Material elements as materials, and all others are ignored.
        /// </summary>
        private void RegisterPastedElems(Document doc, IDictionary<ElementId, ElementId> idsMap)
        {
            foreach (var kv in idsMap)
            {
                var pastedElem = doc.GetElement(kv.Value);
                var steelProps = SteelElementProperties.GetSteelElementProperties(pastedElem);
                if (steelProps != null)
                {
                    GetCurrentCopyPasteData().RegisterPastedElement(kv.Key, kv.Value);
                }
                else if (pastedElem is Material)
                {
                    GetCurrentCopyPasteData().RegisterPastedMaterial(kv.Key, kv.Value);
                }
            }
        }

        public bool CanPasteElements(Document targetDoc, Guid cutId)
        {
            if (targetDoc == null)
                return false;

            if (!Instance.HasCutting(cutId))
                return false;

            if (SteelModelManager.Instance.UIProxy != null && SteelModelManager.Instance.UIProxy.IsInSketchMode(targetDoc))
                return false;

            return true;
        }

        /// <summary>
        /// If the target has no attachments, fabrication data is added first. Making cutId current
        /// here lets the later paste stages and the insert handler find this cut's data.
        /// </summary>
        public void BeforePasteElements(Document targetDoc, Guid cutId)
        {
            if (!CanPasteElements(targetDoc, cutId))
                return;

            var attDoc = SteelModelManager.Instance.GetAttachments(targetDoc);
            if (attDoc == null)
            {
                attDoc = TryToAddfabricationDataOnPaste(targetDoc, cutId);
            }

            if (attDoc != null)
            {
                SteelModelSyncState.Instance(targetDoc).DuringPaste = true;
                Instance.CurrentCutId = cutId;
            }
        }

        /// <summary>
        /// DuringPaste is cleared only when the target has attachments; the Advance Steel
        /// document's current database is pointed back at the target's database after the insert.
        /// </summary>
        public void OnPasteElements(Document targetDoc, Guid cutId, IDictionary<ElementId, ElementId> idsMap)
        {
            if (!CanPasteElements(targetDoc, cutId))
                return;

            SCAssert.Assert(!IsReplaceDummyParentsActive(), "Paste stage should be inactive!");

            var attDoc = SteelModelManager.Instance.GetAttachments(targetDoc);
            if (attDoc != null)
            {
                HandlePastedRvtElements(targetDoc, idsMap);
                attDoc.ASDoc.CurrentDatabase = attDoc.Db;
                SteelModelSyncState.Instance(targetDoc).DuringPaste = false;
            }
        }

        /// <summary>
        /// Creating PasteUtil lazily switches IsReplaceDummyParentsActive to true.
        /// AfterReplaceDummyParents requires that state, and the copy and paste stages assert it is
        /// off. An empty map does nothing.
        /// </summary>
        public void OnReplaceDummyParents(Document targetDoc, ElementId elemId, bool accepted, IDictionary<Guid, Guid> guidMap)
        {
            if (guidMap.Count() == 0)
                return;

            if (GetCurrentCopyPasteData().PasteUtil == null)
                GetCurrentCopyPasteData().PasteUtil = new PasteDbUtl();

            GetCurrentCopyPasteData().PasteUtil.OnReplaceDummyParents(targetDoc, elemId, accepted, guidMap);
        }

        /// <summary>
        /// Does nothing unless a PasteUtil exists for the current cut; pending tasks run with the
        /// false flag before the data finishes the replacement.
        /// </summary>
        public void AfterReplaceDummyParents(Document targetDoc)
        {
            if (!IsReplaceDummyParentsActive())
                return;

            var copyPasteData = GetCurrentCopyPasteData();
            if (copyPasteData == null)
                return;

            SteelModelManager.Instance.ExecuteAllTasks(targetDoc, false);
            copyPasteData.AfterReplaceDummyParents(targetDoc);
        }

        /// <summary>
        /// Unknown ids are ignored. Clearing CurrentCutId stops GetCurrentCopyPasteData from
        /// looking up the removed entry.
        /// </summary>
        public void OnCutWillBeDestroyed(Guid cutId)
        {
            CopyPasteDataEx data = null;
            if (_data.TryGetValue(cutId, out data))
            {
                data.OnRemoveCutting();
                _data.Remove(cutId);
                if (CurrentCutId == cutId)
                    CurrentCutId = Guid.Empty;
            }
        }

        private CopyPasteDataEx CreateCopyPasteData(Guid cutId)
        {
            var data = new CopyPasteDataEx();
            _data[cutId] = data;
            return data;
        }

        /// <summary>
        /// Without a CopyDb (no steel elements were copied, or Wblock failed) nothing is registered
        /// or inserted. Exceptions are reported through SCAssert and swallowed.
        /// </summary>
        public void HandlePastedRvtElements(Document targetDoc, IDictionary<ElementId, ElementId> idsMap)
        {
            var data = GetCurrentCopyPasteData();
            if (data == null)
            {
                SCAssert.Assert(false, "No CopyPasteData object");
                return;
            }

            if (data.CopyDb == null)
                return;

            try
            {
                RegisterPastedElems(targetDoc, idsMap);

                PasteFromClipboard(targetDoc, data);
            }
            catch (System.Exception ex)
            {
                SCAssert.Assert(false, ex);
            }
        }

        /// <summary>
        /// Inside a read-only transaction, records the original id-to-handle and material
        /// id-to-unique-id maps, then writes the collected entities into a new database relative to
        /// the origin.
        /// </summary>
        public void CopyToClipboard(Document sourceDoc, IList<ElementId> copiedElems, IList<ElementId> rvtMaterials, CopyPasteDataEx cpData)
        {
            if (copiedElems.Count == 0)
                return;

            using (new FabricationReadOnlyTransaction(sourceDoc))
            {
                cpData.InitOrigId2OrigHandle(sourceDoc, copiedElems);
                cpData.InitOrigMatId2OrigUniqueId(sourceDoc, rvtMaterials);

                var acadEntIds = GetAcadEntsIds(sourceDoc, copiedElems).ToList();
                ObjectIdCollection acadIds = new ObjectIdCollection();
                foreach (var entId in acadEntIds)
                {
                    acadIds.Add(entId);
                }

                var attDoc = SteelModelManager.Instance.GetAttachments(sourceDoc);
                if (attDoc != null)
                {
                    try
                    {
                        cpData.CopyDb = HostApplicationServices.WorkingDatabase.Wblock(acadIds, Point3d.Origin);
                    }
                    catch (System.Exception ex)
                    {
                        SCAssert.Assert(false, ex);
                    }
                }
            }
        }

        /// <summary>
        /// The insert handler is attached only around Insert, and it is detached even when Insert
        /// throws, because the exception is caught. The identity matrix keeps entities at their
        /// copied positions.
        /// </summary>
        public void PasteFromClipboard(Document targetDoc, CopyPasteDataEx cpData)
        {
            SteelModelManager.Instance.ExecuteAllTasks(targetDoc);
            var attDoc = SteelModelManager.Instance.GetAttachments(targetDoc);
            if (attDoc != null)
            {
                using (FabricationTransaction trans = new FabricationTransaction(targetDoc, false, "Paste fabrication data"))
                {
                    var db = attDoc.Db;
                    db.ObjectsInserted += AcadEvent_PasteDb_Handler;
                    try
                    {
                        if (cpData.CopyDb != null)
                        {
                            db.CADDatabase.Internal.Insert(Matrix3d.Identity, cpData.CopyDb, true);
                        }
                    }
                    catch (System.Exception ex)
                    {
                        SCAssert.Assert(false, ex);
                    }
                    db.ObjectsInserted -= AcadEvent_PasteDb_Handler;

                    // Assigned after the insert, so the map already holds the mappings that the
                    // handler recorded.
                    trans.OldNewObjectsDictionary = cpData.CopyPasteUidsMap;

                    cpData.RemapExtObjectIdForPastedElem(targetDoc);

                    trans.Commit();
                } // end of FabricationTransaction block

                // Purging runs after the transaction block has been disposed.
                attDoc.PurgeASModel();
            }
        }

        /// <summary>
        /// Returns null when the cut is unknown or adding fails. The finally block undoes
        /// DuringPaste whenever no attachments were obtained.
        /// </summary>
        private SteelAttDocument TryToAddfabricationDataOnPaste(Document TargetDoc, Guid cutId)
        {
            SteelAttDocument attDoc = null;
            if (Instance.HasCutting(cutId))
            {
                try
                {
                    FabricationDataHelper.AddFabricationData(TargetDoc, null, false);
                    attDoc = SteelModelManager.Instance.GetAttachments(TargetDoc);
                    SCAssert.Assert(attDoc != null, "Cannot add fabrication data!");
                    SteelModelSyncState.Instance(TargetDoc).DuringPaste = true;
                }
                catch (System.Exception ex)
                {
                    SCAssert.Assert(false, ex);
                }
                finally
                {
                    if (attDoc == null)
                        SteelModelSyncState.Instance(TargetDoc).DuringPaste = false;
                }
            }

            return attDoc;
        }

        /// <summary>
        /// Gathers the external ids of the elements and adds each one's related objects to a handle
        /// set, which removes duplicate handles. It then converts the representation ids of the
        /// base objects and of each related handle. E.g. 2 base objects whose related objects give
        /// 3 distinct handles yield up to 5 ids.
        /// </summary>
        private ICollection<ObjectId> GetAcadEntsIds(Document doc, ICollection<ElementId> elemIds)
        {
            var ids = new List<ObjectId>();
            var extIds = new List<ExtObjectId>();
            var acadEnts = new HashSet<string>();
            foreach (var elemId in elemIds)
            {
                var elem = doc.GetElement(elemId);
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

            if (extIds.Count == 0)
                return ids;

            var filerObjs = new List<FilerObject>();
            foreach (var extId in extIds)
            {
                var filerObj = SteelModelManager.Instance.GetASObject(doc, extId);
                if (filerObj != null)
                {
                    var listBaseObjs = new List<FilerObject>() { filerObj };
                    filerObjs.AddRange(CloneController.GetRelatedObjects(listBaseObjs));
                }
            }

            foreach (var filerObj in filerObjs)
            {
                acadEnts.Add(filerObj.Handle);
            }

            if (extIds.Count > 0)
            {
                foreach (var extId in extIds)
                {
                    var filerObj = SteelModelManager.Instance.GetASObject(doc, extId);
                    SCAssert.Assert(filerObj != null, "Cannot open the AS filer object !");
                    if (filerObj != null)
                    {
                        var entId = DatabaseManager.GetReprId(filerObj);
                        if (!entId.IsNull())
                        {
                            // AsOldId turns the representation id into an AutoCAD ObjectId for the
                            // collection passed to Wblock.
                            var objId = new ObjectId(entId.AsOldId());
                            ids.Add(objId);
                        }
                    }
                }

                foreach (var handle in acadEnts)
                {
                    var filerObj = SteelModelManager.Instance.GetASObject(doc, handle);
                    SCAssert.Assert(filerObj != null, "Cannot open the AS filer object !");
                    if (filerObj != null)
                    {
                        var entId = DatabaseManager.GetReprId(filerObj);
                        if (!entId.IsNull())
                        {
                            var objId = new ObjectId(entId.AsOldId());
                            ids.Add(objId);
                        }
                    }
                }
            }

            return ids;
        }

        /// <summary>
        /// Static, so it can be added and removed as the same delegate; it depends on CurrentCutId
        /// having been set by BeforePasteElements.
        /// </summary>
        internal static void AcadEvent_PasteDb_Handler(object sender, IdMappingEventArgs args)
        {
            Instance.GetCurrentCopyPasteData().InitCopyHandle2PasteHandle(args);
        }

        public bool IsReplaceDummyParentsActive()
        {
            if (CurrentCutId == Guid.Empty)
                return false;

            CopyPasteDataEx cpData = null;
            if (!_data.TryGetValue(CurrentCutId, out cpData))
                return false;

            return cpData.PasteUtil != null;
        }

        /// <summary>
        /// Returns null, after an assert, when no cut is current or its entry was removed.
        /// </summary>
        public CopyPasteDataEx GetCurrentCopyPasteData()
        {
            CopyPasteDataEx res = null;
            if (!_data.TryGetValue(CurrentCutId, out res))
            {
                SCAssert.Assert(false, "Current copy/paste data is null !");
            }

            return res;
        }

        /// <summary>
        /// Created eagerly when the type initializes; the private constructor prevents other
        /// instances.
        /// </summary>
        private static CopyPasteManagerEx _instance = new CopyPasteManagerEx();

        // Cutting Id related data
        private Dictionary<Guid, CopyPasteDataEx> _data = new Dictionary<Guid, CopyPasteDataEx>();

        /// <summary>
        /// Set by OnCopyElements and BeforePasteElements; Guid.Empty means no cut is current.
        /// </summary>
        private Guid CurrentCutId { get; set; }
    }
}
