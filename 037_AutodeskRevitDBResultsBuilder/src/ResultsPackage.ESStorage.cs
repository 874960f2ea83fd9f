/*
 * Stores a results package in Revit extensible storage, reads it back, and turns the stored values
 * into line graphs. LoadFromESStorage reads the package metadata and measurement descriptions from
 * the package's DataStorage element once, and reads fields added in later storage versions only
 * when the version parsed from the schema reaches them. The Build*Schema methods look a schema up
 * by GUID and build it only when it is absent. They nest: the package schema holds measurement
 * descriptions; the element schema maps load cases to load-case entities; each load-case entity
 * holds one values entity per measurement index. GetLineGraphs reads values either from these
 * entities or, in the Provided state, from the in-memory resultsTreeStorage, then builds
 * combination graphs by summing factored component graphs. The schema GUIDs are shared state that
 * is created lazily, so they must be loaded or assigned before schemas are built.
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
        /// Does nothing unless state is NotLoaded, so calls after the first load are no-ops. The
        /// version parsed from the schema decides which fields exist. Fields from versions 6, 7, 9
        /// and 10 keep their current values when absent. Fields from versions 11 to 14 are reset to
        /// 0 or an empty string when absent.
        /// </summary>
        private void LoadFromESStorage()
        {
            if (state == State.NotLoaded)
            {
                // ResultsPackageSchemaGuid was set by the loading constructor, so the lookup finds
                // the stored schema instead of generating a new GUID.
                var schema = BuildAnalysisSchema();

                // Find the element and entity.
                var ent = resultsAccess.doc.GetElement(dataStorageId).GetEntity(schema);

                // Get fields.
                phaseId = ent.Get<ElementId>(fieldNamePhaseId);
                designOptionId = ent.Get<ElementId>(fieldNameDesignOptionId);
                name = ent.Get<string>(fieldNameName);
                phaseId = ent.Get<ElementId>(fieldNamePhaseId);
                // Copied into a new List so that RemoveAll can drop InvalidElementId entries
                // before the list is used to pick elements in GetLineGraphs.
                elements = new List<ElementId>(ent.Get<IList<ElementId>>(fieldElementsId));
                elements.RemoveAll(e => e == ElementId.InvalidElementId);
                loads = new List<ElementId>(ent.Get<IList<ElementId>>(fieldLoadsId));
                loads.RemoveAll(l => l == ElementId.InvalidElementId);
                var measurementsCol = ent.Get<IList<Entity>>(fieldMeasurements);
                // The version comes from the schema rather than the entity, and it gates every
                // optional read below.
                var packageVersion = ResultsAccess.ParseExtensibleStorageVersion(schema);
                // The sub-schema GUIDs are loaded here, before any Build*Schema call, so those
                // builders look up the stored schemas instead of creating new ones.
                ElementPackageSchemaGuid = ent.Get<Guid>(fieldNameResultsGuid).ToString();
                LoadsMapSchemaGuid = ent.Get<Guid>(fieldNameLoadsGuid).ToString();   
                // Packages older than version 4 have no measurement-description GUID field, so a
                // fixed GUID string is used for them.
                if (packageVersion >= 4)
                {
                    MeasurementDescriptionSchemaGuid = ent.Get<Guid>(fieldNameMeasurementsGuid).ToString();
                }
                else
                {
                    MeasurementDescriptionSchemaGuid = "C74B5C3E-D180-404E-A92B-ABFBA5FA9BE4";
                }

                // Get the measurements.
                measurements.Clear();
                // The position of each description in measurements becomes its measurement index.
                // That index names the "Measurement{i}" field in the load-case schema and selects
                // the values schema, so the stored order must be kept.
                foreach (var e in measurementsCol)
                {
                    var name = e.Get<string>(fieldNameMeasurementName);
                    ForgeTypeId ut;
                    ForgeTypeId u;
                    // Before version 18, the unit type and unit were stored as integers and are
                    // mapped through the two converters. From version 18 on, they are ForgeTypeId
                    // strings.
                    if (packageVersion < 18)
                    {
                        ut = GetNewDisplayUniType(e.Get<int>(fieldNameUnitType));
                        u = GetNewUnitType(e.Get<int>(fieldNameUnit));
                    }
                    else
                    {
                        ut = new ForgeTypeId(e.Get<string>(fieldNameUnitType));
                        u = new ForgeTypeId(e.Get<string>(fieldNameUnit));
                    }
                    var rt = (MeasurementResultType)e.Get<int>(fieldNameResultType);
                    var mg = e.Get<Guid>(fieldNameMeasurementGuid);
                    // Versions before 8 have no dependency field and are treated as load-case
                    // dependent. Versions before 9 are treated as having results.
                    var dst = MeasurementDependencyType.LoadCaseDependent;
                    if (packageVersion >= 8)
                    {
                        dst = (MeasurementDependencyType)e.Get<int>(fieldNameDependencyType);
                    }
                    bool hasResults = true;
                    if (packageVersion >= 9)
                    {
                        hasResults = e.Get<bool>(fieldNameHasResults);
                    }
                    measurements.Add(new MeasurementDescription(name, ut, u, rt, dst, mg.ToString(), hasResults));
                }
                // Fallback creation time. It is kept for versions before 3, and also when the
                // stored text does not parse.
                creationTime = new DateTimeOffset(2011, 8, 30, 0, 0, 0, new TimeSpan());
                if (packageVersion >= 3)
                {
                    // Parsed with the invariant culture and RoundtripKind, so the stored offset is
                    // kept. A failed parse leaves the fallback unchanged.
                    if (DateTimeOffset.TryParse(ent.Get<string>(fieldNameCreationTime), CultureInfo.InvariantCulture,
                                                      DateTimeStyles.RoundtripKind, out var creation_time))
                    {
                        creationTime = creation_time;
                    }
                }
                if (packageVersion >= 6)
                {
                    vendorId = ent.Get<string>(fieldNameVendorId);
                    vendorDescription = ent.Get<string>(fieldNameVendorDescription);
                    modelName = ent.Get<string>(fieldNameModelName);
                    description = ent.Get<string>(fieldNameDescription);
                    modelId = ent.Get<Guid>(fieldNameModelId);
                }
                if (packageVersion >= 7)
                {
                    guid = ent.Get<Guid>(fieldNamePackageGuid);
                }
                if (packageVersion >= 9)
                {
                    analysisName = ent.Get<string>(fieldNameAnalysisName);
                }
                if (packageVersion >= 10)
                {
                    resultsPackageTypes = (ResultsPackageTypes)ent.Get<int>(fieldNameResultsPackageType);
                }
                if (packageVersion >= 11)
                {
                    packageSize = ent.Get<int>(fieldNamePackageSize);
                }
                else
                {
                    packageSize = 0;
                }
                if (packageVersion >= 12)
                {
                    password = ent.Get<string>(fieldNamePass);
                }
                else
                {
                    password = "";
                }
                if (packageVersion >= 13)
                {
                    providerName =  ent.Get<string>(fieldNameProviderName);
                }
                else
                {
                    providerName = "";
                }
                if (packageVersion >= 14)
                {
                    modelInfo =ent.Get<string>(fieldNameModelInfo);
                    analysisInfo = ent.Get<string>(fieldNameAnalysisInfo);
                }
                else
                {
                    modelInfo = "";
                    analysisInfo = "";
                }
                // Marks the package loaded, so GetLineGraphs will not trigger this read again.
                state = State.Loaded;
            }
        }
        /// <summary>
        /// Scans every LoadCase element in the document and returns the first whose Name equals
        /// loadCaseName exactly (a case-sensitive comparison). Returns null when no load case has
        /// that name.
        /// </summary>
        private LoadCase FindLoadCaseByName(string loadCaseName)
        {
            var loadCasesColector = new FilteredElementCollector(resultsAccess.doc).OfClass(typeof(LoadCase));
            foreach (Element e in loadCasesColector.ToElements())
            {
                if (e.Name == loadCaseName)
                {
                    var loadCase = e as LoadCase;
                    if (loadCase != null)
                    {
                        return loadCase;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Adds line graphs for one element and one load case. Measurement ix (the domain) supplies
        /// the U values. Each base measurement in baseResults supplies the V values of one graph.
        /// Values come from values_ when the state is not Provided, and from
        /// resultsTreeStorage[element][load case].data when it is. Graphs whose case is null or in
        /// simpleLoadCases go to retLineGraphs; the others go to auxLineGraphs.
        /// </summary>
        private void ReadLineGraphFromEntity(Entity values_, int ix,
            Dictionary<ForgeTypeId, ForgeTypeId> unitsMap,
            List<int> baseResults,
            List<ElementId> simpleLoadCases,
            ElementId loadCase,
            List<LineGraph> retLineGraphs,
            List<LineGraph> auxLineGraphs,
            LineGraphParameters lineGraphMode,
            ElementId elemId)
        {
            Entity measurementSchema = null;
            // No graph is produced for this case when the domain measurement's entity is invalid
            // or, in the Provided state, when the domain index is missing from the stored data.
            if (state != State.Provided)
            {
                measurementSchema = values_.Get<Entity>(MeasurementDescriptionFieldName(ix));
                if (!measurementSchema.IsValid())
                {
                    return;
                }
            }
            else if (!resultsTreeStorage[elemId.Value][loadCase.Value].data.ContainsKey(ix))
            {
                return;
            }
            // The read unit is the measurement's display unit, unless the chosen units system maps
            // its UnitType to another unit.
            ForgeTypeId theUnitsType = measurements[ix].DisplayUnitType;
            if (unitsMap != null && unitsMap.ContainsKey(measurements[ix].UnitType))
            {
                theUnitsType = unitsMap[measurements[ix].UnitType];
            }
            IList<double> values_arr;
            if (state != State.Provided)
            {
                // Passing a unit to Get converts the stored internal values into theUnitsType.
                values_arr = measurementSchema.Get<IList<double>>(fieldNameValuesArray, theUnitsType);
            }
            else
            {
                values_arr = resultsTreeStorage[elemId.Value][loadCase.Value].data[ix];
            }

            foreach (int j in baseResults)
            {
                // These two tests pick the measurements that apply to this case. With a real load
                // case, LoadCaseIndependent measurements are skipped. With a null load case (the
                // element's case-independent entity), LoadCaseDependent measurements are skipped.
                // Example: loadCase null with a LoadCaseDependent measurement fails the first
                // test. Any other dependency type passes both tests.
                if (loadCase != null || measurements[j].DependencyType != MeasurementDependencyType.LoadCaseDependent)
                {
                    if (loadCase == null || measurements[j].DependencyType != MeasurementDependencyType.LoadCaseIndependent)
                    {
                        ForgeTypeId hzBaseType = measurements[j].DisplayUnitType;
                        if (unitsMap != null && unitsMap.ContainsKey(measurements[j].UnitType))
                        {
                            hzBaseType = unitsMap[measurements[j].UnitType];
                        }
                        IList<double> hzArr = null;
                        if (state != State.Provided)
                        {
                            // The values schema is built here only to obtain the field handles for
                            // the mode and the array of base measurement j.
                            Schema hzSchema = BuildSchemaForValues(j);
                            // Find the array field, and retrieve the data as meters (or feet).
                            Field f3 = hzSchema.GetField(fieldNameValuesMode);
                            Field f2 = hzSchema.GetField(fieldNameValuesArray);
                            var hzMeasurementSchema = values_.Get<Entity>(MeasurementDescriptionFieldName(j));
                            if (!hzMeasurementSchema.IsValid())
                            {
                                // This could happen in NULL load case.
                                continue;
                            }
                            hzArr = new List<double>(values_arr.Count);
                            // For a Static measurement, zeros are used, one for each domain value,
                            // so that every domain point still gets a UV pair.
                            if (hzMeasurementSchema.Get<int>(f3) == (int)ValuesMode.Static)
                            {
                                // Initialize "dummy" values
                                for (int k = 0; k < values_arr.Count; k++)
                                {
                                    hzArr.Add(0.0);
                                }
                            }
                            else
                            {
                                hzArr = hzMeasurementSchema.Get<IList<double>>(f2, hzBaseType);
                            }                                
                        }
                        else
                        {
                            // In the Provided state a missing base measurement skips only that
                            // measurement, so later base results for this case are still read.
                            if (!resultsTreeStorage[elemId.Value][loadCase.Value].data.ContainsKey(j))
                            {
                                continue;
                            }
                            hzArr = resultsTreeStorage[elemId.Value][loadCase.Value].data[j];
                        }
                        // Pairs domain value k with base value k. The count of points is taken
                        // from the domain array.
                        var uvArr = new List<UV>(values_arr.Count);
                        for (int k = 0; k < values_arr.Count; k++)
                        {
                            uvArr.Add(new UV(values_arr[k], hzArr[k]));
                        }
                        var lrt = LinearResultType.Unknown;
                        // The result type is the LinearResultType whose name matches the
                        // measurement name. A name that does not parse gives Unknown.
                        if (Enum.TryParse(measurements[j].Name, out LinearResultType r_lrt))
                        {
                            lrt = r_lrt;
                        }
                        var doubles = new LineGraph(uvArr, elemId, loadCase, lrt, theUnitsType, hzBaseType);
                        // LastIndexOf is used only as a membership test on the directly selected
                        // cases.
                        if (loadCase == null || simpleLoadCases.LastIndexOf(loadCase) >= 0)
                        {
                            retLineGraphs.Add(doubles.Convert(lineGraphMode));
                        }
                        else
                        {
                            auxLineGraphs.Add(doubles.Convert(lineGraphMode));
                        }
                    }
                }
            }
        }
        // Detail Miscellaneous Methods
        private IList<LineGraph> GetLineGraphs(ICollection<ElementId> elementIds, 
            ICollection<ElementId> loadCasesOrCombinations, ICollection<int> resultsIndexes, 
            LineGraphParameters lineGraphMode)
        {
            // Returns the graphs of each selected element for the studied cases, then graphs for
            // the selected combinations. A NotLoaded package is loaded first. A Provided package
            // with no tree returns an empty list. Graphs gathered only for summing (auxVx) are
            // never returned.
            if (state == State.NotLoaded)
            {
                LoadFromESStorage();
            }
            if (state == State.Provided && resultsTreeStorage == null)
                return new List<LineGraph>();

            int packageVersion;
            if (state == State.Provided)
            {
                packageVersion = -1; // Not used at all for the Provided state.
            }
            else
            {
                var packageSchema = BuildAnalysisSchema();
                packageVersion = ResultsAccess.ParseExtensibleStorageVersion(packageSchema);
            }   
            Dictionary<ForgeTypeId, ForgeTypeId> unitsMap = null;
            // With Unknown, unitsMap stays null and each measurement is read in its own display
            // unit.
            switch (lineGraphMode.UnitsSystem)
            {
            case UnitsSystem.Imperial:
                unitsMap = GetDefaultImperialUnitsMap();
                break;
            case UnitsSystem.Metric:
                unitsMap = GetDefaultMetricUnitsMap();
                break;
            case UnitsSystem.Unknown:
            default:
                break;
            }
                                            
            Schema theSchema;
            if (state == State.Provided)
            {
                theSchema = null; // Not used at all for the Provided state.
            }
            else
            {
                theSchema = BuildSchemaForElement();
            }
            // The capacity is only a size hint for the result list.
            var lineGraphs = new List<LineGraph>(elementIds.Count * loadCasesOrCombinations.Count * resultsIndexes.Count);

            // Null ids and combinations are skipped. Every other id goes into auxLoads, and
            // LoadCase elements are also keyed by name. Two selected load cases with the same name
            // make Dictionary.Add throw.
            var auxLoads = new List<ElementId>();
            var simpleLoads = new Dictionary<string, ElementId>();
            foreach(var loadCase in loadCasesOrCombinations)
            {
                if (loadCase == null)
                {
                    continue;
                }
                var e = resultsAccess.doc.GetElement(loadCase);
                if (e is LoadCombination)
                {
                    continue;
                }
                auxLoads.Add(loadCase);
                if (e is LoadCase)
                {
                    simpleLoads.Add(e.Name, loadCase);
                }
            }
            // The outputs are the cases whose stored values are read and a name-to-id map used to
            // find combination components below.
            FillLoadCombinations(auxLoads, loadCasesOrCombinations, ref simpleLoads,
                out var whateverStudiedCases, out var loadCasesCombinationsMap);
            var base_ix = new List<int>();
            var derivative_ix = new List<int>();
            var auxDerivative_ix = new List<int>();
            // Base measurements are those IsDerivativeMeasurement rejects. Only these produce
            // graphs here.
            foreach (var ix in resultsIndexes)
            {
                if (!IsDerivativeMeasurement(ix, out var baseIx))
                {
                    base_ix.Add(ix);
                }
            }

            foreach (var ix in resultsIndexes)
            {
                if (IsDerivativeMeasurement(ix,out var baseIx))
                {
                    derivative_ix.Add(ix);
                    if (base_ix.FindLastIndex(b => b == baseIx) < 0)
                    {
                        auxDerivative_ix.Add(ix);
                    }
                }
            }

            IEnumerable<ElementId> currMeasurements;
            if (state == State.Provided)
            {
                // Intersect keeps the order of elementIds and drops duplicates. In the Provided
                // state, the tree keys decide which elements exist; otherwise the stored elements
                // list does.
                currMeasurements = elementIds.Intersect(resultsTreeStorage.Keys.Select(k => new ElementId(k)));
            }
            else
            {
                currMeasurements = elementIds.Intersect(elements);
            }
            // The X domain measurement supplies the U axis for every graph of every element.
            var domainyType = FindMeasurementIndex(nameof(DomainResultType.X), MeasurementResultType.Domain);
            foreach (var el in currMeasurements)
            {
                var vx = new List<LineGraph>(whateverStudiedCases.Count * resultsIndexes.Count);
                var auxVx = new List<LineGraph>(whateverStudiedCases.Count * resultsIndexes.Count);

                var element = resultsAccess.doc.GetElement(el);
                // Ids that no longer resolve to an element in the document are skipped.
                if (element == null)
                {
                    continue;
                }
                if (state == State.Provided)
                {
                    // In the Provided state, every load case stored for the element is read,
                    // selected or not. Passing auxLoads still sends unselected cases to auxVx.
                    if (resultsTreeStorage.ContainsKey(el.Value))
                    {
                        foreach (long loadCaseValue in resultsTreeStorage[el.Value].Keys)
                        {
                            var loadCase = new ElementId(loadCaseValue);
                            ReadLineGraphFromEntity(null, domainyType, unitsMap, base_ix, auxLoads,
                                loadCase, vx, auxVx, lineGraphMode, el);
                        }
                    }
                }
                else
                {
                    // Only studied cases that have a valid entity in the element's load-case map
                    // are read.
                    var ent = element.GetEntity(theSchema);
                    var mapToLoadCases =
                        ent.Get<IDictionary<ElementId, Entity>>(fieldLoadCasesMap);

                    foreach (var loadCase in whateverStudiedCases)
                    {
                        if (mapToLoadCases.ContainsKey(loadCase))
                        {
                            var loadCaseSchema = mapToLoadCases[loadCase];
                            if (loadCaseSchema.IsValid())
                            {
                                ReadLineGraphFromEntity(loadCaseSchema, domainyType, unitsMap, base_ix, auxLoads,
                                    loadCase, vx, auxVx, lineGraphMode, el);
                            }
                        }
                    }
                    // From version 8 on, the element also has a case-independent entity. It is
                    // read with a null load case, so only measurements that are not
                    // LoadCaseDependent are used.
                    if (packageVersion >= 8)
                    {
                        var loadCaseSchema = ent.Get<Entity>(fieldLoadCase);
                        if (loadCaseSchema.IsValid())
                        {
                            ReadLineGraphFromEntity(loadCaseSchema, domainyType, unitsMap, base_ix, auxLoads,
                                null, vx, auxVx, lineGraphMode, el);
                        }
                    }
                }

                // For each selected combination of type Combination and each base measurement, the
                // factored component graphs are summed. Each component is found by name in the
                // combination map and looked up first in vx, then in auxVx. Example: 1.35·G +
                // 1.5·Q gives G.Multiply(1.35, combination id).AddMultiplied(1.5, Q). Components
                // without a graph are skipped; if none are found, no graph is added.
                foreach (var loadCase in loadCasesOrCombinations)
                {
                    if (loadCase == null)
                    {
                        continue;
                    }
                    var selectedLoadCase = resultsAccess.doc.GetElement(loadCase) as LoadCombination;
                    if (selectedLoadCase == null)
                    {
                        continue;
                    }

                    foreach (int ix in base_ix)
                    {
                        var currDoubleType = LinearResultType.Unknown;
                        if (Enum.TryParse(measurements[ix].Name, out LinearResultType r_lrt))
                        {
                            currDoubleType = r_lrt;
                        }
                        LineGraph sum = null;
                        if (selectedLoadCase.Type == LoadCombinationType.Combination)
                        {
                            IList<LoadComponent> loadComponents = selectedLoadCase.GetComponents();
                            for (int k = 0, cnt = loadComponents.Count; k <cnt; k++)
                            {
                                string nextLoadCaseName =
                                    selectedLoadCase.Document.GetElement(loadComponents[k].LoadCaseOrCombinationId).Name;
                                double factor = loadComponents[k].Factor;
                                if (loadCasesCombinationsMap.ContainsKey(nextLoadCaseName))
                                {
                                    ElementId currLoad = loadCasesCombinationsMap[nextLoadCaseName];
                                    var currVector = FindLineGraphByTypeAndCase(vx, currDoubleType, currLoad);
                                    if (currVector == null)
                                    {
                                        currVector = FindLineGraphByTypeAndCase(auxVx, currDoubleType, currLoad);
                                    }

                                    if (currVector != null)
                                    {
                                        if (sum == null)
                                        {
                                            sum = currVector.Multiply(factor, selectedLoadCase.Id);
                                        }
                                        else
                                        {
                                            sum = sum.AddMultiplied(factor, currVector);
                                        }
                                    }
                                }
                            }
                        }

                        if (sum != null)
                        {
                            vx.Add(sum);
                        }
                    }
                }
                
                lineGraphs.AddRange(vx);
            }

            return lineGraphs;
        }

        /// <summary>
        /// Linear search that returns the first graph matching both the result type and the load
        /// id, or null.
        /// </summary>
        private static LineGraph FindLineGraphByTypeAndCase(ICollection<LineGraph> lineGraphs, LinearResultType lrt, 
            ElementId loadCaseId)
        {
            foreach (LineGraph lineGraph in lineGraphs)
            {
                if (lineGraph.ResultType == lrt && lineGraph.LoadId == loadCaseId)
                {
                    return lineGraph;
                }
            }
            return null;
        }

        /// <summary>
        /// Same search as FindLineGraphByTypeAndCase, over surface graphs keyed by
        /// SurfaceResultType.
        /// </summary>
        private static SurfaceGraph FindSurfaceGraphByTypeAndCase(ICollection<SurfaceGraph> surfaceGraphs, SurfaceResultType srt, 
            ElementId loadCaseId)
        {
            foreach (SurfaceGraph lineGraph in surfaceGraphs)
            {
                if (lineGraph.ResultType == srt && lineGraph.LoadId == loadCaseId)
                {
                    return lineGraph;
                }
            }
            return null;
        }


        // ResultsPackage Storage (Extensible Storage) Schema
        internal static string MeasurementDescriptionFieldName(int i)
        {
            // The invariant culture keeps the digits the same in every locale. The same name is
            // used to build the load-case schema and to read values, so both sides agree.
            return "Measurement" + i.ToString(CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// Generates a new GUID on first use when none is known, and returns the same one
        /// afterwards. A loaded package already has the stored GUID set, so it is never replaced.
        /// </summary>
        internal string GetResultsPackageSchemaGuid()
        {
            if (String.IsNullOrEmpty(ResultsPackageSchemaGuid))
            {
                ResultsPackageSchemaGuid = Guid.NewGuid().ToString();
            }
            return ResultsPackageSchemaGuid;
        }
        /// <summary>
        /// Converts a list of LoadCaseOrCombinations + LoadCases that represents which simple load cases should be
        /// studied, considering all load combinations.
        /// </summary>
        internal IList<ElementId> ToSimpleCases(ICollection<ElementId> loadCasesOrCombinations)
        {
            var simpleLoads = new Dictionary<string, ElementId>();
            var auxLoads = new List<ElementId>();
            foreach(var loadCase in loadCasesOrCombinations)
            {
                if (loadCase == null)
                {
                    continue;
                }
                var e = resultsAccess.doc.GetElement(loadCase);
                if (e is LoadCombination)
                {
                    continue;
                }
                auxLoads.Add(loadCase);
                if (e is LoadCase)
                {
                    simpleLoads.Add(e.Name, loadCase);
                }
            }
            FillLoadCombinations(auxLoads, loadCasesOrCombinations, ref simpleLoads,
                out var whateverStudiedCases, out var loadCasesCombinationsMap);
            return whateverStudiedCases;
        }
        /// <summary>
        /// Same lazy pattern: for a new package, the first call fixes the element schema GUID for
        /// all later builds.
        /// </summary>
        internal string GetElementPackageSchemaGuid()
        {
            if (string.IsNullOrEmpty(ElementPackageSchemaGuid))
            {
                ElementPackageSchemaGuid = Guid.NewGuid().ToString();
            }
            return ElementPackageSchemaGuid;
        }
        internal string GetMeasurementDescriptionSchemaGuid()
        {
            if (string.IsNullOrEmpty(MeasurementDescriptionSchemaGuid))
            {
                MeasurementDescriptionSchemaGuid = Guid.NewGuid().ToString();
            }
            return MeasurementDescriptionSchemaGuid;
        }
        internal string GetLoadsMapSchemaGuid()
        {
            if (string.IsNullOrEmpty(LoadsMapSchemaGuid))
            {
                LoadsMapSchemaGuid = Guid.NewGuid().ToString();
            }
            return LoadsMapSchemaGuid;
        }

        /// <summary>
        /// Constructor for a new package. State New means LoadFromESStorage will not read storage.
        /// </summary>
        internal ResultsPackage(ResultsAccess resultsAccess, string name, Guid guid, UnitsSystem unitSystem,
            ResultsPackageTypes types, string password) : this(resultsAccess, unitSystem, types)
        {
            resultsPackageTypes = types;
            state = State.New;
            this.name = name;
            this.guid = guid;
            this.password = password;
        }
        /// <summary>
        /// Constructor for a stored package. Only the ids are kept, and NotLoaded defers reading
        /// until LoadFromESStorage.
        /// </summary>
        internal ResultsPackage(ResultsAccess resultsAccess, Guid schemaGuid, ElementId dataStorageId)
            : this(resultsAccess, UnitsSystem.Unknown, ResultsPackageTypes.None)
        {
            state = State.NotLoaded;
            ResultsPackageSchemaGuid = schemaGuid.ToString();
            this.dataStorageId = dataStorageId;
        }

       
        /// <summary>
        /// These setters only assign the field. The values are written to storage elsewhere.
        /// </summary>
        internal void SetPhaseId(ElementId phaseId)
        {
            this.phaseId = phaseId;
        }
        internal void SetDesignOptionId(ElementId designOptionId)
        {
            this.designOptionId = designOptionId;
        }
        internal void SetCreationTime(DateTimeOffset creationTime)
        {
            this.creationTime = creationTime;
        }
        internal void SetVendorId(string vendorId)
        {
            this.vendorId = vendorId;
        }
        internal void SetModelName(string modelName)
        {
            this.modelName = modelName;
        }
        internal void SetModelInfo(string modelInfo)
        {
            this.modelInfo = modelInfo;
        }
        internal void SetAnalysisName(string analysisName)
        {
            this.analysisName = analysisName;
        }
        internal void SetProviderName(string providerName)
        {
            this.providerName = providerName;
        }
        internal void SetAnalysisInfo(string analysisInfo)
        {
            this.analysisInfo = analysisInfo;
        }
        internal void SetDescription(string description)
        {
            this.description = description;
        }
        internal void SetModelId(Guid id)
        {
            modelId = id;
        }
        internal void SetVendorDescription(string vendorDescription)
        {
            this.vendorDescription = vendorDescription;
        }

        /// <summary>
        /// Schema.Lookup returns an existing schema with this GUID unchanged; the builder runs only
        /// when none exists. Every field up to the latest version is added, matching what
        /// LoadFromESStorage may read.
        /// </summary>
        internal Schema BuildAnalysisSchema()
        {
            var guid = new Guid(GetResultsPackageSchemaGuid());
            Schema retSchema = Schema.Lookup(guid);

            if (retSchema == null)
            {
                SchemaBuilder schemaBuilder = new SchemaBuilder(guid);
                ResultsAccess.CommonSchemaBuilderInitialization(schemaBuilder, ResultsAccess.StorageVersionType.LatestVersion);
                schemaBuilder.SetSchemaName("ResultsPackage");

                //// Schema field type 
                schemaBuilder.AddSimpleField(fieldGuid, typeof(string));
                schemaBuilder.AddSimpleField(fieldNameName, typeof(string));
                schemaBuilder.AddSimpleField(fieldNameCreationTime, typeof(string));
                schemaBuilder.AddSimpleField(fieldNamePhaseId, typeof(ElementId));
                schemaBuilder.AddSimpleField(fieldNameDesignOptionId, typeof(ElementId));
                schemaBuilder.AddArrayField(fieldElementsId, typeof(ElementId));
                schemaBuilder.AddArrayField(fieldLoadsId, typeof(ElementId));
                var measurements_field = schemaBuilder.AddArrayField(fieldMeasurements, typeof(Entity));
                // The measurement sub-schema GUID is fixed here, and generated if still empty.
                measurements_field.SetSubSchemaGUID(new Guid(GetMeasurementDescriptionSchemaGuid()));
                schemaBuilder.AddSimpleField(fieldNameResultsGuid, typeof(Guid));
                schemaBuilder.AddSimpleField(fieldNameLoadsGuid, typeof(Guid));
                schemaBuilder.AddSimpleField(fieldNameMeasurementsGuid, typeof(Guid));
                schemaBuilder.AddSimpleField(fieldNameResultsStatus, typeof(int));             
                schemaBuilder.AddSimpleField(fieldNameVendorId, typeof(string));            
                schemaBuilder.AddSimpleField(fieldNameVendorDescription, typeof(string));          
                schemaBuilder.AddSimpleField(fieldNameModelName, typeof(string));          
                schemaBuilder.AddSimpleField(fieldNameDescription, typeof(string));
                schemaBuilder.AddSimpleField(fieldNameModelId, typeof(Guid));
                schemaBuilder.AddSimpleField(fieldNamePackageGuid, typeof(Guid));
                schemaBuilder.AddSimpleField(fieldNameAnalysisName, typeof(string));
                schemaBuilder.AddSimpleField(fieldNameResultsPackageType, typeof(int));
                schemaBuilder.AddSimpleField(fieldNamePackageSize, typeof(int));
                schemaBuilder.AddSimpleField(fieldNamePass, typeof(string));
                schemaBuilder.AddSimpleField(fieldNameProviderName, typeof(string));
                schemaBuilder.AddSimpleField(fieldNameModelInfo, typeof(string));
                schemaBuilder.AddSimpleField(fieldNameAnalysisInfo, typeof(string));

                retSchema = schemaBuilder.Finish();
            }
            return retSchema;
        }

        /// <summary>
        /// Unit type and unit are stored as strings, the format LoadFromESStorage reads from
        /// version 18 on.
        /// </summary>
        internal Schema BuildMesurementsSubSchema()
        {
            var guid = new Guid(GetMeasurementDescriptionSchemaGuid());
            Schema ret_schema = Schema.Lookup(guid);

            if (null == ret_schema)
            {
                SchemaBuilder schemaBuilder = new SchemaBuilder(guid);
                ResultsAccess.CommonSchemaBuilderInitialization(schemaBuilder, ResultsAccess.StorageVersionType.LatestVersion);
                schemaBuilder.SetSchemaName("MeasurementDescription");
                schemaBuilder.AddSimpleField(fieldNameMeasurementName, typeof(string));
                schemaBuilder.AddSimpleField(fieldNameUnitType, typeof(string));
                schemaBuilder.AddSimpleField(fieldNameUnit, typeof(string));
                schemaBuilder.AddSimpleField(fieldNameResultType, typeof(int));
                schemaBuilder.AddSimpleField(fieldNameMeasurementGuid, typeof(Guid));
                schemaBuilder.AddSimpleField(fieldNameDependencyType, typeof(int));
                schemaBuilder.AddSimpleField(fieldNameHasResults, typeof(bool));
                ret_schema = schemaBuilder.Finish();
            }
            return ret_schema;
        }

        /// <summary>
        /// Each measurement has its own values schema, keyed by its own GUID. The array's spec is
        /// the measurement's UnitType, which is what lets Get convert values into a display unit.
        /// </summary>
        internal Schema BuildSchemaForValues(int measurementIndex)
        {
            var guid = new Guid(measurements[measurementIndex].GetSchemaGuid());
            var retSchema = Schema.Lookup(guid);

            if (retSchema == null)
            {
                var schemaBuilder = new SchemaBuilder(guid);
                ResultsAccess.CommonSchemaBuilderInitialization(schemaBuilder, ResultsAccess.StorageVersionType.LatestVersion);
                schemaBuilder.SetSchemaName(ValuesSchemaName);
                var f0 = schemaBuilder.AddArrayField(fieldNameValuesArray, typeof(double));
                f0.SetSpec(measurements[measurementIndex].UnitType);
                schemaBuilder.AddSimpleField(fieldNameValuesMode, typeof(int));
                retSchema = schemaBuilder.Finish();
            }
            return retSchema;
        }

        /// <summary>
        /// Adds one entity field per measurement index, so the number and order of measurements at
        /// the time of the first build fix the layout. Later calls return the schema found by
        /// Lookup.
        /// </summary>
        internal Schema BuildSchemaForLoadCase()
        {
            var guid = new Guid(GetLoadsMapSchemaGuid());
            Schema retSchema = Schema.Lookup(guid);

            if (null == retSchema)
            {
                var schemaBuilder = new SchemaBuilder(guid);
                // The storage version type is chosen from the package type. It only decides
                // whether the two length arrays are added below.
                var currStorageType =  (ResultsPackageTypes.Static == resultsPackageTypes)
                    ? ResultsAccess.StorageVersionType.V011 
                    : ResultsAccess.StorageVersionType.V007;
                ResultsAccess.CommonSchemaBuilderInitialization(schemaBuilder, ResultsAccess.StorageVersionType.LatestVersion);

                schemaBuilder.SetSchemaName(LoadCasesMapSchemaName);
                for (int i = 0; i < measurements.Count; i++)
                {
                    var measurement = schemaBuilder.AddSimpleField(MeasurementDescriptionFieldName(i), 
                        typeof(Entity));
                    measurement.SetSubSchemaGUID(BuildSchemaForValues(i).GUID);
                }
                // The direction vectors use the Custom spec.
                schemaBuilder.AddSimpleField(fieldNameDirectionX, typeof(XYZ)).SetSpec(SpecTypeId.Custom);
                schemaBuilder.AddSimpleField(fieldNameDirectionZ, typeof(XYZ)).SetSpec(SpecTypeId.Custom);
                if (ResultsAccess.StorageVersionType.LatestVersion == currStorageType)
                {
                    schemaBuilder.AddArrayField(fieldNameLinesLengths, typeof(int));
                    schemaBuilder.AddArrayField(fieldNameReacsLengths, typeof(int));
                }
                retSchema = schemaBuilder.Finish();
            }
            return retSchema;
        }

        /// <summary>
        /// The load-case map and the single case-independent field share the load-case schema, so
        /// building this schema also builds the load-case and values schemas.
        /// </summary>
        internal Schema BuildSchemaForElement()
        {
            var guid = new Guid(GetElementPackageSchemaGuid());
            var ret_schema = Schema.Lookup(guid);

            if (null == ret_schema)
            {
                var schemaBuilder = new SchemaBuilder(guid);
                ResultsAccess.CommonSchemaBuilderInitialization(schemaBuilder, ResultsAccess.StorageVersionType.LatestVersion);
                schemaBuilder.SetSchemaName(AnalysisResultSchemaName);
                var loadCases_schema = BuildSchemaForLoadCase();
                var loadCases = schemaBuilder.AddMapField(fieldLoadCasesMap, typeof(ElementId), typeof(Entity));
                loadCases.SetSubSchemaGUID(loadCases_schema.GUID);
                var f0 = schemaBuilder.AddSimpleField(fieldLoadCase, typeof(Entity));
                f0.SetSubSchemaGUID(loadCases_schema.GUID);
                ret_schema = schemaBuilder.Finish();
            }
            return ret_schema;
        }

        /// <summary>
        /// Deletes this schema's entity from every element that carries one; the elements
        /// themselves are kept.
        /// </summary>
        internal void EraseAllEntities(Schema schema)
        {
            var schemaGUIDFilter = new ExtensibleStorageFilter(schema.GUID);
            FilteredElementCollector collectorDataStorage = new FilteredElementCollector(resultsAccess.doc).
                WherePasses(schemaGUIDFilter);
            foreach (Element e in  collectorDataStorage)
            {
                e.DeleteEntity(schema);
            }
        }

        // Cleanup
        internal void RemoveFromES()
        {
            // Entities are erased for every values schema, then for the element, load-case and
            // description schemas. Finally, the package's DataStorage element is deleted, which
            // also removes the package entity on it.
            for (int i = 0; i < measurements.Count; i++)
            {
                var measurement_schema = BuildSchemaForValues(i);
                EraseAllEntities(measurement_schema);
            }
            var schema = BuildSchemaForElement();
            EraseAllEntities(schema);
            var loadCases_schema = BuildSchemaForLoadCase();
            EraseAllEntities(loadCases_schema);
            var mesurements_schema = BuildMesurementsSubSchema();
            EraseAllEntities(mesurements_schema);

            if (resultsAccess != null)
            {
                // The id is deleted only when it still resolves to a DataStorage element, so an id
                // that no longer resolves, or that points at another kind of element, is left
                // alone.
                if (resultsAccess.doc.GetElement(dataStorageId) is DataStorage)
                {
                    resultsAccess.doc.Delete(dataStorageId);
                }
            }
        }
    }
} // namespace Autodesk.Revit.DB.ResultsBuilder
