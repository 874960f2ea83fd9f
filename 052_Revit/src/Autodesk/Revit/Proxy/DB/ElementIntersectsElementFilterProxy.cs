/*
 * Wraps a native ElementIntersectsElementFilter as an ElementIntersectsFilterProxy, casting the
 * pointer to the base filter type. Two constructors adopt a pointer that already exists. The other
 * two build a new native filter from an ElementProxy through Module1.oio, with or without an
 * inverted flag. Disposal runs this class's empty release hook, then defers to the base.
 */
namespace Autodesk.Revit.Proxy.DB
{
	/// <summary>
	/// Proxy class for ElementIntersectsElementFilter.
	/// </summary>

	internal class ElementIntersectsElementFilterProxy : global::Autodesk.Revit.Proxy.DB.ElementIntersectsFilterProxy
	{
		internal unsafe ElementIntersectsElementFilterProxy(ElementIntersectsElementFilter* @object, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool owned)
		: base((ElementIntersectsFilter*)@object, owned)
		{
		}

		internal unsafe ElementIntersectsElementFilterProxy(ElementIntersectsElementFilter* @object)
		: base((ElementIntersectsFilter*)@object)
		{
		}

		/// <summary>
		/// The filter is created here, so owned is passed as true and the proxy is marked as
		/// holding it.
		/// </summary>
		internal unsafe ElementIntersectsElementFilterProxy(global::Autodesk.Revit.Proxy.DB.ElementProxy element, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool inverted)
		: base((ElementIntersectsFilter*)global::Module1.oio(element, inverted), true)
		{
		}

		internal unsafe ElementIntersectsElementFilterProxy(global::Autodesk.Revit.Proxy.DB.ElementProxy element)
		: base((ElementIntersectsFilter*)global::Module1.oio(element), true)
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
			// The finally makes base.Dispose run with the same flag even if
			// ReleaseUnmanagedResources throws. That hook is virtual, so a derived class may give
			// it real work.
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
