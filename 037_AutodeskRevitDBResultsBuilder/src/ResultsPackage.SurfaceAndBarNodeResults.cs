/*
 * Reads node results for surface and bar elements from a results package, for given elements and
 * load cases or load combinations, and condenses the surface values to a minimum and maximum. Each
 * public reader first loads stored results when the package state is NotLoaded. For a queryable
 * provider it then runs a synchronous query and hands off to an internal reader. The internal
 * readers take values either from the in-memory results tree (state Provided) or from each
 * element's extensible storage entity. They expand combinations into factored simple cases, sum
 * the factored values per node and pair them with coordinate arrays read from the domain
 * measurements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Markup;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.ResultsBuilder.RemoteResults;
using Autodesk.Revit.DB.Structure;

namespace Autodesk.Revit.DB.ResultsBuilder
{
  /// <summary>
  /// The ResultsPackage class enables the grouped set of analysis results computed by an external structural analysis application to be accessed in Revit.
  /// </summary>
  public partial class ResultsPackage
  {
    /// <summary>
    /// Scans every surface node value of the package's ElementIds, in stored units. Returns false
    /// with both outputs 0 when there are no rows. For values 3, -2 and 5 the result is true, min
    /// -2 and max 5.
    /// </summary>
    public bool GetSurfaceNodeResultsExtremes(ICollection<ElementId> loadCases,
      ICollection<SurfaceResultType> resultsTypes, out double min, out double max)
    {
      var results = GetSurfaceNodeResults(ElementIds, loadCases, resultsTypes);
      min = 0;
      max = 0;
      int resultsCount = results.Count;
      if (resultsCount > 0)
      {
        // Both bounds start from the first value rather than 0, so an all-negative set such as -4
        // and -1 gives max -1, not 0.
        max = results[0].Value;
        min = results[0].Value;
        for (int i = 1; i < resultsCount; i++)
        {
          max = Math.Max(max, results[i].Value);
          min = Math.Min(min, results[i].Value);
        }

        return true;
      }
      else
      {
        return false;
      }
    }

    /// <summary>
    /// Get the analysis results for Surface elements in terms of a structural analysis reinforcement/design directions system.
    /// </summary>
    /// <param name="elementIds">Identifiers of an analytical elements. Okay to pass in the empty list to include all elements in the results package.</param>
    /// <param name="loadCasesOrCombinations">Identifiers of loads cases and/or load combinations.</param>
    /// <param name="types">The type of results to be extracted.</param>
    /// <returns>The results that have been extracted.</returns>
    /// <exception cref="InvalidOperationException">Failed to communicate with the server.</exception>
    public IList<SurfaceNodeResult> GetSurfaceNodeResults(ICollection<ElementId> elementIds, ICollection<ElementId> loadCasesOrCombinations, ICollection<SurfaceResultType> types)
    {
      // Unknown leaves values in the units they were stored in; no conversion map is applied.
      return GetSurfaceNodeResults(elementIds, loadCasesOrCombinations, types, UnitsSystem.Unknown);
    }

    /// <summary>
    /// Builds rows for each element and each case or combination. The lineResults flag switches the
    /// coordinate measurements and the measurement kind used for lookups from VectorSurface to
    /// LineSurface. Every row carries the requested caseOrCombId, even when its values are summed
    /// from component cases.
    /// </summary>
    internal IList<SurfaceNodeResult> GetSurfaceNodeResults_(ICollection<ElementId> elementIds,
      ICollection<ElementId> loadCasesOrCombinations, ICollection<SurfaceResultType> types,
      UnitsSystem unitsSystem, bool lineResults)
    {
      // Caches load case name to id for this whole call, across elements and combinations. Names
      // with no matching load case are cached as InvalidElementId, so they are looked up only
      // once.
      Dictionary<string, ElementId> loadCaseFromLoadCombWChildrenMap = new Dictionary<string, ElementId>();
      // Capacity is only an estimate of one row per element and case pair; the real count depends
      // on node counts and types.
      List<SurfaceNodeResult> results = new List<SurfaceNodeResult>(elementIds.Count * loadCasesOrCombinations.Count);
      // In Provided state the tree is the only source, so without it nothing can be read.
      if (state == State.Provided && resultsTreeStorage == null)
      {
        return results;
      }

      foreach (ElementId elementId in elementIds)
      {
        // Ids that do not resolve to an element in the document are skipped silently.
        Element element = resultsAccess.doc.GetElement(elementId);
        if (element == null)
          continue;
        Entity entity = null;
        Schema schema = null; ;
        // In Provided state the element needs an entry in the tree keyed by its id value.
        // Otherwise the element's entity for the element schema must be valid. Elements failing
        // either check produce no rows.
        if (state == State.Provided)
        {
          if (!resultsTreeStorage.ContainsKey(element.Id.Value))
            continue;
        }
        else
        {
          schema = BuildSchemaForElement();
          entity = element.GetEntity(schema);
          if (!entity.IsValid())
            continue;
        }

        foreach (ElementId caseOrCombId in loadCasesOrCombinations)
        {
          if (caseOrCombId == null)
            continue;
          // Maps each simple load case id to its total factor for this case or combination.
          var simpleLoadCaseWFactors = new Dictionary<ElementId, double>();
          // A LoadCombination of type Combination is expanded component by component. Each
          // component is resolved by name to a load case, and repeated cases have their factors
          // added. For example, components A×1.35, A×0.15 and B×1.5 give {A:1.5, B:1.5}. Any other
          // element id is taken as a simple case with factor 1.
          if (resultsAccess.doc.GetElement(caseOrCombId) is LoadCombination loadCombination)
          {
            if (loadCombination.Type == LoadCombinationType.Combination)
            {
              var Components = loadCombination.GetComponents();
              int count = Components.Count;
              for (int i = 0; i < count; i++)
              {
                string name = loadCombination.Document.GetElement(Components[i].LoadCaseOrCombinationId).Name;
                ElementId id;
                if (loadCaseFromLoadCombWChildrenMap.ContainsKey(name))
                  id = loadCaseFromLoadCombWChildrenMap[name];
                else
                {
                  var loadCase = FindLoadCaseByName(name);
                  if (loadCase != null)
                    id = loadCase.Id;
                  else
                    id = ElementId.InvalidElementId;
                  loadCaseFromLoadCombWChildrenMap.Add(name, id);
                }
                // Components whose name matches no load case are dropped, so the sum covers only
                // the resolved cases.
                if (id != ElementId.InvalidElementId)
                {
                  if (simpleLoadCaseWFactors.ContainsKey(id))
                    simpleLoadCaseWFactors[id] += loadCombination.GetComponents()[i].Factor;
                  else
                    simpleLoadCaseWFactors.Add(id, loadCombination.GetComponents()[i].Factor);
                }
              }
            }
          }
          else simpleLoadCaseWFactors.Add(caseOrCombId, 1);
          // This is reached when a combination has no resolvable components, or when the
          // LoadCombination is not of type Combination.
          if (simpleLoadCaseWFactors.Count <= 0)
            continue;
          // The load case to data map is read once per pair from the element entity. It is unused,
          // and null, in Provided state.
          var loadCaseToDataMap = state == State.Provided
            ? null
            : entity.Get<IDictionary<ElementId, Entity>>(fieldLoadCasesMap);
          // Set once any type finds data for any case of this pair. It is not reset between cases
          // or types.
          bool rightValues = false;
          DomainResultType normalXDR = DomainResultType.XN;
          DomainResultType normalYDR = DomainResultType.YN;
          DomainResultType normalZDR = DomainResultType.ZN;
          // For line results, the first requested type alone picks the coordinate measurements. A
          // line reaction type selects XR/YR/ZR, and anything else selects XL/YL/ZL. Mixed types
          // share that one choice.
          if (lineResults)
          {
            var first = types.FirstOrDefault();
            bool L = first == SurfaceResultType.LineReactionX || first == SurfaceResultType.LineReactionY || first == SurfaceResultType.LineReactionZ;
            normalXDR = L ? DomainResultType.XR : DomainResultType.XL;
            normalYDR = L ? DomainResultType.YR : DomainResultType.YL;
            normalZDR = L ? DomainResultType.ZR : DomainResultType.ZL;
          }

          // Each type's factored values are summed over the component cases. Its rows are rebuilt
          // from the running sum after each case and are added once all cases are read.
          var sums = new Dictionary<SurfaceResultType, IList<double>>();
          var rows = new Dictionary<SurfaceResultType, List<SurfaceNodeResult>>();
          foreach (var loadCase in simpleLoadCaseWFactors)
          {
            // All three coordinate measurements must exist. If any index is missing or out of
            // range, this simple case contributes nothing.
            int m1 = FindMeasurementIndex(normalXDR.ToString(), MeasurementResultType.Domain);
            if (m1 < 0 || m1 >= measurements.Count)
              continue;
            int m2 = FindMeasurementIndex(normalYDR.ToString(), MeasurementResultType.Domain);
            if (m2 < 0 || m2 >= measurements.Count)
              continue;
            int m3 = FindMeasurementIndex(normalZDR.ToString(), MeasurementResultType.Domain);
            if (m3 < 0 || m3 >= measurements.Count)
              continue;
            IList<double> normalXDomain = null;
            IList<double> normalYDomain = null;
            IList<double> normalZDomain = null;
            ForgeTypeId measureUnitsIdNormalX = null;
            // Tree lookup is element id value, then case id value, then measurement index. A
            // missing level skips the case.
            if (state == State.Provided)
            {
              if (!resultsTreeStorage[element.Id.Value].ContainsKey(loadCase.Key.Value) ||
                  !resultsTreeStorage[element.Id.Value][loadCase.Key.Value].data.ContainsKey(m1))
                continue;
              normalXDomain = resultsTreeStorage[element.Id.Value][loadCase.Key.Value].data[m1];
              if (!resultsTreeStorage[element.Id.Value][loadCase.Key.Value].data.ContainsKey(m2))
                continue;
              normalYDomain = resultsTreeStorage[element.Id.Value][loadCase.Key.Value].data[m2];
              if (!resultsTreeStorage[element.Id.Value][loadCase.Key.Value].data.ContainsKey(m3))
                continue;
              normalZDomain = resultsTreeStorage[element.Id.Value][loadCase.Key.Value].data[m3];
            }
            else
            {
              // In storage mode each measurement is a sub-entity, named by
              // MeasurementDescriptionFieldName, holding a mode field and a value array field.
              if (!loadCaseToDataMap!.ContainsKey(loadCase.Key))
                continue;
              var entityLoadCase = loadCaseToDataMap[loadCase.Key];
              if (!entityLoadCase.IsValid())
                continue;
              var schemaValuesDomain1 = BuildSchemaForValues(m1);
              var fieldModeValues = schemaValuesDomain1.GetField(fieldNameValuesMode);
              var fieldArrayValues = schemaValuesDomain1.GetField(fieldNameValuesArray);
              var entityFieldValues1 = entityLoadCase.Get<Entity>(MeasurementDescriptionFieldName(m1));
              if (!entityFieldValues1.IsValid())
                continue;
              var schemaValuesDomain2 = BuildSchemaForValues(m2);
              var fieldModeValues2 = schemaValuesDomain2.GetField(fieldNameValuesMode);
              var fieldArrayValues2 = schemaValuesDomain2.GetField(fieldNameValuesArray);
              var entityFieldValues2 = entityLoadCase.Get<Entity>(MeasurementDescriptionFieldName(m2));
              if (!entityFieldValues2.IsValid())
                continue;
              var schemaValuesDomain3 = BuildSchemaForValues(m3);
              var fieldModeValues3 = schemaValuesDomain3.GetField(fieldNameValuesMode);
              var fieldArrayValues3 = schemaValuesDomain3.GetField(fieldNameValuesArray);
              var entityFieldValues3 = entityLoadCase.Get<Entity>(MeasurementDescriptionFieldName(m3));
              if (!entityFieldValues3.IsValid())
                continue;
              // The X measurement's display unit is used for all three coordinate arrays.
              measureUnitsIdNormalX = measurements[m1].DisplayUnitType;
              int mode = entityFieldValues1.Get<int>(fieldModeValues);
              ValuesMode modeLC2 = (ValuesMode)entityFieldValues2.Get<int>(fieldModeValues2);
              ValuesMode modeLC3 = (ValuesMode)entityFieldValues3.Get<int>(fieldModeValues3);
              // If any coordinate measurement is stored as Zero, the coordinate arrays stay null
              // and every type skips this case.
              if (mode != (int)ValuesMode.Zero && modeLC2 != ValuesMode.Zero && modeLC3 != ValuesMode.Zero)
              {
                // get in requested units
                Dictionary<ForgeTypeId, ForgeTypeId> schemaUnitsMap = null;
                // Imperial and Metric map the measurement's unit type to a default unit. When the
                // map lacks that unit type, the display unit is kept.
                switch (unitsSystem)
                {
                  case UnitsSystem.Imperial:
                    schemaUnitsMap = GetDefaultImperialUnitsMap();
                    break;
                  case UnitsSystem.Metric:
                    schemaUnitsMap = GetDefaultMetricUnitsMap();
                    break;
                  case UnitsSystem.Unknown: // report in stored units
                    break;
                }

                if (schemaUnitsMap != null && schemaUnitsMap.ContainsKey(measurements[m1].UnitType))
                  measureUnitsIdNormalX = schemaUnitsMap[measurements[m1].UnitType];
                // The Get call with a unit id returns the stored doubles converted into that unit.
                normalXDomain = entityFieldValues1.Get<IList<double>>(fieldArrayValues, measureUnitsIdNormalX);
                normalYDomain = entityFieldValues2.Get<IList<double>>(fieldArrayValues2, measureUnitsIdNormalX);
                normalZDomain = entityFieldValues3.Get<IList<double>>(fieldArrayValues3, measureUnitsIdNormalX);
              }
            }

            // Each requested type is looked up among surface measurements of the matching kind.
            // The reported type is parsed from the measurement's name and falls back to Unknown
            // when the name is not a SurfaceResultType.
            foreach (var resultType in types)
            {
              int m = FindMeasurementIndex(resultType.ToString(), lineResults ? MeasurementResultType.LineSurface : MeasurementResultType.VectorSurface);
              // Types are also skipped while any coordinate array is null, so a case without
              // coordinates adds nothing to the sums.
              if (m < 0 || m >= measurements.Count || normalXDomain == null || normalYDomain == null || normalZDomain == null)
                continue;
              var result = SurfaceResultType.Unknown;
              if (Enum.TryParse(measurements[m].Name, out SurfaceResultType resultMeasureType))
              {
                result = resultMeasureType;
              }
              ;
              ForgeTypeId measureUnitsId = null;
              // The running sum for this type persists across the simple cases of the pair. It
              // starts empty on the first case that reaches it.
              if (!sums.TryGetValue(resultType, out IList<double> values))
                sums.Add(resultType, values = new List<double>());
              IList<double> arr = null;
              // Values from the tree are used as stored; measureUnitsId stays null on this path.
              if (state == State.Provided)
              {
                if (!resultsTreeStorage[element.Id.Value].ContainsKey(loadCase.Key.Value) ||
                    !resultsTreeStorage[element.Id.Value][loadCase.Key.Value].data.ContainsKey(m))
                  continue;
                arr = resultsTreeStorage[element.Id.Value][loadCase.Key.Value].data[m];
                rightValues = true;
              }
              else
              {
                if (!loadCaseToDataMap!.ContainsKey(loadCase.Key))
                  continue;
                var entityLoadCase = loadCaseToDataMap[loadCase.Key];
                if (!entityLoadCase.IsValid())
                  continue;
                var schemaValues = BuildSchemaForValues(m);
                var fieldModeValues = schemaValues.GetField(fieldNameValuesMode);
                var fieldArrayValues = schemaValues.GetField(fieldNameValuesArray);
                var entityFieldValues = entityLoadCase.Get<Entity>(MeasurementDescriptionFieldName(m));
                if (!entityFieldValues.IsValid())
                  continue;
                measureUnitsId = measurements[m].DisplayUnitType;
                rightValues = true;
                int mode = entityFieldValues.Get<int>(fieldModeValues);
                // A Zero mode leaves arr null. Nothing is added to the sum, but the rows below are
                // still rebuilt from the current sum.
                if (mode != (int)ValuesMode.Zero)
                {
                  // get in requested units
                  Dictionary<ForgeTypeId, ForgeTypeId> schemaUnitsMap = null;
                  switch (unitsSystem)
                  {
                    case UnitsSystem.Imperial:
                      schemaUnitsMap = GetDefaultImperialUnitsMap();
                      break;
                    case UnitsSystem.Metric:
                      schemaUnitsMap = GetDefaultMetricUnitsMap();
                      break;
                    case UnitsSystem.Unknown: // report in stored units
                      break;
                  }

                  if (schemaUnitsMap != null && schemaUnitsMap.ContainsKey(measurements[m].UnitType))
                    measureUnitsId = schemaUnitsMap[measurements[m].UnitType];
                  arr = entityFieldValues.Get<IList<double>>(fieldArrayValues, measureUnitsId);
                }
              }

              // The sum is padded with zeros up to the array length, then each value is added
              // times the case factor. For factors A 1.35 and B 1.5 and node values 10 and 4, the
              // node sum is 13.5 after A and 19.5 after B.
              if (arr != null && arr.Count > 0)
              {
                while (values.Count < arr.Count)
                  values.Add(0.0);
                for (int i = 0; i < arr.Count; i++)
                  values[i] += loadCase.Value * arr[i];
              }

              // Rows are replaced on every case, so only the state after the last case that
              // reaches this type is kept. Rows are emitted only when all three coordinate arrays
              // match the sum length. For example, four coordinates and four sums give four rows;
              // three coordinates and four sums give none.
              rows[resultType] = new List<SurfaceNodeResult>();
              if (rightValues && normalXDomain.Count == values.Count && normalYDomain.Count == values.Count && normalZDomain.Count == values.Count)
              {
                for (int i = 0; i < values.Count; i++)
                  rows[resultType].Add(new SurfaceNodeResult(elementId, caseOrCombId, normalXDomain[i], normalYDomain[i], normalZDomain[i], values[i],
                    result, measureUnitsIdNormalX, measureUnitsId));
              }
            }
          }
          // Rows are appended grouped by type, after every simple case of this pair has been read.
          foreach (var typeRows in rows.Values)
            results.AddRange(typeRows);
        }
      }

      return results;
    }

    /// <summary>
    /// Public surface reader with unit selection; it reads vector surface results, not line
    /// results.
    /// </summary>
    public IList<SurfaceNodeResult> GetSurfaceNodeResults(ICollection<ElementId> elementIds, ICollection<ElementId>loadCasesOrCombinations, ICollection<SurfaceResultType> types,UnitsSystem unitsSystem)
    {
      // As in the bar and node overloads, stored results are loaded first. For a queryable
      // provider, results that can be queried are then fetched synchronously before reading, and
      // the fetch works on simple cases, not combinations.
      if (state == State.NotLoaded)
        LoadFromESStorage();
      // CanQuery receives the types as strings. ToSimpleCases replaces combinations with simple
      // cases for the provider. The query runs in Sync mode inside QueryAction before the read
      // below.
      if (state == State.Provided && ProviderDescriptor.Type == ResultsPackageProviderType.Queryable &&
          CanQuery(elementIds, loadCasesOrCombinations,
            new List<string>(types.Select<SurfaceResultType, string>((r) => r.ToString()))))
      {
        // query missing
        QueryAction(() => ProviderDescriptor.Provider.Query(this, elementIds, ToSimpleCases(loadCasesOrCombinations), types, resultsAccess.Document,
          ControlType.Sync));
      }

      // Passing false selects the XN/YN/ZN coordinates and the VectorSurface measurement kind.
      return GetSurfaceNodeResults_(elementIds, loadCasesOrCombinations,types,unitsSystem,false);
    }

    /// <summary>
    /// Get the analysis results for 1D line bar elements in terms of a structural analysis reinforcement/design directions system.
    /// </summary>
    /// <param name="elementIds">Identifiers of an analytical elements. Okay to pass in the empty list to include all elements in the results package.</param>
    /// <param name="loadCasesOrCombinations">Identifiers of loads cases and/or load combinations.</param>
    /// <param name="types">The type of results to be extracted.</param>
    /// <param name="unitsSystem">Desired results units</param>
    /// <returns>The results that have been extracted.</returns>
    /// <exception cref="InvalidOperationException">Failed to communicate with the server.</exception>
    public IList<BarNodeResult> GetBarNodeResults(ICollection<ElementId> elementIds, ICollection<ElementId>
                                                      loadCasesOrCombinations, ICollection<LinearResultType> types, UnitsSystem unitsSystem)
    {
      // Follows the same load, query and read order as the surface reader, with LinearResultType
      // names passed as strings.
      if (state == State.NotLoaded)
        LoadFromESStorage();
      if (state == State.Provided && ProviderDescriptor.Type == ResultsPackageProviderType.Queryable &&
          CanQuery(elementIds, loadCasesOrCombinations,
            new List<string>(types.Select<LinearResultType, string>((r) => r.ToString()))))
      {
        // query missing
        QueryAction(() => ProviderDescriptor.Provider.Query(this, elementIds, ToSimpleCases(loadCasesOrCombinations), types,
          resultsAccess.Document, ControlType.Sync));
      }

      return GetBarNodeResults_(elementIds, loadCasesOrCombinations, types, unitsSystem);
    }

    /// <summary>
    /// Get the analysis results for nodes of analysis in terms of a global axes/orientation.
    /// </summary>
    /// <param name="elementIds">Identifiers of an analytical elements. Okay to pass in the empty list to include all elements in the results package.</param>
    /// <param name="loadCasesOrCombinations">Identifiers of loads cases and/or load combinations.</param>
    /// <param name="type">Type of results to get</param>
    /// <param name="unitsSystem">Desired results units</param>
    /// <returns>The results that have been extracted.</returns>
    public IList<NodeResult> GetNodeResults(ICollection<ElementId> elementIds, ICollection<ElementId>
      loadCasesOrCombinations, string type, UnitsSystem unitsSystem)
    {
      // Node results take a single type name. The same string is used both for the query check and
      // for the read.
      if (state == State.NotLoaded)
        LoadFromESStorage();
      if (state == State.Provided && ProviderDescriptor.Type == ResultsPackageProviderType.Queryable &&
          CanQuery(elementIds, loadCasesOrCombinations,
            new List<string>() { type.ToString() }))
      {
        // query missing
        QueryAction(() => ProviderDescriptor.Provider.Query(this, elementIds, ToSimpleCases(loadCasesOrCombinations), new List<string> { type },
          resultsAccess.Document, ControlType.Sync));
      }

      // Reading is left to GetNodeResults_ with the type name and requested units.
      return GetNodeResults_(elementIds, loadCasesOrCombinations, type.ToString(), unitsSystem);
    }

    /// <summary>
    /// Get the analysis results for 1D line bar elements in terms of a structural analysis reinforcement/design directions system.
    /// </summary>
    /// <param name="elementIds">Identifiers of an analytical elements. Okay to pass in the empty list to include all elements in the results package.</param>
    /// <param name="loadCasesOrCombinations">Identifiers of loads cases and/or load combinations.</param>
    /// <param name="types">The type of results to be extracted.</param>
    /// <param name="unitsSystem">Desired results units</param>
    /// <returns>The results that have been extracted.</returns>
    internal IList<BarNodeResult> GetBarNodeResults_(ICollection<ElementId> elementIds, ICollection<ElementId>
      loadCasesOrCombinations, ICollection<LinearResultType> types, UnitsSystem unitsSystem)
    {
      // Mirrors the surface reader. The differences are that only the XN coordinate measurement is
      // read, types are looked up as VectorBar measurements, and rows carry one coordinate.
      Dictionary<string, ElementId> loadCaseFromLoadCombWChildrenMap = new Dictionary<string, ElementId>();
      List<BarNodeResult> results = new List<BarNodeResult>(elementIds.Count * loadCasesOrCombinations.Count);
      // A Provided package without a tree yields an empty list.
      if (state == State.Provided && resultsTreeStorage == null)
        return results;
      foreach (ElementId elementId in elementIds)
      {
        Element element = resultsAccess.doc.GetElement(elementId);
        if (element == null)
          continue;
        Entity entity = null;
        Schema schema = null; ;
        // Elements need a tree entry in Provided state, or a valid element entity otherwise.
        if (state == State.Provided)
        {
          if (!resultsTreeStorage.ContainsKey(element.Id.Value))
            continue;
        }
        else
        {
          schema = BuildSchemaForElement();
          entity = element.GetEntity(schema);
          if (!entity.IsValid())
            continue;
        }

        foreach (ElementId caseOrCombId in loadCasesOrCombinations)
        {
          if (caseOrCombId == null)
            continue;
          var simpleLoadCaseWFactors = new Dictionary<ElementId, double>();
          // Combinations are expanded into factored simple cases by name, with repeated cases
          // summed; any other id is a simple case with factor 1.
          if (resultsAccess.doc.GetElement(caseOrCombId) is LoadCombination loadCombination)
          {
            if (loadCombination.Type == LoadCombinationType.Combination)
            {
              var Components = loadCombination.GetComponents();
              int count = Components.Count;
              for (int i = 0; i < count; i++)
              {
                string name = loadCombination.Document.GetElement(Components[i].LoadCaseOrCombinationId).Name;
                ElementId id;
                if (loadCaseFromLoadCombWChildrenMap.ContainsKey(name))
                  id = loadCaseFromLoadCombWChildrenMap[name];
                else
                {
                  var loadCase = FindLoadCaseByName(name);
                  if (loadCase != null)
                    id = loadCase.Id;
                  else
                    id = ElementId.InvalidElementId;
                  loadCaseFromLoadCombWChildrenMap.Add(name, id);
                }
                if (id != ElementId.InvalidElementId)
                {
                  if (simpleLoadCaseWFactors.ContainsKey(id))
                    simpleLoadCaseWFactors[id] += loadCombination.GetComponents()[i].Factor;
                  else
                    simpleLoadCaseWFactors.Add(id, loadCombination.GetComponents()[i].Factor);
                }
              }
            }
          }
          else simpleLoadCaseWFactors.Add(caseOrCombId, 1);
          // Pairs with no resolvable simple case produce no rows.
          if (simpleLoadCaseWFactors.Count <= 0)
            continue;
          var loadCaseToDataMap = state == State.Provided
            ? null
            : entity.Get<IDictionary<ElementId, Entity>>(fieldLoadCasesMap);
          // Shared across all cases and types of this pair, like the surface flag.
          bool rightValues = false;
          // As for surfaces, each type's factored values are summed over the component cases and
          // its rows are added once all cases are read.
          var sums = new Dictionary<LinearResultType, IList<double>>();
          var rows = new Dictionary<LinearResultType, List<BarNodeResult>>();
          foreach (var loadCase in simpleLoadCaseWFactors)
          {
            // Only the XN measurement is required. Without it, the simple case is skipped.
            int m1 = FindMeasurementIndex(DomainResultType.XN.ToString(), MeasurementResultType.Domain);
            if (m1 < 0 || m1 >= measurements.Count)
              continue;
            IList<double> normalXDomain = null;
            if (state == State.Provided)
            {
              if (!resultsTreeStorage[element.Id.Value].ContainsKey(loadCase.Key.Value) ||
                  !resultsTreeStorage[element.Id.Value][loadCase.Key.Value].data.ContainsKey(m1))
                continue;
              normalXDomain = resultsTreeStorage[element.Id.Value][loadCase.Key.Value].data[m1];
            }
            else
            {
              if (!loadCaseToDataMap!.ContainsKey(loadCase.Key))
                continue;
              var entityLoadCase = loadCaseToDataMap[loadCase.Key];
              if (!entityLoadCase.IsValid())
                continue;
              var schemaValuesDomain1 = BuildSchemaForValues(m1);
              var fieldModeValues = schemaValuesDomain1.GetField(fieldNameValuesMode);
              var fieldArrayValues = schemaValuesDomain1.GetField(fieldNameValuesArray);
              var entityFieldValues1 = entityLoadCase.Get<Entity>(MeasurementDescriptionFieldName(m1));
              if (!entityFieldValues1.IsValid())
                continue;
              // This unit id converts the coordinate array on read; it is not passed to the result
              // rows.
              ForgeTypeId measureUnitsIdNormalX = measurements[m1].DisplayUnitType;
              int mode = entityFieldValues1.Get<int>(fieldModeValues);
              // A Zero mode leaves the coordinates null, so every type skips this case.
              if (mode != (int)ValuesMode.Zero)
              {
                // get in requested units
                Dictionary<ForgeTypeId, ForgeTypeId> schemaUnitsMap = null;
                switch (unitsSystem)
                {
                  case UnitsSystem.Imperial:
                    schemaUnitsMap = GetDefaultImperialUnitsMap();
                    break;
                  case UnitsSystem.Metric:
                    schemaUnitsMap = GetDefaultMetricUnitsMap();
                    break;
                  case UnitsSystem.Unknown: // report in stored units
                    break;
                }
                if (schemaUnitsMap != null && schemaUnitsMap.ContainsKey(measurements[m1].UnitType))
                  measureUnitsIdNormalX = schemaUnitsMap[measurements[m1].UnitType];
                normalXDomain = entityFieldValues1.Get<IList<double>>(fieldArrayValues, measureUnitsIdNormalX);
              }
            }

            foreach (var resultType in types)
            {
              // The reported type comes from the measurement name and falls back to Unknown when
              // the name does not parse as a LinearResultType.
              int m = FindMeasurementIndex(resultType.ToString(), MeasurementResultType.VectorBar);
              if (m < 0 || m >= measurements.Count || normalXDomain == null)
                continue;
              var result = LinearResultType.Unknown;
              if (Enum.TryParse(measurements[m].Name, out LinearResultType resultMeasureType))
              {
                result = resultMeasureType;
              }
              ;
              ForgeTypeId measureUnitsId = null;
              // The per-type running sum persists across the simple cases of the pair.
              if (!sums.TryGetValue(resultType, out IList<double> values))
                sums.Add(resultType, values = new List<double>());
              IList<double> arr = null;
              if (state == State.Provided)
              {
                if (!resultsTreeStorage[element.Id.Value].ContainsKey(loadCase.Key.Value) ||
                    !resultsTreeStorage[element.Id.Value][loadCase.Key.Value].data.ContainsKey(m))
                  continue;
                arr = resultsTreeStorage[element.Id.Value][loadCase.Key.Value].data[m];
                rightValues = true;
              }
              else
              {
                if (!loadCaseToDataMap!.ContainsKey(loadCase.Key))
                  continue;
                var entityLoadCase = loadCaseToDataMap[loadCase.Key];
                if (!entityLoadCase.IsValid())
                  continue;
                var schemaValues = BuildSchemaForValues(m);
                var fieldModeValues = schemaValues.GetField(fieldNameValuesMode);
                var fieldArrayValues = schemaValues.GetField(fieldNameValuesArray);
                var entityFieldValues = entityLoadCase.Get<Entity>(MeasurementDescriptionFieldName(m));
                if (!entityFieldValues.IsValid())
                  continue;
                measureUnitsId = measurements[m].DisplayUnitType;
                rightValues = true;
                int mode = entityFieldValues.Get<int>(fieldModeValues);
                // A Zero mode adds nothing, while rows are still rebuilt from the sum collected so
                // far.
                if (mode != (int)ValuesMode.Zero)
                {
                  // get in requested units
                  Dictionary<ForgeTypeId, ForgeTypeId> schemaUnitsMap = null;
                  switch (unitsSystem)
                  {
                    case UnitsSystem.Imperial:
                      schemaUnitsMap = GetDefaultImperialUnitsMap();
                      break;
                    case UnitsSystem.Metric:
                      schemaUnitsMap = GetDefaultMetricUnitsMap();
                      break;
                    case UnitsSystem.Unknown: // report in stored units
                      break;
                  }
                  if (schemaUnitsMap != null && schemaUnitsMap.ContainsKey(measurements[m].UnitType))
                    measureUnitsId = schemaUnitsMap[measurements[m].UnitType];
                  arr = entityFieldValues.Get<IList<double>>(fieldArrayValues, measureUnitsId);
                }
              }

              // Factored values are added node by node, padding the sum with zeros when this case
              // has more nodes.
              if (arr != null && arr.Count > 0)
              {
                while (values.Count < arr.Count)
                  values.Add(0.0);
                for (int i = 0; i < arr.Count; i++)
                  values[i] += loadCase.Value * arr[i];
              }

              // Only the rows from the last processed case survive. They are written only when the
              // coordinate count equals the sum length.
              rows[resultType] = new List<BarNodeResult>();
              if (rightValues && normalXDomain.Count == values.Count)
              {
                for (int i = 0; i < values.Count; i++)
                  rows[resultType].Add(new BarNodeResult(elementId, caseOrCombId, normalXDomain[i], values[i],
                    result));
              }
            }
          }
          // Rows for all types of the pair are appended once every simple case has been processed.
          foreach (var typeRows in rows.Values)
            results.AddRange(typeRows);
        }
      }

      return results;
    }
  }
}
