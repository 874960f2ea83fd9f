// Stand-in for the steel engine's database access (Autodesk.AdvanceSteel.CADAccess): opening the
// objects of the current steel model, filtering them by kind, and save descriptors that write an
// object's data to a stream and read it back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Autodesk.AdvanceSteel.CADLink.Database;

namespace Autodesk.AdvanceSteel.CADAccess
{
    /// <summary>Accepts object kinds given exactly (AppendAcceptedClass) or as a base kind with every kind derived from it.</summary>
    public class ClassTypeFilter
    {
        private readonly HashSet<FilerObject.eObjectType> m_classes = new HashSet<FilerObject.eObjectType>();
        private readonly HashSet<FilerObject.eObjectType> m_bases = new HashSet<FilerObject.eObjectType>();

        public void AppendAcceptedClass(FilerObject.eObjectType type) => m_classes.Add(type);
        public void AppendAcceptedBaseClass(FilerObject.eObjectType type) => m_bases.Add(type);

        /// <summary>The type when accepted, kNone when not.</summary>
        public FilerObject.eObjectType Filter(FilerObject.eObjectType type)
        {
            if (m_classes.Contains(type) || m_bases.Any(b => FilerObject.IsDerivedKind(type, b)))
                return type;
            return FilerObject.eObjectType.kNone;
        }
    }

    public partial class FilerObject
    {
        /// <summary>Whether a kind is the base kind or derives from it.</summary>
        public static bool IsDerivedKind(eObjectType type, eObjectType baseType)
        {
            if (type == baseType)
                return true;
            switch (baseType)
            {
                case eObjectType.kBeam: return type == eObjectType.kStraightBeam || type == eObjectType.kBentBeam || type == eObjectType.kConcreteBeam || type == eObjectType.kStraightBeamObj;
                case eObjectType.kAutoConstr: return type == eObjectType.kConstructionTypesUserDefinedConnection || type == eObjectType.kUserDefinedConnectionObject;
                default: return false;
            }
        }
    }

    public static class DatabaseManager
    {
        private static AutoCAD.DatabaseServices.Database Current => DocumentManagement.DocumentManager.GetCurrentDatabase()?.Internal ?? AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase;

        public static FilerObject Open(ObjectId id)
        {
            if (id == null) return null;
            return FilerObject.GetFilerObjectByHandle(id.Handle);
        }

        public static void GetModelObjectIds(ref ObjectId[] ids, ClassTypeFilter filter) => GetModelObjectIds(ref ids, filter, null);

        /// <summary>The ids of the model's objects whose kind the filter accepts.</summary>
        public static void GetModelObjectIds(ref ObjectId[] ids, ClassTypeFilter filter, Database database)
        {
            AutoCAD.DatabaseServices.Database db = database?.Internal ?? Current;
            ids = db == null ? new ObjectId[0]
                : db.Objects.OfType<FilerObject>().Where(o => filter == null || filter.Filter(o.Type()) != FilerObject.eObjectType.kNone)
                    .Select(o => new ObjectId(o.Handle)).ToArray();
        }

        /// <summary>The id of the drawing entity that represents the object.</summary>
        public static ObjectId GetReprId(FilerObject obj) => obj == null || !obj.IsInDatabase ? new ObjectId("0") : new ObjectId(obj.Handle);
    }

    /// <summary>Finds the objects that go with the given ones when they are copied (their features, connections and driven objects).</summary>
    public static class CloneController
    {
        public static IEnumerable<FilerObject> GetRelatedObjects(List<FilerObject> objects)
        {
            var result = new List<FilerObject>();
            foreach (FilerObject o in objects)
            {
                if (o is ConstructionTypes.AtomicElement atomic)
                    result.AddRange(atomic.GetFeatures(true).Select(DatabaseManager.Open));
            }
            return result.Distinct().ToList();
        }
    }

    /// <summary>An object's data written to a stream, with the object's unique id.</summary>
    public class FilerObjectSaveDescriptor : IDisposable
    {
        private byte[] m_bytes;

        public FilerObjectSaveDescriptor() { }

        public FilerObjectSaveDescriptor(object obj, IDictionary<string, Guid> uids)
        {
            switch (obj)
            {
                case FilerObject fo: Id = fo.GetUniqueId(); Object = fo; break;
                case ExternalDb.ConstructionRule cr: Id = cr.GetUniqueId(); break;
                case ExternalDb.RuleParameterSet rps: Id = rps.GetUniqueId(); break;
            }
            using (var ms = new MemoryStream())
            {
                new BinaryFormatter().Serialize(ms, obj);
                m_bytes = ms.ToArray();
            }
        }

        public Guid Id { get; private set; }
        /// <summary>The object the descriptor was made from (or read back).</summary>
        public FilerObject Object { get; private set; }

        public int GetNumBytes() => 16 + 4 + (m_bytes?.Length ?? 0);

        public void SaveTo(Stream stream)
        {
            var w = new BinaryWriter(stream);
            w.Write(Id.ToByteArray());
            w.Write(m_bytes.Length);
            w.Write(m_bytes);
            w.Flush();
        }

        /// <summary>Reads a descriptor written by SaveTo; shift receives the bytes read.</summary>
        public bool LoadFrom(Stream stream, ref int shift)
        {
            try
            {
                long start = stream.Position;
                var r = new BinaryReader(stream);
                Id = new Guid(r.ReadBytes(16));
                m_bytes = r.ReadBytes(r.ReadInt32());
                using (var ms = new MemoryStream(m_bytes))
                    Object = new BinaryFormatter().Deserialize(ms) as FilerObject;
                shift = (int)(stream.Position - start);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void Dispose() { }
    }
}
