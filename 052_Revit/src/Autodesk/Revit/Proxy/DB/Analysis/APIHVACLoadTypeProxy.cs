/*
 * Declares the HVAC load type proxies as a small hierarchy over ElementProxy. HVACLoadTypeProxy
 * forwards an HVACLoadTypeElem pointer, with or without an owned flag, to the element base. The
 * space and building variants upcast their own native pointers to HVACLoadTypeElem and forward
 * them the same way. Each level's Dispose runs that level's empty release step and then its base's
 * Dispose in finally, so disposal walks from the most derived class down to ElementProxy.
 */
namespace Autodesk.Revit.Proxy.DB.Analysis {
    using System.Runtime.InteropServices;
    using System.Diagnostics.CodeAnalysis;
    using Autodesk.Revit.Proxy.Exceptions;
    using Autodesk.Revit.Proxy;
    using Autodesk.Revit.Proxy.DB;
    
    
    /// <summary>Proxy class for T:Autodesk.Revit.DB.Analysis.HVACLoadType</summary>
    internal class HVACLoadTypeProxy : ElementProxy {
        /// <summary>
        /// Both constructors forward the pointer unchanged to ElementProxy. The first also passes
        /// the caller's owned flag, and the second passes none.
        /// </summary>
        internal unsafe HVACLoadTypeProxy(global::HVACLoadTypeElem* @object, bool owned) : base(@object, owned) { }
        internal unsafe HVACLoadTypeProxy(global::HVACLoadTypeElem* @object) : base(@object) { }
        
        /// <summary>Dispose implementation HVACLoadTypeProxy (Autodesk::Revit::Proxy::DB::Analysis::HVACLoadTypeProxy)</summary>
        private void OnDispose() {
            ReleaseUnmanagedResources(true);
        }
        
        /// <summary>Finalize implementation HVACLoadTypeProxy (Autodesk::Revit::Proxy::DB::Analysis::HVACLoadTypeProxy)</summary>
        private void OnFinalize() {
            ReleaseUnmanagedResources(false);
        }
        
        /// <summary>ReleaseUnmanagedResources(HVACLoadTypeProxy) (Autodesk::Revit::Proxy::DB::Analysis::HVACLoadTypeProxy)</summary>
        internal virtual void ReleaseUnmanagedResources([MarshalAs(UnmanagedType.U1)] bool disposing) {
        }
        
        /// <summary>Dispose(HVACLoadTypeProxy) (Autodesk::Revit::Proxy::DB::Analysis::HVACLoadTypeProxy) .</summary>
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
            // Runs the empty release step first and ElementProxy.Dispose in finally, so the
            // element base is cleaned up even if the first step throws.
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
    
    
    /// <summary>Proxy class for T:Autodesk.Revit.DB.Analysis.HVACLoadSpaceType</summary>
    internal class HVACLoadSpaceTypeProxy : HVACLoadTypeProxy {
        
        /// <summary>
        /// Upcasts the space type pointer to HVACLoadTypeElem* and forwards the owned flag as
        /// given.
        /// </summary>
        internal unsafe HVACLoadSpaceTypeProxy(global::HVACLoadSpaceTypeElem* @object, [MarshalAs(UnmanagedType.U1)] bool owned) : 
                base(((global::HVACLoadTypeElem*)(@object)), owned) {
        }
        
        /// <summary>
        /// Same upcast, passed to the base's one-argument constructor.
        /// </summary>
        internal unsafe HVACLoadSpaceTypeProxy(global::HVACLoadSpaceTypeElem* @object) : 
                base(((global::HVACLoadTypeElem*)(@object))) {
        }
        
        /// <summary>Dispose implementation HVACLoadSpaceTypeProxy (Autodesk::Revit::Proxy::DB::Analysis::HVACLoadSpaceTypeProxy)</summary>
        private void OnDispose() {
            ReleaseUnmanagedResources(true);
        }
        
        /// <summary>Finalize implementation HVACLoadSpaceTypeProxy (Autodesk::Revit::Proxy::DB::Analysis::HVACLoadSpaceTypeProxy)</summary>
        private void OnFinalize() {
            ReleaseUnmanagedResources(false);
        }
        
        /// <summary>ReleaseUnmanagedResources(HVACLoadSpaceTypeProxy) (Autodesk::Revit::Proxy::DB::Analysis::HVACLoadSpaceTypeProxy)</summary>
        internal virtual void ReleaseUnmanagedResources([MarshalAs(UnmanagedType.U1)] bool disposing) {
        }
        
        /// <summary>Dispose(HVACLoadSpaceTypeProxy) (Autodesk::Revit::Proxy::DB::Analysis::HVACLoadSpaceTypeProxy) .</summary>
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
            // Example: disposing a space type runs its own release step, then
            // HVACLoadTypeProxy.Dispose. That runs its own release step and then
            // ElementProxy.Dispose, all in the same try/finally order.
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
    
    
    /// <summary>Proxy class for T:Autodesk.Revit.DB.Analysis.HVACLoadBuildingType</summary>
    internal class HVACLoadBuildingTypeProxy : HVACLoadTypeProxy {
        
        /// <summary>
        /// Upcasts the building type pointer to HVACLoadTypeElem* and forwards the owned flag as
        /// given.
        /// </summary>
        internal unsafe HVACLoadBuildingTypeProxy(global::HVACLoadBuildingTypeElem* @object, [MarshalAs(UnmanagedType.U1)] bool owned) : 
                base(((global::HVACLoadTypeElem*)(@object)), owned) {
        }
        
        /// <summary>
        /// Same upcast, passed to the base's one-argument constructor.
        /// </summary>
        internal unsafe HVACLoadBuildingTypeProxy(global::HVACLoadBuildingTypeElem* @object) : 
                base(((global::HVACLoadTypeElem*)(@object))) {
        }
        
        /// <summary>Dispose implementation HVACLoadBuildingTypeProxy (Autodesk::Revit::Proxy::DB::Analysis::HVACLoadBuildingTypeProxy)</summary>
        private void OnDispose() {
            ReleaseUnmanagedResources(true);
        }
        
        /// <summary>Finalize implementation HVACLoadBuildingTypeProxy (Autodesk::Revit::Proxy::DB::Analysis::HVACLoadBuildingTypeProxy)</summary>
        private void OnFinalize() {
            ReleaseUnmanagedResources(false);
        }
        
        /// <summary>ReleaseUnmanagedResources(HVACLoadBuildingTypeProxy) (Autodesk::Revit::Proxy::DB::Analysis::HVACLoadBuildingTypeProxy)</summary>
        internal virtual void ReleaseUnmanagedResources([MarshalAs(UnmanagedType.U1)] bool disposing) {
        }
        
        /// <summary>Dispose(HVACLoadBuildingTypeProxy) (Autodesk::Revit::Proxy::DB::Analysis::HVACLoadBuildingTypeProxy) .</summary>
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
            // Same chain as the space type: this class's step, then HVACLoadTypeProxy.Dispose in
            // finally for both values of disposing.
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
