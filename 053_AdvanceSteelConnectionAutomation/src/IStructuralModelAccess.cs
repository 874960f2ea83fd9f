using System.Collections.Generic;

using CADLink = Autodesk.AdvanceSteel.CADLink;
using Autodesk.DesignScript.Runtime;

using AdvanceSteel.ConnectionAutomation.Nodes;

namespace AdvanceSteel.ConnectionAutomation
{ 


    /// <summary>
    /// Kind of structural analysis result
    /// </summary>
    [SupressImportIntoVMAttribute]
    [IsVisibleInDynamoLibrary(false)]
    public enum ResultType
    {
        /// <summary>
        /// The order is FX, FY, FZ, MX, MY, MZ, so casting to int depends on it; add values at the
        /// end.
        /// </summary>
        FX, FY, FZ, MX, MY, MZ // forces and moments along the X, Y and Z axes
    };

    [SupressImportIntoVMAttribute]
    public interface IStructuralModelAccess
    {
        /// <summary>
        /// Returns false when no value exists for the zone and result type; val is only meaningful
        /// on true.
        /// </summary>
        bool GetAnalysisResult(Zone zone, ResultType resultType,
                               string analysisResult,
                               out double val);

        /// <summary>
        /// Returns false when no analysis results are available.
        /// </summary>
        bool GetAnalysisResults(out IEnumerable<AnalysisResult> analysisResults);

    }
}
