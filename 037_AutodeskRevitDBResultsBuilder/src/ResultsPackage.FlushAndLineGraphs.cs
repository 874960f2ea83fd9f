/*
 * Writes analysis results into Revit Extensible Storage and reads them back as envelopes and
 * global extremes. FlushToESStorage takes a tree keyed by element id, then load case id, holding
 * value arrays per measurement. It stores one entity per element with a map of load-case entities,
 * then writes a package entity on a DataStorage element that lists elements, load cases and
 * measurement descriptions. When the stored measurement count no longer matches, RecreateSchemas
 * and MoveFields first migrate existing element entities to rebuilt schemas. Measurement lookups
 * reload the package while state is NotLoaded, which FlushToESStorage sets at its end. The
 * envelope methods split load combinations into per-load-case min and max factors, scale base-case
 * line graphs or bar node results by them, and merge the scaled values per element.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Structure;

namespace Autodesk.Revit.DB.ResultsBuilder
{
    public partial class ResultsPackage
    {
        /// <summary>
        /// Copies every field of oldEntity's schema into newEntity by field name, then clears it on
        /// oldEntity, so afterwards the data lives only in newEntity. Supported are int arrays, XYZ
        /// and Entity simple fields, and maps of ElementId to Entity; anything else throws
        /// NotImplementedException, possibly after earlier fields were already moved. The map
        /// branch indexes newEntity's field list with the same j, so it relies on both schemas
        /// listing their fields in the same order.
        /// </summary>
        internal void MoveFields(Entity oldEntity, Entity newEntity)
        {
            IList<Field> fields = oldEntity.Schema.ListFields();
            // The field count is captured once in i; j walks the fields by position, and the map
            // branch reuses that position for the new schema.
            for (int i = fields.Count, j = 0; j < i; j++)
            {
                Field field = fields[j];

                switch (field.ContainerType)
                {
                    default:
                        throw new NotImplementedException("Unsupported container type while modifying package.");
                    case ContainerType.Array:
                        if (field.ValueType == typeof(int))
                        {
                            newEntity.Set<IList<int>>(field.FieldName, oldEntity.Get<IList<int>>(field));
                        }
                        else
                        {
                            throw new NotImplementedException("Unsupported field type while modifying package.");
                        }
                        break;
                    case ContainerType.Simple:
                        if (field.ValueType == typeof(XYZ))
                        {
                            // The XYZ value is read and written with the same UnitTypeId.Custom
                            // unit, so the stored coordinates carry over unchanged.
                            newEntity.Set(field.FieldName, oldEntity.Get<XYZ>(field, UnitTypeId.Custom), UnitTypeId.Custom);
                        }
                        else if (field.ValueType == typeof(Entity))
                        {
                            // A nested Entity is handed over as it is, keeping its own schema.
                            newEntity.Set(field.FieldName, oldEntity.Get<Entity>(field));
                        }
                        else
                        {
                            throw new NotImplementedException("Unsupported field type while modifying package.");
                        }
                        break;
                    case ContainerType.Map:
                        // Map values are sub-entities; each is checked against the sub-schema the
                        // new field at the same position expects.
                        IDictionary<ElementId, Entity> dictOld = oldEntity.Get<IDictionary<ElementId, Entity>>(field);
                        IDictionary<ElementId, Entity> dictNew = new Dictionary<ElementId, Entity>();
                        foreach (KeyValuePair<ElementId, Entity> entry in dictOld)
                        {
                            Entity value = entry.Value;
                            Entity newSubEntity = value;
                            // A sub-entity already written with the target sub-schema is reused
                            // unchanged. Otherwise a new sub-entity of the target sub-schema is
                            // filled by a recursive MoveFields call, which also empties the old
                            // sub-entity field by field.
                            if (value.SchemaGUID != newEntity.Schema.ListFields()[j].SubSchemaGUID)
                            {
                                newSubEntity = new Entity(newEntity.Schema.ListFields()[j].SubSchemaGUID);
                                MoveFields(value, newSubEntity);
                            }
                            dictNew.Add(entry.Key, newSubEntity);
                        }
                        // The rebuilt dictionary replaces the whole map under the same field name.
                        newEntity.Set<IDictionary<ElementId, Entity>>(field.FieldName, dictNew);
                        break;
                }
                // Clearing runs only after the field's case has finished without throwing, so a
                // field that fails stays on oldEntity.
                oldEntity.Clear(field);
            }
        }

        /// <summary>
        /// Migrates element entities of the listed elements from one element schema to a rebuilt
        /// one; only the dictionary keys are read, not the counts. Elements no longer in the
        /// document, or carrying no valid entity under the old schema, are skipped, so newly added
        /// elements pass through untouched.
        /// </summary>
        internal void RecreateSchemas(Dictionary<long, long> allElements)
        {
            // schemaOld is built while ElementPackageSchemaGuid and LoadsMapSchemaGuid still hold
            // their values, and schemaNew is built after both are set to null. The loop reads with
            // the first and writes with the second.
            Schema schemaOld = BuildSchemaForElement();
            BuildSchemaForLoadCase();
            ElementPackageSchemaGuid = null;
            LoadsMapSchemaGuid = null;
            Schema schemaNew = BuildSchemaForElement();

            foreach (KeyValuePair<long, long> item in allElements)
            {
                Element element = resultsAccess.doc.GetElement(new ElementId(item.Key));
                if (element == null)
                {
                    continue;
                }
                Entity entityOld = element.GetEntity(schemaOld);
                if (entityOld == null || !entityOld.IsValid())
                {
                    continue;
                }
                Entity entityNew = new Entity(schemaNew);
                // MoveFields empties entityOld's fields into entityNew, and SetEntity then
                // attaches the new-schema entity to the element.
                MoveFields(entityOld, entityNew);
                element.SetEntity(entityNew);
            }
        }

        /// <summary>
        /// Persists the results tree to Extensible Storage and refreshes the package's analysis
        /// entity. In modeUpdate the existing analysis entity and per-element load-case maps are
        /// read and merged: stored element and load-case ids are kept, entries for the same load
        /// case are replaced, and identity fields stay as stored. Other modes start from new
        /// entities and write those identity fields. Afterwards the in-memory measurement list is
        /// emptied and the package is marked NotLoaded.
        /// </summary>
        internal void FlushToESStorage(Dictionary<long, Dictionary<long, ESData>> resultsTree, CreationMode creationMode, ResultsStatus? resultsStatus)
        {
            // Every element id is checked before anything is written, so a removed element aborts
            // the flush with ArgumentException rather than leaving a partly written package.
            foreach (KeyValuePair<long, Dictionary<long, ESData>> item in resultsTree)
            {
                Element element = resultsAccess.doc.GetElement(new ElementId(item.Key));
                if (element == null)
                {
                    throw new ArgumentException($"Element of Id={item.Key.ToString(CultureInfo.InvariantCulture)} does not longer exist in the structure." +
                        "Probably it has been removed after the analysis was performed.");
                }
            }

            RevitDocumentsManager.EnableSave(resultsAccess.doc, true);

            Schema schemaAnalysis = BuildAnalysisSchema();
            Element storage = resultsAccess.doc.GetElement(dataStorageId);
            Entity entityAnalysis = null;
            // key - ElementId, value - number of occurences ; it's used to track which ElementIds are used in the ResultsPackage
            // and which are not (elements might be deleted by user in the structure so we need to remove these
            // ElementIds from being listed in the ResultsPackage)
            Dictionary<long, long> LoadCasesInResultsPackage = new Dictionary<long, long>();
            // Both dictionaries act as sets of ids: every value added in this method is 0, and
            // only the keys are read back when the elements and loads lists are rebuilt.
            Dictionary<long, long> ElementsInResultsPackage = new Dictionary<long, long>();
            switch (creationMode)
            {
                default:
                    entityAnalysis = new Entity(schemaAnalysis);
                    break;
                case CreationMode.modeUpdate:
                    {
                        // In update mode the package entity is read from the current storage
                        // element. Invalid ids are skipped, and the ContainsKey guards stop
                        // duplicates in the stored lists from making Add throw.
                        entityAnalysis = storage.GetEntity(schemaAnalysis);
                        if (entityAnalysis == null || !entityAnalysis.IsValid())
                        {
                            throw new ArgumentException("Package with GUID=" + guid.ToString() + " is not valid and cannot be updated.");
                        }
                        // get the map of already listed elements
                        IList<ElementId> lElementsInResultsPackage = entityAnalysis.Get<IList<ElementId>>(fieldElementsId);
                        foreach (ElementId id in lElementsInResultsPackage)
                        {
                            if (id != ElementId.InvalidElementId && !ElementsInResultsPackage.ContainsKey(id.Value))
                            {
                                ElementsInResultsPackage.Add(id.Value, 0);
                            }
                        }

                        IList<ElementId> lLoadCasesInResultsPackage = entityAnalysis.Get<IList<ElementId>>(fieldLoadsId);
                        foreach (ElementId id in lLoadCasesInResultsPackage)
                        {
                            if (id != ElementId.InvalidElementId && !LoadCasesInResultsPackage.ContainsKey(id.Value))
                            {
                                LoadCasesInResultsPackage.Add(id.Value, 0);
                            }
                        }

                    }
                    break;
            }

            // A package still held on ProjectInfo, or with no storage yet, gets a new DataStorage
            // element. In update mode entityAnalysis was already read from the old element above
            // and is written to the new one at the end, so the package moves onto DataStorage.
            if (dataStorageId == ElementId.InvalidElementId || storage is ProjectInfo)
            {
                storage = resultsAccess.CreateDataStorage(schemaAnalysis);
                dataStorageId = storage.Id;
            }

            // collect elements
            foreach (KeyValuePair<long, Dictionary<long, ESData>> item in resultsTree)
            {
                // Elements of the new tree are merged into the set of stored ones, so an update
                // keeps elements it does not rewrite.
                if (!ElementsInResultsPackage.ContainsKey(item.Key))
                {
                    ElementsInResultsPackage.Add(item.Key, 0);
                }
            }

            // we need to update our data to the new format
            if (creationMode == CreationMode.modeUpdate && entityAnalysis != null && entityAnalysis.IsValid()
                && (entityAnalysis.Get<IList<Entity>>(fieldMeasurements).Count != measurements.Count))
            {
                RecreateSchemas(ElementsInResultsPackage);
            }

            Schema schemaMesurements = BuildMesurementsSubSchema();

            List<Entity> listEntitiesMeasurements = new List<Entity>(measurements.Count);

            // These schemas are built only after the migration step, so any GUID changes made by
            // RecreateSchemas are already in effect.
            Schema schemaForElement = BuildSchemaForElement();
            Schema schemaLoadCase = BuildSchemaForLoadCase();

            // approximately measure size in kB
            long packageSize = 0;

            // for each element in resultsTree
            foreach (KeyValuePair<long, Dictionary<long, ESData>> iterResultElements in resultsTree)
            {
                // one element in the root
                packageSize += 4;
                // The element is known to exist because of the check at the start of the method.
                Element element = resultsAccess.doc.GetElement(new ElementId(iterResultElements.Key));

                // get entity with results of one element
                Entity entityResult = null;
                // Only update mode reuses the element's existing entity; in other modes
                // entityResult stays null and a new one is created below.
                switch (creationMode)
                {
                    case CreationMode.modeUpdate:
                        {
                            entityResult = element.GetEntity(schemaForElement);
                        }
                        break;
                    default:
                        break;
                }

                Dictionary<ElementId, Entity> mapLoadCases = new Dictionary<ElementId, Entity>();
                if (entityResult == null || !entityResult.IsValid())
                {
                    entityResult = new Entity(schemaForElement);
                }
                else
                {
                    switch (creationMode)
                    {
                        case CreationMode.modeUpdate:
                            {
                                // load map of load cases for particular element
                                IDictionary<ElementId, Entity> loadCasesMap = entityResult.Get<IDictionary<ElementId, Entity>>(fieldLoadCasesMap);
                                if (loadCasesMap != null)
                                {
                                    // The stored map is copied into a new dictionary, so entries
                                    // can be replaced and removed before it is written back.
                                    mapLoadCases = new Dictionary<ElementId, Entity>(loadCasesMap);
                                }

                            }
                            break;
                        default:
                            break;
                    }
                }

                // iterate over all load cases of the element
                foreach (KeyValuePair<long, ESData> iterTrieTree in iterResultElements.Value)
                {
                    // one load case in the element
                    packageSize += 4;

                    long loadId = iterTrieTree.Key;

                    // extract Extensible Storage of this particular load case
                    Entity entityLoad = null;

                    switch (creationMode)
                    {
                        case CreationMode.modeUpdate:
                            {
                                // For a load case already in the map, the stored entity is reused,
                                // so measurements absent from the new data keep their stored
                                // sub-entities.
                                if (mapLoadCases.ContainsKey(new ElementId(iterTrieTree.Key)))
                                {
                                    entityLoad = mapLoadCases[new ElementId(iterTrieTree.Key)];
                                }

                            }
                            break;
                        default:
                            break;
                    }

                    if (entityLoad == null || !entityLoad.IsValid())
                    {
                        entityLoad = new Entity(schemaLoadCase);
                    }

                    // iterate trough all measurements and store arrays
                    foreach (KeyValuePair<int, List<double>> iterResultDescr in iterTrieTree.Value.data)
                    {
                        measurements[iterResultDescr.Key].HasResults = true;
                        // Each measurement index has its own values schema, and the sub-entity is
                        // stored on the load-case entity under the field name derived from that
                        // same index.
                        Schema schemaValues = BuildSchemaForValues(iterResultDescr.Key);
                        Field fieldValuesMode = schemaValues.GetField(fieldNameValuesMode);
                        Field fieldValuesArray = schemaValues.GetField(fieldNameValuesArray);
                        Entity entityMeasurement = new Entity(schemaValues);

                        // one measurement in load case
                        packageSize += 4;

                        // All-zero values of a non-Domain measurement are stored as mode 2 with no
                        // array and add nothing to the size estimate. Domain measurements, and any
                        // list with a non-zero value, store the full array in the measurement's
                        // display unit with mode 1.
                        if (AllZeros(iterResultDescr.Value) && measurements[iterResultDescr.Key].ResultType != MeasurementResultType.Domain)
                        {
                            entityMeasurement.Set(fieldValuesMode, 2);
                        }
                        else
                        {
                            // Each element, load case and measurement adds 4 bytes and each stored
                            // value adds 8. After the loop the total is integer-divided by 1024
                            // and 1 is added. For one element, one load case and two measurements
                            // (one all zeros, one with 10 values): 4+4+4+4+80 = 96 bytes, giving 0
                            // + 1 = 1 kB; 2000 bytes gives 1 + 1 = 2 kB.
                            packageSize += iterResultDescr.Value.Count * 8;
                            entityMeasurement.Set<IList<double>>(fieldValuesArray, iterResultDescr.Value, measurements[iterResultDescr.Key].DisplayUnitType);
                            entityMeasurement.Set(fieldValuesMode, 1);
                        }
                        // On a reused load-case entity, this replaces any sub-entity already
                        // stored for this measurement.
                        entityLoad.Set(MeasurementDescriptionFieldName(iterResultDescr.Key), entityMeasurement);
                    }
                    // Direction vectors use UnitTypeId.Custom, the same unit MoveFields uses when
                    // copying XYZ fields.
                    entityLoad.Set(fieldNameDirectionX, iterTrieTree.Value.directionX, UnitTypeId.Custom);
                    entityLoad.Set(fieldNameDirectionZ, iterTrieTree.Value.directionZ, UnitTypeId.Custom);
                    // Line and reaction length lists are written only when the package type is not
                    // Static.
                    if (resultsPackageTypes != ResultsPackageTypes.Static)
                    {
                        entityLoad.Set<IList<int>>(fieldNameLinesLengths, iterTrieTree.Value.loadsLengths);
                        entityLoad.Set<IList<int>>(fieldNameReacsLengths, iterTrieTree.Value.reacsLengths);
                    }

                    // we collect load cases only from Results but not from Loads
                    if (loadId != loadCaseIndependentId)
                    {
                        // this load case is not in XML (old data!)
                        if (!LoadCasesInResultsPackage.ContainsKey(iterTrieTree.Key))
                        {
                            LoadCasesInResultsPackage.Add(iterTrieTree.Key, 0);
                        }
                    }
                    // update map of the element
                    if (mapLoadCases.ContainsKey(new ElementId(iterTrieTree.Key)))
                    {
                        // Remove followed by Add replaces an existing entry, since Dictionary.Add
                        // throws on a duplicate key. For loadCaseIndependentId the entry is only
                        // removed, so that case leaves the map and is stored in the element's
                        // single fieldLoadCase field instead.
                        mapLoadCases.Remove(new ElementId(iterTrieTree.Key));
                    }
                    if (loadId != loadCaseIndependentId)
                    {
                        mapLoadCases.Add(new ElementId(iterTrieTree.Key), entityLoad);
                    }
                    else
                    {
                        entityResult.Set(fieldLoadCase, entityLoad);
                    }
                }


                // store load cases map
                entityResult.Set<IDictionary<ElementId, Entity>>(fieldLoadCasesMap, mapLoadCases);
                // The map is written back even when no entry changed, and SetEntity replaces the
                // element's entity for this schema.
                element.SetEntity(entityResult);
            }

            // get packageSize in kB rounded up
            packageSize /= 1024;
            // even if package has content of 0 bytes it sums to 1 kB at least
            this.packageSize += (int)packageSize + 1;

            // now store analysis information
            // measurements
            foreach (MeasurementDescription item in measurements)
            {
                // One description sub-entity is built per entry of measurements, in list order,
                // carrying its units, schema GUID, result and dependency types and results flag.
                Entity entitySubMesurementDescription = new Entity(schemaMesurements);
                entitySubMesurementDescription.Set(fieldNameMeasurementName, item.Name);
                entitySubMesurementDescription.Set(fieldNameUnitType, item.DisplayUnitType.TypeId);
                entitySubMesurementDescription.Set(fieldNameUnit, item.UnitType.TypeId);
                entitySubMesurementDescription.Set(fieldNameMeasurementGuid, new Guid(item.GetSchemaGuid()));
                entitySubMesurementDescription.Set(fieldNameResultType, (int)item.ResultType);
                entitySubMesurementDescription.Set(fieldNameDependencyType, (int)item.DependencyType);
                entitySubMesurementDescription.Set(fieldNameHasResults, item.hasResults);
                listEntitiesMeasurements.Add(entitySubMesurementDescription);
            }

            // The package's element and load lists are rebuilt from the merged sets, so ids stored
            // earlier and ids added in this flush each appear once.
            elements.Clear();
            foreach (KeyValuePair<long, long> element in ElementsInResultsPackage)
            {
                elements.Add(new ElementId(element.Key));
            }

            loads.Clear();
            foreach (KeyValuePair<long, long> load in LoadCasesInResultsPackage)
            {
                loads.Add(new ElementId(load.Key));
            }

            switch (creationMode)
            {
                case CreationMode.modeUpdate:
                    break;
                default:
                    // Identity fields are written only outside update mode; an update keeps the
                    // values already on the stored entity. A new package gets status 1 only when
                    // no status is passed.
                    entityAnalysis.Set(fieldGuid, ResultsPackageSchemaGuid);
                    entityAnalysis.Set(fieldNameName, (name == null) ? "" : name);
                    entityAnalysis.Set(fieldNameCreationTime, creationTime.ToString(CultureInfo.InvariantCulture));
                    entityAnalysis.Set(fieldNamePhaseId, phaseId);
                    entityAnalysis.Set(fieldNameDesignOptionId, designOptionId);
                    entityAnalysis.Set(fieldNameMeasurementsGuid, new Guid(MeasurementDescriptionSchemaGuid));
                    entityAnalysis.Set(fieldNamePackageGuid, guid);
                    entityAnalysis.Set(fieldNamePass, (password == null) ? "" : password);
                    entityAnalysis.Set(fieldNameResultsPackageType, (int)resultsPackageTypes);
                    if (resultsStatus == null)
                    {
                        entityAnalysis.Set(fieldNameResultsStatus, 1);
                    }
                    break;
            }

            // These descriptive fields are written in every mode, with null strings stored as
            // empty strings.
            entityAnalysis.Set(fieldNameModelId, modelId);
            entityAnalysis.Set(fieldNameVendorId, (vendorId == null) ? "" : vendorId);
            entityAnalysis.Set(fieldNameVendorDescription, (vendorDescription == null) ? "" : vendorDescription);
            entityAnalysis.Set(fieldNameModelName, (modelName == null) ? "" : modelName);
            entityAnalysis.Set(fieldNameModelInfo, (modelInfo == null) ? "" : modelInfo);
            entityAnalysis.Set(fieldNameAnalysisInfo, (analysisInfo == null) ? "" : analysisInfo);
            entityAnalysis.Set(fieldNameProviderName, (providerName == null) ? "" : providerName);
            entityAnalysis.Set(fieldNameAnalysisName, (analysisName == null) ? "" : analysisName);
            entityAnalysis.Set(fieldNameDescription, (description == null) ? "" : description);
            // A passed status overrides the stored one in any mode. The storage id is added to
            // skipModificationOfStatus once, guarded by ContainsKey, and only while
            // theResultsBuilderApplication is set.
            if (resultsStatus != null)
            {
                entityAnalysis.Set(fieldNameResultsStatus, (int)resultsStatus.Value);
                if (ResultsBuilderApplication.theResultsBuilderApplication != null &&
                    !ResultsBuilderApplication.skipModificationOfStatus.ContainsKey(dataStorageId))
                {
                    ResultsBuilderApplication.skipModificationOfStatus.Add(dataStorageId, true);
                }
            }
            // The schema GUIDs are read here, after all the schema building above.
            entityAnalysis.Set(fieldNameResultsGuid, new Guid(ElementPackageSchemaGuid));
            entityAnalysis.Set(fieldNameLoadsGuid, new Guid(LoadsMapSchemaGuid));
            entityAnalysis.Set<IList<ElementId>>(fieldElementsId, elements);
            entityAnalysis.Set<IList<ElementId>>(fieldLoadsId, loads);
            entityAnalysis.Set<IList<Entity>>(fieldMeasurements, listEntitiesMeasurements);

            // The field was increased by this flush's estimate above rather than replaced, so it
            // grows with each flush.
            entityAnalysis.Set(fieldNamePackageSize, this.packageSize);

            storage.SetEntity(entityAnalysis);

            // The list is emptied once it has been written. The next FindMeasurementIndex call
            // sees state NotLoaded and rebuilds the list from storage.
            measurements = new List<MeasurementDescription>();

            // modeCreate raises PackagesAdded and modeUpdate raises PackagesModified with this
            // package's guid; any other mode raises neither.
            if (creationMode == CreationMode.modeCreate)
            {
                List<Guid> addedGuids = new List<Guid>();
                addedGuids.Add(guid);
                resultsAccess.RaisePackagesAdded(addedGuids);
            }
            if (creationMode == CreationMode.modeUpdate)
            {
                List<Guid> addedGuids = new List<Guid>();
                addedGuids.Add(guid);
                resultsAccess.RaisePackagesModified(addedGuids);
            }

            // we need to enforce reload on analysis with up-to-date information
            state = State.NotLoaded;
        }

        /// <summary>
        /// Returns the index of the first measurement whose name and result type both match, or -1.
        /// For example, with ["A" Bar, "A" VectorBar], asking for "A" VectorBar returns 1. The
        /// package is reloaded first when state is NotLoaded, so the index refers to the reloaded
        /// list.
        /// </summary>
        internal int FindMeasurementIndex(string name, MeasurementResultType measurementResultType)
        {
            if (state == State.NotLoaded)
            {
                LoadFromESStorage();
            }

            for (int i = 0; i < measurements.Count; i++)
            {
                var measurementDescription = measurements[i];
                if (measurementDescription.Name == name && measurementDescription.ResultType == measurementResultType)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Same lookup, except that an unknown name and type pair throws ArgumentException instead
        /// of returning -1, so callers can use the index directly.
        /// </summary>
        internal int GetMeasurementIndex(string name, MeasurementResultType measurementResultType)
        {
            int descrIndex = FindMeasurementIndex(name, measurementResultType);
            if (descrIndex < 0)
            {
                throw new ArgumentException("Mesurement of name '" + name + "' and type '" + measurementResultType.ToString() +
                    "' is not defined.");
            }

            return descrIndex;
        }

        /// <summary>
        /// Matches on name alone and returns the first hit, so when a name exists for several
        /// result types the earliest entry in measurements wins.
        /// </summary>
        internal int FindMeasurementIndex(string name)
        {
            if (state == State.NotLoaded)
            {
                LoadFromESStorage();
            }

            for (int i = 0; i < measurements.Count; i++)
            {
                var measurementDescription = measurements[i];
                if (measurementDescription.Name == name)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Writes the status directly onto the stored analysis entity without a full flush. Nothing
        /// happens when there is no storage id, when the storage element is gone, or when the
        /// analysis schema's parsed version is below 5.
        /// </summary>
        internal void SetResultsStatus(ResultsStatus value)
        {
            if (state == State.NotLoaded)
            {
                LoadFromESStorage();
            }

            if (dataStorageId != ElementId.InvalidElementId)
            {
                Element storage = resultsAccess.doc.GetElement(dataStorageId);
                if (storage != null)
                {
                    Schema schemaAnalysis = BuildAnalysisSchema();
                    if (ResultsAccess.ParseExtensibleStorageVersion(schemaAnalysis) >= 5)
                    {
                        Entity entityAnalysis = storage.GetEntity(schemaAnalysis);
                        if (entityAnalysis.IsValid())
                        {
                            entityAnalysis.Set(fieldNameResultsStatus, (int)value);
                            storage.SetEntity(entityAnalysis);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Retrieves the line graphs for requested element Ids, load case Ids and result types.
        ///
        /// Load cases and elements cannot be appended.
        /// </summary>
        /// <param name="elementIds">List of element ids.</param>
        /// <param name="loadCases">List of loadCaseIds.</param>
        /// <param name="resultsTypes">List of result types.</param>
        public IList<LineGraph> GetLineGraphs(ICollection<ElementId> elementIds, ICollection<ElementId> loadCases, ICollection<LinearResultType> resultsTypes)
        {
            // Delegates with a newly constructed LineGraphParameters.
            return GetLineGraphs(elementIds, loadCases, resultsTypes, new LineGraphParameters());
        }

        /// <summary>
        /// Retrieves global minimum and maximum for line graphs taking into account all element ids. It calculates
        /// new min and max with load cases compoments
        /// list of input line graph load cases.
        /// </summary>
        /// <param name="loadCases">List of load case Ids to be considered.</param>
        /// <param name="resultsTypes_">List of results types to be considered.</param>
        /// <param name="min">Out value of global minimum.</param>
        /// <param name="max">Out value of global maximum.</param>
        public bool GetLineGraphsExtremes(ICollection<ElementId> loadCases, ICollection<LinearResultType> resultsTypes_, out double min, out double max)
        {
            // Result types are split by the result type of the measurement named by the enum's
            // ToString(). Types with no such measurement, or whose measurement is neither Bar nor
            // VectorBar, drop out of both lists.
            List<LinearResultType> vecBarResultsTypes = new List<LinearResultType>();
            List<LinearResultType> vecVectorBarResultsTypes = new List<LinearResultType>();

            foreach (LinearResultType result in resultsTypes_)
            {
                int descrIndex = FindMeasurementIndex(result.ToString());
                if (descrIndex >= 0 && descrIndex < measurements.Count)
                {
                    // descrIndex is correct
                    if (measurements[descrIndex].ResultType == MeasurementResultType.Bar)
                    {
                        vecBarResultsTypes.Add(result);
                    }
                    else if (measurements[descrIndex].ResultType == MeasurementResultType.VectorBar)
                    {
                        vecVectorBarResultsTypes.Add(result);
                    }
                }
            }

            min = 0.0;
            max = 0.0;

            bool filledExtremes = false;
            // compute line graphs envelopes on these load combinations
            var graphs = GetLineGraphsEnvelopes(elements, loadCases, vecBarResultsTypes);

            // iterate over envelopes
            Int32 countGraphs = graphs.Count;
            // Bar envelopes, taken over the package's elements list, contribute their top maximum
            // and bottom minimum, and the first envelope seeds the range.
            if (countGraphs > 0)
            {
                max = graphs[0].GetTopMaxValue();
                min = graphs[0].GetBottomMinValue();
                for (Int32 i = 1; i < countGraphs; i++)
                {
                    max = Math.Max(max, graphs[i].GetTopMaxValue());
                    min = Math.Min(min, graphs[i].GetBottomMinValue());
                }
                filledExtremes = true;
            }


            // VectorBar results go through GetBarNodeResultsEnvelopes with the package's elements
            // as the first argument and the requested load cases as the second, which is the
            // collection that method decomposes.
            var vectGraphs = GetBarNodeResultsEnvelopes(elements, loadCases, vecVectorBarResultsTypes);
            countGraphs = vectGraphs.Count;

            if (countGraphs > 0)
            {
                // Merged with the bar extremes when those exist; otherwise the range starts from
                // the first vector envelope.
                max = filledExtremes ? Math.Max(max, vectGraphs[0].MaxValue) : vectGraphs[0].MaxValue;
                min = filledExtremes ? Math.Min(min, vectGraphs[0].MinValue) : vectGraphs[0].MinValue;
                filledExtremes = true;
                for (Int32 i = 1; i < countGraphs; i++)
                {
                    max = Math.Max(max, vectGraphs[i].MaxValue);
                    min = Math.Min(min, vectGraphs[i].MinValue);
                }
            }

            // Returns false, with min and max left at 0.0, when neither group produced an
            // envelope. For example, a bar range of [-3, 5] and a vector range of [-7, 2] give min
            // -7 and max 5.
            return filledExtremes;
        }

        /// <summary>
        /// Retrieves global minimum and maximum for bar node results taking into account all element ids. It calculates
        /// new min and max with load cases compoments
        /// list of input load cases.
        /// </summary>
        /// <param name="loadCases">List of load case Ids to be considered.</param>
        /// <param name="resultsTypes">List of results types to be considered.</param>
        /// <param name="min">Out value of global minimum.</param>
        /// <param name="max">Out value of global maximum.</param>
        public bool GetBarNodeResultsExtremes(
            ICollection<ElementId> loadCases,
            ICollection<LinearResultType> resultsTypes,
            out double min, out double max)
        {
            // Envelopes are taken over ElementIds. The result is false with min = max = 0.0 when
            // there are none; otherwise it folds every envelope's MinValue and MaxValue, so
            // envelopes [-2, 4] and [1, 6] give -2 and 6.
            var graphs = GetBarNodeResultsEnvelopes(ElementIds, loadCases, resultsTypes);

            min = 0.0;
            max = 0.0;
            int countGraphs = graphs.Count;
            if (countGraphs > 0)
            {
                max = graphs[0].MaxValue;
                min = graphs[0].MinValue;
                for (int i = 1; i < countGraphs; i++)
                {
                    max = Math.Max(max, graphs[i].MaxValue);
                    min = Math.Min(min, graphs[i].MinValue);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Retrieves the bar node result envelopes for requested load cases and lists of measurement names.
        ///
        /// Load cases and elements cannot be appended.
        /// </summary>
        /// <param name="loadCases">List of input load cases</param>
        /// <param name="resultsReactionTypes">List of reaction types</param>
        /// <param name="resultsTypes">List of  results types</param>
        public IList<BarNodeResultEnvelope> GetBarNodeResultsEnvelopes(ICollection<ElementId> loadCases, ICollection<ElementId> resultsReactionTypes, ICollection<LinearResultType> resultsTypes)
        {

            // decompose input load combinations to base load cases
            Dictionary<ElementId, EnvelopeCoefficients> components;

            // The collection passed as resultsReactionTypes is the one decomposed into base load
            // cases with min and max factors; results are then gathered for the package's elements
            // list.
            DecompositeListOfLoadCasesForEnvelopes(resultsReactionTypes, out components);

            // process input load cases to get load graphs
            Dictionary<ElementId, Dictionary<double, BarNodeResultEnvelope>> _envelopes =
                new Dictionary<ElementId, Dictionary<double, BarNodeResultEnvelope>>();

            // iterate over stored geometry (elements)
            foreach (BarNodeResult result in GetBarNodeResults(elements, components.Keys, resultsTypes))
            {
                // get load combination factor
                EnvelopeCoefficients coeff = components[result.LoadId];
                // check if there has been already a graph of high envelope
                if (!_envelopes.ContainsKey(result.ElementId))
                {
                    // components is indexed by each result's LoadId, which relies on
                    // GetBarNodeResults returning only the load ids it was given. A new envelope
                    // starts with value times the min factor as both bounds and, when the factors
                    // differ, also takes value times max. For example, value 10 with factors -0.5
                    // and 1.5 spans -5 to 15.
                    double value = result.Value * coeff.min;
                    _envelopes.Add(result.ElementId, new Dictionary<double, BarNodeResultEnvelope>());
                    var env = new BarNodeResultEnvelope(
                        result.ElementId, result.LoadId, result.X,
                        value, value, result.ResultType);
                    if (coeff.max != coeff.min)
                    {
                        double maxValue = result.Value * coeff.max;
                        env.AddComponenet(maxValue);
                    }
                    _envelopes[result.ElementId].Add(result.X, env);
                }
                else
                {
                    double value = result.Value * coeff.min;
                    double pos = result.X;
                    // Per element, envelopes are keyed by the exact double position X, so results
                    // merge only at identical positions. A seen position widens its envelope; a
                    // new one gets its own envelope, added to the dictionary only after its
                    // components are applied.
                    bool isFound = _envelopes[result.ElementId].ContainsKey(pos);
                    BarNodeResultEnvelope envelope;
                    if (isFound)
                    {
                        envelope = _envelopes[result.ElementId][pos];
                    }
                    else
                    {
                        envelope = new BarNodeResultEnvelope(result.ElementId, result.LoadId, result.X, value, value, result.ResultType);
                    }
                    // add existing one
                    envelope.AddComponenet(value);
                    // add second one if it exists
                    if (coeff.max != coeff.min)
                    {
                        double maxValue = result.Value * coeff.max;
                        envelope.AddComponenet(maxValue);
                    }
                    // no duplicate 
                    if (!isFound)
                    {
                        _envelopes[result.ElementId].Add
                          (pos, envelope);
                    }
                }
            }


            // compose results
            List<BarNodeResultEnvelope> res = new List<BarNodeResultEnvelope>();
            // The per-element dictionaries are flattened into one list whose order follows
            // dictionary enumeration.
            foreach (Dictionary<double, BarNodeResultEnvelope> iter in _envelopes.Values)
            {
                res.AddRange(iter.Values);
            }
            // return envelopes
            return res;
        }

        /// <summary>
        /// Resolves a load case or combination name to an element id, caching hits in
        /// mapCaseName2ElementId for one decomposition. Load cases are searched before load
        /// combinations, so a name used by both resolves to the load case, and the first element in
        /// collector order wins. An unknown name returns InvalidElementId and is not cached, so it
        /// is searched again on the next call.
        /// </summary>
        private ElementId FindCaseByName(string name, Dictionary<string, ElementId> mapCaseName2ElementId)
        {
            if (mapCaseName2ElementId.ContainsKey(name))
            {
                return mapCaseName2ElementId[name];
            }
            FilteredElementCollector collector = new FilteredElementCollector(resultsAccess.doc);

            // iterate over all load cases
            ICollection<Element> allLoadCases = collector.OfClass(typeof(LoadCase)).ToElements();
            foreach (Element element in allLoadCases)
            {
                // The cast cannot yield null here, because the collector is filtered with
                // OfClass(typeof(LoadCase)).
                LoadCase loadCase = element as LoadCase;

                if (loadCase.Name == name)
                {
                    mapCaseName2ElementId[name] = element.Id;
                    return element.Id;
                }
            }

            // also iterate over all load combinations
            ICollection<Element> allLoadCombinationCases = new FilteredElementCollector(resultsAccess.doc).OfClass(typeof(LoadCombination)).ToElements();
            foreach (Element element in allLoadCombinationCases)
            {
                LoadCombination loadCombinationCase = element as LoadCombination;

                if (loadCombinationCase.Name == name)
                {
                    mapCaseName2ElementId[name] = element.Id;
                    return element.Id;
                }
            }
            return ElementId.InvalidElementId;
        }

        /// <summary>
        /// Decomposite a list of load combinations to initial load combinations with a list of multipliers compoments.
        /// <para name="loadCases">Given a list of load case Ids or load combination Ids.</para>
        /// <para name="components">Map of given load cases which contains compoment load cases and weights given for envelope results.</para>
        /// </summary>
        /// <param name="loadCases">  </param>
        /// <param name="components">  </param>
        internal void DecompositeListOfLoadCasesForEnvelopes(
             ICollection<ElementId> loadCases,
             out Dictionary<ElementId, EnvelopeCoefficients> components)
        {
            // For each base load case or linear combination reached from loadCases, records the
            // smallest and largest factor it takes across all inputs. Envelope combinations are
            // expanded into their components; linear combinations and plain load cases count as
            // themselves with factor 1.0; null ids and other element kinds are ignored. E.g. E1
            // with A×1.35 and B×1.0, E2 with A×-1.0, plus A directly, give A: -1.0 to 1.35 and B:
            // 1.0 to 1.0.
            Dictionary<string, ElementId> mapCaseName2ElementId = new Dictionary<string, ElementId>();
            components = new Dictionary<ElementId, EnvelopeCoefficients>();

            // process all load cases or combinations
            foreach (ElementId loadCaseId in loadCases)
            {
                if (loadCaseId != null)
                {
                    Element loadElementCase = resultsAccess.doc.GetElement(loadCaseId);
                    if (loadElementCase is LoadCombination)
                    // it's a combination
                    {
                        LoadCombination loadCaseCombination = loadElementCase as LoadCombination;
                        // we are decomposing only envelopes
                        if (loadCaseCombination.Type == LoadCombinationType.Envelope)
                        {
                            IList<LoadComponent> loadComponents = loadCaseCombination.GetComponents();
                            // iterate over compoment load cases
                            int count = loadComponents.Count;

                            for (int i = 0; i < count; i++)
                            {
                                double value = loadComponents[i].Factor;
                                // A component is resolved by looking up its element, taking that
                                // element's Name and searching by that name. It therefore maps to
                                // the first load case, or failing that the first combination, with
                                // the same name.
                                var cId = FindCaseByName((loadElementCase as LoadCombination).Document.GetElement(loadComponents[i].LoadCaseOrCombinationId).Name, mapCaseName2ElementId);
                                // check if such load case exists
                                if (cId != null && cId != ElementId.InvalidElementId)
                                {
                                    // modify min and max
                                    if (components.ContainsKey(cId))
                                    {
                                        // The widened min and max are written back into the
                                        // dictionary under the same id.
                                        EnvelopeCoefficients val = components[cId];
                                        if (val.min > value)
                                        {
                                            val.min = value;
                                        }
                                        if (val.max < value)
                                        {
                                            val.max = value;
                                        }
                                        components[cId] = val;
                                    }
                                    else
                                    {
                                        components.Add(cId, new EnvelopeCoefficients(value, value));
                                    }
                                }
                            }
                        }
                        else if (loadCaseCombination.Type == LoadCombinationType.Combination)
                        // a linear combination is taken as a whole with unit coefficient
                        {
                            // modify min and max
                            if (components.ContainsKey(loadCaseId))
                            {
                                EnvelopeCoefficients val = components[loadCaseId];
                                if (val.min > 1.0)
                                {
                                    val.min = 1.0;
                                }
                                if (val.max < 1.0)
                                {
                                    val.max = 1.0;
                                }
                                components[loadCaseId] = val;
                            }
                            else
                            {
                                components.Add(loadCaseId, new EnvelopeCoefficients(1.0, 1.0));
                            }

                        }
                    }
                    else if (loadElementCase is LoadCase)
                    {
                        // modify min and max
                        if (components.ContainsKey(loadCaseId))
                        {
                            EnvelopeCoefficients val = components[loadCaseId];
                            if (val.min > 1.0)
                            {
                                val.min = 1.0;
                            }
                            if (val.max < 1.0)
                            {
                                val.max = 1.0;
                            }
                            components[loadCaseId] = val;
                        }
                        else
                        {
                            components.Add(loadCaseId, new EnvelopeCoefficients(1.0, 1.0));
                        }
                    }
                }
            }
        }



        ///<summary>
        /// Retrieves the line graphs envelopes for requested element Ids, load case Ids and result types.
        /// 
        /// Load cases and elements cannot be appended.
        ///</summary>
        ///<param name="elementIds">list of element ids of the structure</param>
        ///<param name="loadCases">list of load cases to be considered (load cases and load combinations)</param>
        ///<param name="resultsTypes">list of result types to be considered</param>
        public IList<LineGraphEnvelope> GetLineGraphsEnvelopes(ICollection<ElementId> elementIds, ICollection<ElementId> loadCases, ICollection<LinearResultType> resultsTypes)
        {
            // Each LinearResultType is resolved to a Bar measurement named by its ToString();
            // types without one are dropped without error, and a new LineGraphParameters is passed
            // on.
            List<string> resultsNames = new List<string>(resultsTypes.Count);
            foreach (LinearResultType result in resultsTypes)
            {
                int descrIndex = FindMeasurementIndex(result.ToString(), MeasurementResultType.Bar);
                if (descrIndex != -1)
                {
                    resultsNames.Add(measurements[descrIndex].Name);
                }
            }

            return GetLineGraphsEnvelopes(elementIds, loadCases, resultsNames, new LineGraphParameters());
        }

        ///<summary>
        /// Retrieves the line graphs envelopes for requested element Ids, load case Ids, lists of measurement names and the result modes.
        /// 
        /// Load cases and elements cannot be appended. Pass the outputLineGraphMode for each of your results to specify the desired 
        /// accuracy (or other specific output required).
        ///</summary>
        ///<param name="elementIds">list of element ids of the structure</param>
        ///<param name="loadCases">list of load cases to be considered (load cases and load combinations)</param>
        ///<param name="resultsNames">list of result names to be considered: e.g. "Bending Y", "Shear Z"...</param>
        ///<param name="lineGraphMode">output line graph mode enum vector for each measurement name </param>
        public IList<LineGraphEnvelope> GetLineGraphsEnvelopes(ICollection<ElementId> elementIds, ICollection<ElementId> loadCases, ICollection<string> resultsNames, LineGraphParameters lineGraphMode)
        {
            // decompose input load combinations to base load cases
            Dictionary<ElementId, EnvelopeCoefficients> components;
            // One LineGraphEnvelope is kept per element id, so every graph returned for an
            // element, across the requested result names and base load cases, is merged into the
            // same envelope. Each graph is scaled by its case's min factor and, when different, by
            // its max factor as well: factors 0.9 and 1.35 add two scaled copies, while a plain
            // load case with 1.0 and 1.0 adds one.
            DecompositeListOfLoadCasesForEnvelopes(loadCases, out components);

            // process input load cases to get load graphs
            Dictionary<ElementId, LineGraphEnvelope> _envelopes = new Dictionary<ElementId, LineGraphEnvelope>();
            // iterate over stored geometry (elements)
            foreach (LineGraph graph in GetLineGraphs(elementIds, components.Keys, resultsNames, lineGraphMode))

            {
                LineGraph graphLOW;
                LineGraph graphHIGH;

                // get load combination factor
                EnvelopeCoefficients coeff = components[graph.LoadId];
                // check if there has been already a graph of high envelope
                if (!_envelopes.ContainsKey(graph.ElementId))
                {
                    // The first graph for an element seeds the envelope with its min-scaled copy;
                    // later graphs are added as components.
                    graphLOW = graph.Multiply(coeff.min, graph.LoadId);

                    _envelopes.Add(graph.ElementId, new LineGraphEnvelope(graphLOW));
                    if (coeff.max != coeff.min)
                    {
                        graphHIGH = graph.Multiply(coeff.max, graph.LoadId);
                        _envelopes[graph.ElementId].AddComponent(graphHIGH.Points);

                    }

                }
                else
                {
                    graphLOW = graph.Multiply(coeff.min, graph.LoadId);
                    _envelopes[graph.ElementId].AddComponent(graphLOW.Points);
                    if (coeff.max != coeff.min)
                    {
                        graphHIGH = graph.Multiply(coeff.max, graph.LoadId);
                        _envelopes[graph.ElementId].AddComponent(graphHIGH.Points);
                    }

                }
            }

            // compose results
            return _envelopes.Values.ToList();
        }
    }
}
