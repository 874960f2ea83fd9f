#region Using directives
using System.Collections.Generic;
#endregion

namespace Autodesk.Revit.DB.ResultsBuilder.Storage
{
    /// <summary>
    /// Container of structural properties for a bar with multiple calculation points
    /// </summary>
    public class BarTaperedProperties
    {
        /// <summary>
        /// Constructor for a BarTaperedProperties
        /// </summary>
        /// <param name="properties">List of structural properties for the calculation points</param>
        public BarTaperedProperties(ICollection<BarPointProperties> properties)
        {
        }
    }
}
