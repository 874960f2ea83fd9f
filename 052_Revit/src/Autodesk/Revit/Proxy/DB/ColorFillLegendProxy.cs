/*
 * Declares the ColorFillLegend proxy over ElementProxy. It adds no fields, its release step is
 * empty, and its Dispose forwards to the element base after running that step.
 */
namespace Autodesk.Revit.Proxy.DB {
    using System.Runtime.InteropServices;
    using System.Diagnostics.CodeAnalysis;
    using Autodesk.Revit.Proxy.Exceptions;
    using Autodesk.Revit.Proxy;
    
    
    /// <summary>Proxy class for T:Autodesk.Revit.DB.ColorFillLegend</summary>
    internal class ColorFillLegendProxy : ElementProxy {
        
        /// <summary>Dispose implementation ColorFillLegendProxy (Autodesk::Revit::Proxy::DB::ColorFillLegendProxy)</summary>
        private void OnDispose() {
            ReleaseUnmanagedResources(true);
        }
        
        /// <summary>Finalize implementation ColorFillLegendProxy (Autodesk::Revit::Proxy::DB::ColorFillLegendProxy)</summary>
        private void OnFinalize() {
            ReleaseUnmanagedResources(false);
        }
        
        /// <summary>ReleaseUnmanagedResources(ColorFillLegendProxy) (Autodesk::Revit::Proxy::DB::ColorFillLegendProxy)</summary>
        internal virtual void ReleaseUnmanagedResources([MarshalAs(UnmanagedType.U1)] bool disposing) {
        }
        
        /// <summary>Dispose(ColorFillLegendProxy) (Autodesk::Revit::Proxy::DB::ColorFillLegendProxy) .</summary>
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
            // base.Dispose is in finally in both branches, so the ElementProxy cleanup is reached
            // even if this class's release step throws.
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
