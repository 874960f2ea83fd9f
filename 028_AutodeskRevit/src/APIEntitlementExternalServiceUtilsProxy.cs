/*
 * Gives managed code guarded access to a native EntitlementExternalServiceUtils that a proxy may
 * own outright or only observe. EntitlementUtilsWeakHandle wraps a weak pointer and resolves it
 * through Module1.mdy. EntitlementExternalServiceUtilsProxy combines that handle with an owned
 * pointer and routes every access through getValidObject. Disposal destroys the owned object first
 * and then the handle; the false path deals only with the owned object.
 */
using System;
namespace Autodesk.Revit
{
    internal class EntitlementUtilsWeakHandle : System.IDisposable
    {
        private unsafe EntitlementUtilsWeakPointer* m_weakPtr;
        internal unsafe bool isValid()
        {
            // Checks the field before calling Module1.mdy, so a disposed handle reports false
            // without touching native code.
            return m_weakPtr != null && Module1.mdy((ProxyLink*)m_weakPtr) != null;
        }
        internal unsafe EntitlementExternalServiceUtils* getValidPtr()
        {
            // Runs validation on the weak pointer itself and again on the resolved target before
            // returning it.
            Module1.validateManagedInstance((void*)m_weakPtr);
            EntitlementExternalServiceUtils* h = (EntitlementExternalServiceUtils*)Module1.mdy((ProxyLink*)m_weakPtr);
            Module1.validateNativeInstance((void*)h);
            System.GC.KeepAlive(this);
            return h;
        }
        private unsafe void deleteWeakPointer()
        {
            // The field is nulled in the finally, so a failing Module1.kwb call still leaves the
            // handle disposed and a second disposal harmless.
            try
            {
                EntitlementUtilsWeakPointer* h = m_weakPtr;
                if (h != null)
                {
                    void* n = Module1.kwb(h, 1u);
                }
            }
            finally
            {
                m_weakPtr = null;
            }
        }
        /// <summary>
        /// The same release happens whether disposing is true or false.
        /// </summary>
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                deleteWeakPointer();
            }
            else
            {
                deleteWeakPointer();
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
namespace Autodesk.Revit.Proxy.DB
{
    internal class EntitlementExternalServiceUtilsProxy : System.IDisposable
    {
        /// <summary>
        /// Only consulted when m_pOwnedObject is null, as in IsValidObject and getValidObject.
        /// </summary>
        protected readonly Autodesk.Revit.EntitlementUtilsWeakHandle m_wpRefObject;
        protected unsafe global::EntitlementExternalServiceUtils* m_pOwnedObject;
        /// <summary>
        /// Does nothing once m_pOwnedObject is null. The true path destroys the object immediately.
        /// The false path prefers the hospice returned by Module1.mcd(Module1.mjc()). If there is
        /// no hospice, it destroys inline only when Module1.mjb() is true.
        /// </summary>
        internal virtual unsafe void ReleaseUnmanagedResources([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            global::EntitlementExternalServiceUtils* h = m_pOwnedObject;
            if (h != null)
            {
                global::EntitlementExternalServiceUtils* n;
                if (disposing)
                {
                    global::EntitlementExternalServiceUtils* p = h;
                    // Destruction is Module1.mcl plus a 16-byte sized delete, mirrored in the mjb
                    // branch.
                    global::Module1.mcl(p);
                    global::Module1.delete((void*)p, 16uL);
                }
                else if (global::Module1.mjc() != null)
                {
                    // The object is passed to Module1.kyb with the hospice instead of being
                    // destroyed here.
                    global::DiscardedObjectsHospice* r = global::Module1.mcd(global::Module1.mjc());
                    h = m_pOwnedObject;
                    global::Module1.kyb(r, h);
                }
                else if (global::Module1.mjb())
                {
                    h = m_pOwnedObject;
                    n = h;
                    if (n != null)
                    {
                        global::Module1.mcl(n);
                        global::Module1.delete((void*)n, 16uL);
                    }
                }
                // Reset after any branch, including the one where nothing was destroyed.
                m_pOwnedObject = null;
            }
        }
        public unsafe bool IsValidObject
        {
            [return:System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]get
            {
                bool h;
                // An owned object is reported valid without asking the weak handle.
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
        /// Owned pointer first, weak handle second. A null result throws
        /// InvalidObjectExceptionProxy saying the object was disposed.
        /// </summary>
        protected unsafe global::EntitlementExternalServiceUtils* getValidObject()
        {
            global::EntitlementExternalServiceUtils* h;
            global::EntitlementExternalServiceUtils* n = m_pOwnedObject;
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
                throw new Autodesk.Revit.Proxy.Exceptions.InvalidObjectExceptionProxy(new Autodesk.Revit.Proxy.Exceptions.FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Revit\\PersistenceDBAPI\\gensrc\\APIEntitlementExternalServiceUtilsProxy.cpp", 155, "Autodesk::Revit::Proxy::DB::EntitlementExternalServiceUtilsProxy::getValidObject"), "Cannot access disposed object of type EntitlementExternalServiceUtils.");
            }
            System.GC.KeepAlive(this);
            return h;
        }
        internal unsafe global::EntitlementExternalServiceUtils* getNativeObjectAsEntitlementExternalServiceUtils()
        {
            return getValidObject();
        }
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            // The try/finally guarantees the weak handle is disposed even when releasing the owned
            // object throws.
            if (disposing)
            {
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
                // Leaves m_wpRefObject untouched, because on this path only native resources are
                // released.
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
