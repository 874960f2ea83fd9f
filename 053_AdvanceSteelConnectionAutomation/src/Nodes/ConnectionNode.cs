/*
 * Groups Advance Steel model objects into connection nodes, each a list of zones that pair a
 * parent object with a zone type, and provides Dynamo operations on those nodes. FromStructure
 * turns beams into line descriptors and lets the resolved IAutoConnectionUtils service group them
 * into nodes. SubNodesOfSize expands a node into every ordered selection of some of its zones, and
 * RemoveDuplicates collapses nodes that hold the same zones in another order. MatchTypeByRanges
 * and ExistingConnections work against the document inside DocContext; ExistingConnections goes
 * through GetDataFromZones, which maps zones to beam points. Null stands for an empty node
 * throughout.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AdvanceSteel.AutoConnection;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.Modelling;
using Autodesk.DesignScript.Geometry;
using Autodesk.DesignScript.Interfaces;
using Autodesk.DesignScript.Runtime;
using Dynamo.Applications.AdvanceSteel.Services;
using AdvanceSteel.ConnectionAutomation.Nodes.Properties;
using AdvanceSteel.Nodes;
using AstModelling = Autodesk.AdvanceSteel.Modelling;

namespace AdvanceSteel.ConnectionAutomation.Nodes
{

    [IsVisibleInDynamoLibrary(true)]
    public class ConnectionNode : BaseObject
    {
        /// <summary>
        /// These are the keys of the two outputs of MatchTypeByRanges and are also passed to its
        /// MultiReturn attribute, so the dictionary keys and the declared outputs must stay the
        /// same.
        /// </summary>
        internal const string AcceptedKey = "accepted";
        internal const string RejectedKey = "rejected";

        /// <summary>
        /// Every method here shares this list. It stays null until it is set, and FromStructure and
        /// AddPermutationsFor assign it directly.
        /// </summary>
        protected List<Zone> myZones;

        public IEnumerable<Zone> Zones
        {
            get
            {
                return myZones;
            }
            internal set
            {
                // ToList copies the sequence, so later changes to the caller's collection do not
                // reach the node.
                myZones = value.ToList();
            }
        }


        [IsVisibleInDynamoLibrary(false)]
        internal ConnectionNode() : base()
        {
        }

        /// <summary>
        /// Each zone's parent object is tessellated, so a parent shared by several zones is drawn
        /// once per zone. A node without zones draws nothing.
        /// </summary>
        public override void Tessellate(IRenderPackage package, TessellationParameters parameters)
        {
            if (myZones != null)
            {
                for (int i = 0; i < myZones.Count; i++)
                {
                    myZones[i].Parent.Tessellate(package, parameters);
                }
            }
        }

        #region CreateNodes
        public static IEnumerable<ConnectionNode> FromStructure(List<ModelObject> objects)
        {
            var res = new List<ConnectionNode>();

            if (objects != null)
            {
                var descList = new List<BeamAutoConnectionDescriptor>();

                for (int i = 0; i < objects.Count; i++)
                {
                    var modelObj = objects[i];
                    // This stays null for anything that is not BeamData. The null is still added
                    // so that descriptor positions match positions in objects, which DescIndex
                    // relies on below.
                    BeamAutoConnectionDescriptor desc = null;

                    // currently only Beams are supported
                    if (modelObj is BeamData)
                    {
                        var beam = (BeamData)modelObj;
                        var startPoint = beam.Start;
                        var endPoint = beam.End;

                        var start = Utils.ToAstPoint(startPoint, true);
                        var end = Utils.ToAstPoint(endPoint, true);

                        var line = new LineSeg3d();
                        line.Set(start, end);

                        desc = new BeamAutoConnectionDescriptor();
                        desc.SetFromGeometry(line);
                    }

                    descList.Add(desc);
                }

                ZoneResult[][] zones = null;
                // The service fills zones with one array per group. Each ZoneResult carries the
                // index of its descriptor and a zone id.
                var service = AppResolver.Resolve<IAutoConnectionUtils>();
                service.Group(descList.ToArray(), ref zones);

                for (int i = 0; i < zones.Length; i++)
                {
                    ConnectionNode node = new ConnectionNode();
                    node.myZones = new List<Zone>();

                    for (int j = 0; j < zones[i].Length; j++)
                    {
                        var astZone = zones[i][j];
                        var zone = new Zone();

                        // DescIndex points into objects through the aligned descriptor list, so
                        // the zone keeps the original model object as its parent. The zone id is
                        // then cast straight to Zone_Type.
                        zone.Parent = objects[astZone.DescIndex];

                        zone.Type = (Zone.Zone_Type)astZone.ZoneId;

                        node.myZones.Add(zone);
                    }
                    res.Add(node);
                }
            }

            return res;
        }

        /// <summary>
        /// Each combination of noOfZones zone positions, in lexicographic order, is added once per
        /// permutation, giving C(size, noOfZones) times noOfZones! nodes. For 4 zones and noOfZones
        /// 2, the combinations 0-1, 0-2, 0-3, 1-2, 1-3 and 2-3 each yield two orders, so 12 nodes
        /// are returned. Asking for more zones than the node holds returns a single null node, and
        /// zero or a negative count throws.
        /// </summary>
        public static ConnectionNode[] SubNodesOfSize(ConnectionNode node, int noOfZones)
        {
            var size = node.myZones.Count;

            if (noOfZones <= 0)
            {
                throw new System.ArgumentException(Resources.InvalidNrOfZones_Exception);
            }

            if (noOfZones > size)
            {
                return new ConnectionNode[1] { EmptyNode };
            }

            var nodes = new List<ConnectionNode>();
            // The permutations of positions 0 to noOfZones-1 are computed once and applied to
            // every combination.
            var perms = GetPermutationsOfIndexes(noOfZones);

            //Initial combination idx
            var currCombiIdx = new int[noOfZones];
            for (int i = 0; i < noOfZones; i++)
            {
                currCombiIdx[i] = i;
            }

            AddPermutationsFor(perms, currCombiIdx, node.myZones, ref nodes);

            // The loop ends once the first index reaches size - noOfZones, which only the last
            // combination has. When noOfZones equals size, the loop never runs.
            while (CombiStopCondition(currCombiIdx, noOfZones, size) == false)
            {
                int j = 0;
                // This scans from the last position leftwards for one still below its ceiling;
                // position noOfZones - j may reach at most size - j. That position is incremented
                // and the positions to its right are reset to consecutive values. With size 4 and
                // 2 zones, 0-3 becomes 1-2.
                while (++j <= noOfZones)
                {
                    if (currCombiIdx[noOfZones - j] < (size - j))
                    {   //Obtain next combination:
                        currCombiIdx[noOfZones - j]++;
                        for (int k = noOfZones - j + 1; k < noOfZones; k++)
                        {
                            currCombiIdx[k] = currCombiIdx[k - 1] + 1;
                        }
                        break;
                    }
                }

                AddPermutationsFor(perms, currCombiIdx, node.myZones, ref nodes);
            }

            return nodes.ToArray();
        }

        /// <summary>
        /// Nested input is flattened into one list of nodes, dropping nulls and any other values.
        /// Then only the first of each group of nodes that ArePermutations matches is kept, using a
        /// pairwise scan. When nothing remains, a list holding one null is returned.
        /// </summary>
        [IsVisibleInDynamoLibrary(true)]
        public static IEnumerable<ConnectionNode> RemoveDuplicates([ArbitraryDimensionArrayImport] IEnumerable<object> nodes)
        {
            var res = new List<ConnectionNode>();

            if (nodes != null)
            {
                Flatten(nodes, ref res);

                for (int i = 0; i < res.Count - 1; i++)
                {
                    if (res[i] != null)
                    {
                        for (int j = i + 1; j < res.Count; j++)
                        {
                            if (ArePermutations(res[i], res[j]) == true)
                            {
                                // After a removal the next candidate moves into slot j, so j steps
                                // back to examine it.
                                res.RemoveAt(j);
                                j--;
                            }
                        }
                    }
                }
            }

            if (res.Count <= 0)
            {
                res.Add(null);
            }

            return res;
        }


        #endregion

        #region Validate
        /// <summary>
        /// Each connection type is tested against the node with the resolved IRangeValidator, and
        /// validation messages are discarded. Accepted becomes a two-element list of the node and
        /// the passing types; if none pass, rejected becomes the node. Otherwise each side keeps
        /// its default: an empty list for accepted and null for rejected. A null node or null type
        /// list returns both defaults.
        /// </summary>
        [MultiReturn(new[] { AcceptedKey, RejectedKey })]
        public static Dictionary<string, object> MatchTypeByRanges(ConnectionNode node, int[] indexes, IEnumerable<ConnectionType> connectionTypes, string analysisResult)
        {
            var result = new Dictionary<string, object>
            {
                [AcceptedKey] = new List<object>(),
                [RejectedKey] = EmptyNode
            };
            
            if(!IsEmpty(node) && connectionTypes != null)
            {
                using(new DocContext(useImmediate:true))
                {
                    var val = AppResolver.Resolve<IRangeValidator>();
                    var list = new List<ConnectionType>();
                    foreach (var type in connectionTypes)
                    {
                        Dictionary<string, Dictionary<string, List<string>>> mssg = null;
                        if (val.Validate(node, indexes, type, analysisResult, out mssg) == true)
                        {
                            list.Add(type);
                        }
                    }

                    if(list.Count > 0)
                    {
                        var acc = new List<object>();
                        acc.Add(node);
                        acc.Add(list);
                        result[ConnectionNode.AcceptedKey] = acc;
                    }
                    else
                    {
                        result[ConnectionNode.RejectedKey] = node;
                    }
                }
             }

            return result;
        }
        #endregion

        #region NodeOfExistingConnections
        /// <summary>
        /// With no indexes every zone is used. The zones become beam and point pairs, and the
        /// connections found on those drivers are wrapped, skipped if their handle is already
        /// listed, and given the ConnectionType named by the file and type names the application
        /// reports. Missing names or an unknown type throw instead of being skipped. A null node
        /// gives an empty list.
        /// </summary>
        public static IEnumerable<Connection> ExistingConnections(ConnectionNode node, [DefaultArgument("[]")] int[] indexes = null)
        {
            var existingConnections = new List<Connection>();
            if (node != null)
            {
                if (indexes == null || indexes.Length == 0)
                {
                    var list = new List<int>();
                    for (int i = 0; i < node.Zones.Count(); i++)
                    {
                        list.Add(i);
                    }
                    indexes = list.ToArray();
                }

                IEnumerable<AutoConstructionObject> connObjects = null;
                using (new DocContext(useImmediate: true))
                {
                    var data = node.GetDataFromZones(indexes);
                    connObjects = Connection.GetConnectionsOnDrivers(data, false);
                }
                foreach (var connObj in connObjects)
                {
                    var connection = Connection.FromSteelConnectionObject(connObj.GetObjectId());
                    // skip connections that are already set
                    if(existingConnections.FirstOrDefault(conn => conn.Handle == connection.Handle) != null)
                    {
                        continue;
                    }

                    string fileName = "", connTypeName = "";
                    if (AppResolver.Resolve<IAppInteraction>().GetObjectNames(connection.Handle, out fileName, out connTypeName) == false)
                    {
                        throw new System.Exception(string.Format(Resources.NamesNotFoundForConnection_Exception, connection.Handle));
                    }

                    ConnectionType connType = null;
                    using (new DocContext(useImmediate: true))
                    {
                        // A null path is the same lookup LoadFromFile uses to query the current
                        // document.
                        connType = AppResolver.Resolve<IConnectionUtils>().GetConnectionType(fileName, connTypeName, null);
                    }

                    if (connType == null)
                    {
                        throw new System.Exception(Resources.ConnectionType_NotFound_Exception);
                    }

                    connection.ConnectionType = connType;
                    existingConnections.Add(connection);
                }
            }
            return existingConnections;
        }

        /// <summary>
        /// Start and End map to the beam's end points and Body to its midpoint; a beam from (0,0,0)
        /// to (10,0,0) gives (5,0,0) for Body. Handles that resolve to nothing or to a non-beam,
        /// and any other zone type, are skipped, so the result can be shorter than indexes. An
        /// index past the zone count throws from ElementAt.
        /// </summary>
        internal List<Tuple<FilerObject, Point3d>> GetDataFromZones(int[] indexes)
        {
            var arr = new List<Tuple<FilerObject, Point3d>>();

            foreach (var index in indexes)
            {
                var zone = Zones.ElementAt(index);
                var obj = Utils.GetObject(zone.Parent.Handle);

                if (obj == null || !obj.IsKindOf(FilerObject.eObjectType.kBeam))
                {
                    continue;
                }

                var beam = obj as Beam;
                Point3d p = null;
                switch (zone.Type)
                {
                    case Zone.Zone_Type.Start:
                        p = beam.GetPointAtStart();
                        break;
                    case Zone.Zone_Type.Body:
                        p = beam.GetPointAtStart();
                        var trans = beam.GetPointAtEnd() - p;
                        trans *= 0.5;
                        p += trans;
                        break;
                    case Zone.Zone_Type.End:
                        p = beam.GetPointAtEnd();
                        break;
                    default:
                        break;
                }

                if (p != null)
                {
                    arr.Add(new Tuple<FilerObject, Point3d>(obj, p));
                }
            }

            return arr;
        }
        #endregion

        #region private_methods
        /// <summary>
        /// The walk appends every non-null ConnectionNode in the order found and ignores other
        /// leaves. A string counts as enumerable, so it is walked into characters, which are then
        /// dropped.
        /// </summary>
        private static void Flatten([ArbitraryDimensionArrayImport] IEnumerable<object> nestedLists, ref List<ConnectionNode> flattened)
        {
            if (flattened == null)
            {
                flattened = new List<ConnectionNode>();
            }

            foreach (var e in nestedLists)
            {
                if (e is IEnumerable)
                {
                    var flist = (e as IEnumerable).Cast<object>().ToArray();
                    if(flist.Length > 0)
                    {
                        Flatten(flist, ref flattened);
                    }

                }
                else if (e != null && e is ConnectionNode)
                {
                    flattened.Add(e as ConnectionNode);
                }
            }
        }

        //Lexicographic order for combinations: 0-1-2, 0-1-3, 0-1-4, 0-2-3 (0-1 skipped), etc.
        private static void AddPermutationsFor(
            List<List<int>> permutationsOfIndices,   //indexes around [0, currCombiIdx.Length] 
            int[] currCombiIdx,         //indexes around [0, inputZones.Count]
            List<Zone> inputZones,
            ref List<ConnectionNode> accumulationList)
        {
            // Position j of each new node gets inputZones[currCombiIdx[perm[j]]]. So combination
            // 1-3 with permutations 0-1 and 1-0 gives the zone lists z1, z3 and z3, z1. Throws if
            // the combination is longer than the zone list or a permutation's length differs from
            // it.
            if (currCombiIdx.Length > inputZones.Count)
            {
                throw new System.Exception(Resources.InternalAlgorithm_Exception);
            }

            for (int i = 0; i < permutationsOfIndices.Count; i++)
            {
                if (permutationsOfIndices[i].Count != currCombiIdx.Length)
                {
                    throw new System.Exception(Resources.InternalAlgorithm_Exception);
                }

                var zones = new List<Zone>();
                for (int j = 0; j < permutationsOfIndices[i].Count; j++)
                {
                    zones.Add(inputZones[currCombiIdx[permutationsOfIndices[i][j]]]);
                }

                var node = new ConnectionNode() { myZones = zones };
                accumulationList.Add(node);
            }
        }

        /// <summary>
        /// For k chosen out of m, the first index can rise at most to m - k (2 for 2 out of 4), and
        /// only the final combination reaches it. An empty combination counts as finished.
        /// </summary>
        private static bool CombiStopCondition(int[] indexes, int k, int m)
        {
            if(indexes.Length == 0)
            {
                return true;
            }

            if(m >= k)
            {
                return indexes[0] >= (m - k);
            }

            return indexes[0] >= (k - m);
        }

        private static void SwapTwo(ref int a, ref int b)
        {
            int t = a;
            a = b;
            b = t;
        }

        // List all permutations of the elements between k and m
        private static void Permut(int[] list, int k, int m, ref List<List<int>> accumul)
        {
            // Position k takes each element from k to m-1 in turn while the rest is permuted
            // recursively, and the second swap restores the order for the next choice. A copy is
            // stored once k reaches m, so 0,1,2 yields 012, 021, 102, 120, 210, 201.
            if(k == m)
            {
                accumul.Add(new List<int>(list));
            }
            else
            {
                for(int i = k; i < m; i++)
                {
                    SwapTwo(ref list[k], ref list[i]);
                    Permut(list, k + 1, m, ref accumul);
                    SwapTwo(ref list[k], ref list[i]);
                }
            }
        }

        /// <summary>
        /// Returns all n! orderings of 0 to n-1 as index lists.
        /// </summary>
        private static List<List<int>> GetPermutationsOfIndexes(int numberOfElements)
        {
            var arr = new int[numberOfElements];
            for(int i = 0; i < numberOfElements; i++)
            {
                arr[i] = i;
            }

            var accumul = new List<List<int>>();
            Permut(arr, 0, numberOfElements, ref accumul);

            return accumul;
        }

        /// <summary>
        /// Two nodes match when both are non-null, hold equally many zones, and every zone of a has
        /// an IsEquivalent zone in b. A zone in b is not consumed once matched; only its presence
        /// is checked for each zone of a.
        /// </summary>
        internal static bool ArePermutations(ConnectionNode a, ConnectionNode b)
        {
            bool permut = a != null && b != null;
            if(permut)
            {
                permut = a.myZones.Count == b.myZones.Count;
            }

            if (permut)
            {
                foreach( var aZone in a.Zones)
                {
                    bool zonesPermut = false;
                    foreach(var bZone in b.Zones)
                    {
                        if(aZone.IsEquivalent(bZone))
                        {
                            zonesPermut = true;
                            break;
                        }
                    }

                    if(!zonesPermut)
                    {
                        permut = false;
                        break;
                    }
                }
            }

            return permut;
        }


        /// <summary>
        /// A copy of the zones is sorted by ZonePermutIndepComparer, and each zone adds its numeric
        /// type followed by its parent handle, or "null", with no separators. The same zones in any
        /// order therefore give the same string.
        /// </summary>
        internal string GetPermutIndependentKey()
        {
            string key = "";
            var sortList = new List<Zone>(myZones);

            //Sort the zones using the numeric value of the Zone type
            sortList.Sort(new ZonePermutIndepComparer());
            for(int i = 0; i < sortList.Count; i++)
            {
                key += sortList[i] == null ? "null" : (int)sortList[i].myType + sortList[i].Parent.Handle;
            }

            return key;
        }

        /// <summary>
        /// Zones are ordered by type value, then by parent handle through string.Compare. Null
        /// zones sort after all others, and two nulls compare equal.
        /// </summary>
        internal class ZonePermutIndepComparer : IComparer<Zone>
        {
            public int Compare(Zone a, Zone b)
            {
                int ret = 0;
                if(a == null)
                {
                    if(b == null)
                    {
                        return 0;
                    }
                    else
                    {
                        return 1;
                    }
                }

                if(b == null)
                {
                    return -1;
                }


                ret = a.myType - b.myType;

                if(ret == 0)
                {
                    ret = string.Compare(a.Parent.Handle, b.Parent.Handle);
                }

                return ret;
            }
        }
        #endregion

        /// <summary>
        /// Null represents the empty node, and IsEmpty is just the null test.
        /// </summary>
        internal static ConnectionNode EmptyNode { get { return null; } }
        internal static bool IsEmpty(ConnectionNode node) { return node == null; }
    }
}
