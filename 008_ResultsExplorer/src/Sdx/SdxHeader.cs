/*
 * Holds the header of the result data: load cases, element, result and measure-unit dictionaries,
 * a display tree, and a node map keyed by two long values. A header is built only through Create,
 * which makes a root item and passes the same null parent to every collection the constructor
 * makes. The ids of load cases that hold data are built on demand and cached until the load case
 * list raises ListChanged. GetTreeForLTDAnalysis reads Revit measurement descriptions and appends
 * groups of measures and physical quantities for bar, surface, reaction and live-load-reduction
 * results to a list the caller supplies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ResultsBuilder;

namespace ResultsExplorer.Sdx
{
    public partial class SdxHeader : SdxMultiFormatItem
    {
        /// <summary>
        /// Cache behind LoadCaseNotEmptyIndices; it is null until first built and is set back to
        /// null by LoadCase_ListChanged.
        /// </summary>
        List<ElementId> objLoadCaseNotEmpty = null;
        private SdxHeader(SdxItem parent, string nodeName)
            : base(parent, nodeName)
        {
            LoadCase = new SdxList<SdxLoadCase>(parent, "s_case");
            // Subscribing here keeps the cached ids of non-empty load cases from going stale when
            // the list reports a change.
            LoadCase.ListChanged += LoadCase_ListChanged;
            // Each dictionary is given the name of the member that supplies its key, read from a
            // lambda by GetMemberInfo, so Element uses IdRevit, Result uses IdPhysical and Measure
            // uses Measure.
            Element = new SdxDictionary<long, SdxModelItem>(parent, "s_elem", GetMemberInfo<SdxModelItem, long>(p => p.IdRevit).Name);
            Result = new SdxDictionary<int, SdxResultInfo>(parent, "s_res", GetMemberInfo<SdxResultInfo, int>(p => p.IdPhysical).Name);
            Measure = new SdxDictionary<int, SdxMeasureUnits>(parent, "s_unit", GetMemberInfo<SdxMeasureUnits, int>(p => p.Measure).Name);
            Tree = new SdxList<SdxTreeGroup>(parent, "s_tree");
        }

        public Guid CurrentPackageName { get; set; }

        public SdxList<SdxLoadCase> LoadCase { get; set; }

        public List<ElementId> LoadCaseNotEmptyIndices
        {
            get
            {
                // An empty cache counts as unbuilt, so when no case has data the scan runs again
                // on every read.
                if (objLoadCaseNotEmpty.IsNullOrEmpty())
                {
                    if (LoadCase != null && LoadCase.Count > 0)
                    {
                        // The capacity is the full case count, which is an upper bound on the
                        // number of non-empty cases.
                        objLoadCaseNotEmpty = new(LoadCase.Count);

                        foreach (SdxLoadCase lc in LoadCase.Where(lc => lc.IsNotEmpty))
                        {
                            objLoadCaseNotEmpty.Add(lc.Id);
                        }
                    }
                }

                // With no load cases the cache is left as it was, so the result is null if it was
                // never built; callers receive the cached list itself.
                return objLoadCaseNotEmpty;
            }
        }

        public Dictionary<long, SortedList<long, SdxNode>> Node { get; set; }

        public SdxDictionary<long, SdxModelItem> Element { get; set; }
        public SdxDictionary<int, SdxResultInfo> Result { get; set; }
        public SdxDictionary<int, SdxMeasureUnits> Measure { get; set; }
        public SdxList<SdxTreeGroup> Tree { get; set; }

        public static SdxHeader Create()
        {
            // The null parent makes the header a root item named s_data.
            SdxHeader header = new(null, "s_data");
            return header;
        }

        private void LoadCase_ListChanged()
        {
            // Dropping the cache makes the next read of LoadCaseNotEmptyIndices scan LoadCase
            // again.
            objLoadCaseNotEmpty = null;
        }

        public static string GetFileName()
        {
            return SdxData.GetResultFileName(string.Empty, "HEADER");
        }

        public override bool IsValid()
        {
            return true;
        }

        /// <summary>
        /// Appends up to four groups to data, each pairing measures with their physical quantities.
        /// A group is added only when some measurement in measurements has results and matches the
        /// required result type and name. Kinds with no match add nothing, and measurements itself
        /// is only read.
        /// </summary>
        public void GetTreeForLTDAnalysis(List<KeyValuePair<SdxData.EGroup, List<KeyValuePair<SdxData.EMeasure, List<SdxData.EPhysical>>>>> data, ICollection<MeasurementDescription> measurements)
        {
            bool bCreateReactionGroup = false;
            List<KeyValuePair<SdxData.EMeasure, List<SdxData.EPhysical>>> ltd_measures = null;
            List<SdxData.EPhysical> ltd_physics = null;
            List<MeasurementDescription> mds = measurements
                .Where(m => m.HasResults && 
                            m.ResultType == MeasurementResultType.LINEAR &&
                            m.Name == LinearResultType.LINEAR_LTD_LINEAR_LOAD_FZ.ToString())
                .ToList();
            if (mds.Count > 0)
            {
                ltd_physics = new();
                ltd_measures = new();
                foreach(MeasurementDescription md in mds)
                {
                    // Adds one entry per matching measurement, so two matching LINEAR descriptions
                    // give two I_LTD_LOAD_BAR_FZ entries.
                    ltd_physics.Add(SdxData.EPhysical.I_LTD_LOAD_BAR_FZ);
                }
                ltd_measures.Add(new(SdxData.EMeasure.I_UT_LTD_LINEAR_BAR, ltd_physics));
                bCreateReactionGroup = true;
            }

            mds = measurements
                .Where(m => m.HasResults && 
                            m.ResultType == MeasurementResultType.LINEAR_POINT &&
                            m.Name == LinearResultType.LINEAR_POINT_LTD_LINEAR_LOAD_FZ.ToString())
                .ToList();
            if (mds.Count > 0)
            {
                ltd_physics = new List<SdxData.EPhysical>();
                // Reuses the bar measure list when the linear block ran, so both measures land in
                // one I_VG_LTD_BAR group. For example, two linear matches and one point match give
                // a group of two measures holding two entries and one entry.
                ltd_measures ??= new List<KeyValuePair<SdxData.EMeasure, List<SdxData.EPhysical>>>();
                foreach(MeasurementDescription md in mds)
                {
                    ltd_physics.Add(SdxData.EPhysical.I_LTD_POINT_LOAD_BAR_FZ);
                }
                ltd_measures.Add(new(SdxData.EMeasure.I_UT_LTD_CONCENTRATED_BAR, ltd_physics));
                bCreateReactionGroup = true;
            }

            if (bCreateReactionGroup)
            {
                // Added once when either bar kind matched, or both.
                data.Add(new(SdxData.EGroup.I_VG_LTD_BAR, ltd_measures));
            }
            // Reset so the surface group depends only on surface matches.
            bCreateReactionGroup = false;

            mds = measurements
                .Where(m => m.HasResults &&
                            m.ResultType == MeasurementResultType.SURFACE &&
                            m.Name == SurfaceResultType.SURFACE_LTD_SURFACE_LOAD_FZ.ToString())
                .ToList();
            if (mds.Count > 0)
            {
                // A fresh list is needed because the previous one may already belong to the bar
                // group in data.
                ltd_measures = new();
                ltd_physics = new();
                foreach (MeasurementDescription md in mds)
                {
                    ltd_physics.Add(SdxData.EPhysical.I_LTD_LOAD_SURF_FZ);
                }
                ltd_measures.Add(new(SdxData.EMeasure.I_UT_LTD_LINEAR_SURFACE, ltd_physics));
                bCreateReactionGroup = true;
            }

            mds = measurements
                .Where(m => m.HasResults &&
                            m.ResultType == MeasurementResultType.POINT &&
                            m.Name == SurfaceResultType.SURFACE_POINT_LTD_SURFACE_LOAD_FZ.ToString())
                .ToList();
            if (mds.Count > 0)
            {
                // When the surface line block did not run, ltd_measures may still be the list
                // inside the bar group, so a new list keeps point entries out of it.
                if (!bCreateReactionGroup) ltd_measures = new();
                ltd_physics = new();
                foreach (MeasurementDescription md in mds)
                {
                    ltd_physics.Add(SdxData.EPhysical.I_LTD_POINT_LOAD_SURF_FZ);
                }
                ltd_measures.Add(new(SdxData.EMeasure.I_UT_LTD_CONCENTRATED_SURFACE, ltd_physics));
                bCreateReactionGroup = true;
            }

            if (bCreateReactionGroup)
            {
                data.Add(new(SdxData.EGroup.I_VG_LTD_SURF, ltd_measures));
            }

            // Reset so the reaction group depends only on reaction matches.
            bCreateReactionGroup = false;

            mds = measurements
                .Where(m => m.HasResults && 
                            m.ResultType == MeasurementResultType.LINEAR &&
                            m.Name == LinearResultType.LINEAR_LTD_REACTION_FZ.ToString())
                .ToList();
            if (mds.Count > 0)
            {
                // A new list again, since the previous one may be held by the surface or bar group
                // in data.
                ltd_measures = new();
                ltd_physics = new();
                foreach (MeasurementDescription md in mds)
                {
                    ltd_physics.Add(SdxData.EPhysical.I_LTD_REACTIONS_LINEAR);
                }
                ltd_measures.Add(new(SdxData.EMeasure.I_UT_LTD_LINEAR_REACTIONS, ltd_physics));
                bCreateReactionGroup = true;
            }
            
            // Both CONCENTRATED and POINT measurements must carry the point reaction name to match.
            mds = measurements
                .Where(m => m.HasResults && 
                            (m.ResultType == MeasurementResultType.CONCENTRATED || 
                            m.ResultType == MeasurementResultType.POINT) &&
                            m.Name == SurfaceResultType.SURFACE_POINT_LTD_REACTION_FZ.ToString()
                )
                .ToList();
            if (mds.Count > 0)
            {
                // Keeps the linear reaction measure in the same list when that block ran, so both
                // measures end up in one I_VG_LTD_REACTIONS group.
                if (!bCreateReactionGroup) ltd_measures = new();
                ltd_physics = new();
                // Unlike the other blocks, this adds a single I_LTD_REACTIONS_POINT entry however
                // many descriptions match.
                ltd_physics.Add(SdxData.EPhysical.I_LTD_REACTIONS_POINT);
                ltd_measures.Add(new(SdxData.EMeasure.I_UT_LTD_CONCENTRATED_REACTIONS, ltd_physics));
                bCreateReactionGroup = true;
            }

            if (bCreateReactionGroup)
            {
                data.Add(new(SdxData.EGroup.I_VG_LTD_REACTIONS, ltd_measures));
            }

            mds = measurements
                .Where(m => m.HasResults && 
                            m.ResultType == MeasurementResultType.LINEAR &&
                            m.Name == LinearResultType.LINEAR_LTD_REDUCTION_PERCENTAGE.ToString())
                .ToList();
            // This group does not use the flag. It is added at once with two measures, percentage
            // and factor, each holding one physical entry, whatever the number of matches.
            if (mds.Count > 0)
            {
                ltd_physics = new() { SdxData.EPhysical.I_LTD_REDUCTION_PERCENTAGE };
                ltd_measures = new();
                ltd_measures.Add(new(SdxData.EMeasure.I_UT_LTD_REDUCTION_PERCENTAGE, ltd_physics));
                ltd_physics = new() { SdxData.EPhysical.I_LTD_REDUCTION_FACTORS };
                ltd_measures.Add(new(SdxData.EMeasure.I_UT_LTD_REDUCTION_FACTOR, ltd_physics));
                data.Add(new(SdxData.EGroup.I_VG_LTD_LIVE_LOAD_REDUCTION, ltd_measures));
            }
        }
    }
}
