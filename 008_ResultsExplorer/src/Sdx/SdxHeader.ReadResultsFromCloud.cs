/*
 * Builds this header's model from a remote results package. It resets the node, load case,
 * element, result, unit and tree content and splits the package's measurements into groups by
 * result type code and by whether the name is in a fixed name list. Each group goes to the
 * matching header-filling helpers. Three flags gate each category, so a group is used only when
 * its category flag is also true. Elements are registered before the result dictionary exists,
 * results before units, and the tree is built last.
 */
using Autodesk.Revit.DB.ResultsBuilder;
using Autodesk.Revit.DB.ResultsBuilder.RemoteResults;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ResultsExplorer.Sdx
{
    public partial class SdxHeader : SdxMultiFormatItem
    {
        /// <summary>
        /// Each collection this method touches is reassigned rather than cleared, so calling it
        /// again rebuilds the header from the given package. Measurements, Elements and Loads are
        /// read without null checks.
        /// </summary>
        public void ReadResultsFromCloud(ResultsPackageDescriptor packageRemote, Autodesk.Revit.DB.Document revitDoc)
        {
            // Starts empty so that nodes from an earlier load do not remain.
            Node = new Dictionary<long, SortedList<long, SdxNode>>();

            LoadCase = new SdxList<SdxLoadCase>(this, "s_case");
            // The handler is attached before SetHeaderLoadCases runs, so any change that call
            // makes to the list raises LoadCase_ListChanged.
            LoadCase.ListChanged += LoadCase_ListChanged;
            SetHeaderLoadCases(packageRemote.Loads, revitDoc);
            // The key member name comes from an expression over IdRevit, so renaming that property
            // also changes the key name passed here.
            Element = new SdxDictionary<long, SdxModelItem>(this, "s_elem", GetMemberInfo<SdxModelItem, long>(p => p.IdRevit).Name);

            // True when at least one measurement with results has type code 5, 6 or 7. It gates
            // the node-related element and result steps below.
            bool hasMeasRes = packageRemote.Measurements.Where(m => m.HasResults
                                                                    && (m.ResultType == (MeasurementResultType)5
                                                                    || m.ResultType == (MeasurementResultType)6
                                                                    || m.ResultType == (MeasurementResultType)7)).ToList().Count > 0;

            // True for type 2, or for type 6 only when the name matches one linear enum name. The
            // same predicate defines resOnBars and resOnBarsDefBar.
            bool hasMeasDefs = packageRemote.Measurements.Where(m => m.HasResults
                                                                    && (m.ResultType == (MeasurementResultType)2
                                                                    || (m.ResultType == (MeasurementResultType)6
                                                                        && m.Name == ((LinearResultType)1039).ToString()))).ToList().Count > 0;

            // True for type 3 or 8, or for type 7 only when the name matches one surface enum
            // name.
            bool hasMeasResSurf = packageRemote.Measurements.Where(m => m.HasResults
                                                                    && (m.ResultType == (MeasurementResultType)3
                                                                    || m.ResultType == (MeasurementResultType)8
                                                                    || (m.ResultType == (MeasurementResultType)7
                                                                        && m.Name == ((SurfaceResultType)36).ToString()))).ToList().Count > 0;

            // These full enum name lists split measurements into recognised names and the "other"
            // groups.
            string[] arrayResBar = Enum.GetNames(typeof(LinearResultType));
            string[] arrayResSurf = Enum.GetNames(typeof(SurfaceResultType));
            // Names are compared with default string equality, which is case-sensitive, so "force"
            // would not match "Force".
            string[] arrayResNode = new string[] { "Force", "Moment", "Displacement", "Rotation" };
            // Names come from ToString on enum values, so the comparison is against enum member
            // names.
            string[] arrayResBarNode = new string[] { ((LinearResultType)1031).ToString(), ((LinearResultType)1032).ToString(),
                ((LinearResultType)1033).ToString(), ((LinearResultType)1028).ToString(), ((LinearResultType)1029).ToString(),
                ((LinearResultType)1030).ToString()};
            string[] arrayResSurfNode = new string[] { ((SurfaceResultType)28).ToString(), ((SurfaceResultType)29).ToString(), ((SurfaceResultType)30).ToString(),
                ((SurfaceResultType)25).ToString(), ((SurfaceResultType)26).ToString(), ((SurfaceResultType)27).ToString() };

            // For example, a type 5 measurement named "Moment" lands here. A type 5 measurement
            // named anything not in arrayResNode lands in otherResNode.
            var resOnNodes = packageRemote.Measurements.Where(m =>
                                                                m.HasResults &&
                                                                m.ResultType == (MeasurementResultType)5 &&
                                                                arrayResNode.Contains(m.Name)).ToList();

            var resOnBarNodes = packageRemote.Measurements.Where(m =>
                                                                m.HasResults &&
                                                                m.ResultType == (MeasurementResultType)6 &&
                                                                arrayResBarNode.Contains(m.Name)).ToList();

            var resOnSurfNodes = packageRemote.Measurements.Where(m =>
                                                                m.HasResults &&
                                                                m.ResultType == (MeasurementResultType)7 &&
                                                                arrayResSurfNode.Contains(m.Name)).ToList();

            // This filter has no name check, so a type 2 measurement with an unrecognised name
            // lands both here and in otherResBar.
            var resOnBars = packageRemote.Measurements.Where(m =>
                                                                m.HasResults &&
                                                                (m.ResultType == (MeasurementResultType)2 ||
                                                                m.ResultType == (MeasurementResultType)6 && m.Name == ((LinearResultType)1039).ToString())).ToList();

            // Unlike otherResSurfDefs, this group also requires the name to be a SurfaceResultType
            // name. A type 8 measurement with an unknown name is therefore kept there but dropped
            // here.
            var resOnSurfaces = packageRemote.Measurements.Where(m =>
                                                                m.HasResults &&
                                                                (m.ResultType == (MeasurementResultType)3 ||
                                                                m.ResultType == (MeasurementResultType)8 ||
                                                                m.ResultType == (MeasurementResultType)7 &&
                                                                    m.Name == ((SurfaceResultType)36).ToString()) &&
                                                              (arrayResSurf.Contains(m.Name))).ToList();

            // These three groups hold measurements whose names are not in the matching name list.
            // They feed the dependent-name lists, the extra unit entries and the arbitrary-results
            // tree.
            var otherResNode = packageRemote.Measurements.Where(m =>
                                                                m.HasResults &&
                                                                m.ResultType == (MeasurementResultType)5 &&
                                                                !arrayResNode.Contains(m.Name)).ToList();

            var otherResBar = packageRemote.Measurements.Where(m =>
                                                                m.HasResults &&
                                                                m.ResultType == (MeasurementResultType)2 &&
                                                                !arrayResBar.Contains(m.Name)).ToList();

            var otherResSurf = packageRemote.Measurements.Where(m =>
                                                                m.HasResults &&
                                                                m.ResultType == (MeasurementResultType)3 &&
                                                              !arrayResSurf.Contains(m.Name)).ToList();

            // This predicate is identical to resOnBars. This list is passed to the element step,
            // and resOnBars goes to the result and tree steps.
            var resOnBarsDefBar = packageRemote.Measurements.Where(m =>
                                                                m.HasResults &&
                                                                (m.ResultType == (MeasurementResultType)2 ||
                                                                m.ResultType == (MeasurementResultType)6 && m.Name == ((LinearResultType)1039).ToString())).ToList();

            // This group has no name filter, so surface elements are registered for every
            // qualifying measurement, known name or not.
            var otherResSurfDefs = packageRemote.Measurements.Where(m =>
                                                                m.HasResults &&
                                                                (m.ResultType == (MeasurementResultType)3 ||
                                                                m.ResultType == (MeasurementResultType)8 ||
                                                                m.ResultType == (MeasurementResultType)7 &&
                                                                    m.Name == ((SurfaceResultType)36).ToString())).ToList();


            // Duplicate names are kept in order. These three lists go straight into GetTree.
            List<string> resultDepNames = new List<string>();
            foreach (var measure in otherResNode)
            {
                resultDepNames.Add(measure.Name);
            }
            List<string> resultDepNamesBar = new List<string>();
            foreach (var measure in otherResBar)
            {
                resultDepNamesBar.Add(measure.Name);
            }
            List<string> resultDepNamesSurf = new List<string>();
            foreach (var measure in otherResSurf)
            {
                resultDepNamesSurf.Add(measure.Name);
            }

            // Elements are registered per category before Result exists, because the result
            // dictionary is created only after all element steps.
            if (hasMeasRes)
            {
                if (resOnNodes.Count > 0)
                    SetHeaderElementsReactions(false, packageRemote.Elements, revitDoc, resOnNodes);
                if (resOnBarNodes.Count > 0)
                    SetHeaderElementsReactionsBars(packageRemote.Elements, revitDoc, resOnBarNodes);
                if (resOnSurfNodes.Count > 0)
                    SetHeaderElementsReactionsSurfaces(packageRemote.ResultsPackageTypes, packageRemote.Elements, revitDoc, resOnSurfNodes);
                // The "other" node group goes to the same reaction helper as the named node
                // results. The first argument is false in both calls.
                if (otherResNode.Count > 0)
                    SetHeaderElementsReactions(false, packageRemote.Elements, revitDoc, otherResNode);
            }

            if (hasMeasDefs)
            {
                if (resOnBarsDefBar.Count > 0)
                    SetHeaderElementsBars(packageRemote.Elements, revitDoc, resOnBarsDefBar);
            }

            if (hasMeasResSurf)
            {
                if (otherResSurfDefs.Count > 0)
                    SetHeaderElementsSurfaces(packageRemote.Elements, revitDoc, otherResSurfDefs);
            }

            // The key name comes from IdPhysical through the same expression pattern used for
            // Element.
            Result = new SdxDictionary<int, SdxResultInfo>(this, "s_res", GetMemberInfo<SdxResultInfo, int>(p => p.IdPhysical).Name);

            if (hasMeasRes)
            {
                if (resOnNodes.Count > 0)
                    SetHeaderResultsForNode(resOnNodes, packageRemote);
                if (resOnBarNodes.Count > 0)
                    SetHeaderResults(resOnBarNodes, packageRemote);
                if (resOnSurfNodes.Count > 0)
                    SetHeaderResults(resOnSurfNodes, packageRemote);
                if (otherResNode.Count > 0)
                    SetHeaderResultsOtherNode(otherResNode, packageRemote);
            }

            if (hasMeasDefs)
            {
                if (resOnBars.Count > 0)
                    SetHeaderResults(resOnBars, packageRemote);
                if (otherResBar.Count > 0)
                    SetHeaderResultsOtherBar(otherResBar, packageRemote);
            }

            if (hasMeasResSurf)
            {
                if (resOnSurfaces.Count > 0)
                    SetHeaderResults(resOnSurfaces, packageRemote);
                if (otherResSurf.Count > 0)
                    SetHeaderResultsOtherSurface(otherResSurf, packageRemote);
            }
            // The deformation step runs at most once. It runs when any of three linear names is in
            // resOnBars or any of three surface names is in resOnSurfaces, each only when its
            // category flag is set.
            if ((hasMeasDefs && resOnBars.Exists(m =>
                                                m.Name == ((LinearResultType)1009).ToString()
                                                || m.Name == ((LinearResultType)1008).ToString()
                                                || m.Name == ((LinearResultType)1007).ToString()))
                || (hasMeasResSurf && resOnSurfaces.Exists(m =>
                                               m.Name == ((SurfaceResultType)9).ToString()
                                               || m.Name == ((SurfaceResultType)8).ToString()
                                               || m.Name == ((SurfaceResultType)7).ToString())))
            {
                SetHeaderResultsForDeformations(packageRemote);
            }

            // Units are created after results. The parameterless SetHeaderMeasures runs first, and
            // the overloads below then add units only for the "other" groups, each tagged with its
            // type code.
            Measure = new SdxDictionary<int, SdxMeasureUnits>(this, "s_unit", GetMemberInfo<SdxMeasureUnits, int>(p => p.Measure).Name);
            SetHeaderMeasures();

            if (otherResNode.Count > 0)
            {
                SetHeaderMeasures(revitDoc, otherResNode, (MeasurementResultType)5);
            }
            if (otherResBar.Count > 0)
            {
                SetHeaderMeasures(revitDoc, otherResBar, (MeasurementResultType)2);
            }
            if (otherResSurf.Count > 0)
            {
                SetHeaderMeasures(revitDoc, otherResSurf, (MeasurementResultType)3);
            }

            // Each entry pairs a group with its measures and the physical quantities under each
            // measure. The switch and the arbitrary-results step both append to this list before
            // GetTree reads it.
            var treeGroup = new List<KeyValuePair<SdxData.EGroup, List<KeyValuePair<SdxData.EMeasure, List<SdxData.EPhysical>>>>>();
            // Package types other than 1, 2, 18 and 32 add nothing here. For those, the tree gets
            // only the arbitrary-results groups.
            switch (packageRemote.ResultsPackageTypes)
            {

                case (ResultsPackageTypes)1:
                    GetTreeForStaticAnalysis(treeGroup, packageRemote.Measurements);
                    break;

                case (ResultsPackageTypes)2:
                case (ResultsPackageTypes)18:
                    // The reinforcement tree is built from the filtered bar and surface lists, not
                    // from the full measurement list.
                    GetTreeForReinforcement(resOnBars, resOnSurfaces, treeGroup);
                    break;

                case (ResultsPackageTypes)32:
                    GetTreeForLTDAnalysis(treeGroup, packageRemote.Measurements);
                    break;
            }

            // This runs for every package type, after the type-specific groups, so arbitrary
            // result groups come after them in treeGroup.
            GetTreeForArbitraryResults(otherResNode, otherResBar, otherResSurf, treeGroup);

            // The tree is assigned last, when elements, results, units and all groups are already
            // in place.
            Tree = GetTree(resultDepNames, resultDepNamesBar, resultDepNamesSurf, this, treeGroup);
        }
    }
}
