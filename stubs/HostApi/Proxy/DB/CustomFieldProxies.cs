// Stand-in for the host's proxies over the native custom-field data that 052's converters hand
// between the native side and the managed side.
namespace Autodesk.Revit.Proxy.DB
{
    internal class CustomFieldDataProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected CustomFieldDataProxy() { }
        internal unsafe CustomFieldDataProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe CustomFieldDataProxy(void* pNativeObj) : base(pNativeObj, false) { }
    }

    internal class CustomFieldGraphicsProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected CustomFieldGraphicsProxy() { }
        internal unsafe CustomFieldGraphicsProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe CustomFieldGraphicsProxy(void* pNativeObj) : base(pNativeObj, false) { }
        /// <summary>The native object as the converters take it: a pointer or its address.</summary>
        internal unsafe struct NativeObjectAsCustomFieldGraphics
        {
            private readonly void* m_p;
            internal NativeObjectAsCustomFieldGraphics(void* p) { m_p = p; }
            public static implicit operator CustomFieldGraphics*(NativeObjectAsCustomFieldGraphics o) => (CustomFieldGraphics*)o.m_p;
            public static implicit operator long(NativeObjectAsCustomFieldGraphics o) => (long)o.m_p;
        }
        internal unsafe NativeObjectAsCustomFieldGraphics getNativeObjectAsCustomFieldGraphics() => new NativeObjectAsCustomFieldGraphics(getValidNativeObject());
    }

    internal class CustomFieldInformationProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected CustomFieldInformationProxy() { }
        internal unsafe CustomFieldInformationProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe CustomFieldInformationProxy(void* pNativeObj) : base(pNativeObj, false) { }
        /// <summary>The native object as the converters take it: a pointer or its address.</summary>
        internal unsafe struct NativeObjectAsCustomFieldInformation
        {
            private readonly void* m_p;
            internal NativeObjectAsCustomFieldInformation(void* p) { m_p = p; }
            public static implicit operator CustomFieldInformation*(NativeObjectAsCustomFieldInformation o) => (CustomFieldInformation*)o.m_p;
            public static implicit operator long(NativeObjectAsCustomFieldInformation o) => (long)o.m_p;
        }
        internal unsafe NativeObjectAsCustomFieldInformation getNativeObjectAsCustomFieldInformation() => new NativeObjectAsCustomFieldInformation(getValidNativeObject());
    }

    internal class CustomFieldNecessaryDataProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected CustomFieldNecessaryDataProxy() { }
        internal unsafe CustomFieldNecessaryDataProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe CustomFieldNecessaryDataProxy(void* pNativeObj) : base(pNativeObj, false) { }
        /// <summary>The native object as the converters take it: a pointer or its address.</summary>
        internal unsafe struct NativeObjectAsCustomFieldNecessaryData
        {
            private readonly void* m_p;
            internal NativeObjectAsCustomFieldNecessaryData(void* p) { m_p = p; }
            public static implicit operator CustomFieldNecessaryData*(NativeObjectAsCustomFieldNecessaryData o) => (CustomFieldNecessaryData*)o.m_p;
            public static implicit operator long(NativeObjectAsCustomFieldNecessaryData o) => (long)o.m_p;
        }
        internal unsafe NativeObjectAsCustomFieldNecessaryData getNativeObjectAsCustomFieldNecessaryData() => new NativeObjectAsCustomFieldNecessaryData(getValidNativeObject());
    }

    internal class CustomFieldOneRowDataProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected CustomFieldOneRowDataProxy() { }
        internal unsafe CustomFieldOneRowDataProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe CustomFieldOneRowDataProxy(void* pNativeObj) : base(pNativeObj, false) { }
        /// <summary>The native object as the converters take it: a pointer or its address.</summary>
        internal unsafe struct NativeObjectAsCustomFieldOneRowData
        {
            private readonly void* m_p;
            internal NativeObjectAsCustomFieldOneRowData(void* p) { m_p = p; }
            public static implicit operator CustomFieldOneRowData*(NativeObjectAsCustomFieldOneRowData o) => (CustomFieldOneRowData*)o.m_p;
            public static implicit operator long(NativeObjectAsCustomFieldOneRowData o) => (long)o.m_p;
        }
        internal unsafe NativeObjectAsCustomFieldOneRowData getNativeObjectAsCustomFieldOneRowData() => new NativeObjectAsCustomFieldOneRowData(getValidNativeObject());
    }

    internal class CustomFieldValueProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected CustomFieldValueProxy() { }
        internal unsafe CustomFieldValueProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe CustomFieldValueProxy(void* pNativeObj) : base(pNativeObj, false) { }
        /// <summary>The native object as the converters take it: a pointer or its address.</summary>
        internal unsafe struct NativeObjectAsCustomFieldValue
        {
            private readonly void* m_p;
            internal NativeObjectAsCustomFieldValue(void* p) { m_p = p; }
            public static implicit operator CustomFieldValue*(NativeObjectAsCustomFieldValue o) => (CustomFieldValue*)o.m_p;
            public static implicit operator long(NativeObjectAsCustomFieldValue o) => (long)o.m_p;
        }
        internal unsafe NativeObjectAsCustomFieldValue getNativeObjectAsCustomFieldValue() => new NativeObjectAsCustomFieldValue(getValidNativeObject());
    }
}
