#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Autodesk.AdvanceSteel.AutoConnection;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.Profiles;

/// <summary>
/// The native calls of the auto-connection module. Each native object is a block of unmanaged
/// memory of its struct's size; its data is kept in a table under the block's address.
/// Zones are boxes around a beam end (start/end) or along an element (line/polyline); two
/// zones interact when their boxes overlap, and zones that interact form one group.
/// </summary>
internal static unsafe class ModuleFunctions
{
    internal class Descriptor
    {
        public FilerObject.eObjectType ObjectType;
        public double[] Line;              // start x, y, z, end x, y, z
        public double[][] Polyline;        // vertices
        public ProfileDSTVValues.eDSTVType DSTVType = ProfileDSTVValues.eDSTVType.kUnknown;
        public double AngleForWebTest;
        public IntPtr BodyZone;
    }

    internal class Zone
    {
        public AstConnectionZone.eZoneId Key = AstConnectionZone.eZoneId.kUnknown;
        public double Limits;
        public int UserChanges;
        public double[] Min, Max;
        public bool IsVolume;
        public readonly List<IntPtr> Groups = new List<IntPtr>();
    }

    internal class Group
    {
        public int Index = -1;
        public readonly List<IntPtr> Zones = new List<IntPtr>();
    }

    private static readonly Dictionary<IntPtr, object> s_objects = new Dictionary<IntPtr, object>();

    /// <summary>Default half size of a zone around a beam end when the zone has no limits set (model units).</summary>
    internal const double DefaultZoneLimits = 0.5;

    internal static IntPtr Allocate(int size, object data)
    {
        IntPtr block = Marshal.AllocHGlobal(size);
        for (int i = 0; i < size; i++)
            Marshal.WriteByte(block, i, 0);
        s_objects[block] = data;
        return block;
    }

    internal static void Free(void* ptr)
    {
        IntPtr block = (IntPtr)ptr;
        if (block != IntPtr.Zero && s_objects.Remove(block))
            Marshal.FreeHGlobal(block);
    }

    private static T Get<T>(void* ptr) where T : class
    {
        return s_objects.TryGetValue((IntPtr)ptr, out object o) ? o as T : null;
    }

    private static void CopyData(void* current, void* value)
    {
        if (current != null && value != null && current != value && s_objects.ContainsKey((IntPtr)current) && s_objects.TryGetValue((IntPtr)value, out object data))
            s_objects[(IntPtr)current] = data;
    }

    internal static AstConnGeomDesc* NewDescriptor(FilerObject.eObjectType type)
    {
        int size = type == FilerObject.eObjectType.kConcreteBeam ? sizeof(AstConcreteBeamConnGeomDesc)
            : type == FilerObject.eObjectType.kSlab ? sizeof(AstSurfaceElemConnGeomDesc)
            : sizeof(AstBeamConnGeomDesc);
        return (AstConnGeomDesc*)Allocate(size, new Descriptor { ObjectType = type });
    }

    internal static AstConnectionZone* NewZone(bool volume)
    {
        return (AstConnectionZone*)Allocate(volume ? sizeof(AstConnectionZoneVolume) : sizeof(AstConnectionZone), new Zone { IsVolume = volume });
    }

    internal static AstZonesGroup* NewGroup()
    {
        return (AstZonesGroup*)Allocate(sizeof(AstZonesGroup), new Group());
    }

    internal static AstAutoConnection* NewAutoConnection()
    {
        return (AstAutoConnection*)Allocate(sizeof(AstAutoConnection), new List<IntPtr>());
    }

    internal static Descriptor GetDescriptor(AstConnGeomDesc* ptr) => Get<Descriptor>(ptr);
    internal static Zone GetZone(AstConnectionZone* ptr) => Get<Zone>(ptr);
    internal static Group GetGroup(AstZonesGroup* ptr) => Get<Group>(ptr);

    // --- descriptors ---

    public static FilerObject.eObjectType GetObjectType(AstConnGeomDesc* ptr) => Get<Descriptor>(ptr)?.ObjectType ?? FilerObject.eObjectType.kNone;

    public static void SetObjectType(AstConnGeomDesc* ptr, FilerObject.eObjectType type)
    {
        Descriptor d = Get<Descriptor>(ptr);
        if (d != null) d.ObjectType = type;
    }

    /// <summary>The native object takes the data of the given one.</summary>
    public static void SetDescriptorNative(AstConnGeomDesc* current, AstConnGeomDesc* value)
    {
        CopyData(current, value);
    }

    public static void SetLine(AstLinearElemConnGeomDesc* ptr, AstGeomLineSeg3d* line)
    {
        Descriptor d = Get<Descriptor>(ptr);
        if (d == null) return;
        double* c = (double*)line;
        d.Line = new[] { c[0], c[1], c[2], c[3], c[4], c[5] };
    }

    public static void SetPolyline(AstSurfaceElemConnGeomDesc* ptr, AstGeomPolyline3d* polyline)
    {
        Descriptor d = Get<Descriptor>(ptr);
        if (d == null) return;
        double* c = (double*)polyline;
        int count = (int)c[0];
        d.Polyline = new double[count][];
        for (int i = 0; i < count; i++)
            d.Polyline[i] = new[] { c[1 + 3 * i], c[2 + 3 * i], c[3 + 3 * i] };
    }

    public static void SetBodyZone(AstConcreteBeamConnGeomDesc* ptr, AstConnectionZoneVolume* zone)
    {
        Descriptor d = Get<Descriptor>(ptr);
        if (d != null) d.BodyZone = (IntPtr)zone;
    }

    public static void SetBodyZone(AstSurfaceElemConnGeomDesc* ptr, AstConnectionZoneVolume* zone)
    {
        Descriptor d = Get<Descriptor>(ptr);
        if (d != null) d.BodyZone = (IntPtr)zone;
    }

    public static ProfileDSTVValues.eDSTVType GetDSTVType(AstBeamConnGeomDesc* ptr) => Get<Descriptor>(ptr)?.DSTVType ?? ProfileDSTVValues.eDSTVType.kUnknown;

    public static void SetDSTVType(AstBeamConnGeomDesc* ptr, ProfileDSTVValues.eDSTVType type)
    {
        Descriptor d = Get<Descriptor>(ptr);
        if (d != null) d.DSTVType = type;
    }

    public static double GetAngleForWebTest(AstBeamConnGeomDesc* ptr) => Get<Descriptor>(ptr)?.AngleForWebTest ?? 0.0;

    public static void SetAngleForWebTest(AstBeamConnGeomDesc* ptr, double angle)
    {
        Descriptor d = Get<Descriptor>(ptr);
        if (d != null) d.AngleForWebTest = angle;
    }

    // --- zones ---

    public static void AddGroup(AstConnectionZone* zone, AstZonesGroup* group)
    {
        Zone z = Get<Zone>(zone);
        if (z != null && !z.Groups.Contains((IntPtr)group)) z.Groups.Add((IntPtr)group);
    }

    public static void RemoveGroup(AstConnectionZone* zone, AstZonesGroup* group)
    {
        Get<Zone>(zone)?.Groups.Remove((IntPtr)group);
    }

    public static void SetGeomExtents(AstConnectionZone* zone, AstGeomExtents* extents)
    {
        Zone z = Get<Zone>(zone);
        if (z == null) return;
        double* c = (double*)extents;
        z.Min = new[] { c[0], c[1], c[2] };
        z.Max = new[] { c[3], c[4], c[5] };
    }

    public static AstConnectionZone.eZoneId GetZoneKey(AstConnectionZone* zone) => Get<Zone>(zone)?.Key ?? AstConnectionZone.eZoneId.kUnknown;

    public static void SetZoneKey(AstConnectionZone* zone, AstConnectionZone.eZoneId key)
    {
        Zone z = Get<Zone>(zone);
        if (z != null) z.Key = key;
    }

    public static double GetLimits(AstConnectionZone* zone) => Get<Zone>(zone)?.Limits ?? 0.0;

    public static void SetLimits(AstConnectionZone* zone, double limits)
    {
        Zone z = Get<Zone>(zone);
        if (z != null) z.Limits = limits;
    }

    public static int GetObjectContainsUserChanges(AstConnectionZone* zone) => Get<Zone>(zone)?.UserChanges ?? 0;

    public static void SetObjectContainsUserChanges(AstConnectionZone* zone, int value)
    {
        Zone z = Get<Zone>(zone);
        if (z != null) z.UserChanges = value;
    }

    /// <summary>The native object takes the data of the given one.</summary>
    public static void SetZoneNative(AstConnectionZone* current, AstConnectionZone* value)
    {
        CopyData(current, value);
    }

    /// <summary>Two zones interact when their boxes overlap.</summary>
    internal static bool ZonesInteract(Zone a, Zone b)
    {
        if (a?.Min == null || b?.Min == null) return false;
        for (int i = 0; i < 3; i++)
            if (a.Max[i] < b.Min[i] || b.Max[i] < a.Min[i])
                return false;
        return true;
    }

    // --- groups ---

    public static void AddConnectionZone(AstZonesGroup* group, AstConnectionZone* zone)
    {
        Group g = Get<Group>(group);
        if (g == null || zone == null || g.Zones.Contains((IntPtr)zone)) return;
        g.Zones.Add((IntPtr)zone);
        AddGroup(zone, group);
    }

    public static void AddZones(AstZonesGroup* group, AstZonesGroup* other)
    {
        Group o = Get<Group>(other);
        if (o == null) return;
        foreach (IntPtr zone in o.Zones.ToList())
            AddConnectionZone(group, (AstConnectionZone*)zone);
    }

    /// <summary>Orders the zones by their key (start, end, line, polyline).</summary>
    public static void SortZones(AstZonesGroup* group)
    {
        Group g = Get<Group>(group);
        if (g == null) return;
        List<IntPtr> sorted = g.Zones.OrderBy(z => (int)(Get<Zone>((void*)z)?.Key ?? AstConnectionZone.eZoneId.kUnknown)).ToList();
        g.Zones.Clear();
        g.Zones.AddRange(sorted);
    }

    public static int GetGroupIndex(AstZonesGroup* group) => Get<Group>(group)?.Index ?? -1;

    public static void SetGroupIndex(AstZonesGroup* group, int index)
    {
        Group g = Get<Group>(group);
        if (g != null) g.Index = index;
    }

    /// <summary>The native object takes the data of the given one.</summary>
    public static void SetGroupNative(AstZonesGroup* current, AstZonesGroup* value)
    {
        CopyData(current, value);
    }

    // --- zone results ---

    /// <summary>Two groups interact when they hold the same zone of the same element.</summary>
    public static bool GroupsInteract(ZoneResult[] a, ZoneResult[] b)
    {
        return a.Any(x => b.Any(y => x.DescIndex == y.DescIndex && x.ZoneId == y.ZoneId));
    }

    /// <summary>The zones of both groups, each once, in the order met.</summary>
    public static ZoneResult[] JoinGroups(ZoneResult[] a, ZoneResult[] b)
    {
        var joined = new List<ZoneResult>(a);
        foreach (ZoneResult y in b)
            if (!joined.Any(x => x.DescIndex == y.DescIndex && x.ZoneId == y.ZoneId))
                joined.Add(y);
        return joined.ToArray();
    }

    /// <summary>Frees every native object still held by the module.</summary>
    public static void Release()
    {
        foreach (IntPtr block in s_objects.Keys.ToList())
            Free((void*)block);
    }

    // --- plain native records ---

    public static void ReleaseBlock32(NativeBlock32* ptr) => Free(ptr);
    public static void ReleaseCS3d(AstCS3d* ptr) => Free(ptr);
    public static void ReleaseZoneNode(AstConnectionZoneNode* ptr) => Free(ptr);
    public static void ReleaseZoneVolume(AstConnectionZoneVolume* ptr) => Free(ptr);

    /// <summary>An AstString's first field points at its characters (allocated with StringToHGlobalUni).</summary>
    public static void ReleaseString(AstString* ptr)
    {
        if (ptr == null) return;
        IntPtr chars = *(IntPtr*)ptr;
        if (chars != IntPtr.Zero)
            Marshal.FreeHGlobal(chars);
        *(IntPtr*)ptr = IntPtr.Zero;
    }
}

#pragma warning restore 1591
