// Stand-in for the native functions that 052's proxies and converters call: the destructors of the
// native objects (they hold nothing the stand-in must release) and the frees of their blocks, the
// hospice of objects whose proxy is finalized, the weak links and the deletion of weak pointers, a
// sized memory copy, the constructors of native objects from managed arguments or by copy, and the
// native-to-managed converters that hand back the proxy of a native object.
using System;
using System.Runtime.InteropServices;
using Autodesk.Revit.Proxy.DB;
using Autodesk.Revit.Proxy.DB.Lighting;
using Autodesk.Revit.Proxy.UI;
using Native;

internal unsafe partial class Module1
{
    // Destructors.
    internal static void ImageTypeOptions_Destructor<T>(T* p) where T : unmanaged { }
    internal static void Leader_Destructor<T>(T* p) where T : unmanaged { }
    internal static void LightFamily_Destructor<T>(T* p) where T : unmanaged { }
    internal static void LightGroupManager_Destructor<T>(T* p) where T : unmanaged { }
    internal static void LightGroup_Destructor<T>(T* p) where T : unmanaged { }
    internal static void LightType_Destructor<T>(T* p) where T : unmanaged { }
    internal static void LinkLoadResult_Destructor<T>(T* p) where T : unmanaged { }
    internal static void MultiReferenceAnnotationOptions_Destructor<T>(T* p) where T : unmanaged { }
    internal static void OrdinateDimSetting_Destructor<T>(T* p) where T : unmanaged { }
    internal static void PointLocationOnCurve_Destructor<T>(T* p) where T : unmanaged { }
    internal static void pnw<T>(T* p) where T : unmanaged { }
    internal static void sle<T>(T* p) where T : unmanaged { }
    internal static void srg<T>(T* p) where T : unmanaged { }
    internal static void srh<T>(T* p) where T : unmanaged { }
    internal static void sri<T>(T* p) where T : unmanaged { }
    internal static void srj<T>(T* p) where T : unmanaged { }
    internal static void srk<T>(T* p) where T : unmanaged { }
    internal static void srl<T>(T* p) where T : unmanaged { }
    internal static void srx<T>(T* p) where T : unmanaged { }
    internal static void sry<T>(T* p) where T : unmanaged { }
    internal static void srz<T>(T* p) where T : unmanaged { }
    internal static void ssb<T>(T* p) where T : unmanaged { }
    internal static void ssc<T>(T* p) where T : unmanaged { }
    internal static void ssq<T>(T* p) where T : unmanaged { }
    internal static void ssr<T>(T* p) where T : unmanaged { }
    internal static void sqy<T>(T* p) where T : unmanaged { }
    internal static void sti<T>(T* p) where T : unmanaged { }
    internal static void stj<T>(T* p) where T : unmanaged { }
    internal static void stk<T>(T* p) where T : unmanaged { }
    internal static void stl<T>(T* p) where T : unmanaged { }
    internal static void stm<T>(T* p) where T : unmanaged { }
    internal static void str<T>(T* p) where T : unmanaged { }
    internal static void sun<T>(T* p) where T : unmanaged { }
    internal static void sve<T>(T* p) where T : unmanaged { }
    internal static void svf<T>(T* p) where T : unmanaged { }
    internal static void svg<T>(T* p) where T : unmanaged { }
    internal static void svm<T>(T* p) where T : unmanaged { }
    internal static void tfw<T>(T* p) where T : unmanaged { }
    internal static void tjh<T>(T* p) where T : unmanaged { }
    internal static void tnt<T>(T* p) where T : unmanaged { }
    internal static void tow<T>(T* p) where T : unmanaged { }
    internal static void tss<T>(T* p) where T : unmanaged { }
    internal static void uds<T>(T* p) where T : unmanaged { }
    internal static void uej<T>(T* p) where T : unmanaged { }
    internal static void ufu<T>(T* p) where T : unmanaged { }
    internal static void ugl<T>(T* p) where T : unmanaged { }
    internal static void uoy<T>(T* p) where T : unmanaged { }
    internal static void upp<T>(T* p) where T : unmanaged { }
    internal static void usz<T>(T* p) where T : unmanaged { }
    internal static void uta<T>(T* p) where T : unmanaged { }

    // Frees of native blocks.
    internal static void Leader_Free<T>(T* p) where T : unmanaged => NativeHeap.Free(p);
    internal static void LinkLoadResult_Free<T>(T* p) where T : unmanaged => NativeHeap.Free(p);
    internal static void OrdinateDimSetting_Free<T>(T* p) where T : unmanaged => NativeHeap.Free(p);
    internal static void PointLocationOnCurve_Free<T>(T* p) where T : unmanaged => NativeHeap.Free(p);
    internal static void ssa<T>(T* p) where T : unmanaged => NativeHeap.Free(p);
    internal static void spz(void* p) => NativeHeap.Free(p);
    internal static void sqq(void* p) => NativeHeap.Free(p);
    internal static void srf(void* p) => NativeHeap.Free(p);
    internal static void srw(void* p) => NativeHeap.Free(p);
    internal static void sss(void* p) => NativeHeap.Free(p);
    internal static void ssu(void* p) => NativeHeap.Free(p);
    internal static void sta(void* p) => NativeHeap.Free(p);
    internal static void stm(void* p) => NativeHeap.Free(p);
    internal static void stk(void* p) => NativeHeap.Free(p);
    internal static void svb(void* p) => NativeHeap.Free(p);
    internal static void svr(void* p) => NativeHeap.Free(p);

    // The hospice of the session and whether an object may be freed on the calling thread.
    internal static DiscardedObjectsHospice* uuh() => Hospice.Instance;
    internal static DiscardedObjectsHospice* uuy() => Hospice.Instance;
    internal static DiscardedObjectsHospice* spj(DiscardedObjectsHospice* hospice) => hospice;
    internal static DiscardedObjectsHospice* sqa(DiscardedObjectsHospice* hospice) => hospice;
    internal static bool uug() => true;
    internal static bool uux() => true;
    internal static void pvf<T>(DiscardedObjectsHospice* r, T* p) where T : unmanaged => Hospice.Add(r, p);
    internal static void pvg<T>(DiscardedObjectsHospice* r, T* p) where T : unmanaged => Hospice.Add(r, p);
    internal static void pvk<T>(DiscardedObjectsHospice* r, T* p) where T : unmanaged => Hospice.Add(r, p);
    internal static void pzr<T>(DiscardedObjectsHospice* r, T* p) where T : unmanaged => Hospice.Add(r, p);
    internal static void qad<T>(DiscardedObjectsHospice* r, T* p) where T : unmanaged => Hospice.Add(r, p);
    internal static void qbq<T>(DiscardedObjectsHospice* r, T* p) where T : unmanaged => Hospice.Add(r, p);
    internal static void qbu<T>(DiscardedObjectsHospice* r, T* p) where T : unmanaged => Hospice.Add(r, p);
    internal static void qby<T>(DiscardedObjectsHospice* r, T* p) where T : unmanaged => Hospice.Add(r, p);
    internal static void qcd<T>(DiscardedObjectsHospice* r, T* p) where T : unmanaged => Hospice.Add(r, p);
    internal static void qch<T>(DiscardedObjectsHospice* r, T* p) where T : unmanaged => Hospice.Add(r, p);
    internal static void qgx<T>(DiscardedObjectsHospice* r, T* p) where T : unmanaged => Hospice.Add(r, p);
    internal static void qja<T>(DiscardedObjectsHospice* r, T* p) where T : unmanaged => Hospice.Add(r, p);
    internal static void qkr<T>(DiscardedObjectsHospice* r, T* p) where T : unmanaged => Hospice.Add(r, p);
    internal static void qlg<T>(DiscardedObjectsHospice* r, T* p) where T : unmanaged => Hospice.Add(r, p);

    // Weak links: the object a link points at (null once freed), and the deleting destructors of weak pointers.
    internal static void* sgi(ProxyLink* link) => NativeHeap.Target(link);
    internal static void* sgz(ProxyLink* link) => NativeHeap.Target(link);
    internal static void* ppi<T>(T* weakPtr, uint flags) where T : unmanaged => deleteWeakPointer((ProxyLink*)weakPtr, flags);
    internal static void* ppj<T>(T* weakPtr, uint flags) where T : unmanaged => deleteWeakPointer((ProxyLink*)weakPtr, flags);
    internal static void* ppk<T>(T* weakPtr, uint flags) where T : unmanaged => deleteWeakPointer((ProxyLink*)weakPtr, flags);
    internal static void* ppl<T>(T* weakPtr, uint flags) where T : unmanaged => deleteWeakPointer((ProxyLink*)weakPtr, flags);
    internal static void* pql<T>(T* weakPtr, uint flags) where T : unmanaged => deleteWeakPointer((ProxyLink*)weakPtr, flags);
    internal static void* pqm<T>(T* weakPtr, uint flags) where T : unmanaged => deleteWeakPointer((ProxyLink*)weakPtr, flags);
    internal static void* pqn<T>(T* weakPtr, uint flags) where T : unmanaged => deleteWeakPointer((ProxyLink*)weakPtr, flags);
    internal static void* pqo<T>(T* weakPtr, uint flags) where T : unmanaged => deleteWeakPointer((ProxyLink*)weakPtr, flags);

    /// <summary>memcpy_s: copies count bytes into a destination of destinationSize bytes.</summary>
    internal static void sec(void* destination, ulong destinationSize, void* source, ulong count) => Buffer.MemoryCopy(source, destination, destinationSize, count);
    internal static void seu(void* destination, ulong destinationSize, void* source, ulong count) => Buffer.MemoryCopy(source, destination, destinationSize, count);

    /// <summary>A new native object of type T: a zeroed block, or a copy of the given object.</summary>
    private static T* newNative<T>(T* copyOf = null) where T : unmanaged
    {
        T* p = (T*)NativeHeap.Allocate((ulong)sizeof(T));
        if (copyOf != null)
            *p = *copyOf;
        return p;
    }

    // Constructors of native objects.
    internal static DimensionEqualityLabelFormatting* ohb(int leadingSpaces, string prefix, LabelTypeProxy labelType, string suffix, FormatOptionsProxy formatOptions) => newNative<DimensionEqualityLabelFormatting>();
    internal static void* occ(CircleLightShapeProxy other) => newNative((CircleLightShape*)other.getNativeObjectAsLightShape());
    internal static void* occ(double emitDiameter) => newNative<CircleLightShape>();
    internal static void* occ() => newNative<CircleLightShape>();
    internal static void* oxc(PresetInitialColorProxy other) => newNative((PresetInitialColor*)other.getNativeObjectAsInitialColor());
    internal static void* oxc(ColorPresetProxy presetIn) => newNative<PresetInitialColor>();
    internal static void* oly(HemisphericalLightDistribution* other) => newNative(other);
    internal static void* oly() => newNative<HemisphericalLightDistribution>();
    internal static OrdinateDimSetting* ovj() => newNative<OrdinateDimSetting>();
    internal static global::Native.ProjectPosition* owu(double ew, double ns, double elevation, double angle) => newNative<global::Native.ProjectPosition>();
    internal static global::Native.ProjectPosition* owu(global::Native.ProjectPosition* other) => newNative(other);
    internal static void* oio(ElementProxy element, bool inverted = false) => newNative<ElementIntersectsElementFilter>();
    internal static void* oip(SolidProxy solid, bool inverted = false) => newNative<global::Native.ElementIntersectsSolidFilter>();
    internal static ExternalDataManagerCommand* ojr(ExternalDataManagerCommandIdProxy id) => newNative<ExternalDataManagerCommand>();
    internal static ExternalDataManagerCommand* ojr(ExternalDataManagerCommandProxy other) => newNative(other.getNativeObjectAsExternalDataManagerCommand());
    internal static ExternalDataManagerDataItemId* ojs(long id) => newNative<ExternalDataManagerDataItemId>();
    internal static ExternalDataManagerDataItemId* ojs(ExternalDataManagerDataItemIdProxy other) => newNative(other.getNativeObjectAsExternalDataManagerDataItemId());
    internal static ExternalDataManagerDataItem* oju(ExternalDataManagerDataItemIdProxy id) => newNative<ExternalDataManagerDataItem>();
    internal static ExternalDataManagerDataItem* oju(ExternalDataManagerDataItemProxy other) => newNative(other.getNativeObjectAsExternalDataManagerDataItem());
    internal static ExternalDataManagerTool* ojw(ExternalDataManagerCommandId* commandId) => newNative<ExternalDataManagerTool>();
    internal static ExternalDataManagerTool* ojw(ExternalDataManagerTool* other) => newNative(other);

    // Native-to-managed converters: the proxy gets its own copy of the native value.
    internal static void odi(global::Native.ForgeTypeId* nativeObj, ref ForgeTypeIdProxy managedObj) => managedObj = nativeObj == null ? null : new ForgeTypeIdProxy(newNative(nativeObj), true);
    internal static void oht(DimensionEqualityLabelFormatting* nativeObj, ref DimensionEqualityLabelFormattingProxy managedObj) => managedObj = nativeObj == null ? null : new DimensionEqualityLabelFormattingProxy(newNative(nativeObj));
    internal static void oje(ExternalDataManagerCommand* nativeObj, ref ExternalDataManagerCommandProxy managedObj) => managedObj = nativeObj == null ? null : new ExternalDataManagerCommandProxy(newNative(nativeObj));
    internal static void ojh(ExternalDataManagerDataItemId* nativeObj, ref ExternalDataManagerDataItemIdProxy managedObj) => managedObj = nativeObj == null ? null : new ExternalDataManagerDataItemIdProxy(newNative(nativeObj));
    internal static void ojk(ExternalDataManagerDataItem* nativeObj, ref ExternalDataManagerDataItemProxy managedObj) => managedObj = nativeObj == null ? null : new ExternalDataManagerDataItemProxy(newNative(nativeObj));
    internal static void ojn(ExternalDataManagerTool* nativeObj, ref ExternalDataManagerToolProxy managedObj) => managedObj = nativeObj == null ? null : new ExternalDataManagerToolProxy(newNative(nativeObj));

    /// <summary>The managed object a native stub holds (by its GC handle) for a managed custom field properties server.</summary>
    internal static void odn(long handle, ref ICustomFieldPropertiesBase managedObj) => managedObj = handle == 0 ? null : (ICustomFieldPropertiesBase)GCHandle.FromIntPtr((IntPtr)handle).Target;
}
