/*
 * Proxy for a native FaceSplitter element: ElementProxy does all the lifetime work, and disposal
 * adds an empty release step before base.Dispose with the same flag.
 */
using System.Runtime.InteropServices;
using Autodesk.Revit.Proxy.DB;
using Autodesk.Revit.Proxy.Exceptions;
namespace Autodesk.Revit.Proxy.DB
{
    internal class FaceSplitterProxy : ElementProxy
    {
        /// <summary>
        /// The owned flag goes to ElementProxy unchanged and decides whether the native object is
        /// released.
        /// </summary>
        internal unsafe FaceSplitterProxy(global::FaceSplitter* @object, bool owned) : base(@object, owned) { }
        /// <summary>
        /// C# chains finalizers, so ElementProxy's finalizer still runs after this one.
        /// </summary>
        ~FaceSplitterProxy() { ReleaseUnmanagedResources(disposing: false); }
        internal virtual void ReleaseUnmanagedResources([MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
        }
        /// <summary>
        /// The base disposal sits in a finally so it runs even if this level's release throws.
        /// </summary>
        protected override void Dispose([MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    ReleaseUnmanagedResources(disposing: true);
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                try
                {
                    ReleaseUnmanagedResources(disposing: false);
                }
                finally
                {
                    base.Dispose(false);
                }
            }
        }
    }
}
