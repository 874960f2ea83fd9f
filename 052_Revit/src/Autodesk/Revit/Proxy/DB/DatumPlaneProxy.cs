/*
 * Wraps a native DatumPlane pointer on top of ElementProxy and adds no native state of its own.
 * Both constructors hand the pointer straight to the base, and disposal runs this class's own
 * release hook before handing off to the base.
 */
namespace Autodesk.Revit.Proxy.DB
{
	/// <summary>
	/// Proxy class for DatumPlane.
	/// </summary>

	internal class DatumPlaneProxy : global::Autodesk.Revit.Proxy.DB.ElementProxy
	{
		internal unsafe DatumPlaneProxy(global::Native.DatumPlane* @object, bool owned) : base(@object, owned) { }
		internal unsafe DatumPlaneProxy(global::Native.DatumPlane* @object) : base(@object) { }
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
			// Both branches follow the same pattern: run the local hook first, then call
			// base.Dispose with the same flag inside a finally. The base therefore still releases
			// its resources if an override of the hook throws.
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
