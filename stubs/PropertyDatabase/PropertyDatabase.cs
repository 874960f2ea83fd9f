// Stand-in for the property database library (namespace pdb): the native database and property
// table objects (pdb.PropertyDatabase, pdb.PropertyTable) with the name of their interop library,
// and the store behind them. The table keeps what it is given: entities under their external id
// (entity ids count from 1; 0 means not found), attributes (category, name, display name, data
// type, flags) and the values of entities' attributes. Saving writes the database as JSON.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Newtonsoft.Json.Linq;

namespace pdb
{
    internal static class InteropDll
    {
        /// <summary>Found by Mono as libPropertyDbInterop.so (built from PropertyDbInterop.c).</summary>
        internal const string _dllName = "PropertyDbInterop.dll";
    }

    /// <summary>The native database: its handle into the store and its count of open transactions (set by the interop library).</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct PropertyDatabase
    {
        internal int Handle;
        internal int OpenTransactions;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct PropertyTable
    {
        internal int Handle;
        internal int DatabaseHandle;
    }

    public enum AttributeType { Unknown = 0, Boolean = 1, Integer = 2, Double = 3, String = 20, DbKey = 11 }

    /// <summary>What one database holds.</summary>
    internal sealed class PropertyStore
    {
        private static readonly Dictionary<int, PropertyStore> s_stores = new Dictionary<int, PropertyStore>();
        private static int s_next;

        internal readonly List<string> Entities = new List<string>();
        internal readonly Dictionary<string, long> EntityIds = new Dictionary<string, long>();
        internal readonly List<(string Category, string Name, string DisplayName, AttributeType Type, int Flags)> Attributes = new List<(string, string, string, AttributeType, int)>();
        internal readonly Dictionary<string, long> AttributeIds = new Dictionary<string, long>();
        internal readonly List<(long Entity, long Attribute, object Value)> Values = new List<(long, long, object)>();

        internal static int Create() { lock (s_stores) { s_stores[++s_next] = new PropertyStore(); return s_next; } }
        internal static PropertyStore Get(int handle) { lock (s_stores) return s_stores.TryGetValue(handle, out PropertyStore s) ? s : throw new System.InvalidOperationException("The property database was destroyed."); }
        internal static void Destroy(int handle) { lock (s_stores) s_stores.Remove(handle); }

        internal JObject ToJson() => new JObject
        {
            ["attributes"] = new JArray(Attributes.Select((a, i) => new JObject { ["id"] = i + 1, ["category"] = a.Category, ["name"] = a.Name, ["displayName"] = a.DisplayName, ["type"] = (int)a.Type, ["flags"] = a.Flags })),
            ["entities"] = new JArray(Entities.Select((e, i) => new JObject
            {
                ["id"] = i + 1,
                ["externalId"] = e,
                ["properties"] = new JArray(Values.Where(v => v.Entity == i + 1).Select(v => new JObject
                {
                    ["category"] = Attributes[(int)v.Attribute - 1].Category,
                    ["name"] = Attributes[(int)v.Attribute - 1].Name,
                    ["value"] = JToken.FromObject(v.Value)
                }))
            }))
        };
    }
}

internal unsafe partial class Module1
{
    internal static pdb.PropertyDatabase* ConstructPropertyDatabase(pdb.PropertyDatabase* db)
    {
        db->Handle = pdb.PropertyStore.Create();
        db->OpenTransactions = 0;
        return db;
    }

    internal static pdb.PropertyTable* ConstructPropertyTable(pdb.PropertyTable* table, pdb.PropertyDatabase* db)
    {
        table->DatabaseHandle = db->Handle;
        table->Handle = db->Handle;
        return table;
    }

    internal static void DestroyPropertyTable(pdb.PropertyTable* table) => table->Handle = 0;

    internal static void DestroyPropertyDatabase(pdb.PropertyDatabase* db)
    {
        pdb.PropertyStore.Destroy(db->Handle);
        db->Handle = 0;
    }

    /// <summary>The entity of the external id, added when new.</summary>
    internal static long PropertyTable_AddEntity(pdb.PropertyTable* table, string externalId)
    {
        pdb.PropertyStore store = pdb.PropertyStore.Get(table->Handle);
        if (!store.EntityIds.TryGetValue(externalId, out long id))
        {
            store.Entities.Add(externalId);
            store.EntityIds[externalId] = id = store.Entities.Count;
        }
        return id;
    }

    /// <summary>The entity of the external id, 0 when there is none.</summary>
    internal static long PropertyTable_FindEntity(pdb.PropertyTable* table, string externalId) =>
        externalId != null && pdb.PropertyStore.Get(table->Handle).EntityIds.TryGetValue(externalId, out long id) ? id : 0;

    /// <summary>The attribute of this category and name, added when new (its first display name, type and flags stay).</summary>
    internal static long PropertyTable_AddAttribute(pdb.PropertyTable* table, string category, string name, string displayName, pdb.AttributeType type, int flags)
    {
        pdb.PropertyStore store = pdb.PropertyStore.Get(table->Handle);
        string key = category + "\0" + name;
        if (!store.AttributeIds.TryGetValue(key, out long id))
        {
            store.Attributes.Add((category, name, displayName, type, flags));
            store.AttributeIds[key] = id = store.Attributes.Count;
        }
        return id;
    }

    internal static void PropertyTable_AddValue(pdb.PropertyTable* table, long entityId, long attributeId, object value)
    {
        pdb.PropertyStore store = pdb.PropertyStore.Get(table->Handle);
        if (entityId < 1 || entityId > store.Entities.Count || attributeId < 1 || attributeId > store.Attributes.Count)
            throw new System.ArgumentOutOfRangeException(nameof(entityId), "No such entity or attribute in the property database.");
        store.Values.Add((entityId, attributeId, value ?? string.Empty));
    }

    /// <summary>Writes the database; a transaction still open cannot be saved.</summary>
    internal static void SavePropertyDatabase(pdb.PropertyDatabase* db, string path)
    {
        if (db->OpenTransactions != 0)
            throw new System.InvalidOperationException("The property database has an open transaction.");
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
        File.WriteAllText(path, pdb.PropertyStore.Get(db->Handle).ToJson().ToString());
    }
}
