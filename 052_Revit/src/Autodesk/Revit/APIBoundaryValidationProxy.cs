/*
 * Wraps a native BoundaryValidation object for managed code and declares the SketchPlane element
 * proxy. BoundaryValidationHandle holds a link pointer, m_weakPtr, and Module1.sgz reads the
 * native object or null through that link. BoundaryValidationProxy either owns an object in
 * m_pOwnedObject or reaches one through the handle, and it tries the owned pointer first in both
 * of its lookups. Disposal runs in a fixed order: the proxy releases its owned object, then
 * disposes the handle, which passes the link to Module1.pqn and clears m_weakPtr. SketchPlaneProxy
 * adds no fields and leaves its native pointer and cleanup to ElementProxy.
 */
namespace Autodesk.Revit {
    using System;
    using System.Runtime.InteropServices;
    
    
    /// <summary>Strong reference BoundaryValidationHandle (Autodesk.Revit.BoundaryValidation).</summary>
    internal class BoundaryValidationHandle : IDisposable {
        /// <summary>Weak pointer to the native object (Autodesk.Revit.BoundaryValidation).</summary>
        private unsafe global::NativeBoundaryValidation* m_weakPtr;
        /// <summary>
        /// True only while the handle still has a link and Module1.sgz returns a non-null object
        /// through it. After deleteWeakPointer the field is null, and the &amp;&amp; returns false
        /// before sgz is called.
        /// </summary>
        internal unsafe bool isValid() => m_weakPtr != null && global::Module1.sgz((global::ProxyLink*)m_weakPtr) != null;
        
        /// <summary>Dispose implementation BoundaryValidationHandle (Autodesk.Revit.BoundaryValidation).</summary>
        private void OnDispose() {
            deleteWeakPointer();
        }
        
        /// <summary>Finalize implementation BoundaryValidationHandle (Autodesk.Revit.BoundaryValidation).</summary>
        private void OnFinalize() {
            deleteWeakPointer();
        }
        
        /// <summary>CheckValidity(BoundaryValidationHandle) (Autodesk.Revit.BoundaryValidation) .</summary>
        internal unsafe global::BoundaryValidation* getValidPtr() {
            // The link is checked before Module1.sgz reads through it, and the pointer sgz returns
            // is checked before it leaves this method.
            global::Module1.validateManagedInstance((void*)m_weakPtr);
            global::BoundaryValidation* result = ((global::BoundaryValidation*)(global::Module1.sgz(((global::ProxyLink*)(m_weakPtr)))));
            global::Module1.validateNativeInstance((void*)result);
            // Keeps the handle reachable until the read is done, so it cannot be collected while
            // sgz is still using m_weakPtr.
            System.GC.KeepAlive(this);
            return result;
        }
        
        /// <summary>DeleteWeakPointer(BoundaryValidationHandle) (Autodesk.Revit.BoundaryValidation) .</summary>
        private unsafe void deleteWeakPointer() {
            try {
                // The field is copied to a local and cleared in finally. Even when Module1.pqn
                // throws, the handle ends with a null link, and a second call from Dispose or
                // finalization finds null and skips pqn.
                global::NativeBoundaryValidation* pLocWP = m_weakPtr;
                if (pLocWP != null) {
                    global::Module1.pqn(pLocWP, 1);
                }
            }
            finally {
                m_weakPtr = null;
            }
        }
        
        /// <summary>Dispose(BoundaryValidationHandle) (Autodesk.Revit.BoundaryValidation) .</summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
            // Both branches delete the link because it is the handle's only field, so explicit
            // disposal and finalization have nothing else to tell apart.
            if (disposing) {
                deleteWeakPointer();
            }
            else {
                deleteWeakPointer();
            }
        }
        
        /// <summary>Dispose (BoundaryValidationHandle) (Autodesk.Revit.BoundaryValidation) .</summary>
        public void Dispose() {
            // If deleteWeakPointer throws, SuppressFinalize is not reached and the handle stays
            // registered for finalization. KeepAlive holds the object reachable until both calls
            // have run.
            Dispose(true);
            System.GC.SuppressFinalize(this);
            System.GC.KeepAlive(this);
        }
    }
}

namespace Autodesk.Revit.Proxy.DB {
    using System;
    using System.Runtime.InteropServices;
    using System.Diagnostics.CodeAnalysis;
    using Autodesk.Revit.Proxy.Exceptions;
    using Autodesk.Revit.Proxy;
    
    
    /// <summary>Proxy class for T:Autodesk.Revit.DB.BoundaryValidation</summary>
    internal class BoundaryValidationProxy : IDisposable {
        
        /// <summary>
        /// Fallback route to the native object, consulted by IsValidObject and getValidObject only
        /// while m_pOwnedObject is null. It is readonly, and the proxy disposes it only on the
        /// explicit path.
        /// </summary>
        protected readonly Autodesk.Revit.BoundaryValidationHandle m_wpRefObject;
        
        /// <summary>
        /// Object this proxy releases itself. Once ReleaseUnmanagedResources has cleared it, both
        /// lookups fall back to m_wpRefObject.
        /// </summary>
        protected unsafe global::BoundaryValidation* m_pOwnedObject;
        
        /// <summary>Dispose implementation BoundaryValidationProxy (Autodesk::Revit::Proxy::DB::BoundaryValidationProxy)</summary>
        private void OnDispose() {
            ReleaseUnmanagedResources(true);
        }
        
        /// <summary>Finalize implementation BoundaryValidationProxy (Autodesk::Revit::Proxy::DB::BoundaryValidationProxy)</summary>
        private void OnFinalize() {
            ReleaseUnmanagedResources(false);
        }
        
        /// <summary>ReleaseUnmanagedResources(BoundaryValidationProxy) (Autodesk::Revit::Proxy::DB::BoundaryValidationProxy)</summary>
        internal virtual unsafe void ReleaseUnmanagedResources([MarshalAs(UnmanagedType.U1)] bool disposing) {
            // Example: with an owned object and disposing true, Module1.usz runs on it and
            // Module1.delete follows. With disposing false and Module1.uuy() non-null, the object
            // goes to the DiscardedObjectsHospice that Module1.sqa returns for uuy(). Otherwise it
            // is deleted as above when Module1.uux() is true, and left as is when neither holds.
            // Each case then nulls the field, so a second call finds null and does nothing.
            global::BoundaryValidation* pLocObject = m_pOwnedObject;
            if (pLocObject != null) {
                if (disposing) {
                    {
                        global::BoundaryValidation* locObjToBeDeleted = pLocObject;
                        global::Module1.usz(locObjToBeDeleted);
                        global::Module1.delete(((void*)(locObjToBeDeleted)), 16);
                    }
                }
                else if (global::Module1.uuy() != null) {
                    global::DiscardedObjectsHospice* discardedObjectsHospice = global::Module1.sqa(global::Module1.uuy());
                    pLocObject = m_pOwnedObject;
                    global::Module1.pvg(discardedObjectsHospice, pLocObject);
                }
                else if (global::Module1.uux()) {
                    pLocObject = m_pOwnedObject;
                    {
                        global::BoundaryValidation* locObjToBeDeleted = pLocObject;
                        if (locObjToBeDeleted != null) {
                            global::Module1.usz(locObjToBeDeleted);
                            global::Module1.delete(((void*)(locObjToBeDeleted)), 16);
                        }
                    }
                }
                m_pOwnedObject = null;
            }
        }
        
        /// <summary>IsValidObject (BoundaryValidationProxy (Autodesk::Revit::Proxy::DB::BoundaryValidationProxy))</summary>
        public unsafe bool IsValidObject {
            [return: MarshalAs(UnmanagedType.U1)]
            get {
                bool result;
                // An owned pointer counts as valid without asking the native side; otherwise the
                // handle decides. After Dispose(true), with both pointers cleared, this returns
                // false.
                if (m_pOwnedObject != null) {
                    result = true;
                }
                else {
                    result = m_wpRefObject.isValid();
                }
                System.GC.KeepAlive(this);
                return result;
            }
        }
        
        /// <summary>getValidObject(BoundaryValidationProxy) (Autodesk::Revit::Proxy::DB::BoundaryValidationProxy) .</summary>
        protected unsafe global::BoundaryValidation* getValidObject() {
            global::BoundaryValidation* result;
            // The field is read once into a local, so the null test and the returned pointer refer
            // to the same value.
            global::BoundaryValidation* pLocOwnedObject = m_pOwnedObject;
            if (pLocOwnedObject != null) {
                result = pLocOwnedObject;
            }
            else {
                result = m_wpRefObject.getValidPtr();
            }
            // Null here means there is no owned object and the handle returned nothing. This is
            // reported as access to a disposed object, with a FunctionIdProxy naming this method,
            // rather than returned.
            if (result == null) {
                throw new Autodesk.Revit.Proxy.Exceptions.InvalidObjectExceptionProxy(new Autodesk.Revit.Proxy.Exceptions.FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Essentials\\EssentialsDBAPI\\gensrc" +
                            "\\APIBoundaryValidationProxy.cpp", 197, "Autodesk::Revit::Proxy::DB::BoundaryValidationProxy::getValidObject"), "Cannot access disposed object of type BoundaryValidation.");
            }
            System.GC.KeepAlive(this);
            return result;
        }
        
        /// <summary>getNativeObjectAsBoundaryValidation() (BoundaryValidationProxy (Autodesk::Revit::Proxy::DB::BoundaryValidationProxy))</summary>
        /// <remarks>
        /// If you are using this method together with <c>IDisposable</c>, you will usually call a method on the native object
        /// and then immediately after this call <c>GC.KeepAlive(this)</c> to make sure the proxy objects and any contained native
        /// ones that are protecting it are not collected by the garbage collector before they are passed out.
        /// </remarks>
        internal unsafe global::BoundaryValidation* getNativeObjectAsBoundaryValidation() {
            // Adds nothing to getValidObject, so it throws in the same cases and prefers the owned
            // pointer over the handle's.
            return getValidObject();
        }
        
        /// <summary>Dispose(BoundaryValidationProxy) (Autodesk::Revit::Proxy::DB::BoundaryValidationProxy) .</summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
            // On the explicit path the handle is disposed in finally, so it is freed even when
            // releasing the owned object throws. The finalize path leaves the handle alone, since
            // a managed object reached during finalization may already have been finalized.
            if (disposing) {
                try {
                    ReleaseUnmanagedResources(true);
                }
                finally {
                    m_wpRefObject.Dispose();
                }
            }
            else {
                ReleaseUnmanagedResources(false);
            }
        }
        
        /// <summary>Dispose (BoundaryValidationProxy) (Autodesk::Revit::Proxy::DB::BoundaryValidationProxy) .</summary>
        public void Dispose() {
            Dispose(true);
            System.GC.SuppressFinalize(this);
            System.GC.KeepAlive(this);
        }
    }
    
    
    /// <summary>Proxy class for T:Autodesk.Revit.DB.SketchPlane</summary>
    internal class SketchPlaneProxy : ElementProxy {
        /// <summary>
        /// A plain pointer cast of what getValidNativeObject returns, which C# does not check. The
        /// result is only a SketchPlane if the element behind this proxy is one.
        /// </summary>
        internal unsafe global::Native.SketchPlane* getNativeObjectAsSketchPlane() => (global::Native.SketchPlane*)getValidNativeObject();
        
        /// <summary>Dispose implementation SketchPlaneProxy (Autodesk::Revit::Proxy::DB::SketchPlaneProxy)</summary>
        private void OnDispose() {
            ReleaseUnmanagedResources(true);
        }
        
        /// <summary>Finalize implementation SketchPlaneProxy (Autodesk::Revit::Proxy::DB::SketchPlaneProxy)</summary>
        private void OnFinalize() {
            ReleaseUnmanagedResources(false);
        }
        
        /// <summary>ReleaseUnmanagedResources(SketchPlaneProxy) (Autodesk::Revit::Proxy::DB::SketchPlaneProxy)</summary>
        internal virtual void ReleaseUnmanagedResources([MarshalAs(UnmanagedType.U1)] bool disposing) {
        }
        
        /// <summary>Dispose(SketchPlaneProxy) (Autodesk::Revit::Proxy::DB::SketchPlaneProxy) .</summary>
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
            // Runs this class's empty release step first and the base Dispose after it in finally,
            // so ElementProxy still cleans up if the derived step throws. Both branches keep that
            // order.
            if (disposing) {
                try {
                    ReleaseUnmanagedResources(true);
                }
                finally {
                    base.Dispose(true);
                }
            }
            else {
                try {
                    ReleaseUnmanagedResources(false);
                }
                finally {
                    base.Dispose(false);
                }
            }
        }
    }
}
