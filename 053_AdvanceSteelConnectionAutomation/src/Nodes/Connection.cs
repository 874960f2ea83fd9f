using System;
using System.Collections.Generic;
using Autodesk.DesignScript.Geometry;
using Autodesk.AdvanceSteel.Modelling;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.CADLink.Database;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.ConstructionTypes;
using AdvanceSteel.ConnectionAutomation.Nodes.Properties;
using AdvanceSteel.Nodes;
using Dynamo.Applications.AdvanceSteel.Services;
using System.Linq;
using Autodesk.DesignScript.Interfaces;
using Autodesk.DesignScript.Runtime;

namespace AdvanceSteel.ConnectionAutomation.Nodes
{
    [IsVisibleInDynamoLibrary(true)]
    public partial class Connection : ModelObject
    {
        // -- Constants
        // Transforms custom enum members to type : they must be unique !!
        private static readonly List<string> basePlateJoints = new List<string>() { "baseplate", "tubebaseplate", "cornerbaseplate", "groundingjointbolted", "baseplatecut" };
        /// <summary>
        /// This one has spaces around the bar, unlike ExternalAnalysisResult.separator, and is used
        /// only for error text.
        /// </summary>
        internal static readonly string separator = " | ";

        // -- Members
        // Keys of returned dictionary
        internal const string connCreated = "connection";
        /// <summary>
        /// These keys must match the MultiReturn names on ByType, because Dynamo maps outputs by
        /// key.
        /// </summary>
        internal const string connExisted = "existing";

        // Geometry of object
        private Point min;
        private Point max;
        private ConnectionType connType;

        // -- Properties

        [IsVisibleInDynamoLibrary(true)]
        public ConnectionType ConnectionType
        {
            get { return connType; }
            internal set { connType = value; }
        }

        /// <summary>
        /// Revit handle of the ConnectionNode element in Revit
        /// </summary>
        public string RevitHandle
        {
            get { return RvtHandle; }
            set { RvtHandle = value; }
        }

        // -- Constructors
        internal Connection() { }

        // -- Interface Implementation
        public override void Dispose()
        {
            // Free geometry
            min?.Dispose();
            max?.Dispose();

            // Nulling after Dispose makes a second Dispose call do nothing.
            min = null;
            max = null;

            // Then everything else
            base.Dispose();
        }

        // -- Companion Methods

        /// <summary>
        /// Build a valid connection to be used according to the ConnectionType.
        /// Valid connection must respect the minimal setup required for most of connections coming from Steel Connection Manager.
        /// This setup is to have 2 Drivers : 
        /// * the supporting one : a column or a base-plate for instance. The supporting driver must have a supporting face. This face must fulfill the minimal size when tiping a connection. 
        /// * the supported one (driven) : a beam or a brace for instance.
        /// This node does its best to return a valid connection according to the ConnectionType even if there are more drivers on some connections provided. In this case, 2 drivers are taken into account (depending on the uniqueIndexes input)
        /// </summary>
        /// <param name="node">The ConnectionNode element to be used to build the connection.
        /// This node must have at least 2 valid drivers for node to return a connection different than null.
        /// If it doesn't have any connection matching according to the ConnectionType, node doesn't return any connection.</param>
        /// <param name="indexes">Indexes of the drivers to be taken into account</param>
        /// <param name="connectionType">ConnectionType to be created</param>
        /// <returns name="connection">The specified dictionary with a created connection if at least there are 2 drivers valid according to the ConnectionType. Null otherwise</returns>
        /// <returns name="existing">Node in argument, if there is a connection matching the ConnectionType on 1 driver at least</returns>
        [IsVisibleInDynamoLibrary(true)]
        [MultiReturn(new[] { connCreated, connExisted })]
        public static Dictionary<String, BaseObject> ByType(ConnectionNode node, Int32[] indexes, ConnectionType connectionType)
        {
            var connections = new Dictionary<string, BaseObject>()
            {
                {connCreated, null},
                {connExisted, null}
            };

            // An empty node or missing type returns both outputs as null, with no error, so a
            // graph can pass empty input through.
            if (ConnectionNode.IsEmpty(node) || connectionType == null)
            {
                return connections;
            }

            // Duplicate indexes are removed so the same driver zone is not picked twice.
            var uniqueIndexes = indexes?.Distinct().ToArray();

            // These null checks repeat earlier tests; in practice this throws only when indexes is
            // null or empty.
            if (node is null || uniqueIndexes is null || uniqueIndexes.Length < 1 || connectionType is null)
            {
                throw new ArgumentException(Resources.InvalidArgument_Exception);
            }

            // The list is empty either when a connection already exists on the drivers or when no
            // candidate has an object.
            var minimalDriversList = GetValidInputForAS(node, connectionType, uniqueIndexes);

            // If there is no connection on the selected items, then create one
            if (minimalDriversList.Count != 0)
            {
                // Get the current ConnectionType object : src file can have been modified, and same name returns a different object
                ConnectionType currentConnectionType = ConnectionType.GetCurrentOrLoadFromFile(connectionType.SourceFile, connectionType.ConnectionName, connectionType.TypeName);

                // FromSteelConnectionObject throws and deletes the connection when it has no
                // driven objects, so no empty connection is returned.
                Connection createdConnection = Connection.FromSteelConnectionObject(
                    AppResolver.Resolve<IConnectionUtils>().CreateConnectionByType(currentConnectionType, minimalDriversList));

                createdConnection.ConnectionType = currentConnectionType;
                connections[connCreated] = createdConnection;
            }
            // Else return the ConnectionNode corresponding to an already existing connection : its drivers are valid
            // Note : "existing" take precedence over "connection" in case node has 2 or more drivers on wich connection type can be applied
            else
            {
                // Only one of the two outputs is ever filled on a given call.
                connections[connExisted] = node;
            }

            return connections;
        }


        [IsVisibleInDynamoLibrary(false)]
        public override void Tessellate(IRenderPackage package, TessellationParameters parameters)
        {
            if (String.IsNullOrEmpty(this.Handle))
                return;

            // This compares references, not coordinates, so it is true whenever both were set; min
            // and max are never null together unless the object was disposed.
            if (min != max)
            {
                using (var bbox = BoundingBox.ByCorners(min, max))
                using (var polysurf = bbox.ToPolySurface())
                {
                    // The vertex count is saved first so that only the vertices added by this box
                    // get coloured.
                    int vertexCount = package.MeshVertexCount;
                    polysurf.Tessellate(package, parameters);

                    if (package is IRenderPackageSupplement supplement && package.MeshVertexCount > vertexCount)
                        supplement.UpdateMeshVertexColorForRange(vertexCount, package.MeshVertexCount - 1, 187, 113, 0, 31);
                }
            }
            return;
        }


        /// <summary>
        /// Analyses input to determine if we can use AS1020 to create a connection
        /// Remember that desired behaviour is to return a connection with the min drivers respecting the connection type if connection does exist
        /// ConnectionNode can have X drivers on which Connection Type is valid. Here are wa keeping only the 2 drivers (according to the required indexes) to define the connection.
        /// Otherwise, minimal required drivers are 
        /// * (1) the supporting one : a column or a base-plate for instance
        /// * (2) the supported one : a beam or a brace for instance
        /// </summary>
        /// <param name="fromNode">Node holding the drivers</param>
        /// <param name="forType">Connection type to be created</param>
        /// <param name="uniqueIndexes">Indexes of the drivers to be taken into account</param>
        private static List<Tuple<ObjectId, Point3d>> GetValidInputForAS(ConnectionNode fromNode, ConnectionType forType, int[] uniqueIndexes)
        {
            List<Tuple<ObjectId, Point3d>> minimalDriversList = new List<Tuple<ObjectId, Point3d>>();
            using (var ctx = new DocContext(true))
            {
                // Each candidate pairs a model object, which may be null, with its pick point.
                var candidates = fromNode.GetDataFromZones(uniqueIndexes);

                // This runs before the existing-connection check, so a bad single base-plate
                // driver throws even when a connection already exists.
                if (!AllowBasePlateSituation(candidates, forType))
                {
                    var type = string.Join(separator, new string[2] { forType.ConnectionName, forType.TypeName });
                    throw new Exception(string.Format(Resources.ConnectionEndIssue_Exception, type));
                }


                if (!DriversHaveAConnection(candidates))
                {
                    foreach (var candidate in candidates)
                    {
                        if (candidate.Item1 != null)
                        {
                            // Candidates with a null object are skipped, so the list may hold
                            // fewer drivers than indexes were given.
                            minimalDriversList.Add(new Tuple<ObjectId, Point3d>(candidate.Item1.GetObjectId(), candidate.Item2));
                        }
                    }
                }
            }
            return minimalDriversList;
        }

        /// <summary>
        /// Deal with some edge cases where connections with base-plates is not required to have 2 drivers
        /// </summary>
        private static bool AllowBasePlateSituation(List<Tuple<FilerObject, Point3d>> drivers, ConnectionType connectionType)
        {
            // Returns false only when a single sloped straight beam is picked away from its lower
            // end, for a custom or base-plate type; all other inputs pass.
            bool isCandidateSituation = true;

            if (1 == drivers.Count) // If there is only one driver, we pass through exception if this driver is a base-plate
            {
                if (connectionType.IsCustom || basePlateJoints.Contains(connectionType.InternalConnectionName))
                {
                    var driver = drivers.FirstOrDefault().Item1;
                    var point = drivers.FirstOrDefault().Item2;

                    if (driver != null && driver.IsKindOf(FilerObject.eObjectType.kStraightBeam))
                    {
                        Beam beam = driver as Beam;

                        Point3d beamStart = beam.GetPointAtStart();
                        Point3d beamEnd = beam.GetPointAtEnd();

                        double zStart = beamStart.z;
                        double zEnd = beamEnd.z;

                        // Beams with the same z at both ends (tolerance 0.0001) are not checked,
                        // since neither end is lower.
                        if (Math.Abs(zStart - zEnd) > 0.0001)
                        {
                            // The lower end is the one a base plate would attach to.
                            Point3d allegedEndPoint = zStart < zEnd ? beamStart : beamEnd;

                            if (allegedEndPoint.DistanceTo(point) > 0.0001)
                            {
                                isCandidateSituation = false;
                            }
                        }
                    }
                }
            }
            return isCandidateSituation;
        }


        /// <summary>
        /// Gathers connections driven by straight-beam drivers, including sub-joints, then keeps
        /// those that match all given drivers.
        /// </summary>
        internal static IEnumerable<AutoConstructionObject> GetConnectionsOnDrivers(List<Tuple<FilerObject, Point3d>> drivers, bool stopAtFirst = false)
        {
            List<AutoConstructionObject> constructions = new List<AutoConstructionObject>();

            // Begin by drivers to gather existing connection and add all connection on these drivers
            foreach (var candidate in drivers)
            {
                var driverCandidate = candidate.Item1;

                if (driverCandidate != null && driverCandidate.IsKindOf(FilerObject.eObjectType.kStraightBeam))
                {

                    Beam beam = driverCandidate as Beam;

                    // Test all connections on drivers
                    for (int i = 0; i < beam.NumberOfDrivenConObj; i++)
                    {
                        PassiveConstructionObject subjoint =
                            beam.GetDrivenConObj(i);

                        if (subjoint != null && subjoint.IsKindOf(FilerObject.eObjectType.kAutoConstr))
                        {
                            constructions.Add(subjoint as AutoConstructionObject);
                            GetSubJoints(subjoint, constructions);
                        }
                    }
                }
            }
            
            // If a connection has as much drivers as needed, keep it as a candidate
            var candidates = new List<AutoConstructionObject>();

            foreach (var construction in constructions)
            {
                // First check the number of drivers
                if (construction.Drivers.Count() >= drivers.Count())
                {
                    bool hasMatchingDriver = true;

                    // Deal with the case when there is only one driver
                    if (drivers.Count == 1)
                    {
                        // Filter drivers types
                        var driver = drivers.First().Item1;

                        if (driver != null && driver.IsKindOf(FilerObject.eObjectType.kStraightBeam))
                        {
                            Beam beam = driver as Beam;

                            Point3d beamStart = beam.GetPointAtStart();
                            Point3d beamEnd = beam.GetPointAtEnd();
                            Line3d line = new Line3d(beamStart, beamEnd);

                            Autodesk.AdvanceSteel.Geometry.Extents constructionExtents = construction.GeomExtents;

                            Vector3d centerVec = constructionExtents.MaxPoint.Subtract(constructionExtents.MinPoint);
                            // The extents grow by 10% of their diagonal; for example a 200-unit
                            // diagonal gives 20 units, so small connections still catch nearby
                            // picks.
                            constructionExtents.Inflate(0.1 * centerVec.GetLength());

                            Point3d aabbStart = line.GetClosestPointTo(constructionExtents.MinPoint);
                            // Both corners are projected onto the beam line, giving the
                            // connection's span along the beam.
                            Point3d aabbEnd = line.GetClosestPointTo(constructionExtents.MaxPoint);

                            Autodesk.AdvanceSteel.Geometry.Extents aabb = new Autodesk.AdvanceSteel.Geometry.Extents();
                            aabb.Extend(aabbStart);
                            aabb.Extend(aabbEnd);
                            // The extra 0.1 stops a span of zero thickness from failing the
                            // containment test.
                            aabb.Inflate(0.1);

                            Point3d pointToTest = line.GetClosestPointTo(drivers.First().Item2);

                            if (aabb.Contains(pointToTest) != ContainsType.kOutside)
                            {
                                candidates.Add(construction);
                            }
                        }
                        else if (construction.GeomExtents.Contains(drivers.First().Item2) != ContainsType.kOutside)
                        {
                            candidates.Add(construction);
                        }
                    }
                    else
                    {
                        foreach (var driver in drivers)
                        {
                            // Assumes every driver has a non-null Item1 here, because GetObjectId
                            // is called on it.
                            ObjectId driverId = driver.Item1.GetObjectId();
                            bool keepCandidate = false;
                            foreach (var constructionDriverId in construction.Drivers)
                            {
                                if (constructionDriverId == driverId)
                                {
                                    keepCandidate = true;
                                    break;
                                }
                            }

                            if (!keepCandidate)
                            {
                                hasMatchingDriver = false;
                                break;
                            }
                        }

                        if (hasMatchingDriver)
                        {
                            candidates.Add(construction);
                        }
                    }
                }


                // The check sits after the candidate test, so the loop stops at the first match
                // when stopAtFirst is set.
                if (stopAtFirst && candidates.Count > 0)
                    break;
            }

            return candidates;
        }

        // The purpose of this method is to return a bool to check if there is at least one connection on the drivers to create a new connection since it doesn't seem to be possible.
        private static bool DriversHaveAConnection(List<Tuple<FilerObject, Point3d>> drivers)
        {
            var autoConstructionObjects = Connection.GetConnectionsOnDrivers(drivers, true);
            return autoConstructionObjects.Count() > 0;
        }

      
        /// <summary>
        /// Instantiate an array of bytes filled with the given color for each of its elements.
        /// </summary>
        /// <param name="size">size of the array</param>
        /// <param name="red">red color</param>
        /// <param name="green">green color</param>
        /// <param name="blue">blue color</param>
        /// <param name="alpha">alpha value</param>
        [IsVisibleInDynamoLibrary(false)]
        private static byte[] CreateColorByteArrayOfSize(Int32 size, byte red, byte green, byte blue, byte alpha)
        {
            // Four bytes per element in RGBA order; size 3 gives 12 bytes.
            var results = new byte[size * 4];
            for (int i = 0; i < results.Length; i += 4)
            {
                results[i] = red;
                results[i + 1] = green;
                results[i + 2] = blue;
                results[i + 3] = alpha;
            }

            return results;
        }

        internal static Connection FromSteelConnectionObject(ObjectId autoConstructionObjId)
        {

            using (var ctx = new DocContext(true))
            {
                FilerObject filerObject = autoConstructionObjId.Handle.GetObject();

                if (filerObject != null &&
                    filerObject.IsKindOf(FilerObject.eObjectType.kAutoConstr))
                {
                    AutoConstructionObject connection = filerObject as AutoConstructionObject;

                    // A connection with no driven objects is deleted before the throw, so it is
                    // not left in the model.
                    if (connection.Drivens.Count() <= 0)
                    {
                        connection.DelFromDb();
                        throw new Exception(Resources.ConnectionCreation_Exception);
                    }

                    Connection connNode = new Connection { Handle = connection.Handle };

                    // Save the external handle of the connection
                    IConnectionUtils connectionUtils = AppResolver.Resolve<IConnectionUtils>();
                    string strHandle = "";
                    // RevitHandle stays unset when no external handle is found.
                    if (connectionUtils.GetExternalHandle(autoConstructionObjId, ref strHandle))
                        connNode.RevitHandle = strHandle;

                    connNode.min = connection.GeomExtents.MinPoint.ToDynPoint(true);
                    connNode.max = connection.GeomExtents.MaxPoint.ToDynPoint(true);

                    return connNode;
                }
            }
            // Also reached when the id does not resolve to an auto-construction object.
            throw new Exception(Resources.ConnectionCreation_Exception);
        }
    }
}
