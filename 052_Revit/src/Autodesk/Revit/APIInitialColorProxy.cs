/*
 * Connects managed code to a native InitialColor object and its preset variant. InitialColorHandle
 * allocates a ProxyLink-sized block at construction, ties it to the native object through
 * Module1.med, and later reads the object back through Module1.sgz. InitialColorProxy looks at its
 * owned pointer first and otherwise asks that handle. PresetInitialColorProxy adds constructors
 * that either forward a native pointer or get an object from a Module1.oxc overload and pass it to
 * the base as owned. Its disposal runs its own empty release step before the base's.
 */
namespace Autodesk.Revit {
    using System;
    using System.Runtime.InteropServices;
    
    
    /// <summary>Strong reference InitialColorHandle (Autodesk.Revit.InitialColor).</summary>
    internal class InitialColorHandle : IDisposable {
        /// <summary>
        /// m_weakPtr takes the new block before Module1.med links it to pObject, cast to
        /// ReferenceableClass*. From then on, isValid and getValidPtr reach the object only through
        /// that block, cast back to ProxyLink*.
        /// </summary>
        internal unsafe InitialColorHandle(global::InitialColor* pObject)
        {
            m_weakPtr = (global::NativeInitialColor*)global::Module1.@new((ulong)sizeof(global::ProxyLink));
            global::Module1.med((global::ProxyLink*)m_weakPtr, (global::ReferenceableClass*)pObject);
        }
        /// <summary>Weak pointer to the native object (Autodesk.Revit.InitialColor).</summary>
        private unsafe global::NativeInitialColor* m_weakPtr;
        /// <summary>
        /// Reads nothing from the native object itself: validity means a link exists and
        /// Module1.sgz returns non-null through it.
        /// </summary>
        internal unsafe bool isValid() => m_weakPtr != null && global::Module1.sgz((global::ProxyLink*)m_weakPtr) != null;
        internal unsafe global::InitialColor* getValidPtr() {
            // Unlike isValid, this does not short-circuit a null link. The link goes to
            // Module1.validateManagedInstance, and sgz's result goes through
            // validateNativeInstance before it is returned.
            global::Module1.validateManagedInstance((void*)m_weakPtr);
            global::InitialColor* result = (global::InitialColor*)global::Module1.sgz((global::ProxyLink*)m_weakPtr);
            global::Module1.validateNativeInstance((void*)result);
            System.GC.KeepAlive(this);
            return result;
        }
        
        /// <summary>Dispose implementation InitialColorHandle (Autodesk.Revit.InitialColor).</summary>
        private void OnDispose() {
            deleteWeakPointer();
        }
        
        /// <summary>Finalize implementation InitialColorHandle (Autodesk.Revit.InitialColor).</summary>
        private void OnFinalize() {
            deleteWeakPointer();
        }
        
        /// <summary>DeleteWeakPointer(InitialColorHandle) (Autodesk.Revit.InitialColor) .</summary>
        private unsafe void deleteWeakPointer() {
            // A local copy is passed to Module1.pql and the field is cleared in finally. A
            // throwing pql therefore still leaves m_weakPtr null, and later calls skip pql.
            try {
                global::NativeInitialColor* pLocWP = m_weakPtr;
                if (pLocWP != null) {
                    global::Module1.pql(pLocWP, 1);
                }
            }
            finally {
                m_weakPtr = null;
            }
        }
        
        /// <summary>Dispose(InitialColorHandle) (Autodesk.Revit.InitialColor) .</summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
            // Both paths need the same single step, since the link is the only thing the handle
            // holds.
            if (disposing) {
                deleteWeakPointer();
            }
            else {
                deleteWeakPointer();
            }
        }
        
        /// <summary>Dispose (InitialColorHandle) (Autodesk.Revit.InitialColor) .</summary>
        public void Dispose() {
            // Cleanup comes first, so if deleteWeakPointer throws, SuppressFinalize is not reached
            // and the handle stays registered for finalization.
            Dispose(true);
            System.GC.SuppressFinalize(this);
            System.GC.KeepAlive(this);
        }
    }
}

namespace Autodesk.Revit.Proxy.DB.Lighting {
    using System;
    using System.Runtime.InteropServices;
    using System.Diagnostics.CodeAnalysis;
    using Autodesk.Revit.Proxy.Exceptions;
    using Autodesk.Revit.Proxy;
    using Autodesk.Revit.Proxy.DB;
    
    
    /// <summary>Proxy class for T:Autodesk.Revit.DB.Lighting.InitialColor</summary>
    internal partial class InitialColorProxy : IDisposable {
        
        /// <summary>
        /// Used by IsValidObject and getValidObject whenever no object is owned. This proxy
        /// disposes it on the explicit path only.
        /// </summary>
        protected readonly Autodesk.Revit.InitialColorHandle m_wpRefObject;
        
        /// <summary>
        /// When set, this pointer wins over the handle in both lookups below, and IsValidObject
        /// reports true without a native call.
        /// </summary>
        protected unsafe global::InitialColor* m_pOwnedObject;
        
        /// <summary>Dispose implementation InitialColorProxy (Autodesk::Revit::Proxy::DB::Lighting::InitialColorProxy)</summary>
        private void OnDispose() {
            ReleaseUnmanagedResources(true);
        }
        
        /// <summary>Finalize implementation InitialColorProxy (Autodesk::Revit::Proxy::DB::Lighting::InitialColorProxy)</summary>
        private void OnFinalize() {
            ReleaseUnmanagedResources(false);
        }
        
        /// <summary>IsValidObject (InitialColorProxy (Autodesk::Revit::Proxy::DB::Lighting::InitialColorProxy))</summary>
        public unsafe bool IsValidObject {
            [return: MarshalAs(UnmanagedType.U1)]
            get {
                bool result;
                // Example: with the owned pointer set, this gives true even if the handle's link
                // is gone. With the owned pointer null and the link cleared by the handle's
                // Dispose, it gives false.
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
        
        /// <summary>getValidObject(InitialColorProxy) (Autodesk::Revit::Proxy::DB::Lighting::InitialColorProxy) .</summary>
        protected unsafe global::InitialColor* getValidObject() {
            global::InitialColor* result;
            // Lookup order is the owned pointer, then the handle's getValidPtr. The exception
            // below fires only when both give null.
            global::InitialColor* pLocOwnedObject = m_pOwnedObject;
            if (pLocOwnedObject != null) {
                result = pLocOwnedObject;
            }
            else {
                result = m_wpRefObject.getValidPtr();
            }
            if (result == null) {
                throw new Autodesk.Revit.Proxy.Exceptions.InvalidObjectExceptionProxy(new Autodesk.Revit.Proxy.Exceptions.FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Essentials\\EssentialsDBAPI\\gensrc" +
                            "\\APIInitialColorProxy.cpp", 109, "Autodesk::Revit::Proxy::DB::Lighting::InitialColorProxy::getValidObject"), "Cannot access disposed object of type InitialColor.");
            }
            System.GC.KeepAlive(this);
            return result;
        }
        
        /// <summary>getNativeObjectAsInitialColor() (InitialColorProxy (Autodesk::Revit::Proxy::DB::Lighting::InitialColorProxy))</summary>
        /// <remarks>
        /// If you are using this method together with <c>IDisposable</c>, you will usually call a method on the native object
        /// and then immediately after this call <c>GC.KeepAlive(this)</c> to make sure the proxy objects and any contained native
        /// ones that are protecting it are not collected by the garbage collector before they are passed out.
        /// </remarks>
        internal unsafe global::InitialColor* getNativeObjectAsInitialColor() {
            return getValidObject();
        }
        
        /// <summary>Dispose(InitialColorProxy) (Autodesk::Revit::Proxy::DB::Lighting::InitialColorProxy) .</summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
            // If releasing the owned object throws, finally still disposes the handle. The
            // finalize path (false) releases only, because the handle is a managed object that may
            // already have been finalized.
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
        
        /// <summary>Dispose (InitialColorProxy) (Autodesk::Revit::Proxy::DB::Lighting::InitialColorProxy) .</summary>
        public void Dispose() {
            Dispose(true);
            System.GC.SuppressFinalize(this);
            System.GC.KeepAlive(this);
        }
    }
    
    
    /// <summary>Proxy class for T:Autodesk.Revit.DB.Lighting.PresetInitialColor</summary>
    internal class PresetInitialColorProxy : InitialColorProxy {
        
        /// <summary>
        /// Forwards the pointer, upcast to InitialColor*, with the caller's owned flag unchanged.
        /// </summary>
        internal unsafe PresetInitialColorProxy(global::PresetInitialColor* @object, [MarshalAs(UnmanagedType.U1)] bool owned) : 
                base(((global::InitialColor*)(@object)), owned) {
        }
        
        /// <summary>
        /// Maps onto the base's one-argument constructor, so no owned flag is chosen here.
        /// </summary>
        internal unsafe PresetInitialColorProxy(global::PresetInitialColor* @object) : 
                base(((global::InitialColor*)(@object))) {
        }
        
        /// <summary>
        /// Hands the other proxy to Module1.oxc and passes the pointer it returns to the base with
        /// owned set to true. This does not depend on whether other owns its object.
        /// </summary>
        internal unsafe PresetInitialColorProxy(PresetInitialColorProxy other) : 
                base(((global::InitialColor*)(global::Module1.oxc(other))), true) {
        }
        
        /// <summary>
        /// Same route as the copy constructor, but Module1.oxc receives a ColorPresetProxy. The
        /// returned object is again passed as owned.
        /// </summary>
        internal unsafe PresetInitialColorProxy(ColorPresetProxy presetIn) : 
                base(((global::InitialColor*)(global::Module1.oxc(presetIn))), true) {
        }
        
        /// <summary>Dispose implementation PresetInitialColorProxy (Autodesk::Revit::Proxy::DB::Lighting::PresetInitialColorProxy)</summary>
        private void OnDispose() {
            ReleaseUnmanagedResources(true);
        }
        
        /// <summary>Finalize implementation PresetInitialColorProxy (Autodesk::Revit::Proxy::DB::Lighting::PresetInitialColorProxy)</summary>
        private void OnFinalize() {
            ReleaseUnmanagedResources(false);
        }
        
        /// <summary>ReleaseUnmanagedResources(PresetInitialColorProxy) (Autodesk::Revit::Proxy::DB::Lighting::PresetInitialColorProxy)</summary>
        internal virtual void ReleaseUnmanagedResources([MarshalAs(UnmanagedType.U1)] bool disposing) {
        }
        
        /// <summary>Dispose(PresetInitialColorProxy) (Autodesk::Revit::Proxy::DB::Lighting::PresetInitialColorProxy) .</summary>
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
            // Runs the derived release first and the base Dispose in finally, for both values of
            // disposing. The base then releases its owned object and, on the explicit path,
            // disposes the handle.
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
