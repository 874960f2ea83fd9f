// Stand-in for the host's proxies over the native import options of the CAD and mesh formats that
// 052's converters hand to the native side.
namespace Autodesk.Revit.Proxy.DB
{
    internal class DGNImportOptionsProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected DGNImportOptionsProxy() { }
        internal unsafe DGNImportOptionsProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe DGNImportOptionsProxy(void* pNativeObj) : base(pNativeObj, false) { }
        internal unsafe long getNativeObjectAsDGNImportOptions() => (long)getValidNativeObject();
    }

    internal class DWGImportOptionsProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected DWGImportOptionsProxy() { }
        internal unsafe DWGImportOptionsProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe DWGImportOptionsProxy(void* pNativeObj) : base(pNativeObj, false) { }
        internal unsafe long getNativeObjectAsDWGImportOptions() => (long)getValidNativeObject();
    }

    internal class ImportOptions3DMProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected ImportOptions3DMProxy() { }
        internal unsafe ImportOptions3DMProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe ImportOptions3DMProxy(void* pNativeObj) : base(pNativeObj, false) { }
        internal unsafe long getNativeObjectAsImportOptions3DM() => (long)getValidNativeObject();
    }

    internal class OBJImportOptionsProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected OBJImportOptionsProxy() { }
        internal unsafe OBJImportOptionsProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe OBJImportOptionsProxy(void* pNativeObj) : base(pNativeObj, false) { }
        internal unsafe long getNativeObjectAsOBJImportOptions() => (long)getValidNativeObject();
    }

    internal class SATImportOptionsProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected SATImportOptionsProxy() { }
        internal unsafe SATImportOptionsProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe SATImportOptionsProxy(void* pNativeObj) : base(pNativeObj, false) { }
        internal unsafe long getNativeObjectAsSATImportOptions() => (long)getValidNativeObject();
    }

    internal class SKPImportOptionsProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected SKPImportOptionsProxy() { }
        internal unsafe SKPImportOptionsProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe SKPImportOptionsProxy(void* pNativeObj) : base(pNativeObj, false) { }
        internal unsafe long getNativeObjectAsSKPImportOptions() => (long)getValidNativeObject();
    }

    internal class STEPImportOptionsProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected STEPImportOptionsProxy() { }
        internal unsafe STEPImportOptionsProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe STEPImportOptionsProxy(void* pNativeObj) : base(pNativeObj, false) { }
        internal unsafe long getNativeObjectAsSTEPImportOptions() => (long)getValidNativeObject();
    }

    internal class STLImportOptionsProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected STLImportOptionsProxy() { }
        internal unsafe STLImportOptionsProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe STLImportOptionsProxy(void* pNativeObj) : base(pNativeObj, false) { }
        internal unsafe long getNativeObjectAsSTLImportOptions() => (long)getValidNativeObject();
    }
}
