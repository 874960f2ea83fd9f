/*
 * Wraps a native ElementIntersectsSolidFilter as an ElementIntersectsFilterProxy, casting the
 * pointer to the base filter type. Two constructors adopt a pointer that already exists. The other
 * two create a new native filter from a SolidProxy through Module1.oip, with or without an
 * inverted flag. Disposal runs this class's empty release hook and then always reaches the base.
 */
namespace Autodesk.Revit.Proxy.DB
{
	/// <summary>
	/// Proxy class for ElementIntersectsSolidFilter.
	/// </summary>

	internal class ElementIntersectsSolidFilterProxy : global::Autodesk.Revit.Proxy.DB.ElementIntersectsFilterProxy
	{
		internal unsafe ElementIntersectsSolidFilterProxy(global::Native.ElementIntersectsSolidFilter* @object, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool owned)
		: base((ElementIntersectsFilter*)@object, owned)
		{
		}

		internal unsafe ElementIntersectsSolidFilterProxy(global::Native.ElementIntersectsSolidFilter* @object)
		: base((ElementIntersectsFilter*)@object)
		{
		}

		/// <summary>
		/// The native filter is made here from solid, so owned is passed as true and the proxy is
		/// marked as holding it.
		/// </summary>
		internal unsafe ElementIntersectsSolidFilterProxy(global::Autodesk.Revit.Proxy.DB.SolidProxy solid, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool inverted)
		: base((ElementIntersectsFilter*)global::Module1.oip(solid, inverted), true)
		{
		}

		internal unsafe ElementIntersectsSolidFilterProxy(global::Autodesk.Revit.Proxy.DB.SolidProxy solid)
		: base((ElementIntersectsFilter*)global::Module1.oip(solid), true)
		{
		}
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
			// Using try/finally means that a throwing override of ReleaseUnmanagedResources still
			// lets base.Dispose run with the same disposing flag.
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
