// Stand-in for the native functions that 039's converters and factories call: destructors of the
// native service data (they hold nothing the stand-in must release), the allocator and free of the
// module's unmanaged memory, the weak links between native objects, the characters of a native
// string, the release of a native buffer, and the native-to-managed converter of a connection match
// type.
using Autodesk.Revit.Proxy.DB.Steel;
using Native;

internal unsafe partial class Module1
{
    internal static void jfz<T>(T* p) where T : unmanaged { }
    internal static void jgb<T>(T* p) where T : unmanaged { }
    internal static void jhh<T>(T* p) where T : unmanaged { }
    internal static void jhi<T>(T* p) where T : unmanaged { }
    internal static void jhk<T>(T* p) where T : unmanaged { }
    internal static void jhn<T>(T* p) where T : unmanaged { }
    internal static void jho<T>(T* p) where T : unmanaged { }
    internal static void jhp<T>(T* p) where T : unmanaged { }
    internal static void kdx<T>(T* p) where T : unmanaged { }
    internal static void kgq<T>(T* p) where T : unmanaged { }

    /// <summary>Allocates count blocks of size bytes, zeroed (the heap argument is unused on the stand-in).</summary>
    internal static void* kkg(ulong count, ulong size, void* heap) => NativeHeap.Allocate(count * size);
    /// <summary>The same, as the debug allocator that also takes the allocating file and line.</summary>
    internal static void* kke(ulong count, ulong size, void* heap, sbyte* fileName, int line) => NativeHeap.Allocate(count * size);
    internal static void kkf(void* p) => NativeHeap.Free(p);

    /// <summary>Unlinks a weak link.</summary>
    internal static void kkd(ProxyLink* link) => NativeHeap.Link(link, null);
    /// <summary>Points a weak link at the object another link points at.</summary>
    internal static void hrl(NativeProxyLinkFirst* link, NativeProxyLinkFirst* from) => NativeHeap.Link((ProxyLink*)link, NativeHeap.Target((ProxyLink*)from));

    internal static char* kka(AString* s) => s->Chars;

    internal static void hvz(global::Native.Layouts.NativeBuffer* buffer) => global::Native.Layouts.NativeBuffer.Destroy(buffer);

    internal static void hjb(StructuralConnectionMatchType* nativeObj, ref StructuralConnectionMatchTypeProxy managedObj)
    {
        if (nativeObj == null)
        {
            managedObj = null;
            return;
        }
        var copy = (StructuralConnectionMatchType*)NativeHeap.Allocate((ulong)sizeof(StructuralConnectionMatchType));
        *copy = *nativeObj;
        managedObj = new StructuralConnectionMatchTypeProxy(copy, true);
    }
}
