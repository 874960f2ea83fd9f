// Stand-in for the native functions that the UI framework module's thunks (026) call: the C
// runtime (memmove, checked copy, allocation of large blocks, atexit), run-time class tests
// (each class's ARuntimeClass, made once, linked to its base), the destructors and releases of
// native values (they free what they own on the stand-in's native heap), the parameter-provider
// observers, the journal mute scope, and the info-centre web service's balloon state, which the
// stand-in keeps off (no web service is reached).
using System;
using System.Collections.Generic;
using Native.Layouts;

internal unsafe partial class Module1
{
    // The info-centre web service: whether it is enabled, and the wrapper the balloon timer acts on.
    internal static bool azp;
    internal static WebServiceWrapperImp* azq;

    private static readonly Dictionary<string, IntPtr> s_runtimeClasses = new Dictionary<string, IntPtr>();
    private static readonly List<IntPtr> s_atExit = new List<IntPtr>();

    internal static void* memmove(void* destination, void* source, ulong count)
    {
        Buffer.MemoryCopy(source, destination, count, count);
        return destination;
    }

    /// <summary>memcpy_s: copies count bytes when the destination holds them.</summary>
    internal static int bob(void* destination, ulong destinationSize, void* source, ulong count)
    {
        if (count > destinationSize)
            throw new ArgumentOutOfRangeException(nameof(count));
        Buffer.MemoryCopy(source, destination, destinationSize, count);
        return 0;
    }

    /// <summary>Allocation of a large block (4096 bytes or more).</summary>
    internal static void* bxb(ulong size) => Native.NativeHeap.Allocate(size);

    /// <summary>The standard library's "vector too long" error.</summary>
    internal static void bxe() => throw new OutOfMemoryException("vector too long");

    internal static void cmc(void* block)
    {
        if (block != null)
            Native.NativeHeap.Free(block);
    }

    internal static void cmc(long block) => cmc((void*)block);

    internal static void czz(void* block) => cmc(block);
    internal static void cpp(void* block) => cmc(block);
    internal static void cpl(void* block) => cmc(block);
    internal static void cpn(void* block) => cmc(block);

    /// <summary>Reports a value that did not fit the type it was cast to.</summary>
    internal static void limit_cast_warning(double value, bool above, sbyte* target, sbyte* file, int line) =>
        System.Diagnostics.Trace.TraceWarning("{0} is {1} the range of {2} ({3}:{4})", value, above ? "above" : "below", new string(target), new string(file), line);

    internal static int _atexit_m(delegate*<void> function)
    {
        s_atExit.Add((IntPtr)function);
        return 0;
    }

    /// <summary>The module's exit handler: it releases the web-service wrapper.</summary>
    internal static void bzh()
    {
        azq = null;
        azp = false;
    }

    // Run-time classes and IsKindOf.
    private static ARuntimeClass* RuntimeClass(string name, ARuntimeClass* baseClass)
    {
        if (!s_runtimeClasses.TryGetValue(name, out IntPtr rc))
        {
            var created = (ARuntimeClass*)Native.NativeHeap.Allocate((ulong)sizeof(ARuntimeClass));
            created->Base = baseClass;
            s_runtimeClasses[name] = rc = (IntPtr)created;
        }
        return (ARuntimeClass*)rc;
    }

    internal static bool clh(AObject* obj, ARuntimeClass* runtimeClass)
    {
        for (ARuntimeClass* rc = obj->RuntimeClass; rc != null; rc = rc->Base)
            if (rc == runtimeClass)
                return true;
        return false;
    }

    internal static ARuntimeClass* cle() => RuntimeClass("Element", null);
    internal static ARuntimeClass* cxn() => RuntimeClass("ElementType", cle());
    internal static ARuntimeClass* clf() => RuntimeClass("MEPAnalyticalDistributionNode", cle());
    internal static ARuntimeClass* cmi() => RuntimeClass("RbsSystem", cle());
    internal static ARuntimeClass* cmj() => RuntimeClass("RbsElectricalSystem", cmi());
    internal static ARuntimeClass* col() => RuntimeClass("DBViewSchedule", cle());
    internal static ARuntimeClass* cwn() => RuntimeClass("PanelScheduleView", cle());
    internal static ARuntimeClass* cvt() => RuntimeClass("DBViewType", cxn());
    internal static ARuntimeClass* ctg() => RuntimeClass("DesignOptionSet", cle());
    internal static ARuntimeClass* ctf() => RuntimeClass("DesignOptionMgr", null);
    internal static ARuntimeClass* getParamDefComboRuntimeClass() => RuntimeClass("ParamDefCombo", null);
    internal static ARuntimeClass* dab() => RuntimeClass("ParamDefYesNo", null);

    // Destructors and releases of native values.
    internal static void bkv(NativeStandard.bs* self) => *(long*)self = 0L;
    internal static void ckc(FilterOperatorAndTextString* value) { }
    internal static void com(ScheduleFieldGroup* fieldGroup) { }
    internal static void cqi(ParamDefComboNestedParams* nestedParams) { }
    internal static void csl(ResourceSelector* selector) { }
    internal static void crp(RecentFilePresenter* presenter) { }
    internal static void daa(ParamStorage* storage) { }
    internal static void cqc(StringParameterValue* value)
    {
        cmc(value->Value);
        value->Value = null;
    }
    internal static void cqb(ElementIdParameterValue* value) { }
    internal static void cqa(IntegerParameterValue* value) { }
    internal static void cmb(ProxyLink* link) => Native.NativeHeap.Link(link, null);

    /// <summary>Destroys the elements of a container buffer before it is released.</summary>
    internal static void bns(long buffer) { }
    internal static void brm(long buffer) { }
    internal static void brn(long buffer) { }
    internal static void btl(long buffer) { }
    internal static void cae(long buffer) { }

    /// <summary>The first element of a container (its begin pointer).</summary>
    internal static long brz(gp* container) => *(long*)container;
    internal static long bsa(gq* container) => *(long*)container;
    internal static long bua(ic* container) => *(long*)container;
    internal static long cam(bw* container) => *(long*)container;
    internal static void cai(NativeStandard.bv* self, bw* container) => *(long*)self = *(long*)container;

    /// <summary>Replaces the value a slot owns (the old one is freed).</summary>
    internal static void but(NativeStandard.SlotEta* self, ParameterValue* value)
    {
        cmc(*(void**)self);
        *(ParameterValue**)self = value;
    }

    /// <summary>The name of a built-in parameter from its id value.</summary>
    internal static bool getBuiltInParamIdNameFromValue(Native.Layouts.ElementId* id, AString* name)
    {
        if (!Enum.IsDefined(typeof(Autodesk.Revit.DB.BuiltInParameter), (int)id->Value))
            return false;
        name->Chars = NewChars(((Autodesk.Revit.DB.BuiltInParameter)(int)id->Value).ToString());
        return true;
    }

    /// <summary>Sets an AString's text.</summary>
    internal static void bzj(ATL.bm* self, string text) => ((AString*)self)->Chars = NewChars(text);

    private static char* NewChars(string text)
    {
        var chars = (char*)Native.NativeHeap.Allocate((ulong)((text.Length + 1) * sizeof(char)));
        for (int k = 0; k < text.Length; k++)
            chars[k] = text[k];
        return chars;
    }

    // Parameter-provider observers: unregistering them from their providers.
    internal static void bph(ed* observer) { }
    internal static void bwi(jf* observer) { }

    // The journal manager's mute scope ends.
    internal static void cys(JournalMgrBase.Mute* mute) => NativeDesktop.JournalMuted--;

    // The info-centre web service and its balloon.
    internal static void cco(WebServiceWrapperImp* service) => service->HasNews = 0;
    internal static void cde(WebServiceWrapperImp* service) { }
    internal static void cdf(WebServiceWrapperImp* service) { }
    internal static void ccs(WebServiceWrapperImp* service) { }
    internal static void ccw(WebServiceWrapperImp* service) => service->HasNews = 0;
    internal static void ccx(WebServiceWrapperImp* service) => service->BalloonShown = 0;
    internal static bool ccz(WebServiceWrapperImp* service) => service->Enabled != 0 && service->HasNews != 0;
    internal static void cdl(WebServiceWrapperImp* service, WebServiceWrapperImp.BalloonType type, string text) => service->BalloonShown = 1;
}
