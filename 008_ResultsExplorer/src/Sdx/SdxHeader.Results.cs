/*
 * Builds the result header entries of an SdxHeader, one SdxResultInfo per physical quantity, from
 * Revit results-builder measurement descriptions. Each entry is keyed in Result by its IdPhysical,
 * the integer value of its SdxData.EPhysical code, and gets HasEnvelope and MeasureType from a
 * shared set of steps. Overloads that take a local ResultsPackage also query the package for
 * min/max values of the first load case and attach them as an SdxExtreme. Overloads that take a
 * remote ResultsPackageDescriptor register the same entries without extremes. Every method except
 * the deformation ones returns false on an empty measurement list and true otherwise; all reads of
 * LoadCase[0] expect at least one load case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.ResultsBuilder;
using Autodesk.Revit.DB.ResultsBuilder.RemoteResults;
using Autodesk.Revit.DB;

namespace ResultsExplorer.Sdx
{
    public partial class SdxHeader : SdxMultiFormatItem
    {
        #region Implementation methods

        /// <summary>
        /// Gives the largest displacement magnitude found on surfaces for one load case, as the
        /// length of the (X, Y, Z) displacement vector at each graph point. Because maxV starts at
        /// 0, the result is never negative, and it stays 0 when the package returns no graphs.
        /// </summary>
        public void GetMaxDeformationSurfaces(ElementId idRevitCase, ResultsPackage package, out double maxV)
        {
            maxV = 0;
            double maxx = 0;

            LineGraphParameters lineParameters = new LineGraphParameters(UnitsSystem.Metric);
            List<SurfaceResultType> list = new List<SurfaceResultType>();
            list.Add(SurfaceResultType.DisplacementX);
            list.Add(SurfaceResultType.DisplacementY);
            list.Add(SurfaceResultType.DisplacementZ);

            List<ElementId> listIds = new List<ElementId>();
            listIds.Add(idRevitCase);
            ICollection<ElementId> coll = package.ElementIds;
            // Requests the X, Y and Z displacement graphs of every element in the package for the
            // single case, so the graphs are read back as consecutive triples in X, Y, Z order.
            IList<SurfaceGraph> surfaceGraphs = package.GetSurfaceGraphs(coll,
                                                        listIds, list, new SurfaceGraphParameters(UnitsSystem.Metric));
            // The triple layout is only trusted when the count divides by 3; otherwise no point is
            // read and maxV stays 0.
            if (surfaceGraphs.Count % 3 == 0)
            {
                for (int j = 0; j < surfaceGraphs.Count; j++)
                {
                    // Only the first graph of each triple starts a vector, so j = 0, 3, 6 are used
                    // and the two graphs after each one supply the Y and Z values.
                    if (j % 3 == 0)
                    {
                        SurfaceGraph gRaphjX = surfaceGraphs[j];
                        SurfaceGraph gRaphjY = surfaceGraphs[j + 1];
                        SurfaceGraph gRaphjZ = surfaceGraphs[j + 2];

                        XYZ t = null;
                        // Points are counted on the X graph, and the same index is used to read
                        // the Y and Z graphs of the triple.
                        for (int pointIndex = 0; pointIndex < surfaceGraphs[j].Points.Count; pointIndex++)
                        {
                            // Example: values 3, 4 and 0 give a vector of length 5, which replaces
                            // maxV if it is larger.
                            t = new XYZ(gRaphjX.Values[pointIndex], gRaphjY.Values[pointIndex], gRaphjZ.Values[pointIndex]);
                            maxx = t.GetLength();
                            maxV = Math.Max(maxV, maxx);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds the bottom and top reaction or displacement codes for each known measurement name,
        /// without extremes. Entries whose id is already in Result are skipped, so a repeated name
        /// or a repeated call adds nothing twice.
        /// </summary>
        protected bool SetHeaderResultsForNodeEnvelope(IList<MeasurementDescription> measurements)
        {

            if (measurements.Count == 0) return false;
            foreach (MeasurementDescription m in measurements)
            {
                // A fresh list per measurement means an unknown name leaves it empty and adds no
                // entries.
                List<SdxData.EPhysical> listP = new List<SdxData.EPhysical>();
                switch (m.Name)
                {
                    case "Force":
                        listP.Add(SdxData.EPhysical.I_EVT_REACTION_FX_BOTTOM);
                        listP.Add(SdxData.EPhysical.I_EVT_REACTION_FX_TOP);
                        listP.Add(SdxData.EPhysical.I_EVT_REACTION_FY_BOTTOM);
                        listP.Add(SdxData.EPhysical.I_EVT_REACTION_FY_TOP);
                        listP.Add(SdxData.EPhysical.I_EVT_REACTION_FZ_BOTTOM);
                        listP.Add(SdxData.EPhysical.I_EVT_REACTION_FZ_TOP);

                        break;
                    case "Moment":
                        listP.Add(SdxData.EPhysical.I_EVT_REACTION_MX_BOTTOM);
                        listP.Add(SdxData.EPhysical.I_EVT_REACTION_MX_TOP);
                        listP.Add(SdxData.EPhysical.I_EVT_REACTION_MY_BOTTOM);
                        listP.Add(SdxData.EPhysical.I_EVT_REACTION_MY_TOP);
                        listP.Add(SdxData.EPhysical.I_EVT_REACTION_MZ_BOTTOM);
                        listP.Add(SdxData.EPhysical.I_EVT_REACTION_MZ_TOP);
                        break;
                    case "Displacement":
                        listP.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_UX_BOTTOM);
                        listP.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_UX_TOP);
                        listP.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_UY_BOTTOM);
                        listP.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_UY_TOP);
                        listP.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_UZ_BOTTOM);
                        listP.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_UZ_TOP);

                        break;
                    case "Rotation":
                        listP.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_RX_BOTTOM);
                        listP.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_RX_TOP);
                        listP.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_RY_BOTTOM);
                        listP.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_RY_TOP);
                        listP.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_RZ_BOTTOM);
                        listP.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_RZ_TOP);
                        break;
                }

                foreach (SdxData.EPhysical e in listP)
                {
                    int id = (int)e;
                    if (!(Result.Keys.Contains(id)))
                    {
                        SdxResultInfo result = SdxResultInfo.Create(Result);
                        result.Physical = e;
                        result.IdPhysical = id;
                        result.HasEnvelope = HasEnvelope(result.Physical);
                        result.MeasureType = (int)SdxData.PhysicalMeasure[result.Physical];
                        Result.Add(result);
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Adds one entry per X, Y, Z component of each known measurement and attaches that
        /// component's min/max for the first load case, queried from the package in the switch.
        /// </summary>
        protected bool SetHeaderResultsForNode(IList<MeasurementDescription> measurements, ResultsPackage package)
        {
            if (measurements.Count == 0) return false;


            List<SdxData.EPhysical> localList = new List<SdxData.EPhysical>();

            // min and max receive the minimum and maximum vectors of the most recent extremes query.
            // Each case refreshes them before the entries below read them, so components never mix
            // between measurements.
            XYZ min = new XYZ();
            XYZ max = new XYZ();
            // Only the first load case is queried and stamped on every extreme created here.
            SdxLoadCase lCase = LoadCase[0];
            foreach (MeasurementDescription m in measurements)
            {
                switch (m.Name)
                {
                    case "Force":
                        localList.Add(SdxData.EPhysical.I_EVT_REACTION_FX);
                        localList.Add(SdxData.EPhysical.I_EVT_REACTION_FY);
                        localList.Add(SdxData.EPhysical.I_EVT_REACTION_FZ);
                        // The reaction point code is added with the force components and takes the
                        // Z values in the component switch below.
                        localList.Add(SdxData.EPhysical.I_LTD_REACTIONS_POINT);
                        package.GetNodeResultsExtremes(new List<ElementId>() { lCase.Id }, NodeResultType.Force, out min, out max);
                        break;
                    case "Moment":
                        localList.Add(SdxData.EPhysical.I_EVT_REACTION_MX);
                        localList.Add(SdxData.EPhysical.I_EVT_REACTION_MY);
                        localList.Add(SdxData.EPhysical.I_EVT_REACTION_MZ);
                        package.GetNodeResultsExtremes(new List<ElementId>() { lCase.Id }, NodeResultType.Moment, out min, out max);
                        break;
                    case "Displacement":
                        localList.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_UX);
                        localList.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_UY);
                        localList.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_UZ);
                        package.GetNodeResultsExtremes(new List<ElementId>() { lCase.Id }, NodeResultType.Displacement, out min, out max);
                        break;
                    case "Rotation":
                        localList.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_RX);
                        localList.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_RY);
                        localList.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_RZ);
                        package.GetNodeResultsExtremes(new List<ElementId>() { lCase.Id }, NodeResultType.Rotation, out min, out max);
                        break;
                }
                // With an unknown name, localList is empty after the clear at the end of the last
                // iteration, so nothing is added and min and max are not touched.
                foreach (SdxData.EPhysical e in localList)
                {
                    SdxResultInfo result = SdxResultInfo.Create(Result);
                    result.Physical = e;
                    result.IdPhysical = (int)e;
                    result.HasEnvelope = HasEnvelope(result.Physical);
                    result.MeasureType = (int)SdxData.PhysicalMeasure[result.Physical];
                    
                    SdxExtreme ext = SdxExtreme.Create(result);
                    ext.IdLoadCase = lCase.Id;
                    // The component suffix chooses which coordinate of the extreme vectors to use:
                    // X codes read min.X/max.X, and likewise for Y and Z. For example, a force
                    // query with max (0, 0, 12) gives the FZ entry and the reaction point entry a
                    // Max of 12.
                    switch (e)
                    {
                        case SdxData.EPhysical.I_EVT_REACTION_FX:
                        case SdxData.EPhysical.I_EVT_REACTION_MX:
                        case SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_UX:
                        case SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_RX:
                            ext.MinValue = min.X;
                            ext.Max = max.X;
                            break;
                        case SdxData.EPhysical.I_EVT_REACTION_FY:
                        case SdxData.EPhysical.I_EVT_REACTION_MY:
                        case SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_UY:
                        case SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_RY:
                            ext.MinValue = min.Y;
                            ext.Max = max.Y;
                            break;
                        case SdxData.EPhysical.I_EVT_REACTION_FZ:
                        case SdxData.EPhysical.I_EVT_REACTION_MZ:
                        case SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_UZ:
                        case SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_RZ:
                        case SdxData.EPhysical.I_LTD_REACTIONS_POINT:
                            ext.MinValue = min.Z;
                            ext.Max = max.Z;
                            break;
                    }
                    result.LoadCaseExtremes.Add(ext);
                    // Unlike the envelope method, this method does not check whether the id is
                    // already in Result before adding.
                    Result.Add(result);
                }
                // Clearing here keeps the next measurement from adding again the components of
                // earlier ones.
                localList.Clear();
            }
            return true;
        }

        /// <summary>
        /// Registers the same per-component entries as the local overload, but attaches no extremes
        /// and sends no package query.
        /// </summary>
        protected bool SetHeaderResultsForNode(IList<MeasurementDescription> measurements, ResultsPackageDescriptor packageRemote)
        {
            if (measurements.Count == 0) return false;


            List<SdxData.EPhysical> localList = new List<SdxData.EPhysical>();
            foreach (MeasurementDescription m in measurements)
            {
                switch (m.Name)
                {
                    case "Force":
                        localList.Add(SdxData.EPhysical.I_EVT_REACTION_FX);
                        localList.Add(SdxData.EPhysical.I_EVT_REACTION_FY);
                        localList.Add(SdxData.EPhysical.I_EVT_REACTION_FZ);
                        localList.Add(SdxData.EPhysical.I_LTD_REACTIONS_POINT);
                        break;
                    case "Moment":
                        localList.Add(SdxData.EPhysical.I_EVT_REACTION_MX);
                        localList.Add(SdxData.EPhysical.I_EVT_REACTION_MY);
                        localList.Add(SdxData.EPhysical.I_EVT_REACTION_MZ);
                        break;
                    case "Displacement":
                        localList.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_UX);
                        localList.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_UY);
                        localList.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_UZ);
                        break;
                    case "Rotation":
                        localList.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_RX);
                        localList.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_RY);
                        localList.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_RZ);
                        break;
                }
                foreach (SdxData.EPhysical e in localList)
                {
                    SdxResultInfo result = SdxResultInfo.Create(Result);
                    result.Physical = e;
                    result.IdPhysical = (int)e;
                    result.HasEnvelope = HasEnvelope(result.Physical);
                    result.MeasureType = (int)SdxData.PhysicalMeasure[result.Physical];
                    Result.Add(result);
                }
                localList.Clear();
            }
            return true;
        }
        /// <summary>
        /// Registers the single deformation entry, whose extreme for the first load case runs from
        /// 0 to the larger of the bar and surface deformation maxima.
        /// </summary>
        protected bool SetHeaderResultsForDeformations(ResultsPackage package)
        {
            SdxResultInfo result = SdxResultInfo.Create(Result);
            result.Physical = SdxData.EPhysical.I_RES_DEFORMATION;
            result.IdPhysical = (int)result.Physical;
            result.HasEnvelope = HasEnvelope(result.Physical);
            result.MeasureType = (int)SdxData.PhysicalMeasure[result.Physical];
            SdxLoadCase lCase = LoadCase[0];
            SdxExtreme ext = SdxExtreme.Create(result);
            ext.IdLoadCase = lCase.Id;
            double defMaxBars = 0, defMaxSurfs = 0;
            // The bar maximum comes from GetMaxMinDeformationBars and the surface maximum from
            // GetMaxDeformationSurfaces above; both are read before the Max is set.
            GetMaxMinDeformationBars(lCase.Id, package, out defMaxBars);
            GetMaxDeformationSurfaces(lCase.Id, package, out defMaxSurfs);

            // The minimum is fixed at 0 because the surface value is a vector length and cannot be
            // negative.
            ext.MinValue = 0;
            ext.Max = Math.Max(defMaxBars, defMaxSurfs);
            result.LoadCaseExtremes.Add(ext);
            Result.Add(result);
            return true;
        }

        /// <summary>
        /// Maps each measurement to a physical code, reads its min/max from the package and adds
        /// one entry per code. When a code occurs again, its range widens the stored one instead of
        /// adding a second entry. A reduction-percentage entry is added at the end if any
        /// measurement maps to reduction factors.
        /// </summary>
        protected bool SetHeaderResults(IList<MeasurementDescription> measurements, ResultsPackage package)
        {

            if (measurements.Count == 0)
            {
                return false;
            }
            bool requestReduction = false;

            foreach (MeasurementDescription m in measurements)
            {
                SdxResultInfo result = SdxResultInfo.Create(Result);
                switch (m.ResultType)
                {
                    case MeasurementResultType.ResultBar:
                    case MeasurementResultType.ResultLine:
                        // Bar and line measurements are mapped through ResultBarToPhysical and
                        // surface kinds through ResultSurfaceToPhysical. Both lookups are outside
                        // the try block, so an unmapped name is not caught by the catch below.
                        result.Physical = SdxData.ResultBarToPhysical[m.Name];
                        break;
                    case MeasurementResultType.ResultSurface:
                    case MeasurementResultType.ResultSurfaceNode:
                    case MeasurementResultType.ResultSurfaceLine:
                        result.Physical = SdxData.ResultSurfaceToPhysical[m.Name];
                        // In a node-joints package, a surface FZ reaction is stored as the
                        // reaction point code instead.
                        if (package.ResultsPackageType == ResultsPackageTypes.NodeJoints)
                        {
                            if (result.Physical == SdxData.EPhysical.I_EVT_REACTION_FZ)
                                result.Physical = SdxData.EPhysical.I_LTD_REACTIONS_POINT;
                        }
                        break;
                }
                // Only a flag is set here; the reduction entry is built once after the loop,
                // however many measurements request it.
                if (result.Physical == SdxData.EPhysical.I_LTD_REDUCTION_FACTORS)
                    requestReduction = true;
                result.IdPhysical = (int)result.Physical;
                result.HasEnvelope = HasEnvelope(result.Physical);
                result.MeasureType = (int)SdxData.PhysicalMeasure[result.Physical];
                try
                {
                    SdxExtreme ext = SdxExtreme.Create(result);
                    // Overall measurements are stored under ElementId -1 rather than the first
                    // load case, and the merge below looks them up with that same key.
                    if (m.DependencyType != MeasurementDependencyType.Overall)
                        ext.IdLoadCase = LoadCase[0].Id;
                    else
                        ext.IdLoadCase = new ElementId(-1L);
                    double initialPoint = 0, endPoint = 0;
                    switch (m.ResultType)
                    {
                        case MeasurementResultType.ResultBar:
                        case MeasurementResultType.ResultLine:
                            if (m.DependencyType == MeasurementDependencyType.Overall)
                            {
                                // For Overall bar results the helper is passed null in place of a
                                // load case id.
                                GetMinMaxValuesBars(SdxData.PhysicalTooLinearResult[result.Physical], package, null, out initialPoint, out endPoint);
                            }
                            else
                            {
                                LinearResultType resultType = SdxData.PhysicalTooLinearResult[result.Physical];
                                package.GetLineGraphsExtremes(new List<ElementId>() { LoadCase[0].Id }, new List<LinearResultType>() { resultType }, out initialPoint, out endPoint);
                                // Linear result types whose enum value lies from AxialSMIN to
                                // TorqueSMAX are scaled by 1e-6; for example an extreme of
                                // 2,500,000 becomes 2.5.
                                if ((int)SdxData.PhysicalTooLinearResult[result.Physical] >= (int)LinearResultType.AxialSMIN &&
                                    (int)SdxData.PhysicalTooLinearResult[result.Physical] <= (int)LinearResultType.TorqueSMAX)
                                {
                                    initialPoint = initialPoint * 0.000001;
                                    endPoint = endPoint * 0.000001;
                                }

                                // For these stress names the scaled graph extremes are reset and
                                // replaced by the values from GetMinMaxValuesBarsNode for the
                                // first load case, so the scaling above has no effect on them.
                                if (m.Name == LinearResultType.SmaxNunY.ToString() || m.Name == LinearResultType.SminNunY.ToString()
                                    || m.Name == LinearResultType.SmaxNunZ.ToString() || m.Name == LinearResultType.SminNunZ.ToString()
                                    || m.Name == LinearResultType.SminT.ToString() || m.Name == LinearResultType.SmaxT.ToString())
                                {
                                    initialPoint = 0;
                                    endPoint = 0;

                                    GetMinMaxValuesBarsNode(SdxData.PhysicalTooLinearResult[result.Physical], package, LoadCase[0].Id, out initialPoint, out endPoint);
                                }
                            }
                            break;
                        case MeasurementResultType.ResultSurface:
                        case MeasurementResultType.ResultSurfaceNode:
                            if (m.DependencyType == MeasurementDependencyType.Overall)
                            {
                                // For Overall surface results, only Mises and the three shear
                                // names get values; any other name keeps the range 0 to 0.
                                if (m.Name == SurfaceResultType.Mises.ToString() || m.Name == SurfaceResultType.ShearXY.ToString()
                                    || m.Name == SurfaceResultType.ShearYZ.ToString() || m.Name == SurfaceResultType.ShearZX.ToString())
                                    GetMinMaxValuesSurfaces(SdxData.PhysicalToSurfaceResult[result.Physical], package, null, out initialPoint, out endPoint);
                            }
                            else
                            {
                                package.GetSurfaceGraphsExtremes(new List<ElementId>() { LoadCase[0].Id }, new List<SurfaceResultType>() { SdxData.PhysicalToSurfaceResult[result.Physical] }, out initialPoint, out endPoint);

                                // Surface types whose enum value lies from StressSXXMIN to
                                // StressSXYMAX get the same 1e-6 scaling as bar stresses.
                                if ((int)SdxData.PhysicalToSurfaceResult[result.Physical] >= (int)SurfaceResultType.StressSXXMIN
                                   && (int)SdxData.PhysicalToSurfaceResult[result.Physical] <= (int)SurfaceResultType.StressSXYMAX)
                                {
                                    initialPoint = initialPoint * 0.000001;
                                    endPoint = endPoint * 0.000001;
                                }

                                // These shear and Mises names take their range from
                                // GetMinMaxValuesSurfsNode, replacing the scaled graph values.
                                if (m.Name == SurfaceResultType.ShearZXMIN.ToString() || m.Name == SurfaceResultType.ShearZXMAX.ToString()
                                    || m.Name == SurfaceResultType.ShearXYMIN.ToString() || m.Name == SurfaceResultType.ShearXYMAX.ToString()
                                    || m.Name == SurfaceResultType.ShearYZMIN.ToString() || m.Name == SurfaceResultType.ShearYZMAX.ToString()
                                    || m.Name == SurfaceResultType.Mises.ToString())
                                {
                                    initialPoint = 0;
                                    endPoint = 0;

                                    GetMinMaxValuesSurfsNode(SdxData.PhysicalToSurfaceResult[result.Physical], package, LoadCase[0].Id, out initialPoint, out endPoint);
                                }
                            }

                            break;
                        // Surface-line results always query the first load case, whatever their
                        // dependency type.
                        case MeasurementResultType.ResultSurfaceLine:
                            package.GetSurfaceLineGraphsExtremes(new List<ElementId>() { LoadCase[0].Id }, new List<SurfaceResultType>() { SdxData.PhysicalToSurfaceResult[result.Physical] }, out initialPoint, out endPoint);

                            break;
                    }
                    ext.MinValue = initialPoint;
                    ext.Max = endPoint;
                    result.LoadCaseExtremes.Add(ext);
                    // When the code is already registered, the stored extreme for this load-case
                    // key is widened. For example, a stored range of -3 to 5 and new values of -4
                    // to 2 give -4 to 5. The new entry is then discarded by the check below.
                    if (Result.ContainsKey(result.IdPhysical))
                    {
                        double min = Result[result.IdPhysical].LoadCaseExtremes[ext.IdLoadCase].MinValue;
                        double max = Result[result.IdPhysical].LoadCaseExtremes[ext.IdLoadCase].Max;
                        Result[result.IdPhysical].LoadCaseExtremes[ext.IdLoadCase].Max = System.Math.Max(endPoint, max);
                        Result[result.IdPhysical].LoadCaseExtremes[ext.IdLoadCase].MinValue = System.Math.Min(initialPoint, min);
                    }
                }
                catch (Exception) { }
                if (!(Result.ContainsKey(result.IdPhysical)))
                    Result.Add(result);
            }

            //adding necessary info for the Reductions File
            if (requestReduction)
            {
                // Registers the reduction percentage code with an extreme from the AdvancedData
                // line graphs of the first load case.
                SdxResultInfo result = SdxResultInfo.Create(Result);
                result.Physical = SdxData.ResultBarToPhysical["ReductionPercentage"];
                result.IdPhysical = (int)result.Physical;
                result.HasEnvelope = HasEnvelope(result.Physical);
                result.MeasureType = (int)SdxData.PhysicalMeasure[result.Physical];
                SdxExtreme ext = SdxExtreme.Create(result);
                ext.IdLoadCase = LoadCase[0].Id;
                double min = 0, max = 0;
                package.GetLineGraphsExtremes(new List<ElementId>() { LoadCase[0].Id }, new List<LinearResultType> { LinearResultType.AdvancedData }, out min, out max);
                // Each bound x becomes x(1 - x)·100, computed on its own; for example 0.2 gives 16
                // and 0.5 gives 25.
                min = min * (1 - min) * 100;
                max = max * (1 - max) * 100;
                ext.MinValue = min;
                ext.Max = max;
                result.LoadCaseExtremes.Add(ext);
                Result.Add(result);
            }
            return true;
        }
        /// <summary>
        /// Registers the same physical codes as the local overload, including the node-joints remap
        /// and the reduction entry, but attaches no extremes and does not check for codes that are
        /// already in Result.
        /// </summary>
        protected bool SetHeaderResults(IList<MeasurementDescription> measurements, ResultsPackageDescriptor packageRemote)
        {

            if (measurements.Count == 0)
            {
                return false;
            }
            bool requestReduction = false;

            foreach (MeasurementDescription m in measurements)
            {
                SdxResultInfo result = SdxResultInfo.Create(Result);
                switch (m.ResultType)
                {
                    case MeasurementResultType.ResultBar:
                    case MeasurementResultType.ResultLine:
                        result.Physical = SdxData.ResultBarToPhysical[m.Name];
                        break;
                    case MeasurementResultType.ResultSurface:
                    case MeasurementResultType.ResultSurfaceNode:
                    case MeasurementResultType.ResultSurfaceLine:
                        result.Physical = SdxData.ResultSurfaceToPhysical[m.Name];
                        if (packageRemote.ResultsPackageTypes == ResultsPackageTypes.NodeJoints)
                        {
                            if (result.Physical == SdxData.EPhysical.I_EVT_REACTION_FZ)
                                result.Physical = SdxData.EPhysical.I_LTD_REACTIONS_POINT;
                        }
                        break;
                }
                if (result.Physical == SdxData.EPhysical.I_LTD_REDUCTION_FACTORS)
                    requestReduction = true;
                result.IdPhysical = (int)result.Physical;
                result.HasEnvelope = HasEnvelope(result.Physical);
                result.MeasureType = (int)SdxData.PhysicalMeasure[result.Physical];
                Result.Add(result);
            }

            //adding necessary info for the Reductions File
            if (requestReduction)
            {
                SdxResultInfo result = SdxResultInfo.Create(Result);
                result.Physical = SdxData.ResultBarToPhysical["ReductionPercentage"];
                result.IdPhysical = (int)result.Physical;
                result.HasEnvelope = HasEnvelope(result.Physical);
                result.MeasureType = (int)SdxData.PhysicalMeasure[result.Physical];

                Result.Add(result);
            }
            return true;
        }
        /// <summary>
        /// Registers the deformation entry without extremes, for use with a remote package.
        /// </summary>
        protected bool SetHeaderResultsForDeformations(ResultsPackageDescriptor packageRemote)
        {
            SdxResultInfo result = SdxResultInfo.Create(Result);
            result.Physical = SdxData.EPhysical.I_RES_DEFORMATION;
            result.IdPhysical = (int)result.Physical;
            result.HasEnvelope = HasEnvelope(result.Physical);
            result.MeasureType = (int)SdxData.PhysicalMeasure[result.Physical];

            Result.Add(result);

            return true;
        }
        /// <summary>
        /// Returns false only for the bar stress SMAX and SMIN codes; every other physical code is
        /// marked as having an envelope.
        /// </summary>
        protected bool HasEnvelope(SdxData.EPhysical physical)
        {
            if (physical == SdxData.EPhysical.I_EVT_STRESS_BAR_SMAX ||
                physical == SdxData.EPhysical.I_EVT_STRESS_BAR_SMIN)
            {
                return false;
            }
            else
                return true;
        }

        #endregion
    }
}
