/*
 * Declares a check of a connection node at the given indexes against a connection type and a named
 * analysis result.
 */
using System.Collections.Generic;

using ApplicabilityRanges = Autodesk.AdvanceSteel.ApplicabilityRanges;
using Autodesk.DesignScript.Runtime;

using AdvanceSteel.ConnectionAutomation.Nodes;

namespace AdvanceSteel.ConnectionAutomation
{
    [SupressImportIntoVMAttribute]

    public interface IRangeValidator
    {
        /// <summary>
        /// addInfo maps a string to a second map from strings to lists of strings.
        /// </summary>
        bool Validate(ConnectionNode node, int[] indexes, ConnectionType connType,
                        string analysisResult, 
                        out Dictionary<string,Dictionary<string,List<string>>> addInfo);
    }
}
