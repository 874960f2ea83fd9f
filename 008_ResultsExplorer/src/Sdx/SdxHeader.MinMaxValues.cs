/*
 * Finds the smallest and largest value of one result for one load case in a results package and
 * writes them to out parameters. Overloads cover surface graphs, line graphs, bar and surface node
 * results, nodal reactions and their envelopes, keyed either by a predefined result type or by a
 * result name. Each scan starts the minimum at double.MaxValue and the maximum at double.MinValue,
 * so the first value read replaces both, and most overloads return 0 and 0 when the package gives
 * back no results. The SetHeaderResultsOther methods walk user-defined measurements, build one
 * numbered SdxResultInfo per measurement, fill its SdxExtreme entries from the name-keyed scans,
 * and append it to Result. GetMaxMinDeformationBars combines the U, V and W bar deformation graphs
 * into vectors to find the largest displacement length.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ResultsBuilder;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Media.Media3D;
using static ResultsExplorer.Sdx.SdxData;

/// Class for manage the data of a package of results

namespace ResultsExplorer.Sdx
{
/// Define the header of the BIM 360 pack
public partial class SdxHeader : SdxMultiFormatItem
{

    /// <summary>
    /// Queries the surface graphs of every element in the package for one case and one type, then
    /// folds each matching graph's values into a single range. For the four bending and uniform
    /// thickness types listed below, a negative minimum is turned into a magnitude range that
    /// starts at 0.
    /// </summary>
    public void GetMinMaxValuesSurfaces(SurfaceResultType resType, ResultsPackage package, ElementId idRevitCase, out double minVal, out double maxVal)
    {
        minVal = double.MaxValue;
        maxVal = double.MinValue;

        List<SurfaceResultType> lstResType = new() { resType };
        // package.ElementIds scopes the query to every element the package holds, and the case
        // list has a single entry.
        IList<SurfaceGraph> lstRes = package.GetSurfaceGraphs(package.ElementIds, new List<ElementId> { idRevitCase }, lstResType);

        // An empty query means no data for this case, so 0 and 0 are returned instead of the
        // sentinels.
        if (lstRes.Count == 0)
        {
            minVal = 0;
            maxVal = 0;
        }
        else
        {
            double maxValRes;
            double minValRes;

            foreach (SurfaceGraph sg in lstRes)
            {
                // The query already asked only for resType. This check skips any graph of another
                // type, and if none match, both outputs keep their sentinels.
                if (resType == sg.ResultType)
                {
                    // Each graph needs at least one value, since LINQ Max and Min throw
                    // InvalidOperationException on an empty sequence.
                    maxValRes = sg.Values.Max();
                    minValRes = sg.Values.Min();

                    if (maxValRes > maxVal)
                        maxVal = maxValRes;
                    if (minValRes < minVal)
                        minVal = minValRes;
                }
            }

            //check if MIN value is negative
            switch (resType)
            {
                case SurfaceResultType.I_SR_LOCAL_WORLD_BENDING_XX:
                case SurfaceResultType.I_SR_LOCAL_WORLD_BENDING_YY:
                case SurfaceResultType.I_SR_UNIFORM_THICKNESS_XX:
                case SurfaceResultType.I_SR_UNIFORM_THICKNESS_YY:
                    // Example: values from -8 to 5 give maxValRes 8, minVal 0 and maxVal 8, so the
                    // range becomes 0 to 8. Values from -2 to 5 give 0 to 5, as 2 does not exceed
                    // 5.
                    if (minVal < 0)
                    {
                        maxValRes = Math.Abs(minVal);
                        minVal = 0;
                        if (maxValRes > maxVal)
                            maxVal = maxValRes;
                    }
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// This function is used when result is not predefined in Enumeration
    /// </summary>
    public void GetMinMaxValuesSurfaces(string resultName, ResultsPackage package, ElementId idRevitCase, out double minVal, out double maxVal)
    {
        // try to search array list for the extremes of the load case
        minVal = double.MaxValue;
        // This overload starts both extremes at sentinels, so the range is that of the values.
        // Values from 2 to 7 give 2 and 7.
        maxVal = double.MinValue;

        // The name-keyed query asks for values in the US units system. Unlike the enum overload
        // there is no type check, so every graph returned is folded in.
        IList<SurfaceGraph> lstRes = package.GetSurfaceGraphs(package.ElementIds, new List<ElementId> { idRevitCase }, new List<string>() { resultName }, new SurfaceGraphParameters(UnitsSystem.US));
        if (lstRes.Count == 0)
        {
            minVal = 0;
            maxVal = 0;
        }
        else
        {
            foreach (SurfaceGraph sg in lstRes)
            {
                double maxValRes = sg.Values.Max();
                double minValRes = sg.Values.Min();

                if (maxValRes > maxVal)
                    maxVal = maxValRes;
                if (minValRes < minVal)
                    minVal = minValRes;

            }
        }
    }

    /// <summary>
    /// Name-keyed version for line graphs that requests US units. Each graph contributes the
    /// smallest and largest V among its points. Example: two graphs with V from -3 to 1 and from 0
    /// to 6 give -3 and 6.
    /// </summary>
    public void GetMinMaxValuesBars(string resultName, ResultsPackage package, ElementId idRevitCase, out double minVal, out double maxVal)
    {
        minVal = double.MaxValue;
        maxVal = double.MinValue;

        IList<LineGraph> lstRes = package.GetLineGraphs(package.ElementIds, new List<ElementId>() { idRevitCase }, new List<string>() { resultName }, new LineGraphParameters(UnitsSystem.US));
        
        if (lstRes.Count == 0)
        {
            minVal = 0;
            maxVal = 0;
        }
        else
        {
            foreach (LineGraph lg in lstRes)
            {
                // Points are compared by V only, so no other point field affects the range.
                double maxValRes = lg.Points.Max((q) => q.V);
                double minValRes = lg.Points.Min((q) => q.V);

                if (maxValRes > maxVal)
                    maxVal = maxValRes;
                if (minValRes < minVal)
                    minVal = minValRes;

            }
        }
    }
    /// <summary>
    /// Reduces line graph envelopes of one type to a range anchored at 0 on one side. For
    /// I_ENV_BOTTOM the largest top maximum becomes maxVal and minVal is set to 0. For I_ENV_TOP
    /// the smallest bottom minimum becomes minVal and maxVal is set to 0. Example: I_ENV_BOTTOM
    /// with top maxima 4 and 9 gives 0 to 9.
    /// </summary>
    public void GetMinMaxValuesBarsEnvelope(EEnvelopeType envelopeType, LinearResultType resType, ResultsPackage package, ElementId idRevitCase, out double minVal, out double maxVal)
    {
        minVal = double.MaxValue;
        maxVal = double.MinValue;

        List<LinearResultType> lstResType = new() { resType };
        // Envelopes are queried without a units parameter, unlike the name-keyed overloads.
        IList<LineGraphEnvelope> lsEnvelope = package.GetLineGraphsEnvelopes(package.ElementIds, new List<ElementId> { idRevitCase }, lstResType);

        if (lsEnvelope.Count == 0)
        {
            minVal = 0;
            maxVal = 0;
        }
        else
        {
            double maxValRes = 0;
            double minValRes = 0;

            foreach (LineGraphEnvelope lg in lsEnvelope)
            {
                if (resType == lg.ResultType)
                {
                    switch (envelopeType)
                    {
                        case EEnvelopeType.I_ENV_BOTTOM:
                            maxValRes = lg.GetTopMaxValue();
                            if (maxValRes > maxVal)
                                maxVal = maxValRes;
                            minVal = 0;
                            break;
                        case EEnvelopeType.I_ENV_TOP:
                            minValRes = lg.GetBottomMinValue();
                            if (minValRes < minVal)
                                minVal = minValRes;
                            maxVal = 0;
                            break;
                        // Any other envelope type changes nothing, so both outputs keep their
                        // sentinels.
                        default:
                            break;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Enum-keyed version for line graphs, with the same type check as the surface overload. Each
    /// matching graph contributes the min and max V of its points.
    /// </summary>
    public void GetMinMaxValuesBars(LinearResultType resType, ResultsPackage package, ElementId idRevitCase, out double minVal, out double maxVal)
    {
        minVal = double.MaxValue;
        maxVal = double.MinValue;

        List<LinearResultType> lstResType = new() { resType };
        IList<LineGraph> lstRes = package.GetLineGraphs(package.ElementIds, new List<ElementId>() { idRevitCase }, lstResType);

        if (lstRes.Count == 0)
        {
            minVal = 0;
            maxVal = 0;
        }
        else
        {
            foreach (LineGraph lg in lstRes)
            {
                if (resType == lg.ResultType)
                {
                    double maxValRes = lg.Points.Max((q) => q.V);
                    double minValRes = lg.Points.Min((q) => q.V);

                    if (maxValRes > maxVal)
                        maxVal = maxValRes;
                    if (minValRes < minVal)
                        minVal = minValRes;
                }
            }
        }
    }
    /// <summary>
    /// Each bar node result holds one scalar Value, so that value serves as both the local minimum
    /// and maximum. Example: values 2, -5 and 7 give -5 and 7.
    /// </summary>
    public void GetMinMaxValuesBarsNode(LinearResultType resType, ResultsPackage package, ElementId idRevitCase, out double minVal, out double maxVal)
    {
        minVal = double.MaxValue;
        maxVal = double.MinValue;

        List<LinearResultType> lstResType = new() { resType };
        IList<BarNodeResult> lstRes = package.GetBarNodeResults(package.ElementIds, new List<ElementId>() { idRevitCase }, lstResType);

        if (lstRes.Count == 0)
        {
            minVal = 0;
            maxVal = 0;
        }
        else
        {
            foreach (BarNodeResult lg in lstRes)
            {
                if (resType == lg.ResultType)
                {
                    double maxValRes = lg.Value;
                    double minValRes = lg.Value;

                    if (maxValRes > maxVal)
                        maxVal = maxValRes;
                    if (minValRes < minVal)
                        minVal = minValRes;
                }
            }
        }
    }

    /// <summary>
    /// For I_ENV_BOTTOM this reads the MaxValues array of each envelope, and for I_ENV_TOP its
    /// MinValues array. It returns the range of the chosen array across all envelopes.
    /// </summary>
    public void GetMinMaxValuesSurfaceEnvelope(SurfaceResultType resType, EEnvelopeType envType, ResultsPackage package, ElementId idRevitCase, out double minVal, out double maxVal)
    {
        minVal = double.MaxValue;
        maxVal = double.MinValue;

        // With no envelopes returned the loop does not run, so both outputs stay at
        // double.MaxValue and double.MinValue rather than becoming 0.
        IList<SurfaceGraphEnvelope> lst = package.GetSurfaceGraphsEnvelopes(package.ElementIds, new List<ElementId> { idRevitCase }, new List<SurfaceResultType> { resType });

        // These are declared outside the loop and start at 0. For an envType other than bottom or
        // top they are never set, so 0 is folded in and the result is 0 and 0 whenever any
        // envelope exists.
        double minValLoc = 0;
        double maxValLoc = 0;

        foreach (SurfaceGraphEnvelope sge in lst)
        {
            switch (envType)
            {
                case EEnvelopeType.I_ENV_BOTTOM:
                    maxValLoc = sge.MaxValues.Max();
                    minValLoc = sge.MaxValues.Min();
                    break;
                case EEnvelopeType.I_ENV_TOP:
                    maxValLoc = sge.MinValues.Max();
                    minValLoc = sge.MinValues.Min();
                    break;
            }

            if (maxValLoc > maxVal)
                maxVal = maxValLoc;
            if (minValLoc < minVal)
                minVal = minValLoc;
        }
    }

    /// <summary>
    /// Applies the same scalar fold as the bar node version to surface node results of one type.
    /// </summary>
    public void GetMinMaxValuesSurfsNode(SurfaceResultType resType, ResultsPackage package, ElementId idRevitCase, out double minVal, out double maxVal)
    {
        minVal = double.MaxValue;
        maxVal = double.MinValue;

        List<SurfaceResultType> lstResType = new() { resType };
        IList<SurfaceNodeResult> lstRes = package.GetSurfaceNodeResults(package.ElementIds, new List<ElementId>() { idRevitCase }, lstResType);

        if (lstRes.Count == 0)
        {
            minVal = 0;
            maxVal = 0;
        }
        else
        {
            foreach (SurfaceNodeResult lg in lstRes)
            {
                if (resType == lg.ResultType)
                {
                    double maxValRes = lg.Value;
                    double minValRes = lg.Value;

                    if (maxValRes > maxVal)
                        maxVal = maxValRes;
                    if (minValRes < minVal)
                        minVal = minValRes;
                }
            }
        }
    }

    /// This function is used when result is not predefined in Enumeration
    public void GetMinMaxValuesReactions(int dir, string resName, ResultsPackage package, ElementId idRevitCase, out double minVal, out double maxVal)
    {
        // Name-keyed reactions, with values requested in US units. Each node result is a vector,
        // and dir picks which component, X, Y or Z, is folded into the range.
        minVal = double.MaxValue;
        maxVal = double.MinValue;

        IList<NodeResult> lst = package.GetNodeResults(package.ElementIds, new List<ElementId>() { idRevitCase }, resName, UnitsSystem.US);
        if (lst.Count == 0)
        {
            minVal = 0;
            maxVal = 0;
        }
        else
        {
            foreach (NodeResult nr in lst)
            {
                // The local values start at 0, so a dir outside X, Y and Z folds 0 from every node
                // and the range becomes 0 to 0.
                double maxValLoc = 0.0, minValLoc = 0.0;

                switch (dir)
                {
                    case (int)EDirection.I_DIR_X:
                        minValLoc = nr.Value.X;
                        maxValLoc = nr.Value.X;
                        break;
                    case (int)EDirection.I_DIR_Y:
                        minValLoc = nr.Value.Y;
                        maxValLoc = nr.Value.Y;
                        break;
                    case (int)EDirection.I_DIR_Z:
                        minValLoc = nr.Value.Z;
                        maxValLoc = nr.Value.Z;
                        break;
                }

                // Example with dir I_DIR_Z and node Z values 3, -1 and 4: minVal goes MaxValue, 3,
                // -1, -1 and maxVal goes MinValue, 3, 3, 4.
                minVal = Math.Min(minVal, minValLoc);
                maxVal = Math.Max(maxVal, maxValLoc);

            }
        }
    }

    /// <summary>
    /// Enum-keyed twin of the reaction scan above. It differs only in passing a NodeResultType and
    /// no units system to GetNodeResults.
    /// </summary>
    public void GetMinMaxValuesReactions(int dir, NodeResultType resType, ResultsPackage package, ElementId idRevitCase, out double minVal, out double maxVal)
    {
        minVal = double.MaxValue;
        maxVal = double.MinValue;

        IList<NodeResult> lst = package.GetNodeResults(package.ElementIds, new List<ElementId>() { idRevitCase }, resType);
        if (lst.Count == 0)
        {
            minVal = 0;
            maxVal = 0;
        }
        else
        {
            foreach (NodeResult nr in lst)
            {
                double maxValLoc = 0.0, minValLoc = 0.0;

                switch (dir)
                {
                    case (int)EDirection.I_DIR_X:
                        minValLoc = nr.Value.X;
                        maxValLoc = nr.Value.X;
                        break;
                    case (int)EDirection.I_DIR_Y:
                        minValLoc = nr.Value.Y;
                        maxValLoc = nr.Value.Y;
                        break;
                    case (int)EDirection.I_DIR_Z:
                        minValLoc = nr.Value.Z;
                        maxValLoc = nr.Value.Z;
                        break;
                }

                minVal = Math.Min(minVal, minValLoc);
                maxVal = Math.Max(maxVal, maxValLoc);

            }
        }
    }

    /// <summary>
    /// Finds reaction envelope extremes per component. I_ENV_BOTTOM folds the BottomValue of every
    /// node and I_ENV_TOP its TopValue. X, Y and Z are tracked independently, so minVal and maxVal
    /// need not be values of any single node.
    /// </summary>
    public void GetMinMaxValuesReactionsEnvelope(NodeResultType resType, EEnvelopeType envType, ResultsPackage package, ElementId idCase, out XYZ minVal, out XYZ maxVal)
    {
        double xMin = double.MaxValue;
        double xMax = double.MinValue;
        double yMin = double.MaxValue;
        double yMax = double.MinValue;
        double zMin = double.MaxValue;
        double zMax = double.MinValue;

        IList<NodeResultEnvelope> lst = package.GetNodeResultsEnvelope(package.ElementIds, new List<ElementId>() { idCase }, resType);
        foreach (NodeResultEnvelope nr in lst)
        {
            switch (envType)
            {
                case EEnvelopeType.I_ENV_BOTTOM:
                    if (xMin > nr.BottomValue.X)
                        xMin = nr.BottomValue.X;
                    if (xMax < nr.BottomValue.X)
                        xMax = nr.BottomValue.X;
                    if (yMin > nr.BottomValue.Y)
                        yMin = nr.BottomValue.Y;
                    if (yMax < nr.BottomValue.Y)
                        yMax = nr.BottomValue.Y;
                    if (zMin > nr.BottomValue.Z)
                        zMin = nr.BottomValue.Z;
                    if (zMax < nr.BottomValue.Z)
                        zMax = nr.BottomValue.Z;
                    break;
                case EEnvelopeType.I_ENV_TOP:
                    if (xMin > nr.TopValue.X)
                        xMin = nr.TopValue.X;
                    if (xMax < nr.TopValue.X)
                        xMax = nr.TopValue.X;
                    if (yMin > nr.TopValue.Y)
                        yMin = nr.TopValue.Y;
                    if (yMax < nr.TopValue.Y)
                        yMax = nr.TopValue.Y;
                    if (zMin > nr.TopValue.Z)
                        zMin = nr.TopValue.Z;
                    if (zMax < nr.TopValue.Z)
                        zMax = nr.TopValue.Z;
                    break;
            }
        }

        // Example: bottom values (1, -2, 3) and (4, 0, -1) give minVal (1, -2, -1) and maxVal (4,
        // 0, 3). With no envelopes or another envType, the vectors are built from the untouched
        // sentinels.
        minVal = new XYZ(xMin, yMin, zMin);
        maxVal = new XYZ(xMax, yMax, zMax);
    }

    /// Set the header of the results
    protected bool SetHeaderResultsOtherNode(IList<MeasurementDescription> measurements, ResultsPackage package)
    {
        // Both counters advance once per measurement and stay equal. The n-th measurement,
        // counting from 0, gets MeasureType 6000 + n and IdPhysical (int)I_RES_OTHER_NODE + n, so
        // the third gets MeasureType 6002.
        int otherResPhysical = 0;
        int otherResUser = 0;
        foreach (MeasurementDescription res in measurements)
        {
            SdxResultInfo sdxResInfoOther = SdxResultInfo.Create(Result);
            sdxResInfoOther.HasEnvelope = false;
            sdxResInfoOther.MeasureType = 6000 + otherResUser;
            sdxResInfoOther.Physical = EPhysical.I_RES_OTHER_NODE;
            sdxResInfoOther.IdPhysical = (int)sdxResInfoOther.Physical + otherResPhysical++;
            otherResUser++;

            // One extreme is stored per load case. For an envelope measurement every entry gets
            // IdLoadCase -1 and is filled from a scan with a null case, so all entries carry the
            // same range.
            foreach (SdxLoadCase analysis in LoadCase)
            {
                SdxExtreme sdxMaxMinOther = SdxExtreme.Create(sdxResInfoOther);
                if (MeasurementDependencyType.Envelope != res.DependencyType)
                    sdxMaxMinOther.IdLoadCase = analysis.Id;
                else
                    sdxMaxMinOther.IdLoadCase = new ElementId(-1L);

                double minVal = 0, maxVal = 0;
                if (res.DependencyType == MeasurementDependencyType.Envelope)
                {
                    // Both branches read the X component of each node value.
                    GetMinMaxValuesReactions((int)EDirection.I_DIR_X, res.Name, package, null, out minVal, out maxVal);
                }
                else
                {
                    GetMinMaxValuesReactions((int)EDirection.I_DIR_X, res.Name, package, sdxMaxMinOther.IdLoadCase, out minVal, out maxVal);
                }

                sdxMaxMinOther.Max = maxVal;
                sdxMaxMinOther.MinValue = minVal;
                sdxResInfoOther.LoadCaseExtremes.Add(sdxMaxMinOther);
            }
            // The result is appended only after all its extremes are added. The method returns
            // true whether or not any measurement was given.
            Result.Add(sdxResInfoOther);
        }
        return true;
    }

    /// Set the header of the results
    protected bool SetHeaderResultsOtherNode(IList<MeasurementDescription> measurements, Autodesk.Revit.DB.ResultsBuilder.RemoteResults.ResultsPackageDescriptor packageRemote)
    {
        // Remote overload using the same numbering as the package overload. No values are read, so
        // each load case gets an extreme of 0 and 0.
        int otherResPhysical = 0;
        int otherResUser = 0;
        foreach (MeasurementDescription res in measurements)
        {
            SdxResultInfo sdxResInfoOther = SdxResultInfo.Create(Result);
            sdxResInfoOther.HasEnvelope = false;
            sdxResInfoOther.MeasureType = 6000 + otherResUser;
            sdxResInfoOther.Physical = EPhysical.I_RES_OTHER_NODE;
            sdxResInfoOther.IdPhysical = (int)sdxResInfoOther.Physical + otherResPhysical++;
            otherResUser++;

            foreach (SdxLoadCase analysis in LoadCase)
            {
                SdxExtreme sdxMaxMinOther = SdxExtreme.Create(sdxResInfoOther);
                sdxMaxMinOther.IdLoadCase = analysis.Id;

                double minVal = 0, maxVal = 0;

                sdxMaxMinOther.Max = maxVal;
                sdxMaxMinOther.MinValue = minVal;
                sdxResInfoOther.LoadCaseExtremes.Add(sdxMaxMinOther);
            }
            Result.Add(sdxResInfoOther);
        }
        return true;
    }


    /// Set the header of the results
    protected bool SetHeaderResultsOtherBar(IList<MeasurementDescription> measurements, ResultsPackage package)
    {
        // With no measurements nothing is added and false is returned, unlike the node overloads.
        if (measurements.Count == 0)
            return false;
        // Uses the same numbering scheme as the node version with base 4000, so the first bar
        // measurement gets MeasureType 4000 and IdPhysical (int)I_RES_OTHER_BAR.
        int otherResPhysical = 0;
        int otherResUser = 0;
        foreach (MeasurementDescription res in measurements)
        {
            SdxResultInfo sdxResInfoOther = SdxResultInfo.Create(Result);
            sdxResInfoOther.HasEnvelope = false;
            sdxResInfoOther.MeasureType = 4000 + otherResUser;
            sdxResInfoOther.Physical = EPhysical.I_RES_OTHER_BAR;
            sdxResInfoOther.IdPhysical = (int)sdxResInfoOther.Physical + otherResPhysical++;
            otherResUser++;

            // Only the first load case is read, so at least one load case must exist and each bar
            // measurement gets a single extreme. Envelope measurements store IdLoadCase -1 and
            // scan with a null case.
            SdxLoadCase analysis = LoadCase[0];
            SdxExtreme sdxMaxMinOther = SdxExtreme.Create(sdxResInfoOther);
            if (MeasurementDependencyType.Envelope != res.DependencyType)
                sdxMaxMinOther.IdLoadCase = analysis.Id;
            else
                sdxMaxMinOther.IdLoadCase = new ElementId(-1L);

            double minVal = 0, maxVal = 0;
            if (res.DependencyType == MeasurementDependencyType.Envelope)
            {
                GetMinMaxValuesBars(res.Name, package, null, out minVal, out maxVal);
            }
            else
            {
                GetMinMaxValuesBars(res.Name, package, analysis.Id, out minVal, out maxVal);
            }

            sdxMaxMinOther.Max = maxVal;
            sdxMaxMinOther.MinValue = minVal;
            sdxResInfoOther.LoadCaseExtremes.Add(sdxMaxMinOther);
            Result.Add(sdxResInfoOther);
        }
        return true;
    }

    /// Set the header of the results
    protected bool SetHeaderResultsOtherSurface(IList<MeasurementDescription> measurements, ResultsPackage package)
    {
        if (measurements.Count == 0)
            return false;
        // Surface measurements are numbered from 5000 in the same way, with IdPhysical counted
        // from I_RES_OTHER_SURF.
        int otherResPhysical = 0;
        int otherResUser = 0;
        foreach (MeasurementDescription res in measurements)
        {
            SdxResultInfo sdxResInfoOther = SdxResultInfo.Create(Result);
            sdxResInfoOther.HasEnvelope = false;
            sdxResInfoOther.MeasureType = 5000 + otherResUser;
            sdxResInfoOther.Physical = EPhysical.I_RES_OTHER_SURF;
            sdxResInfoOther.IdPhysical = (int)sdxResInfoOther.Physical + otherResPhysical++;
            otherResUser++;

            // As for bars, only LoadCase[0] feeds the single extreme, which is read through the
            // name-keyed surface scan.
            SdxLoadCase analysis = LoadCase[0];
            SdxExtreme sdxMaxMinOther = SdxExtreme.Create(sdxResInfoOther);
            if (MeasurementDependencyType.Envelope != res.DependencyType)
                sdxMaxMinOther.IdLoadCase = LoadCase[0].Id;
            else
                sdxMaxMinOther.IdLoadCase = new ElementId(-1L);

            double minVal = 0, maxVal = 0;
            if (res.DependencyType == MeasurementDependencyType.Envelope)
            {
                GetMinMaxValuesSurfaces(res.Name, package, null, out minVal, out maxVal);
            }
            else
            {
                GetMinMaxValuesSurfaces(res.Name, package, analysis.Id, out minVal, out maxVal);
            }

            sdxMaxMinOther.Max = maxVal;
            sdxMaxMinOther.MinValue = minVal;
            sdxResInfoOther.LoadCaseExtremes.Add(sdxMaxMinOther);
            Result.Add(sdxResInfoOther);
        }
        return true;
    }

    /// Set the header of the results
    protected bool SetHeaderResultsOtherBar(IList<MeasurementDescription> measurements, Autodesk.Revit.DB.ResultsBuilder.RemoteResults.ResultsPackageDescriptor packageRemote)
    {
        // Remote bar overload. It returns false on no measurements; otherwise it adds one extreme
        // per load case, each with Max and MinValue 0, since no values are read.
        if (measurements.Count == 0)
            return false;
        int otherResPhysical = 0;
        int otherResUser = 0;
        foreach (MeasurementDescription res in measurements)
        {
            SdxResultInfo sdxResInfoOther = SdxResultInfo.Create(Result);
            sdxResInfoOther.HasEnvelope = false;
            sdxResInfoOther.MeasureType = 4000 + otherResUser;
            sdxResInfoOther.Physical = EPhysical.I_RES_OTHER_BAR;
            sdxResInfoOther.IdPhysical = (int)sdxResInfoOther.Physical + otherResPhysical++;
            otherResUser++;

            foreach (SdxLoadCase analysis in LoadCase)
            {
                SdxExtreme sdxMaxMinOther = SdxExtreme.Create(sdxResInfoOther);
                sdxMaxMinOther.IdLoadCase = analysis.Id;

                double minVal = 0, maxVal = 0;
                sdxMaxMinOther.Max = maxVal;
                sdxMaxMinOther.MinValue = minVal;
                sdxResInfoOther.LoadCaseExtremes.Add(sdxMaxMinOther);
            }
            Result.Add(sdxResInfoOther);
        }
        return true;
    }

    /// Set the header of the results
    protected bool SetHeaderResultsOtherSurface(IList<MeasurementDescription> measurements, Autodesk.Revit.DB.ResultsBuilder.RemoteResults.ResultsPackageDescriptor packageRemote)
    {
        // Remote surface overload, matching the remote bar one but with base 5000 and
        // I_RES_OTHER_SURF.
        if (measurements.Count == 0)
            return false;
        int otherResPhysical = 0;
        int otherResUser = 0;
        foreach (MeasurementDescription res in measurements)
        {
            SdxResultInfo sdxResInfoOther = SdxResultInfo.Create(Result);
            sdxResInfoOther.HasEnvelope = false;
            sdxResInfoOther.MeasureType = 5000 + otherResUser;
            sdxResInfoOther.Physical = EPhysical.I_RES_OTHER_SURF;
            sdxResInfoOther.IdPhysical = (int)sdxResInfoOther.Physical + otherResPhysical++;
            otherResUser++;

            foreach (SdxLoadCase analysis in LoadCase)
            {
                SdxExtreme sdxMaxMinOther = SdxExtreme.Create(sdxResInfoOther);
                sdxMaxMinOther.IdLoadCase = analysis.Id;

                double minVal = 0, maxVal = 0;

                sdxMaxMinOther.Max = maxVal;
                sdxMaxMinOther.MinValue = minVal;
                sdxResInfoOther.LoadCaseExtremes.Add(sdxMaxMinOther);
            }
            Result.Add(sdxResInfoOther);
        }
        return true;
    }


    /// <summary>
    /// This method is used to retrieve the max and min values of bars deformation, used inside the method to size the deformation
    /// </summary>
    public void GetMaxMinDeformationBars(ElementId idRevitCase, ResultsPackage package, out double maxV)
    {
        // maxV starts at 0 rather than a sentinel because it holds vector lengths, which are never
        // negative. It stays 0 when no graphs come back.
        maxV = 0;
        double maxVLoc = 0;

        LineGraphParameters p = new(UnitsSystem.US);

        // The loop below expects the graphs in each group in the order they are listed here: U, V,
        // W.
        List<LinearResultType> resTypes = new();
        resTypes.Add(LinearResultType.I_LR_BAR_DEFORMATION_U);
        resTypes.Add(LinearResultType.I_LR_BAR_DEFORMATION_V);
        resTypes.Add(LinearResultType.I_LR_BAR_DEFORMATION_W);

        ICollection<ElementId> ids = package.ElementIds;
        IList<LineGraph> lst = package.GetLineGraphs(ids, new List<ElementId> { idRevitCase }, resTypes, p);
        // Graphs are read in groups of I_DIR_MAX_NUM, starting at indices divisible by it. If the
        // count is not a multiple of it, no group is read and maxV stays 0.
        if (lst.Count % (int)EDirection.I_DIR_MAX_NUM == 0)
        {
            for (int i = 0; i < lst.Count; i++)
            {
                if (i%(int)EDirection.I_DIR_MAX_NUM == 0)
                {
                    // The graphs at i, i + 1 and i + 2 are treated as the U, V and W components of
                    // one bar.
                    LineGraph graphU = lst[i];
                    LineGraph graphV = lst[i + 1];
                    LineGraph graphW = lst[i + 2];

                    XYZ ptOffset = null;
                    // The point count comes from graphU, so graphV and graphW must hold at least
                    // as many points.
                    for (int j = 0; j < lst[i].Points.Count; j++)
                    {
                        ptOffset = new XYZ(graphU.Points[j].V, graphV.Points[j].V, graphW.Points[j].V);
                        // The length is the Euclidean norm of the displacement. Example: U 3, V 4
                        // and W 0 give 5, which replaces maxV if it is larger.
                        maxVLoc = ptOffset.GetLength();
                        maxV = Math.Max(maxV, maxVLoc);
                    }
                }
            }
        }
    }
}

}
