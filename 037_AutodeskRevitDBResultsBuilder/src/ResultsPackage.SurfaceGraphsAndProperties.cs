/*
 * Builds surface result graphs for elements and load cases from one of two sources. The first is
 * extensible storage entities on the elements. The second, used when the package state is
 * Provided, is the in-memory resultsTreeStorage. GetSurfaceGraphs works out which requested ids
 * are load cases, collects per-case graphs through ProcessCase, and then builds load combination
 * graphs by summing factored case graphs. GetSurfaceGraphOfValue pairs one stored value array with
 * the domain coordinate lists to make a single SurfaceGraph. The static helpers rotate area
 * vectors and force tensors by a 3x3 matrix. Every public property first calls LoadFromESStorage
 * when the state is NotLoaded, so the fields they return are filled lazily on first read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.ExtensibleStorage;
using RR = Autodesk.Revit.DB.ResultsBuilder.RemoteResults;


namespace Autodesk.Revit.DB.ResultsBuilder
{
    public partial class ResultsPackage
    {
        #region private/internal fields and methods

        /// <summary>
        /// Pairs a minimum and a maximum value; the constructor only assigns them and does not
        /// check that min is at most max.
        /// </summary>
        internal struct EnvelopeCoefficients
        {
            public EnvelopeCoefficients(double min, double max)
            {
                this.min = min;
                this.max = max;
            }
            public double min;
            public double max;
        }

        #endregion

        /// <summary>
        /// Package data lifecycle as read here: NotLoaded triggers LoadFromESStorage on first
        /// access, and Provided means results come from resultsTreeStorage instead of from entities
        /// on document elements.
        /// </summary>
        private enum State
        {
            Unknown,
            New,
            NotLoaded,
            Loaded,
            Provided
        }

        /// <summary>
        /// Static is an alias of Zero, so a stored mode code equal to either yields an all-zero
        /// graph in GetSurfaceGraphOfValue; any other code, including Unknown, takes the
        /// stored-array path.
        /// </summary>
        internal enum ValuesMode
        {
            Unknown,
            Fences,
            Zero,
            Static = Zero,
        }

        /// <summary>
        /// Returns graphs only for requested elements that the package actually holds. Requested
        /// load cases contribute their own graphs. Each requested load combination of type
        /// Combination contributes at most one graph per results index. Graphs read from
        /// load-case-independent data are used only as inputs to combinations and never appear in
        /// the returned list.
        /// </summary>
        private IList<SurfaceGraph> GetSurfaceGraphs(ICollection<ElementId> elementIds, ICollection<ElementId> loadCasesOrCombinations, ICollection<int> resultsIndexes, SurfaceGraphParameters surfaceGraphMode)
        {
            // Loads first so that elements, measurements and the other fields read below are
            // populated.
            if (state == State.NotLoaded)
            {
                LoadFromESStorage();
            }
            // A provided package without a results tree has nothing to report, so an empty list is
            // returned before any document lookups.
            if (state == State.Provided && resultsTreeStorage == null)
                return new List<SurfaceGraph>();

            Int32 esVersion;

            // -1 means there is no storage schema version for in-memory data; the version only
            // matters on the storage path.
            if (state == State.Provided)
            {
                esVersion = -1;
            }
            else
            {
                // The analysis schema version decides below whether the load-case-independent
                // entity exists; it is read only from version 8 on.
                esVersion = ResultsAccess.ParseExtensibleStorageVersion(BuildAnalysisSchema());
            }

            Schema surfaceSchema;

            if (state == State.Provided)
            {
                surfaceSchema = null;
            }
            else
            {
                surfaceSchema = BuildSchemaForElement();
            }

            // elementLoadCombinations receives every requested non-null id whose element is not a
            // LoadCombination, including ids that resolve to no element; loadCaseNameMap maps each
            // requested LoadCase name to its id.
            List<ElementId> elementLoadCombinations = new List<ElementId>();
            Dictionary<string, ElementId> loadCaseNameMap = new Dictionary<string, ElementId>();

            //assemble elementLoadCombinations
            foreach (ElementId elemId in loadCasesOrCombinations)
            {
                if (elemId != null)
                {
                    Element elem = resultsAccess.doc.GetElement(elemId);
                    if (!(elem is Autodesk.Revit.DB.Structure.LoadCombination))
                    {
                        elementLoadCombinations.Add(elemId);
                        if (elem is Autodesk.Revit.DB.Structure.LoadCase)
                        {
                            // Dictionary.Add throws ArgumentException if two requested load cases
                            // share a name.
                            loadCaseNameMap.Add(elem.Name, elemId);
                        }
                    }
                }
            }

            List<ElementId> loadCases;
            Dictionary<string, ElementId> loadCaseNameMapAll;

            // Produces loadCases, which drives which storage entries are read per element, and
            // loadCaseNameMapAll, which resolves combination components by name further down.
            FillLoadCombinations(elementLoadCombinations, loadCasesOrCombinations, ref loadCaseNameMap, out loadCases, out loadCaseNameMapAll);


            IEnumerable<ElementId> elements;
            // Intersect keeps requested ids that the package holds, in request order and without
            // duplicates; in Provided mode the tree's Int64 keys are turned back into ElementIds
            // for the comparison.
            if (state == State.Provided)
            {
                elements = elementIds.Intersect(resultsTreeStorage.Keys.Select(k => new ElementId(k)));
            }
            else
            {
                elements = elementIds.Intersect(this.elements);
            }

            // Only a capacity hint: for example, 3 elements, 2 requested ids and 4 results indexes
            // reserve room for 24 graphs.
            List<SurfaceGraph> resultsGraphsFinal = new List<SurfaceGraph>(elementIds.Count * loadCasesOrCombinations.Count * resultsIndexes.Count);

            foreach (ElementId elementId in elements)
            {
                // Each element gets two lists: graphs tied to a load case, and graphs built from
                // the load-case-independent entity. Only the first list is copied into the result.
                List<SurfaceGraph> resultsGraphsLoadCase = new List<SurfaceGraph>(loadCases.Count * resultsIndexes.Count);  //fill all possible graphs
                List<SurfaceGraph> resultsGraphsLoadCaseIndependent = new List<SurfaceGraph>(loadCases.Count * resultsIndexes.Count);

                Element elem = resultsAccess.doc.GetElement(elementId);
                // Ids that no longer resolve to an element in the document are skipped, so they
                // get no graphs at all.
                if (elem != null)
                {
                    if (state == State.Provided)
                    {
                        if (resultsTreeStorage.ContainsKey(elementId.Value))
                        {
                            IDictionary<Int64, ESData> caseMap = resultsTreeStorage[elementId.Value];

                            // In Provided mode, every case stored for the element is passed on,
                            // not only the requested ones. The entity argument is null because
                            // ProcessCase works from the tree instead.
                            foreach (Int64 longCase in caseMap.Keys)
                            {
                                ElementId loadCase = new ElementId(longCase);

                                ProcessCase(elementLoadCombinations, elementId, loadCase, ref resultsGraphsLoadCase, ref resultsGraphsLoadCaseIndependent,
                                    resultsIndexes, surfaceGraphMode, null);
                            }
                        }
                    }
                    else
                    {
                        Entity elemEntity = elem.GetEntity(surfaceSchema);
                        // The element entity maps load case ids to per-case value entities; a
                        // missing or invalid entry means that case is skipped for this element.
                        IDictionary<ElementId, Entity> loadCaseValuesMapEntities = elemEntity.Get<IDictionary<ElementId, Entity>>(fieldLoadCasesMap);
                        foreach (ElementId loadCase in loadCases)  //we need iterate here load cases only, because some load cases might be absent at certain resultsIndex
                        {
                            if (loadCaseValuesMapEntities.ContainsKey(loadCase))
                            {
                                Entity loadCaseValueMapEntity = loadCaseValuesMapEntities[loadCase];

                                if (loadCaseValueMapEntity.IsValid())
                                {
                                    ProcessCase(elementLoadCombinations, elementId, loadCase, ref resultsGraphsLoadCase, ref resultsGraphsLoadCaseIndependent,
                                        resultsIndexes, surfaceGraphMode, loadCaseValueMapEntity);
                                }
                            }
                        }

                        // From schema version 8 on, a single entity under fieldLoadCase holds
                        // values shared by all cases; it is processed with a null load case.
                        if (esVersion >= 8)
                        {
                            Entity compareData = elemEntity.Get<Entity>(fieldLoadCase);

                            if (compareData.IsValid())
                            {
                                //LoadCaseIndependent contains ValuesMap only
                                ProcessCase(elementLoadCombinations, elementId, null, ref resultsGraphsLoadCase, ref resultsGraphsLoadCaseIndependent,
                                            resultsIndexes, surfaceGraphMode, compareData);
                            }
                        }
                    }
                    //Perform load combinations calculations
                    foreach (ElementId combId in loadCasesOrCombinations)
                    {
                        // Only requested ids that resolve to a LoadCombination are handled here;
                        // each one is evaluated once per results index.
                        if (combId != null)
                        {
                            LoadCombination lc = resultsAccess.doc.GetElement(combId) as LoadCombination;
                            if (lc != null)  //not Load Case
                            {
                                foreach (int resultsIndex in resultsIndexes)
                                {
                                    SurfaceResultType resultsType = SurfaceResultType.Unknown;
                                    SurfaceResultType parsedType;
                                    // The result type comes from parsing the measurement name as a
                                    // SurfaceResultType; a name that matches no member leaves
                                    // Unknown, and graphs are then searched for that type.
                                    if (Enum.TryParse<SurfaceResultType>(measurements[resultsIndex].Name, out parsedType))
                                    {
                                        resultsType = parsedType;
                                    }

                                    SurfaceGraph combinationGraph = null;
                                    // Combinations of any other type leave combinationGraph null,
                                    // so they add nothing.
                                    if (lc.Type == Autodesk.Revit.DB.Structure.LoadCombinationType.Combination)  //if load combination, combine load cases' values
                                    {
                                        IList<LoadComponent> components = lc.GetComponents();
                                        int n = components.Count;

                                        for (int i = 0; i < n; i++)
                                        {
                                            // Components are matched through the name of the
                                            // element they reference, not through its id, so they
                                            // resolve only if that name is in loadCaseNameMapAll.
                                            string lcName = lc.Document.GetElement(components[i].LoadCaseOrCombinationId).Name;
                                            double factor = components[i].Factor;

                                            if (loadCaseNameMapAll.ContainsKey(lcName))  //noting to do with unresolved components
                                            {
                                                ElementId loadCase = loadCaseNameMapAll[lcName];

                                                SurfaceGraph inputGraph = FindSurfaceGraphByTypeAndCase(resultsGraphsLoadCase, resultsType, loadCase);
                                                // if no current LoadCase fork then get values from LoadCaseIndependent fork;
                                                if (inputGraph == null)
                                                {
                                                    inputGraph = FindSurfaceGraphByTypeAndCase(resultsGraphsLoadCaseIndependent, resultsType, loadCase);
                                                }

                                                if (inputGraph != null)
                                                {
                                                    // The first resolved component seeds the sum and
                                                    // stamps it with the combination's id. For example,
                                                    // with factors 1.35 and 1.5 the result is
                                                    // inputGraph1.Multiply(1.35, lc.Id) followed by
                                                    // AddMultiplied(1.5, inputGraph2).
                                                    if (combinationGraph == null)
                                                    {
                                                        combinationGraph = inputGraph.Multiply(factor, lc.Id);
                                                    }
                                                    else
                                                    {
                                                        combinationGraph = combinationGraph.AddMultiplied(factor, inputGraph);
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    // If no component resolved to a graph, this results index gets
                                    // no combination graph.
                                    if (combinationGraph != null)
                                    {
                                        resultsGraphsLoadCase.Add(combinationGraph);
                                    }
                                }
                            }
                        }
                    }

                    // Combination graphs were appended to resultsGraphsLoadCase above, so they are
                    // returned next to the case graphs of the same element.
                    resultsGraphsFinal.AddRange(resultsGraphsLoadCase);
                }
            }

            return resultsGraphsFinal;
        }

        /// <summary>
        /// Embeds the in-plane symmetric tensor [xx xy; xy yy] in a 3x3 matrix with a zero
        /// out-of-plane diagonal. It then computes matrix * forces * matrixT and reads back the
        /// in-plane components. For example, with a 90-degree rotation about Z, the matrix products
        /// turn xx=1, yy=0, xy=0 into xx=0, yy=1, xy=0.
        /// </summary>
        private static void ForceTransformation(
            Matrix3 matrix, Matrix3 matrixT, ref double xx, ref double xy, ref double yy)
        {
            Matrix3 forces = new Matrix3();
            forces[0, 0] = xx; forces[1, 1] = yy; forces[0, 1] = forces[1, 0] = xy; forces[2, 2] = 0;

            forces = matrix * forces * matrixT;

            xx = forces[0, 0];
            yy = forces[1, 1];
            xy = forces[0, 1];
        }

        /// <summary>
        /// Rotates each pair of in-plane vectors (lx1, ly1) and (lx2, ly2) by the matrix and writes
        /// the results back in place. Because each vector has z = 0, only the first two columns of
        /// the matrix affect the result. If the four lists differ in length, nothing is changed.
        /// </summary>
        private static void AreasTransformation(
            Matrix3 matrix, ref List<double> lx1, ref List<double> ly1, ref List<double> lx2, ref List<double> ly2)
        {
            // Flip holds when the matrix's third row, negated, matches BasisZ within tolerance. In
            // that case the two vectors trade places in the output.
            bool flip = new XYZ(-matrix[2, 0], -matrix[2, 1], -matrix[2, 2]).IsAlmostEqualTo(XYZ.BasisZ);

            int n = lx1.Count;
            if (n == ly1.Count && n == lx2.Count && n == ly2.Count)
            {
                for (int i = 0; i < n; i++)
                {
                    Vector3 vec1 = new Vector3(lx1[i], ly1[i], 0);
                    Vector3 vec2 = new Vector3(lx2[i], ly2[i], 0);

                    vec1 = matrix * vec1;
                    vec2 = matrix * vec2;

                    // When flipped, the transformed second vector is stored as the first and vice
                    // versa, so every list still receives a value at every index.
                    if (flip)
                    {
                        lx1[i] = vec2.X;
                        ly1[i] = vec2.Y;
                        lx2[i] = vec1.X;
                        ly2[i] = vec1.Y;
                    }
                    else
                    {
                        lx1[i] = vec1.X;
                        ly1[i] = vec1.Y;
                        lx2[i] = vec2.X;
                        ly2[i] = vec2.Y;
                    }
                }
            }
        }

        /// <summary>
        /// Applies ForceTransformation to each (xx, xy, yy) triple in place. The transpose is
        /// computed once outside the loop. If the three lists differ in length, nothing is changed.
        /// </summary>
        private static void ForcesTransformation(
            Matrix3 matrix, ref List<double> lxx, ref List<double> lxy, ref List<double> lyy)
        {
            bool flip = new XYZ(-matrix[2, 0], -matrix[2, 1], -matrix[2, 2]).IsAlmostEqualTo(XYZ.BasisZ);
            Matrix3 matrixT = matrix.Transpose();

            int n = lxx.Count;
            if (n == lxy.Count && n == lyy.Count)
            {
                for (int i = 0; i < n; i++)
                {
                    double xx = lxx[i];
                    double xy = lxy[i];
                    double yy = lyy[i];

                    ForceTransformation(matrix, matrixT, ref xx, ref xy, ref yy);
                    // When the third row is flipped, the normal components xx and yy are negated
                    // and the shear xy keeps its sign.
                    if (flip)
                    {
                        lxx[i] = -xx;
                        lxy[i] = xy;
                        lyy[i] = -yy;
                    }
                    else
                    {
                        lxx[i] = xx;
                        lxy[i] = xy;
                        lyy[i] = yy;
                    }
                }
            }
        }

        /// <summary>
        /// Returns a list of n zeros; n = 0 gives an empty list, and a negative n would make the
        /// List constructor throw.
        /// </summary>
        private static List<double> FillWithZeros(int n)
        {
            List<double> result = new List<double>(n);
            for (int i = 0; i < n; i++)
            {
                result.Add(0);
            }
            return result;
        }

        /// <summary>
        /// Returns null when the value index has no data, when the value entity is invalid, or when
        /// the value count differs from the number of domain points. Otherwise value i is paired
        /// with point (X[i], Y[i], Z[i]). The X list sets the point count, so Y and Z must be at
        /// least that long. The unit used both to read the stored values and to tag the graph is
        /// the measurement's display unit, unless unitsMap overrides it.
        /// </summary>
        private SurfaceGraph GetSurfaceGraphOfValue(Entity values_, int valueIndex,
            IList<double> listDomainX, IList<double> listDomainY, IList<double> listDomainZ,
            ElementId elemId, ElementId loadCase, Transform lcs,
            ForgeTypeId domainDisplayUnitType, Dictionary<ForgeTypeId, ForgeTypeId> unitsMap)
        {
            //Construct FieldNames
            Schema resultsSchema = BuildSchemaForValues(valueIndex);
            Autodesk.Revit.DB.ExtensibleStorage.Field fieldValuesMode = resultsSchema.GetField(fieldNameValuesMode);
            Autodesk.Revit.DB.ExtensibleStorage.Field fieldValuesArray = resultsSchema.GetField(fieldNameValuesArray);

            // prepare everything
            ValuesMode mode = ValuesMode.Unknown;
            Entity values;

            // Provided mode requires the element and load case keys to exist in resultsTreeStorage
            // already; only the value index is checked, and mode stays Unknown so the stored array
            // is always used.
            if (state == State.Provided)
            {
                values = null;
                if(!resultsTreeStorage[elemId.Value][loadCase.Value].data.ContainsKey(valueIndex))
                {
                    return null;
                }
            }
            else
            {
                // Each measurement's values live in a sub-entity whose field name comes from
                // MeasurementDescriptionFieldName for that index; the mode is stored as an int.
                values = values_.Get<Entity>(MeasurementDescriptionFieldName(valueIndex));
                if (!values.IsValid())
                {
                    return null;
                }
                mode = (ValuesMode)values.Get<int>(fieldValuesMode);
            }

            SurfaceResultType resultsType = SurfaceResultType.Unknown;
            SurfaceResultType parsedType;
            if (Enum.TryParse<SurfaceResultType>(measurements[valueIndex].Name, out parsedType))
            {
                resultsType = parsedType;
            }

            ForgeTypeId resultsTypeUnitType = measurements[valueIndex].DisplayUnitType;
            // unitsMap is keyed by the measurement's UnitType. A match replaces the display unit
            // used both for reading the values and for labelling the graph.
            if (unitsMap != null)
            {
                if (unitsMap.ContainsKey(measurements[valueIndex].UnitType))
                {
                    resultsTypeUnitType = unitsMap[measurements[valueIndex].UnitType];
                }
            }

            //calculate graph
            if (mode == ValuesMode.Zero)
            {
                List<double> listValues = FillWithZeros(listDomainX.Count);

                List<XYZ> listDomainPoints = new List<XYZ>(listDomainX.Count);
                for (int i = 0; i < listDomainX.Count; i++)
                {
                    listDomainPoints.Add(new XYZ(listDomainX[i], listDomainY[i], listDomainZ[i]));
                }

                return new SurfaceGraph(listDomainPoints, listValues, elemId, loadCase, resultsType, lcs, domainDisplayUnitType, resultsTypeUnitType);
            }
            else
            {
                IList<Double> listValues;
                if (state == State.Provided)
                {
                    listValues = resultsTreeStorage[elemId.Value][loadCase.Value].data[valueIndex];
                }
                else
                {
                    // Entity.Get with a unit returns the stored values converted into that unit.
                    listValues = values.Get<IList<Double>>(fieldValuesArray, resultsTypeUnitType);
                }

                // A length mismatch drops the graph: for example, 120 domain points with 119
                // values returns null instead of a partial graph.
                if (listValues.Count == listDomainX.Count)
                {
                    List<XYZ> listDomainPoints = new List<XYZ>(listDomainX.Count);
                    for (int i = 0; i < listDomainX.Count; i++)
                    {
                        listDomainPoints.Add(new XYZ(listDomainX[i], listDomainY[i], listDomainZ[i]));
                    }

                    return new SurfaceGraph(listDomainPoints, listValues,
                        elemId, loadCase, resultsType, lcs, domainDisplayUnitType, resultsTypeUnitType);
                }
            }
            return null;
        }

        #region public properties

        /// <summary>
        /// Each read wraps the current elements list in a new read-only view, so callers cannot
        /// modify it through the returned collection.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public ReadOnlyCollection<ElementId> ElementIds
        {
            get
            {
                if (state == State.NotLoaded)
                {
                    LoadFromESStorage();
                }
                return new ReadOnlyCollection<ElementId>(elements);
            }
        }

        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public ReadOnlyCollection<ElementId> LoadCaseIds
        {
            get
            {
                if (state == State.NotLoaded)
                {
                    LoadFromESStorage();
                }
                return new ReadOnlyCollection<ElementId>(loads);
            }
        }

        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public ElementId Phase
        {
            get
            {
                if (state == State.NotLoaded)
                {
                    LoadFromESStorage();
                }
                return phaseId;
            }
        }

        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public DateTimeOffset CreationTime
        {
            get
            {
                if (state == State.NotLoaded)
                {
                    LoadFromESStorage();
                }
                return creationTime;
            }
        }

        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public string VendorId
        {
            get
            {
                if (state == State.NotLoaded)
                {
                    LoadFromESStorage();
                }
                return vendorId;
            }
        }

        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public string VendorDescription
        {
            get
            {
                if (state == State.NotLoaded)
                {
                    LoadFromESStorage();
                }
                return vendorDescription;
            }
        }

        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public string ModelName
        {
            get
            {
                if (state == State.NotLoaded)
                {
                    LoadFromESStorage();
                }
                return modelName;
            }
        }

        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public string ModelInfo
        {
            get
            {
                if (state == State.NotLoaded)
                {
                    LoadFromESStorage();
                }
                return modelInfo;
            }
        }

        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public string AnalysisInfo
        {
            get
            {
                if (state == State.NotLoaded)
                {
                    LoadFromESStorage();
                }
                return analysisInfo;
            }
        }

        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public string ProviderName
        {
            get
            {
                if (state == State.NotLoaded)
                {
                    LoadFromESStorage();
                }
                return providerName;
            }
        }

        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public string AnalysisName
        {
            get
            {
                if (state == State.NotLoaded)
                {
                    LoadFromESStorage();
                }
                return analysisName;
            }
        }

        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public string Description
        {
            get
            {
                if (state == State.NotLoaded)
                {
                    LoadFromESStorage();
                }
                return description;
            }
        }

        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public Guid ModelId
        {
            get
            {
                if (state == State.NotLoaded)
                {
                    LoadFromESStorage();
                }
                return modelId;
            }
        }

        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public ElementId DesignOption
        {
            get
            {
                if (state == State.NotLoaded)
                {
                    LoadFromESStorage();
                }
                return designOptionId;
            }
        }

        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public string Name
        {
            get
            {
                if (state == State.NotLoaded)
                {
                    LoadFromESStorage();
                }
                return name;
            }
        }

        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public Guid GUID
        {
            get
            {
                if (state == State.NotLoaded)
                {
                    LoadFromESStorage();
                }
                return guid;
            }
        }

        /// <summary>
        /// The position of a measurement in this collection is the valueIndex or resultsIndex used
        /// when reading values and resolving result types.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public ReadOnlyCollection<MeasurementDescription> Measurements
        {
            get
            {
                if (state == State.NotLoaded)
                {
                    LoadFromESStorage();
                }
                return new ReadOnlyCollection<MeasurementDescription>(measurements);
            }
        }

        public SurfaceReducedResults GetReducedSurfaceResults(ElementId elementId, ElementId loadCaseId)
        {
            return new SurfaceReducedResults();
        }

        public StoreyResults GetStoreyResults(ElementId levelId, ElementId loadCaseId)
        {
            return new StoreyResults();
        }

        /// <summary>
        /// Does not trigger lazy loading. In Provided mode it reports the provider descriptor's
        /// status, or Unknown when there is none. Otherwise it reads the stored status only if the
        /// storage element exists, the analysis schema version is 5 or higher, and the entity is
        /// valid; in every other case it returns Unknown.
        /// </summary>
        public ResultsStatus GetResultsStatus()
        {
            ResultsStatus status = ResultsStatus.Unknown;

            if (state == State.Provided)
            {
                if (providerDescriptor != null)
                {
                    return providerDescriptor.ResultsStatus;
                }
            }
            else
            {
                if (dataStorageId != ElementId.InvalidElementId)
                {
                    Element storageElement = resultsAccess.doc.GetElement(dataStorageId);

                    if (storageElement != null)
                    {
                        Schema schemaAnalysis_ = BuildAnalysisSchema();
                        if (ResultsAccess.ParseExtensibleStorageVersion(schemaAnalysis_) >= 5)
                        {
                            Entity analysisEntity = storageElement.GetEntity(schemaAnalysis_);
                            if (analysisEntity.IsValid())
                            {
                                status = (ResultsStatus)analysisEntity.Get<int>(fieldNameResultsStatus);
                            }
                        }
                    }
                }
            }

            return status;
        }

        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public ResultsPackageTypes ResultsPackageType
        {
            get
            {
                if (state == State.NotLoaded)
                {
                    LoadFromESStorage();
                }
                return resultsPackageTypes;
            }
        }

        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public long PackageSize
        {
            get
            {
                if (state == State.NotLoaded)
                {
                    LoadFromESStorage();
                }
                return packageSize;
            }
        }
        #endregion
    }
}
