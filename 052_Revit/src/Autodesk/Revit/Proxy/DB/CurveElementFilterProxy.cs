/*
 * Declares the CurveElementFilter proxy as a slow element filter over ElementSlowFilterProxy. It
 * forwards its native CurveElementFilter pointer and owned flag to that base, and it releases
 * nothing itself before the base's Dispose runs.
 */
namespace Autodesk.Revit.Proxy.DB {
    using System.Runtime.InteropServices;
    using System.Diagnostics.CodeAnalysis;
    using Autodesk.Revit.Proxy.Exceptions;
    using Autodesk.Revit.Proxy;
    
    
    /// <summary>Proxy class for T:Autodesk.Revit.DB.CurveElementFilter</summary>
    internal class CurveElementFilterProxy : ElementSlowFilterProxy {
        /// <summary>
        /// Pointer and owned flag pass through unchanged, and the filter pointer is given to the
        /// base as is.
        /// </summary>
        internal unsafe CurveElementFilterProxy(global::CurveElementFilter* @object, bool owned) : base(@object, owned) { }
        
        /// <summary>Dispose implementation CurveElementFilterProxy (Autodesk::Revit::Proxy::DB::CurveElementFilterProxy)</summary>
        private void OnDispose() {
            ReleaseUnmanagedResources(true);
        }
        
        /// <summary>Finalize implementation CurveElementFilterProxy (Autodesk::Revit::Proxy::DB::CurveElementFilterProxy)</summary>
        private void OnFinalize() {
            ReleaseUnmanagedResources(false);
        }
        
        /// <summary>ReleaseUnmanagedResources(CurveElementFilterProxy) (Autodesk::Revit::Proxy::DB::CurveElementFilterProxy)</summary>
        internal virtual void ReleaseUnmanagedResources([MarshalAs(UnmanagedType.U1)] bool disposing) {
        }
        
        /// <summary>Dispose(CurveElementFilterProxy) (Autodesk::Revit::Proxy::DB::CurveElementFilterProxy) .</summary>
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
            // This class's empty step runs first, then ElementSlowFilterProxy.Dispose in finally,
            // for both values of disposing.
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
