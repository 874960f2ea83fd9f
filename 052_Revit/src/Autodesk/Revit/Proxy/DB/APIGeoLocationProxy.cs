/*
 * Wraps three native location types. ProjectLocationProxy and SiteLocationProxy hand their
 * pointers to InstanceProxy and ElementTypeProxy, adding only empty release steps before calling
 * base.Dispose in a finally. ProjectPositionProxy stands alone: it always owns its native
 * ProjectPosition, built by Module1.owu from four values or from another proxy's object. It has no
 * weak reference, so once it is disposed, getValidObject throws. Its release chooses between
 * Module1.delete and a hand-off to Module1.qkr, depending on whether it runs from Dispose or from
 * the finalizer.
 */
using System;
using System.Runtime.InteropServices;
using Autodesk.Revit.Proxy;
using Autodesk.Revit.Proxy.DB;
using Autodesk.Revit.Proxy.Exceptions;
namespace Autodesk.Revit.Proxy.DB
{
    internal class ProjectLocationProxy : InstanceProxy
    {
        /// <summary>
        /// GeoLocation pointers are cast to Instance so InstanceProxy tracks them, with the owned
        /// flag passed unchanged.
        /// </summary>
        internal unsafe ProjectLocationProxy(global::GeoLocation* @object, [MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool owned)
            : base((global::Native.Instance*)@object, owned)
        {
        }
        internal unsafe ProjectLocationProxy(global::GeoLocation* @object)
            : base((global::Native.Instance*)@object)
        {
        }
        ~ProjectLocationProxy() { ReleaseUnmanagedResources(disposing: false); }
        internal virtual void ReleaseUnmanagedResources([MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
        }
        /// <summary>
        /// Both branches reach InstanceProxy.Dispose in a finally, so the base release runs even if
        /// this level's step throws.
        /// </summary>
        protected override void Dispose([MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    ReleaseUnmanagedResources(disposing: true);
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                try
                {
                    ReleaseUnmanagedResources(disposing: false);
                }
                finally
                {
                    base.Dispose(false);
                }
            }
        }
    }
    internal class SiteLocationProxy : ElementTypeProxy
    {
        internal unsafe SiteLocationProxy(global::GeoSite* @object, bool owned) : base(@object, owned) { }
        /// <summary>
        /// Casts the base proxy's validated pointer back to GeoSite; any failure from
        /// getValidNativeObject reaches the caller unchanged.
        /// </summary>
        internal unsafe global::GeoSite* getNativeObjectAsGeoSite() => (global::GeoSite*)getValidNativeObject();
        ~SiteLocationProxy() { ReleaseUnmanagedResources(disposing: false); }
        internal virtual void ReleaseUnmanagedResources([MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
        }
        /// <summary>
        /// This level releases nothing itself, so the flag is in effect forwarded to
        /// ElementTypeProxy.
        /// </summary>
        protected override void Dispose([MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    ReleaseUnmanagedResources(disposing: true);
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                try
                {
                    ReleaseUnmanagedResources(disposing: false);
                }
                finally
                {
                    base.Dispose(false);
                }
            }
        }
    }
    internal class ProjectPositionProxy : IDisposable
    {
        /// <summary>
        /// Owned native position; every constructor sets it, and it becomes null only after
        /// release.
        /// </summary>
        protected unsafe global::Native.ProjectPosition* m_pOwnedObject;
        /// <summary>
        /// Module1.owu receives the east-west, north-south, elevation and angle values in that
        /// order.
        /// </summary>
        internal unsafe ProjectPositionProxy(double ew, double ns, double elevation, double angle)
        {
            m_pOwnedObject = global::Module1.owu(ew, ns, elevation, angle);
            global::System.GC.KeepAlive(this);
        }
        /// <summary>
        /// getNativeObjectAsProjectPosition throws if other is already disposed, so copying a
        /// disposed proxy fails before Module1.owu runs.
        /// </summary>
        internal unsafe ProjectPositionProxy(ProjectPositionProxy other)
        {
            m_pOwnedObject = global::Module1.owu(other.getNativeObjectAsProjectPosition());
            global::System.GC.KeepAlive(this);
        }
        ~ProjectPositionProxy() { ReleaseUnmanagedResources(disposing: false); }
        /// <summary>
        /// Explicit disposal passes the pointer to Module1.delete with 32. On the finalizer path, a
        /// non-null Module1.uuh result sends it to Module1.qkr with Module1.spj of that result.
        /// Otherwise it goes to Module1.delete only when Module1.uug returns true. The field is
        /// cleared in every case, so repeated calls do nothing.
        /// </summary>
        internal unsafe virtual void ReleaseUnmanagedResources([MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            global::Native.ProjectPosition* owned = m_pOwnedObject;
            if (owned != null)
            {
                if (disposing)
                {
                    global::Module1.delete(owned, 32L);
                }
                else if (global::Module1.uuh() != null)
                {
                    global::Module1.qkr(global::Module1.spj(global::Module1.uuh()), m_pOwnedObject);
                }
                else if (global::Module1.uug())
                {
                    global::Module1.delete(m_pOwnedObject, 32L);
                }
                m_pOwnedObject = null;
            }
        }
        /// <summary>
        /// With no weak reference to fall back on, a null pointer can only mean the proxy was
        /// disposed, reported as InvalidObjectExceptionProxy.
        /// </summary>
        protected unsafe global::Native.ProjectPosition* getValidObject()
        {
            global::Native.ProjectPosition* p = this.m_pOwnedObject;
            if (p == null)
            {
                throw new InvalidObjectExceptionProxy(new FunctionIdProxy("F:\\Ship_5_0\\2026_px64\\Source\\Essentials\\EssentialsDBAPI\\gensrc\\APIProjectPositionProxy.cpp", 247, "Autodesk::Revit::Proxy::DB::ProjectPositionProxy::getValidObject"), "Cannot access disposed object of type ProjectPosition.");
            }
            return p;
        }
        internal unsafe global::Native.ProjectPosition* getNativeObjectAsProjectPosition()
        {
            return getValidObject();
        }
        /// <summary>
        /// Both branches make the same call with the flag, since the owned pointer is this class's
        /// only resource.
        /// </summary>
        protected virtual void Dispose([MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                ReleaseUnmanagedResources(disposing: true);
            }
            else
            {
                ReleaseUnmanagedResources(disposing: false);
            }
        }
        public void Dispose()
        {
            Dispose(disposing: true);
            global::System.GC.SuppressFinalize(this);
            global::System.GC.KeepAlive(this);
        }
    }
}
