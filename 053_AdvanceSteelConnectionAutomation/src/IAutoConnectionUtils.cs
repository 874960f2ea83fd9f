/*
 * Declares one operation that groups auto-connection descriptors into jagged arrays of zone
 * results, excluded from Dynamo VM import.
 */
using Autodesk.AdvanceSteel.AutoConnection;
using Autodesk.DesignScript.Runtime;

namespace AdvanceSteel.ConnectionAutomation
{
    [SupressImportIntoVMAttribute]
    public interface IAutoConnectionUtils
    {
        int Group(AutoConnectionDescriptor[] descriptors,ref ZoneResult[][] groups);
    }
}
