namespace Autodesk.Revit.Proxy.UI
{
	/// <summary>
	/// Proxy class for ExternalDataManagerCommand.
	/// </summary>

	internal class ExternalDataManagerCommandProxy : global::System.IDisposable
	{
		internal unsafe ExternalDataManagerCommandProxy(ExternalDataManagerCommand* @object) { m_pOwnedObject = @object; }
		/// <summary>
		/// Always owned; created by both constructors.
		/// </summary>
		protected unsafe ExternalDataManagerCommand* m_pOwnedObject;

		internal unsafe ExternalDataManagerCommandProxy(ExternalDataManagerCommandIdProxy id)
		: base()
		{
			checked
			{
				this.m_pOwnedObject = Module1.ojr(id);
				global::System.GC.KeepAlive(this);
			}
		}

		internal unsafe ExternalDataManagerCommandProxy(ExternalDataManagerCommandProxy other)
		: base()
		{
			checked
			{
				// Copy of the other command's native object; each proxy frees its own.
				this.m_pOwnedObject = Module1.ojr(other);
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
			ExternalDataManagerCommand* pThis = this.m_pOwnedObject;
			if (pThis != null)
			{
				if (disposing)
				{
					// Explicit - Directly deleting object.
					// Teardown before the 40-byte free; order must not change.
					Module1.stk(pThis);
					Module1.delete(pThis, unchecked(40UL));
				}
				else if (Module1.uuh() != null)
				{
					// Managed object in hospice - Sending to hospice for deferred deletion.
					DiscardedObjectsHospice* hospice = Module1.spj(Module1.uuh());
					Module1.qbq(hospice, this.m_pOwnedObject);
				}
				else if (Module1.uug())
				{
					// Unmanaged object - Directly delete it.
					ExternalDataManagerCommand* owned = this.m_pOwnedObject;
					if (owned != null)
					{
						Module1.stk(owned);
						Module1.delete(owned, unchecked(40UL));
					}
				}

				// Cleared so a second release is a no-op.
				this.m_pOwnedObject = unchecked((ExternalDataManagerCommand*)0);
			}
		}

		/// <summary>
		/// Gets the valid native pointer or throws InvalidObjectExceptionProxy if this is invalid.
		/// </summary>
		protected unsafe ExternalDataManagerCommand* getValidObject()
		{
			checked
			{
				var pThis = this.m_pOwnedObject;
				if (pThis == unchecked((ExternalDataManagerCommand*)0L))
					throw new global::Autodesk.Revit.Proxy.Exceptions.InvalidObjectExceptionProxy(new global::Autodesk.Revit.Proxy.Exceptions.FunctionIdProxy("F:\\Ship_5_0\\2026_px64\\Source\\Essentials\\EssentialsDBAPI\\gensrc\\APIExternalDataMgrCommandProxy.cpp", 293, "Autodesk::Revit::Proxy::UI::ExternalDataManagerCommandProxy::getValidObject"), "Cannot access disposed object of type ExternalDataManagerCommand.");
				return pThis;
			}
		}

		/// <summary>
		/// Gets the valid native pointer as a ExternalDataManagerCommand* or throws InvalidObjectExceptionProxy if this is invalid.
		/// </summary>
		internal unsafe ExternalDataManagerCommand* getNativeObjectAsExternalDataManagerCommand()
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
