/*
 * Declares the BuildingOperatingDaySchedule proxy over ElementProxy, built from a native
 * HVACLoadScheduleElem pointer. It keeps no state of its own: its release step is empty, and its
 * Dispose hands control to ElementProxy after running that step.
 */
namespace Autodesk.Revit.Proxy.DB.Analysis {
    using System.Runtime.InteropServices;
    using System.Diagnostics.CodeAnalysis;
    using Autodesk.Revit.Proxy.Exceptions;
    using Autodesk.Revit.Proxy;
    using Autodesk.Revit.Proxy.DB;
    
    
    /// <summary>Proxy class for T:Autodesk.Revit.DB.Analysis.BuildingOperatingDaySchedule</summary>
    internal class BuildingOperatingDayScheduleProxy : ElementProxy {
        /// <summary>
        /// The native type accepted is HVACLoadScheduleElem. The pointer and the owned flag go to
        /// ElementProxy unchanged.
        /// </summary>
        internal unsafe BuildingOperatingDayScheduleProxy(global::HVACLoadScheduleElem* @object, bool owned) : base(@object, owned) { }
        
        /// <summary>Dispose implementation BuildingOperatingDayScheduleProxy (Autodesk::Revit::Proxy::DB::Analysis::BuildingOperatingDayScheduleProxy)</summary>
        private void OnDispose() {
            ReleaseUnmanagedResources(true);
        }
        
        /// <summary>Finalize implementation BuildingOperatingDayScheduleProxy (Autodesk::Revit::Proxy::DB::Analysis::BuildingOperatingDayScheduleProxy)</summary>
        private void OnFinalize() {
            ReleaseUnmanagedResources(false);
        }
        
        /// <summary>ReleaseUnmanagedResources(BuildingOperatingDayScheduleProxy) (Autodesk::Revit::Proxy::DB::Analysis::BuildingOperatingDayScheduleProxy)</summary>
        internal virtual void ReleaseUnmanagedResources([MarshalAs(UnmanagedType.U1)] bool disposing) {
        }
        
        /// <summary>Dispose(BuildingOperatingDayScheduleProxy) (Autodesk::Revit::Proxy::DB::Analysis::BuildingOperatingDayScheduleProxy) .</summary>
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
            // base.Dispose sits in finally for both values of disposing, so ElementProxy still
            // cleans up if this class's release step throws.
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
