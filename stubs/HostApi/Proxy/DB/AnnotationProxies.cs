// Stand-in for the host's proxies over native annotation objects (dimension options, label types,
// format options, multi-reference annotations, color presets, loss factors, forge type ids).
namespace Autodesk.Revit.Proxy.DB
{
    internal class ColorPresetProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected ColorPresetProxy() { }
        internal unsafe ColorPresetProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe ColorPresetProxy(void* pNativeObj) : base(pNativeObj, false) { }
    }

    internal class DimensionGeometryOptionsProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected DimensionGeometryOptionsProxy() { }
        internal unsafe DimensionGeometryOptionsProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe DimensionGeometryOptionsProxy(void* pNativeObj) : base(pNativeObj, false) { }
        internal unsafe DimensionGeometryOptions* getNativeObjectAsDimensionGeometryOptions() => (DimensionGeometryOptions*)getValidNativeObject();
    }

    internal class DimensionProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected DimensionProxy() { }
        internal unsafe DimensionProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe DimensionProxy(void* pNativeObj) : base(pNativeObj, false) { }
    }

    internal class DimensionTypeProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected DimensionTypeProxy() { }
        internal unsafe DimensionTypeProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe DimensionTypeProxy(void* pNativeObj) : base(pNativeObj, false) { }
    }

    internal class ForgeTypeIdProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected ForgeTypeIdProxy() { }
        internal unsafe ForgeTypeIdProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe ForgeTypeIdProxy(void* pNativeObj) : base(pNativeObj, false) { }
        /// <summary>The native object as the converters take it: a pointer or its address.</summary>
        internal unsafe struct NativeObjectAsForgeTypeId
        {
            private readonly void* m_p;
            internal NativeObjectAsForgeTypeId(void* p) { m_p = p; }
            public static implicit operator global::Native.ForgeTypeId*(NativeObjectAsForgeTypeId o) => (global::Native.ForgeTypeId*)o.m_p;
            public static implicit operator long(NativeObjectAsForgeTypeId o) => (long)o.m_p;
        }
        internal unsafe NativeObjectAsForgeTypeId getNativeObjectAsForgeTypeId() => new NativeObjectAsForgeTypeId(getValidNativeObject());
    }

    internal class FormatOptionsProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected FormatOptionsProxy() { }
        internal unsafe FormatOptionsProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe FormatOptionsProxy(void* pNativeObj) : base(pNativeObj, false) { }
        /// <summary>The native object as the converters take it: a pointer or its address.</summary>
        internal unsafe struct NativeObjectAsFormatOptions
        {
            private readonly void* m_p;
            internal NativeObjectAsFormatOptions(void* p) { m_p = p; }
            public static implicit operator global::Native.FormatOptions*(NativeObjectAsFormatOptions o) => (global::Native.FormatOptions*)o.m_p;
            public static implicit operator long(NativeObjectAsFormatOptions o) => (long)o.m_p;
        }
        internal unsafe NativeObjectAsFormatOptions getNativeObjectAsFormatOptions() => new NativeObjectAsFormatOptions(getValidNativeObject());
    }

    internal class LabelTypeProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected LabelTypeProxy() { }
        internal unsafe LabelTypeProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe LabelTypeProxy(void* pNativeObj) : base(pNativeObj, false) { }
    }

    internal class LossFactorProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected LossFactorProxy() { }
        internal unsafe LossFactorProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe LossFactorProxy(void* pNativeObj) : base(pNativeObj, false) { }
        internal unsafe long getNativeObjectAsLossFactor() => (long)getValidNativeObject();
    }

    internal class MultiReferenceAnnotationOptionsProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected MultiReferenceAnnotationOptionsProxy() { }
        internal unsafe MultiReferenceAnnotationOptionsProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe MultiReferenceAnnotationOptionsProxy(void* pNativeObj) : base(pNativeObj, false) { }
        internal unsafe long getNativeObjectAsMultiReferenceAnnotationOptions() => (long)getValidNativeObject();
    }

    internal class MultiReferenceAnnotationProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected MultiReferenceAnnotationProxy() { }
        internal unsafe MultiReferenceAnnotationProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe MultiReferenceAnnotationProxy(void* pNativeObj) : base(pNativeObj, false) { }
    }

    internal class MultiReferenceAnnotationTypeProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected MultiReferenceAnnotationTypeProxy() { }
        internal unsafe MultiReferenceAnnotationTypeProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe MultiReferenceAnnotationTypeProxy(void* pNativeObj) : base(pNativeObj, false) { }
        internal unsafe long getNativeObjectAsMultiReferenceAnnotationType() => (long)getValidNativeObject();
    }
}
