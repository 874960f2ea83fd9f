/*
 * Proxies for grids and multi-segment grids. Each hands its native pointer to a base proxy,
 * casting a Grid to DatumPlane where needed, and adds an empty release step before calling
 * base.Dispose with the same flag. Base release runs in a finally, so it happens even if this
 * level's step throws.
 */
using System.Runtime.InteropServices;
using Autodesk.Revit.Proxy.DB;
using Autodesk.Revit.Proxy.Exceptions;
namespace Autodesk.Revit.Proxy.DB
{
    internal class MultiSegmentGridProxy : ElementProxy
    {
        /// <summary>
        /// The GridChain pointer and owned flag go straight to ElementProxy, which decides on
        /// release.
        /// </summary>
        internal unsafe MultiSegmentGridProxy(global::GridChain* @object, bool owned) : base(@object, owned) { }
        /// <summary>
        /// C# chains finalizers, so the ElementProxy finalizer also runs after this empty release.
        /// </summary>
        ~MultiSegmentGridProxy() { ReleaseUnmanagedResources(disposing: false); }
        internal virtual void ReleaseUnmanagedResources([MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
        }
        /// <summary>
        /// Nothing is released at this level; both branches in effect forward the flag to
        /// ElementProxy.Dispose.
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
    internal class GridProxy : DatumPlaneProxy
    {
        /// <summary>
        /// Casts the DatumPlane pointer validated by the base back to Grid; a disposed proxy fails
        /// inside getValidNativeObject.
        /// </summary>
        internal unsafe global::Native.Grid* getNativeObjectAsGrid() => (global::Native.Grid*)getValidNativeObject();
        /// <summary>
        /// The owned flag passes to DatumPlaneProxy unchanged and decides whether the native grid
        /// is released.
        /// </summary>
        internal unsafe GridProxy(global::Native.Grid* @object, [MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool owned)
            : base((global::Native.DatumPlane*)@object, owned)
        {
        }
        internal unsafe GridProxy(global::Native.Grid* @object)
            : base((global::Native.DatumPlane*)@object)
        {
        }
        ~GridProxy() { ReleaseUnmanagedResources(disposing: false); }
        internal virtual void ReleaseUnmanagedResources([MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
        }
        /// <summary>
        /// Both branches call DatumPlaneProxy.Dispose in a finally with the same flag.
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
