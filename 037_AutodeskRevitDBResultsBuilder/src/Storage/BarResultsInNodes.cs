#region Using directives
using System.Collections.Generic;
#endregion

namespace Autodesk.Revit.DB.ResultsBuilder.Storage
{
    /// <summary>
    /// Container of results for a bar with only result points in the bar's nodes
    /// </summary>
    public class BarResultsInNodes : BarResultsBase
    {
        /// <summary>
        /// List of calculation points with results
        /// </summary>
        internal List<BarNodeResults> resultPoints;
        /// <summary>
        /// Constructor for a BarResultsInNodes
        /// </summary>
        /// <param name="resultPoints">List of calculation points with results</param>
        public BarResultsInNodes(IEnumerable<BarNodeResults> resultPoints)
        {
            this.resultPoints = new List<BarNodeResults>(resultPoints);
        }
    }
}
