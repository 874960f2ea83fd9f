#region Using directives
using System.Collections.Generic;
#endregion

namespace Autodesk.Revit.DB.ResultsBuilder.Storage
{
    /// <summary>
    /// Container of results for a bar with multiple calculation points
    /// </summary>
    public class BarResultsByPoints : BarResultsBase
    {
        /// <summary>
        /// List of calculation points with results
        /// </summary>
        internal List<BarPointResults> resultPoints;

        /// <summary>
        /// Constructor for a BarResultsByPoints
        /// </summary>
        /// <param name="resultPoints">List of calculation points with results</param>
        public BarResultsByPoints(IEnumerable<BarPointResults> resultPoints)
        {
            this.resultPoints = new List<BarPointResults>(resultPoints);
        }
    }
}
