// Stand-in for the steel engine's construction types (Autodesk.AdvanceSteel.ConstructionTypes): the
// kinds of objects of a steel model and how they drive one another (a joint drives the objects it
// created; features belong to the element they cut), held as ids stored on the objects.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.CADLink.Database;

namespace Autodesk.AdvanceSteel.ConstructionTypes
{
    [Serializable]
    public class ConstructionElement : FilerObject
    {
        /// <summary>The handle of the passive object (joint) that drives this element, if any.</summary>
        public string DrivingHandle;

        public bool HasDrivingPassiveConstructionObject => DrivingPassiveConstructionObject != null;
        public PassiveConstructionObject DrivingPassiveConstructionObject => string.IsNullOrEmpty(DrivingHandle) ? null : GetFilerObjectByHandle(DrivingHandle) as PassiveConstructionObject;
    }

    [Serializable]
    public class AtomicElement : ConstructionElement
    {
        public string Material { get => GetData("Material", ""); set => SetData("Material", value); }
        /// <summary>The handle of the connection object the element belongs to.</summary>
        public string ConnectionHandle;
        /// <summary>The handles of the features (cuts, holes) on the element, with whether each is managed by a joint.</summary>
        public List<string> FeatureHandles = new List<string>();

        public Connection.Connection GetConnection() => string.IsNullOrEmpty(ConnectionHandle) ? null : GetFilerObjectByHandle(ConnectionHandle) as Connection.Connection;

        /// <summary>The ids of the features on the element; with userOnly, only those no joint manages.</summary>
        public ObjectId[] GetFeatures(bool userOnly) => FeatureHandles.Select(GetFilerObjectByHandle).OfType<FeatureObject>()
            .Where(f => !userOnly || f.DrivingPassiveConstructionObject == null).Select(f => new ObjectId(f.Handle)).ToArray();
    }

    [Serializable]
    public class PassiveConstructionObject : ConstructionElement
    {
        public ExternalDb.ConstructionRule Rule;
        public ExternalDb.RuleParameterSet ParameterSet;
        /// <summary>The handles of the objects this one drives.</summary>
        public List<string> DrivenHandles = new List<string>();

        public IEnumerable<ObjectId> Drivens => DrivenHandles.Select(h => new ObjectId(h)).ToList();
        public int NumberOfDrivenConObj => DrivenHandles.Count;
        public PassiveConstructionObject GetDrivenConObj(int index) => GetFilerObjectByHandle(DrivenHandles[index]) as PassiveConstructionObject;
    }

    [Serializable]
    public class AutoConstructionObject : PassiveConstructionObject
    {
        /// <summary>The handles of the elements the joint connects (its input).</summary>
        public List<string> InputHandles = new List<string>();

        /// <summary>The ids of the elements the joint connects.</summary>
        public IEnumerable<ObjectId> Drivers => InputHandles.Select(h => new ObjectId(h)).ToList();

        /// <summary>The box the joint's geometry takes (a copy; set when the joint is made).</summary>
        public Geometry.Extents GeomExtents
        {
            get => new Geometry.Extents(GetData("ExtentsMin", new Geometry.Point3d()), GetData("ExtentsMax", new Geometry.Point3d()));
            set { SetData("ExtentsMin", value.MinPoint); SetData("ExtentsMax", value.MaxPoint); }
        }

        public override eObjectType Type() => eObjectType.kAutoConstr;
    }

    [Serializable]
    public class UserAutoConstructionObject : AutoConstructionObject { }

    [Serializable]
    public class ConnectionConstructionObject : AutoConstructionObject
    {
        public string ConnectionHandle;
        public Connection.Connection GetConnection() => string.IsNullOrEmpty(ConnectionHandle) ? null : GetFilerObjectByHandle(ConnectionHandle) as Connection.Connection;
    }

    [Serializable]
    public class UserDefinedConnection : ConnectionConstructionObject
    {
        public string Name { get => GetData("Name", ""); set => SetData("Name", value); }
        public override eObjectType Type() => eObjectType.kUserDefinedConnectionObject;
    }

    [Serializable]
    public class ExternalConElement : ConstructionElement
    {
        public Geometry.Matrix3d CS { get => GetData<Geometry.Matrix3d>("CS") ?? new Geometry.Matrix3d(); set => SetData("CS", value); }
        public override eObjectType Type() => eObjectType.kExternalConElement;
    }

    [Serializable]
    public class FeatureObject : ConstructionElement
    {
        /// <summary>The handle of the element the feature is on.</summary>
        public string OwnerHandle;
        public FilerObject GetOwner() => string.IsNullOrEmpty(OwnerHandle) ? null : GetFilerObjectByHandle(OwnerHandle);
    }
}
