// Stand-in for the native functions that 028's proxies call: the weak links of the weak handles
// (link, follow, delete), the destructors of the native objects (they hold nothing the stand-in must
// release; delete frees the block) and the hospice hand-off of objects whose proxy is finalized.
using Native;

internal unsafe partial class Module1
{
    internal static void* mdy(ProxyLink* link) => NativeHeap.Target(link);
    internal static void med(ProxyLink* link, ReferenceableClass* target) => NativeHeap.Link(link, target);
    internal static ReferenceableClass* mec(ReferenceableClass* target) => target;

    internal static void* kvz(WorksetFilterWeakPointer* weakPtr, uint flags) => deleteWeakPointer((ProxyLink*)weakPtr, flags);
    internal static void* kwa(FilteredWorksetCollectorWeakPointer* weakPtr, uint flags) => deleteWeakPointer((ProxyLink*)weakPtr, flags);
    internal static void* kwb(EntitlementUtilsWeakPointer* weakPtr, uint flags) => deleteWeakPointer((ProxyLink*)weakPtr, flags);
    internal static void* kwc(TranslationUtilityWeakPointer* weakPtr, uint flags) => deleteWeakPointer((ProxyLink*)weakPtr, flags);
    internal static void* kwd(CloudProjectInfoWeakPointer* weakPtr, uint flags) => deleteWeakPointer((ProxyLink*)weakPtr, flags);

    /// <summary>The deleting destructor of a weak pointer: unlinks it and, with flag 1, frees it.</summary>
    private static void* deleteWeakPointer(ProxyLink* link, uint flags)
    {
        NativeHeap.Link(link, null);
        if ((flags & 1u) != 0)
            NativeHeap.Free(link);
        return link;
    }

    internal static void mcg(CloudProjectInfo* p) { }
    internal static void mch(TranslationUtility* p) { }
    internal static void mcl(EntitlementExternalServiceUtils* p) { }
    internal static void mcs(FilteredWorksetIdIterator* p) { }
    internal static void mct(FilteredWorksetIterator* p) { }
    internal static void mht(Native.FilteredWorksetCollector* p) { }

    /// <summary>The hospice of the session, if there is one.</summary>
    internal static DiscardedObjectsHospice* mjc() => Hospice.Instance;
    internal static DiscardedObjectsHospice* mcd(DiscardedObjectsHospice* hospice) => hospice;
    /// <summary>Whether a native object may be freed on the calling thread (the stand-in has no thread affinity).</summary>
    internal static bool mjb() => true;

    internal static void kxp(DiscardedObjectsHospice* r, CloudProjectInfo* p) => Hospice.Add(r, p);
    internal static void kxx(DiscardedObjectsHospice* r, TranslationUtility* p) => Hospice.Add(r, p);
    internal static void kyb(DiscardedObjectsHospice* r, EntitlementExternalServiceUtils* p) => Hospice.Add(r, p);
    internal static void kyh(DiscardedObjectsHospice* r, FilteredWorksetIdIterator* p) => Hospice.Add(r, p);
    internal static void kyj(DiscardedObjectsHospice* r, FilteredWorksetIterator* p) => Hospice.Add(r, p);
    internal static void kyl(DiscardedObjectsHospice* r, Native.FilteredWorksetCollector* p) => Hospice.Add(r, p);
}
