/*
 * Wraps a native CloudProjectInfo as an IExternalDataBase, either owning the object or reaching it
 * through a CloudProjectInfoWeakReference. Access goes through getValidObject, which prefers the
 * owned pointer. Release either destroys the object at once or hands it to a hospice, depending on
 * the disposing flag.
 */
using System;
namespace Autodesk.Revit.Proxy
{
    internal class CloudProjectInfoProxy : Autodesk.Revit.Proxy.DB.ExternalService.IExternalDataBase, System.IDisposable
    {
        protected readonly CloudProjectInfoWeakReference m_wpRefObject;
        protected unsafe CloudProjectInfo* m_pOwnedObject;
        /// <summary>
        /// The true path destroys the object now. The false path hands it to the hospice from
        /// Module1.mjc when one exists, or destroys it inline only if Module1.mjb() returns true.
        /// </summary>
        internal virtual unsafe void ReleaseUnmanagedResources([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            CloudProjectInfo* h = m_pOwnedObject;
            if (h != null)
            {
                CloudProjectInfo* n;
                if (disposing)
                {
                    CloudProjectInfo* p = h;
                    Module1.mcg(p);
                    // The sized delete uses 80 bytes here and again in the mjb branch, so both
                    // must stay in step.
                    Module1.delete((void*)p, 80uL);
                }
                else if (Module1.mjc() != null)
                {
                    // Module1.kxp receives the hospice and the owned object instead of it being
                    // destroyed here.
                    DiscardedObjectsHospice* r = Module1.mcd(Module1.mjc());
                    h = m_pOwnedObject;
                    Module1.kxp(r, h);
                }
                else if (Module1.mjb())
                {
                    h = m_pOwnedObject;
                    n = h;
                    if (n != null)
                    {
                        Module1.mcg(n);
                        Module1.delete((void*)n, 80uL);
                    }
                }
                // Cleared on every branch, so repeated calls do nothing.
                m_pOwnedObject = null;
            }
        }
        public unsafe bool IsValidObject
        {
            [return:System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]get
            {
                bool h;
                if (m_pOwnedObject != null)
                {
                    h = true;
                }
                else
                {
                    h = m_wpRefObject.isValid();
                }
                System.GC.KeepAlive(this);
                return h;
            }
        }
        /// <summary>
        /// Falls back to m_wpRefObject only when nothing is owned, and throws
        /// InvalidObjectExceptionProxy if that also gives null.
        /// </summary>
        protected unsafe CloudProjectInfo* getValidObject()
        {
            CloudProjectInfo* h;
            CloudProjectInfo* n = m_pOwnedObject;
            if (n != null)
            {
                h = n;
            }
            else
            {
                h = m_wpRefObject.getValidPtr();
            }
            if (h == null)
            {
                throw new Autodesk.Revit.Proxy.Exceptions.InvalidObjectExceptionProxy(new Autodesk.Revit.Proxy.Exceptions.FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Revit\\PersistenceDBAPI\\gensrc\\APICloudProjectInfoProxy.cpp", 302, "Autodesk::Revit::Proxy::CloudProjectInfoProxy::getValidObject"), "Cannot access disposed object of type CloudProjectInfo.");
            }
            System.GC.KeepAlive(this);
            return h;
        }
        internal unsafe CloudProjectInfo* getNativeObjectAsCloudProjectInfo()
        {
            return getValidObject();
        }
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                // The weak reference is disposed in the finally, so it is freed even if releasing
                // the owned object throws.
                try
                {
                    ReleaseUnmanagedResources(true);
                }
                finally
                {
                    ((System.IDisposable)m_wpRefObject).Dispose();
                }
            }
            else
            {
                ReleaseUnmanagedResources(false);
            }
        }
        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
            System.GC.KeepAlive(this);
        }
    }
}
