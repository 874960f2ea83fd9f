// Stand-in for the CAD platform's database services (Autodesk.AutoCAD.DatabaseServices, .Geometry,
// .Runtime): the drawing database that holds a steel model's objects in memory, its object ids,
// block copy (Wblock) and insertion, undo marks, and saving to a file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>The id of an object of a drawing database.</summary>
    public struct ObjectId : IEquatable<ObjectId>
    {
        private readonly long m_old;
        public ObjectId(long oldId) { m_old = oldId; }
        public static ObjectId Null => new ObjectId(0);
        public bool IsNull => m_old == 0;
        public long OldIdPtr => m_old;
        public long AsOldId() => m_old;
        public bool Equals(ObjectId other) => m_old == other.m_old;
        public override bool Equals(object obj) => obj is ObjectId o && Equals(o);
        public override int GetHashCode() => m_old.GetHashCode();
        public static bool operator ==(ObjectId a, ObjectId b) => a.m_old == b.m_old;
        public static bool operator !=(ObjectId a, ObjectId b) => a.m_old != b.m_old;
        public override string ToString() => m_old.ToString("X");
    }

    public class ObjectIdCollection : IEnumerable<ObjectId>
    {
        private readonly List<ObjectId> m_ids = new List<ObjectId>();
        public int Count => m_ids.Count;
        public ObjectId this[int index] => m_ids[index];
        public int Add(ObjectId id) { m_ids.Add(id); return m_ids.Count - 1; }
        public bool Contains(ObjectId id) => m_ids.Contains(id);
        public IEnumerator<ObjectId> GetEnumerator() => m_ids.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => m_ids.GetEnumerator();
    }

    /// <summary>An object that a drawing database can hold: it has a guid and can be copied.</summary>
    public interface IDbObject
    {
        Database OwnerDatabase { get; set; }
        long DbId { get; set; }
        Guid UniqueId { get; set; }
        IDbObject CloneObject();
    }

    /// <summary>The old and new guids of the objects copied into a database by Insert.</summary>
    public class IdMappingArgs : EventArgs
    {
        public IdMappingArgs(Database target, IDictionary<Guid, Guid> mapping) { Target = target; UidMapping = mapping; }
        public Database Target { get; }
        public IDictionary<Guid, Guid> UidMapping { get; }
    }

    public class Database : IDisposable
    {
        private static long s_nextId = 1;
        private readonly SortedDictionary<long, IDbObject> m_objects = new SortedDictionary<long, IDbObject>();
        private readonly Stack<Dictionary<long, IDbObject>> m_undoMarks = new Stack<Dictionary<long, IDbObject>>();
        private readonly List<Dictionary<long, IDbObject>> m_undoBlocks = new List<Dictionary<long, IDbObject>>();

        public Database() { }
        public Database(bool buildDefaultDrawing, bool noDocument) { }

        /// <summary>Raised after Insert has copied objects into a database.</summary>
        public static event EventHandler<IdMappingArgs> Inserted;
        /// <summary>Raised when an object is added, changed or erased: (database, object, "new" | "changed" | "erased").</summary>
        public static event Action<Database, IDbObject, string> ObjectChanged;

        public string Filename { get; private set; } = "";
        public bool IsDisposed { get; private set; }
        public IEnumerable<IDbObject> Objects => m_objects.Values;

        public ObjectId Add(IDbObject obj)
        {
            obj.DbId = s_nextId++;
            obj.OwnerDatabase = this;
            if (obj.UniqueId == Guid.Empty)
                obj.UniqueId = Guid.NewGuid();
            m_objects[obj.DbId] = obj;
            ObjectChanged?.Invoke(this, obj, "new");
            return new ObjectId(obj.DbId);
        }

        public IDbObject GetObject(ObjectId id) => m_objects.TryGetValue(id.AsOldId(), out IDbObject o) ? o : null;

        public void NoteChanged(IDbObject obj) => ObjectChanged?.Invoke(this, obj, "changed");

        public void Erase(IDbObject obj)
        {
            if (m_objects.Remove(obj.DbId))
                ObjectChanged?.Invoke(this, obj, "erased");
        }

        /// <summary>A new database holding copies of the given objects (same guids).</summary>
        public Database Wblock(ObjectIdCollection ids, Geometry.Point3d basePoint)
        {
            var copy = new Database();
            foreach (ObjectId id in ids)
            {
                IDbObject o = GetObject(id);
                if (o == null) continue;
                IDbObject c = o.CloneObject();
                c.DbId = s_nextId++;
                c.OwnerDatabase = copy;
                copy.m_objects[c.DbId] = c;
            }
            return copy;
        }

        /// <summary>Copies the source's objects into this database under new ids and guids.</summary>
        public void Insert(Geometry.Matrix3d transform, Database source, bool preserveSourceDatabase)
        {
            var mapping = new Dictionary<Guid, Guid>();
            foreach (IDbObject o in source.Objects.ToList())
            {
                IDbObject c = o.CloneObject();
                Guid old = c.UniqueId;
                c.UniqueId = Guid.NewGuid();
                mapping[old] = c.UniqueId;
                Add(c);
            }
            Inserted?.Invoke(this, new IdMappingArgs(this, mapping));
        }

        // --- undo: a mark keeps the objects as they were; undo puts them back ---

        public void MarkUndoStart() => m_undoMarks.Push(Snapshot());

        public void MarkUndoEnd()
        {
            if (m_undoMarks.Count > 0)
                m_undoBlocks.Add(m_undoMarks.Pop());
        }

        public bool Undo(int blocks)
        {
            bool done = false;
            for (int i = 0; i < blocks && m_undoBlocks.Count > 0; i++)
            {
                Dictionary<long, IDbObject> before = m_undoBlocks[m_undoBlocks.Count - 1];
                m_undoBlocks.RemoveAt(m_undoBlocks.Count - 1);
                Restore(before);
                done = true;
            }
            return done;
        }

        internal Dictionary<long, IDbObject> Snapshot() => m_objects.ToDictionary(kv => kv.Key, kv => kv.Value.CloneObject());

        /// <summary>Puts the objects back as they were (an undo: the state is one already known, so no change is reported).</summary>
        internal void Restore(Dictionary<long, IDbObject> before)
        {
            m_objects.Clear();
            foreach (var kv in before)
            {
                IDbObject o = kv.Value.CloneObject();
                o.DbId = kv.Key;
                o.OwnerDatabase = this;
                m_objects[kv.Key] = o;
            }
        }

        // --- files ---

        /// <summary>Writes the objects to a file (binary serialization of the objects).</summary>
        public void SaveAs(string fileName)
        {
            using (var stream = File.Create(fileName))
                new BinaryFormatter().Serialize(stream, m_objects.Values.ToList());
            Filename = fileName;
        }

        public void Save() => SaveAs(Filename);

        /// <summary>Reads the objects of a file written by SaveAs.</summary>
        public bool ReadDwgFile(string fileName)
        {
            if (!File.Exists(fileName))
                return false;
            using (var stream = File.OpenRead(fileName))
            {
                var objects = (List<IDbObject>)new BinaryFormatter().Deserialize(stream);
                m_objects.Clear();
                foreach (IDbObject o in objects)
                {
                    o.OwnerDatabase = this;
                    m_objects[o.DbId] = o;
                    s_nextId = Math.Max(s_nextId, o.DbId + 1);
                }
            }
            Filename = fileName;
            return true;
        }

        public void CloseInput(bool closeFile) { }

        public void Dispose() { IsDisposed = true; }
    }

    public static class HostApplicationServices
    {
        public static Database WorkingDatabase { get; set; }
    }
}

namespace Autodesk.AutoCAD.Geometry
{
    public class Point3d
    {
        public Point3d() { }
        public Point3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public static Point3d Origin => new Point3d();
    }

    public class Vector3d
    {
        public Vector3d() { }
        public Vector3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
    }

    public class Matrix3d
    {
        public static Matrix3d Identity => new Matrix3d();
    }
}

namespace Autodesk.AutoCAD.Runtime
{
    public class Exception : System.Exception
    {
        public Exception() { }
        public Exception(string message) : base(message) { }
    }
}
