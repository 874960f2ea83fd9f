/*
 * Declares one query listing the available structural fabrication standards, excluded from Dynamo
 * VM import.
 */
using Autodesk.DesignScript.Runtime;

using AdvanceSteel.ConnectionAutomation.Nodes;

using System.Collections.Generic;

namespace AdvanceSteel.ConnectionAutomation
{
    [SupressImportIntoVMAttribute]
    public interface IStructuralTypesUtils
    {
        IList<StructuralFabricationStandard> GetAvailableFabricationTypes();
    }
}
