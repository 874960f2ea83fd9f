/*
 * Collects steel model changes and Revit warnings per external model id until they are integrated
 * or discarded. The Add methods build up one SteelModelChanges per model id, created on first use,
 * and warnings build up the same way in one WarningsChanges per model id. IntegrateAndResetChanges
 * moves a model's changes into its attachment's change increment for workshared or cloud documents
 * and then drops both entries for that id. The Clear methods drop the entries without integrating
 * them. Methods that take a Revit document find the model id through its steel attachments and do
 * nothing when the attachments or the id are missing.
 */
namespace Autodesk.SteelConnectionsDB
{
    using System;
    using System.Collections.Generic;
    using Autodesk.Revit.DB;

    internal class ChangesFromExt
    {
        #region Internal Properties

        /// <summary>
        /// The setter replaces the whole map. Every method uses the field directly, so it must not
        /// be set to null.
        /// </summary>
        internal Dictionary<string, SteelModelChanges> ModelsChanges
        {
            get
            {
                return this._modelsChanges;
            }

            set
            {
                this._modelsChanges = value;
            }
        }

        internal Dictionary<string, WarningsChanges> WarningsChanges
        {
            get
            {
                return this._modelsWarningsChanges;
            }

            set
            {
                this._modelsWarningsChanges = value;
            }
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Unlike GetWarningsChanges, this creates and stores an empty SteelModelChanges when the
        /// model id has none, so it never returns null. The id must not be null, because the
        /// dictionary rejects null keys.
        /// </summary>
        internal SteelModelChanges GetChanges(string strModelId)
        {
            SteelModelChanges modelChanges = null;
            this._modelsChanges.TryGetValue(strModelId, out modelChanges);
            if (modelChanges == null)
            {
                modelChanges = new SteelModelChanges();
                this._modelsChanges.Add(strModelId, modelChanges);
            }

            return modelChanges;
        }

        /// <summary>
        /// Returns null when no warnings were recorded for the model id; nothing is created.
        /// </summary>
        internal WarningsChanges GetWarningsChanges(string strModelId)
        {
            WarningsChanges modelWarningsChanges = null;
            this._modelsWarningsChanges.TryGetValue(strModelId, out modelWarningsChanges);
            return modelWarningsChanges;
        }

        internal void AddChangedItem(Object caller, string strModelId, string strHandle, Guid itemUid)
        {
            // The caller check only reports through SCAssert when the caller is not
            // SteelDwgServices; the change is recorded either way.
            SCAssert.Assert(caller != null && caller is SteelDwgServices, "You might be trying to call this method illegally and potentially break work-sharing.");

            SteelModelChanges modelChanges = null;
            if (!this._modelsChanges.TryGetValue(strModelId, out modelChanges))
            {
                modelChanges = new SteelModelChanges();
                this._modelsChanges.Add(strModelId, modelChanges);
            }

            modelChanges.AddChangedItem(strHandle, itemUid);
        }

        internal void AddNewItem(Object caller, string strModelId, string strHandle, Guid itemUid)
        {
            SCAssert.Assert(caller != null && caller is SteelDwgServices, "You might be trying to call this method illegally and potentially break work-sharing or something else.");

            SteelModelChanges modelChanges = null;
            if (!this._modelsChanges.TryGetValue(strModelId, out modelChanges))
            {
                modelChanges = new SteelModelChanges();
                this._modelsChanges.Add(strModelId, modelChanges);
            }

            modelChanges.AddNewItem(strHandle, itemUid);
        }

        /// <summary>
        /// Adds several new items, keyed by handle string with their unique ids, to the model's
        /// change set in one call.
        /// </summary>
        internal void AddNewItems(Object caller, string strModelId, Dictionary<string, Guid> items)
        {
            SCAssert.Assert(caller != null && caller is SteelDwgServices, "You might be trying to call this method illegally and potentially break work-sharing or something else.");

            SteelModelChanges modelChanges = null;
            if (!this._modelsChanges.TryGetValue(strModelId, out modelChanges))
            {
                modelChanges = new SteelModelChanges();
                this._modelsChanges.Add(strModelId, modelChanges);
            }

            modelChanges.AddNewItems(items);
        }

        internal void AddErasedItem(Object caller, string strModelId, string strHandle, Guid itemUid)
        {
            SCAssert.Assert(caller != null && caller is SteelDwgServices, "You might be trying to call this method illegally and potentially break work-sharing or something else.");

            SteelModelChanges modelChanges = null;
            if (!this._modelsChanges.TryGetValue(strModelId, out modelChanges))
            {
                modelChanges = new SteelModelChanges();
                this._modelsChanges.Add(strModelId, modelChanges);
            }

            modelChanges.AddErasedItem(strHandle, itemUid);
        }

        /// <summary>
        /// Unlike the item methods, this does not check the caller.
        /// </summary>
        internal void AddWarning(Object caller, string strModelId, Autodesk.Revit.DB.ElementId id, FailureDefinitionId failure)
        {
            WarningsChanges modelWarningChanges = null;
            if (!this._modelsWarningsChanges.TryGetValue(strModelId, out modelWarningChanges))
            {
                modelWarningChanges = new WarningsChanges();
                this._modelsWarningsChanges.Add(strModelId, modelWarningChanges);
            }

            modelWarningChanges.AddWarning(id, failure);
        }

        /// <summary>
        /// If no warnings entry exists for the model, an empty one is created before the element's
        /// warnings are removed. After this call, GetWarningsChanges returns a non-null object for
        /// that model.
        /// </summary>
        internal void RemoveWarnings(Object caller, Autodesk.Revit.DB.Document doc, Autodesk.Revit.DB.ElementId id)
        {
            SteelAttDocument eat = SteelModelManager.Instance.GetAttachments(doc);
            if (eat != null && eat.ExtModelId != null)
            {
                WarningsChanges modelWarningChanges = null;
                if (!this._modelsWarningsChanges.TryGetValue(eat.ExtModelId, out modelWarningChanges))
                {
                    modelWarningChanges = new WarningsChanges();
                    this._modelsWarningsChanges.Add(eat.ExtModelId, modelWarningChanges);
                }

                modelWarningChanges.RemoveWarnings(doc, id);
            }
        }

        /// <summary>
        /// The attachment and its model id must both be present; otherwise the problem is reported
        /// and nothing changes. Recorded changes are merged into the attachment's increment only
        /// for workshared or cloud documents. After that, the model's changes and warnings are
        /// dropped in every case. A model with no recorded changes keeps its warnings.
        /// </summary>
        internal void IntegrateAndResetChanges(SteelAttDocument eat)
        {
            if (eat == null)
            {
                SCAssert.Assert(false, "The external attachment is null !");
                return;
            }

            if (string.IsNullOrWhiteSpace(eat.ExtModelId))
            {
                SCAssert.Assert(false, "Bad model id");
                return;
            }

            string extModelId = eat.ExtModelId;
            SteelModelChanges modelChanges = null;
            if (this._modelsChanges.TryGetValue(extModelId, out modelChanges))
            {
                if (eat.RvtDoc.IsWorkshared || eat.RvtDoc.IsModelInCloud)
                {
                    if (eat.ModelChanges == null)
                    {
                        // The increment is created on first use.
                        eat.ModelChanges = new SteelModelChangesIncrement();
                    }

                    eat.ModelChanges.AddChanges(modelChanges);
                }

                this._modelsChanges.Remove(extModelId);
                this._modelsWarningsChanges.Remove(extModelId);
            }
        }

        internal void ClearChanges(Document doc)
        {
            SteelAttDocument eat = SteelModelManager.Instance.GetAttachments(doc);
            if (eat != null && eat.ExtModelId != null)
            {
                this._modelsChanges.Remove(eat.ExtModelId);
                this._modelsWarningsChanges.Remove(eat.ExtModelId);
            }
        }

        internal void ClearWarnings(Document doc)
        {
            SteelAttDocument eat = SteelModelManager.Instance.GetAttachments(doc);
            if (eat != null && eat.ExtModelId != null)
            {
                this._modelsWarningsChanges.Remove(eat.ExtModelId);
            }
        }

        /// <summary>
        /// Removing an id that has no entry leaves both maps unchanged.
        /// </summary>
        internal void ClearChanges(string strModelId)
        {
            this._modelsChanges.Remove(strModelId);
            this._modelsWarningsChanges.Remove(strModelId);
        }

        /// <summary>
        /// Returns false when the model id has no entry; otherwise the stored change set decides.
        /// </summary>
        internal bool AnyChanges(string strModelId)
        {
            bool anyChanges = false;

            SteelModelChanges modelChanges = null;
            if (this._modelsChanges.TryGetValue(strModelId, out modelChanges))
            {
                anyChanges = modelChanges.AnyChanges();
            }

            return anyChanges;
        }

        #endregion

        #region Private Fields

        /// <summary>
        /// Both maps are keyed by external model id, and the clear and integrate methods remove a
        /// model's entry from both.
        /// </summary>
        private Dictionary<string, SteelModelChanges> _modelsChanges = new Dictionary<string, SteelModelChanges>();

        private Dictionary<string, WarningsChanges> _modelsWarningsChanges = new Dictionary<string, WarningsChanges>();

        #endregion
    }
}
