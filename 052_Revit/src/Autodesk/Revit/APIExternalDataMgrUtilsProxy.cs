/*
 * Wraps a native ExternalDataManagerUtils for managed callers in two ways: an owned pointer that
 * the proxy must release, and a weak reference object that resolves the native pointer on demand.
 * Lookups use the owned pointer first and fall back to the weak reference, throwing
 * InvalidObjectExceptionProxy when neither gives a pointer. Explicit disposal releases the owned
 * object first and then the weak reference. Finalizers cover objects that were never disposed.
 * GC.KeepAlive calls at the ends of methods keep the managed wrapper reachable, so its finalizer
 * cannot clear the pointers while a call is still using them.
 */
using System;
using System.Runtime.InteropServices;
using Autodesk.Revit;
using Autodesk.Revit.Proxy;
using Autodesk.Revit.Proxy.Exceptions;
namespace Autodesk.Revit
{
    internal partial class ExternalDataManagerUtilsWeakRef : IDisposable
    {
        /// <summary>
        /// Weak pointer that deletion hands to Module1.ppk; it is null once deleted, so later
        /// deletions skip the call.
        /// </summary>
        private unsafe global::NativeWeakPointer* m_weakPtr;
        ~ExternalDataManagerUtilsWeakRef() { deleteWeakPointer(); }
        /// <summary>
        /// Resolves the weak pointer through Module1.sgi, running Module1.validateManagedInstance
        /// on the weak pointer before and Module1.validateNativeInstance on the result after;
        /// getValidObject still treats a null result as a disposed object.
        /// </summary>
        internal unsafe global::ExternalDataManagerUtils* getValidPtr()
        {
            global::Module1.validateManagedInstance(m_weakPtr);
            global::ExternalDataManagerUtils* p = (global::ExternalDataManagerUtils*)global::Module1.sgi((global::ProxyLink*)m_weakPtr);
            global::Module1.validateNativeInstance(p);
            global::System.GC.KeepAlive(this);
            return p;
        }
        private unsafe void deleteWeakPointer()
        {
            // The finally clears the field even if Module1.ppk throws, so a repeated Dispose never
            // passes the same pointer twice.
            try
            {
                global::NativeWeakPointer* weak = m_weakPtr;
                if (weak != null)
                {
                    global::Module1.ppk(weak, 1u);
                }
            }
            finally
            {
                m_weakPtr = null;
            }
        }
        /// <summary>
        /// Both explicit disposal and the finalizer end here; the flag is ignored because the weak
        /// pointer is the only thing to release.
        /// </summary>
        protected virtual void Dispose([MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            deleteWeakPointer();
        }
        public void Dispose()
        {
            Dispose(disposing: true);
            // The weak pointer is already deleted, so the finalizer has nothing left to do and is
            // suppressed.
            global::System.GC.SuppressFinalize(this);
            global::System.GC.KeepAlive(this);
        }
    }
}
namespace Autodesk.Revit.Proxy.UI
{
    internal class ExternalDataManagerUtilsProxy : IDisposable
    {
        /// <summary>
        /// Weak reference used when the proxy has no owned pointer; disposed together with the
        /// proxy only on explicit disposal.
        /// </summary>
        protected readonly Autodesk.Revit.ExternalDataManagerUtilsWeakRef m_wpRefObject;
        /// <summary>
        /// Owned native object, or null when the proxy does not own one or has already released it.
        /// </summary>
        protected unsafe global::ExternalDataManagerUtils* m_pOwnedObject;
        ~ExternalDataManagerUtilsProxy() { ReleaseUnmanagedResources(disposing: false); }
        /// <summary>
        /// Releases the owned object by one of three routes. Explicit disposal calls Module1.str
        /// and then Module1.delete with 16. On the finalizer path, a non-null Module1.uuh result
        /// sends the pointer to Module1.qch together with Module1.spj of that result instead of
        /// releasing it here. Otherwise the same two release calls run only when Module1.uug
        /// returns true. If both checks fail, the field is just cleared.
        /// </summary>
        internal unsafe virtual void ReleaseUnmanagedResources([MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            global::ExternalDataManagerUtils* owned = m_pOwnedObject;
            if (owned != null)
            {
                if (disposing)
                {
                    {
                        global::ExternalDataManagerUtils* p = owned;
                        global::Module1.str(p);
                        global::Module1.delete(p, 16L);
                    }
                }
                else if (global::Module1.uuh() != null)
                {
                    global::Module1.qch(global::Module1.spj(global::Module1.uuh()), m_pOwnedObject);
                }
                else if (global::Module1.uug())
                {
                    owned = m_pOwnedObject;
                    {
                        global::ExternalDataManagerUtils* p = owned;
                        if (p != null)
                        {
                            global::Module1.str(p);
                            global::Module1.delete(p, 16L);
                        }
                    }
                }
                // Cleared on every route, so a second call finds null and does nothing.
                m_pOwnedObject = null;
            }
        }
        public unsafe bool IsValidObject
        {
            [return: MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                bool v;
                // An owned pointer counts as valid with no further check; otherwise the weak
                // reference decides.
                if (m_pOwnedObject != null)
                {
                    v = true;
                }
                else
                {
                    v = m_wpRefObject.isValid();
                }
                global::System.GC.KeepAlive(this);
                return v;
            }
        }
        /// <summary>
        /// A null from both the owned pointer and the weak reference means the object was disposed.
        /// That case is reported as InvalidObjectExceptionProxy rather than by returning null.
        /// </summary>
        protected unsafe global::ExternalDataManagerUtils* getValidObject()
        {
            global::ExternalDataManagerUtils* p = m_pOwnedObject;
            if (p == null)
            {
                p = m_wpRefObject.getValidPtr();
            }
            if (p == null)
            {
                throw new InvalidObjectExceptionProxy(new FunctionIdProxy("F:\\Ship_5_0\\2026_px64\\Source\\Essentials\\EssentialsDBAPI\\gensrc\\APIExternalDataMgrUtilsProxy.cpp", 218, "Autodesk::Revit::Proxy::UI::ExternalDataManagerUtilsProxy::getValidObject"), "Cannot access disposed object of type ExternalDataManagerUtils.");
            }
            global::System.GC.KeepAlive(this);
            return p;
        }
        internal unsafe global::ExternalDataManagerUtils* getNativeObjectAsExternalDataManagerUtils()
        {
            return getValidObject();
        }
        protected virtual void Dispose([MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            // On explicit disposal the weak reference is disposed in a finally, so it is released
            // even if releasing the owned object throws. The finalizer path leaves the weak
            // reference alone, because it has its own finalizer.
            if (disposing)
            {
                try
                {
                    ReleaseUnmanagedResources(disposing: true);
                }
                finally
                {
                    m_wpRefObject.Dispose();
                }
            }
            else
            {
                ReleaseUnmanagedResources(disposing: false);
            }
        }
        public void Dispose()
        {
            // SuppressFinalize stops the finalizer from repeating the release, and KeepAlive keeps
            // this instance reachable until disposal has finished.
            Dispose(disposing: true);
            global::System.GC.SuppressFinalize(this);
            global::System.GC.KeepAlive(this);
        }
    }
}
