/*
 * Wraps a native FolderItemInfo that the proxy holds directly, with no link handle behind it, and
 * declares the BrowserOrganization element proxy. FolderItemInfoProxy takes its pointer at
 * construction and rejects null. It returns the pointer from getValidObject until
 * ReleaseUnmanagedResources clears it, and after that it reports the object as disposed.
 * BrowserOrganizationProxy releases nothing of its own and passes disposal on to ElementTypeProxy.
 */
namespace Autodesk.Revit.Proxy.DB {
    using System;
    using System.Runtime.InteropServices;
    using System.Diagnostics.CodeAnalysis;
    using Autodesk.Revit.Proxy.Exceptions;
    using Autodesk.Revit.Proxy;
    
    
    /// <summary>Proxy class for T:Autodesk.Revit.DB.FolderItemInfo</summary>
    internal class FolderItemInfoProxy : IDisposable {
        
        /// <summary>
        /// The only route to the native object in this proxy. Null means released, and
        /// getValidObject then throws.
        /// </summary>
        protected unsafe global::FolderItemInfo* m_pOwnedObject;
        
        /// <summary>object constructor FolderItemInfoProxy (Autodesk::Revit::Proxy::DB::FolderItemInfoProxy)</summary>
        internal unsafe FolderItemInfoProxy(global::FolderItemInfo* @object) {
            // The field is assigned before the null test. A null argument therefore throws
            // ArgumentNullExceptionProxy naming "object", with the field left null and no proxy
            // returned to the caller.
            this.m_pOwnedObject = @object;
            if ((@object == null)) {
                throw new Autodesk.Revit.Proxy.Exceptions.ArgumentNullExceptionProxy(new Autodesk.Revit.Proxy.Exceptions.FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Essentials\\EssentialsDBAPI\\gensrc" +
                            "\\APIBrowserOrganizationProxy.cpp", 31, "Autodesk::Revit::Proxy::DB::FolderItemInfoProxy::FolderItemInfoProxy"), "object");
            }
        }
        
        /// <summary>Dispose implementation FolderItemInfoProxy (Autodesk::Revit::Proxy::DB::FolderItemInfoProxy)</summary>
        private void OnDispose() {
            ReleaseUnmanagedResources(true);
        }
        
        /// <summary>Finalize implementation FolderItemInfoProxy (Autodesk::Revit::Proxy::DB::FolderItemInfoProxy)</summary>
        private void OnFinalize() {
            ReleaseUnmanagedResources(false);
        }
        
        /// <summary>ReleaseUnmanagedResources(FolderItemInfoProxy) (Autodesk::Revit::Proxy::DB::FolderItemInfoProxy)</summary>
        internal virtual unsafe void ReleaseUnmanagedResources([MarshalAs(UnmanagedType.U1)] bool disposing) {
            // Example: on Dispose(true), a held object gets Module1.sqy and then Module1.delete.
            // On the finalize path, it goes to Module1.pvk with the DiscardedObjectsHospice from
            // Module1.sqa when Module1.uuy() is non-null. Otherwise it is deleted as above if
            // Module1.uux() is true, or not freed at all. The field is nulled afterwards, so a
            // second call does nothing.
            global::FolderItemInfo* pLocObject = m_pOwnedObject;
            if (pLocObject != null) {
                if (disposing) {
                    {
                        global::FolderItemInfo* locObjToBeDeleted = pLocObject;
                        global::Module1.sqy(locObjToBeDeleted);
                        global::Module1.delete(((void*)(locObjToBeDeleted)), 24);
                    }
                }
                else if (global::Module1.uuy() != null) {
                    global::DiscardedObjectsHospice* discardedObjectsHospice = global::Module1.sqa(global::Module1.uuy());
                    pLocObject = m_pOwnedObject;
                    global::Module1.pvk(discardedObjectsHospice, pLocObject);
                }
                else if (global::Module1.uux()) {
                    pLocObject = m_pOwnedObject;
                    {
                        global::FolderItemInfo* locObjToBeDeleted = pLocObject;
                        if (locObjToBeDeleted != null) {
                            global::Module1.sqy(locObjToBeDeleted);
                            global::Module1.delete(((void*)(locObjToBeDeleted)), 24);
                        }
                    }
                }
                m_pOwnedObject = null;
            }
        }
        
        /// <summary>getValidObject(FolderItemInfoProxy) (Autodesk::Revit::Proxy::DB::FolderItemInfoProxy) .</summary>
        protected unsafe global::FolderItemInfo* getValidObject() {
            // Only the owned pointer is consulted. After release it is null, so every later call
            // throws here.
            global::FolderItemInfo* pLocOwnedObject = m_pOwnedObject;
            if (pLocOwnedObject == null) {
                throw new Autodesk.Revit.Proxy.Exceptions.InvalidObjectExceptionProxy(new Autodesk.Revit.Proxy.Exceptions.FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Essentials\\EssentialsDBAPI\\gensrc" +
                            "\\APIBrowserOrganizationProxy.cpp", 124, "Autodesk::Revit::Proxy::DB::FolderItemInfoProxy::getValidObject"), "Cannot access disposed object of type FolderItemInfo.");
            }
            return pLocOwnedObject;
        }
        
        /// <summary>getNativeObjectAsFolderItemInfo() (FolderItemInfoProxy (Autodesk::Revit::Proxy::DB::FolderItemInfoProxy))</summary>
        /// <remarks>
        /// If you are using this method together with <c>IDisposable</c>, you will usually call a method on the native object
        /// and then immediately after this call <c>GC.KeepAlive(this)</c> to make sure the proxy objects and any contained native
        /// ones that are protecting it are not collected by the garbage collector before they are passed out.
        /// </remarks>
        internal unsafe global::FolderItemInfo* getNativeObjectAsFolderItemInfo() {
            return getValidObject();
        }
        
        /// <summary>Dispose(FolderItemInfoProxy) (Autodesk::Revit::Proxy::DB::FolderItemInfoProxy) .</summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
            // Both branches release the owned object and nothing else, as there is no handle to
            // dispose.
            if (disposing) {
                ReleaseUnmanagedResources(true);
            }
            else {
                ReleaseUnmanagedResources(false);
            }
        }
        
        /// <summary>Dispose (FolderItemInfoProxy) (Autodesk::Revit::Proxy::DB::FolderItemInfoProxy) .</summary>
        public void Dispose() {
            // If the release throws, SuppressFinalize is skipped and the proxy stays registered
            // for finalization.
            Dispose(true);
            System.GC.SuppressFinalize(this);
            System.GC.KeepAlive(this);
        }
    }
    
    
    /// <summary>Proxy class for T:Autodesk.Revit.DB.BrowserOrganization</summary>
    internal class BrowserOrganizationProxy : ElementTypeProxy {
        
        /// <summary>Dispose implementation BrowserOrganizationProxy (Autodesk::Revit::Proxy::DB::BrowserOrganizationProxy)</summary>
        private void OnDispose() {
            ReleaseUnmanagedResources(true);
        }
        
        /// <summary>Finalize implementation BrowserOrganizationProxy (Autodesk::Revit::Proxy::DB::BrowserOrganizationProxy)</summary>
        private void OnFinalize() {
            ReleaseUnmanagedResources(false);
        }
        
        /// <summary>ReleaseUnmanagedResources(BrowserOrganizationProxy) (Autodesk::Revit::Proxy::DB::BrowserOrganizationProxy)</summary>
        internal virtual void ReleaseUnmanagedResources([MarshalAs(UnmanagedType.U1)] bool disposing) {
        }
        
        /// <summary>Dispose(BrowserOrganizationProxy) (Autodesk::Revit::Proxy::DB::BrowserOrganizationProxy) .</summary>
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
            // Runs this class's empty release step first and then ElementTypeProxy.Dispose in
            // finally, so the base cleanup happens even if the first step throws.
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
