// Stand-in for the other halves of the host's proxies that 052 holds the first halves of: the
// constructors over a native object (owned, or reached through a weak reference when not owned), the
// release of an owned object (freed on Dispose, handed to the hospice from a finalizer), the
// native object of a hemispherical light distribution, and the native server a data-manager server
// wrapper holds.
namespace Autodesk.Revit.Proxy.DB
{
    internal partial class InstanceProxy
    {
        internal unsafe InstanceProxy(global::Native.Instance* @object, bool owned) : base(@object, owned) { }
        internal unsafe InstanceProxy(global::Native.Instance* @object) : base(@object) { }
    }
}

namespace Autodesk.Revit.Proxy.DB.Lighting
{
    internal partial class LightShapeProxy
    {
        internal unsafe LightShapeProxy(global::Native.LightShape* @object, bool owned)
        {
            if (owned)
                m_pOwnedObject = @object;
            else
                m_wpRefObject = new Autodesk.Revit.LightShapeHandle(@object);
        }
        internal unsafe LightShapeProxy(global::Native.LightShape* @object) : this(@object, false) { }

        internal virtual unsafe void ReleaseUnmanagedResources(bool disposing)
        {
            global::Native.LightShape* p = m_pOwnedObject;
            if (p == null)
                return;
            if (disposing)
                global::Module1.delete(p, (ulong)sizeof(global::Native.LightShape));
            else
                global::Native.Hospice.Add(global::Native.Hospice.Instance, p);
            m_pOwnedObject = null;
        }
    }

    internal partial class LightDistributionProxy
    {
        internal unsafe LightDistributionProxy(global::LightDistribution* @object, bool owned)
        {
            if (owned)
                m_pOwnedObject = @object;
            else
                m_wpRefObject = new Autodesk.Revit.LightDistributionWeakRef(@object);
        }
        internal unsafe LightDistributionProxy(global::LightDistribution* @object) : this(@object, false) { }

        internal virtual unsafe void ReleaseUnmanagedResources(bool disposing)
        {
            global::LightDistribution* p = m_pOwnedObject;
            if (p == null)
                return;
            if (disposing)
                global::Module1.delete(p, (ulong)sizeof(global::LightDistribution));
            else
                global::Native.Hospice.Add(global::Native.Hospice.Instance, p);
            m_pOwnedObject = null;
        }
    }

    internal partial class HemisphericalLightDistributionProxy
    {
        internal unsafe global::HemisphericalLightDistribution* getNativeObjectAsHemisphericalLightDistribution() => (global::HemisphericalLightDistribution*)getValidObject();
    }

    internal partial class InitialColorProxy
    {
        internal unsafe InitialColorProxy(global::InitialColor* @object, bool owned)
        {
            if (owned)
                m_pOwnedObject = @object;
            else
                m_wpRefObject = new Autodesk.Revit.InitialColorHandle(@object);
        }
        internal unsafe InitialColorProxy(global::InitialColor* @object) : this(@object, false) { }

        internal virtual unsafe void ReleaseUnmanagedResources(bool disposing)
        {
            global::InitialColor* p = m_pOwnedObject;
            if (p == null)
                return;
            if (disposing)
                global::Module1.delete(p, (ulong)sizeof(global::InitialColor));
            else
                global::Native.Hospice.Add(global::Native.Hospice.Instance, p);
            m_pOwnedObject = null;
        }
    }
}

namespace Autodesk.Revit.Proxy.UI
{
    internal partial class IExternalDataManagerServerNativeWrapper
    {
        private unsafe global::IExternalDataManagerServer* m_pNativeServer;
        private bool m_owned;

        internal unsafe IExternalDataManagerServerNativeWrapper(global::IExternalDataManagerServer* @object, bool owned)
        {
            m_pNativeServer = @object;
            m_owned = owned;
        }
        internal unsafe IExternalDataManagerServerNativeWrapper(global::IExternalDataManagerServer* @object) : this(@object, false) { }
    }
}
