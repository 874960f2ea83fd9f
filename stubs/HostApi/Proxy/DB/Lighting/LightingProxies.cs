// Stand-in for the host's proxies over the native lighting objects (light families, types, groups,
// intensities) that 052's converters hand between the native side and the managed side.
namespace Autodesk.Revit.Proxy.DB.Lighting
{
    internal class CustomInitialColorProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected CustomInitialColorProxy() { }
        internal unsafe CustomInitialColorProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe CustomInitialColorProxy(void* pNativeObj) : base(pNativeObj, false) { }
    }

    internal class InitialFluxIntensityProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected InitialFluxIntensityProxy() { }
        internal unsafe InitialFluxIntensityProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe InitialFluxIntensityProxy(void* pNativeObj) : base(pNativeObj, false) { }
    }

    internal class InitialIlluminanceIntensityProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected InitialIlluminanceIntensityProxy() { }
        internal unsafe InitialIlluminanceIntensityProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe InitialIlluminanceIntensityProxy(void* pNativeObj) : base(pNativeObj, false) { }
    }

    internal class InitialIntensityProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected InitialIntensityProxy() { }
        internal unsafe InitialIntensityProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe InitialIntensityProxy(void* pNativeObj) : base(pNativeObj, false) { }
        internal unsafe long getNativeObjectAsInitialIntensity() => (long)getValidNativeObject();
    }

    internal class InitialLuminousIntensityProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected InitialLuminousIntensityProxy() { }
        internal unsafe InitialLuminousIntensityProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe InitialLuminousIntensityProxy(void* pNativeObj) : base(pNativeObj, false) { }
    }

    internal class InitialWattageIntensityProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected InitialWattageIntensityProxy() { }
        internal unsafe InitialWattageIntensityProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe InitialWattageIntensityProxy(void* pNativeObj) : base(pNativeObj, false) { }
    }

    internal class LightFamilyProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected LightFamilyProxy() { }
        internal unsafe LightFamilyProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe LightFamilyProxy(void* pNativeObj) : base(pNativeObj, false) { }
    }

    internal class LightGroupManagerProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected LightGroupManagerProxy() { }
        internal unsafe LightGroupManagerProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe LightGroupManagerProxy(void* pNativeObj) : base(pNativeObj, false) { }
    }

    internal class LightGroupProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected LightGroupProxy() { }
        internal unsafe LightGroupProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe LightGroupProxy(void* pNativeObj) : base(pNativeObj, false) { }
    }

    internal class LightTypeProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected LightTypeProxy() { }
        internal unsafe LightTypeProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe LightTypeProxy(void* pNativeObj) : base(pNativeObj, false) { }
    }

    internal class LineLightShapeProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected LineLightShapeProxy() { }
        internal unsafe LineLightShapeProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe LineLightShapeProxy(void* pNativeObj) : base(pNativeObj, false) { }
    }

    internal class PhotometricWebLightDistributionProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected PhotometricWebLightDistributionProxy() { }
        internal unsafe PhotometricWebLightDistributionProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe PhotometricWebLightDistributionProxy(void* pNativeObj) : base(pNativeObj, false) { }
    }

    internal class PointLightShapeProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected PointLightShapeProxy() { }
        internal unsafe PointLightShapeProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe PointLightShapeProxy(void* pNativeObj) : base(pNativeObj, false) { }
    }
}
