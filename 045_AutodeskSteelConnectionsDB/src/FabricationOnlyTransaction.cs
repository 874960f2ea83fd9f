/*
 * Wraps work on the steel fabrication model attached to a Revit document in a transaction, with a
 * lighter read-only variant at the end. The constructors make sure the attached model exists and
 * check nesting through the `TransInfo` record shared on the `SteelAttDocument`. That record holds
 * the outermost transaction's `ReadOnly` flag and an `Embedded` nesting counter. A write
 * transaction also sets an undo mark on the CAD database and opens a `DocumentAccess`. `Commit`
 * either discards the access (read-only) or commits it, then unwinds the counter. For writes it
 * then gathers external changes, runs the validator, regenerates geometry and subelement maps,
 * closes the undo mark, updates graphics and raises `AttachmentsModified`. `CancelTransaction`,
 * which is also what `Dispose` does, discards the access and, for writes, undoes one step back to
 * the constructor's mark, so a transaction disposed without `Commit` is rolled back.
 */
namespace Autodesk.SteelConnectionsDB
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Autodesk.AdvanceSteel.CADAccess;
    using Autodesk.AdvanceSteel.CADLink.Database;
    using Autodesk.AdvanceSteel.DocumentManagement;
    using Autodesk.Revit.DB.Steel;

    public class FabricationOnlyTransaction : IDisposable
    {
        /// <summary>
        /// Both constructors overwrite this default. Read-only transactions discard their changes
        /// on commit and may nest. A write transaction must be the outermost one.
        /// </summary>
        private bool _isReadOnly = true;
        /// <summary>
        /// True means nothing is open. The constructors leave it true when the attached document
        /// has no steel document, which turns `Commit` and `CancelTransaction` into no-ops.
        /// </summary>
        private bool _isFinished;
        /// <summary>
        /// Passed on to `HandleModelChanges` when a write commit refreshes graphics.
        /// </summary>
        private bool _bAskRevit2UpdateGraphics = true;
        /// <summary>
        /// Passed to the `DocumentAccess` opened by the constructors.
        /// </summary>
        private bool _allowASChangesPropagation = false;
        /// <summary>
        /// Set only once a transaction has really started. `Commit` and `CancelTransaction` use it
        /// to unwind the shared `TransInfo` and the undo mark.
        /// </summary>
        private SteelAttDocument _attachments;
        /// <summary>
        /// Open document access. It is disposed and set back to null by `Commit` or
        /// `CancelTransaction`.
        /// </summary>
        private DocumentAccess _da;
        /// <summary>
        /// A non-null task changes how a write commit ends. No Revit undo item is created,
        /// `AttachmentsModified` is not raised, and only then does
        /// `storeGeometryDataCacheForObject` fill the temporary geometry container.
        /// </summary>
        private IASTask _task;
        /// <summary>
        /// Maps old object ids to new ones. It is used to adapt loaded graphics history and to
        /// re-key stored subelement data during commit.
        /// </summary>
        private IDictionary<System.Guid, System.Guid> _oldNewUidDictionary;
        internal delegate void OnAttachmentModified(SteelAttDocument sad);
        internal delegate void ValidateChanges(SteelModelChanges smc);
        /// <summary>
        /// Static, so every handler sees write commits from all instances. It is raised only after
        /// a write commit made without a task.
        /// </summary>
        internal static event OnAttachmentModified AttachmentsModified;
        /// <summary>
        /// Invoked with the collected changes before geometry is updated. Changes are read again
        /// afterwards because the validator may cause more of them.
        /// </summary>
        internal FabricationOnlyTransaction.ValidateChanges _validator;
        /// <summary>
        /// When set, `updateChangedObjectsGeometry` copies this precomputed history instead of
        /// regenerating graphics.
        /// </summary>
        internal Dictionary<System.Guid, SteelElementGeometryHistoryData> _HistoryData;

        internal bool IsReadOnly { get { return _isReadOnly; } set { _isReadOnly = value; } }

        internal bool IsFinished { get { return _isFinished; } set { _isFinished = value; } }

        internal bool AskRevit2UpdateGraphics { get { return _bAskRevit2UpdateGraphics; } set { _bAskRevit2UpdateGraphics = value; } }

        internal bool AllowASChangesPropagation { get { return _allowASChangesPropagation; } set { _allowASChangesPropagation = value; } }

        /// <summary>
        /// Replaces any earlier map with one keyed by each item's `GetGuid()`. Two items with the
        /// same Guid make `Dictionary.Add` throw, and a null list throws in the loop.
        /// </summary>
        internal void SetHistoryData(System.Collections.Generic.IList<global::Autodesk.Revit.DB.Steel.SteelElementGeometryHistoryData> data)
        {
            _HistoryData = new System.Collections.Generic.Dictionary<System.Guid, SteelElementGeometryHistoryData>();
            foreach (global::Autodesk.Revit.DB.Steel.SteelElementGeometryHistoryData item in data)
            {
                _HistoryData.Add(item.GetGuid(), item);
            }
        }

        /// <summary>
        /// Write-only. The reference is stored as given and read later during `Commit`.
        /// </summary>
        internal IDictionary<Guid, Guid> OldNewObjectsDictionary { set { _oldNewUidDictionary = value; } }

        #region Store/read/allocate transaction context

        /// <summary>
        /// Constructor for task-driven work. The transaction is always a write and can never nest:
        /// any existing `TransInfo`, even a read-only one, makes it throw.
        /// </summary>
        internal FabricationOnlyTransaction(Autodesk.Revit.DB.Document doc, IASTask task, bool bAllowASChangesPropagation = true)
        {
            // Starts as finished, so if there is no attachment or no steel document the object
            // does nothing on commit or cancel.
            _isFinished = true;
            _bAskRevit2UpdateGraphics = true;
            _allowASChangesPropagation = bAllowASChangesPropagation;
            _isReadOnly = false;
            _task = task;
            // `CreateAttachedModel` runs before `GetAttachments` so an attachment can exist. A
            // failure is only asserted, and the code then goes on with whatever `GetAttachments`
            // returns.
            bool ok = SteelModelManager.Instance.CreateAttachedModel(doc);
            SCAssert.Assert(ok, "Cannot add fabrication information");
            SteelAttDocument sad = SteelModelManager.Instance.GetAttachments(doc);
            if (sad != null)
            {
                SteelAttDocument.TransactionInfo ti = sad.TransInfo;
                if (ti != null)
                {
                    // The assertion flags the nesting in checked builds, and the throw stops it in
                    // all builds.
                    SCAssert.Assert(false, "Illegal nesting of fabrication transactions");
                    throw new InvalidOperationException("cannot start a fabrication transaction while another one is already started");
                }
                Document ad = sad.ASDoc;
                if (ad != (Document)null)
                {
                    _isFinished = false;
                    _attachments = sad;
                    // `Embedded = 1` marks this as the outermost transaction on the shared record
                    // that other instances and `IsWriteTransactionStarted` read.
                    sad.TransInfo = new SteelAttDocument.TransactionInfo() { ReadOnly = _isReadOnly, Embedded = 1 };
                    Database asdb = sad.Db.CADDatabase;
                    // `CancelTransaction` and a failed commit close this mark and call
                    // `Undo(database, 1)`, which rolls the CAD database back to this point.
                    ok = SteelDwgServices.Instance.Enabler.MarkUndoStart(asdb);
                    SCAssert.Assert(ok, "Mark undo start failed");
                    _da = new DocumentAccess(ad, _isReadOnly, _allowASChangesPropagation);
                }
            }
        }

        /// <summary>
        /// General constructor. A read-only transaction may nest inside any open one by raising the
        /// shared counter. A write must be outermost and must find no queued fabrication tasks.
        /// </summary>
        internal FabricationOnlyTransaction(Autodesk.Revit.DB.Document doc, bool isReadOnly, bool bAskRevit2UpdateGraphics, bool bAllowASChangesPropagation = true)
        {
            _isFinished = true;
            _isReadOnly = isReadOnly;
            _bAskRevit2UpdateGraphics = bAskRevit2UpdateGraphics;
            _allowASChangesPropagation = bAllowASChangesPropagation;
            bool ok = SteelModelManager.Instance.CreateAttachedModel(doc);
            SCAssert.Assert(ok, "Cannot add fabrication information");
            SteelAttDocument sad = SteelModelManager.Instance.GetAttachments(doc);
            if (sad != null)
            {
                SteelAttDocument.TransactionInfo ti = sad.TransInfo;
                if (ti != null)
                {
                    if (_isReadOnly)
                    {
                        // Nesting keeps the outer record. For example, a read-only transaction
                        // opened inside a write takes `Embedded` from 1 to 2, and `ReadOnly` stays
                        // false because it describes the outer transaction.
                        ti.Embedded++;
                    }
                    else
                    {
                        SCAssert.Assert(false, "Illegal nesting of fabrication transactions");
                        throw new InvalidOperationException("cannot start a fabrication transaction while another one is already started");
                    }
                }

                // Writes are refused while the task queue holds items, since a queued task may
                // change the same model.
                if (!_isReadOnly)
                {
                    TasksQueue tq = sad.Tasks;
                    if (tq != null && tq.Any())
                    {
                        SCAssert.Assert(false, "Illegal start of fabrication transaction while fabrication tasks are executting");
                        throw new InvalidOperationException("cannot start a fabrication transaction while asynchronous fabrication tasks are queued for execution");
                    }
                }

                Document ad = sad.ASDoc;
                if (ad != (Document)null)
                {
                    _isFinished = false;
                    _attachments = sad;
                    // Only the outermost transaction creates the shared record. Nested ones reuse
                    // the one found above.
                    if (ti == null)
                    {
                        sad.TransInfo = new SteelAttDocument.TransactionInfo() { ReadOnly = _isReadOnly, Embedded = 1 };
                    }
                    // Read-only transactions set no undo mark, so cancelling them never calls
                    // `Undo`.
                    if (!_isReadOnly)
                    {
                        Database asdb = sad.Db.CADDatabase;
                        ok = SteelDwgServices.Instance.Enabler.MarkUndoStart(asdb);
                        SCAssert.Assert(ok, "Mark undo start failed");
                    }
                    _da = new DocumentAccess(ad, _isReadOnly, _allowASChangesPropagation);
                }
            }
        }

        #endregion

        #region Commit/cancel/dispose transaction

        /// <summary>
        /// Discards the access, unwinds the shared counter, clears recorded external changes and,
        /// for a write, closes the undo mark and undoes it. Calling it again, or after `Commit`,
        /// does nothing because `_isFinished` is already true.
        /// </summary>
        public virtual void CancelTransaction()
        {
            if (!_isFinished)
            {
                // Set before anything can throw, so a second call after an exception does not
                // repeat the work.
                _isFinished = true;
                if (_da != null)
                {
                    // If discarding throws, the access is still disposed and cleared before the
                    // exception goes on to the caller.
                    try
                    {
                        _da.DiscardAllChanges();
                    }
                    catch (Exception)
                    {
                        _da.Dispose();
                        _da = null;
                        throw;
                    }
                    _da.Dispose();
                    _da = null;
                }
                else
                {
                    SCAssert.Assert(false, "How can we have an invalid document access inside a valid transaction?");
                }
                if (_attachments != null)
                {
                    SteelAttDocument.TransactionInfo ti = _attachments.TransInfo;
                    if (ti != null)
                    {
                        // `Embedded == 1` means this is the outermost transaction, so clearing the
                        // record lets a new write start. Otherwise the counter is lowered, and
                        // nested transactions are expected to be read-only.
                        if (ti.Embedded == 1)
                        {
                            _attachments.TransInfo = null;
                        }
                        else
                        {
                            ti.Embedded--;
                            SCAssert.Assert(_isReadOnly, "Unexpected nested write transaction");
                        }
                    }
                    else
                    {
                        SCAssert.Assert(false, "Missing transaction information on cancel");
                    }
                    // Drops changes recorded for this external model id so a later commit does not
                    // pick them up.
                    SteelDwgServices.Instance.Changes.ClearChanges(_attachments.ExtModelId);
                    if (!_isReadOnly && _attachments.Db != null)
                    {
                        Database database = _attachments.Db.CADDatabase;
                        if (database != null)
                        {
                            // `MarkUndoEnd` closes the group opened in the constructor, then
                            // `Undo(database, 1)` reverts that one group.
                            bool ok = SteelDwgServices.Instance.Enabler.MarkUndoEnd(database);
                            ok = SteelDwgServices.Instance.Enabler.Undo(database, 1);
                        }
                    }
                }

                _isFinished = true;
            }
        }

        /// <summary>
        /// Reads only the shared record. It returns true when a transaction is open and the
        /// outermost one is a write. A read-only transaction nested inside a write therefore also
        /// reports true.
        /// </summary>
        public static bool IsWriteTransactionStarted(Autodesk.Revit.DB.Document doc)
        {
            bool isWriteTransaction = false;
            SteelAttDocument sad = SteelModelManager.Instance.GetAttachments(doc);
            if (sad != null)
            {
                SteelAttDocument.TransactionInfo ti = sad.TransInfo;
                if (ti != null)
                {
                    isWriteTransaction = !ti.ReadOnly;
                }
            }

            return isWriteTransaction;
        }

        /// <summary>
        /// Commits with no changes collected beforehand; the write path then builds an empty
        /// `SteelModelChanges`.
        /// </summary>
        public virtual void Commit()
        {
            Commit(null);
        }

        /// <summary>
        /// Order for a write: commit the access, unwind the counter, create the Revit undo item,
        /// collect and validate changes, update geometry and subelement maps, close the undo mark,
        /// refresh graphics, then notify. `smc` may carry changes the caller already collected.
        /// </summary>
        internal void Commit(SteelModelChanges smc)
        {
            if (!_isFinished)
            {
                // Marked finished before the commit is tried, so after a failure the later
                // `Dispose` does not run `CancelTransaction` again; the catch block does its own
                // rollback.
                _isFinished = true;
                if (_da != null)
                {
                    try
                    {
                        // A read-only transaction keeps nothing, so its commit only discards.
                        if (_isReadOnly)
                        {
                            _da.DiscardAllChanges();
                        }
                        else
                        {
                            _da.Commit();
                        }
                    }
                    catch
                    {
                        // On failure: release the access, unwind the counter, clear recorded
                        // changes and, for a write, undo back to the constructor's mark, then
                        // rethrow.
                        _da.Dispose();
                        _da = null;
                        if (_attachments != null)
                        {
                            SteelAttDocument.TransactionInfo failedTi = _attachments.TransInfo;
                            if (failedTi != null)
                            {
                                if (failedTi.Embedded == 1)
                                {
                                    _attachments.TransInfo = null;
                                }
                                else
                                {
                                    failedTi.Embedded--;
                                }
                            }
                            SteelDwgServices.Instance.Changes.ClearChanges(_attachments.ExtModelId);
                            if (!_isReadOnly && _attachments.Db != null)
                            {
                                Database database = _attachments.Db.CADDatabase;
                                if (database != null)
                                {
                                    SteelDwgServices.Instance.Enabler.MarkUndoEnd(database);
                                    SteelDwgServices.Instance.Enabler.Undo(database, 1);
                                }
                            }
                        }
                        throw;
                    }
                    _da.Dispose();
                    _da = null;
                }
                else
                {
                    SCAssert.Assert(false, "How can we have an invalid document access inside a valid transaction?");
                }
                // Counter unwinding follows the same rule as in `CancelTransaction`.
                if (_attachments != null)
                {
                    SteelAttDocument.TransactionInfo ti = _attachments.TransInfo;
                    if (ti != null)
                    {
                        if (ti.Embedded == 1)
                        {
                            _attachments.TransInfo = null;
                        }
                        else
                        {
                            ti.Embedded--;
                            SCAssert.Assert(_isReadOnly, "Unexpected nested write transaction");
                        }
                    }
                    else
                    {
                        SCAssert.Assert(false, "Missing transaction information on dispose");
                    }
                    // Everything below runs only for writes; a read-only commit ends after the
                    // counter is unwound.
                    if (!_isReadOnly)
                    {
                        System.Guid guidUndoItem = System.Guid.Empty;
                        // A Revit undo item is made only outside document open and outside a task.
                        // Otherwise `guidUndoItem` stays `Guid.Empty`, which later turns off the
                        // graphics refresh unless a SCH upgrade is running.
                        if (!SteelModelSyncState.DuringOpen && _task == null)
                        {
                            guidUndoItem = _attachments.GetUndoInfo().GetUndoItemIdForSteelElementsSyncChanges();
                            if (System.Guid.Empty == guidUndoItem)
                            {
                                SCAssert.Assert(false, "Why do we get invalid uid for Undo here");
                            }
                            else
                            {
                                Autodesk.Revit.DB.Steel.SteelModelManager.GetInstance().CreateSteelElementsUndoItem(_attachments.RvtDoc, guidUndoItem);
                            }
                        }

                        // A caller-supplied `smc` is filled in place. Otherwise a new, empty one
                        // is used.
                        if (smc == null)
                        {
                            smc = new SteelModelChanges();
                        }
                        ChangesFromExt changesFromExt = SteelDwgServices.Instance.Changes;
                        // Picks up changes the external model recorded under this attachment's
                        // model id.
                        if (changesFromExt.AnyChanges(_attachments.ExtModelId))
                        {
                            SteelModelChanges steelModelChanges = changesFromExt.GetChanges(_attachments.ExtModelId);
                            if (steelModelChanges != null)
                            {
                                smc.SetFrom(steelModelChanges);
                            }
                        }

                        if (_validator != null)
                        {

                            // The validator sees the changes first. Since it may change the model
                            // further, the recorded changes are read into `smc` again afterwards.
                            _validator.Invoke(smc);

                            if (changesFromExt.AnyChanges(_attachments.ExtModelId))
                            {
                                SteelModelChanges steelModelChanges = changesFromExt.GetChanges(_attachments.ExtModelId);
                                if (steelModelChanges != null)
                                {
                                    smc.SetFrom(steelModelChanges);
                                }
                            }
                        }

                        // Created before geometry and subelement updates so
                        // `updateSubelementsMaps` can call `CollectChangedElements` on it.
                        RevitUpdater rvtUpd = new RevitUpdater(_attachments.RvtDoc);
                        // Saves regenerated geometry and rebuilds subelement maps for new and
                        // changed objects before the undo group is closed.
                        FinishFabricationModelChanges(smc, rvtUpd);

                        // Closes the undo group opened by the constructor.
                        bool ok = SteelDwgServices.Instance.Enabler.MarkUndoEnd(_attachments.Db.CADDatabase);
                        SCAssert.Assert(ok, "Mark undo end failed");

                        // For example, a commit during document open has an empty undo id, so
                        // graphics refresh only if a SCH upgrade is in progress. A normal commit
                        // outside a task always refreshes.
                        bool fUpdateGraphics = System.Guid.Empty != guidUndoItem;
                        if (!fUpdateGraphics)
                        {
                            SteelModelSyncState syncState = SteelModelSyncState.Instance(_attachments.RvtDoc);
                            if (syncState != null && syncState.DuringSCHUpgrade)
                            {
                                fUpdateGraphics = true;
                            }
                        }
                        // Graphics update is asynchronous, which means next check is not reliable,  and can have harm consequences if we uninitialize storage type in different context than initial one.
                        if (fUpdateGraphics)
                        {
                            string aliasesChanges2Should_be_notified = null;
                            // HandleModelChanges updates graphics in Revit
                            _attachments.GetUndoInfo().HandleModelChanges(guidUndoItem, ref aliasesChanges2Should_be_notified, rvtUpd, _bAskRevit2UpdateGraphics);
                        }
                        // Listeners are told only about commits made outside a task.
                        if (_task == null && AttachmentsModified != null)
                        {
                            AttachmentsModified(_attachments);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Geometry is updated before subelement maps.
        /// </summary>
        private void FinishFabricationModelChanges(SteelModelChanges smc, RevitUpdater rvtUpd)
        {
            updateChangedObjectsGeometry(smc);
            updateSubelementsMaps(smc, rvtUpd);
        }

        /// <summary>
        /// Works on the union of new and changed object ids. With history data set, it copies the
        /// stored history bytes onto each object. Otherwise it regenerates graphics per object,
        /// saves them in the primary process, and fills the temporary container.
        /// </summary>
        private void updateChangedObjectsGeometry(SteelModelChanges smc)
        {
            System.Diagnostics.Stopwatch sw = null;
            // Timing and counts go to the journal only when auditing is on.
            if (SteelDwgSettingsManager.Instance.EnableAudit)
            {
                sw = System.Diagnostics.Stopwatch.StartNew();
                int changedCount = 0;
                if (smc != null)
                {
                    changedCount += smc.NewItems.Count + smc.ChangedItems.Count;
                }
                ApplicationUtilities.WriteJournalComment("Cyborg: Update changed objects geometry: " + changedCount + " objects", true);
            }

            // The set removes ids that show up among both new and changed items, so each object is
            // handled once.
            HashSet<Guid> changedIds = new HashSet<Guid>();
            if (smc != null)
            {
                changedIds.UnionWith(smc.NewItems.Values);
                changedIds.UnionWith(smc.ChangedItems.Values);

                if (_attachments != null)
                {
                    Autodesk.Revit.DB.Document rvtDoc = _attachments.RvtDoc;
                    if (rvtDoc != null)
                    {
                        // Only the primary process saves regenerated graphics onto objects.
                        // Elsewhere the low-level access is opened read-only (`!bUpdateGraphics`).
                        bool bUpdateGraphics = Autodesk.Revit.DB.Steel.SteelModelManager.GetInstance().IsPrimaryProcess();
                        // History path: ids with no cached history, or with a history size of 0,
                        // are skipped.
                        if (_HistoryData != null)
                        {
                            using (DocumentAccess daObjects = SteelModelManager.Instance.GetASLowLevelModelAccess(_attachments, false, false))
                            {
                                foreach (Guid uid in changedIds)
                                {
                                    SteelElementGeometryHistoryData elmDataHistory = getCachedGeometryDataForObjectFromTransactionTask(uid);
                                    if (null != elmDataHistory)
                                    {
                                        int size = elmDataHistory.GetGeometryGenerationHistorySize();
                                        if (size > 0)
                                        {
                                            // The buffer is sized to the history length and then
                                            // filled by the history data before its bytes are
                                            // saved on the object.
                                            using (MarshalBufferManager buffer = new MarshalBufferManager(size))
                                            {
                                                elmDataHistory.GetGeometryGenerationHistory(buffer.Buffer);
                                                FilerObject fo = SteelModelManager.Instance.GetASObject(rvtDoc, uid);
                                                if ((FilerObject)null != fo)
                                                {
                                                    AsyncRvtDataSerializer.SaveGraphicalData(fo, buffer.GetBytes());
                                                }
                                            }
                                        }
                                    }
                                }
                                // Committing the low-level access keeps the graphical data written
                                // in the loop.
                                daObjects.Commit();
                            }
                        }
                        else
                        {
                            // The container is reset so it holds only objects from this commit.
                            SteelElementTempGeometryContainer container = Autodesk.Revit.DB.Steel.SteelModelManager.GetInstance().GetSteelElementTempGeometryContainer(_attachments.RvtDoc);
                            if (container != null)
                            {
                                container.Reset();
                            }

                            using (DocumentAccess daObjects = SteelModelManager.Instance.GetASLowLevelModelAccess(_attachments, !bUpdateGraphics, false))
                            {
                                foreach (Guid uid in changedIds)
                                {
                                    // Keeps each object's generated geometry within one loop pass;
                                    // the helper is disposed at the end of each pass.
                                    using (GeomDisposeHelper helper = new GeomDisposeHelper())
                                    {
                                        FilerObject fo = SteelModelManager.Instance.GetASObject(rvtDoc, uid);
                                        if ((FilerObject)null != fo)
                                        {
                                            // Saved generation history is adapted to the new ids
                                            // before it is used to regenerate graphics.
                                            GraphicsGenerationDataHistory ggdh = AsyncRvtDataSerializer.LoadGraphicalData(fo);
                                            if (ggdh != null && _oldNewUidDictionary != null)
                                            {
                                                ggdh.Adapt(_oldNewUidDictionary);
                                            }
                                            helper.graphicalData = SteelGraphicsUtilities.GetGraphics(rvtDoc, fo, out helper.fineGrep, out helper.mediumGrep, out helper.coarseGrep, out helper.trf, ggdh);

                                            // The regenerated graphics are written back to the
                                            // object only in the primary process.
                                            if (bUpdateGraphics)
                                            {
                                                AsyncRvtDataSerializer.SaveGraphicalData(fo, helper.graphicalData);
                                            }

                                            // save geometry data in temporary container that is later used for graphics refresh
                                            if (null != container)
                                            {
                                                // Passed by `ref` so any null list is replaced by an
                                                // empty one in the helper as well. The method stores
                                                // data only when a task is set.
                                                storeGeometryDataCacheForObject(container, fo, ref helper.fineGrep, ref helper.mediumGrep, ref helper.coarseGrep, helper.trf, helper.graphicalData);
                                            }
                                        }
                                    }
                                }
                                // Keeps the graphical data saved in the loop.
                                daObjects.Commit();
                            }
                        }
                    }
                }
            }

            if (SteelDwgSettingsManager.Instance.EnableAudit)
            {
                sw.Stop();
                ApplicationUtilities.WriteJournalComment("Cyborg: Update changed objects geometry: " + sw.ElapsedMilliseconds + " milliseconds", true);
            }
        }

        /// <summary>
        /// Rebuilds the subelement maps for the main elements touched by this commit. It resets the
        /// cached info for every new, changed and erased id, finds or integrates the main element
        /// of each new or changed id, then rebuilds and saves that element's map.
        /// </summary>
        private void updateSubelementsMaps(SteelModelChanges smc, RevitUpdater rvtUpd)
        {
            if (smc != null && smc.AnyChanges())
            {
                HashSet<Guid> changedIds = new HashSet<Guid>();
                changedIds.UnionWith(smc.NewItems.Values);
                changedIds.UnionWith(smc.ChangedItems.Values);

                // Erased ids go into `actualIds` so `Reset` clears their entries. They stay out of
                // `changedIds` because they cannot be integrated or loaded.
                HashSet<Guid> actualIds = new HashSet<Guid>(changedIds);
                actualIds.UnionWith(smc.ErasedItems.Values);

                if (null != actualIds && _attachments != null)
                {
                    SubelementsInfo subelementsInfo = _attachments.SubelementsInfo;
                    if (subelementsInfo != null)
                    {
                        // according to rvtUpd documentation, CollectChangedElements should be called before freeing Element ids
                        // even when element are deleted, calling modification and cleaning elements should not break this method
                        if (rvtUpd != null)
                        {
                            rvtUpd.CollectChangedElements();
                        }

                        // this is required to update subelements ids of elements whose sub element were deleted
                        _attachments.SubelementsInfo.Reset(actualIds);

                        Autodesk.Revit.DB.Document rvtDoc = _attachments.RvtDoc;
                        if (rvtDoc != null)
                        {
                            using (DocumentAccess daObjects = SteelModelManager.Instance.GetASLowLevelModelAccess(_attachments, false, false))
                            {
                                // collect new main elements (these not exist in the mapping - new added main objects)
                                HashSet<Guid> mainElementsIds = new HashSet<Guid>();
                                // A changed subelement resolves to its main element. An id with no
                                // known main (`Guid.Empty`) is integrated, and the main id this
                                // returns is kept only if it is not empty.
                                foreach (Guid id in changedIds)
                                {
                                    Guid mainId = subelementsInfo.GetMainElement(id);
                                    if (Guid.Empty == mainId)
                                    {
                                        mainId = subelementsInfo.IntegrateElement(rvtDoc, id);
                                        if (Guid.Empty != mainId)
                                        {
                                            mainElementsIds.Add(mainId);
                                        }
                                    }
                                    else
                                    {
                                        mainElementsIds.Add(mainId);
                                    }
                                }

                                // upldate maps in save changed map in new elements and changed main elements
                                foreach (Guid uid in mainElementsIds)
                                {
                                    FilerObject fo = SteelModelManager.Instance.GetASObject(rvtDoc, uid);
                                    if ((FilerObject)null != fo)
                                    {

                                        // Loads the subelement data saved on the main object
                                        // earlier.
                                        IDictionary<System.Guid, SubelementsInfo.SubelementInfo> dataHistory = null;
                                        dataHistory = AsyncRvtDataSerializer.LoadSubelementsData(fo);

                                        // Re-keys the loaded data. For example, an entry keyed A
                                        // with A→B in the map becomes an entry keyed B whose
                                        // `subId` is B. Keys not in the map are asserted and
                                        // dropped.
                                        if (dataHistory != null && _oldNewUidDictionary != null)
                                        {
                                            System.Collections.Generic.Dictionary<System.Guid, SubelementsInfo.SubelementInfo> newDataHistory = new System.Collections.Generic.Dictionary<System.Guid, SubelementsInfo.SubelementInfo>();
                                            foreach (var item in dataHistory)
                                            {
                                                System.Guid newUid;
                                                if (_oldNewUidDictionary.TryGetValue(item.Key, out newUid))
                                                {
                                                    var subInfo = item.Value;
                                                    subInfo.subId = newUid;
                                                    newDataHistory.Add(newUid, subInfo);
                                                }
                                                else
                                                {
                                                    SCAssert.Assert(false, "Subelement missing from adapter dictionary");
                                                }
                                            }
                                            dataHistory = newDataHistory;
                                        }

                                        IDictionary<Guid, SubelementsInfo.SubelementInfo> localSubelementsMap = null;
                                        // The rebuilt map replaces the saved one on the object.
                                        localSubelementsMap = subelementsInfo.BuildSubelementsIds(uid, dataHistory);

                                        AsyncRvtDataSerializer.SaveSubelementsData(fo, localSubelementsMap);
                                    }
                                }
                                // Commits the low-level access so the saved maps are kept.
                                daObjects.Commit();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when no history data is set or the id has no entry.
        /// </summary>
        private SteelElementGeometryHistoryData getCachedGeometryDataForObjectFromTransactionTask(System.Guid id)
        {
            SteelElementGeometryHistoryData ele = null;
            if (_HistoryData != null)
            {
                _HistoryData.TryGetValue(id, out ele);
            }
            return ele;
        }

        /// <summary>
        /// Stores regenerated geometry, and serialized generation history, in the temporary
        /// container, but only when the transaction has a task. If at least one detail level has
        /// geometry, null lists become empty lists before `SetGraphics`, so all three levels are
        /// always set.
        /// </summary>
        private void storeGeometryDataCacheForObject(SteelElementTempGeometryContainer container, FilerObject fo,
            ref IList<Autodesk.Revit.DB.GeometryObject> fineGrep, ref IList<Autodesk.Revit.DB.GeometryObject> mediumGrep, ref IList<Autodesk.Revit.DB.GeometryObject> coarseGrep, Autodesk.Revit.DB.Transform trf, GraphicsGenerationDataHistory ggdh)
        {
            if (_task != null && (FilerObject)null != fo && null != container)
            {
                if (null != fineGrep || mediumGrep != null || coarseGrep != null)
                {
                    SteelElementGeometryData geomData = container.AddGeometryData(fo.GetUniqueId());
                    if (null == fineGrep)
                    {
                        fineGrep = new List<Autodesk.Revit.DB.GeometryObject>();
                    }

                    if (null == mediumGrep)
                    {
                        mediumGrep = new List<Autodesk.Revit.DB.GeometryObject>();
                    }

                    if (null == coarseGrep)
                    {
                        coarseGrep = new List<Autodesk.Revit.DB.GeometryObject>();
                    }
                    geomData.SetGraphics(fineGrep, mediumGrep, coarseGrep, trf);
                }

                if (ggdh != null)
                {
                    GraphicalDataSerializer s = new GraphicalDataSerializer();
                    byte[] bytes = s.Save(ggdh);
                    // Null or empty serialized history adds no history entry.
                    if (bytes != null && bytes.Count() > 0)
                    {
                        SteelElementGeometryHistoryData geomDataHistory = container.AddGeometryHistoryData(fo.GetUniqueId());
                        using (MarshalBufferManager buffer = new MarshalBufferManager(bytes))
                        {
                            geomDataHistory.SetGeometryGenerationHistory(buffer.Buffer, buffer.BufferSize);
                        }
                    }
                }
            }
        }

        #region IDisposable Support

        /// <summary>
        /// Makes a second `Dispose` call do nothing.
        /// </summary>
        private bool disposedValue; // To detect redundant calls

        /// <summary>
        /// Cancels the transaction. After `Commit` this is a no-op, so `using` without `Commit`
        /// rolls a write back.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                CancelTransaction();

                disposedValue = true;
            }
        }

        /// <summary>
        /// Public entry point for `using` blocks; it runs the disposal path above.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
        #endregion
    }

    /// <summary>
    /// Read-only access to the attached steel document. It joins the shared nesting counter but
    /// makes no nesting checks, sets no undo mark and does not create an attached model. It can
    /// therefore be opened inside a write transaction, and does nothing when the document has no
    /// attachment.
    /// </summary>
    internal class FabricationReadOnlyTransaction : IDisposable
    {
        private DocumentAccess _da;
        private SteelAttDocument _att;

        public FabricationReadOnlyTransaction(Autodesk.Revit.DB.Document doc)
        {
            _att = SteelModelManager.Instance.GetAttachments(doc);
            if (_att != null)
            {
                SteelAttDocument.TransactionInfo ti = _att.TransInfo;
                if (ti != null)
                {
                    // Nests into whatever transaction is open, including a write, by raising the
                    // counter.
                    ti.Embedded++;
                }
                else
                {
                    _att.TransInfo = new SteelAttDocument.TransactionInfo() { ReadOnly = true, Embedded = 1 };
                }

                Document ad = _att.ASDoc;
                // Opened read-only and without change propagation.
                _da = new DocumentAccess(ad, true, false);
            }
        }

        /// <summary>
        /// Disposes the access and then unwinds the counter by the same rule as the main class.
        /// `_da` is cleared, so a second call does nothing.
        /// </summary>
        private void FinishTransaction()
        {
            if (_da != null)
            {
                try
                {
                    _da.Dispose();

                    SteelAttDocument.TransactionInfo ti = _att.TransInfo;
                    if (ti != null)
                    {
                        if (ti.Embedded == 1)
                        {
                            _att.TransInfo = null;
                        }
                        else
                        {
                            ti.Embedded--;
                        }
                    }
                    else
                    {
                        SCAssert.Assert(false, "Missing transaction information.");
                    }
                }
                catch
                {
                    // Cleared before rethrowing so the access is not disposed again.
                    _da = null;
                    throw;
                }

                _da = null;
            }
        }

        #region IDisposable Support

        /// <summary>
        /// Makes a second `Dispose` call do nothing.
        /// </summary>
        private bool disposedValue; // To detect redundant calls

        /// <summary>
        /// Ends the read access and unwinds the counter once.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                FinishTransaction();

                disposedValue = true;
            }
        }

        /// <summary>
        /// Public entry point for `using` blocks.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
