/*
 * Wraps a native ElementIntersectsFilter on ElementSlowFilterProxy and holds no native state of
 * its own. The element-based and solid-based intersection filter proxies cast their pointers to
 * this type and pass them up through these constructors. Dispose runs the local release hook and
 * then base.Dispose inside a finally.
 */
namespace Autodesk.Revit.Proxy.DB
{
	/// <summary>
	/// Proxy class for ElementIntersectsFilter.
	/// </summary>

	internal class ElementIntersectsFilterProxy : global::Autodesk.Revit.Proxy.DB.ElementSlowFilterProxy
	{
		internal unsafe ElementIntersectsFilterProxy(global::ElementIntersectsFilter* @object, bool owned) : base(@object, owned) { }
		internal unsafe ElementIntersectsFilterProxy(global::ElementIntersectsFilter* @object) : base(@object) { }
		private void __DisposeNative() { ReleaseUnmanagedResources(true); }
		private unsafe void __FinalizeNative() { ReleaseUnmanagedResources(false); }

		internal virtual void ReleaseUnmanagedResources([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
		{
		}

		/// <summary>
		/// Dispose of resources held by this object.
		/// </summary>
		protected override void Dispose([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
		{
			// Both branches run the local hook first and then the base with the matching flag, so
			// base cleanup is never skipped.
			if (disposing)
			{
				try
				{
					this.ReleaseUnmanagedResources(true);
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
					this.ReleaseUnmanagedResources(false);
				}
				finally
				{
					base.Dispose(false);
				}
			}
		}
	}

}
