// Stand-in for the host's base proxies over native objects (Autodesk.Revit.Proxy.DB): an API object
// proxy holds the native object's pointer, owned (freed when the proxy is disposed) or not, and its
// guard throws InvalidObjectExceptionProxy once the object is gone; elements, element types, filters,
// geometry objects and guid enums derive from it.
namespace Autodesk.Revit.Proxy.DB
{
    internal class APIObjectProxy : global::System.IDisposable
    {
        private unsafe void* m_pNativeObject;
        private bool m_owned;

        protected APIObjectProxy() { }

        internal unsafe APIObjectProxy(void* pNativeObj, bool owned)
        {
            if (pNativeObj == null)
                throw new global::Autodesk.Revit.Proxy.Exceptions.ArgumentNullExceptionProxy(new global::Autodesk.Revit.Proxy.Exceptions.FunctionIdProxy(GetType().Name, 0, GetType().Name), "object");
            m_pNativeObject = pNativeObj;
            m_owned = owned;
        }

        internal unsafe bool IsValidObject => m_pNativeObject != null && global::Native.NativeHeap.IsLive(m_pNativeObject);

        /// <summary>The native object, or InvalidObjectExceptionProxy once it is disposed or freed.</summary>
        internal unsafe void* getValidNativeObject()
        {
            if (!IsValidObject)
                throw new global::Autodesk.Revit.Proxy.Exceptions.InvalidObjectExceptionProxy(new global::Autodesk.Revit.Proxy.Exceptions.FunctionIdProxy(GetType().Name, 0, GetType().Name + "::getValidObject"), "Cannot access disposed object of type " + GetType().Name.Replace("Proxy", "") + ".");
            return m_pNativeObject;
        }

        /// <summary>Frees an owned native object at once on Dispose; from a finalizer it goes to the hospice.</summary>
        protected virtual unsafe void Dispose(bool disposing)
        {
            void* p = m_pNativeObject;
            m_pNativeObject = null;
            if (p == null || !m_owned || !global::Native.NativeHeap.IsLive(p))
                return;
            if (disposing)
                global::Module1.delete(p, 0UL);
            else
                global::Native.Hospice.Add(global::Native.Hospice.Instance, p);
        }

        public void Dispose()
        {
            Dispose(true);
            global::System.GC.SuppressFinalize(this);
        }
    }

    internal class ElementProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected ElementProxy() { }
        internal unsafe ElementProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe ElementProxy(void* pNativeObj) : base(pNativeObj, false) { }
        internal unsafe long getNativeObjectAsElement() => (long)getValidNativeObject();
    }

    internal class ElementSlowFilterProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected ElementSlowFilterProxy() { }
        internal unsafe ElementSlowFilterProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe ElementSlowFilterProxy(void* pNativeObj) : base(pNativeObj, false) { }
    }

    internal class ElementTypeProxy : global::Autodesk.Revit.Proxy.DB.ElementProxy
    {
        protected ElementTypeProxy() { }
        internal unsafe ElementTypeProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe ElementTypeProxy(void* pNativeObj) : base(pNativeObj, false) { }
    }

    internal class GeometryObjectProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected GeometryObjectProxy() { }
        internal unsafe GeometryObjectProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe GeometryObjectProxy(void* pNativeObj) : base(pNativeObj, false) { }
        /// <summary>The native object as the converters take it: a pointer or its address.</summary>
        internal unsafe struct NativeObjectAsConstGNode
        {
            private readonly void* m_p;
            internal NativeObjectAsConstGNode(void* p) { m_p = p; }
            public static implicit operator GNode*(NativeObjectAsConstGNode o) => (GNode*)o.m_p;
            public static implicit operator long(NativeObjectAsConstGNode o) => (long)o.m_p;
        }
        internal unsafe NativeObjectAsConstGNode getNativeObjectAsConstGNode() => new NativeObjectAsConstGNode(getValidNativeObject());
        /// <summary>The native object as the converters take it: a pointer or its address.</summary>
        internal unsafe struct NativeObjectAsGNode
        {
            private readonly void* m_p;
            internal NativeObjectAsGNode(void* p) { m_p = p; }
            public static implicit operator GNode*(NativeObjectAsGNode o) => (GNode*)o.m_p;
            public static implicit operator long(NativeObjectAsGNode o) => (long)o.m_p;
        }
        internal unsafe NativeObjectAsGNode getNativeObjectAsGNode() => new NativeObjectAsGNode(getValidNativeObject());
    }

    internal class GuidEnumProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected GuidEnumProxy() { }
        internal GuidEnumProxy(global::System.Guid guid) { Guid = guid; }
        internal GuidEnumProxy(string guidString) : this(new global::System.Guid(guidString)) { }
        internal global::System.Guid Guid { get; }
    }

    internal class LineAndTextAttrSymbolProxy : global::Autodesk.Revit.Proxy.DB.ElementTypeProxy
    {
        protected LineAndTextAttrSymbolProxy() { }
        internal unsafe LineAndTextAttrSymbolProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe LineAndTextAttrSymbolProxy(void* pNativeObj) : base(pNativeObj, false) { }
    }

    internal class LineProxy : global::Autodesk.Revit.Proxy.DB.GeometryObjectProxy
    {
        protected LineProxy() { }
        internal unsafe LineProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe LineProxy(void* pNativeObj) : base(pNativeObj, false) { }
        /// <summary>The native object as the converters take it: a pointer or its address.</summary>
        internal unsafe struct NativeObjectAsConstGLine
        {
            private readonly void* m_p;
            internal NativeObjectAsConstGLine(void* p) { m_p = p; }
            public static implicit operator GLine*(NativeObjectAsConstGLine o) => (GLine*)o.m_p;
            public static implicit operator long(NativeObjectAsConstGLine o) => (long)o.m_p;
        }
        internal unsafe NativeObjectAsConstGLine getNativeObjectAsConstGLine() => new NativeObjectAsConstGLine(getValidNativeObject());
        /// <summary>The native object as the converters take it: a pointer or its address.</summary>
        internal unsafe struct NativeObjectAsGLine
        {
            private readonly void* m_p;
            internal NativeObjectAsGLine(void* p) { m_p = p; }
            public static implicit operator GLine*(NativeObjectAsGLine o) => (GLine*)o.m_p;
            public static implicit operator long(NativeObjectAsGLine o) => (long)o.m_p;
        }
        internal unsafe NativeObjectAsGLine getNativeObjectAsGLine() => new NativeObjectAsGLine(getValidNativeObject());
    }

    internal class SolidProxy : global::Autodesk.Revit.Proxy.DB.GeometryObjectProxy
    {
        protected SolidProxy() { }
        internal unsafe SolidProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe SolidProxy(void* pNativeObj) : base(pNativeObj, false) { }
        internal unsafe GBRep* getNativeObjectAsConstGBRep() => (GBRep*)getValidNativeObject();
    }
}
