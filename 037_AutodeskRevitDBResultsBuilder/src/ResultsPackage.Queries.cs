using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.ResultsBuilder.RemoteResults;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.DB.ResultsBuilder {
    public partial class ResultsPackage {
        /// <summary>
        /// Runs a provider query between BeginQuery and EndQuery events, then snapshots the result
        /// tree. A failure inside the action is held until EndQuery has been raised, so listeners
        /// always see a matched Begin/End pair before the exception reaches the caller.
        /// </summary>
        private void QueryAction(Action action) {
            Exception providerException = null;

            // The tree is reset to the last snapshot before each query, so the provider always
            // adds to the last known good state.
            if (resultsTreeStorageBase != null) {
                resultsTreeStorage = resultsTreeStorageBase;
            }
            ResultsProvidersEventsManager.RaiseResultsProviderEvent(
                new ResultsProviderEventArgs(
                    ResultsProviderEventType.BeginQuery,
                    ControlType.Sync,
                    new List<IResultsProvider> { ProviderDescriptor.Provider }));
            try {
                action();
            }
            catch (Exception e) {
                providerException = e;
            }
            ResultsProvidersEventsManager.RaiseResultsProviderEvent(
                new ResultsProviderEventArgs(
                    ResultsProviderEventType.EndQuery,
                    ControlType.Sync,
                    new List<IResultsProvider> { ProviderDescriptor.Provider }));

            if (providerException is not null)
                throw providerException;

            // A provided package must still hold a result tree after the query. A provider that
            // leaves it null is reported by name instead of causing a null dereference in later
            // reads.
            if (resultsTreeStorage == null && state == State.Provided)
                throw new ResultsProviderException(providerDescriptor.Provider, String.Format("The results package wasn't correctly finished. Query action was failed.\n\"{0}\" didn't respond correctly.", providerDescriptor.Provider.Name));
            // The snapshot is taken only after a query that did not throw. The next QueryAction
            // starts from this copy.
            resultsTreeStorageBase = CloneResults(resultsTreeStorage);
            // Units are recomputed after every query because the provider may have added
            // measurements or values.
            CalculateResultsUnits();
        }

        /// <summary>
        /// Returns true as soon as any requested element, load case or measurement is missing from
        /// the cache, so one missing item triggers a query for the whole request. Names that match
        /// no measurement are ignored here. An empty element list returns false, so no query is
        /// made.
        /// </summary>
        private bool CanQuery(ICollection<ElementId> elementIds, ICollection<ElementId> loadCases, ICollection<string> resultsNames) {
            // A provided package with no tree yet has nothing cached, so it must always query.
            if (resultsTreeStorage == null && state == State.Provided)
                return true;
            foreach (ElementId elemId in elementIds) {
                if (!resultsTreeStorage.ContainsKey(elemId.Value))
                    return true;
                foreach (ElementId lcId in loadCases) {
                    if (!resultsTreeStorage[elemId.Value].ContainsKey(lcId.Value))
                        return true;
                    foreach (String str in resultsNames) {
                        int index = FindMeasurementIndex(str);
                        if (index > -1) {
                            // A measurement with no results flagged is treated as not yet fetched,
                            // even if the tree has an entry for it.
                            if (!measurements[index].HasResults)
                                return true;
                            if (!(resultsTreeStorage[elemId.Value][lcId.Value].data.ContainsKey(index)))
                                return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns a list of LineGraph objects for requested element indices across solved cases and requested measurements
        /// </summary>
        /// <param name="elementIds">List of element indexes for which this method requests the data.</param>
        /// <param name="resultsNames">A list of requested results names for each element. The values come from the list received from GetElementMeasurements</param>
        /// <param name="lineGraphMode">Used to specify requesting line and reaction data in parent and max min multipliers parameters of encapsulated in the LineGraphParameters structure</param>
        /// <param name="loadCases">A list of Load Case or Load Combination indexes. The method will query results for the provided cases and combinations.</param>
        public IList<LineGraph> GetLineGraphs(ICollection<ElementId> elementIds, ICollection<ElementId> loadCases, ICollection<String> resultsNames, LineGraphParameters lineGraphMode) {
            // Both lists are built from the same names. A name that matches a bar measurement but
            // is not a LinearResultType member is still read from the cache, but it is never sent
            // to the provider.
            List<LinearResultType> resultsTypes = new List<LinearResultType>();
            List<int> resultsIndexes = new(resultsNames.Count);
            foreach (String str in resultsNames) {
                int exactMeasurementIndex = FindMeasurementIndex(str, MeasurementResultType.Bar);
                if (exactMeasurementIndex != -1) {
                    resultsIndexes.Add(exactMeasurementIndex);
                    LinearResultType resultsType;
                    if (Enum.TryParse(measurements[exactMeasurementIndex].Name, out resultsType)) {
                        resultsTypes.Add(resultsType);
                    }
                }
            }
            // Only queryable providers in the Provided state fetch on demand. Other packages
            // answer from what is already stored.
            if (state == State.Provided && ProviderDescriptor.Type == ResultsPackageProviderType.Queryable) {
                if (CanQuery(elementIds, loadCases, resultsNames)) {
                    QueryAction(() => ProviderDescriptor.Provider.Query(this, elementIds, ToSimpleCases(loadCases), resultsTypes, resultsAccess.Document, ControlType.Sync));
                }
            }
            // Read from the cache by measurement index. Indexes are used because the cache is
            // keyed by them.
            return GetLineGraphs(elementIds, loadCases, resultsIndexes, lineGraphMode);
        }

        /// <summary>
        /// Returns a list of LineGraph objects for requested element indices across solved cases and requested measurements
        /// </summary>
        /// <param name="elementIds">List of element indexes for which this method requests the data.</param>
        /// <param name="resultsTypes">A list of requested results types for each element. The values come from the list received from GetElementMeasurements</param>
        /// <param name="lineGraphMode">Used to specify requesting line and reaction data in parent and max min multipliers parameters of encapsulated in the LineGraphParameters structure</param>
        /// <param name="loadCases">A list of Load Case or Load Combination indexes. The method will query results for the provided cases and combinations.</param>
        public IList<LineGraph> GetLineGraphs(ICollection<ElementId> elementIds, ICollection<ElementId> loadCases, ICollection<LinearResultType> resultsTypes, LineGraphParameters lineGraphMode) {
            // Checks the cache before any index lookup, so a query can add measurements that
            // FindMeasurementIndex then resolves.
            if (state == State.Provided && ProviderDescriptor.Type == ResultsPackageProviderType.Queryable) {
                if (CanQuery(elementIds, loadCases,
                        new List<String>(resultsTypes.Select(r => r.ToString())))) {
                    QueryAction(() => ProviderDescriptor.Provider.Query(this, elementIds, ToSimpleCases(loadCases), resultsTypes, resultsAccess.Document, ControlType.Sync));
                }
            }
            // Types with no Bar measurement are dropped silently and add no graph.
            List<int> resultsIndexes = new List<int>(resultsTypes.Count);
            foreach (LinearResultType result in resultsTypes) {
                int idx = FindMeasurementIndex(result.ToString(), MeasurementResultType.Bar);
                if (idx != -1) {
                    resultsIndexes.Add(idx);
                }
            }
            return GetLineGraphs(elementIds, loadCases, resultsIndexes, lineGraphMode);
        }

        /// <summary>
        /// Returns a list of results surfaces for requested element indices across solved cases and requested measurements
        /// </summary>
        /// <param name="elementIds">List of element indexes for which this method requests the data.</param>
        /// <param name="loadIds">A list of Load Case or Load Combination indexes. The method will query results for the provided cases and combinations.</param>
        /// <param name="resultsNames">A list of requested results names for each element. The values come from the list received from GetElementMeasurements</param>
        /// <param name="surfaceGraphMode">Represents the type of surface graph that should be built from the provided data</param>
        public IList<SurfaceGraph> GetSurfaceGraphs(ICollection<ElementId> elementIds, ICollection<ElementId> loadIds, ICollection<String> resultsNames, SurfaceGraphParameters surfaceGraphMode) {
            // Names that match no Surface measurement are dropped. This overload never queries the
            // provider, so it returns only what is already cached.
            List<int> resultsIndexes = new List<int>(resultsNames.Count);
            foreach (String str in resultsNames) {
                int exactMeasurementIndex = FindMeasurementIndex(str, MeasurementResultType.Surface);
                if (exactMeasurementIndex != -1) {
                    resultsIndexes.Add(exactMeasurementIndex);
                }
            }
            return GetSurfaceGraphs(elementIds, loadIds, resultsIndexes, surfaceGraphMode);
        }

        /// <summary>
        /// Retrieves the minimum and maximum extremes for the requested element indices, including only shell and plate elements for the requested combinations.
        /// </summary>
        /// <param name="loadCases">A list of Load Case or Load Combination indexes. The method will query results for the provided cases and combinations.</param>
        /// <param name="resultsTypes_">A list of requested results types.</param>
        /// <param name="min">When this method returns, contains the minimum surface graph extremes among querried extremes. 0.0 if HasResults is false</param>
        /// <param name="max">When this method returns, contains the maximum surface graph extremes among querried extremes. 0.0 if HasResults is false</param>
        public bool GetSurfaceGraphsExtremes(ICollection<ElementId> loadCases, ICollection<SurfaceResultType> resultsTypes_, out double min, out double max) {
            // Requested types are split by measurement kind. Plain surface types go through
            // surface-graph envelopes, and vector-surface types go through node envelopes. Types
            // that match no measurement are ignored.
            List<SurfaceResultType> surfaceResultTypes = new List<SurfaceResultType>();
            List<SurfaceResultType> vectorSurfaceResultTypes = new List<SurfaceResultType>();
            foreach (var result in resultsTypes_) {
                int index = FindMeasurementIndex(result.ToString());
                if (index >= 0 && index < measurements.Count) {
                    if (measurements[index].ResultType == MeasurementResultType.Surface)
                        surfaceResultTypes.Add(result);
                    else if (measurements[index].ResultType == MeasurementResultType.VectorSurface)
                        vectorSurfaceResultTypes.Add(result);
                }
            }
            // Zero is returned for both bounds when neither envelope list has entries.
            min = 0;
            max = 0;
            bool result_ = false;
            // Runs over every element of the package, not a caller-chosen subset.
            var envelopes = GetSurfaceGraphsEnvelopes(elements, loadCases, surfaceResultTypes);
            int count = envelopes.Count;
            if (count > 0) {
                // Seeded from the first envelope so the result is not biased toward zero when only
                // surface envelopes exist.
                max = envelopes[0].MaxValues.Max();
                min = envelopes[0].MinValues.Min();
                for (int n = 1; n < count; ++n) {
                    max = Math.Max(max, envelopes[n].MaxValues.Max());
                    min = Math.Min(min, envelopes[n].MinValues.Min());
                }
                result_ = true;
            }
            // This is merged into the bounds already found. The surface-graph extremes and the
            // node extremes together form a single min/max pair.
            var nodeEnvelopes = GetSurfaceNodeResultsEnvelope(elements, loadCases, vectorSurfaceResultTypes);
            count = nodeEnvelopes.Count;
            if (count > 0) {
                max = result_ ? Math.Max(max, nodeEnvelopes[0].MaxValue) : nodeEnvelopes[0].MaxValue;
                min = result_ ? Math.Min(min, nodeEnvelopes[0].MinValue) : nodeEnvelopes[0].MinValue;
                result_ = true;
                for (int n = 1; n < count; ++n) {
                    max = Math.Max(max, nodeEnvelopes[n].MaxValue);
                    min = Math.Min(min, nodeEnvelopes[n].MinValue);
                }
            }
            return result_;
        }

        /// <summary>
        /// Returns a list of SurfaceNodeResultEnvelope objects for the requested element indices and list of Load Case or Load Combination indexes.
        /// </summary>
        /// <param name="elements">List of element indexes for which this method requests the data.</param>
        /// <param name="loadCases">A list of Load Case or Load Combination indexes. The method will query results for the provided cases and combinations.</param>
        /// <param name="resultsMapTypes">Specifies how to plot surface results, resultsMapTypes specifies the contents of geometry colors on the surface and the viewpoint for displaying the results.</param>
        public IList<SurfaceNodeResultEnvelope> GetSurfaceNodeResultsEnvelope(ICollection<ElementId> elements, ICollection<ElementId> loadCases, ICollection<SurfaceResultType> resultsMapTypes) {
            // Combinations are expanded into simple load cases, each with a min and a max
            // coefficient. Results are fetched only for those simple cases, so every result's
            // LoadId is a key in simpleLoadCases.
            DecompositeListOfLoadCasesForEnvelopes(loadCases, out Dictionary<ElementId, EnvelopeCoefficients> simpleLoadCases);
            // Envelopes are keyed by element and then by node position, so the same node across
            // several load cases folds into one envelope.
            Dictionary<ElementId, Dictionary<XYZ, SurfaceNodeResultEnvelope>> envelopes = new Dictionary<ElementId, Dictionary<XYZ, SurfaceNodeResultEnvelope>>();
            foreach (SurfaceNodeResult result in GetSurfaceNodeResults(elements, simpleLoadCases.Keys, resultsMapTypes)) {
                var e = simpleLoadCases[result.LoadId];
                if (!envelopes.ContainsKey(result.ElementId)) {
                    // A value is scaled by both coefficients. For example, a value of 10 with
                    // coefficients 0.9 and 1.35 adds 9 and 13.5 to the envelope.
                    double min_ = result.Value * e.min;
                    envelopes.Add(result.ElementId, new Dictionary<XYZ, SurfaceNodeResultEnvelope>());
                    SurfaceNodeResultEnvelope v = new SurfaceNodeResultEnvelope(result.ElementId, result.LoadId, result.X, result.Y, result.Z, min_, min_, result.ResultType);
                    // When both coefficients are equal, the scaled value is added once. Adding it
                    // a second time would not change the bounds.
                    if (e.max != e.min) {
                        double max_ = result.Value * e.max;
                        v.AddComponenet(max_);
                    }
                    envelopes[result.ElementId].Add(new XYZ(result.X, result.Y, result.Z), v);
                }
                else {
                    double min_ = result.Value * e.min;
                    XYZ vec = new XYZ(result.X, result.Y, result.Z);
                    bool isContainedInDict = envelopes[result.ElementId].ContainsKey(vec);
                    SurfaceNodeResultEnvelope v;
                    if (isContainedInDict) {
                        v = envelopes[result.ElementId][vec];
                    }
                    else {
                        v = new SurfaceNodeResultEnvelope(result.ElementId, result.LoadId, result.X, result.Y, result.Z, min_, min_, result.ResultType);
                    }
                    v.AddComponenet(min_);
                    if (e.max != e.min) {
                        double max_ = result.Value * e.max;
                        v.AddComponenet(max_);
                    }
                    if (!isContainedInDict) {
                        envelopes[result.ElementId].Add(vec, v);
                    }
                }
            }
            // The output order follows dictionary enumeration. Callers should not rely on any
            // order.
            List<SurfaceNodeResultEnvelope> values = new List<SurfaceNodeResultEnvelope>();
            foreach (Dictionary<XYZ, SurfaceNodeResultEnvelope> dict in envelopes.Values) {
                values.AddRange(dict.Values);
            }
            return values;
        }

        /// <summary>
        /// Returns a list of results surface envelopes for requested element indices across solved cases and requested measurements
        /// </summary>
        /// <param name="elementIds">List of element indexes for which this method requests the data.</param>
        /// <param name="loadIds">A list of Load Case or Load Combination indexes. The method will query results for the provided cases and combinations.</param>
        /// <param name="resultsNames">A list of requested results names for each element. The values come from the list received from GetElementMeasurements</param>
        /// <param name="surfaceGraphMode">Represents the type of surface graph that should be built from the provided data</param>
        public IList<SurfaceGraphEnvelope> GetSurfaceGraphsEnvelopes(ICollection<ElementId> elementIds, ICollection<ElementId> loadIds, ICollection<String> resultsNames, SurfaceGraphParameters surfaceGraphMode) {
            // The same decomposition as the node envelope. Each surface graph is scaled by the min
            // and max coefficients of its simple case and folded into one envelope per element.
            DecompositeListOfLoadCasesForEnvelopes(loadIds, out Dictionary<ElementId, EnvelopeCoefficients> simpleLoadCases);
            Dictionary<ElementId, SurfaceGraphEnvelope> envelopes = new Dictionary<ElementId, SurfaceGraphEnvelope>();
            foreach (SurfaceGraph graph in GetSurfaceGraphs(elementIds, simpleLoadCases.Keys, resultsNames, surfaceGraphMode)) {
                var e = simpleLoadCases[graph.LoadId];
                if (!envelopes.ContainsKey(graph.ElementId)) {
                    // The first graph seen for an element creates the envelope. Later graphs only
                    // add value sets to it, so all graphs of one element must share the same point
                    // layout.
                    SurfaceGraph minGraph = graph.Multiply(e.min, graph.LoadId);
                    envelopes.Add(graph.ElementId, new SurfaceGraphEnvelope(minGraph));

                    if (e.max != e.min) {
                        SurfaceGraph maxGraph = graph.Multiply(e.max, graph.LoadId);
                        envelopes[graph.ElementId].AddComponent(maxGraph.Values);
                    }
                }
                else {
                    SurfaceGraph minGraph = graph.Multiply(e.min, graph.LoadId);
                    envelopes[graph.ElementId].AddComponent(minGraph.Values);

                    if (e.max != e.min) {
                        SurfaceGraph maxGraph = graph.Multiply(e.max, graph.LoadId);
                        envelopes[graph.ElementId].AddComponent(maxGraph.Values);
                    }
                }
            }
            return envelopes.Values.ToList();
        }

        /// <summary>
        /// Returns a list of results surface envelopes for requested element indices across solved cases and requested measurements
        /// </summary>
        /// <param name="elementIds">List of element indexes for which this method requests the data.</param>
        /// <param name="loadIds">A list of Load Case or Load Combination indexes. The method will query results for the provided cases and combinations.</param>
        /// <param name="resultsTypes">A list of requested results types for each element. The values come from the list received from GetElementMeasurements</param>
        public IList<SurfaceGraphEnvelope> GetSurfaceGraphsEnvelopes(ICollection<ElementId> elementIds, ICollection<ElementId> loadIds, ICollection<SurfaceResultType> resultsTypes) {
            // Types are turned back into measurement names because the name overload does the
            // envelope work. Types with no Surface measurement are dropped.
            List<String> resultsNames = new List<String>(resultsTypes.Count);
            foreach (SurfaceResultType str in resultsTypes) {
                int exactMeasurementIndex = FindMeasurementIndex(str.ToString(), MeasurementResultType.Surface);
                if (exactMeasurementIndex != -1) {
                    resultsNames.Add(measurements[exactMeasurementIndex].Name);
                }
            }
            return GetSurfaceGraphsEnvelopes(elementIds, loadIds, resultsNames, new SurfaceGraphParameters());
        }

        /// <summary>
        /// Returns a list of results surface graphs for requested element indices across solved cases and requested measurements
        /// </summary>
        /// <param name="elementIds">List of element indexes for which this method requests the data.</param>
        /// <param name="loadIds">A list of Load Case or Load Combination indexes. The method will query results for the provided cases and combinations.</param>
        /// <param name="resultsTypes">A list of requested results types for each element. The values come from the list received from GetElementMeasurements</param>
        public IList<SurfaceGraph> GetSurfaceGraphs(ICollection<ElementId> elementIds, ICollection<ElementId> loadIds, ICollection<SurfaceResultType> resultsTypes) {
            // Same on-demand query as the overload below, but it uses default
            // SurfaceGraphParameters.
            if (state == State.Provided && ProviderDescriptor.Type == ResultsPackageProviderType.Queryable) {
                if (CanQuery(elementIds, loadIds,
                        new List<String>(resultsTypes.Select(r => r.ToString())))) {
                    QueryAction(() => ProviderDescriptor.Provider.Query(this, elementIds, ToSimpleCases(loadIds), resultsTypes, resultsAccess.Document, ControlType.Sync));
                }
            }
            List<int> resultsIndexes = new List<int>(resultsTypes.Count);
            foreach (SurfaceResultType result in resultsTypes) {
                int idx = FindMeasurementIndex(result.ToString(), MeasurementResultType.Surface);
                if (idx != -1) {
                    resultsIndexes.Add(idx);
                }
            }
            return GetSurfaceGraphs(elementIds, loadIds, resultsIndexes, new SurfaceGraphParameters());
        }

        /// <summary>
        /// Returns a list of results surface graphs for requested element indices across solved cases and requested measurements
        /// </summary>
        /// <param name="elementIds">List of element indexes for which this method requests the data.</param>
        /// <param name="loadIds">A list of Load Case or Load Combination indexes. The method will query results for the provided cases and combinations.</param>
        /// <param name="resultsTypes">A list of requested results types for each element. The values come from the list received from GetElementMeasurements</param>
        /// <param name="surfaceGraphMode">Represents the type of surface graph that should be built from the provided data</param>
        public IList<SurfaceGraph> GetSurfaceGraphs(ICollection<ElementId> elementIds, ICollection<ElementId> loadIds, ICollection<SurfaceResultType> resultsTypes, SurfaceGraphParameters surfaceGraphMode) {
            if (state == State.Provided && ProviderDescriptor.Type == ResultsPackageProviderType.Queryable) {
                if (CanQuery(elementIds, loadIds,
                        new List<String>(resultsTypes.Select(r => r.ToString())))) {
                    QueryAction(() => ProviderDescriptor.Provider.Query(this, elementIds, ToSimpleCases(loadIds), resultsTypes, resultsAccess.Document, ControlType.Sync));
                }
            }
            List<int> resultsIndexes = new List<int>(resultsTypes.Count);
            foreach (SurfaceResultType result in resultsTypes) {
                int idx = FindMeasurementIndex(result.ToString(), MeasurementResultType.Surface);
                if (idx != -1) {
                    resultsIndexes.Add(idx);
                }
            }
            return GetSurfaceGraphs(elementIds, loadIds, resultsIndexes, surfaceGraphMode);
        }

        /// <summary>
        /// Retrieves the minimum and maximum extremes for the requested element indices, including only node elements for the requested combinations.
        /// </summary>
        /// <param name="loadCases">A list of Load Case or Load Combination indexes. The method will query results for the provided cases and combinations.</param>
        /// <param name="type">The type of the node results to be retrieved.</param>
        /// <param name="min">When this method returns, contains the minimum node extremes among querried extremes. XYZ(0.0, 0.0, 0.0) if HasResults is false</param>
        /// <param name="max">When this method returns, contains the maximum node extremes among querried extremes. XYZ(0.0, 0.0, 0.0) if HasResults is false</param>
        public bool GetNodeResultsExtremes(ICollection<ElementId> loadCases, NodeResultType type, out XYZ min, out XYZ max) {
            // Each component is enveloped on its own. The returned min and max may combine X, Y
            // and Z taken from different nodes or cases.
            double minX = 0.0, minY = 0.0, minZ = 0.0, maxX = 0.0, maxY = 0.0, maxZ = 0.0;
            // Runs over every element of the package.
            var resultEnvelopes = GetNodeResultsEnvelope(ElementIds, loadCases, type);
            int count = resultEnvelopes.Count;
            if (count > 0) {
                maxX = resultEnvelopes[0].TopValue.X;
                maxY = resultEnvelopes[0].TopValue.Y;
                maxZ = resultEnvelopes[0].TopValue.Z;
                minX = resultEnvelopes[0].BottomValue.X;
                minY = resultEnvelopes[0].BottomValue.Y;
                minZ = resultEnvelopes[0].BottomValue.Z;
                for (int i = 1; i < count; ++i) {
                    maxX = Math.Max(maxX, resultEnvelopes[i].TopValue.X);
                    maxY = Math.Max(maxY, resultEnvelopes[i].TopValue.Y);
                    maxZ = Math.Max(maxZ, resultEnvelopes[i].TopValue.Z);
                    minX = Math.Min(minX, resultEnvelopes[i].BottomValue.X);
                    minY = Math.Min(minY, resultEnvelopes[i].BottomValue.Y);
                    minZ = Math.Min(minZ, resultEnvelopes[i].BottomValue.Z);
                }
                min = new XYZ(minX, minY, minZ);
                max = new XYZ(maxX, maxY, maxZ);
                return true;
            }
            // With no envelopes, both results are XYZ(0, 0, 0) and the method returns false.
            min = new XYZ(minX, minY, minZ);
            max = new XYZ(maxX, maxY, maxZ);
            return false;
        }

        /// <summary>
        /// Returns a list of NodeResultEnvelope objects for the requested element indices and list of Load Case or Load Combination indexes.
        /// </summary>
        /// <param name="elementIds">List of element indexes for which this method requests the data.</param>
        /// <param name="loadIds">A list of Load Case or Load Combination indexes. The method will query results for the provided cases and combinations.</param>
        /// <param name="type">The type of the node results to be retrieved.</param>
        public IList<NodeResultEnvelope> GetNodeResultsEnvelope(ICollection<ElementId> elementIds, ICollection<ElementId> loadIds, NodeResultType type) {
            // Each node value is scaled per component by its simple case's min and max
            // coefficients. For example, (1, 0, -2) scaled by 1.5 gives (1.5, 0, -3).
            DecompositeListOfLoadCasesForEnvelopes(loadIds, out Dictionary<ElementId, EnvelopeCoefficients> simpleLoadCases);
            IList<NodeResult> results = GetNodeResults(elementIds, simpleLoadCases.Keys, type);
            Dictionary<ElementId, NodeResultEnvelope> envelopes = new Dictionary<ElementId, NodeResultEnvelope>();
            foreach (NodeResult result in results) {
                var e = simpleLoadCases[result.LoadId];
                // Only one envelope is kept per element, so all node results of an element fold
                // into a single top/bottom pair.
                if (!envelopes.ContainsKey(result.ElementId)) {
                    XYZ min_ = result.Value * e.min;
                    envelopes.Add(result.ElementId, new NodeResultEnvelope(result.ElementId, result.LoadId, min_, min_, result.ResultType));
                    if (e.max != e.min) {
                        XYZ max_ = result.Value * e.max;
                        envelopes[result.ElementId].AddComponenet(max_);
                    }
                }
                else {
                    XYZ min_ = result.Value * e.min;
                    envelopes[result.ElementId].AddComponenet(min_);
                    if (e.max != e.min) {
                        XYZ max_ = result.Value * e.max;
                        envelopes[result.ElementId].AddComponenet(max_);
                    }
                }
            }
            return envelopes.Values.ToList();
        }

        /// <summary>
        /// Returns a list of NodeResult objects for the requested element indices and list of Load Case or Load Combination indexes.
        /// </summary>
        /// <param name="elementIds">List of element indexes for which this method requests the data.</param>
        /// <param name="loadCasesOrCombinations">A list of Load Case or Load Combination indexes. The method will query results for the provided cases and combinations.</param>
        /// <param name="type">The type of the node results to be retrieved.</param>
        public IList<NodeResult> GetNodeResults(ICollection<ElementId> elementIds, ICollection<ElementId> loadCasesOrCombinations, NodeResultType type) {
            // UnitsSystem.Unknown is passed through unchanged to the units-aware overload.
            return GetNodeResults(elementIds, loadCasesOrCombinations, type, UnitsSystem.Unknown);
        }

        /// <summary>
        /// Returns a list of BarNodeResult objects for the requested element indices, Load Case or Load Combination indexes and result types.
        /// </summary>
        /// <param name="elementIds">List of element indexes for which this method requests the data.</param>
        /// <param name="loadCasesOrCombinations">A list of Load Case or Load Combination indexes. The method will query results for the provided cases and combinations.</param>
        /// <param name="types">A list of requested results types.</param>
        public IList<BarNodeResult> GetBarNodeResults(ICollection<ElementId> elementIds, ICollection<ElementId> loadCasesOrCombinations, ICollection<LinearResultType> types) {
            return GetBarNodeResults(elementIds, loadCasesOrCombinations, types, UnitsSystem.Unknown);
        }

        /// <summary>
        /// Returns a list of NodeResult objects for the requested element indices and list of Load Case or Load Combination indexes.
        /// </summary>
        /// <param name="elementIds">List of element indexes for which this method requests the data.</param>
        /// <param name="loadCasesOrCombinations">A list of Load Case or Load Combination indexes. The method will query results for the provided cases and combinations.</param>
        /// <param name="type">The type of the node results to be retrieved.</param>
        /// <param name="unitsSystem">The units for the results.</param>
        public IList<NodeResult> GetNodeResults(ICollection<ElementId> elementIds, ICollection<ElementId> loadCasesOrCombinations, NodeResultType type, UnitsSystem unitsSystem) {
            // Stored results are loaded before the state check, so a package that has not been
            // loaded can move to its loaded state before any query decision.
            if (state == State.NotLoaded) {
                LoadFromESStorage();
            }
            if (state == State.Provided && ProviderDescriptor.Type == ResultsPackageProviderType.Queryable) {
                if (CanQuery(elementIds, loadCasesOrCombinations,
                        new List<String> {type.ToString()})) {
                    QueryAction(() => ProviderDescriptor.Provider.Query(this, elementIds, ToSimpleCases(loadCasesOrCombinations), new List<NodeResultType> { type }, resultsAccess.Document, ControlType.Sync));
                }
            }
            return GetNodeResults_(elementIds, loadCasesOrCombinations, type.ToString(), unitsSystem);
        }

        /// <summary>
        /// Retrieves the minimum and maximum extremes for the requested element indices, only for surface edges elements for the requested combinations.
        /// </summary>
        /// <param name="loadCases">A list of Load Case or Load Combination indexes. The method will query results for the provided cases and combinations.</param>
        /// <param name="resultsTypes">A list of requested results types.</param>
        /// <param name="min">When this method returns, contains the minimum surface line extremes among querried extremes. 0.0 if HasResults is false</param>
        /// <param name="max">When this method returns, contains the maximum surface line extremes among querried extremes. 0.0 if HasResults is false</param>
        public bool GetSurfaceLineGraphsExtremes(ICollection<ElementId> loadCases, ICollection<SurfaceResultType> resultsTypes, out double min, out double max) {
            // Runs over every element of the package. Each line segment is one graph, and the
            // extremes cover all of them.
            IList<SurfaceLineGraph> lineGraphs = GetSurfaceLineGraphs(ElementIds, loadCases, resultsTypes);
            min = 0.0;
            max = 0.0;
            int count = lineGraphs.Count;
            // Seeded from the first graph so bounds are not pulled toward zero.
            if (count > 0) {
                max = lineGraphs[0].Values.Max();
                min = lineGraphs[0].Values.Min();
                for (int i = 1; i < count; ++i) {
                    max = Math.Max(max, lineGraphs[i].Values.Max());
                    min = Math.Min(min, lineGraphs[i].Values.Min());
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns a list of the SurfaceLineGraph objects for a list of element indices and load cases requested results.
        /// </summary>
        /// <param name="elementIds">List of element indices for which this method requests the data.</param>
        /// <param name="loadCasesOrCombinations">Load cases and/or combinations for which the results are needed.</param>
        /// <param name="types">A list of requested results types.</param>
        public IList<SurfaceLineGraph> GetSurfaceLineGraphs(ICollection<ElementId> elementIds, ICollection<ElementId> loadCasesOrCombinations, ICollection<SurfaceResultType> types) {
            // Load stored results and fetch first, then read node results per type from the
            // cache, which now holds anything newly queried.
            if (state == State.NotLoaded) {
                LoadFromESStorage();
            }
            if (state == State.Provided && ProviderDescriptor.Type == ResultsPackageProviderType.Queryable) {
                if (CanQuery(elementIds, loadCasesOrCombinations,
                        new List<String>(types.Select(r => r.ToString())))) {
                    QueryAction(() => ProviderDescriptor.Provider.Query(this, elementIds, ToSimpleCases(loadCasesOrCombinations), types, resultsAccess.Document, ControlType.Sync));
                }
            }
            List<SurfaceLineGraph> graphs = new List<SurfaceLineGraph>();
            List<SurfaceNodeResult> surfNodesResults = new List<SurfaceNodeResult>();
            foreach (SurfaceResultType t in types) {
                surfNodesResults.AddRange(GetSurfaceNodeResults_(elementIds, loadCasesOrCombinations, new List<SurfaceResultType>{t}, UnitsSystem.Unknown, true));
            }
            List<XYZ> pointsTemp = new List<XYZ>();
            List<double> valuesTemp = new List<double>();
            // Nodes are grouped by element, load case and result type. Each group is one series,
            // which is then split into separate lines.
            foreach (IGrouping<ElementId, SurfaceNodeResult> elemNodes in surfNodesResults.GroupBy(e => e.ElementId)) {
                foreach (IGrouping<ElementId, SurfaceNodeResult> caseNodes in elemNodes.GroupBy(e => e.LoadId)) {
                    foreach (IList<SurfaceNodeResult> measNodes in caseNodes.GroupBy(e => e.ResultType)) {
                        SurfaceNodeResult measNode = measNodes.First();
                        // Line reactions and line loads are split using different length lists, so
                        // the reaction types must be listed here.
                        bool isReac = measNode.ResultType == SurfaceResultType.LineReactionX ||
                            measNode.ResultType == SurfaceResultType.LineReactionY ||
                            measNode.ResultType == SurfaceResultType.LineReactionZ;
                        IList<int> linesLengths = null;
                        // Line lengths come from the live result tree when it holds this element
                        // and case. Otherwise they are read from extensible storage.
                        if (state == State.Provided && resultsTreeStorage != null && resultsTreeStorage.ContainsKey((measNode.ElementId).Value) && resultsTreeStorage[(measNode.ElementId).Value].ContainsKey((measNode.LoadId).Value)) {
                            if (isReac) {
                                linesLengths = resultsTreeStorage[(measNode.ElementId).Value][(measNode.LoadId).Value].reacsLengths;
                            }
                            else {
                                linesLengths = resultsTreeStorage[(measNode.ElementId).Value][(measNode.LoadId).Value].loadsLengths;
                            }
                        }
                        else {
                            linesLengths = GetLinesLengths(measNode.ElementId, measNode.LoadId, isReac);
                        }
                        // With no lengths or only one line, all nodes form a single graph.
                        // GetLinesLengths returns an empty list rather than null when nothing is
                        // stored.
                        if (linesLengths == null || linesLengths.Count <= 1) {
                            SurfaceLineGraph graph = new SurfaceLineGraph(measNodes.Select(t => new XYZ(t.X, t.Y, t.Z)),
                                                                          measNodes.Select(t => t.Value),
                                                                          measNode.ElementId, measNode.LoadId,
                                                                          measNode.ResultType,
                                                                          measNode.DomainDisplayUnitType,
                                                                          measNode.ValueDisplayUnitType);
                            graphs.Add(graph);
                        }
                        else {
                            // Nodes are consumed in order, linesLengths[i] at a time. For example,
                            // lengths [3, 2] over 5 nodes give graphs of nodes 0–2 and 3–4.
                            for (int i = 0, count = measNodes.Count(), prev = 0, n = 0; i < linesLengths.Count; ++i) {
                                pointsTemp.Clear();
                                valuesTemp.Clear();
                                for (int k = 0; k < linesLengths[i]; ++k) {
                                    // If the lengths add up to more than the number of nodes,
                                    // splitting stops at the last node. Empty segments that follow
                                    // produce no graph.
                                    if (n >= count)
                                        break;
                                    pointsTemp.Add(new XYZ(measNodes[n].X, measNodes[n].Y, measNodes[n].Z));
                                    valuesTemp.Add(measNodes[n].Value);
                                    n += 1;
                                }
                                if (pointsTemp.Count > 0) {
                                    SurfaceLineGraph graph = new SurfaceLineGraph(pointsTemp, valuesTemp,
                                                                                  measNode.ElementId, measNode.LoadId,
                                                                                  measNode.ResultType,
                                                                                  measNode.DomainDisplayUnitType,
                                                                                  measNode.ValueDisplayUnitType);
                                    graphs.Add(graph);
                                }
                            }
                        }
                    }
                }
            }
            return graphs;
        }

        /// <summary>
        /// Reads per-line node counts saved in the element's extensible storage entity. Returns an
        /// empty list when the element, entity or load case entry is missing, or when the schema is
        /// too old.
        /// </summary>
        private IList<int> GetLinesLengths(ElementId elemId, ElementId loadId, bool isReac) {
            List<int> linesLengths = new List<int>();
            Element element = resultsAccess.doc.GetElement(elemId);
            if (element != null) {
                Schema schema = BuildSchemaForElement();
                Entity entity = element.GetEntity(schema);
                if (entity.IsValid()) {
                    IDictionary<ElementId, Entity> loadCasesMap = entity.Get<IDictionary<ElementId, Entity>>(fieldLoadCasesMap);
                    if (loadCasesMap.ContainsKey(loadId)) {
                        Entity loadEntity = loadCasesMap[loadId];
                        if (loadEntity.IsValid()) {
                            if (isReac) {
                                // Reaction line lengths exist only from storage version 17. Load
                                // line lengths exist from version 16.
                                if (ResultsAccess.ParseExtensibleStorageVersion(loadEntity.Schema) >= 17) {
                                    linesLengths = new List<int>(loadEntity.Get<IList<int>>(fieldNameReacsLengths));
                                }
                            }
                            else if (ResultsAccess.ParseExtensibleStorageVersion(loadEntity.Schema) >= 16) {
                                linesLengths = new List<int>(loadEntity.Get<IList<int>>(fieldNameLinesLengths));
                            }
                        }
                    }
                }
            }
            return linesLengths;
        }
    }
}
