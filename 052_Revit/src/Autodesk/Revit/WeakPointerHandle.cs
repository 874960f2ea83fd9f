/*
 * Owns one native weak pointer and releases it through Module1.ppl, on Dispose or through the
 * finalize hook. After release the field is cleared, so repeated calls do nothing.
 */
namespace Autodesk.Revit
{
	internal class WeakPointerHandle : global::System.IDisposable
	{
		private unsafe NativeWeakPointer* m_weakPtr;
		private void __FinalizeNative() { deleteWeakPointer(); }
		private void __DisposeNative() { deleteWeakPointer(); }

		private unsafe void deleteWeakPointer()
		{
			try
			{
				NativeWeakPointer* ptr = this.m_weakPtr;
				if (ptr != null)
				{
					global::Module1.ppl(ptr, 1U);
				}
			}
			finally
			{
				// Clearing happens in finally, so even if ppl throws, a later Dispose or finalize
				// call won't pass the same pointer again.
				this.m_weakPtr = unchecked((NativeWeakPointer*)0);
			}
		}

		/// <summary>
		/// Dispose of resources held by this object.
		/// </summary>
		protected virtual void Dispose([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
		{
			// Both branches do the same work, because the only thing held is a native pointer.
			if (disposing)
			{
				this.deleteWeakPointer();
			}
			else
			{
				this.deleteWeakPointer();
			}
		}

		/// <summary>
		/// Dispose this object.
		/// </summary>
		public void Dispose()
		{
			this.Dispose(true);
			// SuppressFinalize runs after the release, so the finalize path will not revisit the
			// handle.
			global::System.GC.SuppressFinalize(this);
			global::System.GC.KeepAlive(this);
		}
	}
}
