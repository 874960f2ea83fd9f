namespace Autodesk.Revit.Proxy.UI
{
	/// <summary>
	/// Proxy class for ExternalDataManagerDataItemId.
	/// </summary>

	internal class ExternalDataManagerDataItemIdProxy : global::System.IDisposable
	{
		internal unsafe ExternalDataManagerDataItemIdProxy(ExternalDataManagerDataItemId* @object) { m_pOwnedObject = @object; }
		/// <summary>
		/// Always owned; null means released.
		/// </summary>
		protected unsafe ExternalDataManagerDataItemId* m_pOwnedObject;

		internal unsafe ExternalDataManagerDataItemIdProxy(long id)
		: base()
		{
			checked
			{
				this.m_pOwnedObject = Module1.ojs(id);
				global::System.GC.KeepAlive(this);
			}
		}

		internal unsafe ExternalDataManagerDataItemIdProxy(ExternalDataManagerDataItemIdProxy other)
		: base()
		{
			checked
			{
				// Copy of other's native id, owned separately.
				this.m_pOwnedObject = Module1.ojs(other);
				global::System.GC.KeepAlive(this);
			}
		}
		private void __DisposeNative() { ReleaseUnmanagedResources(true); }
		private unsafe void __FinalizeNative() { ReleaseUnmanagedResources(false); }

		internal virtual unsafe void ReleaseUnmanagedResources([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
		{
			ExternalDataManagerDataItemId* pThis = this.m_pOwnedObject;
			if (pThis != null)
			{
				// The 8-byte id is freed with no separate teardown, unlike the other proxies.
				if (disposing)
					// Explicit - Directly deleting object.
					Module1.delete(pThis, unchecked(8UL));
				else if (Module1.uuh() != null)
					// Managed object in hospice - Sending to hospice for deferred deletion.
					Module1.qbu(Module1.spj(Module1.uuh()), this.m_pOwnedObject);
				else if (Module1.uug())
					// Unmanaged object - Directly delete it.
					Module1.delete(this.m_pOwnedObject, unchecked(8UL));

				// Cleared so dispose and a later finalizer never free twice.
				this.m_pOwnedObject = unchecked((ExternalDataManagerDataItemId*)0);
			}
		}

		/// <summary>
		/// Gets the valid native pointer or throws InvalidObjectExceptionProxy if this is invalid.
		/// </summary>
		protected unsafe ExternalDataManagerDataItemId* getValidObject()
		{
			checked
			{
				var pThis = this.m_pOwnedObject;
				if (pThis == unchecked((ExternalDataManagerDataItemId*)0L))
					throw new global::Autodesk.Revit.Proxy.Exceptions.InvalidObjectExceptionProxy(new global::Autodesk.Revit.Proxy.Exceptions.FunctionIdProxy("F:\\Ship_5_0\\2026_px64\\Source\\Essentials\\EssentialsDBAPI\\gensrc\\APIExternalDataMgrDataItemIdProxy.cpp", 119, "Autodesk::Revit::Proxy::UI::ExternalDataManagerDataItemIdProxy::getValidObject"), "Cannot access disposed object of type ExternalDataManagerDataItemId.");
				return pThis;
			}
		}

		/// <summary>
		/// Gets the valid native pointer as a ExternalDataManagerDataItemId* or throws InvalidObjectExceptionProxy if this is invalid.
		/// </summary>
		internal unsafe ExternalDataManagerDataItemId* getNativeObjectAsExternalDataManagerDataItemId()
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
