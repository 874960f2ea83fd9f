// Stand-in for the steel engine's unique-id dictionary (Autodesk.AdvanceSteel.DocumentManagement.
// UidDictionary): the handles of a steel database's objects by unique id, read from the database.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.CADLink.Database;

namespace Autodesk.AdvanceSteel.DocumentManagement
{
    public class UidDictionary : IDictionary<string, Guid>
    {
        private readonly Database m_db;
        public UidDictionary(Database db) { m_db = db; }

        /// <summary>Whether the dictionary changed since it was last saved.</summary>
        public bool IsDirty { get; private set; }

        private IEnumerable<FilerObject> Objects => m_db.Internal.Objects.OfType<FilerObject>();
        private Dictionary<string, Guid> Map => Objects.ToDictionary(o => o.Handle, o => o.GetUniqueId());

        public string GetHandle(Guid uid) => Objects.FirstOrDefault(o => o.GetUniqueId() == uid)?.Handle;
        public Guid GetUid(string handle) => TryGetValue(handle ?? "", out Guid uid) ? uid : Guid.Empty;
        public void SetDirty() => IsDirty = true;

        public Guid this[string key] { get => Map[key]; set => throw new NotSupportedException(); }
        public ICollection<string> Keys => Map.Keys;
        public ICollection<Guid> Values => Map.Values;
        public int Count => Map.Count;
        public bool IsReadOnly => true;
        public void Add(string key, Guid value) => throw new NotSupportedException();
        public void Add(KeyValuePair<string, Guid> item) => throw new NotSupportedException();
        public void Clear() => throw new NotSupportedException();
        public bool Contains(KeyValuePair<string, Guid> item) => ((IDictionary<string, Guid>)Map).Contains(item);
        public bool ContainsKey(string key) => Map.ContainsKey(key);
        public void CopyTo(KeyValuePair<string, Guid>[] array, int arrayIndex) => ((IDictionary<string, Guid>)Map).CopyTo(array, arrayIndex);
        public IEnumerator<KeyValuePair<string, Guid>> GetEnumerator() => Map.GetEnumerator();
        public bool Remove(string key) => throw new NotSupportedException();
        public bool Remove(KeyValuePair<string, Guid> item) => throw new NotSupportedException();
        public bool TryGetValue(string key, out Guid value) => Map.TryGetValue(key, out value);
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
