/*
 * Declares the connection operations other code works through, covering connection types read from
 * a library, connection creation, range tables and external handles, all excluded from Dynamo VM
 * import.
 */
using Autodesk.AdvanceSteel.ApplicabilityRanges;
using Autodesk.AdvanceSteel.CADLink.Database;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.DesignScript.Runtime;

using AdvanceSteel.ConnectionAutomation.Nodes;

using System.Collections.Generic;

namespace AdvanceSteel.ConnectionAutomation
{
    [SupressImportIntoVMAttribute]
    public interface IConnectionUtils
    {
        ConnectionType GetConnectionType(string connectionName, string typeName, string libraryPath = null);

        ConnectionType[] GetConnectionTypes(string libraryPath = null);

        /// <summary>
        /// Each tuple pairs an object ID with a 3D point.
        /// </summary>
        ObjectId CreateConnectionByType(ConnectionType connType, List<System.Tuple<ObjectId, Point3d>> connInput);

        void LoadConnectionType(string libraryPath, string connectionName, string typeName);

        RuleApplicabilityRangeTable GetRangeTable(ConnectionType connType, string libraryPath = null);

        /// <summary>
        /// Descriptors and their end locations come back only through the two out lists, alongside
        /// the bool result.
        /// </summary>
        bool BuildRangeDescriptors(ConnectionNode node, int[] indexes, string analysisResult,
                                     out List<RuleApplicabilityObjectDescriptor> descs, out List<RuleApplicabilityPropertyId.eLocation> ends);

        /// <summary>
        /// The handle is passed by ref, so the callee may overwrite the caller's string.
        /// </summary>
        bool GetExternalHandle(ObjectId steelId, ref string externalHandle);
    }
}
