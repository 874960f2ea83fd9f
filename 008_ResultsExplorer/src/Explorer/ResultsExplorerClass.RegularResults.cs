/*
 * Handles the completion of a results download for one results package, one load case and one
 * result id, and turns what the Revit ResultsBuilder API returns into a single SdxPhysical set of
 * located values. The handler opens or creates the package, maps the result id to a physical
 * category, and then runs the deformation query or a chain of line-graph, node, bar-node,
 * surface-node and surface-graph queries. Every query adds SdxPhysicalValue points to the same
 * SdxPhysical. Sections that find data record per-load-case extremes in Project_Header.Result and
 * widen the running totals in Project_Header.Measure. At the end the set is stored in
 * Visualizer_ResultRegularData under a lock, or a no-results error is shown once, and the handler
 * removes itself from the progress callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Media.TextFormatting;

using ResultsExplorer.Avf;
using ResultsExplorer.Dialog;
using ResultsExplorer.Properties;
using ResultsExplorer.Sdx;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ResultsBuilder;
using Autodesk.Revit.DB.ResultsBuilder.RemoteResults;
using Autodesk.Revit.DB.Structure;

namespace ResultsExplorer.Explorer
{
    public partial class ResultsExplorerClass : AvfClient, IWin32Window, IDisposable
    {
        /// <summary>
        /// Runs when the download behind progressCallback completes. idLoadCase selects the single
        /// load case queried everywhere below and must match exactly one entry in
        /// Project_Header.LoadCase, because Single throws on zero or several matches. idPhysical
        /// selects both the result family and the conversions to ResultsBuilder types. physicalName
        /// is read only by the name-based bar and surface graph queries.
        /// </summary>
        protected virtual void Downloader_OnCompleting_ResultRegular(DialogProgressCallbackManager.Callback progressCallback, Guid packageName, ElementId idLoadCase = null, int idPhysical = 0, string physicalName = null)
        {
            // Any section that finds data sets this to true. It decides at the end between storing
            // the collected values and reporting that no results were found.
            bool goodToGo = false;
            // Collects the values from every section below. Bars, nodes and surfaces can all add
            // to this one set for the same load case.
            SdxPhysical sdxPhysical = SdxPhysical.Create();

            // Both the package and its descriptor are looked up by the same Guid. The descriptor
            // is needed only when the package itself is not yet available.
            RemoteResultsAccess remoteResultsAccess = RemoteResultsAccess.CreateRemoteResultsAccess(RevitDocument);
            ResultsPackage resultsPackage = remoteResultsAccess.GetResultsPackage(packageName);
            ResultsPackageDescriptor resultsPackageDescriptor = remoteResultsAccess.GetResultsPackageDescriptor(packageName);
            IList<MeasurementDescription> measDesc = null;
            ResultsPackageTypes rpt = default(ResultsPackageTypes);
            // With no package and no descriptor there is nothing to read. The method returns here
            // before the unsubscribe at its end, so the handler stays attached in that case.
            if (resultsPackage == null)
            {
                if (resultsPackageDescriptor == null)
                    return;
                if (resultsPackageDescriptor != null)
                {
                    // A package created from its descriptor takes its measurement list from the
                    // descriptor. An existing package supplies its own list in the else branch.
                    resultsPackage = remoteResultsAccess.CreateResultsPackage(resultsPackageDescriptor);
                    measDesc = resultsPackageDescriptor.Measurements;
                    rpt = resultsPackageDescriptor.ResultsPackageTypes;
                }                    
            }
            else
            {
                measDesc = resultsPackage.Measurements;
                rpt = resultsPackage.ResultsPackageType;
            }

            // The ResultsBuilder queries take lists of load cases, so the single requested load
            // case is wrapped in a one-element list and reused by every query.
            List<ElementId> _loadCases = new List<ElementId>();
            _loadCases.Add(idLoadCase);

            // Ids below 4000 are cast directly to the enum. Each higher band of 1000 maps to one
            // generic category. For example 5123 falls in the 5000–5999 band and becomes
            // I_RES_OTHER_BAR, and any id of 7000 or more becomes I_RES_OTHER_SCALAR. A negative
            // id also takes the direct cast.
            if (idPhysical < 4000)
                sdxPhysical.Id = (SdxData.EPhysical)idPhysical;
            else if (idPhysical >= 4000 && idPhysical < 5000)
                sdxPhysical.Id = SdxData.EPhysical.I_RES_OTHER_NODE;
            else if (idPhysical >= 5000 && idPhysical < 6000)
                sdxPhysical.Id = SdxData.EPhysical.I_RES_OTHER_BAR;
            else if (idPhysical >= 6000 && idPhysical < 7000)
                sdxPhysical.Id = SdxData.EPhysical.I_RES_OTHER_SURF;
            else
                sdxPhysical.Id = SdxData.EPhysical.I_RES_OTHER_SCALAR;

            sdxPhysical.IdLoadCase = idLoadCase;
            // Holds the Revit element id for the values being added. It starts at -1 and is shared
            // by all sections, so a section that does not reassign it keeps the value a previous
            // element or section left in it.
            long IdRevit = -1;

            //DEFORMATIONS
            if (sdxPhysical.Id == SdxData.EPhysical.I_RES_DEFORMATION)
            {
                // Measurement names are compared with the enum names as strings, so a description
                // matches only when its Name equals, for example, "DeltaX" exactly.
                string[] arrayResDef = [
                LinearResultType.DeltaX.ToString(),
                LinearResultType.DeltaY.ToString(),
                LinearResultType.DeltaZ.ToString()
                ];

                //BARS
                IList<MeasurementDescription> meaDesc0 = measDesc.Where(
                    m => m.HasResults == true &&
                        m.ResultType == MeasurementResultType.BarResult &&
                        arrayResDef.Contains(m.Name)).ToList();
                // Bar deformations are downloaded only when all three components DeltaX, DeltaY
                // and DeltaZ exist with results. One or two matches are not enough.
                bool hasDefGraphs0 = meaDesc0.Count == 3;

                arrayResDef = [
                SurfaceResultType.SurfaceDeltaX.ToString(),
                SurfaceResultType.SurfaceDeltaY.ToString(),
                SurfaceResultType.SurfaceDeltaZ.ToString()
                ];

                // The same three-component test is made for surfaces, using the SurfaceDelta names
                // in place of the bar names.
                IList<MeasurementDescription> meaDesc1 = measDesc.Where(
                    m => m.HasResults == true &&
                        m.ResultType == MeasurementResultType.SurfaceResult &&
                        arrayResDef.Contains(m.Name)).ToList();
                bool hasDefGraphs1 = meaDesc1.Count == 3;

                bool refres0 = false;
                bool refres1 = false;

                // Bars and surfaces are downloaded independently. A model with only shells still
                // gets its surface deformations when the bar test fails.
                if (hasDefGraphs0)
                {
                    //Bars
                    refres0 = DownloadDeformationBars(resultsPackage, idLoadCase, sdxPhysical);
                }
                if (hasDefGraphs1)
                {
                    //surf
                    refres1 = DownloadDeformationSurfaces(resultsPackage, idLoadCase, sdxPhysical);
                }

                // The single | combines two results that are already computed, so data from either
                // bars or surfaces is enough to continue.
                goodToGo = refres0 | refres1;

                if (goodToGo)
                {
                    // The load case record provides the key for LoadCaseExtremes. An id missing
                    // from Project_Header.LoadCase makes Single throw here.
                    SdxLoadCase loadCase = Project_Header.LoadCase.Single(s => s.Id.Equals(idLoadCase));
                    // Extremes are computed only once per load case and result. A repeated
                    // download of the same pair leaves the stored extreme untouched.
                    if (Project_Header.Result[idPhysical].LoadCaseExtremes.Keys.Contains(loadCase.Id))
                    {
                        ;
                    }
                    else
                    {
                        // For deformations the minimum is fixed at 0. Only the maximum comes from
                        // the package.
                        double minValue = 0;
                        double max = 0;
                        double defMaxBars = 0;
                        double defMaxSurfs = 0;

                        if (hasDefGraphs0)
                            Project_Header.GetMaxMinDeformationBars(idLoadCase, resultsPackage, out defMaxBars);

                        if (hasDefGraphs1)
                            Project_Header.GetMaxDeformationSurfaces(idLoadCase, resultsPackage, out defMaxSurfs);

                        // The overall maximum is the larger of the bar and surface maxima. For
                        // example, bars at 0.012 and surfaces at 0.020 give 0.020. A family that
                        // was not downloaded keeps its 0 and cannot win.
                        max = Math.Max(defMaxBars, defMaxSurfs);

                        SdxResultInfo result = Project_Header.Result[idPhysical];
                        // A new extreme is created for the result, filled for this load case and
                        // added to that result's per-load-case collection.
                        SdxExtreme extreme = SdxExtreme.Create(result);

                        extreme.IdLoadCase = loadCase.Id;
                        extreme.MinValue = minValue;
                        extreme.Max = max;

                        result.LoadCaseExtremes.Add(extreme);

                        // The measure totals only grow, across all load cases that use this
                        // measure type. A stored MaxValue of 4 with a new max of 6 becomes 6, and
                        // a new max of 3 leaves it at 4.
                        Project_Header.Measure[result.MeasureType].MaxValue = Math.Max(Project_Header.Measure[result.MeasureType].MaxValue, max);
                        Project_Header.Measure[result.MeasureType].MinValue = Math.Min(Project_Header.Measure[result.MeasureType].MinValue, minValue);
                    }
                }
            }
            else //OTHER
            {
                // Line-graph parameters request SI units. The positions along each bar are then in
                // metres, which the feet-to-metre factor below relies on.
                LineGraphParameters parameters = new LineGraphParameters(UnitsSystem.SI);
                List<LinearResultType> ltypes = new List<LinearResultType>();

                //BARS
                if (sdxPhysical.Id == SdxData.EPhysical.I_RES_OTHER_BAR)
                {
                    // For name-based bar results goodToGo is set before the query runs, so this
                    // branch counts as found even when no graph comes back.
                    goodToGo = true;
                    // Queries every element of the package for the result named physicalName, for
                    // the single load case. One LineGraph comes back per element that has data.
                    IList<LineGraph> lineGraphs = resultsPackage.GetLineGraphs(resultsPackage.ElementIds.ToList(), _loadCases,
                     new List<string>()
                     {
                        physicalName
                     }, parameters);

                    if (lineGraphs.Count > 0)
                    {
                        // Numbers the points within one element. It is reset after each graph, so
                        // every element's points are numbered from 1.
                        int count = 0;
                        foreach (LineGraph lineGraph in lineGraphs)
                        {
                            Element element = RevitDocument.GetElement(lineGraph.ElementId);

                            // The element's category id is cast to BuiltInCategory, and that
                            // category decides whether the graph is turned into points.
                            BuiltInCategory builtInCategory = (BuiltInCategory)element.Category.Id.Value;

                            AnalyticalMember analMember;
                            switch (builtInCategory)
                            {
                                case BuiltInCategory.OST_AnalyticalSpringCurves:
                                case BuiltInCategory.OST_StructuralFraming:
                                case BuiltInCategory.OST_StructuralColumns:
                                case BuiltInCategory.OST_AnalyticalMembers:
                                case BuiltInCategory.OST_RvtLinks:
                                case BuiltInCategory.OST_AreaLoads:
                                case BuiltInCategory.OST_EdgeLoads:
                                case BuiltInCategory.OST_LineLoads:
                                    {
                                        analMember = element as AnalyticalMember;

                                        if (builtInCategory == BuiltInCategory.OST_RvtLinks ||
                                            builtInCategory == BuiltInCategory.OST_AreaLoads ||
                                            builtInCategory == BuiltInCategory.OST_EdgeLoads ||
                                            builtInCategory == BuiltInCategory.OST_LineLoads)
                                        {
                                            // For links and load categories the id is read from
                                            // the cast result, or from the element when the cast
                                            // is null.
                                            IdRevit = analMember?.Id.Value ?? element.Id.Value;
                                        }
                                        else
                                        {
                                            IdRevit = element.Id.Value;
                                        }

                                        // Points are produced only when the element is an
                                        // AnalyticalMember, because its curve is needed to place
                                        // them. Other listed categories leave this graph without
                                        // points.
                                        if (analMember != null)
                                        {
                                            Curve curve = analMember.GetCurve();
                                            XYZ p0 = curve.GetEndPoint(0);
                                            XYZ point = null;

                                            double length = curve.Length;
                                            double parCoord = 0;

                                            foreach (UV value in lineGraph.Points)
                                            {
                                                count++;
                                                // The U value is a distance along the bar in metres.
                                                // The curve length is in feet, so it is converted to
                                                // metres to get a 0–1 parameter. For a 10 ft bar
                                                // (3.048 m), U = 1.524 gives 0.5.
                                                parCoord = value.U / (length * 0.3048);
                                                // Clamping keeps the parameter inside 0–1 when U
                                                // runs slightly past either end of the curve. For
                                                // example, 1.02 becomes 1.
                                                if (parCoord < 0)
                                                    parCoord = 0;

                                                if (parCoord > 1)
                                                    parCoord = 1;

                                                // With the normalized flag true, Evaluate treats the
                                                // parameter as a fraction of the curve. The result
                                                // is a point in Revit internal feet.
                                                point = curve.Evaluate(parCoord, true);

                                                double x = point.X * 0.3048;
                                                double y = point.Y * 0.3048;
                                                double z = point.Z * 0.3048;

                                                SdxPhysicalValue physicalValue = new SdxPhysicalValue();
                                                physicalValue.Value = value.V;
                                                // ValueXYZ carries the scalar value in its Z
                                                // component, with X and Y set to 0.
                                                physicalValue.ValueXYZ = new XYZ(0, 0, value.V);
                                                // Within one element, IdNode is the 1-based index of
                                                // the point along the graph.
                                                physicalValue.IdNode = count;
                                                physicalValue.IdRevit = IdRevit;

                                                XYZ pointInMetres = new XYZ(x, y, z);
                                                // The stored point stays in internal feet. The metre
                                                // copy pointInMetres is not what gets assigned.
                                                physicalValue.Point = point;
                                                sdxPhysical.Add(physicalValue);
                                            }
                                            break;
                                        }
                                        break;
                                    }
                                default:
                                    {
                                        break;
                                    }
                            }
                            // Resets the per-element point numbering before the next graph.
                            count = 0;
                        }
                    }
                }

                ltypes = new List<LinearResultType>();
                // The conversion maps idPhysical to a linear result type. NoResult means the id
                // has no matching line-graph type, and the whole section is skipped.
                LinearResultType type = ConvertBarTypeResultsSdxToResBuilder(idPhysical);
                ltypes.Add(type);
                if (type != LinearResultType.NoResult)
                {
                    // Queries line graphs of the converted type for all package elements and the
                    // single load case.
                    IList<LineGraph> lineGraphs = resultsPackage.GetLineGraphs(resultsPackage.ElementIds.ToList(), _loadCases, ltypes, parameters);
                    if (lineGraphs.Count > 0)
                    {
                        goodToGo = true;

                        SdxLoadCase loadCase = Project_Header.LoadCase.Single(s => s.Id.Equals(idLoadCase));

                        // As in the other sections, an extreme that already exists for this load
                        // case is left as it is, and nothing below is recomputed for it.
                        if (Project_Header.Result[idPhysical].LoadCaseExtremes.Keys.Contains(loadCase.Id))
                        {
                        }
                        else
                        {
                            double minValue = 0;
                            double max = 0;

                            // The package reports the extremes of the requested type over the
                            // given load cases.
                            resultsPackage.GetLineGraphsExtremes(_loadCases, ltypes, out minValue, out max);

                            //kN to N
                            if ((int)ltypes[0] >= (int)LinearResultType.MaximalAxialForce &&
                                (int)ltypes[0] <= (int)LinearResultType.MaximumShearForceZ)
                            {
                                // Types in the enum range from MaximalAxialForce to
                                // MaximumShearForceZ are scaled by 1e-6. For example, 2,500,000
                                // becomes 2.5. The range test relies on the numeric order of the
                                // enum members.
                                minValue *= 0.000001;
                                max *= 0.000001;
                            }
                            // For the reduction-percentage view, a factor f is shown as (1 − f) ×
                            // 100. For example, 0.85 becomes 15. This makes the min and max swap
                            // meaning, so they are exchanged when stored.
                            if ((int)ltypes[0] == (int)LinearResultType.RedFactorRobust && sdxPhysical.Id == SdxData.EPhysical.I_LTD_REDUCTION_PERCENTAGE)
                            {
                                // The raw minimum is kept because minValue is overwritten before
                                // max is computed. With a raw min of 0.6 and a raw max of 0.9, the
                                // stored min becomes 10 and the stored max becomes 40.
                                double rawMin = minValue;
                                minValue = (1 - max) * 100;
                                max = (1 - rawMin) * 100;
                            }

                            SdxResultInfo result = Project_Header.Result[idPhysical];
                            SdxExtreme extreme = SdxExtreme.Create(result);

                            extreme.IdLoadCase = loadCase.Id;
                            extreme.MinValue = minValue;
                            extreme.Max = max;

                            result.LoadCaseExtremes.Add(extreme);

                            // The stored extreme and the measure totals use the scaled or
                            // converted values, so they share units with the point values written
                            // below.
                            Project_Header.Measure[result.MeasureType].MaxValue = Math.Max(Project_Header.Measure[result.MeasureType].MaxValue, max);
                            Project_Header.Measure[result.MeasureType].MinValue = Math.Min(Project_Header.Measure[result.MeasureType].MinValue, minValue);
                        }
                        // Point numbering starts at 1 for each element and is reset at the end of
                        // every graph.
                        int count = 0;
                        foreach (LineGraph lineGraph in lineGraphs)
                        {
                            Element element = RevitDocument.GetElement(lineGraph.ElementId);

                            BuiltInCategory builtInCategory = (BuiltInCategory)element.Category.Id.Value;

                            AnalyticalMember analMember;
                            switch (builtInCategory)
                            {
                                case BuiltInCategory.OST_AnalyticalSpringCurves:
                                case BuiltInCategory.OST_AnalyticalSpringSurfaces:
                                case BuiltInCategory.OST_StructuralFraming:
                                case BuiltInCategory.OST_StructuralColumns:
                                case BuiltInCategory.OST_AnalyticalMembers:
                                case BuiltInCategory.OST_RvtLinks:
                                    {
                                        // Only an AnalyticalMember has a curve to place points on.
                                        // For other elements the cast yields null and the graph
                                        // adds no points.
                                        analMember = null;
                                        analMember = element as AnalyticalMember;

                                        if (builtInCategory == BuiltInCategory.OST_RvtLinks ||
                                           builtInCategory == BuiltInCategory.OST_AnalyticalSpringCurves)
                                        {
                                            // For links and spring curves the id comes from the
                                            // AnalyticalMember cast, or from the element when
                                            // the element is not one.
                                            IdRevit = analMember?.Id.Value ?? element.Id.Value;
                                        }
                                        else
                                        {
                                            IdRevit = element.Id.Value;
                                        }

                                        if (analMember != null)
                                        {
                                            Curve curve = analMember.GetCurve();
                                            XYZ point = null;

                                            double length = curve.Length;
                                            double parCoord = 0;

                                            foreach (UV value in lineGraph.Points)
                                            {
                                                count++;

                                                // The same metre-to-parameter step as in the
                                                // name-based branch: the position in metres over the
                                                // length converted from feet, clamped to 0–1.
                                                parCoord = value.U / (length * 0.3048);
                                                if (parCoord < 0)
                                                    parCoord = 0;

                                                if (parCoord > 1)
                                                    parCoord = 1;

                                                point = curve.Evaluate(parCoord, true);

                                                double x = point.X * 0.3048;
                                                double y = point.Y * 0.3048;
                                                double z = point.Z * 0.3048;

                                                SdxPhysicalValue physicalValue = new SdxPhysicalValue();
                                                //kN to N, Nm to Nmm
                                                if ((int)ltypes[0] >= (int)LinearResultType.MaximalAxialForce &&
                                                (int)ltypes[0] <= (int)LinearResultType.MaximumShearForceZ)
                                                    physicalValue.Value = value.V * 0.000001;
                                                else if ((int)ltypes[0] == (int)LinearResultType.RedFactorRobust && sdxPhysical.Id == SdxData.EPhysical.I_LTD_REDUCTION_PERCENTAGE)
                                                    physicalValue.Value = (1 - value.V) * 100;
                                                else
                                                    physicalValue.Value = value.V;

                                                // ValueXYZ keeps the raw value from the graph, even
                                                // when Value was scaled by 1e-6 or turned into a
                                                // percentage above.
                                                physicalValue.ValueXYZ = new XYZ(0, 0, value.V);
                                                physicalValue.IdNode = count;
                                                physicalValue.IdRevit = IdRevit;

                                                physicalValue.Point = point;
                                                sdxPhysical.Add(physicalValue);

                                            }
                                            break;
                                        }
                                        break;
                                    }

                                // Boundary conditions are placed along their own curve, not along
                                // an analytical member.
                                case BuiltInCategory.OST_BoundaryConditions:
                                    {
                                        BoundaryConditions boundary = null;
                                        boundary = element as BoundaryConditions;

                                        // Only line boundary conditions have a curve to place
                                        // points on. Any other kind skips the graph through
                                        // continue. No count was taken for it, so the counter is
                                        // still 0 for the next graph.
                                        if (boundary.GetBoundaryConditionsType() != BoundaryConditionsType.Line)
                                        {
                                            continue;
                                        }

                                        Curve curve = boundary.GetCurve();
                                        XYZ point = null;

                                        double length = curve.Length;
                                        double parCoord = 0;

                                        foreach (UV value in lineGraph.Points)
                                        {
                                            count++;

                                            // The same parameter step as for bars, measured along
                                            // the boundary condition's curve.
                                            parCoord = value.U / (length * 0.3048);
                                            if (parCoord < 0)
                                                parCoord = 0;

                                            if (parCoord > 1)
                                                parCoord = 1;

                                            point = curve.Evaluate(parCoord, true);

                                            double x = point.X * 0.3048;
                                            double y = point.Y * 0.3048;
                                            double z = point.Z * 0.3048;

                                            SdxPhysicalValue physicalValue = new SdxPhysicalValue();
                                            physicalValue.ValueXYZ = new XYZ(0, 0, value.V);
                                            physicalValue.Value = value.V;
                                            physicalValue.IdNode = count;
                                            // The values of a boundary condition are attributed to
                                            // the element that hosts it, not to the boundary
                                            // condition itself.
                                            physicalValue.IdRevit = boundary.HostElementId.Value;

                                            physicalValue.Point = point;
                                            sdxPhysical.Add(physicalValue);
                                        }
                                        break;
                                    }
                                default:
                                    {
                                        break;
                                    }
                            }
                            count = 0;
                        }
                    }
                }

                //NODES
                int nCounter = 0;
                // nCounter numbers the nodes created in this section and is not reset afterwards.
                // The bar-node and surface-node sections continue the same sequence.
                NodeResultType typeNodes = ConvertNodeTypeResultsSdxToResBuilder(idPhysical);

                if (typeNodes != NodeResultType.NoResult)
                {
                    // Node results of the converted type for all package elements. Each result
                    // carries one vector whose X, Y or Z component is picked below.
                    IList<NodeResult> nodeResults = resultsPackage.GetNodeResults(resultsPackage.ElementIds.ToList(), _loadCases, typeNodes);
                    if (nodeResults.Count > 0)
                    {
                        goodToGo = true;

                        SdxLoadCase loadCase = Project_Header.LoadCase.Single(s => s.Id.Equals(idLoadCase));

                        if (Project_Header.Result[idPhysical].LoadCaseExtremes.Keys.Contains(loadCase.Id))
                        {
                            ;
                        }
                        else
                        {
                            XYZ minValue = new XYZ();
                            XYZ max = new XYZ();
                            // The extremes are vectors, and the component to store is chosen by
                            // the physical id in the switch below.
                            resultsPackage.GetNodeResultsExtremes(_loadCases, typeNodes, out minValue, out max);

                            SdxResultInfo result = Project_Header.Result[idPhysical];
                            SdxExtreme extreme = SdxExtreme.Create(result);

                            extreme.IdLoadCase = loadCase.Id;
                            // FX, MX, UX and RX read the X component, the Y variants read Y, and
                            // the Z variants and point reactions read Z. Any other id leaves
                            // MinValue and Max as SdxExtreme.Create set them.
                            switch (sdxPhysical.Id)
                            {
                                case SdxData.EPhysical.I_EVT_REACTION_FX:
                                case SdxData.EPhysical.I_EVT_REACTION_MX:
                                case SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_UX:
                                case SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_RX:
                                    {
                                        extreme.MinValue = minValue.X;
                                        extreme.Max = max.X;
                                        break;
                                    }

                                case SdxData.EPhysical.I_EVT_REACTION_FY:
                                case SdxData.EPhysical.I_EVT_REACTION_MY:
                                case SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_UY:
                                case SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_RY:
                                    {
                                        extreme.MinValue = minValue.Y;
                                        extreme.Max = max.Y;
                                        break;
                                    }

                                case SdxData.EPhysical.I_EVT_REACTION_FZ:
                                case SdxData.EPhysical.I_EVT_REACTION_MZ:
                                case SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_UZ:
                                case SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_RZ:
                                case SdxData.EPhysical.I_LTD_REACTIONS_POINT:
                                    {
                                        extreme.MinValue = minValue.Z;
                                        extreme.Max = max.Z;
                                        break;
                                    }
                                default:
                                    {
                                        break;
                                    }
                            }

                            result.LoadCaseExtremes.Add(extreme);

                            // The totals read from the extreme, so they get the component just
                            // chosen, or the values from Create in the default case.
                            Project_Header.Measure[result.MeasureType].MaxValue = Math.Max(Project_Header.Measure[result.MeasureType].MaxValue, extreme.Max);
                            Project_Header.Measure[result.MeasureType].MinValue = Math.Min(Project_Header.Measure[result.MeasureType].MinValue, extreme.MinValue);
                        }


                        // Only BoundaryConditions elements are turned into node values here.
                        // Results on other elements add nothing to the set.
                        foreach (NodeResult nodeResult in nodeResults)
                        {
                            Element element = RevitDocument.GetElement(nodeResult.ElementId);

                            if (element is BoundaryConditions)
                            {
                                nCounter++;
                                long id = 0;

                                BoundaryConditions boundary = element as BoundaryConditions;
                                // The support point is copied in feet. The value keeps that copy,
                                // and the new SdxNode gets the same coordinates converted to
                                // metres.
                                XYZ boundaryPoint = new XYZ(boundary.Point.X, boundary.Point.Y, boundary.Point.Z);

                                id = boundary.HostElementId.Value;
                                SdxPhysicalValue physicalValue = new SdxPhysicalValue();

                                // The same component selection as for the extremes, applied to
                                // each node's own result vector.
                                switch (sdxPhysical.Id)
                                {
                                    case SdxData.EPhysical.I_EVT_REACTION_FX:
                                    case SdxData.EPhysical.I_EVT_REACTION_MX:
                                    case SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_UX:
                                    case SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_RX:
                                        {
                                            physicalValue.Value = nodeResult.Value.X;
                                            break;
                                        }

                                    case SdxData.EPhysical.I_EVT_REACTION_FY:
                                    case SdxData.EPhysical.I_EVT_REACTION_MY:
                                    case SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_UY:
                                    case SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_RY:
                                        {
                                            physicalValue.Value = nodeResult.Value.Y;
                                            break;
                                        }

                                    case SdxData.EPhysical.I_EVT_REACTION_FZ:
                                    case SdxData.EPhysical.I_EVT_REACTION_MZ:
                                    case SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_UZ:
                                    case SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_RZ:
                                    case SdxData.EPhysical.I_LTD_REACTIONS_POINT:
                                        {
                                            physicalValue.Value = nodeResult.Value.Z;
                                            break;
                                        }
                                    default:
                                        {
                                            break;
                                        }
                                }
                                physicalValue.Point = boundaryPoint;
                                physicalValue.IdNode = nCounter;
                                // Node values carry no element id. They are tied to the SdxNode
                                // created below through the shared number nCounter.
                                physicalValue.IdRevit = 0;
                                sdxPhysical.Add(physicalValue);

                                SdxNode newNode = SdxNode.Create();

                                // For an integer, -0 is simply 0.
                                newNode.IdRevit = -0;
                                newNode.Id = nCounter;
                                newNode.IdRobot = 0;
                                // IdRelative records the host element id read from the boundary
                                // condition.
                                newNode.IdRelative = id;
                                // The node is stored in metres: a support at X = 10 ft is set at
                                // 3.048.
                                newNode.Set(boundaryPoint.X * 0.3048, boundaryPoint.Y * 0.3048, boundaryPoint.Z * 0.3048);

                                Add(newNode);
                            }
                            else
                            {
                                BuiltInCategory builtInCategory = (BuiltInCategory)element.Category.Id.Value;
                            }
                        }
                    }
                }

                //BARNODES
                LinearResultType typeBars = ConvertBarNodeTypeResultsSdxToResBuilder(idPhysical);
                if (typeBars != LinearResultType.NoResult)
                {
                    // Bar-node results come one per element and position. Their X field is a
                    // distance along the member, which is turned into a point below.
                    IList<BarNodeResult> barNodeResults = resultsPackage.GetBarNodeResults(resultsPackage.ElementIds.ToList(), _loadCases,
                        new List<LinearResultType>() { typeBars });
                    if (barNodeResults.Count > 0)
                    {
                        int count = 0;
                        goodToGo = true;

                        double minReach = 0;
                        double maxReach = 0;
                        // Project_Header computes the bar-node extremes before the existence
                        // check, because both branches below use them.
                        Project_Header.GetMinMaxValuesBarsNode(typeBars, resultsPackage, idLoadCase, out minReach, out maxReach);

                        SdxLoadCase loadCase = Project_Header.LoadCase.Single(s => s.Id.Equals(idLoadCase));
                        // Unlike the graph sections, an existing extreme is widened here. Only the
                        // per-load-case extreme changes in that case, and the Measure totals are
                        // left as they are.
                        if (Project_Header.Result[idPhysical].LoadCaseExtremes.Keys.Contains(loadCase.Id))
                        {
                            SdxExtreme extreme = Project_Header.Result[idPhysical].LoadCaseExtremes[loadCase.Id];
                            extreme.Max = Math.Max(extreme.Max, maxReach);
                            extreme.MinValue = Math.Min(extreme.MinValue, minReach);
                        }
                        else
                        {
                            SdxResultInfo result = Project_Header.Result[idPhysical];
                            SdxExtreme extreme = SdxExtreme.Create(result);

                            extreme.IdLoadCase = loadCase.Id;
                            extreme.MinValue = minReach;
                            extreme.Max = maxReach;

                            result.LoadCaseExtremes.Add(extreme);

                            Project_Header.Measure[result.MeasureType].MaxValue = Math.Max(Project_Header.Measure[result.MeasureType].MaxValue, maxReach);
                            Project_Header.Measure[result.MeasureType].MinValue = Math.Min(Project_Header.Measure[result.MeasureType].MinValue, minReach);
                        }

                        // count is incremented at the top of each result and reset at the bottom,
                        // so it is 1 wherever it is read inside this loop.
                        foreach (BarNodeResult barNodeResult in barNodeResults)
                        {
                            count++;
                            Element element = RevitDocument.GetElement(barNodeResult.ElementId);
                            AnalyticalMember analMember = element as AnalyticalMember;

                            BuiltInCategory builtInCategory = (BuiltInCategory)element.Category.Id.Value;

                            switch (builtInCategory)
                            {
                                case BuiltInCategory.OST_AnalyticalSpringCurves:
                                case BuiltInCategory.OST_StructuralFraming:
                                case BuiltInCategory.OST_StructuralColumns:
                                case BuiltInCategory.OST_AnalyticalMembers:
                                    {
                                        // nCounter continues the sequence from the node section
                                        // and advances once for every bar-node result in a listed
                                        // category.
                                        nCounter++;
                                        // IdRevit is assigned from the element for every listed
                                        // category except spring curves.
                                        if (!(builtInCategory == BuiltInCategory.OST_RvtLinks ||
                                            builtInCategory == BuiltInCategory.OST_AnalyticalSpringCurves))
                                        {
                                            IdRevit = element.Id.Value;
                                        }

                                        if (analMember != null)
                                        {
                                            Curve curve = analMember.GetCurve();
                                            XYZ p0 = curve.GetEndPoint(0);
                                            XYZ point = null;

                                            double length = curve.Length;
                                            double parCoord = 0;

                                            // The same distance-to-parameter step as for line
                                            // graphs, using the X field of the bar-node result in
                                            // metres.
                                            parCoord = barNodeResult.X / (length * 0.3048);
                                            if (parCoord < 0)
                                                parCoord = 0;

                                            if (parCoord > 1)
                                                parCoord = 1;

                                            point = curve.Evaluate(parCoord, true);

                                            SdxPhysicalValue physicalValue = new SdxPhysicalValue();
                                            physicalValue.Value = barNodeResult.Value;
                                            physicalValue.ValueXYZ = new XYZ(0, 0, barNodeResult.Value);

                                            // Rebar stress values are tied to a newly created
                                            // SdxNode through nCounter, with IdRevit 0 on the
                                            // value and the member id kept as the node's
                                            // IdRelative. Other types are stored against the
                                            // member itself.
                                            if ((int)typeBars == (int)LinearResultType.RebarStress)
                                            {
                                                physicalValue.IdNode = nCounter;
                                                physicalValue.IdRevit = 0;

                                                SdxNode newNode = SdxNode.Create();
                                                newNode.IdRevit = -0;
                                                newNode.Id = nCounter;
                                                newNode.IdRobot = 0;
                                                newNode.IdRelative = IdRevit;
                                                // The evaluated point is in feet, so it is converted
                                                // to metres for the node. The value keeps the point
                                                // in feet.
                                                newNode.Set(point.X * 0.3048, point.Y * 0.3048, point.Z * 0.3048);

                                                Add(newNode);

                                            }
                                            else
                                            {
                                                physicalValue.IdNode = count;
                                                physicalValue.IdRevit = IdRevit;
                                            }
                                            physicalValue.Point = point;

                                            sdxPhysical.Add(physicalValue);
                                        }
                                        break;
                                    }
                                default:
                                    {
                                        break;
                                    }
                            }
                            count = 0;
                        }
                    }
                }

                //SURFACENODES
                SurfaceResultType typesSurfNode = ConvertSurfNodeTypeResultsSdxToResBuilder(idPhysical);
                if (typesSurfNode != SurfaceResultType.NoResult)
                {
                    // Surface-node results carry their position as X, Y and Z in metres rather
                    // than as a distance along a curve.
                    IList<SurfaceNodeResult> surfaceNodeResult = resultsPackage.GetSurfaceNodeResults(resultsPackage.ElementIds.ToList(), _loadCases,
                        new List<SurfaceResultType>() { typesSurfNode });

                    if (surfaceNodeResult.Count > 0)
                    {
                        int count = 0;
                        goodToGo = true;

                        double minReach = 0;
                        double maxReach = 0;
                        // The surface-node extremes are computed up front, and an existing extreme
                        // is widened with them, as in the bar-node section.
                        Project_Header.GetMinMaxValuesSurfsNode(typesSurfNode, resultsPackage, idLoadCase, out minReach, out maxReach);

                        SdxLoadCase loadCase = Project_Header.LoadCase.Single(s => s.Id.Equals(idLoadCase));
                        if (Project_Header.Result[idPhysical].LoadCaseExtremes.Keys.Contains(loadCase.Id))
                        {
                            SdxExtreme extreme = Project_Header.Result[idPhysical].LoadCaseExtremes[loadCase.Id];
                            extreme.Max = Math.Max(extreme.Max, maxReach);
                            extreme.MinValue = Math.Min(extreme.MinValue, minReach);
                        }
                        else
                        {
                            SdxResultInfo result = Project_Header.Result[idPhysical];
                            SdxExtreme extreme = SdxExtreme.Create(result);

                            extreme.IdLoadCase = loadCase.Id;
                            extreme.MinValue = minReach;
                            extreme.Max = maxReach;

                            result.LoadCaseExtremes.Add(extreme);

                            Project_Header.Measure[result.MeasureType].MaxValue = Math.Max(Project_Header.Measure[result.MeasureType].MaxValue, maxReach);
                            Project_Header.Measure[result.MeasureType].MinValue = Math.Min(Project_Header.Measure[result.MeasureType].MinValue, minReach);
                        }

                        foreach (SurfaceNodeResult nodeResult in surfaceNodeResult)
                        {
                            // nCounter advances for every result, including results whose category
                            // falls to the default case, so node numbers can skip.
                            nCounter++;
                            count++;
                            Element element = RevitDocument.GetElement(nodeResult.ElementId);
                            AnalyticalPanel analMember = element as AnalyticalPanel;

                            BuiltInCategory builtInCategory = (BuiltInCategory)element.Category.Id.Value;
                            switch (builtInCategory)
                            {
                                case BuiltInCategory.OST_AnalyticalBeams:
                                case BuiltInCategory.OST_AnalyticalFloors:
                                case BuiltInCategory.OST_StructuralFraming:
                                case BuiltInCategory.OST_StructuralColumns:
                                case BuiltInCategory.OST_AnalyticalMembers:
                                case BuiltInCategory.OST_Walls:
                                    {
                                        if (builtInCategory == BuiltInCategory.OST_Walls ||
                                           builtInCategory == BuiltInCategory.OST_AnalyticalBeams ||
                                           builtInCategory == BuiltInCategory.OST_AnalyticalFloors)
                                        {
                                            IdRevit = element.Id.Value;
                                        }
                                        else
                                        {
                                            IdRevit = element.Id.Value;
                                        }

                                        SdxPhysicalValue physicalValue = new SdxPhysicalValue();
                                        physicalValue.Value = nodeResult.Value;
                                        physicalValue.ValueXYZ = new XYZ(0, 0, nodeResult.Value);
                                        physicalValue.IdNode = nCounter;
                                        physicalValue.IdRevit = 0;

                                        // Positions come in metres and are divided by 0.3048 to
                                        // match the feet used for the other points. For example,
                                        // 3.048 m becomes 10 ft.
                                        XYZ point = new XYZ(nodeResult.X / 0.3048, nodeResult.Y / 0.3048, nodeResult.Z / 0.3048);
                                        physicalValue.Point = point;
                                        sdxPhysical.Add(physicalValue);

                                        // Only surface rebar stress creates SdxNode entries. Other
                                        // surface-node types add the values alone.
                                        if (typesSurfNode == SurfaceResultType.SurfaceRebarStress)
                                        {
                                            SdxNode newNode = SdxNode.Create();

                                            newNode.IdRevit = -0;
                                            newNode.Id = nCounter;
                                            newNode.IdRobot = 0;
                                            newNode.IdRelative = IdRevit;
                                            // The point here is in feet, so, as in the bar-node
                                            // case, it is converted and the SdxNode receives
                                            // metres.
                                            newNode.Set(point.X * 0.3048, point.Y * 0.3048, point.Z * 0.3048);

                                            Add(newNode);
                                        }

                                        break;
                                    }

                                default:
                                    {
                                        break;
                                    }
                            }
                            count = 0;
                        }
                    }
                }

                //Surfaces - Shells Graphs
                if (sdxPhysical.Id == SdxData.EPhysical.I_RES_OTHER_SURF)
                {
                    // One SurfaceGraph comes back per element that has data, with parallel Points
                    // and Values lists.
                    IList<SurfaceGraph> surfaceGraph = resultsPackage.GetSurfaceGraphs(resultsPackage.ElementIds.ToList(), _loadCases,
                        new List<string>()
                        {
                            physicalName
                        }, new SurfaceGraphParameters(UnitsSystem.SI));
                    if (surfaceGraph.Count > 0)
                    {
                        goodToGo = true;
                        int pointNumber = 0;
                        foreach (SurfaceGraph shellGraph in surfaceGraph)
                        {
                            Element element = RevitDocument.GetElement(shellGraph.ElementId);
                            AnalyticalPanel analMembers = null;
                            BuiltInCategory builtInCategory = (BuiltInCategory)element.Category.Id.Value;

                            switch (builtInCategory)
                            {
                                case BuiltInCategory.OST_AnalyticalBeams:
                                case BuiltInCategory.OST_AnalyticalFloors:
                                case BuiltInCategory.OST_StructuralFraming:
                                case BuiltInCategory.OST_StructuralColumns:
                                case BuiltInCategory.OST_AnalyticalMembers:
                                case BuiltInCategory.OST_Walls:
                                    {
                                        analMembers = element as AnalyticalPanel;

                                        if (builtInCategory == BuiltInCategory.OST_Walls ||
                                            builtInCategory == BuiltInCategory.OST_AnalyticalBeams ||
                                            builtInCategory == BuiltInCategory.OST_AnalyticalFloors)
                                        {
                                            IdRevit = element.Id.Value;
                                        }
                                        else
                                        {
                                            IdRevit = element.Id.Value;
                                      
                                        }
                                    
                                        break;
                                    }
                                default:
                                    {
                                        break;
                                    }
                            }

                            // Only the X basis vector of the local coordinate system is copied
                            // into the element record indexed by IdRevit. For a category not
                            // listed above, IdRevit is not reassigned and keeps its previous
                            // value.
                            Project_Header.Element[IdRevit].Lcs.BasisX.X = shellGraph.LocalCoordinateSystem.BasisX.X;
                            Project_Header.Element[IdRevit].Lcs.BasisX.Y = shellGraph.LocalCoordinateSystem.BasisX.Y;
                            Project_Header.Element[IdRevit].Lcs.BasisX.Z = shellGraph.LocalCoordinateSystem.BasisX.Z;
                        
                            pointNumber = 0;

                            // Points and Values are read at the same index, so both lists must
                            // have the same length. Point numbers restart at 1 for every graph.
                            for (int i = 0; i < shellGraph.Points.Count; i++)
                            {
                                pointNumber++;

                                SdxPhysicalValue infoPoints = new SdxPhysicalValue();
                                infoPoints.Value = shellGraph.Values[i];
                                infoPoints.ValueXYZ = new XYZ(0, 0, shellGraph.Values[i]);
                                infoPoints.IdNode = pointNumber;
                                infoPoints.IdRevit = IdRevit;

                                // Surface graph points are in metres and are converted to feet, as
                                // in the surface-node section.
                                XYZ point = new XYZ(shellGraph.Points[i].X / 0.3048, shellGraph.Points[i].Y / 0.3048, shellGraph.Points[i].Z / 0.3048);
                                infoPoints.Point = point;
                                sdxPhysical.Add(infoPoints);
                            }
                        }
                    }
                }
                else //Other shells
                {
                    // Runs for every physical id except I_RES_OTHER_SURF. A NoResult conversion
                    // falls through to the line-surface query.
                    SurfaceResultType typeShells = ConvertSurfTypeResultsSdxToResBuilder(idPhysical);
                    if (typeShells != SurfaceResultType.NoResult)
                    {
                        int pointNumber = 0;

                        List<SurfaceResultType> _types = new List<SurfaceResultType>();
                        _types.Add(typeShells);

                        // Queries surface graphs of the converted type with SI parameters, for all
                        // package elements and the single load case.
                        IList<SurfaceGraph> surfaceGraph = resultsPackage.GetSurfaceGraphs(resultsPackage.ElementIds.ToList(), _loadCases, _types, new SurfaceGraphParameters(UnitsSystem.SI));
                        if (surfaceGraph.Count > 0)
                        {
                            goodToGo = true;

                            SdxLoadCase loadCase = Project_Header.LoadCase.Single(s => s.Id.Equals(idLoadCase));

                            if (Project_Header.Result[idPhysical].LoadCaseExtremes.Keys.Contains(loadCase.Id))
                            {
                                ;
                            }
                            else
                            {
                                double minValue = 0;
                                double max = 0;
                                // Extremes for the requested type and load case. The membrane
                                // force range is scaled below, and the stress range is stored
                                // without the absolute value applied to the points.
                                resultsPackage.GetSurfaceGraphsExtremes(_loadCases, _types, out minValue, out max);

                                //kN to N
                                if ((int)_types[0] >= (int)SurfaceResultType.SurfaceMembraneForceXX &&
                                    (int)_types[0] <= (int)SurfaceResultType.SurfaceMembraneForceYZ)
                                {
                                    // SurfaceMembraneForceXX to SurfaceMembraneForceYZ are scaled
                                    // by 1e-6, matching the point values below. The range test
                                    // depends on the enum order.
                                    minValue *= 0.000001;
                                    max *= 0.000001;
                                }

                                SdxResultInfo result = Project_Header.Result[idPhysical];
                                SdxExtreme extreme = SdxExtreme.Create(result);

                                extreme.IdLoadCase = loadCase.Id;
                                extreme.MinValue = minValue;
                                extreme.Max = max;

                                result.LoadCaseExtremes.Add(extreme);

                                Project_Header.Measure[result.MeasureType].MaxValue = Math.Max(Project_Header.Measure[result.MeasureType].MaxValue, max);
                                Project_Header.Measure[result.MeasureType].MinValue = Math.Min(Project_Header.Measure[result.MeasureType].MinValue, minValue);
                            }

                            foreach (SurfaceGraph shellGraph in surfaceGraph)
                            {
                                Element element = RevitDocument.GetElement(shellGraph.ElementId);
                                BuiltInCategory builtInCategory = (BuiltInCategory)element.Category.Id.Value;
                                switch (builtInCategory)
                                {
                                    case BuiltInCategory.OST_AnalyticalBeams:
                                    case BuiltInCategory.OST_AnalyticalFloors:
                                    case BuiltInCategory.OST_StructuralFraming:
                                    case BuiltInCategory.OST_StructuralColumns:
                                    case BuiltInCategory.OST_AnalyticalMembers:
                                    case BuiltInCategory.OST_Walls:
                                        {
                                            if (builtInCategory == BuiltInCategory.OST_Walls ||
                                                builtInCategory == BuiltInCategory.OST_AnalyticalBeams ||
                                                builtInCategory == BuiltInCategory.OST_AnalyticalFloors)
                                            {
                                                IdRevit = element.Id.Value;
                                            }
                                            else
                                            {
                                                IdRevit = element.Id.Value;
                                            }
                                            break;
                                        }

                                    default:
                                        {
                                            break;
                                        }
                                }

                                // Only BasisX of the element's local system is updated, keyed by
                                // the IdRevit chosen above.
                                Project_Header.Element[IdRevit].Lcs.BasisX.X = shellGraph.LocalCoordinateSystem.BasisX.X;
                                Project_Header.Element[IdRevit].Lcs.BasisX.Y = shellGraph.LocalCoordinateSystem.BasisX.Y;
                                Project_Header.Element[IdRevit].Lcs.BasisX.Z = shellGraph.LocalCoordinateSystem.BasisX.Z;

                                pointNumber = 0;
                                for (int i = 0; i < shellGraph.Points.Count; i++)
                                {
                                    pointNumber++;

                                    // Membrane forces are scaled by 1e-6. Stresses in the Mises to
                                    // maximum-principal range are stored as magnitudes, so -120
                                    // becomes 120. All other types are copied unchanged. ValueXYZ
                                    // below always keeps the raw value.
                                    SdxPhysicalValue infoPoints = new SdxPhysicalValue();

                                    //kN to N
                                    if ((int)_types[0] >= (int)SurfaceResultType.SurfaceMembraneForceXX &&
                                     (int)_types[0] <= (int)SurfaceResultType.SurfaceMembraneForceYZ)
                                        infoPoints.Value = shellGraph.Values[i] * 0.000001;
                                    else if ((int)_types[0] >= (int)SurfaceResultType.SurfaceMembraneMisesStress &&
                                             (int)_types[0] <= (int)SurfaceResultType.SurfaceBendingMaximumPrincipalStress)
                                        infoPoints.Value = Math.Abs(shellGraph.Values[i]);
                                    else
                                        infoPoints.Value = shellGraph.Values[i];

                                    infoPoints.ValueXYZ = new XYZ(0, 0, shellGraph.Values[i]);
                                    infoPoints.IdNode = pointNumber;
                                    infoPoints.IdRevit = IdRevit;

                                    // Converts the graph point from metres to feet before storing
                                    // it.
                                    XYZ point = new XYZ(shellGraph.Points[i].X / 0.3048, shellGraph.Points[i].Y / 0.3048, shellGraph.Points[i].Z / 0.3048);
                                    infoPoints.Point = point;

                                    sdxPhysical.Add(infoPoints);
                                }
                            }
                        }
                    }
                    else
                    {
                        //LINE SURFACE GRAPH
                        SurfaceResultType lineSurfaceType = ConvertLineSurfTypeResultsSdxToResBuilder(idPhysical);
                        // Line-surface graphs are tried only when the surface type conversion gave
                        // NoResult. They have their own conversion from idPhysical.
                        if (lineSurfaceType != SurfaceResultType.NoResult)
                        {
                            IList<SurfaceLineGraph> lineSurfaceGraph = null;
                            // A failure in the query does not stop the handler. The stack trace is
                            // shown and lineSurfaceGraph stays null, so the section is skipped.
                            try
                            {
                                lineSurfaceGraph = resultsPackage.GetSurfaceLineGraphs(resultsPackage.ElementIds.ToList(), _loadCases, new List<SurfaceResultType>() { lineSurfaceType });
                            }
                            catch (Exception e)
                            {
                                System.Windows.Forms.MessageBox.Show(e.StackTrace.ToString());
                            }

                            // The null check covers the exception path as well as an empty result.
                            if (lineSurfaceGraph != null && lineSurfaceGraph.Count > 0)
                            {
                                goodToGo = true;

                                SdxLoadCase loadCase = Project_Header.LoadCase.Single(s => s.Id.Equals(idLoadCase));

                                if (Project_Header.Result[idPhysical].LoadCaseExtremes.Keys.Contains(loadCase.Id))
                                {
                                    // For an existing extreme, only SurfaceMembraneForceX is
                                    // widened with fresh extremes. Every other type keeps what is
                                    // stored.
                                    if (lineSurfaceType == SurfaceResultType.SurfaceMembraneForceX)
                                    {
                                        double minValue = 0;
                                        double max = 0;
                                        resultsPackage.GetSurfaceLineGraphsExtremes(_loadCases,
                                            new List<SurfaceResultType>() { lineSurfaceType },
                                            out minValue, out max);
                                        SdxExtreme extreme = Project_Header.Result[idPhysical].LoadCaseExtremes[loadCase.Id];
                                        extreme.Max = Math.Max(max, extreme.Max);
                                        extreme.MinValue = Math.Min(minValue, extreme.MinValue);
                                    }
                                    ;
                                }
                                else
                                {
                                    double minValue = 0;
                                    double max = 0;
                                    // A new extreme is filled with the package extremes unchanged.
                                    // No unit scaling is applied in this section.
                                    resultsPackage.GetSurfaceLineGraphsExtremes(_loadCases,
                                        new List<SurfaceResultType>() { lineSurfaceType },
                                        out minValue, out max);
                                    SdxResultInfo result = Project_Header.Result[idPhysical];
                                    SdxExtreme extreme = SdxExtreme.Create(result);

                                    extreme.IdLoadCase = loadCase.Id;
                                    extreme.MinValue = minValue;
                                    extreme.Max = max;

                                    result.LoadCaseExtremes.Add(extreme);

                                    Project_Header.Measure[result.MeasureType].MaxValue = Math.Max(Project_Header.Measure[result.MeasureType].MaxValue, max);
                                    Project_Header.Measure[result.MeasureType].MinValue = Math.Min(Project_Header.Measure[result.MeasureType].MinValue, minValue);
                                }

                                foreach (SurfaceLineGraph shellGraph in lineSurfaceGraph)
                                {
                                    Element element = RevitDocument.GetElement(shellGraph.ElementId);

                                    BuiltInCategory builtInCategory = (BuiltInCategory)element.Category.Id.Value;
                                    switch (builtInCategory)
                                    {
                                        case BuiltInCategory.OST_AnalyticalBeams:
                                        case BuiltInCategory.OST_AnalyticalFloors:
                                        case BuiltInCategory.OST_StructuralFraming:
                                        case BuiltInCategory.OST_StructuralColumns:
                                        case BuiltInCategory.OST_AnalyticalMembers:
                                        case BuiltInCategory.OST_Walls:
                                            {
                                                if (builtInCategory == BuiltInCategory.OST_Walls ||
                                                    builtInCategory == BuiltInCategory.OST_AnalyticalBeams ||
                                                    builtInCategory == BuiltInCategory.OST_AnalyticalFloors)
                                                {
                                                    IdRevit = element.Id.Value;
                                                }
                                                else
                                                {
                                                    IdRevit = element.Id.Value;
                                                }
                                                break;
                                            }

                                        default:
                                            {
                                                break;
                                            }
                                    }

                                    // Point numbering restarts at 1 for every line-surface graph.
                                    int count = 0;
                                    for (int i = 0; i < shellGraph.Points.Count; i++)
                                    {
                                        count++;

                                        SdxPhysicalValue infoPoints = new SdxPhysicalValue();

                                        infoPoints.Value = shellGraph.Values[i];
                                        infoPoints.ValueXYZ = new XYZ(0, 0, shellGraph.Values[i]);
                                        infoPoints.IdRevit = IdRevit;
                                        infoPoints.IdNode = count;

                                        // Converts the graph point from metres to feet, as for the
                                        // surface graphs.
                                        XYZ point = new XYZ(shellGraph.Points[i].X / 0.3048, shellGraph.Points[i].Y / 0.3048, shellGraph.Points[i].Z / 0.3048);
                                        infoPoints.Point = point;

                                        sdxPhysical.Add(infoPoints);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Storing happens only when some section found data. Otherwise the no-results message
            // path runs.
            if (goodToGo)
            {
                //SDX
                lock (syncVisualizerRegularData)
                {
                    // The generic ids are stored under the caller's idPhysical, so results that
                    // share one generic category stay apart. In the default case the enum came
                    // from the direct cast, so its integer is idPhysical as well.
                    switch (sdxPhysical.Id)
                    {
                        case SdxData.EPhysical.I_RES_OTHER_NODE:
                        case SdxData.EPhysical.I_RES_OTHER_BAR:
                        case SdxData.EPhysical.I_RES_OTHER_SURF:
                        case SdxData.EPhysical.I_RES_OTHER_SCALAR:
                            {
                                // Add on the visualizer data is called with a key that can already
                                // exist when the same result id is stored twice.
                                Visualizer_ResultRegularData.Add(idPhysical, sdxPhysical);
                                break;
                            }
                        default:
                            {
                                Visualizer_ResultRegularData.Add((int)sdxPhysical.Id, sdxPhysical);
                                break;
                            }
                    }
                }
            }
            else
            {
                // The message is shown at most once. Later calls that also find nothing skip it
                // while the flag stays true.
                if (!Visualizer_IsShowNoResultMessage)
                {
                    // The package's analysis name is formatted into the resource message.
                    // resultsPackage is not null here, because a missing package was either
                    // created or caused the early return.
                    HandleError(string.Format(ResultsExplorer.Properties.Resources.PARSER_ERROR_ResultsIdsNullOrEmpty,
                        resultsPackage.AnalysisName));
                    Visualizer_IsShowNoResultMessage = true;
                }
            }
            // Detaches this handler from the callback it was attached to, so the same completion
            // is not handled again.
            progressCallback.OnCompleting -= Downloader_OnCompleting_ResultRegular;
        }
    }
}
