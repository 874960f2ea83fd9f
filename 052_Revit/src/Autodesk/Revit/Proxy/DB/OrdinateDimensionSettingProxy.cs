namespace Autodesk.Revit.Proxy.DB
{
	/// <summary>
	/// Proxy class for OrdinateDimSetting.
	/// </summary>

	internal class OrdinateDimensionSettingProxy : global::System.IDisposable
	{
		/// <summary>
		/// Always owned; null means released.
		/// </summary>
		protected unsafe global::OrdinateDimSetting* m_pOwnedObject;

		internal unsafe OrdinateDimensionSettingProxy(global::OrdinateDimSetting* @object)
		: base()
		{
			checked
			{
				// Assigned before the null check; a null argument throws with the field left null.
				this.m_pOwnedObject = @object;
				if (@object == unchecked((global::OrdinateDimSetting*)0L))
					throw new global::Autodesk.Revit.Proxy.Exceptions.ArgumentNullExceptionProxy(new global::Autodesk.Revit.Proxy.Exceptions.FunctionIdProxy("F:\\Ship_5_0\\2026_px64\\Source\\Essentials\\EssentialsDBAPI\\gensrc\\APIOrdinateDimensionSettingProxy.cpp", 29, "Autodesk::Revit::Proxy::DB::OrdinateDimensionSettingProxy::OrdinateDimensionSettingProxy"), "object");
			}
		}

		internal unsafe OrdinateDimensionSettingProxy()
		: base()
		{
			checked
			{
				// Default native setting, owned by this proxy.
				this.m_pOwnedObject = global::Module1.ovj();
				global::System.GC.KeepAlive(this);
			}
		}
		private void __DisposeNative() { ReleaseUnmanagedResources(true); }
		private unsafe void __FinalizeNative() { ReleaseUnmanagedResources(false); }

		/// <summary>
		/// Free on dispose, hospice on finalization, else delete only if uug() allows.
		/// </summary>
		internal virtual unsafe void ReleaseUnmanagedResources([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
		{
			OrdinateDimSetting* pThis = this.m_pOwnedObject;
			if (pThis != null)
			{
				if (disposing)
				{
					// Explicit - Directly deleting object.
					// Teardown must precede ssu freeing the storage.
					global::Module1.uds(pThis);
					global::Module1.ssu((void *)pThis);
				}
				else if (global::Module1.uuh() != null)
				{
					// Managed object in hospice - Sending to hospice for deferred deletion.
					DiscardedObjectsHospice* hospice = global::Module1.spj(global::Module1.uuh());
					global::Module1.qja(hospice, this.m_pOwnedObject);
				}
				else if (global::Module1.uug())
				{
					// Unmanaged object - Directly delete it.
					OrdinateDimSetting* owned = this.m_pOwnedObject;
					if (owned != null)
					{
						global::Module1.uds(owned);
						global::Module1.ssu((void *)owned);
					}
				}

				// Cleared so dispose followed by finalization frees once.
				this.m_pOwnedObject = unchecked((OrdinateDimSetting*)0);
			}
		}

		/// <summary>
		/// Gets the valid native pointer or throws InvalidObjectExceptionProxy if this is invalid.
		/// </summary>
		protected unsafe OrdinateDimSetting* getValidObject()
		{
			checked
			{
				var pThis = this.m_pOwnedObject;
				// Null means released.
				if (pThis == unchecked((OrdinateDimSetting*)0L))
					throw new global::Autodesk.Revit.Proxy.Exceptions.InvalidObjectExceptionProxy(new global::Autodesk.Revit.Proxy.Exceptions.FunctionIdProxy("F:\\Ship_5_0\\2026_px64\\Source\\Essentials\\EssentialsDBAPI\\gensrc\\APIOrdinateDimensionSettingProxy.cpp", 295, "Autodesk::Revit::Proxy::DB::OrdinateDimensionSettingProxy::getValidObject"), "Cannot access disposed object of type OrdinateDimSetting.");
				return pThis;
			}
		}

		/// <summary>
		/// Gets the valid native pointer as a OrdinateDimSetting* or throws InvalidObjectExceptionProxy if this is invalid.
		/// </summary>
		internal unsafe OrdinateDimSetting* getNativeObjectAsOrdinateDimSetting()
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
				// Finalizer skipped since native memory is already freed.
				global::System.GC.SuppressFinalize(this);
				global::System.GC.KeepAlive(this);
			}
		}
	}

}
