/*
 * Proxies for filled regions and their types. Each one casts its native pointer to a base native
 * type and passes it to a base proxy. Each adds only an empty release step before calling
 * base.Dispose with the same flag.
 */
using System.Runtime.InteropServices;
using Autodesk.Revit.Proxy.DB;
using Autodesk.Revit.DB;
using Autodesk.Revit.Proxy.Exceptions;
namespace Autodesk.Revit.Proxy.DB
{
    /// <summary>
    /// Native FilledRegionAttributes pointers are cast to LineAndTextAttrSymbol so
    /// LineAndTextAttrSymbolProxy manages their lifetime.
    /// </summary>
    internal class FilledRegionTypeProxy : LineAndTextAttrSymbolProxy
    {
        /// <summary>
        /// The owned flag goes to the base unchanged and decides whether the base proxy releases
        /// the object.
        /// </summary>
        internal unsafe FilledRegionTypeProxy(global::FilledRegionAttributes* @object, [MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool owned)
            : base((global::LineAndTextAttrSymbol*)@object, owned)
        {
        }
        internal unsafe FilledRegionTypeProxy(global::FilledRegionAttributes* @object)
            : base((global::LineAndTextAttrSymbol*)@object)
        {
        }
        /// <summary>
        /// C# chains finalizers, so the base class finalizers still run after this empty release.
        /// </summary>
        ~FilledRegionTypeProxy() { ReleaseUnmanagedResources(disposing: false); }
        internal virtual void ReleaseUnmanagedResources([MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
        }
        /// <summary>
        /// Both branches call base.Dispose in a finally, so the base release happens even if this
        /// level's release throws.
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
    internal class FilledRegionProxy : ElementProxy
    {
        /// <summary>
        /// The FilledRegion pointer and owned flag go directly to ElementProxy, which handles
        /// ownership.
        /// </summary>
        internal unsafe FilledRegionProxy(global::FilledRegion* @object, bool owned) : base(@object, owned) { }
        ~FilledRegionProxy() { ReleaseUnmanagedResources(disposing: false); }
        internal virtual void ReleaseUnmanagedResources([MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
        }
        /// <summary>
        /// This level has nothing of its own to release, so disposal in effect forwards the flag to
        /// ElementProxy.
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
