/*
 * Turns Revit results-builder measurement descriptions into a three-level tree of SDX identifiers.
 * The top level is a group (reactions, bar, surface, deformation, other or reinforcement), under
 * it a measure, and under that the physical components of the measure. Each public method appends
 * zero or more group entries to the caller's data list and never clears it, so the caller's call
 * order sets the group order. Most matching compares MeasurementDescription.Name with a
 * LinearResultType or SurfaceResultType member's ToString, so only exact member names are
 * recognised. Unmatched names are skipped.
 */
using System.Linq;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ResultsBuilder;

namespace ResultsExplorer.Sdx
{
    /// <summary>
    /// A sdx class to keep the header
    /// </summary>
    public partial class SdxHeader : SdxMultiFormatItem
    {
        /// <summary>
        /// Gets a tree structure view of the static analysis results available
        /// </summary>
        /// <param name="data">The tree structure data</param>
        /// <param name="measurements">A set of measurements</param>
        public void GetTreeForStaticAnalysis(
            List<KeyValuePair<SdxData.EGroup, List<KeyValuePair<SdxData.EMeasure, List<SdxData.EPhysical>>>>> data,
            ICollection<MeasurementDescription> measurements)
        {
            // a list of the node results
            List<KeyValuePair<SdxData.EMeasure, List<SdxData.EPhysical>>> nodeMeasurementList = null;
            // Reassigned for each nodal measure below. Each time it is bound to a fresh list, so
            // reassigning it never alters lists already stored in nodeMeasurementList.
            List<SdxData.EPhysical> nodeResultList = null;
            // Only measurements that report HasResults and have the NodalResult type enter this
            // first pass. Line and surface reactions are picked up by the fallback pass further
            // down.
            List<MeasurementDescription> nodeMeasurement = measurements.Where(m => m.HasResults && m.ResultType == MeasurementResultType.NodalResult).ToList();
            // The four flags record which nodal measures were emitted. The fallback pass reads the
            // force and moment flags so it does not add a second force or moment measure. The
            // reactions group is added only when at least one flag ends up true.
            var nodeFlagForce = false;
            var nodeFlagMoment = false;
            var nodeFlagDisplacement = false;
            var nodeFlagRotation = false;
            // When no nodal measurement qualifies, nodeMeasurementList stays null here, and the
            // fallback pass creates it only if it has something to add.
            if (nodeMeasurement.Count > 0)
            {
                nodeMeasurementList = new List<KeyValuePair<SdxData.EMeasure, List<SdxData.EPhysical>>>();
                foreach (MeasurementDescription md in nodeMeasurement)
                {
                    // Result types: Node results
                    switch (md.Name)
                    {
                        // Nodal measurements are matched by literal name strings rather than enum
                        // names. Each recognised name yields one measure with its X, Y and Z
                        // components in that order. Two measurements with the same name would add
                        // two identical measures.
                        case "Force":
                            nodeResultList = new List<SdxData.EPhysical>();
                            nodeResultList.Add(SdxData.EPhysical.I_EVT_REACTION_FX);
                            nodeResultList.Add(SdxData.EPhysical.I_EVT_REACTION_FY);
                            nodeResultList.Add(SdxData.EPhysical.I_EVT_REACTION_FZ);
                            nodeMeasurementList.Add(new KeyValuePair<SdxData.EMeasure, List<SdxData.EPhysical>>(SdxData.EMeasure.I_UT_REACTION_FORCE, nodeResultList));
                            // Setting this flag switches off the force half of the linear/surface
                            // reaction fallback below.
                            nodeFlagForce = true;
                            break;
                        case "Moment":
                            nodeResultList = new List<SdxData.EPhysical>();
                            nodeResultList.Add(SdxData.EPhysical.I_EVT_REACTION_MX);
                            nodeResultList.Add(SdxData.EPhysical.I_EVT_REACTION_MY);
                            nodeResultList.Add(SdxData.EPhysical.I_EVT_REACTION_MZ);
                            nodeMeasurementList.Add(new KeyValuePair<SdxData.EMeasure, List<SdxData.EPhysical>>(SdxData.EMeasure.I_UT_REACTION_MOMENT, nodeResultList));
                            // Setting this flag switches off the moment half of the fallback
                            // below.
                            nodeFlagMoment = true;
                            break;
                        case "Displacement":
                            nodeResultList = new List<SdxData.EPhysical>();
                            nodeResultList.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_UX);
                            nodeResultList.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_UY);
                            nodeResultList.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_UZ);
                            nodeMeasurementList.Add(new KeyValuePair<SdxData.EMeasure, List<SdxData.EPhysical>>(SdxData.EMeasure.I_UT_DISPLACEMENT, nodeResultList));
                            // Nodal displacement sets only its own flag and never touches
                            // resultDisplacement, so on its own it does not produce the
                            // deformation group at the end.
                            nodeFlagDisplacement = true;
                            break;
                        case "Rotation":
                            nodeResultList = new List<SdxData.EPhysical>();
                            nodeResultList.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_RX);
                            nodeResultList.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_RY);
                            nodeResultList.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_RZ);
                            nodeMeasurementList.Add(new KeyValuePair<SdxData.EMeasure, List<SdxData.EPhysical>>(SdxData.EMeasure.I_UT_ROTATION, nodeResultList));
                            nodeFlagRotation = true;
                            break;
                        // Any other nodal name adds nothing and sets no flag. If every name is
                        // unknown, the list stays empty and the reactions group is skipped unless
                        // the fallback fills it.
                        default:
                            break; // measurement type is not supported for EXC
                    }
                }
            }

            // If there are no node results, sometimes they are hidden on surface and bar measurements
            nodeMeasurement = measurements.Where(m => m.HasResults && (m.ResultType == MeasurementResultType.LinearReaction || m.ResultType == MeasurementResultType.SurfaceReaction)).ToList();
            // This pass runs whether or not the nodal pass found anything. The force and moment
            // flags, not the earlier count, decide which parts take effect. Displacement and
            // rotation have no fallback here.
            if (nodeMeasurement.Count > 0)
            {
                // Rebinding nodeResultList to a new list leaves any nodal force list stored
                // earlier untouched. This list collects force components from linear and surface
                // reactions.
                nodeResultList = new List<SdxData.EPhysical>();
                List<SdxData.EPhysical> nodeResultListMoment = new List<SdxData.EPhysical>();
                foreach (MeasurementDescription md in nodeMeasurement)
                {
                    // Each measurement is tested against both the linear and the surface name for
                    // each axis. Components are appended in arrival order, so inputs
                    // ReactionForceZ then ReactionForceX give [FZ, FX]. A name carried by two
                    // measurements is appended twice.
                    if (!nodeFlagForce)
                    {
                        // Result types: Node results
                        if (md.Name == LinearResultType.ReactionForceX.ToString() ||
                            md.Name == SurfaceResultType.ReactionForceX.ToString())
                            nodeResultList.Add(SdxData.EPhysical.I_EVT_REACTION_FX);
                        else if (md.Name == LinearResultType.ReactionForceY.ToString() ||
                            md.Name == SurfaceResultType.ReactionForceY.ToString())
                            nodeResultList.Add(SdxData.EPhysical.I_EVT_REACTION_FY);
                        else if (md.Name == LinearResultType.ReactionForceZ.ToString() ||
                            md.Name == SurfaceResultType.ReactionForceZ.ToString())
                            nodeResultList.Add(SdxData.EPhysical.I_EVT_REACTION_FZ);
                    }

                    // The moment test runs independently of the force test above, so one pass over
                    // the measurements can fill both lists. A name matching neither adds nothing.
                    if (!nodeFlagMoment)
                    {
                        // Result types: Node results
                        if (md.Name == LinearResultType.ReactionMomentX.ToString() ||
                            md.Name == SurfaceResultType.ReactionMomentX.ToString())
                            nodeResultListMoment.Add(SdxData.EPhysical.I_EVT_REACTION_MX);
                        else if (md.Name == LinearResultType.ReactionMomentY.ToString() ||
                            md.Name == SurfaceResultType.ReactionMomentY.ToString())
                            nodeResultListMoment.Add(SdxData.EPhysical.I_EVT_REACTION_MY);
                        else if (md.Name == LinearResultType.ReactionMomentZ.ToString() ||
                            md.Name == SurfaceResultType.ReactionMomentZ.ToString())
                            nodeResultListMoment.Add(SdxData.EPhysical.I_EVT_REACTION_MZ);
                    }
                }

                // Needed when the first pass found no nodal measurements and left the list null.
                if (nodeMeasurementList == null)
                    nodeMeasurementList = new List<KeyValuePair<SdxData.EMeasure, List<SdxData.EPhysical>>>();

                // A measure is added only if at least one component matched. Setting the flag here
                // is what lets the reactions group be emitted when no nodal Force measurement
                // existed. Within this pass, force is placed before moment.
                if (nodeResultList.Count > 0)
                {
                    nodeMeasurementList.Add(new KeyValuePair<SdxData.EMeasure, List<SdxData.EPhysical>>(SdxData.EMeasure.I_UT_REACTION_FORCE, nodeResultList));
                    nodeFlagForce = true;
                }

                if (nodeResultListMoment.Count > 0)
                {
                    nodeMeasurementList.Add(new KeyValuePair<SdxData.EMeasure, List<SdxData.EPhysical>>(SdxData.EMeasure.I_UT_REACTION_MOMENT, nodeResultListMoment));
                    nodeFlagMoment = true;
                }
            }

            // add node measurements to result
            if (nodeFlagForce || nodeFlagMoment || nodeFlagDisplacement || nodeFlagRotation)
                data.Add(new KeyValuePair<SdxData.EGroup, List<KeyValuePair<SdxData.EMeasure, List<SdxData.EPhysical>>>>(SdxData.EGroup.I_VG_REACTIONS, nodeMeasurementList));

            //**********************************

            // a list of the bar results
            var resultDisplacement = false;
            // The six bar lists exist even when there are no bar results, and each gathers the
            // components of one bar measure. The if/else chain below decides which list a name
            // goes to.
            List<SdxData.EPhysical> barResultListForce = new List<SdxData.EPhysical>();
            List<SdxData.EPhysical> barResultListMoment = new List<SdxData.EPhysical>();
            List<SdxData.EPhysical> barResultListDisplacement = new List<SdxData.EPhysical>();
            List<SdxData.EPhysical> barResultListRotation = new List<SdxData.EPhysical>();
            List<SdxData.EPhysical> barResultListStrain = new List<SdxData.EPhysical>();
            List<SdxData.EPhysical> barResultListSpringReaction = new List<SdxData.EPhysical>();

            var barMeasurementList = new List<KeyValuePair<SdxData.EMeasure, List<SdxData.EPhysical>>>();
            // Bar results are selected by the BarResult type and HasResults. Line reaction
            // measurements were already consumed by the fallback pass above.
            var barMeasurement = measurements.Where(m => m.HasResults && m.ResultType == MeasurementResultType.BarResult).ToList();
            if (barMeasurement.Count > 0)
            {
                barMeasurementList = new List<KeyValuePair<SdxData.EMeasure, List<SdxData.EPhysical>>>();
                // Each measurement lands in at most one list through a single if/else chain, and
                // each branch's trailing comment gives the component's short symbol. Names that
                // match nothing reach continue and are dropped.
                foreach (MeasurementDescription md in barMeasurement)
                {
                    // Result types: Bar force results
                    if (md.Name == LinearResultType.ForceX.ToString()) // Fx
                        barResultListForce.Add(SdxData.EPhysical.I_EVT_FORCE_BAR_FX);
                    else if (md.Name == LinearResultType.ForceY.ToString()) // Fy
                        barResultListForce.Add(SdxData.EPhysical.I_EVT_FORCE_BAR_FY);
                    else if (md.Name == LinearResultType.ForceZ.ToString()) // Fz
                        barResultListForce.Add(SdxData.EPhysical.I_EVT_FORCE_BAR_FZ);

                    // Result types: Bar moment results
                    else if (md.Name == LinearResultType.TorqueMx.ToString()) // Mx
                        barResultListMoment.Add(SdxData.EPhysical.I_EVT_FORCE_BAR_MX);
                    else if (md.Name == LinearResultType.BendingMomentY.ToString()) // My
                        barResultListMoment.Add(SdxData.EPhysical.I_EVT_FORCE_BAR_MY);
                    else if (md.Name == LinearResultType.BendingMomentZ.ToString()) // Mz
                        barResultListMoment.Add(SdxData.EPhysical.I_EVT_FORCE_BAR_MZ);

                    // Result types: Bar displacement results
                    else if (md.Name == LinearResultType.DisplacementX.ToString()) // Ux
                        barResultListDisplacement.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_BAR_UX);
                    else if (md.Name == LinearResultType.DisplacementY.ToString()) // Uy
                        barResultListDisplacement.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_BAR_UY);
                    else if (md.Name == LinearResultType.DisplacementZ.ToString()) // Uz
                        barResultListDisplacement.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_BAR_UZ);

                    // Result types: Bar rotation results
                    else if (md.Name == LinearResultType.RotationRX.ToString()) // Rx
                        barResultListRotation.Add(SdxData.EPhysical.I_EVT_ROTATION_BAR_RX);
                    else if (md.Name == LinearResultType.RotationRY.ToString()) // Ry
                        barResultListRotation.Add(SdxData.EPhysical.I_EVT_ROTATION_BAR_RY);
                    else if (md.Name == LinearResultType.RotationRZ.ToString()) // Rz
                        barResultListRotation.Add(SdxData.EPhysical.I_EVT_ROTATION_BAR_RZ);

                    // Result types: Bar strain results
                    else if (md.Name == LinearResultType.MaximumTopFiberStress.ToString()) // Smax
                        barResultListStrain.Add(SdxData.EPhysical.I_EVT_STRESS_BAR_SMAX);
                    else if (md.Name == LinearResultType.MinimumBottomFiberStress.ToString()) // Smin
                        barResultListStrain.Add(SdxData.EPhysical.I_EVT_STRESS_BAR_SMIN);
                    // Result types: Bar strain results (INV results)
                    else if (md.Name == LinearResultType.MaximumBendingStressMy.ToString()) // SmaxMy
                    {
                        barResultListStrain.Add(SdxData.EPhysical.I_EVT_STRESS_BAR_SMAX_MY);
                    }
                    else if (md.Name == LinearResultType.MaximumBendingStressMz.ToString()) // SmaxMz
                    {
                        barResultListStrain.Add(SdxData.EPhysical.I_EVT_STRESS_BAR_SMAX_MZ);
                    }
                    else if (md.Name == LinearResultType.MinimumBendingStressMy.ToString()) // SminMy
                    {
                        barResultListStrain.Add(SdxData.EPhysical.I_EVT_STRESS_BAR_SMIN_MY);
                    }
                    else if (md.Name == LinearResultType.MinimumBendingStressMz.ToString()) // SminMz
                    {
                        barResultListStrain.Add(SdxData.EPhysical.I_EVT_STRESS_BAR_SMIN_MZ);
                    }

                    else if (md.Name == LinearResultType.MaximumShearStressY.ToString()) // MaximumShearForceY
                    {
                        barResultListStrain.Add(SdxData.EPhysical.I_EVT_STRESS_BAR_SHEAR_Y);
                    }
                    else if (md.Name == LinearResultType.MaximumShearStressZ.ToString()) // MaximumShearForceZ
                    {
                        barResultListStrain.Add(SdxData.EPhysical.I_EVT_STRESS_BAR_SHEAR_Z);
                    }
                    else if (md.Name == LinearResultType.MaximumAxialStressYZ.ToString()) // MaximumAxialStressFX
                    {
                        barResultListStrain.Add(SdxData.EPhysical.I_EVT_STRESS_BAR_SFX);
                    }

                    else if (md.Name == LinearResultType.ReactionForceKy.ToString()) // Spring reaction force Ky
                        barResultListSpringReaction.Add(SdxData.EPhysical.I_BAR_REACTION_KY);
                    else if (md.Name == LinearResultType.ReactionForceKz.ToString()) // Spring reaction force Kz
                        barResultListSpringReaction.Add(SdxData.EPhysical.I_BAR_REACTION_KZ);

                    else
                        continue; // measurement type is not supported for EXC
                }

                // Measures are appended in a fixed order: force, moment, displacement, rotation,
                // stress, spring reaction. Input order does not change this, but components keep
                // arrival order within a measure, and empty lists are skipped. For example, only
                // ForceX and BendingMomentZ give [(I_UT_FORCE,[FX]), (I_UT_MOMENT,[MZ])].
                if (barResultListForce.Count > 0)
                {
                    barMeasurementList.Add(new KeyValuePair<SdxData.EMeasure, List<SdxData.EPhysical>>(SdxData.EMeasure.I_UT_FORCE, barResultListForce));
                }
                if (barResultListMoment.Count > 0)
                {
                    barMeasurementList.Add(new KeyValuePair<SdxData.EMeasure, List<SdxData.EPhysical>>(SdxData.EMeasure.I_UT_MOMENT, barResultListMoment));
                }
                if (barResultListDisplacement.Count > 0)
                {
                    barMeasurementList.Add(new KeyValuePair<SdxData.EMeasure, List<SdxData.EPhysical>>(SdxData.EMeasure.I_UT_BAR_DISPLACEMENT, barResultListDisplacement));
                    // Only bar displacement, not bar rotation, marks deformation as available for
                    // the final group.
                    resultDisplacement = true;
                }
                if (barResultListRotation.Count > 0)
                {
                    barMeasurementList.Add(new KeyValuePair<SdxData.EMeasure, List<SdxData.EPhysical>>(SdxData.EMeasure.I_UT_ROTATION, barResultListRotation));
                }
                // The stress measure holds every stress-related component matched above, including
                // the fibre, bending, shear and axial entries, in arrival order.
                if (barResultListStrain.Count > 0)
                {
                    barMeasurementList.Add(new KeyValuePair<SdxData.EMeasure, List<SdxData.EPhysical>>(SdxData.EMeasure.I_UT_STRESS, barResultListStrain));
                }
                // Spring reactions Ky and Kz go under I_UT_OTHER_BAR, the same measure that
                // GetTreeForArbitraryResults uses for arbitrary bar results.
                if (barResultListSpringReaction.Count > 0)
                {
                    barMeasurementList.Add(new KeyValuePair<SdxData.EMeasure, List<SdxData.EPhysical>>(SdxData.EMeasure.I_UT_OTHER_BAR, barResultListSpringReaction));
                }

                // The bar group is added whenever at least one bar measurement with results
                // exists. If none of the names matched, its measure list is empty.
                data.Add(new KeyValuePair<SdxData.EGroup, List<KeyValuePair<SdxData.EMeasure, List<SdxData.EPhysical>>>>(SdxData.EGroup.I_VG_RESULT_BAR, barMeasurementList));
            }

            //**********************************

            // a list of the surface results
            var surfaceMeasurementList = new List<KeyValuePair<SdxData.EMeasure, List<SdxData.EPhysical>>>();
            // Surface results follow the bar pattern: filter by the SurfaceResult type and
            // HasResults, sort the components by name, then append the non-empty measures.
            var surfaceMeasurement = measurements.Where(m => m.HasResults && m.ResultType == MeasurementResultType.SurfaceResult).ToList();
            if (surfaceMeasurement.Count > 0)
            {
                surfaceMeasurementList = new List<KeyValuePair<SdxData.EMeasure, List<SdxData.EPhysical>>>();
                List<SdxData.EPhysical> surfaceResultListForce = new List<SdxData.EPhysical>();
                List<SdxData.EPhysical> surfaceResultListMoment = new List<SdxData.EPhysical>();
                List<SdxData.EPhysical> surfaceResultListDisplacement = new List<SdxData.EPhysical>();
                List<SdxData.EPhysical> surfaceResultListStrain = new List<SdxData.EPhysical>();

                // Unlike the bar chain there is no final else, so unmatched surface names fall
                // through and add nothing.
                foreach (MeasurementDescription md in surfaceMeasurement)
                {
                    // Result types: Surface force results
                    if (md.Name == SurfaceResultType.MembraneForceXX.ToString()) // Nxx
                        surfaceResultListForce.Add(SdxData.EPhysical.I_FRT_DETAILED_NXX);
                    else if (md.Name == SurfaceResultType.MembraneForceXY.ToString()) // Nxy
                        surfaceResultListForce.Add(SdxData.EPhysical.I_FRT_DETAILED_NXY);
                    else if (md.Name == SurfaceResultType.MembraneForceYY.ToString()) // Nyy
                        surfaceResultListForce.Add(SdxData.EPhysical.I_FRT_DETAILED_NYY);
                    else if (md.Name == SurfaceResultType.ShearForceX.ToString()) // Qx
                        surfaceResultListForce.Add(SdxData.EPhysical.I_FRT_DETAILED_QXX);
                    else if (md.Name == SurfaceResultType.ShearForceY.ToString()) // Qy
                        surfaceResultListForce.Add(SdxData.EPhysical.I_FRT_DETAILED_QYY);

                    // Result types: Surface moment results
                    else if (md.Name == SurfaceResultType.BendingMomentXX.ToString()) // Mxx
                        surfaceResultListMoment.Add(SdxData.EPhysical.I_FRT_DETAILED_MXX);
                    else if (md.Name == SurfaceResultType.BendingMomentYY.ToString()) // Myy
                        surfaceResultListMoment.Add(SdxData.EPhysical.I_FRT_DETAILED_MYY);
                    else if (md.Name == SurfaceResultType.BendingMomentXY.ToString()) // Mxy
                        surfaceResultListMoment.Add(SdxData.EPhysical.I_FRT_DETAILED_MXY);

                    // Result types: Surface displacement results
                    else if (md.Name == SurfaceResultType.DisplacementX.ToString()) // Ux
                        surfaceResultListDisplacement.Add(SdxData.EPhysical.I_FRT_DISPLACEMENT_NODE_UX);
                    else if (md.Name == SurfaceResultType.DisplacementY.ToString()) // Uy
                        surfaceResultListDisplacement.Add(SdxData.EPhysical.I_FRT_DISPLACEMENT_NODE_UY);
                    else if (md.Name == SurfaceResultType.DisplacementZ.ToString()) // Uz
                        surfaceResultListDisplacement.Add(SdxData.EPhysical.I_FRT_DISPLACEMENT_NODE_UZ);

                    // Result types: Surface strain results
                    else if (md.Name == SurfaceResultType.StressXX.ToString()) // Sxx
                        surfaceResultListStrain.Add(SdxData.EPhysical.I_FRT_DETAILED_SXX);
                    else if (md.Name == SurfaceResultType.StressYY.ToString()) // Syy
                        surfaceResultListStrain.Add(SdxData.EPhysical.I_FRT_DETAILED_SYY);
                    else if (md.Name == SurfaceResultType.StressXY.ToString()) // Sxy
                        surfaceResultListStrain.Add(SdxData.EPhysical.I_FRT_DETAILED_SXY);
                    else if (md.Name == SurfaceResultType.TresSaXX.ToString()) // Txx
                        surfaceResultListStrain.Add(SdxData.EPhysical.I_FRT_DETAILED_TXX);
                    else if (md.Name == SurfaceResultType.TresSaYY.ToString()) // Tyy
                        surfaceResultListStrain.Add(SdxData.EPhysical.I_FRT_DETAILED_TYY);
                }

                // Measures here are appended as force, moment, stress, then displacement, which is
                // not the order of the matching chain above.
                if (surfaceResultListForce.Count > 0)
                {
                    surfaceMeasurementList.Add(new KeyValuePair<SdxData.EMeasure, List<SdxData.EPhysical>>(SdxData.EMeasure.I_UT_LINEAR_FORCE, surfaceResultListForce));
                }
                if (surfaceResultListMoment.Count > 0)
                {
                    surfaceMeasurementList.Add(new KeyValuePair<SdxData.EMeasure, List<SdxData.EPhysical>>(SdxData.EMeasure.I_UT_LINEAR_MOMENT, surfaceResultListMoment));
                }
                if (surfaceResultListStrain.Count > 0)
                { 
                    surfaceMeasurementList.Add(new KeyValuePair<SdxData.EMeasure, List<SdxData.EPhysical>>(SdxData.EMeasure.I_UT_STRESS, surfaceResultListStrain));
                }
                // Surface displacement feeds the same resultDisplacement flag as bar displacement,
                // so either one is enough to produce the deformation group.
                if (surfaceResultListDisplacement.Count > 0)
                {
                    surfaceMeasurementList.Add(new KeyValuePair<SdxData.EMeasure, List<SdxData.EPhysical>>(SdxData.EMeasure.I_UT_SURFACE_NODE_DISPLACEMENT, surfaceResultListDisplacement));
                    if (!resultDisplacement)
                        resultDisplacement = true;
                }

                // As with bars, the surface group is added for any surface measurement with
                // results, even if its measure list ended up empty.
                data.Add(new KeyValuePair<SdxData.EGroup, List<KeyValuePair<SdxData.EMeasure, List<SdxData.EPhysical>>>>(SdxData.EGroup.I_VG_RESULT_SURFACE, surfaceMeasurementList));
            }

            // Added last, after the reactions, bar and surface groups. It holds one
            // I_UT_DISPLACEMENT measure with the single I_RES_DEFORMATION component, not the
            // individual displacement components.
            if (resultDisplacement) // deformation is available for visibility / filter
            {
                data.Add(new KeyValuePair<SdxData.EGroup, List<KeyValuePair<SdxData.EMeasure, List<SdxData.EPhysical>>>>(SdxData.EGroup.I_VG_RESULT_DEFORMATION,
                    new List<KeyValuePair<SdxData.EMeasure, List<SdxData.EPhysical>>> {
                        new KeyValuePair<SdxData.EMeasure, List<SdxData.EPhysical>>(SdxData.EMeasure.I_UT_DISPLACEMENT, new List<SdxData.EPhysical> { SdxData.EPhysical.I_RES_DEFORMATION })
                    }));
            }
        }

        /// <summary>
        /// Gets a tree structure view of the arbitrary results available
        /// </summary>
        /// <param name="otherMeasurementsNode">Collection of measurements of node</param>
        /// <param name="otherMeasurementsBar">Collection of measurements of bar</param>
        /// <param name="otherMeasurementsSurface">Collection of measurements of surface</param>
        /// <param name="data">The tree structure data</param>
        public void GetTreeForArbitraryResults(
            IList<MeasurementDescription> otherMeasurementsNode,
            IList<MeasurementDescription> otherMeasurementsBar,
            IList<MeasurementDescription> otherMeasurementsSurface,
            List<KeyValuePair<SdxData.EGroup, List<KeyValuePair<SdxData.EMeasure, List<SdxData.EPhysical>>>>> data)
        {
            // Stays null when all three inputs are empty. In that case every result list stays
            // empty and the final add is skipped, so the null list is never dereferenced.
            List<KeyValuePair<SdxData.EMeasure, List<SdxData.EPhysical>>> otherMeasurementList = null;
            List<SdxData.EPhysical> barResultList = new List<SdxData.EPhysical>();
            List<SdxData.EPhysical> surfaceResultList = new List<SdxData.EPhysical>();
            List<SdxData.EPhysical> nodeResultList = new List<SdxData.EPhysical>();

            // The list is created if any of the three collections has entries, so it exists
            // whenever one of the Add calls below can run.
            if ((otherMeasurementsBar.Count > 0 || otherMeasurementsSurface.Count > 0) || (otherMeasurementsNode.Count > 0))
                otherMeasurementList = new List<KeyValuePair<SdxData.EMeasure, List<SdxData.EPhysical>>>();

            // Names and result types are not inspected, and HasResults is not checked. Each bar
            // measurement adds one identical I_RES_OTHER_BAR value, so the list length equals the
            // number of bar measurements.
            if (otherMeasurementsBar.Count > 0)
            {
                foreach (MeasurementDescription md in otherMeasurementsBar)
                {
                    // Result types: Bar and span results
                    barResultList.Add(SdxData.EPhysical.I_RES_OTHER_BAR);
                }
            }
            // Surface entries work the same way, with one I_RES_OTHER_SURF per measurement.
            if (otherMeasurementsSurface.Count > 0)
            {
                foreach (MeasurementDescription md in otherMeasurementsSurface)
                {
                    // Result types: Surface results
                    surfaceResultList.Add(SdxData.EPhysical.I_RES_OTHER_SURF);
                }
            }
            // Node entries add one I_RES_OTHER_NODE each.
            if (otherMeasurementsNode.Count > 0)
            {
                foreach (MeasurementDescription md in otherMeasurementsNode)
                {
                    // Result types: Node results
                    nodeResultList.Add(SdxData.EPhysical.I_RES_OTHER_NODE);
                }
            }

            // Measures are appended node, bar, surface, whatever the parameter order. For example,
            // two bar entries and one node entry give [(I_UT_OTHER_VECTOR,[OTHER_NODE]),
            // (I_UT_OTHER_BAR,[OTHER_BAR, OTHER_BAR])].
            if (nodeResultList.Count > 0)
                otherMeasurementList.Add(new KeyValuePair<SdxData.EMeasure, List<SdxData.EPhysical>>(SdxData.EMeasure.I_UT_OTHER_VECTOR, nodeResultList));

            if (barResultList.Count > 0)
                otherMeasurementList.Add(new KeyValuePair<SdxData.EMeasure, List<SdxData.EPhysical>>(SdxData.EMeasure.I_UT_OTHER_BAR, barResultList));

            if (surfaceResultList.Count > 0)
                otherMeasurementList.Add(new KeyValuePair<SdxData.EMeasure, List<SdxData.EPhysical>>(SdxData.EMeasure.I_UT_OTHER_SURFACE, surfaceResultList));

            // The I_VG_OTHER group is appended only if at least one measure was produced.
            if (nodeResultList.Count > 0 || barResultList.Count > 0 || surfaceResultList.Count > 0)
                data.Add(new KeyValuePair<SdxData.EGroup, List<KeyValuePair<SdxData.EMeasure, List<SdxData.EPhysical>>>>(SdxData.EGroup.I_VG_OTHER, otherMeasurementList));
        }

        /// <summary>
        /// Gets a tree structure view of the reinforcement results available
        /// </summary>
        /// <param name="measurementsBar">Collection of measurements of bar</param>
        /// <param name="measurementsSurf">Collection of measurements of surface</param>
        /// <param name="data">The tree structure data</param>
        public void GetTreeForReinforcement(IList<MeasurementDescription> measurementsBar, IList<MeasurementDescription> measurementsSurf, List<KeyValuePair<SdxData.EGroup, List<KeyValuePair<SdxData.EMeasure, List<SdxData.EPhysical>>>>> data)
        {
            // Stays null when there are no bar measurements, and the surface branch creates it on
            // demand.
            List<KeyValuePair<SdxData.EMeasure, List<SdxData.EPhysical>>> reinforcementMeasurementList = null;
            // This list exists even when the bar branch does not run, because the final condition
            // reads its count.
            List<SdxData.EPhysical> reinforcementResultList = new List<SdxData.EPhysical>();
            // Bar reinforcement names are matched against five LinearResultType members.
            // HasResults is not checked, and unmatched names add nothing.
            if (measurementsBar.Count > 0)
            {
                reinforcementMeasurementList = new List<KeyValuePair<SdxData.EMeasure, List<SdxData.EPhysical>>>();
                foreach (MeasurementDescription md in measurementsBar)
                {
                    // Result types: Bar results
                    if (md.Name == LinearResultType.ReinforcementAreaBottom.ToString()) // ReinforcementAreaBottom
                        reinforcementResultList.Add(SdxData.EPhysical.I_REINF_BAR_AS_BOTTOM);
                    else if (md.Name == LinearResultType.ReinforcementAreaTop.ToString()) // ReinforcementAreaTop
                        reinforcementResultList.Add(SdxData.EPhysical.I_REINF_BAR_AS_TOP);
                    else if (md.Name == LinearResultType.ReinforcementAreaLeft.ToString()) // ReinforcementAreaLeft
                        reinforcementResultList.Add(SdxData.EPhysical.I_REINF_BAR_AS_LEFT);
                    else if (md.Name == LinearResultType.ReinforcementAreaRight.ToString()) // ReinforcementAreaRight
                        reinforcementResultList.Add(SdxData.EPhysical.I_REINF_BAR_AS_RIGHT);
                    else if (md.Name == LinearResultType.ReinforcementTransverseDensity.ToString()) // ReinforcementTransverseDensity
                        reinforcementResultList.Add(SdxData.EPhysical.I_REINF_BAR_TRANS_DENSITY);
                }
                // If no bar name matched, no bar measure is added, even though the measure list
                // was created above.
                if (reinforcementResultList.Count > 0)
                {
                    reinforcementMeasurementList.Add(new KeyValuePair<SdxData.EMeasure, List<SdxData.EPhysical>>(SdxData.EMeasure.I_UT_REINF_AREA_BAR, reinforcementResultList));
                }
            }

            // Like the bar list, this list exists even when its branch does not run, because the
            // final condition reads its count.
            List<SdxData.EPhysical> reinforcementResultListSurface = new List<SdxData.EPhysical>();
            if (measurementsSurf.Count > 0)
            {
                // Needed when there were no bar measurements, which leaves the list null at this
                // point.
                if (reinforcementMeasurementList == null)
                    reinforcementMeasurementList = new List<KeyValuePair<SdxData.EMeasure, List<SdxData.EPhysical>>>();

                // The four SurfaceResultType area members are recognised, and their components
                // keep arrival order. Other names are ignored.
                foreach (MeasurementDescription md in measurementsSurf)
                {
                    // Result types: Surface results
                    if (md.Name == SurfaceResultType.AreaXBottom.ToString()) // Ax bottom
                        reinforcementResultListSurface.Add(SdxData.EPhysical.I_AREA_AX_BOTTOM);
                    else if (md.Name == SurfaceResultType.AreaXTop.ToString()) // Ax top
                        reinforcementResultListSurface.Add(SdxData.EPhysical.I_AREA_AX_TOP);
                    else if (md.Name == SurfaceResultType.AreaYBottom.ToString()) // Ay bottom
                        reinforcementResultListSurface.Add(SdxData.EPhysical.I_AREA_AY_BOTTOM);
                    else if (md.Name == SurfaceResultType.AreaYTop.ToString()) // Ay top
                        reinforcementResultListSurface.Add(SdxData.EPhysical.I_AREA_AY_TOP);
                }

                // The surface measure follows the bar measure, so with both present the list is
                // [(I_UT_REINF_AREA_BAR,...), (I_UT_REINF_AREA_SURFACE,...)].
                if (reinforcementResultListSurface.Count > 0)
                {
                    reinforcementMeasurementList.Add(new KeyValuePair<SdxData.EMeasure, List<SdxData.EPhysical>>(SdxData.EMeasure.I_UT_REINF_AREA_SURFACE, reinforcementResultListSurface));
                }
            }

            // The group is added only when some component matched. A positive count means its
            // branch ran and created reinforcementMeasurementList, so the value added is never
            // null. If measurements were given but none matched, the created list is not added.
            if (reinforcementResultList.Count > 0 || reinforcementResultListSurface.Count > 0)
                data.Add(new KeyValuePair<SdxData.EGroup, List<KeyValuePair<SdxData.EMeasure, List<SdxData.EPhysical>>>>(SdxData.EGroup.I_VG_RESULT_REINFORCEMENT, reinforcementMeasurementList));
        }
    }
}
