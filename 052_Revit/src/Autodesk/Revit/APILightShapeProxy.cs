/*
 * Gives managed code access to a native LightShape, either owned outright or reached through a
 * LightShapeHandle link. The handle is built around a ProxyLink-sized block that Module1.med ties
 * to the native object. It answers validity through Module1.sgz and passes the block to
 * Module1.pqm when deleted. LightShapeProxy checks m_pOwnedObject before the handle and throws
 * when neither gives an object. CircleLightShapeProxy gets its native object from a Module1.occ
 * overload, called with nothing, a diameter or another circle proxy, and marks the object owned.
 */
namespace Autodesk.Revit {
    using System;
    using System.Runtime.InteropServices;
    
    
    /// <summary>Strong reference LightShapeHandle (Autodesk.Revit.LightShape).</summary>
    internal class LightShapeHandle : IDisposable {
        /// <summary>
        /// m_weakPtr receives the block from Module1.@new before Module1.med links it to pObject.
        /// Afterwards the handle reaches the LightShape only through this block.
        /// </summary>
        internal unsafe LightShapeHandle(global::Native.LightShape* pObject)
        {
            m_weakPtr = (global::NativeLightShape*)global::Module1.@new((ulong)sizeof(global::ProxyLink));
            global::Module1.med((global::ProxyLink*)m_weakPtr, (global::ReferenceableClass*)pObject);
        }
        /// <summary>Weak pointer to the native object (Autodesk.Revit.LightShape).</summary>
        private unsafe global::NativeLightShape* m_weakPtr;
        /// <summary>
        /// Because of the &amp;&amp; short-circuit, a cleared handle answers false without
        /// Module1.sgz ever receiving a null link.
        /// </summary>
        internal unsafe bool isValid() => m_weakPtr != null && global::Module1.sgz((global::ProxyLink*)m_weakPtr) != null;
        /// <summary>
        /// Each call reads through the link again and reruns both Module1 checks. KeepAlive at the
        /// end keeps the handle from being collected while that read is in progress.
        /// </summary>
        internal unsafe global::Native.LightShape* getValidPtr() {
            global::Module1.validateManagedInstance((void*)m_weakPtr);
            global::Native.LightShape* result = (global::Native.LightShape*)global::Module1.sgz((global::ProxyLink*)m_weakPtr);
            global::Module1.validateNativeInstance((void*)result);
            System.GC.KeepAlive(this);
            return result;
        }
        
        /// <summary>Dispose implementation LightShapeHandle (Autodesk.Revit.LightShape).</summary>
        private void OnDispose() {
            deleteWeakPointer();
        }
        
        /// <summary>Finalize implementation LightShapeHandle (Autodesk.Revit.LightShape).</summary>
        private void OnFinalize() {
            deleteWeakPointer();
        }
        
        /// <summary>DeleteWeakPointer(LightShapeHandle) (Autodesk.Revit.LightShape) .</summary>
        private unsafe void deleteWeakPointer() {
            // After one run m_weakPtr is null, so a second Dispose, or a finalize after Dispose,
            // skips Module1.pqm.
            try {
                global::NativeLightShape* pLocWP = m_weakPtr;
                if (pLocWP != null) {
                    global::Module1.pqm(pLocWP, 1);
                }
            }
            finally {
                m_weakPtr = null;
            }
        }
        
        /// <summary>Dispose(LightShapeHandle) (Autodesk.Revit.LightShape) .</summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
            // The branches are identical because the handle holds only its link, so there is
            // nothing extra to release on the explicit path.
            if (disposing) {
                deleteWeakPointer();
            }
            else {
                deleteWeakPointer();
            }
        }
        
        /// <summary>Dispose (LightShapeHandle) (Autodesk.Revit.LightShape) .</summary>
        public void Dispose() {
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
    
    
    /// <summary>Proxy class for T:Autodesk.Revit.DB.Lighting.LightShape</summary>
    internal partial class LightShapeProxy : IDisposable {
        
        /// <summary>
        /// Set once (readonly) and kept for the proxy's lifetime. The explicit dispose path
        /// disposes it after the owned object is released.
        /// </summary>
        protected readonly Autodesk.Revit.LightShapeHandle m_wpRefObject;
        
        /// <summary>
        /// Owned native LightShape. While it is non-null, neither lookup below consults the handle.
        /// </summary>
        protected unsafe global::Native.LightShape* m_pOwnedObject;
        
        /// <summary>Dispose implementation LightShapeProxy (Autodesk::Revit::Proxy::DB::Lighting::LightShapeProxy)</summary>
        private void OnDispose() {
            ReleaseUnmanagedResources(true);
        }
        
        /// <summary>Finalize implementation LightShapeProxy (Autodesk::Revit::Proxy::DB::Lighting::LightShapeProxy)</summary>
        private void OnFinalize() {
            ReleaseUnmanagedResources(false);
        }
        
        /// <summary>IsValidObject (LightShapeProxy (Autodesk::Revit::Proxy::DB::Lighting::LightShapeProxy))</summary>
        public unsafe bool IsValidObject {
            [return: MarshalAs(UnmanagedType.U1)]
            get {
                bool result;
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
        
        /// <summary>getValidObject(LightShapeProxy) (Autodesk::Revit::Proxy::DB::Lighting::LightShapeProxy) .</summary>
        protected unsafe global::Native.LightShape* getValidObject() {
            global::Native.LightShape* result;
            // Example: with the owned pointer set, it is returned directly. With it null and a
            // live link, the handle's read is returned. With it null and the handle giving null,
            // control reaches the throw below, reported as a disposed LightShape.
            global::Native.LightShape* pLocOwnedObject = m_pOwnedObject;
            if (pLocOwnedObject != null) {
                result = pLocOwnedObject;
            }
            else {
                result = m_wpRefObject.getValidPtr();
            }
            if (result == null) {
                throw new Autodesk.Revit.Proxy.Exceptions.InvalidObjectExceptionProxy(new Autodesk.Revit.Proxy.Exceptions.FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Essentials\\EssentialsDBAPI\\gensrc" +
                            "\\APILightShapeProxy.cpp", 91, "Autodesk::Revit::Proxy::DB::Lighting::LightShapeProxy::getValidObject"), "Cannot access disposed object of type LightShape.");
            }
            // Keeps the proxy reachable until the pointer is returned, so it cannot be collected
            // between the field read and the return.
            System.GC.KeepAlive(this);
            return result;
        }
        
        /// <summary>getNativeObjectAsLightShape() (LightShapeProxy (Autodesk::Revit::Proxy::DB::Lighting::LightShapeProxy))</summary>
        /// <remarks>
        /// If you are using this method together with <c>IDisposable</c>, you will usually call a method on the native object
        /// and then immediately after this call <c>GC.KeepAlive(this)</c> to make sure the proxy objects and any contained native
        /// ones that are protecting it are not collected by the garbage collector before they are passed out.
        /// </remarks>
        internal unsafe global::Native.LightShape* getNativeObjectAsLightShape() {
            return getValidObject();
        }
        
        /// <summary>Dispose(LightShapeProxy) (Autodesk::Revit::Proxy::DB::Lighting::LightShapeProxy) .</summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
            // On the explicit path, the owned object is released and the handle is disposed in
            // finally, so the handle goes even if the release throws. On the finalize path, only
            // the release runs and the handle is left to its own cleanup.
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
        
        /// <summary>Dispose (LightShapeProxy) (Autodesk::Revit::Proxy::DB::Lighting::LightShapeProxy) .</summary>
        public void Dispose() {
            Dispose(true);
            System.GC.SuppressFinalize(this);
            System.GC.KeepAlive(this);
        }
    }
    
    
    /// <summary>Proxy class for T:Autodesk.Revit.DB.Lighting.CircleLightShape</summary>
    internal class CircleLightShapeProxy : LightShapeProxy {
        
        /// <summary>
        /// Forwards the circle pointer, upcast to Native.LightShape*, with the caller's owned flag.
        /// </summary>
        internal unsafe CircleLightShapeProxy(global::CircleLightShape* @object, [MarshalAs(UnmanagedType.U1)] bool owned) : 
                base(((global::Native.LightShape*)(@object)), owned) {
        }
        
        /// <summary>
        /// Uses the base's one-argument form, so no owned flag is passed.
        /// </summary>
        internal unsafe CircleLightShapeProxy(global::CircleLightShape* @object) : 
                base(((global::Native.LightShape*)(@object))) {
        }
        
        /// <summary>
        /// The copy comes from Module1.occ applied to the other proxy and is passed to the base as
        /// owned.
        /// </summary>
        internal unsafe CircleLightShapeProxy(CircleLightShapeProxy other) : 
                base(((global::Native.LightShape*)(global::Module1.occ(other))), true) {
        }
        
        /// <summary>
        /// Passes emitDiameter straight to Module1.occ and marks the resulting object owned.
        /// </summary>
        internal unsafe CircleLightShapeProxy(double emitDiameter) : 
                base(((global::Native.LightShape*)(global::Module1.occ(emitDiameter))), true) {
        }
        
        /// <summary>
        /// The parameterless Module1.occ overload supplies the object, which is also passed as
        /// owned.
        /// </summary>
        internal unsafe CircleLightShapeProxy() : 
                base(((global::Native.LightShape*)(global::Module1.occ())), true) {
        }
        
        /// <summary>Dispose implementation CircleLightShapeProxy (Autodesk::Revit::Proxy::DB::Lighting::CircleLightShapeProxy)</summary>
        private void OnDispose() {
            ReleaseUnmanagedResources(true);
        }
        
        /// <summary>Finalize implementation CircleLightShapeProxy (Autodesk::Revit::Proxy::DB::Lighting::CircleLightShapeProxy)</summary>
        private void OnFinalize() {
            ReleaseUnmanagedResources(false);
        }
        
        /// <summary>ReleaseUnmanagedResources(CircleLightShapeProxy) (Autodesk::Revit::Proxy::DB::Lighting::CircleLightShapeProxy)</summary>
        internal virtual void ReleaseUnmanagedResources([MarshalAs(UnmanagedType.U1)] bool disposing) {
        }
        
        /// <summary>Dispose(CircleLightShapeProxy) (Autodesk::Revit::Proxy::DB::Lighting::CircleLightShapeProxy) .</summary>
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
            // Runs the derived release step, then LightShapeProxy.Dispose in finally. The base
            // therefore releases the owned shape and, when disposing, the handle, even if this
            // class's step throws.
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
