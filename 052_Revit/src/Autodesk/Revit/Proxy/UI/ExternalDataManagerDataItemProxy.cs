namespace Autodesk.Revit.Proxy.UI
{
	/// <summary>
	/// Proxy class for ExternalDataManagerDataItem.
	/// </summary>

	internal class ExternalDataManagerDataItemProxy : global::System.IDisposable
	{
		internal unsafe ExternalDataManagerDataItemProxy(ExternalDataManagerDataItem* @object) { m_pOwnedObject = @object; }
		/// <summary>
		/// Always owned; null means released.
		/// </summary>
		protected unsafe ExternalDataManagerDataItem* m_pOwnedObject;

		internal unsafe ExternalDataManagerDataItemProxy(ExternalDataManagerDataItemIdProxy id)
		: base()
		{
			checked
			{
				this.m_pOwnedObject = Module1.oju(id);
				global::System.GC.KeepAlive(this);
			}
		}

		internal unsafe ExternalDataManagerDataItemProxy(ExternalDataManagerDataItemProxy other)
		: base()
		{
			checked
			{
				// Copy of other's native item, owned separately.
				this.m_pOwnedObject = Module1.oju(other);
				global::System.GC.KeepAlive(this);
			}
		}
		private void __DisposeNative() { ReleaseUnmanagedResources(true); }
		private unsafe void __FinalizeNative() { ReleaseUnmanagedResources(false); }

		internal virtual unsafe void ReleaseUnmanagedResources([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
		{
			ExternalDataManagerDataItem* pThis = this.m_pOwnedObject;
			if (pThis != null)
			{
				if (disposing)
				{
					// Explicit - Directly deleting object.
					// Teardown before the 96-byte free; order must not change.
					Module1.stl(pThis);
					Module1.delete(pThis, unchecked(96UL));
				}
				else if (Module1.uuh() != null)
				{
					// Managed object in hospice - Sending to hospice for deferred deletion.
					DiscardedObjectsHospice* hospice = Module1.spj(Module1.uuh());
					Module1.qby(hospice, this.m_pOwnedObject);
				}
				else if (Module1.uug())
				{
					// Unmanaged object - Directly delete it.
					ExternalDataManagerDataItem* owned = this.m_pOwnedObject;
					if (owned != null)
					{
						Module1.stl(owned);
						Module1.delete(owned, unchecked(96UL));
					}
				}

				// Cleared so repeated release does nothing.
				this.m_pOwnedObject = unchecked((ExternalDataManagerDataItem*)0);
			}
		}

		/// <summary>
		/// Gets the valid native pointer or throws InvalidObjectExceptionProxy if this is invalid.
		/// </summary>
		protected unsafe ExternalDataManagerDataItem* getValidObject()
		{
			checked
			{
				var pThis = this.m_pOwnedObject;
				if (pThis == unchecked((ExternalDataManagerDataItem*)0L))
					throw new global::Autodesk.Revit.Proxy.Exceptions.InvalidObjectExceptionProxy(new global::Autodesk.Revit.Proxy.Exceptions.FunctionIdProxy("F:\\Ship_5_0\\2026_px64\\Source\\Essentials\\EssentialsDBAPI\\gensrc\\APIExternalDataMgrDataItemProxy.cpp", 563, "Autodesk::Revit::Proxy::UI::ExternalDataManagerDataItemProxy::getValidObject"), "Cannot access disposed object of type ExternalDataManagerDataItem.");
				return pThis;
			}
		}

		/// <summary>
		/// Gets the valid native pointer as a ExternalDataManagerDataItem* or throws InvalidObjectExceptionProxy if this is invalid.
		/// </summary>
		internal unsafe ExternalDataManagerDataItem* getNativeObjectAsExternalDataManagerDataItem()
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
				if (disposing)
					this.ReleaseUnmanagedResources(true);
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
				global::System.GC.SuppressFinalize(this);
				global::System.GC.KeepAlive(this);
			}
		}
	}

}
