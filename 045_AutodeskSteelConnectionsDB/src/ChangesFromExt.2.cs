/*
 * Buffers the steel model changes and warning changes reported from the steel side, per external
 * model id, until they are merged into the document's attachment or discarded. The Add methods
 * create a model's entry on first use. IntegrateAndResetChanges hands the gathered changes to the
 * SteelAttDocument of workshared or cloud documents and drops both entries, while the Clear
 * methods discard entries without merging. Methods that take a Revit document find the model id
 * through SteelModelManager attachments.
 */
using System;
using System.Collections.Generic;

using Revit_DB = Autodesk.Revit.DB;

using Autodesk.SteelConnectionsDB.Warnings;

namespace Autodesk.SteelConnectionsDB
{
    class ChangesFromExt
    {
        /// <summary>
        /// Exposes the backing dictionary itself, so the setter replaces the storage that every
        /// other method reads and writes.
        /// </summary>
        internal Dictionary<string, SteelModelChanges> ModelsChanges
        {
            get { return _modelsChanges; }
            set { _modelsChanges = value; }
        }

        internal Dictionary<string, WarningsChanges> WarningsChanges
        {
            get { return _modelsWarningsChanges; }
            set { _modelsWarningsChanges = value; }
        }

        /// <summary>
        /// Unlike GetWarningsChanges, creates and stores an empty entry when the model has none, so
        /// callers never get null.
        /// </summary>
        internal SteelModelChanges GetChanges(string strModelId)
        {
            SteelModelChanges mc = null;
            _modelsChanges.TryGetValue(strModelId, out mc);
            if(mc == null)
            {
                mc = new SteelModelChanges();
                _modelsChanges.Add(strModelId, mc);
            }
            return mc;
        }

        /// <summary>
        /// Returns null when no warnings have been recorded for the model.
        /// </summary>
        internal WarningsChanges GetWarningsChanges(string strModelId)
        {
            WarningsChanges mc = null;
            _modelsWarningsChanges.TryGetValue(strModelId, out mc);
            return mc;
        }

        internal void AddChangedItem(object caller, string strModelId, string strHandle, Guid itemUid)
        {
            // SCAssert only reports a failed check; the change is still recorded when the caller
            // is not SteelDwgServices.
            SCAssert.Assert(caller != null && caller is SteelDwgServices, 
                "You might be trying to call this method illegally and potentially break work-sharing.");

            SteelModelChanges modelChanges = null;
            if(!_modelsChanges.TryGetValue(strModelId, out modelChanges))
            {
                modelChanges = new SteelModelChanges();
                _modelsChanges.Add(strModelId, modelChanges);
            }
            modelChanges.AddChangedItem(strHandle, itemUid);
        }

        internal void AddNewItem(object caller, string strModelId, string strHandle, Guid itemUid)
        {
            SCAssert.Assert(caller != null && caller is SteelDwgServices,
                "You might be trying to call this method illegally and potentially break work-sharing or something else.");
            SteelModelChanges modelChanges = null;
            if (!_modelsChanges.TryGetValue(strModelId, out modelChanges))
            {
                modelChanges = new SteelModelChanges();
                _modelsChanges.Add(strModelId, modelChanges);
            }
            modelChanges.AddNewItem(strHandle, itemUid);
        }

        internal void AddNewItems(object caller, string strModelId, Dictionary<string, Guid> items)
        {
            SCAssert.Assert(caller != null && caller is SteelDwgServices,
                "You might be trying to call this method illegally and potentially break work-sharing or something else.");
            SteelModelChanges modelChanges = null;
            if (!_modelsChanges.TryGetValue(strModelId, out modelChanges))
            {
                modelChanges = new SteelModelChanges();
                _modelsChanges.Add(strModelId, modelChanges);
            }
            modelChanges.AddNewItems(items);
        }

        internal void AddErasedItem(object caller, string strModelId, string strHandle, Guid itemUid)
        {
            SCAssert.Assert(caller != null && caller is SteelDwgServices,
                "You might be trying to call this method illegally and potentially break work-sharing or something else.");
            SteelModelChanges modelChanges = null;
            if (!_modelsChanges.TryGetValue(strModelId, out modelChanges))
            {
                modelChanges = new SteelModelChanges();
                _modelsChanges.Add(strModelId, modelChanges);
            }
            modelChanges.AddErasedItem(strHandle, itemUid);
        }

        /// <summary>
        /// There is no caller check here, unlike the Add methods for model changes, and the caller
        /// argument is not used.
        /// </summary>
        internal void AddWarning(object caller, string strModelId, Revit_DB.ElementId id, Revit_DB.FailureDefinitionId failure)
        {
            WarningsChanges modelChanges = null;
            if (!_modelsWarningsChanges.TryGetValue(strModelId, out modelChanges))
            {
                modelChanges = new WarningsChanges();
                _modelsWarningsChanges.Add(strModelId, modelChanges);
            }
            modelChanges.AddWarning(id, failure);
        }

        /// <summary>
        /// Does nothing when the document has no attachment or model id; otherwise an empty entry
        /// is created first so the removal always has a target.
        /// </summary>
        internal void RemoveWarnings(object caller, Revit_DB.Document doc, Revit_DB.ElementId id)
        {
            SteelAttDocument eat = SteelModelManager.Instance.GetAttachments(doc);
            if(eat != null && eat.ExtModelId != null)
            {
                WarningsChanges modelChanges = null;
                if (!_modelsWarningsChanges.TryGetValue(eat.ExtModelId, out modelChanges))
                {
                    modelChanges = new WarningsChanges();
                    _modelsWarningsChanges.Add(eat.ExtModelId, modelChanges);
                }
                modelChanges.RemoveWarnings(doc, id);
            }
        }

        internal void IntegrateAndResetChanges(SteelAttDocument eat)
        {
            if(eat == null)
            {
                SCAssert.Assert(false, "The external attachment is null !");
                return;
            }

            if(string.IsNullOrWhiteSpace(eat.ExtModelId))
            {
                SCAssert.Assert(false, "Bad model id");
                return;
            }
            string strModelId = eat.ExtModelId;
            SteelModelChanges modelChanges = null;
            // With no recorded model changes, the method leaves any warnings entry for the model
            // in place.
            if (_modelsChanges.TryGetValue(strModelId, out modelChanges))
            {
                // Only workshared or cloud documents keep a change increment on the attachment;
                // for other documents the changes are dropped.
                if (eat.RvtDoc.IsWorkshared || eat.RvtDoc.IsModelInCloud)
                {
                    if (eat.ModelChanges == null)
                        eat.ModelChanges = new SteelModelChangesIncrement();
                    // Adds to any existing increment instead of replacing it, so changes from
                    // several integrations build up on the attachment.
                    eat.ModelChanges.AddChanges(modelChanges);
                }
                _modelsChanges.Remove(strModelId);
                _modelsWarningsChanges.Remove(strModelId);
            }
        }

        internal void ClearChanges(Revit_DB.Document doc)
        {
            SteelAttDocument eat = SteelModelManager.Instance.GetAttachments(doc);
            if (eat != null && eat.ExtModelId != null)
            {
                _modelsChanges.Remove(eat.ExtModelId);
                _modelsWarningsChanges.Remove(eat.ExtModelId);
            }
        }

        /// <summary>
        /// Removes only the warnings and leaves model changes in place.
        /// </summary>
        internal void ClearWarnings(Revit_DB.Document doc)
        {
            SteelAttDocument eat = SteelModelManager.Instance.GetAttachments(doc);
            if (eat != null && eat.ExtModelId != null)
            {
                _modelsWarningsChanges.Remove(eat.ExtModelId);
            }
        }

        /// <summary>
        /// Dictionary.Remove throws on a null key, so strModelId must not be null; an id with no
        /// entry is ignored.
        /// </summary>
        internal void ClearChanges(string strModelId)
        {
            _modelsChanges.Remove(strModelId);
            _modelsWarningsChanges.Remove(strModelId);
        }

        /// <summary>
        /// False when the model has no entry, otherwise whatever the entry's own AnyChanges
        /// reports.
        /// </summary>
        internal bool AnyChanges(string strModelId)
        {
            bool bAnyChanges = false;
            SteelModelChanges modelChanges = null;
            if(_modelsChanges.TryGetValue(strModelId, out modelChanges))
            {
                bAnyChanges = modelChanges.AnyChanges();
            }
            return bAnyChanges;
        }

        // data
        Dictionary<string, SteelModelChanges> _modelsChanges = new Dictionary<string, SteelModelChanges>();
        /// <summary>
        /// Both dictionaries are keyed by the external model id from SteelAttDocument.ExtModelId
        /// and start empty.
        /// </summary>
        Dictionary<string, WarningsChanges> _modelsWarningsChanges = new Dictionary<string, WarningsChanges>();
    }
}
