/*
 * Models an Advance Steel connection type by connection name, type name and source file, and
 * exposes Dynamo nodes that list, load and validate such types. Lookups go through the resolved
 * IConnectionUtils service, after CheckFile has rejected any given path that does not exist; a
 * null path refers to the current document. LoadFromFile copies a type from a file into the
 * document and then reads it back. Validate runs IRangeValidator against a connection node for
 * each type in turn.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AdvanceSteel.ConnectionAutomation.Nodes.Properties;
using Autodesk.DesignScript.Geometry;
using Autodesk.DesignScript.Runtime;
using AstModelling = Autodesk.AdvanceSteel.Modelling;
using Point = Autodesk.DesignScript.Geometry.Point;
using Vector = Autodesk.DesignScript.Geometry.Vector;
using Dynamo.Applications.AdvanceSteel.Services;
using System.Transactions;
using Autodesk.AdvanceSteel.CADAccess;

namespace AdvanceSteel.ConnectionAutomation.Nodes
{

    [IsVisibleInDynamoLibrary(true)]
    public class ConnectionType
    {
        private string connectionName;
        private string typeName;
        private string internalConnectionName;
        private bool isCustom;
        private string sourceFile;

        /// <summary>
        /// Connection name, type name and source file must be non-empty or the constructor throws.
        /// The internal name is stored without any check.
        /// </summary>
        internal ConnectionType(string connectionName, string typeName, string steelInternalConnName, bool isCustom, string sourceFile)
        {
            if (string.IsNullOrEmpty(connectionName))
            {
                throw new System.Exception("connectionName cannot be null");
            }
            if (string.IsNullOrEmpty(typeName))
            {
                throw new System.Exception("typeName cannot be null");
            }
            if(string.IsNullOrEmpty(sourceFile))
            {
                throw new System.Exception("sourceFile cannot be null");
            }

            this.connectionName = connectionName;
            this.typeName = typeName;
            this.internalConnectionName = steelInternalConnName;
            this.isCustom = isCustom;
            this.sourceFile = sourceFile;
        }
        
        public string ConnectionName
        {
            get { return connectionName; }
            set { connectionName = value; }
        }

        public string TypeName
        {
            get { return typeName; }
            set { typeName = value; }
        }
        
        public string SourceFile
        {
            get { return sourceFile; }
            set { sourceFile = value; }
        }

        [IsVisibleInDynamoLibrary(false)]
        public string InternalConnectionName
        {
            get { return internalConnectionName; }
        }

        [IsVisibleInDynamoLibrary(false)]
        public bool IsCustom
        {
            get { return isCustom; }
        }

        /// <summary>
        /// Returns null instead of throwing when either name is missing. The lookup runs inside an
        /// immediate DocContext.
        /// </summary>
        public static ConnectionType ByNameAndType(string connectionName, string typeName, [DefaultArgument("null")] string filePath)
        {
            if (String.IsNullOrEmpty(connectionName) || String.IsNullOrEmpty(typeName))
            {
                return null;
            }
            
            CheckFile(filePath);
            using(new DocContext(useImmediate: true))
            {
                return AppResolver.Resolve<IConnectionUtils>().GetConnectionType(connectionName, typeName, filePath);
            }
        }

        /// <summary>
        /// Filters the types of the file or document by connection name, ignoring case under the
        /// invariant culture. A null or empty name returns every type.
        /// </summary>
        public static ConnectionType[] ByName(string connectionName, [DefaultArgument("null")] string filePath)
        {
            CheckFile(filePath);
            var allTypes = AppResolver.Resolve<IConnectionUtils>().GetConnectionTypes(filePath);
            if (!String.IsNullOrEmpty(connectionName))
            {
                return allTypes.Where(connType => connType.ConnectionName.Equals(connectionName, StringComparison.InvariantCultureIgnoreCase)).ToArray();
            }
            return allTypes;
        }

        //A dictionary of names of connections and the list of type names
        public static Dictionary<string,List<string>> ListFromFile([DefaultArgument("null")] string filePath)
        {
            // Type names are grouped under their connection name in the order the service returns
            // them, so types A and B of one connection give one key with the list A, B.
            CheckFile(filePath);
            var res = new Dictionary<string, List<string>>();
            var types = AppResolver.Resolve<IConnectionUtils>().GetConnectionTypes(filePath);
            foreach (var connType in types)
            {
                if (!res.ContainsKey(connType.ConnectionName))
                {
                    res[connType.ConnectionName] = new List<string>();
                }
                res[connType.ConnectionName].Add(connType.TypeName);
            }

            return res;
        }

        private static void CheckFile(string filePath)
        {
            // A null or empty path passes and means no file; only a named path that does not exist
            // throws.
            if ( String.IsNullOrEmpty(filePath) == false && !System.IO.File.Exists(filePath))
            {
                throw new System.Exception(Resources.FileDoesNotExist_Exception);
            }
        }

        /// <summary>
        /// Loads a connection type from a file.
        /// If the connection type already exists in the context of the CURRENT FILE it throws an exception!
        /// (They should from now on either merge or delete the current connection type.
        /// </summary>
        public static ConnectionType LoadFromFile(string filePath, string connectionName, string typeName)
        {
            // Unlike CheckFile, this also throws for a null or empty path, since File.Exists
            // returns false for it.
            if (!System.IO.File.Exists(filePath))
            {
                throw new System.Exception(Resources.FileDoesNotExist_Exception);
            }

            // The type must exist in the file and be absent from the document, or this throws
            // before anything is loaded. Loading uses the names stored in the file's type.
            using (new DocContext(useImmediate: false))
            {
                var connUtils = AppResolver.Resolve<IConnectionUtils>();
                var loaded = connUtils.GetConnectionType(connectionName, typeName, filePath);
                if (loaded == null)
                {
                    throw new System.Exception(Resources.ConnectionType_NotFound_Exception);
                }

                var current = connUtils.GetConnectionType(connectionName, typeName, null);
                if (current != null)
                {
                    throw new System.Exception(string.Format(Resources.ConnectionAlreadyExists_Exception, typeName));
                }

                connUtils.LoadConnectionType(filePath, loaded.ConnectionName, loaded.TypeName);
            }
            // The type is read back from the document, with a null path, after the loading context
            // is disposed, so the returned object describes the document's copy.
            return ByNameAndType(connectionName, typeName, null);
        }

        /// <summary>
        /// Returns two parallel lists with one entry per connection type, in input order: whether
        /// the validator accepted the type, and its message dictionary. A null type or null node
        /// gives false and null without calling the validator. connectionTypes itself must not be
        /// null, since it is enumerated directly.
        /// </summary>
        [MultiReturn(new[] { "isValid", "additionalInfo" })]
        //Entry point. Because we are requesting for a result from an arrays of arrays, a matrix should be returned. A dictionary is a faster solution.
        public static Dictionary<string, IEnumerable<object>> Validate(ConnectionNode node, int[] uniqueIndexes, IEnumerable<ConnectionType> connectionTypes, string analysisResult)
        {
            IList<bool> isValid = new List<bool>(); //Each connection gets a true/false value
            IList<Dictionary<string, Dictionary<string, List<string>>>> additionalInfo = new List<Dictionary<string, Dictionary<string, List<string>>>>(); //Additional info for each connections

            foreach (var conn in connectionTypes)
            {
                bool isConnValid = false;
                Dictionary<string, Dictionary<string, List<string>>> currentMssgDictionary = null;
                if (conn != null && node != null)
                {
                    using(new DocContext(useImmediate:true))
                    {
                        IRangeValidator val = AppResolver.Resolve<IRangeValidator>();
                        isConnValid = val.Validate(node, uniqueIndexes, conn, analysisResult, out currentMssgDictionary);
                    }
                }
                isValid.Add(isConnValid);
                additionalInfo.Add(currentMssgDictionary);
            }
            
            return new Dictionary<string, IEnumerable<object>>()
            {
                ["isValid"] = isValid.Cast<object>(),
                ["additionalInfo"] = additionalInfo
            };
        }

        /// <summary>
        /// Uses the type already in the document, and loads from the file only when it is missing
        /// and a path is given. Otherwise returns null.
        /// </summary>
        internal static ConnectionType GetCurrentOrLoadFromFile(string filePath, string connectionName, string typeName)
        {
            var conn = ByNameAndType(connectionName, typeName, null);
            if (conn == null && string.IsNullOrEmpty(filePath) == false)
            {
                conn = LoadFromFile(filePath, connectionName, typeName);
            }
            return conn;
        }
    }
}
