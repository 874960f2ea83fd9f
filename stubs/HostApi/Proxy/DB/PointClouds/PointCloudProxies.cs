// Stand-in for the host's proxies over the native point-cloud objects that 052's converters hand
// between the native side and the managed side.
namespace Autodesk.Revit.Proxy.DB.PointClouds
{
    internal class PointCloudFilterProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected PointCloudFilterProxy() { }
        internal unsafe PointCloudFilterProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe PointCloudFilterProxy(void* pNativeObj) : base(pNativeObj, false) { }
        internal unsafe long getNativeObjectAsPointCloudFilter() => (long)getValidNativeObject();
    }

    internal class PointCloudInstanceProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected PointCloudInstanceProxy() { }
        internal unsafe PointCloudInstanceProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe PointCloudInstanceProxy(void* pNativeObj) : base(pNativeObj, false) { }
    }

    internal class PointCloudTypeProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected PointCloudTypeProxy() { }
        internal unsafe PointCloudTypeProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe PointCloudTypeProxy(void* pNativeObj) : base(pNativeObj, false) { }
    }
}
