/*
 * Audits the link between a Revit model and its attached steel fabrication model.
 * CheckCurrentModel compares the object counts on both sides inside a read-only fabrication
 * transaction. When the counts match, it resolves each steel object handle to a Revit element or
 * subelement. CheckCustomConnections takes the custom connection types from
 * GetCustomConnectionTypes and restores each type's stored template into a temporary .dwg file; it
 * renames the user-defined connection to the Revit family name when they differ and writes changed
 * data back into the type. Both methods return eNoFabricationFound when the document has no steel
 * attachments and skip their work while a steel task is in progress.
 */
namespace Autodesk.SteelConnectionsDB
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using Autodesk.AdvanceSteel.CADAccess;
    using Autodesk.AdvanceSteel.CADLink.Database;
    using Autodesk.AdvanceSteel.ConstructionTypes;
    using Autodesk.AdvanceSteel.DocumentManagement;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.DB.Steel;
    using Autodesk.Revit.DB.Structure;
    using Document = Autodesk.Revit.DB.Document;

    internal static class AuditHelper
    {
        #region Internal Methods

        /// <summary>
        /// Returns eOk when every steel object has a Revit counterpart. It returns eNotOk on a
        /// count mismatch, a missing counterpart or any exception, and eNoFabricationFound when
        /// GetAttachments gives null.
        /// </summary>
        internal static eAuditCheckResult CheckCurrentModel(Document doc)
        {
            eAuditCheckResult res = eAuditCheckResult.eNoFabricationFound;
            try
            {
                SteelAttDocument eat = SteelModelManager.Instance.GetAttachments(doc);
                if (eat != null)
                {
                    res = eAuditCheckResult.eOk;

                    //Skip the check if the model is shared and if there's a secondary data in progress because some items might still have changed and need to be updated. 
                    if (SteelModelUtilities.IsAnyTaskInProgress(doc, true))
                    {
                        // This early exit reports eOk, so a task in progress counts as a pass
                        // rather than a failure.
                        return res;
                    }

                    Stopwatch sw = null;
                    sw = Stopwatch.StartNew();
                    // This is only reported through SCAssert; finding secondary data here does not
                    // change the result.
                    if (Autodesk.Revit.DB.Steel.SteelModelManager.GetInstance().IsAnySteelTaskSecondaryData(doc))
                    {
                        SCAssert.Assert(false, "Audit: Found SteelTaskSecondaryData in Revit model when there's no steel task in progress!");
                    }

                    RvtExtLink rvtLink = eat.RevitLink;
                    using (var tr1 = new FabricationReadOnlyTransaction(doc))
                    {
                        ClassTypeFilter ctf = SteelDwgServices.GetFilterForRvtUserRelevantObjects();
                        // Steel objects are collected with the filter for user-relevant objects,
                        // and this array drives both the count and the per-object loop.
                        ObjectId[] objectIds = ElementSelection.GetASElements(doc, ctf, true);
                        int nobjInDwg = objectIds.Count();
                        int nobjInRevit = ElementSelection.GetNumberOfRelevantRevitElements(doc, true);
                        // Example: 120 steel objects against 118 relevant Revit elements sets
                        // eNotOk and skips the per-handle lookup below.
                        if (nobjInDwg != nobjInRevit)
                        {
                            res = eAuditCheckResult.eNotOk;
                            SCAssert.Assert(false, "Audit: The relevant number of revit elements (" + nobjInRevit + ") differs from the number of objects (" + nobjInDwg + ") in dwg!");
                        }

                        if (res == eAuditCheckResult.eOk)
                        {
                            foreach (ObjectId objId in objectIds)
                            {
                                if (res == eAuditCheckResult.eNotOk)
                                {
                                    break;
                                }

                                // A valid Revit id must resolve to an existing element. An invalid
                                // id means the object is looked up as a subelement by its handle
                                // instead. The first object with neither stops the loop with
                                // eNotOk.
                                ElementId rvtId = rvtLink.GetRevitId(objId.Handle);
                                if (rvtId != ElementId.InvalidElementId)
                                {
                                    Element revEl = doc.GetElement(rvtId);
                                    if (revEl == null)
                                    {
                                        res = eAuditCheckResult.eNotOk;
                                        SCAssert.Assert(false, "This AS object id doesn't have a RVT element counterpart!!!");
                                        break;
                                    }
                                }
                                else
                                {
                                    Subelement revSe = doc.GetRvtSubelementFromASObjHandle(objId.Handle);
                                    if (revSe == null)
                                    {
                                        res = eAuditCheckResult.eNotOk;
                                        SCAssert.Assert(false, "This AS object id doesn't have a RVT subelement counterpart!!!");
                                        break;
                                    }
                                }
                            }
                        }
                        else if (nobjInDwg > nobjInRevit)
                        {
                            foreach (ObjectId objId in objectIds)
                            {
                                eAuditCheckResult checkEl = eAuditCheckResult.eOk;
                                ElementId rvtId = rvtLink.GetRevitId(objId.Handle);
                                if (rvtId != ElementId.InvalidElementId)
                                {
                                    Element revEl = doc.GetElement(rvtId);
                                    if (revEl == null)
                                    {
                                        checkEl = eAuditCheckResult.eNotOk;
                                    }
                                }
                                else
                                {
                                    Subelement revSe = doc.GetRvtSubelementFromASObjHandle(objId.Handle);
                                    if (revSe == null)
                                    {
                                        checkEl = eAuditCheckResult.eNotOk;
                                    }
                                }

                                if (checkEl != eAuditCheckResult.eOk)
                                {
                                    var fo = DatabaseManager.Open(objId);
                                    var tp = fo.Type();
                                }
                            }
                        }
                    }

                    // The timing covers all the work after the in-progress check. It is only
                    // written to the journal when no exception was thrown.
                    sw.Stop();
                    ApplicationUtilities.WriteJournalComment($"Cyborg: Audit time: {sw.ElapsedMilliseconds} milliseconds", allowMessageBox: true);
                }
            }
            catch (Exception e)
            {
                // Any exception turns the result into eNotOk and is reported with its message and
                // its inner message.
                res = eAuditCheckResult.eNotOk;
                SCAssert.Assert(false, e);
            }

            return res;
        }

        /// <summary>
        /// Repairs custom connection types whose stored template gives the user-defined connection
        /// a name that differs from the Revit family name. nUpdated counts the types whose template
        /// data was rewritten; it is 0 when nothing changed or an exception occurred. The result is
        /// eNoFabricationFound with no attachments, with a task in progress or with no custom
        /// types. It is eNotOk when any name was corrected or on error, and eOk otherwise.
        /// </summary>
        internal static eAuditCheckResult CheckCustomConnections(Document doc, ICollection<ElementId> selectedElements, out int nUpdated)
        {
            eAuditCheckResult res = eAuditCheckResult.eNoFabricationFound;
            nUpdated = 0;
            try
            {
                var eat = SteelModelManager.Instance.GetAttachments(doc);
                if (eat == null)
                    return res;
                //Skip the check if the model is shared and if there's a secondary data in progress because some items might still have changed and need to be updated. 
                if (SteelModelUtilities.IsAnyTaskInProgress(doc, true))
                {
                    return res;
                }

                var rvtLink = eat.RevitLink;
                // All template rewrites share this transaction, which is committed only when at
                // least one type was updated.
                using (FabricationTransaction ft = new FabricationTransaction(doc, false, "Fix Family Name for Custom Connections"))
                {
                    ICollection<StructuralConnectionHandlerType> customStructHandlerTypes = GetCustomConnectionTypes(doc, selectedElements);
                    if (customStructHandlerTypes != null && customStructHandlerTypes.Count > 0)
                    {
                        res = eAuditCheckResult.eOk;
                    }

                    foreach (StructuralConnectionHandlerType rvtElType in customStructHandlerTypes)
                    {
                        // The type lookup uses a cast that yields null for ids that do not resolve
                        // to a connection handler type, so those entries are skipped.
                        if (rvtElType != null)
                        {
                            string name = String.Empty;
                            Guid templateId = Guid.Empty;
                            string hashDataFromModel = String.Empty;
                            // The temporary file name is only set when the type has a non-empty
                            // template id and a non-empty data hash. Otherwise name stays empty,
                            // File.Exists returns false for it below, and the type is left
                            // unchanged.
                            if (rvtElType.GetCustomConnectionTemplateUniqueId(ref templateId))
                            {
                                if (templateId != Guid.Empty)
                                {
                                    if (rvtElType.GetCustomConnectionTemplateDataHash(ref hashDataFromModel) && string.IsNullOrEmpty(hashDataFromModel) != true)
                                    {
                                        name = GetUserConnectionTemplateFileName(templateId.ToString());
                                        OpenDatabase openDatabase = CustomConnectionUtils.FindTemplateOpenDb(name, out Autodesk.AdvanceSteel.DocumentManagement.Document doct);
                                    }
                                }
                            }

                            // A size of 0 means the type carries no template data, so nothing is
                            // restored.
                            int nsize = rvtElType.GetCustomConnectionTemplateDataSize();
                            if (nsize > 0)
                            {
                                using (MarshalBufferManager bm = new MarshalBufferManager(nsize))
                                {
                                    // The template bytes are copied into bm's buffer of nsize
                                    // bytes and then restored to the temporary .dwg file named by
                                    // name.
                                    rvtElType.GetCustomConnectionTemplateData(bm.Buffer, bm.BufferSize);
                                    bool restored = SteelModelUtilities.RestoreModelFromData(bm.GetBytes(), name);
                                    if (restored && File.Exists(name))
                                    {
                                        using (Autodesk.AdvanceSteel.DocumentManagement.Document currDoc = DocumentManager.GetCurrentDocument())
                                        {
                                            bool hasChanged = false;
                                            OpenDatabase currDb = currDoc.CurrentDatabase;
                                            OpenDatabase zipDb = null;
                                            Autodesk.AdvanceSteel.DocumentManagement.Document zipDoc = null;
                                            // The template file is opened in a new database, which
                                            // is made current so that GetCurrentDocument returns
                                            // the template's document. currDb is kept so the
                                            // current database can be switched back afterwards.
                                            Database zipDatabase = Database.CreateDatabase(false, true);
                                            if (zipDatabase != null && zipDatabase.Open(name))
                                            {
                                                SteelDwgServices.Instance.Enabler.SetCurrentDatabase(zipDatabase);
                                                zipDoc = DocumentManager.GetCurrentDocument();
                                                if (zipDoc != null)
                                                {
                                                    zipDoc.CurrentCADDatabase = zipDatabase;
                                                    zipDb = zipDoc.CurrentDatabase;
                                                    if (zipDb != null)
                                                    {
                                                        using (DocumentAccess da = new DocumentAccess(zipDoc, false))
                                                        {
                                                            ClassTypeFilter ctf = new ClassTypeFilter();
                                                            // Only user-defined connection objects are collected
                                                            // from the template database.
                                                            ctf.AppendAcceptedClass(FilerObject.eObjectType.kUserDefinedConnectionObject);
                                                            ObjectId[] oiEnts = null;
                                                            DatabaseManager.GetModelObjectIds(ref oiEnts, ctf, zipDoc.CurrentDatabase.CADDatabase);
                                                            // A template is expected to hold exactly one
                                                            // user-defined connection. Any other count is
                                                            // reported, but every object found is still
                                                            // processed.
                                                            SCAssert.Assert(oiEnts.Length == 1, "There should only be one UserDefinedConnection object!");
                                                            foreach (ObjectId id in oiEnts)
                                                            {
                                                                 UserDefinedConnection connection = DatabaseManager.Open(id) as UserDefinedConnection;
                                                                 // The Revit family name is the reference. A
                                                                 // differing connection name is overwritten, and the
                                                                 // result becomes eNotOk to signal that a mismatch
                                                                 // was found and corrected.
                                                                 string correctName = rvtElType.FamilyName;
                                                                 if (connection != null && connection.Name != correctName)
                                                                 {
                                                                     connection.Name = correctName;
                                                                     hasChanged = true;
                                                                     res = eAuditCheckResult.eNotOk;
                                                                 }
                                                            }

                                                            // The rename is committed before the database is
                                                            // saved, so the saved file holds the new name.
                                                            da.Commit();
                                                        }

                                                        // The template database is saved to the temporary
                                                        // file and then closed, destroyed and released in
                                                        // that order. zipDb is then cleared so it is not
                                                        // used again.
                                                        zipDatabase.Save();
                                                        zipDb.CADDatabase.CloseInput(true);
                                                        DocumentManager.DestroyDatabase(zipDb.CADDatabase);
                                                        zipDb.CADDatabase.ReleaseDatabase();
                                                        zipDb = null;
                                                    }
                                                }

                                                zipDatabase.CloseInput(true);
                                                // The switch back to the original database happens
                                                // only when the template file opened; if Open fails,
                                                // the current database was never changed.
                                                SteelDwgServices.Instance.Enabler.SetCurrentDatabase(currDb.CADDatabase);
                                            }

                                            if (hasChanged)
                                            {
                                                // The saved file is read back with its new hash and
                                                // stored in the type under the original template id.
                                                SteelModelUtilities.GetModelDataFromFile(name, out var arrModelData, out var strHash);
                                                using (MarshalBufferManager bmNew = new MarshalBufferManager(arrModelData))
                                                {
                                                    rvtElType.SetCustomConnectionTemplateData(bmNew.Buffer, bmNew.BufferSize, strHash, templateId);
                                                    nUpdated++;
                                                }
                                            }
                                        }

                                        // The temporary file is deleted for every restored
                                        // template, whether or not it changed.
                                        File.Delete(name);
                                    }
                                }
                            }
                        }
                    }
                    if (nUpdated > 0)
                    {
                        ft.Commit();
                    }
                }
            }
            catch (Exception x)
            {
                // On any exception the result is eNotOk and the count is reset to 0. The
                // transaction is left without a commit.
                res = eAuditCheckResult.eNotOk;
                SCAssert.Assert(false, x);
                nUpdated = 0;
            }

            return res;
        }

        /// <summary>
        /// Returns the distinct handler types of the custom connections among selectedElements.
        /// When the selection is null or empty, it searches all structural connections in the
        /// document instead. Elements that are not connection handlers, and handlers that are not
        /// custom, are dropped. Example: three custom handlers sharing two types plus one standard
        /// handler give a list of two types. The list is never null, but an entry is null when a
        /// type id does not resolve to a StructuralConnectionHandlerType.
        /// </summary>
        internal static ICollection<StructuralConnectionHandlerType> GetCustomConnectionTypes(Document document, ICollection<ElementId> selectedElements)
        {
            List<StructuralConnectionHandlerType> customStructHandlerTypes = new List<StructuralConnectionHandlerType>();
            // Only the parameter is reassigned here, so the caller's collection is not modified.
            if (selectedElements == null || selectedElements.Count <= 0)
            {
                FilteredElementCollector fec = new FilteredElementCollector(document);
                fec.OfCategory(BuiltInCategory.OST_StructConnections);
                selectedElements = fec.ToElementIds();
            }

            // Distinct runs on the type ids, so each shared type is fetched and returned once.
            customStructHandlerTypes = selectedElements.Select(elId => document.GetElement(elId))
                .Where(elem => (elem is StructuralConnectionHandler) && ((StructuralConnectionHandler)elem).IsCustom())
                .Select(elem => ((StructuralConnectionHandler)elem)?.GetTypeId()).Distinct()
                .Select(rvtTypeId => document.GetElement(rvtTypeId) as StructuralConnectionHandlerType)
                .ToList();

            return customStructHandlerTypes;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Appends .dwg to the name and places the file in the user's temp folder; for example
        /// "abc" becomes "&lt;temp folder&gt;\abc.dwg".
        /// </summary>
        private static string GetUserConnectionTemplateFileName(string name)
        {
            string tmpFileName = String.Empty;
            name += ".dwg";
            tmpFileName = Path.Combine(Path.GetTempPath(), name);
            return tmpFileName;
        }

        #endregion
    }
}
