// Stand-in for the steel engine's FilerObject (Autodesk.AdvanceSteel.CADAccess): the data every
// object of the steel database carries (handle, unique id, database, named stored values) and its
// life in the database (adding, changing, erasing, opening by handle).
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AdvanceSteel.CADAccess
{
    [Serializable]
    public partial class FilerObject : IDbObject
    {
        [NonSerialized] private Database m_db;
        /// <summary>Named values stored on the object (its properties and attached data).</summary>
        public Dictionary<string, object> Data = new Dictionary<string, object>();

        Database IDbObject.OwnerDatabase { get => m_db; set => m_db = value; }
        long IDbObject.DbId { get; set; }
        Guid IDbObject.UniqueId { get; set; }

        public Database OwnerDatabase => m_db;
        public bool IsInDatabase => m_db != null;

        /// <summary>The handle: the object's id in its database, in hexadecimal.</summary>
        public string Handle => ((IDbObject)this).DbId.ToString("X");
        public Guid GetUniqueId() => ((IDbObject)this).UniqueId;
        public virtual eObjectType Type() => eObjectType.kNone;
        public bool SkipEraseEnvironment { get; set; }

        public IDbObject CloneObject()
        {
            var clone = (FilerObject)MemberwiseClone();
            clone.Data = new Dictionary<string, object>(Data);
            return clone;
        }

        /// <summary>Adds the object to the steel model of the current document.</summary>
        public void AddToDb()
        {
            Database db = DocumentManagement.DocumentManager.GetCurrentDatabase()?.Internal ?? HostApplicationServices.WorkingDatabase;
            if (db == null)
                throw new InvalidOperationException("There is no current steel database.");
            db.Add(this);
        }

        /// <summary>Stores a named value and reports the object changed.</summary>
        public void SetData(string name, object value)
        {
            Data[name] = value;
            m_db?.NoteChanged(this);
        }

        public T GetData<T>(string name, T defaultValue = default(T)) => Data.TryGetValue(name, out object v) && v is T t ? t : defaultValue;

        public void DelFromDb() => m_db?.Erase(this);

        /// <summary>The object of the current steel model with the given handle (null if none).</summary>
        public static FilerObject GetFilerObjectByHandle(string handle)
        {
            Database db = DocumentManagement.DocumentManager.GetCurrentDatabase()?.Internal ?? HostApplicationServices.WorkingDatabase;
            if (db == null || !long.TryParse(handle, System.Globalization.NumberStyles.HexNumber, null, out long id))
                return null;
            return db.GetObject(new AutoCAD.DatabaseServices.ObjectId(id)) as FilerObject;
        }

        public static bool operator ==(FilerObject a, FilerObject b) => ReferenceEquals(a, b) || (!ReferenceEquals(a, null) && !ReferenceEquals(b, null) && a.GetUniqueId() == b.GetUniqueId() && a.GetUniqueId() != Guid.Empty);
        public static bool operator !=(FilerObject a, FilerObject b) => !(a == b);
        public override bool Equals(object obj) => obj is FilerObject f && this == f;
        public override int GetHashCode() => GetUniqueId().GetHashCode();
    }
}
