/*
 * Audits the link between the steel model attached to a Revit document and the Revit elements it
 * mirrors, and repairs the names stored in custom connection templates. CheckCurrentModel compares
 * object counts and then resolves each steel object handle to a Revit element or subelement inside
 * a read-only transaction. CheckCustomConnections gets custom connection types from
 * GetCustomConnectionTypes and writes each type's embedded template to a temporary dwg at a path
 * from GetUserConnectionTemplateFileName. It then renames the connection object in that file to
 * the Revit family name and stores the rewritten file back on the type. Both methods return
 * eNoFabricationFound when the document has no steel attachments, and both report problems through
 * SCAssert.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.CADLink.Database;
using Autodesk.Revit.DB;
using Autodesk.SteelConnectionsDB.Utils;


namespace Autodesk.SteelConnectionsDB
{
    internal static class AuditHelper
    {
        /// <summary>
        /// Returns eOk when the counts match and every relevant steel object maps to an existing
        /// Revit element or subelement, eNotOk on a mismatch or on any exception, and
        /// eNoFabricationFound when no attachments exist.
        /// </summary>
        internal static eAuditCheckResult CheckCurrentModel(Document doc)
        {
            // Stays eNoFabricationFound only if GetAttachments returns null; every other path sets
            // it.
            eAuditCheckResult res = eAuditCheckResult.eNoFabricationFound;
            try
            {                
                SteelAttDocument eat = SteelModelManager.Instance.GetAttachments(doc);
                if (eat != null)
                {
                    res = eAuditCheckResult.eOk;

                    // While a steel task is running the two models are expected to differ, so the
                    // audit is skipped and reported as eOk.
                    if (SteelModelUtilities.IsAnyTaskInProgress(doc))
                        return res;

                    // Times the audit so its duration can be written to the journal at the end.
                    System.Diagnostics.Stopwatch watch = null;
                    watch = System.Diagnostics.Stopwatch.StartNew();

                    // Secondary task data should only exist while a task runs, and the early
                    // return above guarantees none is running here; finding it is reported but
                    // does not change the result.
                    if (Autodesk.Revit.DB.Steel.SteelModelManager.GetInstance().IsAnySteelTaskSecondaryData(doc))
                        SCAssert.Assert(false, "Audit: Found SteelTaskSecondaryData in Revit model when there's no steel task in progress!");

                    // perform the read-only transaction for the audit
                    RvtExtLink link = eat.RevitLink;
                    // The audit only inspects the steel database and the link, so a read-only
                    // transaction is enough.
                    using (FabricationReadOnlyTransaction transaction = new FabricationReadOnlyTransaction(doc))
                    {
                        ClassTypeFilter classTypes = SteelDwgServices.GetFilterForRvtUserRelevantObjects();
                        // Gathers steel objects whose classes pass the same relevance filter used
                        // when counting Revit elements, so the two counts are comparable.
                        ObjectId[] copyIds = ElementSelection.GetASElements(doc, classTypes);
                        int nCount = copyIds.Count();

                        int nRevitCount = ElementSelection.GetNumberOfRelevantRevitElements(doc);

                        // For example, 12 steel objects against 11 relevant Revit elements marks
                        // the model eNotOk before any per-object check runs.
                        if (nCount != nRevitCount)
                        {
                            res = eAuditCheckResult.eNotOk;
                            SCAssert.Assert(false, "Audit: The relevant number of revit elements (" + nRevitCount.ToString() + ") differs from the number of objects (" + nCount.ToString() + ") in dwg!");
                        }

                        // The per-object pass that stops at the first failure runs only when the
                        // counts agree.
                        if (res == eAuditCheckResult.eOk)
                        {
                            foreach (var copyId in copyIds)
                            {
                                // Stops at the first object without a counterpart, so at most one
                                // missing mapping is asserted per audit.
                                if (res == eAuditCheckResult.eNotOk)
                                {
                                    break;
                                }
                                // A handle linked to a whole Revit element resolves to a valid id;
                                // other handles return InvalidElementId and are looked up as
                                // subelements instead.
                                ElementId revitElementId = link.GetRevitId(copyId.Handle);
                                if (ElementId.InvalidElementId != revitElementId)
                                {
                                    Element rvtElement = doc.GetElement(revitElementId);
                                    // A valid id whose element no longer exists in the document
                                    // means the link points at a deleted element.
                                    if (rvtElement == null)
                                    {
                                        res = eAuditCheckResult.eNotOk;
                                        SCAssert.Assert(false, "This AS object id doesn't have a RVT element counterpart!!!");
                                    }
                                }
                                else
                                {
                                    // it might have a subelement
                                    Subelement rvtSubelement = SteelModelUtilities.GetRvtSubelementFromASObjHandle(doc, copyId.Handle);
                                    if (rvtSubelement == null)
                                    {
                                        res = eAuditCheckResult.eNotOk;
                                        SCAssert.Assert(false, "This AS object id doesn't have a RVT subelement counterpart!!!");
                                    }
                                }
                            }
                        }
                        else
                        {
                            // With more steel objects than Revit elements, every object is checked
                            // without stopping at the first failure, and the result stays eNotOk.
                            if (nCount > nRevitCount)
                            {
                                foreach (ObjectId copyId in copyIds)
                                {
                                    // Reset for each handle so one failure does not mark the
                                    // objects that follow.
                                    eAuditCheckResult elementCheckRes = eAuditCheckResult.eOk;

                                    ElementId revitElementId = link.GetRevitId(copyId.Handle);
                                    if (ElementId.InvalidElementId != revitElementId)
                                    {
                                        Element rvtElement = doc.GetElement(revitElementId);
                                        if (rvtElement == null)
                                        {
                                            elementCheckRes = eAuditCheckResult.eNotOk;
                                        }
                                    }
                                    else
                                    {
                                        // it might have a subelement
                                        Subelement rvtSubelement = SteelModelUtilities.GetRvtSubelementFromASObjHandle(doc, copyId.Handle);
                                        if (rvtSubelement == null)
                                        {
                                            elementCheckRes = eAuditCheckResult.eNotOk;
                                        }
                                    }

                                    if (elementCheckRes != eAuditCheckResult.eOk)
                                    {
                                        FilerObject asObject = DatabaseManager.Open(copyId);
                                        FilerObject.eObjectType type = asObject.Type();
                                    }
                                }
                            }
                        }
                    }

                    // The stopwatch is stopped and logged only on the normal path; early returns
                    // and exceptions skip the journal entry.
                    watch.Stop();
                    ApplicationUtilities.WriteJournalComment($"Cyborg: Audit time: {watch.ElapsedMilliseconds} milliseconds", true);
                }  
            }
            catch (System.Exception e)
            {
                // Any exception turns the result into eNotOk, even if no mismatch had been found
                // yet.
                res = eAuditCheckResult.eNotOk;
                SCAssert.Assert(false, e);
            }

            return res;
        }


        /// <summary>
        /// Renames the UserDefinedConnection object in each custom connection template to the Revit
        /// family name of its type, writes the changed template back and counts such types in
        /// nUpdated. The result is eNoFabricationFound without attachments, during a running task,
        /// or when no custom types are found. It is eOk when types were checked and none needed a
        /// change, and eNotOk when any name changed or an exception occurred. For example, two
        /// custom types where only one has a stale name give eNotOk with nUpdated 1.
        /// </summary>
        internal static eAuditCheckResult CheckCustomConnections(Document doc, ICollection<ElementId> selectedElements, out int nUpdated)
        {
            eAuditCheckResult res = eAuditCheckResult.eNoFabricationFound;
            // Set before the try so it has a value on every return path, including the early ones.
            nUpdated = 0;

            try
            {
                SteelAttDocument eat = SteelModelManager.Instance.GetAttachments(doc);
                if (eat == null)
                    return res;
                if (SteelModelUtilities.IsAnyTaskInProgress(doc))
                    return res;

                RvtExtLink link = eat.RevitLink;

                // Changes to the types are committed only when at least one template was
                // rewritten; otherwise the transaction is disposed without Commit.
                using (FabricationTransaction t = new FabricationTransaction(doc, false, "Fix Family Name for Custom Connections"))
                {
                    ICollection<Autodesk.Revit.DB.Structure.StructuralConnectionHandlerType> customConnTypes = GetCustomConnectionTypes(doc, selectedElements);
                    // GetCustomConnectionTypes returns a list that may be empty, and an empty list
                    // leaves the result at eNoFabricationFound.
                    if (customConnTypes != null && customConnTypes.Count > 0)
                    {
                        res = eAuditCheckResult.eOk;
                    }
                    foreach (Autodesk.Revit.DB.Structure.StructuralConnectionHandlerType rvtType in customConnTypes)
                    {
                        // Entries can be null because GetCustomConnectionTypes resolves type ids
                        // with an as-cast.
                        if (rvtType != null)
                        {
                            string strName = String.Empty;

                            System.Guid uuid = System.Guid.Empty;
                            string dataHash = string.Empty;
                            Autodesk.AdvanceSteel.DocumentManagement.OpenDatabase odb = null;

                            // Both the template's unique id and its data hash must be present
                            // before a file name is built; if either is missing strName stays
                            // empty, File.Exists returns false for it below, and the type is left
                            // untouched.
                            if (rvtType.GetCustomConnectionTemplateUniqueId(ref uuid)
                                && uuid != System.Guid.Empty
                                && rvtType.GetCustomConnectionTemplateDataHash(ref dataHash)
                                && !string.IsNullOrEmpty(dataHash))
                            {
                                // The uuid names the temporary file and is passed back unchanged
                                // when the new data is stored.
                                strName = GetUserConnectionTemplateFileName(uuid.ToString());
                                odb = CustomConnectionUtils.FindTemplateOpenDb(strName, out _);
                            }

                            // Types with no embedded template data are skipped.
                            int bufferSize = rvtType.GetCustomConnectionTemplateDataSize();
                            if (bufferSize > 0)
                            {
                                // Copies the type's template bytes into an unmanaged buffer of the
                                // reported size before they go to RestoreModelFromData.
                                using (var mbm = new MarshalBufferManager(bufferSize))
                                {
                                    rvtType.GetCustomConnectionTemplateData(mbm.Buffer, mbm.BufferSize);

                                    // Writes the template model out to the temporary dwg path; the
                                    // edit is made on that file, not on the bytes.
                                    bool bRestored = SteelModelUtilities.RestoreModelFromData(mbm.GetBytes(), strName);
                                    if(bRestored && File.Exists(strName))
                                    {
                                        // Keeps the current steel document so its database can be
                                        // made current again after the temporary file is edited.
                                        using (Autodesk.AdvanceSteel.DocumentManagement.Document doc1 = Autodesk.AdvanceSteel.DocumentManagement.DocumentManager.GetCurrentDocument())
                                        {
                                            // safety check
                                            bool bModified = false;
                                            Autodesk.AdvanceSteel.DocumentManagement.OpenDatabase dbModel = doc1.CurrentDatabase;

                                            Autodesk.AdvanceSteel.DocumentManagement.OpenDatabase dbTemp = null;
                                            Autodesk.AdvanceSteel.DocumentManagement.Document doc2 = null;

                                            // A separate database is opened on the temporary file
                                            // so the template can be edited without touching the
                                            // current model.
                                            Autodesk.AdvanceSteel.CADLink.Database.Database dbTemp1 = Autodesk.AdvanceSteel.CADLink.Database.Database.CreateDatabase(false);
                                            if (dbTemp1 != null && dbTemp1.Open(strName))
                                            {
                                                // we need to switch to the database
                                                SteelDwgServices.Instance.Enabler.SetCurrentDatabase(dbTemp1);
                                                doc2 = Autodesk.AdvanceSteel.DocumentManagement.DocumentManager.GetCurrentDocument();
                                                if (doc2 != null)
                                                {
                                                    // Attaches the opened file to the current steel
                                                    // document so its connection objects can be queried
                                                    // through that database.
                                                    doc2.CurrentCADDatabase = dbTemp1;
                                                    dbTemp = doc2.CurrentDatabase;
                                                    if (dbTemp != null)
                                                    {
                                                        // Gives write access for the rename; the Commit
                                                        // below makes the name change part of the file.
                                                        using (Autodesk.AdvanceSteel.DocumentManagement.DocumentAccess aa = new Autodesk.AdvanceSteel.DocumentManagement.DocumentAccess(doc2, false))
                                                        {
                                                            // Accepts only user-defined connection objects, the
                                                            // object type a custom connection template holds.
                                                            ClassTypeFilter booleanTypeFilter = new ClassTypeFilter();
                                                            booleanTypeFilter.AppendAcceptedClass(FilerObject.eObjectType.kConstructionTypesUserDefinedConnection);
                                                            var ids = new ObjectId[0];
                                                            DatabaseManager.GetModelObjectIds(ref ids, booleanTypeFilter, doc2.CurrentDatabase.CADDatabase);

                                                            // There should be just one object of this type in the file
                                                            SCAssert.Assert(ids.Length == 1, "There should only be one UserDefinedConnection object!");
                                                            foreach(ObjectId id in ids)
                                                            {
                                                                Autodesk.AdvanceSteel.ConstructionTypes.UserDefinedConnection asObject = DatabaseManager.Open(id) as Autodesk.AdvanceSteel.ConstructionTypes.UserDefinedConnection;
                                                                string rvtFamilyName = rvtType.FamilyName;
                                                                // Only a name that differs from the family name is
                                                                // rewritten, so a template already in sync leaves
                                                                // bModified false and nothing is stored back.
                                                                if (asObject != null && asObject.Name != rvtFamilyName)
                                                                {
                                                                    asObject.Name = rvtFamilyName;
                                                                    bModified = true;
                                                                    // set the res to NotOk so we can inform the user that custom connections in this model need updating.
                                                                    res = eAuditCheckResult.eNotOk;
                                                                }
                                                            }

                                                            aa.Commit();
                                                        }

                                                        // Save writes the rename into the temporary dwg
                                                        // before the database is closed and destroyed, so
                                                        // GetModelDataFromFile below reads the edited file.
                                                        dbTemp1.Save();
                                                        dbTemp.CADDatabase.CloseInput(true);

                                                        // Teardown runs in this order: close input, destroy
                                                        // through the document manager, then release without
                                                        // disposing.
                                                        Autodesk.AdvanceSteel.DocumentManagement.DocumentManager.DestroyDatabase(dbTemp.CADDatabase);

                                                        // do not dispose cause it will destroy when removed
                                                        dbTemp.CADDatabase.ReleaseDatabase();

                                                        dbTemp = null;
                                                    }
                                                }
                                                // Closes the input of the database opened on the
                                                // temporary file, whether or not the document switch
                                                // succeeded.
                                                dbTemp1.CloseInput(true);

                                                // We need to switch back to actual db regardless.
                                                SteelDwgServices.Instance.Enabler.SetCurrentDatabase(dbModel.CADDatabase);
                                            }

                                            // Only a renamed template is read back; unchanged ones
                                            // are not rewritten and do not count toward nUpdated.
                                            if (bModified)
                                            {
                                                byte[] buff = null;
                                                string temphash = string.Empty;
                                                // Reads the saved dwg bytes and a fresh hash for
                                                // them, which replace the type's template data
                                                // together with the original uuid.
                                                SteelModelUtilities.GetModelDataFromFile(strName, out buff, out temphash);

                                                // update connection data
                                                using (var mb = new MarshalBufferManager(buff))
                                                {
                                                    rvtType.SetCustomConnectionTemplateData(mb.Buffer, mb.BufferSize, temphash, uuid);
                                                    nUpdated++;
                                                }
                                            }
                                        }

                                        // delete the file saved on disk
                                        File.Delete(strName);
                                    }
                                }
                            }
                        }
                    }

                    // With nUpdated at zero nothing on the Revit side changed, so the transaction
                    // is left uncommitted.
                    if (nUpdated > 0)
                    {
                        t.Commit();
                    }
                }
            }
            catch (System.Exception e)
            {
                // Any exception reports eNotOk and resets nUpdated to zero, even if some types had
                // already been counted.
                res = eAuditCheckResult.eNotOk;
                SCAssert.Assert(false, e);

                nUpdated = 0;
            }

            return res;
        }

        /// <summary>
        /// Returns the distinct custom connection handler types used by the given elements, or by
        /// every structural connection handler in the document when the selection is null or empty.
        /// Selected elements that are not connection handlers, or whose handlers are not custom,
        /// are dropped. For example, three custom handlers that share two types yield a list of two
        /// types.
        /// </summary>
        internal static ICollection<Autodesk.Revit.DB.Structure.StructuralConnectionHandlerType> GetCustomConnectionTypes(Document document, ICollection<ElementId> selectedElements)
        {
            List<Autodesk.Revit.DB.Structure.StructuralConnectionHandlerType> res = new List<Autodesk.Revit.DB.Structure.StructuralConnectionHandlerType>();

            // A null or empty selection means the whole document is searched.
            if (selectedElements == null || selectedElements.Count <= 0)
            {
                // get them all
                FilteredElementCollector connectionsCollector = new FilteredElementCollector(document);
                connectionsCollector.OfCategory(Autodesk.Revit.DB.BuiltInCategory.OST_StructConnectionHandler);

                selectedElements = connectionsCollector.ToElementIds();
            }

            // Distinct works on type ids, so each type is resolved once however many handlers use
            // it; an id that does not resolve to a handler type becomes a null entry.
            res = selectedElements.Select(elId => document.GetElement(elId))
                                    .Where(elem => (elem is Autodesk.Revit.DB.Structure.StructuralConnectionHandler) && ((Autodesk.Revit.DB.Structure.StructuralConnectionHandler)elem).IsCustom())
                                    .Select(elem => ((Autodesk.Revit.DB.Structure.StructuralConnectionHandler)elem)?.GetTypeId())
                                    .Distinct()
                                    .Select(rvtTypeId => document.GetElement(rvtTypeId) as Autodesk.Revit.DB.Structure.StructuralConnectionHandlerType)
                                    .ToList();

            return res;
        }

        /// <summary>
        /// Builds a path in the user's temp folder from the given text plus a .dwg extension, such
        /// as "&lt;uuid&gt;.dwg", so repeated runs for the same type reuse the same file name.
        /// </summary>
        private static string GetUserConnectionTemplateFileName(string name)
        {
            string res = string.Empty;

            name += ".dwg";

            res = Path.Combine(Path.GetTempPath(), name);
            return res;
        }
    }
}
