/*
 * Pairs a native ValidateCurveLoopsOptions object with managed code through a link handle and a
 * proxy. ValidateCurveLoopsOptionsHandle holds the link, reports validity and returns the object
 * through Module1.sgz, and passes the link to Module1.pqo when deleted.
 * ValidateCurveLoopsOptionsProxy may also own an object directly in m_pOwnedObject, which both
 * lookups try first. How the owned object is released depends on the path: explicit disposal
 * deletes it at once, while the finalize path chooses between a hand-off through Module1, a
 * delete, or neither.
 */
namespace Autodesk.Revit {
    using System;
    using System.Runtime.InteropServices;
    
    
    /// <summary>Strong reference ValidateCurveLoopsOptionsHandle (Autodesk.Revit.ValidateCurveLoopsOptions).</summary>
    internal class ValidateCurveLoopsOptionsHandle : IDisposable {
        /// <summary>Weak pointer to the native object (Autodesk.Revit.ValidateCurveLoopsOptions).</summary>
        private unsafe global::NativeCurveLoopsOptions* m_weakPtr;
        /// <summary>
        /// False as soon as the link is gone. Otherwise the answer is whether Module1.sgz returns a
        /// non-null object through it.
        /// </summary>
        internal unsafe bool isValid() => m_weakPtr != null && global::Module1.sgz((global::ProxyLink*)m_weakPtr) != null;
        
        /// <summary>Dispose implementation ValidateCurveLoopsOptionsHandle (Autodesk.Revit.ValidateCurveLoopsOptions).</summary>
        private void OnDispose() {
            deleteWeakPointer();
        }
        
        /// <summary>Finalize implementation ValidateCurveLoopsOptionsHandle (Autodesk.Revit.ValidateCurveLoopsOptions).</summary>
        private void OnFinalize() {
            deleteWeakPointer();
        }
        
        /// <summary>CheckValidity(ValidateCurveLoopsOptionsHandle) (Autodesk.Revit.ValidateCurveLoopsOptions) .</summary>
        internal unsafe global::ValidateCurveLoopsOptions* getValidPtr() {
            // Both the link and the object read through it pass a Module1 check before the pointer
            // is returned. A null link is not screened out here the way isValid does.
            global::Module1.validateManagedInstance((void*)m_weakPtr);
            global::ValidateCurveLoopsOptions* result = ((global::ValidateCurveLoopsOptions*)(global::Module1.sgz(((global::ProxyLink*)(m_weakPtr)))));
            global::Module1.validateNativeInstance((void*)result);
            // Holds the handle reachable until the pointer has been read through m_weakPtr.
            System.GC.KeepAlive(this);
            return result;
        }
        
        /// <summary>DeleteWeakPointer(ValidateCurveLoopsOptionsHandle) (Autodesk.Revit.ValidateCurveLoopsOptions) .</summary>
        private unsafe void deleteWeakPointer() {
            // Clearing the field in finally makes the method repeatable: the first call passes the
            // link to Module1.pqo, and any later call finds null and returns.
            try {
                global::NativeCurveLoopsOptions* pLocWP = m_weakPtr;
                if (pLocWP != null) {
                    global::Module1.pqo(pLocWP, 1);
                }
            }
            finally {
                m_weakPtr = null;
            }
        }
        
        /// <summary>Dispose(ValidateCurveLoopsOptionsHandle) (Autodesk.Revit.ValidateCurveLoopsOptions) .</summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
            // Both dispose paths do the same thing, since the link is the handle's only field.
            if (disposing) {
                deleteWeakPointer();
            }
            else {
                deleteWeakPointer();
            }
        }
        
        /// <summary>Dispose (ValidateCurveLoopsOptionsHandle) (Autodesk.Revit.ValidateCurveLoopsOptions) .</summary>
        public void Dispose() {
            // If cleanup throws, SuppressFinalize is skipped and the handle remains registered for
            // finalization.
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
    
    
    /// <summary>Proxy class for T:Autodesk.Revit.DB.ValidateCurveLoopsOptions</summary>
    internal class ValidateCurveLoopsOptionsProxy : IDisposable {
        
        /// <summary>
        /// Consulted only while m_pOwnedObject is null. It is disposed after the owned object on
        /// the explicit dispose path.
        /// </summary>
        protected readonly Autodesk.Revit.ValidateCurveLoopsOptionsHandle m_wpRefObject;
        
        /// <summary>
        /// Owned native options object. A non-null value makes IsValidObject true and is what
        /// getValidObject returns.
        /// </summary>
        protected unsafe global::ValidateCurveLoopsOptions* m_pOwnedObject;
        
        /// <summary>Dispose implementation ValidateCurveLoopsOptionsProxy (Autodesk::Revit::Proxy::DB::ValidateCurveLoopsOptionsProxy)</summary>
        private void OnDispose() {
            ReleaseUnmanagedResources(true);
        }
        
        /// <summary>Finalize implementation ValidateCurveLoopsOptionsProxy (Autodesk::Revit::Proxy::DB::ValidateCurveLoopsOptionsProxy)</summary>
        private void OnFinalize() {
            ReleaseUnmanagedResources(false);
        }
        
        /// <summary>ReleaseUnmanagedResources(ValidateCurveLoopsOptionsProxy) (Autodesk::Revit::Proxy::DB::ValidateCurveLoopsOptionsProxy)</summary>
        internal virtual unsafe void ReleaseUnmanagedResources([MarshalAs(UnmanagedType.U1)] bool disposing) {
            // Example: from Dispose(true), an owned object gets Module1.uta and then
            // Module1.delete. From the finalize path, it goes to Module1.pvf with the
            // DiscardedObjectsHospice from Module1.sqa when Module1.uuy() is non-null. Otherwise
            // it is deleted as above if Module1.uux() is true, or left alone. A null field skips
            // all of this.
            global::ValidateCurveLoopsOptions* pLocObject = m_pOwnedObject;
            if (pLocObject != null) {
                if (disposing) {
                    {
                        global::ValidateCurveLoopsOptions* locObjToBeDeleted = pLocObject;
                        global::Module1.uta(locObjToBeDeleted);
                        global::Module1.delete(((void*)(locObjToBeDeleted)), 24);
                    }
                }
                else if (global::Module1.uuy() != null) {
                    global::DiscardedObjectsHospice* discardedObjectsHospice = global::Module1.sqa(global::Module1.uuy());
                    pLocObject = m_pOwnedObject;
                    global::Module1.pvf(discardedObjectsHospice, pLocObject);
                }
                else if (global::Module1.uux()) {
                    pLocObject = m_pOwnedObject;
                    {
                        global::ValidateCurveLoopsOptions* locObjToBeDeleted = pLocObject;
                        if (locObjToBeDeleted != null) {
                            global::Module1.uta(locObjToBeDeleted);
                            global::Module1.delete(((void*)(locObjToBeDeleted)), 24);
                        }
                    }
                }
                // Cleared in every branch, so a repeated release does nothing and later lookups
                // move to the handle.
                m_pOwnedObject = null;
            }
        }
        
        /// <summary>IsValidObject (ValidateCurveLoopsOptionsProxy (Autodesk::Revit::Proxy::DB::ValidateCurveLoopsOptionsProxy))</summary>
        public unsafe bool IsValidObject {
            [return: MarshalAs(UnmanagedType.U1)]
            get {
                bool result;
                // The owned pointer is trusted without a native call; only a proxy without one
                // asks the handle.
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
        
        /// <summary>getValidObject(ValidateCurveLoopsOptionsProxy) (Autodesk::Revit::Proxy::DB::ValidateCurveLoopsOptionsProxy) .</summary>
        protected unsafe global::ValidateCurveLoopsOptions* getValidObject() {
            global::ValidateCurveLoopsOptions* result;
            // Reading the field once keeps the test and the returned value consistent.
            global::ValidateCurveLoopsOptions* pLocOwnedObject = m_pOwnedObject;
            if (pLocOwnedObject != null) {
                result = pLocOwnedObject;
            }
            else {
                result = m_wpRefObject.getValidPtr();
            }
            // Reached only when neither the owned pointer nor the handle produced an object. The
            // caller gets an InvalidObjectExceptionProxy naming ValidateCurveLoopsOptions instead
            // of a null pointer.
            if (result == null) {
                throw new Autodesk.Revit.Proxy.Exceptions.InvalidObjectExceptionProxy(new Autodesk.Revit.Proxy.Exceptions.FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Essentials\\EssentialsDBAPI\\gensrc" +
                            "\\APIBoundaryValidationProxy.cpp", 76, "Autodesk::Revit::Proxy::DB::ValidateCurveLoopsOptionsProxy::getValidObject"), "Cannot access disposed object of type ValidateCurveLoopsOptions.");
            }
            System.GC.KeepAlive(this);
            return result;
        }
        
        /// <summary>getNativeObjectAsValidateCurveLoopsOptions() (ValidateCurveLoopsOptionsProxy (Autodesk::Revit::Proxy::DB::ValidateCurveLoopsOptionsProxy))</summary>
        /// <remarks>
        /// If you are using this method together with <c>IDisposable</c>, you will usually call a method on the native object
        /// and then immediately after this call <c>GC.KeepAlive(this)</c> to make sure the proxy objects and any contained native
        /// ones that are protecting it are not collected by the garbage collector before they are passed out.
        /// </remarks>
        internal unsafe global::ValidateCurveLoopsOptions* getNativeObjectAsValidateCurveLoopsOptions() {
            return getValidObject();
        }
        
        /// <summary>Dispose(ValidateCurveLoopsOptionsProxy) (Autodesk::Revit::Proxy::DB::ValidateCurveLoopsOptionsProxy) .</summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
            // The handle's Dispose sits in finally, so it runs even if releasing the owned object
            // throws. The finalize branch only releases, since a managed object reached during
            // finalization may already be finalized.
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
        
        /// <summary>Dispose (ValidateCurveLoopsOptionsProxy) (Autodesk::Revit::Proxy::DB::ValidateCurveLoopsOptionsProxy) .</summary>
        public void Dispose() {
            Dispose(true);
            System.GC.SuppressFinalize(this);
            System.GC.KeepAlive(this);
        }
    }
}
