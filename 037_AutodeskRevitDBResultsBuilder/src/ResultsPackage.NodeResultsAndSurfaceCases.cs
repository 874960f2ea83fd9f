/*
 * Reads node and surface results for elements, taking them either from the in-memory results tree
 * when state is Provided or from extensible storage entities attached to the elements.
 * GetNodeResults_ resolves each requested load combination into its simple load cases by component
 * name. It then sums the factor-weighted three-component vectors of those cases into one
 * NodeResult per element and requested load. ProcessCase builds surface graphs from the domain
 * X/Y/Z coordinate arrays and works out a local frame for the surface. When another output frame
 * is asked for, it rotates grouped in-plane measurements together, using companion measurements
 * listed by GetAuxResultsIndexes and matched through the IsConvertableMeasurement helpers. The
 * methods share the instance fields state, resultsTreeStorage, measurements and resultsAccess.doc,
 * and FillLoadCombinations builds the extended load case list and name map that callers pass into
 * ProcessCase as simpleLoadCases.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.Exceptions;
using Autodesk.Revit.DB.ExtensibleStorage;

#pragma warning disable CS1591

namespace Autodesk.Revit.DB.ResultsBuilder
{
    /// <summary>
    /// Provides access to the results which are stored on the project element in extensible storage.
    /// </summary>
    public partial class ResultsPackage
    {
        #region Methods

        /// <summary>
        /// Gets simple and corrected node values for all node locations from all loading configurations.
        /// </summary>
        /// <param name="elementIds">A list of element IDs to get results for.</param>
        /// <param name="loadCasesOrCombinations">A list of load cases or combinations to get results for.</param>
        /// <param name="type">Kind of node result to get. Available types depend on results provider service. Common types for most services are: Displacement -Dx, Dy, Dz; Reaction - Rx,Ry, Rz.</param>
        /// <param name="unitsSystem">Target units system.</param>
        /// <returns>A complete collection of node results for the element.</returns>
        internal IList<NodeResult> GetNodeResults_(ICollection<ElementId> elementIds, ICollection<ElementId> loadCasesOrCombinations, string type, UnitsSystem unitsSystem)
        {
            // Caches the lookup from load case name to simple load case id for the whole call, so
            // FindLoadCaseByName runs once per name across all elements and combinations; names
            // with no matching load case are cached as InvalidElementId so they are not searched
            // again.
            Dictionary<string, ElementId> mapNameToSimpleLoadCaseId = new Dictionary<string, ElementId>();
            // A type string that does not parse keeps Unknown on the returned results, but the raw
            // string is still used to find the measurement index further down, so data can still
            // be read.
            NodeResultType resultType = NodeResultType.Unknown;
            if (Enum.TryParse(type, out NodeResultType outResultType))
            {
                resultType = outResultType;
            }
            // Capacity is the upper bound of one result per element per requested load; entries
            // without data are simply not added.
            List<NodeResult> retNodeResults = new List<NodeResult>(elementIds.Count * loadCasesOrCombinations.Count);
            // In Provided state with no tree there is nothing to read, so an empty list is
            // returned.
            if (state == State.Provided && resultsTreeStorage == null)
                return retNodeResults;

            foreach (ElementId id in elementIds)
            {
                // Ids that do not resolve to an element in the document are skipped without a
                // result.
                Element elem = resultsAccess.doc.GetElement(id);
                if (elem is object)
                {
                    Entity values_;
                    // In Provided state the entity is not used; the element must have its own
                    // entry in the tree, keyed by the id value, or it is skipped.
                    if (state == State.Provided)
                    {
                        values_ = null;
                        if (!resultsTreeStorage.ContainsKey(elem.Id.Value))
                            continue;
                    }
                    else
                    {
                        // Otherwise the element's entity for the results schema is read, and an
                        // element without a valid entity yields no results.
                        Schema schema = BuildSchemaForElement();
                        values_ = elem.GetEntity(schema);
                        if (!values_.IsValid())
                            continue;
                    }

                    // Each requested load yields at most one NodeResult per element, keyed by the
                    // requested id even when it is a combination.
                    foreach (ElementId loadCase in loadCasesOrCombinations)
                    {
                        // Null entries in the load list are skipped.
                        if (loadCase != null)
                        {
                            // Maps each simple load case id to its total factor within the
                            // requested load.
                            Dictionary<ElementId, double> correspondingLoadCases = new Dictionary<ElementId, double>();
                            // Only combinations whose Type is Combination are expanded; a
                            // LoadCombination of any other type leaves this map empty and produces
                            // no result, while any other element or an unresolved id goes to the
                            // else branch with factor 1.0.
                            if (resultsAccess.doc.GetElement(loadCase) is Structure.LoadCombination combination)
                            {
                                if (combination.Type == Structure.LoadCombinationType.Combination)
                                {
                                    IList<Structure.LoadComponent> loadComponents = combination.GetComponents();
                                    int compCount = loadComponents.Count;
                                    for (int compIter = 0; compIter < compCount; compIter++)
                                    {
                                        // Components are matched to simple load cases by the name
                                        // of the element they reference, not by its id.
                                        string loadName = combination.Document.GetElement(loadComponents[compIter].LoadCaseOrCombinationId).Name;

                                        ElementId elementIdOfLoad;
                                        // Reuses the cached id when this name was already resolved
                                        // for an earlier element or combination.
                                        if (mapNameToSimpleLoadCaseId.ContainsKey(loadName))
                                        {
                                            elementIdOfLoad = mapNameToSimpleLoadCaseId[loadName];
                                        }
                                        else
                                        {
                                            Structure.LoadCase correspondingLoadCase = FindLoadCaseByName(loadName);
                                            if (correspondingLoadCase is object)
                                            {
                                                elementIdOfLoad = correspondingLoadCase.Id;
                                            }
                                            else
                                            {
                                                elementIdOfLoad = ElementId.InvalidElementId;
                                            }
                                            mapNameToSimpleLoadCaseId.Add(loadName, elementIdOfLoad);
                                        }
                                        // Components whose name matches no load case contribute
                                        // nothing to the sum.
                                        if (elementIdOfLoad != ElementId.InvalidElementId)
                                        {
                                            // A load case reached through several components gets
                                            // the sum of their factors, e.g. factors 1.2 and 0.3
                                            // on the same case give 1.5.
                                            if (correspondingLoadCases.ContainsKey(elementIdOfLoad))
                                            {
                                                correspondingLoadCases[elementIdOfLoad] += combination.GetComponents()[compIter].Factor;
                                            }
                                            else
                                            {
                                                correspondingLoadCases.Add(elementIdOfLoad, combination.GetComponents()[compIter].Factor);
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                correspondingLoadCases.Add(loadCase, 1.0);
                            }

                            // Empty when the combination was of another type or none of its
                            // components resolved, in which case no result is added.
                            if (correspondingLoadCases.Count > 0)
                            {
                                // In storage mode this map from load id to per-load entity is read
                                // once per requested load and shared by all its component cases.
                                IDictionary<ElementId, Entity> loadsMap;
                                if (state == State.Provided)
                                    loadsMap = null;
                                else
                                    loadsMap = values_.Get<IDictionary<ElementId, Entity>>(fieldLoadCasesMap);

                                // Accumulators for the weighted vector; nr_okFound records that at
                                // least one case had data, so a case stored in Zero mode still
                                // yields a zero vector result instead of none.
                                double unitX = 0, unitY = 0, unitZ = 0;
                                bool nr_okFound = false;
                                foreach (KeyValuePair<ElementId, double> pair in correspondingLoadCases)
                                {
                                    IList<double> valuesArray = null;
                                    // The index depends only on the type string, so it is the same
                                    // for every pair in this loop.
                                    int index = FindMeasurementIndex(type.ToString(), MeasurementResultType.Vector);

                                    if (state == State.Provided)
                                    {
                                        // Cases with no tree entry for this element, or no data
                                        // for the measurement, are skipped and add nothing.
                                        if (!resultsTreeStorage[elem.Id.Value].ContainsKey(pair.Key.Value) ||
                                            !resultsTreeStorage[elem.Id.Value][pair.Key.Value].data.ContainsKey(index))
                                            continue;

                                        valuesArray = resultsTreeStorage[elem.Id.Value][pair.Key.Value].data[index];
                                        nr_okFound = true;
                                    }
                                    else
                                    {
                                        // Cases missing from the element's load map, or with an
                                        // invalid entity, are skipped.
                                        if (!loadsMap.ContainsKey(pair.Key))
                                            continue;

                                        Entity loadData_ = loadsMap[pair.Key];
                                        if (!loadData_.IsValid())
                                            continue;

                                        // The values schema is built per measurement index, and
                                        // its fields give the mode and the value array.
                                        Schema schemaValues = BuildSchemaForValues(index);
                                        Field fieldValuesMode = schemaValues.GetField(fieldNameValuesMode);
                                        Field fieldValuesArray = schemaValues.GetField(fieldNameValuesArray);

                                        // Each measurement is stored in its own sub-entity named
                                        // after its index.
                                        Entity valuesSuperData_ = loadData_.Get<Entity>(MeasurementDescriptionFieldName(index));
                                        if (!valuesSuperData_.IsValid())
                                            continue;

                                        ForgeTypeId displayUnit = this.measurements[index].DisplayUnitType;

                                        // Set before the mode check, so Zero-mode data counts as
                                        // found even though it leaves valuesArray null.
                                        nr_okFound = true;
                                        int valuesMode = valuesSuperData_.Get<int>(fieldValuesMode);
                                        // Zero mode stores no array, so nothing is read and the
                                        // case adds nothing to the sums.
                                        if (valuesMode != (int)ValuesMode.Zero)
                                        {
                                            // Imperial and Metric swap in a default display unit
                                            // for the measurement's unit type when the map has
                                            // one; any other units system keeps the measurement's
                                            // own display unit.
                                            Dictionary<ForgeTypeId, ForgeTypeId> unitsMap = null;
                                            switch (unitsSystem)
                                            {
                                                case UnitsSystem.Imperial:
                                                    unitsMap = GetDefaultImperialUnitsMap();
                                                    break;
                                                case UnitsSystem.Metric:
                                                    unitsMap = GetDefaultMetricUnitsMap();
                                                    break;
                                            }
                                            if (unitsMap is object && unitsMap.ContainsKey(this.measurements[index].UnitType))
                                                displayUnit = unitsMap[this.measurements[index].UnitType];

                                            // Values are read converted into the chosen display
                                            // unit, so the sums are in that unit.
                                            valuesArray = valuesSuperData_.Get<IList<double>>(fieldValuesArray, displayUnit);
                                        }
                                    }
                                    // Only three-component arrays add to the result; arrays of any
                                    // other length are ignored. Example: factor 1.5 on (1, 0, 2)
                                    // plus factor 0.9 on (0, 2, 0) gives (1.5, 1.8, 3.0).
                                    if (valuesArray is object && valuesArray.Count == 3)
                                    {
                                        unitX += pair.Value * valuesArray[0];
                                        unitY += pair.Value * valuesArray[1];
                                        unitZ += pair.Value * valuesArray[2];
                                    }
                                }
                                // No result is added when none of the component cases had data.
                                if (nr_okFound)
                                {
                                    retNodeResults.Add(new NodeResult(id, loadCase, unitX, unitY, unitZ, resultType));
                                }
                            }
                        }
                    }
                }
            }
            return retNodeResults;
        }

        /// <summary>
        /// Scans the rows of the three-name table; a name matching any column of a row returns the
        /// whole row, the first matching row wins, and on no match all outputs are empty strings
        /// and the result is false.
        /// </summary>
        private static bool IsConvertableMeasurement3(string measurementName, out string nameXX, out string nameYY, out string nameXY)
        {
            for (int i = 0; i < threes.GetLength(0); ++i)
            {
                if (measurementName == threes[i, 0] || measurementName == threes[i, 1] || measurementName == threes[i, 2])
                {
                    nameXX = threes[i, 0];
                    nameYY = threes[i, 1];
                    nameXY = threes[i, 2];
                    return true;
                }
            }
            nameXX = "";
            nameYY = "";
            nameXY = "";
            return false;
        }

        /// <summary>
        /// Same lookup as the three-name form but over the four-column table, returning all four
        /// names of the first row containing the given name.
        /// </summary>
        private static bool IsConvertableMeasurement4(string measurementName, out string nameX1, out string nameY1, out string nameX2, out string nameY2)
        {
            for (int i = 0; i < fours.GetLength(0); ++i)
            {
                if (measurementName == fours[i, 0] || measurementName == fours[i, 1] || measurementName == fours[i, 2] || measurementName == fours[i, 3])
                {
                    nameX1 = fours[i, 0];
                    nameY1 = fours[i, 1];
                    nameX2 = fours[i, 2];
                    nameY2 = fours[i, 3];
                    return true;
                }
            }
            nameX1 = "";
            nameY1 = "";
            nameX2 = "";
            nameY2 = "";
            return false;
        }

        /// <summary>
        /// Lists the extra measurement indexes needed to rotate the requested Surface measurements,
        /// i.e. the other members of each measurement's four-name and three-name groups. An index
        /// already requested or already listed is not added again, so the result has no duplicates.
        /// Non-Surface measurements add nothing.
        /// </summary>
        private List<int> GetAuxResultsIndexes(ICollection<int> resultsIndexes)
        {
            List<int> retResultsIndexes = new List<int>();
            foreach (int resultIndex in resultsIndexes)
            {
                if (this.measurements[resultIndex].ResultType == MeasurementResultType.Surface)
                {
                    string nameX1, nameY1, nameX2, nameY2;
                    if (IsConvertableMeasurement4(this.measurements[resultIndex].Name, out nameX1, out nameY1, out nameX2, out nameY2))
                    {
                        int indexX1 = FindMeasurementIndex(nameX1, MeasurementResultType.Surface);
                        int indexY1 = FindMeasurementIndex(nameY1, MeasurementResultType.Surface);
                        int indexX2 = FindMeasurementIndex(nameX2, MeasurementResultType.Surface);
                        int indexY2 = FindMeasurementIndex(nameY2, MeasurementResultType.Surface);
                        // Order of addition is X1, X2, Y1, Y2; only indexes not already in the
                        // request are added.
                        if (!resultsIndexes.Contains(indexX1) && !retResultsIndexes.Contains(indexX1))
                        {
                            retResultsIndexes.Add(indexX1);
                        }
                        if (!resultsIndexes.Contains(indexX2) && !retResultsIndexes.Contains(indexX2))
                        {
                            retResultsIndexes.Add(indexX2);
                        }
                        if (!resultsIndexes.Contains(indexY1) && !retResultsIndexes.Contains(indexY1))
                        {
                            retResultsIndexes.Add(indexY1);
                        }
                        if (!resultsIndexes.Contains(indexY2) && !retResultsIndexes.Contains(indexY2))
                        {
                            retResultsIndexes.Add(indexY2);
                        }
                    }

                    // A measurement can belong to a four-name group and a three-name group, and
                    // both are checked.
                    string nameXX, nameYY, nameXY;
                    if (IsConvertableMeasurement3(this.measurements[resultIndex].Name, out nameXX, out nameYY, out nameXY))
                    {
                        int indexXX = FindMeasurementIndex(nameXX, MeasurementResultType.Surface);
                        int indexYY = FindMeasurementIndex(nameYY, MeasurementResultType.Surface);
                        int indexXY = FindMeasurementIndex(nameXY, MeasurementResultType.Surface);
                        if (!resultsIndexes.Contains(indexXX) && !retResultsIndexes.Contains(indexXX))
                        {
                            retResultsIndexes.Add(indexXX);
                        }
                        if (!resultsIndexes.Contains(indexYY) && !retResultsIndexes.Contains(indexYY))
                        {
                            retResultsIndexes.Add(indexYY);
                        }
                        if (!resultsIndexes.Contains(indexXY) && !retResultsIndexes.Contains(indexXY))
                        {
                            retResultsIndexes.Add(indexXY);
                        }
                    }
                }
            }
            return retResultsIndexes;
        }

        /// <summary>
        /// Extends the simple load case list with the load cases named by components of the
        /// requested combinations. mapNameToSimpleLoadCaseId is only read here, and the new name
        /// map starts as a copy of it.
        /// </summary>
        private void FillLoadCombinations(IList<ElementId> simpleLoadCases, ICollection<ElementId> loadCasesOrCombinations, ref Dictionary<string, ElementId> mapNameToSimpleLoadCaseId, out List<ElementId> allLoadCases, out Dictionary<string, ElementId> mapNameToAllLoadCasesId)
        {
            // Copies are made so the caller's list and map stay unchanged.
            allLoadCases = new List<ElementId>(simpleLoadCases);
            mapNameToAllLoadCasesId = new Dictionary<string, ElementId>(mapNameToSimpleLoadCaseId);

            foreach (ElementId loadCase in loadCasesOrCombinations)
            {
                if (loadCase != null)
                {
                    // Combinations whose Type is not Combination, and ids that are not
                    // combinations, add nothing.
                    if (resultsAccess.doc.GetElement(loadCase) is Structure.LoadCombination combination)
                    {
                        if (combination.Type == Structure.LoadCombinationType.Combination)
                        {
                            IList<Structure.LoadComponent> loadComponents = combination.GetComponents();
                            int compCount = loadComponents.Count;
                            for (int compIter = 0; compIter < compCount; compIter++)
                            {
                                string loadName = combination.Document.GetElement(loadComponents[compIter].LoadCaseOrCombinationId).Name;
                                // Names already present in the simple map are skipped; the
                                // dictionary add is guarded but the list add is not, so a name
                                // reached from several combinations can appear more than once in
                                // allLoadCases.
                                if (!mapNameToSimpleLoadCaseId.ContainsKey(loadName))
                                {
                                    Structure.LoadCase correspondingLoadCase = FindLoadCaseByName(loadName);
                                    if (correspondingLoadCase is object)
                                    {
                                        allLoadCases.Add(correspondingLoadCase.Id);
                                        if (!mapNameToAllLoadCasesId.ContainsKey(correspondingLoadCase.Name))
                                            mapNameToAllLoadCasesId.Add(correspondingLoadCase.Name, correspondingLoadCase.Id);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the domain coordinates of one element and load, builds a SurfaceGraph per
        /// requested measurement, optionally rotates them into another frame, and appends them to
        /// retMaps or auxMaps. It returns false only when a domain coordinate entry is missing or
        /// invalid.
        /// </summary>
        private bool ProcessCase(List<ElementId> simpleLoadCases, ElementId elemId, ElementId loadCase, ref List<SurfaceGraph> retMaps, ref List<SurfaceGraph> auxMaps, ICollection<int> resultsIndexes, SurfaceGraphParameters surfaceGraphMode, Entity values_)
        {
            // The three domain indexes locate the point coordinates shared by every measurement of
            // this element and load.
            int indexDomainX = FindMeasurementIndex(DomainResultType.X.ToString(), MeasurementResultType.Domain);
            int indexDomainY = FindMeasurementIndex(DomainResultType.Y.ToString(), MeasurementResultType.Domain);
            int indexDomainZ = FindMeasurementIndex(DomainResultType.Z.ToString(), MeasurementResultType.Domain);

            // Default frame uses global X and an unknown normal, which is filled in from storage
            // or derived from the points below.
            XYZ dirX = XYZ.BasisX;
            bool useFemDirectionZ = false;
            XYZ dirZ = null;

            // Stored directions are read only from the entity, so in Provided state the defaults
            // remain and useFemDirectionZ stays false.
            if (state != State.Provided)
            {
                // Schema version 4 and later store the X direction; version 15 and later also
                // store a normal, which is used only when it has non-zero length.
                if (ResultsAccess.ParseExtensibleStorageVersion(values_.Schema) >= 4)
                {
                    dirX = values_.Get<XYZ>(fieldNameDirectionX, UnitTypeId.Custom);
                }
                if (ResultsAccess.ParseExtensibleStorageVersion(values_.Schema) >= 15)
                {
                    XYZ normal = values_.Get<XYZ>(fieldNameDirectionZ, UnitTypeId.Custom);
                    if (!normal.IsZeroLength())
                    {
                        useFemDirectionZ = true;
                        dirZ = normal;
                    }
                }
            }

            Entity domainDataEntityX;
            // In Provided state only the presence of the domain index is checked; the element and
            // load entries are indexed directly.
            if (state == State.Provided)
            {
                domainDataEntityX = null;
                if (!resultsTreeStorage[elemId.Value][loadCase.Value].data.ContainsKey(indexDomainX))
                    return false;
            }
            else
            {
                domainDataEntityX = values_.Get<Entity>(MeasurementDescriptionFieldName(indexDomainX));
                if (!domainDataEntityX.IsValid())
                    return false;
            }

            // The display unit chosen for domain X is used for Y and Z too, so all three
            // coordinates come back in the same unit.
            Dictionary<ForgeTypeId, ForgeTypeId> unitsMap = null;
            switch (surfaceGraphMode.UnitsSystem)
            {
                case UnitsSystem.Imperial:
                    unitsMap = GetDefaultImperialUnitsMap();
                    break;
                case UnitsSystem.Metric:
                    unitsMap = GetDefaultMetricUnitsMap();
                    break;
            }
            ForgeTypeId displayUnit = this.measurements[indexDomainX].DisplayUnitType;
            if (unitsMap is object && unitsMap.ContainsKey(this.measurements[indexDomainX].UnitType))
                displayUnit = unitsMap[this.measurements[indexDomainX].UnitType];

            // Modes stay Unknown in Provided state, so the zero filling below never applies to
            // tree data.
            ValuesMode valuesModeX = ValuesMode.Unknown;
            IList<double> X;
            if (state == State.Provided)
            {
                X = resultsTreeStorage[elemId.Value][loadCase.Value].data[indexDomainX];
            }
            else
            {
                X = domainDataEntityX.Get<IList<double>>(fieldNameValuesArray, displayUnit);
                valuesModeX = (ValuesMode)domainDataEntityX.Get<int>(fieldNameValuesMode);
            }

            Entity domainDataEntityY;
            if (state == State.Provided)
            {
                domainDataEntityY = null;
                if (!resultsTreeStorage[elemId.Value][loadCase.Value].data.ContainsKey(indexDomainY))
                    return false;
            }
            else
            {
                domainDataEntityY = values_.Get<Entity>(MeasurementDescriptionFieldName(indexDomainY));
                if (!domainDataEntityY.IsValid())
                    return false;
            }
            ValuesMode valuesModeY = ValuesMode.Unknown;
            IList<double> Y;
            if (state == State.Provided)
            {
                Y = resultsTreeStorage[elemId.Value][loadCase.Value].data[indexDomainY];
            }
            else
            {
                Y = domainDataEntityY.Get<IList<double>>(fieldNameValuesArray, displayUnit);
                valuesModeY = (ValuesMode)domainDataEntityY.Get<int>(fieldNameValuesMode);
            }

            Entity domainDataEntityZ;
            if (state == State.Provided)
            {
                domainDataEntityZ = null;
                if (!resultsTreeStorage[elemId.Value][loadCase.Value].data.ContainsKey(indexDomainZ))
                    return false;
            }
            else
            {
                domainDataEntityZ = values_.Get<Entity>(MeasurementDescriptionFieldName(indexDomainZ));
                if (!domainDataEntityZ.IsValid())
                    return false;
            }

            ValuesMode valuesModeZ = ValuesMode.Unknown;
            IList<double> Z;
            if (state == State.Provided)
            {
                Z = resultsTreeStorage[elemId.Value][loadCase.Value].data[indexDomainZ];
            }
            else
            {
                Z = domainDataEntityZ.Get<IList<double>>(fieldNameValuesArray, displayUnit);
                valuesModeZ = (ValuesMode)domainDataEntityZ.Get<int>(fieldNameValuesMode);
            }

            // A Zero-mode axis stores no values, so it is replaced by zeros sized from another
            // axis; e.g. X in Zero mode with five Y values gives five zeros for X. When all three
            // are Zero nothing is replaced.
            if (valuesModeX == ValuesMode.Zero)
            {
                if (valuesModeY != ValuesMode.Zero)
                    X = FillWithZeros(Y.Count);
                else if (valuesModeZ != ValuesMode.Zero)
                    X = FillWithZeros(Z.Count);
            }
            if (valuesModeY == ValuesMode.Zero)
            {
                if (valuesModeX != ValuesMode.Zero)
                    Y = FillWithZeros(X.Count);
                else if (valuesModeZ != ValuesMode.Zero)
                    Y = FillWithZeros(Z.Count);
            }
            if (valuesModeZ == ValuesMode.Zero)
            {
                if (valuesModeX != ValuesMode.Zero)
                    Z = FillWithZeros(X.Count);
                else if (valuesModeY != ValuesMode.Zero)
                    Z = FillWithZeros(Y.Count);
            }

            // Mismatched coordinate counts skip all graph building, yet the method still returns
            // true.
            if (X.Count == Y.Count && Y.Count == Z.Count)
            {
                // Without a stored normal, one is derived from the points: the vector from the
                // first to the second point is crossed with the offset of each later point from
                // the first, and the first result longer than 1e-7 is used.
                if (dirZ is null)
                {
                    dirZ = XYZ.BasisZ;
                    int pointCount = X.Count;
                    if ((pointCount > 1) && (pointCount == Y.Count) && (pointCount == Z.Count))
                    {
                        XYZ firstPoint = new XYZ(X[0], Y[0], Z[0]);
                        XYZ secondPointMinusfirstPoint = new XYZ(X[1] - X[0], Y[1] - Y[0], Z[1] - Z[0]);
                        for (int i = 2; i < pointCount; ++i)
                        {
                            // This holds the absolute point; the subtraction of the first point
                            // happens in the cross product below.
                            XYZ currentPointMinusfirstPoint = new XYZ(X[i], Y[i], Z[i]);

                            // Example: points (0,0,0), (1,0,0), (0,1,0) give (1,0,0) × (0,1,0) =
                            // (0,0,1); if all points are collinear the normal stays BasisZ.
                            XYZ normal = secondPointMinusfirstPoint.CrossProduct(currentPointMinusfirstPoint - firstPoint);
                            if (normal.GetLength() > 1e-7)
                            {
                                dirZ = normal;
                                // The derived normal is flipped so its Z component is not
                                // negative, which keeps the orientation consistent for point
                                // order.
                                if (dirZ.Z < 0)
                                    dirZ = -dirZ;
                                break;
                            }
                        }
                    }
                }

                // FEM frame built from the X direction and normal, with Y taken as Z × X to
                // complete it.
                Transform femDir = Transform.Identity;
                femDir.BasisX = dirX;
                femDir.BasisY = dirZ.CrossProduct(dirX);
                femDir.BasisZ = dirZ;
                // Starts as a copy of the FEM frame and is replaced by the analytical element's
                // own transform when one is available.
                Transform analyticalElementDir = new Transform(femDir);
                if (elemId != null && elemId != ElementId.InvalidElementId)
                {
                    if (resultsAccess.doc.GetElement(elemId) is Structure.AnalyticalElement analyticalElem)
                    {
                        try
                        {
                            Transform tr = analyticalElem.GetTransform();
                            if (tr is object)
                                analyticalElementDir = tr;
                        }
                        catch (Autodesk.Revit.Exceptions.ApplicationException)
                        {
                            // An element that cannot report its transform falls back to the global
                            // frame.
                            analyticalElementDir = Transform.Identity;
                        }
                    }
                }

                // Graphs built here are expressed in the FEM frame and serve as the source for any
                // rotation below.
                List<SurfaceGraph> preRetMaps = new List<SurfaceGraph>(resultsIndexes.Count);
                foreach (int resultsIndex in resultsIndexes)
                {
                    // Skip load case dependent results if load is null and load case independent results if load is not null
                    if ((loadCase is null && this.measurements[resultsIndex].DependencyType != MeasurementDependencyType.LoadCaseDependent) || (loadCase is object && this.measurements[resultsIndex].DependencyType != MeasurementDependencyType.LoadCaseIndependent))
                    {
                        SurfaceGraph surfaceGraph = GetSurfaceGraphOfValue(values_, resultsIndex, X, Y, Z, elemId, loadCase, femDir, displayUnit, unitsMap);

                        if (surfaceGraph != null)
                        {
                            preRetMaps.Add(surfaceGraph);
                        }
                    }
                }

                // Default direction transforms only when a stored normal was found and the
                // element's frame differs from the FEM frame. CustomLocalPlane uses the caller's
                // frame, or builds one from DirectionX and the surface normal when either given
                // direction is zero length. Any other type leaves the results untransformed.
                bool transformResults = false;
                Transform dirTrans = Transform.Identity;
                switch (surfaceGraphMode.DirectionType)
                {
                    case SurfaceGraphDirectionType.Default:
                        if (useFemDirectionZ)
                        {
                            transformResults = !femDir.AlmostEqual(analyticalElementDir);
                            dirTrans = analyticalElementDir;
                        }
                        break;
                    case SurfaceGraphDirectionType.CustomLocalPlane:
                        if (surfaceGraphMode.DirectionX.IsZeroLength() || surfaceGraphMode.DirectionZ.IsZeroLength())
                        {
                            dirTrans.BasisX = surfaceGraphMode.DirectionX;
                            dirTrans.BasisZ = dirZ;
                            dirTrans.BasisY = dirTrans.BasisZ.CrossProduct(dirTrans.BasisX);
                        }
                        else
                        {
                            dirTrans = surfaceGraphMode.LocalCoordinateSystem;
                        }
                        transformResults = !femDir.AlmostEqual(dirTrans);
                        break;
                }

                if (transformResults)
                {
                    // Companion measurements not requested are built here only so that grouped
                    // values can be rotated together.
                    List<int> auxIndexArray = GetAuxResultsIndexes(resultsIndexes);
                    List<SurfaceGraph> preAuxMaps = new List<SurfaceGraph>();
                    foreach (int resultsIndex in auxIndexArray)
                    {
                        SurfaceGraph surfaceGraph = GetSurfaceGraphOfValue(values_, resultsIndex, X, Y, Z, elemId, loadCase, dirTrans, displayUnit, unitsMap);

                        if (surfaceGraph != null)
                        {
                            preAuxMaps.Add(surfaceGraph);
                        }
                    }

                    // Each map in a group triggers the rotation of its whole group and keeps only
                    // its own component, so a group of four requested maps is rotated four times.
                    foreach (SurfaceGraph map in preRetMaps)
                    {
                        // Four-name groups are rotated with AreasTransformation. Group members are
                        // taken from the requested maps first and from the auxiliary maps
                        // otherwise.
                        if (IsConvertableMeasurement4(map.ResultType.ToString(), out string nameX1, out string nameY1, out string nameX2, out string nameY2))
                        {
                            SurfaceGraph mapX1 = preRetMaps.Find(g => g.ResultType.ToString() == nameX1);
                            if (mapX1 is null)
                                mapX1 = preAuxMaps.Find(g => g.ResultType.ToString() == nameX1);

                            SurfaceGraph mapX2 = preRetMaps.Find(g => g.ResultType.ToString() == nameX2);
                            if (mapX2 is null)
                                mapX2 = preAuxMaps.Find(g => g.ResultType.ToString() == nameX2);

                            SurfaceGraph mapY1 = preRetMaps.Find(g => g.ResultType.ToString() == nameY1);
                            if (mapY1 is null)
                                mapY1 = preAuxMaps.Find(g => g.ResultType.ToString() == nameY1);

                            SurfaceGraph mapY2 = preRetMaps.Find(g => g.ResultType.ToString() == nameY2);
                            if (mapY2 is null)
                                mapY2 = preAuxMaps.Find(g => g.ResultType.ToString() == nameY2);

                            if (mapX1 is object && mapX2 is object && mapY1 is object && mapY2 is object)
                            {
                                // The rotation maps FEM-frame components to the target frame: the
                                // target rotation times the transpose of the FEM rotation, each
                                // built from its frame's Z and X axes.
                                Matrix3 mtrxFrom = Matrix3.RotationByZX(new Vector3(femDir.BasisZ.X, femDir.BasisZ.Y, femDir.BasisZ.Z), new Vector3(femDir.BasisX.X, femDir.BasisX.Y, femDir.BasisX.Z));
                                Matrix3 mtrxTo = Matrix3.RotationByZX(new Vector3(dirTrans.BasisZ.X, dirTrans.BasisZ.Y, dirTrans.BasisZ.Z), new Vector3(dirTrans.BasisX.X, dirTrans.BasisX.Y, dirTrans.BasisX.Z));
                                Matrix3 mtrx = mtrxTo * mtrxFrom.Transpose();

                                // Values are copied so the source graphs stay in the FEM frame for
                                // the other members of the group.
                                List<double> valuesX1 = new List<double>(mapX1.Values);
                                List<double> valuesX2 = new List<double>(mapX2.Values);
                                List<double> valuesY1 = new List<double>(mapY1.Values);
                                List<double> valuesY2 = new List<double>(mapY2.Values);
                                AreasTransformation(mtrx, ref valuesX1, ref valuesY1, ref valuesX2, ref valuesY2);

                                SurfaceGraph mapReady = null;
                                if (map.ResultType.ToString() == nameX1)
                                {
                                    // The rotated graph keeps the original points, ids, type and
                                    // units but carries the target frame.
                                    mapReady = new SurfaceGraph(map.Points, valuesX1, map.ElementId, map.LoadId, map.ResultType, dirTrans, map.DomainDisplayUnitType, map.ValueDisplayUnitType);
                                }
                                else if (map.ResultType.ToString() == nameY1)
                                {
                                    mapReady = new SurfaceGraph(map.Points, valuesY1, map.ElementId, map.LoadId, map.ResultType, dirTrans, map.DomainDisplayUnitType, map.ValueDisplayUnitType);
                                }
                                else if (map.ResultType.ToString() == nameX2)
                                {
                                    mapReady = new SurfaceGraph(map.Points, valuesX2, map.ElementId, map.LoadId, map.ResultType, dirTrans, map.DomainDisplayUnitType, map.ValueDisplayUnitType);
                                }
                                else if (map.ResultType.ToString() == nameY2)
                                {
                                    mapReady = new SurfaceGraph(map.Points, valuesY2, map.ElementId, map.LoadId, map.ResultType, dirTrans, map.DomainDisplayUnitType, map.ValueDisplayUnitType);
                                }
                                // Graphs for a null load or a load listed in simpleLoadCases go to
                                // retMaps; those for any other load go to auxMaps.
                                if (mapReady is object)
                                    if (loadCase is null || simpleLoadCases.LastIndexOf(loadCase) >= 0)
                                        retMaps.Add(mapReady);
                                    else
                                        auxMaps.Add(mapReady);
                            }
                            else
                            {
                                // When any group member is missing, the map is passed on unrotated
                                // in the FEM frame.
                                if (loadCase is null || simpleLoadCases.LastIndexOf(loadCase) >= 0)
                                    retMaps.Add(map);
                                else
                                    auxMaps.Add(map);
                            }
                        }
                        else if (IsConvertableMeasurement3(map.ResultType.ToString(), out string nameXX, out string nameYY, out string nameXY))
                        {
                            SurfaceGraph mapXX = preRetMaps.Find(g => g.ResultType.ToString() == nameXX);
                            if (mapXX is null)
                                mapXX = preAuxMaps.Find(g => g.ResultType.ToString() == nameXX);

                            SurfaceGraph mapXY = preRetMaps.Find(g => g.ResultType.ToString() == nameXY);
                            if (mapXY is null)
                                mapXY = preAuxMaps.Find(g => g.ResultType.ToString() == nameXY);

                            SurfaceGraph mapYY = preRetMaps.Find(g => g.ResultType.ToString() == nameYY);
                            if (mapYY is null)
                                mapYY = preAuxMaps.Find(g => g.ResultType.ToString() == nameYY);

                            if (mapXX is object && mapXY is object && mapYY is object)
                            {
                                Matrix3 mtrxFrom = Matrix3.RotationByZX(new Vector3(femDir.BasisZ.X, femDir.BasisZ.Y, femDir.BasisZ.Z), new Vector3(femDir.BasisX.X, femDir.BasisX.Y, femDir.BasisX.Z));
                                Matrix3 mtrxTo = Matrix3.RotationByZX(new Vector3(dirTrans.BasisZ.X, dirTrans.BasisZ.Y, dirTrans.BasisZ.Z), new Vector3(dirTrans.BasisX.X, dirTrans.BasisX.Y, dirTrans.BasisX.Z));
                                Matrix3 mtrx = mtrxTo * mtrxFrom.Transpose();

                                List<double> valuesXX = new List<double>(mapXX.Values);
                                List<double> valuesYY = new List<double>(mapYY.Values);
                                List<double> valuesXY = new List<double>(mapXY.Values);
                                ForcesTransformation(mtrx, ref valuesXX, ref valuesXY, ref valuesYY);

                                SurfaceGraph mapReady = null;
                                if (map.ResultType.ToString() == nameXX)
                                {
                                    mapReady = new SurfaceGraph(map.Points, valuesXX, map.ElementId, map.LoadId, map.ResultType, dirTrans, map.DomainDisplayUnitType, map.ValueDisplayUnitType);
                                }
                                else if (map.ResultType.ToString() == nameYY)
                                {
                                    mapReady = new SurfaceGraph(map.Points, valuesYY, map.ElementId, map.LoadId, map.ResultType, dirTrans, map.DomainDisplayUnitType, map.ValueDisplayUnitType);
                                }
                                else if (map.ResultType.ToString() == nameXY)
                                {
                                    mapReady = new SurfaceGraph(map.Points, valuesXY, map.ElementId, map.LoadId, map.ResultType, dirTrans, map.DomainDisplayUnitType, map.ValueDisplayUnitType);
                                }
                                if (mapReady is object)
                                    if (loadCase is null || simpleLoadCases.LastIndexOf(loadCase) >= 0)
                                        retMaps.Add(mapReady);
                                    else
                                        auxMaps.Add(mapReady);
                            }
                            else
                            {
                                if (loadCase is null || simpleLoadCases.LastIndexOf(loadCase) >= 0)
                                    retMaps.Add(map);
                                else
                                    auxMaps.Add(map);
                            }
                        }
                        else
                        {
                            // Measurements that belong to no group need no rotation and are passed
                            // on as built.
                            if (loadCase is null || simpleLoadCases.LastIndexOf(loadCase) >= 0)
                                retMaps.Add(map);
                            else
                                auxMaps.Add(map);
                        }
                    }
                }
                else
                {
                    // Without a transform, all graphs are routed unchanged by the same load case
                    // membership rule.
                    if (loadCase is null || simpleLoadCases.LastIndexOf(loadCase) >= 0)
                        retMaps.AddRange(preRetMaps);
                    else
                        auxMaps.AddRange(preRetMaps);
                }
            }
            // True means the domain data was present, even if no graph was added.
            return true;
        }
        #endregion Methods
    }
}
