// Stand-in for the native standard-library tables and maps of the model extractor (namespace std):
// string tables, property-key maps, linked-document maps, element-flag maps, the type/file pair and
// the node stack, with the Module1 functions that build, fill, read, clear and destroy them. Each
// native object is a 16-byte block whose handle names its contents in a managed registry.
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace std
{
    [StructLayout(LayoutKind.Sequential, Size = 16)] internal struct TableBase { internal int Handle; }
    [StructLayout(LayoutKind.Sequential, Size = 16)] internal struct StringTable { internal int Handle; }
    [StructLayout(LayoutKind.Sequential, Size = 16)] internal struct PropertyKeyMapBase { internal int Handle; }
    [StructLayout(LayoutKind.Sequential, Size = 16)] internal struct PropertyKeyMap { internal int Handle; }
    [StructLayout(LayoutKind.Sequential, Size = 16)] internal struct MapBase { internal int Handle; }
    [StructLayout(LayoutKind.Sequential, Size = 16)] internal struct LinkedDocumentMap { internal int Handle; }
    [StructLayout(LayoutKind.Sequential, Size = 16)] internal struct FlagMapBase { internal int Handle; }
    [StructLayout(LayoutKind.Sequential, Size = 16)] internal struct ElementFlagMap { internal int Handle; }
    [StructLayout(LayoutKind.Sequential, Size = 16)] internal struct TypeFilePair { internal int Handle; }
    [StructLayout(LayoutKind.Sequential, Size = 40)] internal struct NodeStack { internal int Handle; }

    /// <summary>The contents of the native tables, by handle.</summary>
    internal static class NativeTables
    {
        private static readonly Dictionary<int, Dictionary<string, object>> s_tables = new Dictionary<int, Dictionary<string, object>>();
        private static int s_next;

        internal static int Create() { lock (s_tables) { s_tables[++s_next] = new Dictionary<string, object>(); return s_next; } }
        internal static Dictionary<string, object> Get(int handle) { lock (s_tables) return s_tables.TryGetValue(handle, out var t) ? t : throw new System.InvalidOperationException("The native table was destroyed."); }
        internal static void Destroy(int handle) { lock (s_tables) s_tables.Remove(handle); }
    }
}

internal unsafe partial class Module1
{
    /// <summary>Builds an empty table, map or stack in a block of the native heap.</summary>
    internal static T* NewTable<T>() where T : unmanaged
    {
        T* table = (T*)@new((ulong)sizeof(T));
        *(int*)table = std.NativeTables.Create();
        return table;
    }

    internal static void TableSet(void* table, string key, object value) => std.NativeTables.Get(*(int*)table)[key] = value;
    internal static object TableFind(void* table, string key) => std.NativeTables.Get(*(int*)table).TryGetValue(key, out object v) ? v : null;
    internal static IEnumerable<KeyValuePair<string, object>> TableEntries(void* table) => new List<KeyValuePair<string, object>>(std.NativeTables.Get(*(int*)table));

    internal static void ClearTable(std.TableBase* table) => std.NativeTables.Get(table->Handle).Clear();
    internal static void DestroyTable(std.TableBase* table) => std.NativeTables.Destroy(table->Handle);
    internal static void ClearPropertyKeyMap(std.PropertyKeyMapBase* map) => std.NativeTables.Get(map->Handle).Clear();
    internal static void DestroyPropertyKeyMap(std.PropertyKeyMapBase* map) => std.NativeTables.Destroy(map->Handle);
    internal static void ClearMap(std.MapBase* map) => std.NativeTables.Get(map->Handle).Clear();
    internal static void DestroyMap(std.MapBase* map) => std.NativeTables.Destroy(map->Handle);
    internal static void ClearFlagMap(std.FlagMapBase* map) => std.NativeTables.Get(map->Handle).Clear();
    internal static void DestroyFlagMap(std.FlagMapBase* map) => std.NativeTables.Destroy(map->Handle);
}
