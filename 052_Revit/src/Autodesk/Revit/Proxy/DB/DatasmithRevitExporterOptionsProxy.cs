namespace Autodesk.Revit.Proxy.DB
{
	/// <summary>
	/// Proxy class for DatasmithRevitExporterOptions.
	/// </summary>

	internal class DatasmithRevitExporterOptionsProxy : global::System.IDisposable
	{
		internal unsafe DatasmithRevitExporterOptionsProxy(global::DatasmithRevitExporterOptions* @object, bool owned)
		{
		    if (owned)
		        m_pOwnedObject = @object;
		    m_wpRefObject = new global::Autodesk.Revit.WeakObjectReference(@object);
		}
		/// <summary>
		/// Weak reference to the native object (Dispose releases it whether owned or not); consulted only while
		/// m_pOwnedObject is null.
		/// </summary>
		protected readonly global::Autodesk.Revit.WeakObjectReference m_wpRefObject;
		/// <summary>
		/// Non-null only while this proxy owns the native object and must free it.
		/// </summary>
		protected unsafe global::DatasmithRevitExporterOptions* m_pOwnedObject;
		private void __DisposeNative() { ReleaseUnmanagedResources(true); }
		private unsafe void __FinalizeNative() { ReleaseUnmanagedResources(false); }

		/// <summary>
		/// Frees the owned native object on dispose, or on finalization hands it to the hospice if
		/// one exists, else deletes it only when uug() allows. If neither holds on finalization,
		/// the object is not freed here.
		/// </summary>
		internal virtual unsafe void ReleaseUnmanagedResources([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
		{
			DatasmithRevitExporterOptions* pThis = this.m_pOwnedObject;
			if (pThis != null)
			{
				if (disposing)
				{
					// Explicit - Directly deleting object.
					// Runs the native teardown before the 40-byte storage is released; reversing
					// these would tear down freed memory.
					global::Module1.ssr(pThis);
					global::Module1.delete(pThis, unchecked(40UL));
				}
				else if (global::Module1.uuh() != null)
				{
					// Managed object in hospice - Sending to hospice for deferred deletion.
					DiscardedObjectsHospice* hospice = global::Module1.spj(global::Module1.uuh());
					// Finalizer thread defers deletion to the hospice rather than destroying
					// native state from the wrong context.
					global::Module1.pzr(hospice, this.m_pOwnedObject);
				}
				else if (global::Module1.uug())
				{
					// Unmanaged object - Directly delete it.
					DatasmithRevitExporterOptions* owned = this.m_pOwnedObject;
					if (owned != null)
					{
						global::Module1.ssr(owned);
						global::Module1.delete(owned, unchecked(40UL));
					}
				}

				// Cleared in every branch so a second call, from Dispose then finalizer, never
				// frees twice.
				this.m_pOwnedObject = unchecked((DatasmithRevitExporterOptions*)0);
			}
		}

		/// <summary>
		/// Returns <c>true</c> if the API object is still valid.
		/// </summary>
		/// <remarks>
		/// Attempts to use an invalid API object will throw an exception.
		/// </remarks>
		public unsafe bool IsValidObject
		{
			[return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
			get
			{
				// Validity comes from ownership first; a referenced object can vanish when its
				// native owner removes it.
				checked
				{
					bool isValidObject;
					if (this.m_pOwnedObject != null)
					{
						// Always valid.
						isValidObject = true;
					}
					else
						// May be valid or not.
						isValidObject = this.m_wpRefObject.isValid();

					// Keeps this proxy reachable until the check completes, so the finalizer
					// cannot free the pointer mid-read.
					global::System.GC.KeepAlive(this);
					return isValidObject;
				}
			}
		}

		/// <summary>
		/// Gets the valid native pointer or throws InvalidObjectExceptionProxy if this is invalid.
		/// </summary>
		protected unsafe DatasmithRevitExporterOptions* getValidObject()
		{
			checked
			{
				// Owned pointer wins; the weak reference is read only for borrowed objects.
				DatasmithRevitExporterOptions* pThis = this.m_pOwnedObject;
				if (pThis == null)
					pThis = (DatasmithRevitExporterOptions*)this.m_wpRefObject.getValidPtr();
				// Null here means disposed or the referenced native object is gone.
				if (pThis == unchecked((DatasmithRevitExporterOptions*)0L))
					throw new global::Autodesk.Revit.Proxy.Exceptions.InvalidObjectExceptionProxy(new global::Autodesk.Revit.Proxy.Exceptions.FunctionIdProxy("F:\\Ship_5_0\\2026_px64\\Source\\Essentials\\EssentialsDBAPI\\gensrc\\APIDatasmithRevitExporterOptionsProxy.cpp", 87, "Autodesk::Revit::Proxy::DB::DatasmithRevitExporterOptionsProxy::getValidObject"), "Cannot access disposed object of type DatasmithRevitExporterOptions.");
				// Prevents finalization from freeing the pointer before the caller receives it.
				global::System.GC.KeepAlive(this);
				return pThis;
			}
		}

		/// <summary>
		/// Gets the valid native pointer as a DatasmithRevitExporterOptions* or throws InvalidObjectExceptionProxy if this is invalid.
		/// </summary>
		internal unsafe DatasmithRevitExporterOptions* getNativeObjectAsDatasmithRevitExporterOptions()
		{
			checked
			{
				return this.getValidObject();
			}
		}

		/// <summary>
		/// Dispose of resources held by this object.
		/// </summary>
		protected virtual void Dispose([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
		{
			checked
			{
				// The weak reference is disposed only on explicit dispose; the finally releases it
				// even if native release throws.
				if (disposing)
				{
					try
					{
						this.ReleaseUnmanagedResources(true);
					}
					finally
					{
						this.m_wpRefObject.Dispose();
					}
				}
				else
				{
					this.ReleaseUnmanagedResources(false);
				}
			}
		}

		/// <summary>
		/// Dispose this object.
		/// </summary>
		public void Dispose()
		{
			checked
			{
				this.Dispose(true);
				// Native memory is already freed, so the finalizer need not run.
				global::System.GC.SuppressFinalize(this);
				global::System.GC.KeepAlive(this);
			}
		}
	}

}
