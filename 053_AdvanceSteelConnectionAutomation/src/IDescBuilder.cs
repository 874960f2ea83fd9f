/*
 * Declares how element IDs given as strings become a sequence of structure data, excluded from
 * Dynamo VM import.
 */
using System.Collections.Generic;

using Autodesk.DesignScript.Runtime;

using AdvanceSteel.ConnectionAutomation.Nodes;

namespace AdvanceSteel.ConnectionAutomation
{
    [SupressImportIntoVMAttribute]
        public interface IDescBuilder
        {
        IEnumerable<StructureData> BuildDescriptors(IEnumerable<string> elemIds);
    }
}
