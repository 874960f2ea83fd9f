/*
 * Fills an SdxHeader from a Revit ResultsBuilder package. It first resets the node, load case,
 * element, result and measure collections. It then sorts the package's measurements that have
 * results into node, bar and surface groups and calls the SetHeader helpers for each non-empty
 * group, in the order load cases, elements, results, measures, tree. SetHeaderMeasures gives each
 * measurement a numeric code from a band chosen by its result type, and then widens that measure's
 * minimum and maximum from the extremes already stored in Result, so Result must be filled before
 * it runs. Two overloads of IsTheoreticalReinfPack tell whether a local or a remote package holds
 * theoretical reinforcement results.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ResultsBuilder;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.DB.ResultsBuilder.RemoteResults;
using Autodesk.Revit.DB.Analysis;
using Application = Autodesk.Revit.ApplicationServices.Application;

namespace ResultsExplorer.Sdx
{
    public partial class SdxHeader : SdxMultiFormatItem
    {
        /// <summary>
        /// Every collection is replaced with a new instance, so calling this again on the same
        /// header drops what an earlier package loaded. The steps below depend on each other's
        /// order: Result is created and filled before the measure pass, which reads it.
        /// </summary>
        public void ReadResultsBuilder(ResultsPackage package, Document revitDoc)
        {
            // Node starts empty here and is left to the element setup calls further down to
            // populate.
            Node = new System.Collections.Generic.Dictionary<long, System.Collections.Generic.SortedList<long, SdxNode>>();
            
            // The ListChanged handler is attached before any load case is added below.
            LoadCase = new SdxList<SdxLoadCase>(this, "s_case");
            LoadCase.ListChanged += LoadCase_ListChanged;

            // The package's load case ids are used only when at least one measurement with results
            // depends on the load case. Otherwise exactly one case with id -1, an empty name and
            // both flags false is added, so LoadCase is never left empty in that branch.
            if (package.Measurements.Where(m => m.HasResults && (m.DependencyType == MeasurementDependencyType.PerLoadCase)).ToList().Count > 0)
            {
                SetHeaderLoadCases(package.LoadCaseIds, revitDoc);
            }
            else
            {
                SdxLoadCase loadCase = SdxLoadCase.Create(this);
                loadCase.Id = new ElementId(-1);
                loadCase.IsEnvelope = false;
                loadCase.IsNotEmpty = false;
                loadCase.Name = "";

                this.LoadCase.Add(loadCase);
            }

            // Elements are keyed by the name of the IdRevit member, taken through GetMemberInfo
            // rather than written as a string literal.
            Element = new SdxDictionary<long, SdxModelItem>(this, "s_elem", GetMemberInfo<SdxModelItem, long>(p => p.IdRevit).Name);

            // A LumpSumNodalForces measurement named BarLinearRestraintForce satisfies both this
            // flag and hasBeamResults. It is therefore seen by both the node pass and the beam
            // pass.
            bool hasNodeResults = package.Measurements.Where(m =>
                m.HasResults && (m.ResultType == MeasurementResultType.InternodalBarRestraints ||
                                 m.ResultType == MeasurementResultType.LumpSumNodalForces ||
                                 m.ResultType == MeasurementResultType.InternodalSurfaceRestraints)).ToList().Count > 0;
            bool hasBeamResults = package.Measurements.Where(m =>
                m.HasResults && (m.ResultType == MeasurementResultType.Bar ||
                                 (m.ResultType == MeasurementResultType.LumpSumNodalForces &&
                                  m.Name == LinearResultType.BarLinearRestraintForce.ToString()))).ToList().Count > 0;
            // Membrane measurements count as surface results here, and so do internodal surface
            // restraints, but only when their name is SurfaceLinearRestraintForce.
            bool hasSurfaceResults = package.Measurements.Where(m =>
                m.HasResults && (m.ResultType == MeasurementResultType.Plate ||
                                 m.ResultType == MeasurementResultType.Membrane ||
                                 (m.ResultType == MeasurementResultType.InternodalSurfaceRestraints &&
                                  m.Name == SurfaceResultType.SurfaceLinearRestraintForce.ToString()))).ToList().Count > 0;

            // The enum member names act as whitelists. A measurement whose name is outside them is
            // routed to the arbitrary "static" lists further down instead of the typed result
            // lists.
            string[] arrayResBar = Enum.GetNames(typeof(LinearResultType));
            string[] arrayResSurf = Enum.GetNames(typeof(SurfaceResultType));

            // These are the only four names that make an InternodalBarRestraints measurement a
            // typed node result.
            string[] arrayResNode = {"Force", "Moment", "Displacement", "Rotation"};
            string[] arrayResBarNode =
            {
                LinearResultType.BarRestraintForce.ToString(),
                LinearResultType.BarRestraintMoment.ToString(),
                LinearResultType.BarRestraintDisplacement.ToString(),

                LinearResultType.LumpSumNodalForce.ToString(),
                LinearResultType.LumpSumNodalMoment.ToString(),
                LinearResultType.LumpSumNodalDisplacement.ToString(),
            };

            string[] arrayResSurfNode =
            {
                SurfaceResultType.SurfaceRestraintForce.ToString(),
                SurfaceResultType.SurfaceRestraintMoment.ToString(),
                SurfaceResultType.SurfaceRestraintDisplacement.ToString(),

                SurfaceResultType.SurfaceRestraintForceOnWall.ToString(),
                SurfaceResultType.SurfaceRestraintMomentOnWall.ToString(),
                SurfaceResultType.SurfaceRestraintDisplacementOnWall.ToString(),
            };

            // arrayResNod and arrayStaticBar partition the InternodalBarRestraints measurements by
            // whether the name is one of the four above. Every such measurement with results lands
            // in exactly one of the two lists.
            var arrayResNod = package.Measurements.Where(m =>
                m.HasResults && (m.ResultType == MeasurementResultType.InternodalBarRestraints &&
                                 arrayResNode.Contains(m.Name))).ToList();
            var arrayResBarNod = package.Measurements.Where(m =>
                m.HasResults && (m.ResultType == MeasurementResultType.LumpSumNodalForces &&
                                 arrayResBarNode.Contains(m.Name))).ToList();
            var arrayResSurfNod = package.Measurements.Where(m =>
                m.HasResults && (m.ResultType == MeasurementResultType.InternodalSurfaceRestraints &&
                                 arrayResSurfNode.Contains(m.Name))).ToList();

            // Adds the LinearResultType name check to the beam filter. For a Bar measurement
            // named, for example, "BendingMoments", the measurement lands here; for a Bar
            // measurement with any other name it lands in arrayStatic1D instead.
            var arrayRes1D = package.Measurements.Where(m =>
                m.HasResults &&
                (m.ResultType == MeasurementResultType.Bar ||
                 (m.ResultType == MeasurementResultType.LumpSumNodalForces &&
                  m.Name == LinearResultType.BarLinearRestraintForce.ToString())) && arrayResBar.Contains(m.Name)).ToList();
            // Same pattern for surfaces. Plate, Membrane or SurfaceLinearRestraintForce
            // measurements are kept only if their name is a SurfaceResultType member.
            var arrayRes2D = package.Measurements.Where(m =>
                m.HasResults && (m.ResultType == MeasurementResultType.Plate ||
                                 m.ResultType == MeasurementResultType.Membrane ||
                                 (m.ResultType == MeasurementResultType.InternodalSurfaceRestraints &&
                                  m.Name == SurfaceResultType.SurfaceLinearRestraintForce.ToString())) &&
                arrayResSurf.Contains(m.Name)).ToList();

            var arrayStaticBar = package.Measurements.Where(m =>
                m.HasResults &&
                (m.ResultType == MeasurementResultType.InternodalBarRestraints && !arrayResNode.Contains(m.Name)))
                .ToList();
            // Complement of arrayRes1D for the Bar type: Bar measurements whose names are not
            // LinearResultType members.
            var arrayStatic1D = package.Measurements.Where(m =>
                m.HasResults && (m.ResultType == MeasurementResultType.Bar &&
                                 !arrayResBar.Contains(m.Name))).ToList();

            // Only Plate is tested here, so a Membrane measurement whose name is outside
            // SurfaceResultType appears in neither arrayRes2D nor this list.
            var arrayStaticSurf = package.Measurements.Where(m =>
                m.HasResults &&
                (m.ResultType == MeasurementResultType.Plate &&
                 !arrayResSurf.Contains(m.Name))).ToList();

            // Uses the same filter as hasBeamResults but without the name whitelist. Element setup
            // therefore sees every bar measurement, while result setup splits the same
            // measurements into arrayRes1D and arrayStatic1D.
            var arrayResBarOrTruss = package.Measurements.Where(m =>
                m.HasResults && (m.ResultType == MeasurementResultType.Bar ||
                                 (m.ResultType == MeasurementResultType.LumpSumNodalForces &&
                                  m.Name == LinearResultType.BarLinearRestraintForce.ToString()))).ToList();
            var arrayResSlabOrWallOrCable = package.Measurements.Where(m =>
                m.HasResults && (m.ResultType == MeasurementResultType.Plate ||
                                 m.ResultType == MeasurementResultType.Membrane ||
                                 (m.ResultType == MeasurementResultType.InternodalSurfaceRestraints &&
                                  m.Name == SurfaceResultType.SurfaceLinearRestraintForce.ToString()))).ToList();

            var allMeasurements = package.Measurements.Where(m => m.HasResults).ToList();
            // Names of the arbitrary internodal measurements. They are passed to GetTree as
            // measureNode.
            var groupNamesList = new List<string>();
            foreach (var mes in arrayStaticBar)
            {
                groupNamesList.Add(mes.Name);
            }

            // Names of the arbitrary Bar measurements, passed to GetTree as measureBar.
            var arrayResBarNodNamesList = new List<string>();
            foreach (var mes in arrayStatic1D)
            {
                arrayResBarNodNamesList.Add(mes.Name);
            }

            // Names of the arbitrary Plate measurements, passed to GetTree as measureSurf.
            var arrayResNodeFrc = new List<string>();
            foreach (var mes in arrayStaticSurf)
            {
                arrayResNodeFrc.Add(mes.Name);
            }

            // Element and node setup. Typed and arbitrary internodal measurements both go through
            // SetHeaderElementsReactions, in two separate calls with different lists.
            if (hasNodeResults)
            {
                if (arrayResNod.Count > 0)
                    SetHeaderElementsReactions(false, package.ElementIds, revitDoc, arrayResNod);
                if (arrayResBarNod.Count > 0)
                    SetHeaderElementsReactionsBars(package.ElementIds, revitDoc, arrayResBarNod);
                // The surface reaction setup is the only element call here that also receives the
                // package type.
                if (arrayResSurfNod.Count > 0)
                    SetHeaderElementsReactionsSurfaces(package.ResultsPackageType, package.ElementIds, revitDoc,
                        arrayResSurfNod);
                if (arrayStaticBar.Count > 0)
                    SetHeaderElementsReactions(isEnvelope: false, elements: package.ElementIds,
                        revitDoc: revitDoc, measurements: arrayStaticBar);
            }

            if (hasBeamResults)
            {
                if (arrayResBarOrTruss.Count > 0)
                    SetHeaderElementsBars(package.ElementIds, revitDoc, arrayResBarOrTruss);
            }

            if (hasSurfaceResults)
            {
                if (arrayResSlabOrWallOrCable.Count > 0)
                    SetHeaderElementsSurfaces(package.ElementIds, revitDoc, arrayResSlabOrWallOrCable);
            }

            // Result is created only after element setup, keyed by the IdPhysical member name. The
            // SetHeaderResults calls below fill it in the same node, beam, surface order used for
            // elements.
            this.Result = new SdxDictionary<int, SdxResultInfo>(this, "s_res",
                GetMemberInfo<SdxResultInfo, int>(p => p.IdPhysical).Name);

            if (hasNodeResults)
            {
                if (arrayResNod.Count > 0) this.SetHeaderResultsForNode(arrayResNod, package);
                if (arrayResBarNod.Count > 0) this.SetHeaderResults(arrayResBarNod, package);
                if (arrayResSurfNod.Count > 0) this.SetHeaderResults(arrayResSurfNod, package);
                // Arbitrary lists use their own SetHeaderResultsOther variants, while the typed
                // lists share SetHeaderResults.
                if (arrayStaticBar.Count > 0) this.SetHeaderResultsOtherNode(arrayStaticBar, package);
            }
            if (hasBeamResults)
            {
                if (arrayRes1D.Count > 0) this.SetHeaderResults(arrayRes1D, package);
                if (arrayStatic1D.Count > 0) this.SetHeaderResultsOtherBar(arrayStatic1D, package);
            }
            if (hasSurfaceResults)
            {
                if (arrayRes2D.Count > 0) this.SetHeaderResults(measurements: arrayRes2D, package: package);
                if (arrayStaticSurf.Count > 0) this.SetHeaderResultsOtherSurface(arrayStaticSurf, package);
            }
            // Deformation results are added only if the bar results include bending moments,
            // transverse shears or torsional moments. The surface results can also trigger them
            // with average bending moment or XX or YY strain. Any one match among those six names
            // is enough.
            if ((hasBeamResults && arrayRes1D.Exists(m => (m.Name == LinearResultType.BendingMoments.ToString() ||
                                                          m.Name == LinearResultType.TransverseShears.ToString() ||
                                                          m.Name == LinearResultType.TorsionalMoments.ToString()))) ||
                (hasSurfaceResults && arrayRes2D.Exists(
                   m => (m.Name == SurfaceResultType.SurfaceAverageBendingMoment.ToString() ||
                         m.Name == SurfaceResultType.SurfaceStrainXx.ToString() ||
                         m.Name == SurfaceResultType.SurfaceStrainYy.ToString()))))
            {
                this.SetHeaderResultsForDeformations(package: package);
            }

            // Measure is created after Result is complete, because the SetHeaderMeasures overload
            // below scans Result to set each measure's range.
            this.Measure = new SdxDictionary<int, SdxMeasureUnits>(this, "s_unit",
                GetMemberInfo<SdxMeasureUnits, int>(p => p.Measure).Name);

            // The parameterless overload runs first. The typed overloads below then add one
            // measure per arbitrary measurement, each with its own code band.
            this.SetHeaderMeasures();
            if (arrayStaticBar.Count > 0)
            {
                this.SetHeaderMeasures(doc: revitDoc, measurements: arrayStaticBar,
                    resultsType: MeasurementResultType.InternodalBarRestraints);
            }
            if (arrayStatic1D.Count > 0)
            {
                this.SetHeaderMeasures(doc: revitDoc, measurements: arrayStatic1D,
                    resultsType: MeasurementResultType.Bar);
            }
            if (arrayStaticSurf.Count > 0)
            {
                this.SetHeaderMeasures(doc: revitDoc, measurements: arrayStaticSurf,
                    resultsType: MeasurementResultType.Plate);
            }

            // Each entry maps a group to a list of measures, and each measure to its physical
            // quantities. The tree-building calls below append to this shared list, and GetTree
            // reads it.
            List<KeyValuePair<SdxData.EGroup, List<KeyValuePair<SdxData.EMeasure, List<SdxData.EPhysical>>>>>
                groupCollection =
                    new List<KeyValuePair<SdxData.EGroup, List<KeyValuePair<SdxData.EMeasure, List<SdxData.EPhysical>>>>>();

            // FineModel and TheoreticalReinforcement share the reinforcement tree built from the
            // typed bar and surface lists. Any other package type adds nothing in this switch.
            switch (package.ResultsPackageType)
            {
                case ResultsPackageTypes.StaticAnalysis:
                    this.GetTreeForStaticAnalysis(data: groupCollection,
                        measurements: package.Measurements);
                    break;
                case ResultsPackageTypes.FineModel:
                case ResultsPackageTypes.TheoreticalReinforcement:
                    this.GetTreeForReinforcement(arrayRes1D, arrayRes2D, groupCollection);
                    break;
                case ResultsPackageTypes.LimitStateDesign:
                    this.GetTreeForLTDAnalysis(data: groupCollection,
                        measurements: package.Measurements);
                    break;

                default:
                    break;
            }

            // Static Results
            this.GetTreeForArbitraryResults(arrayStaticBar, arrayStatic1D, arrayStaticSurf, groupCollection);

            // The tree is built last, from the three arbitrary name lists and every group
            // collected above.
            this.Tree = this.GetTree(measureNode: groupNamesList, measureBar: arrayResBarNodNamesList, measureSurf: arrayResNodeFrc,
                header: this, data: groupCollection);
        }

        /// <summary>
        /// Returns false for a null package. Returns true if the package type is
        /// TheoreticalReinforcement, or if any measurement with results has the ReinforcementArea
        /// unit type. For example, a StaticAnalysis package with one ReinforcementArea measurement
        /// returns true.
        /// </summary>
        public bool IsTheoreticalReinfPack(ResultsPackage package)
        {
            bool isTheoPack;

            if (package != null)
            {
                if (package.ResultsPackageType == ResultsPackageTypes.TheoreticalReinforcement)
                {
                    isTheoPack = true;
                }
                else
                {
                    // Despite the variable name, every measurement with results is scanned, not
                    // only surface ones. The loop returns on the first ReinforcementArea match.
                    var surfaceResults = package.Measurements.Where(m => m.HasResults).ToArray();

                    foreach (var measurement in surfaceResults)
                    {
                        if (measurement.UnitType == SpecTypeId.ReinforcementArea)
                        {
                            isTheoPack = true;
                            return isTheoPack;
                        }
                    }

                    isTheoPack = false;
                }
            }
            else
            {
                isTheoPack = false;
            }

            return isTheoPack;
        }

        /// <summary>
        /// Same decision as the overload above, applied to a remote package descriptor and its
        /// ResultsPackageTypes property.
        /// </summary>
        public bool IsTheoreticalReinfPack(ResultsPackageDescriptor packageRemote)
        {
            bool isTheoPack;

            if (packageRemote != null)
            {
                if (packageRemote.ResultsPackageTypes == ResultsPackageTypes.TheoreticalReinforcement)
                {
                    isTheoPack = true;
                }
                else
                {
                    var surfaceResults = packageRemote.Measurements.Where(m => m.HasResults).ToArray();

                    foreach (var measurement in surfaceResults)
                    {
                        if (measurement.UnitType == SpecTypeId.ReinforcementArea)
                        {
                            isTheoPack = true;
                            return isTheoPack;
                        }
                    }

                    isTheoPack = false;
                }
            }
            else
            {
                isTheoPack = false;
            }

            return isTheoPack;
        }

        /// <summary>
        /// First loop: adds one measure per measurement. Second loop: widens the measure ranges
        /// from Result. The code band comes from each measurement's own ResultType, while the
        /// resultsType argument only selects which band the second loop updates.
        /// </summary>
        protected bool SetHeaderMeasures(Document doc, IList<MeasurementDescription> measurements,
            Autodesk.Revit.DB.ResultsBuilder.MeasurementResultType resultsType)
        {
            // cur counts across this whole call, so codes are consecutive within a band. Three Bar
            // measurements get 4000, 4001 and 4002. Each call restarts at zero.
            int cur = 0;
            foreach (MeasurementDescription list in measurements)
            {
                SdxMeasureUnits measure = SdxMeasureUnits.Create(this.Measure);
                switch (list.ResultType)
                {
                    case MeasurementResultType.Bar:
                        measure.Measure = 4000 + cur;
                        break;
                    case MeasurementResultType.Plate:
                        measure.Measure = 5000 + cur;
                        break;
                    case MeasurementResultType.InternodalBarRestraints:
                        measure.Measure = 6000 + cur;
                        break;
                    case MeasurementResultType.SteelReinforcement:
                        measure.Measure = 7000 + cur;
                        break;
                    // Result types without their own band share the Bar band starting at 4000.
                    default:
                        measure.Measure = 4000 + cur;
                        break;
                }
                measure.MeasureUnitType = list.UnitType;
                measure.DisplayUnitType = list.DisplayUnitType;
                // The unit symbol comes from the document's format options for the measurement's
                // unit type. It stays "?" when the format has no symbol.
                FormatOptions format = doc.GetUnits().GetFormatOptions(list.UnitType);
                String symbol = "?";
                if (format.GetSymbolTypeId() != null && !format.GetSymbolTypeId().Empty())
                    symbol = LabelUtils.GetLabelForSymbol(format.GetSymbolTypeId());
                double multToInternal = UnitUtils.ConvertToInternalUnits(1.0, list.DisplayUnitType);
                double multFromInternal = UnitUtils.ConvertFromInternalUnits(1.0, list.DisplayUnitType);
                SdxUnitInfo unit = SdxUnitInfo.Create(measure);
                unit.Name = symbol;
                double mult = multFromInternal / multToInternal;
                if (list.UnitType == SpecTypeId.Length)
                    mult = UnitUtils.Convert(1.0, UnitTypeId.Meters, list.DisplayUnitType);
                else
                    mult = 1.0;
                // The multiplier is the value of one internal unit in the display unit. For a
                // length shown in meters, with Revit's internal feet, this is 0.3048.
                unit.Multiplier = UnitUtils.ConvertFromInternalUnits(1.0, list.DisplayUnitType);
                measure.Add(unit);
                this.Measure.Add(measure);
                cur++;
            }

            // Second pass: every stored result's load case extremes widen the range of its
            // measure. Infinite values are skipped, so they never reach MaxValue or MinValue.
            foreach (KeyValuePair<int, SdxResultInfo> result in Result)
            {
                // An exception for one result ends that result's loop and is discarded, and the
                // outer loop goes on with the next result.
                try
                {
                    foreach (SdxExtreme extreme in result.Value.LoadCaseExtremes.Values)
                    {
                        if (!Double.IsInfinity(extreme.Max))
                        {
                            // The maximum is updated only when the result's MeasureType falls in
                            // the band of resultsType: 4000 to 4999 for Bar, 5000 to 5999 for
                            // Plate, 6000 to 6999 for internodal restraints, and 7000 and up for
                            // steel reinforcement.
                            switch (resultsType)
                            {
                                case MeasurementResultType.Bar:
                                    if (result.Value.MeasureType >= 4000 && result.Value.MeasureType < 5000)
                                        Measure[result.Value.MeasureType].MaxValue = Math.Max(Measure[result.Value.MeasureType].MaxValue, extreme.Max);
                                    break;
                                case MeasurementResultType.Plate:
                                    if (result.Value.MeasureType >= 5000 && result.Value.MeasureType < 6000)
                                        Measure[result.Value.MeasureType].MaxValue = Math.Max(Measure[result.Value.MeasureType].MaxValue, extreme.Max);
                                    break;
                                case MeasurementResultType.InternodalBarRestraints:
                                    if (result.Value.MeasureType >= 6000 && result.Value.MeasureType < 7000)
                                        Measure[result.Value.MeasureType].MaxValue = Math.Max(Measure[result.Value.MeasureType].MaxValue, extreme.Max);
                                    break;
                                case MeasurementResultType.SteelReinforcement:
                                    if (result.Value.MeasureType >= 7000)
                                        Measure[result.Value.MeasureType].MaxValue = Math.Max(Measure[result.Value.MeasureType].MaxValue, extreme.Max);
                                    break;
                            }
                        }
                        if (!Double.IsInfinity(extreme.MinValue))
                        {
                            // For minima the internodal band has no upper bound, and the steel
                            // reinforcement case leaves MinValue unchanged.
                            switch (resultsType)
                            {
                                case MeasurementResultType.Bar:
                                    if (result.Value.MeasureType >= 4000 && result.Value.MeasureType < 5000)
                                        Measure[result.Value.MeasureType].MinValue = Math.Min(Measure[result.Value.MeasureType].MinValue, extreme.MinValue);
                                    break;
                                case MeasurementResultType.Plate:
                                    if (result.Value.MeasureType >= 5000 && result.Value.MeasureType < 6000)
                                        Measure[result.Value.MeasureType].MinValue = Math.Min(Measure[result.Value.MeasureType].MinValue, extreme.MinValue);
                                    break;
                                case MeasurementResultType.InternodalBarRestraints:
                                    if (result.Value.MeasureType >= 6000)
                                        Measure[result.Value.MeasureType].MinValue = Math.Min(Measure[result.Value.MeasureType].MinValue, extreme.MinValue);
                                    break;
                                case MeasurementResultType.SteelReinforcement:
                                    break;
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    
                }
            }

            // Every path through the method reaches this return of true, including one where
            // exceptions were caught above.
            return true;
        }
    }
}
