// Stand-in for the steel engine's connection objects (Autodesk.AdvanceSteel.Connection): the object
// that groups what a joint connects, and the holes a connection makes.
using System;
using System.Collections.Generic;

namespace Autodesk.AdvanceSteel.Connection
{
    [Serializable]
    public class Connection : ConstructionTypes.PassiveConstructionObject
    {
        /// <summary>The handles of the connecting means (bolt or weld patterns) of the connection.</summary>
        public List<string> MeansHandles = new List<string>();

        public int getNumberOfMeans() => MeansHandles.Count;
        public CADAccess.FilerObject getMeans(int index) => CADAccess.FilerObject.GetFilerObjectByHandle(MeansHandles[index]);
    }

    [Serializable]
    public class ConnectionHoleFeature : ConstructionTypes.FeatureObject
    {
        /// <summary>The handle of the bolt pattern the hole is for.</summary>
        public string BoltHandle;
    }
}
