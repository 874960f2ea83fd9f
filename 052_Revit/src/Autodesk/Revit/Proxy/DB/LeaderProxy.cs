namespace Autodesk.Revit.Proxy.DB
{
	/// <summary>
	/// Proxy class for Leader.
	/// </summary>

	internal class LeaderProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
	{
		internal unsafe LeaderProxy(global::Native.Leader* @object, bool owned)
		{
		    if (owned)
		        m_pOwnedObject = @object;
		    m_wpRefObject = new global::Autodesk.Revit.WeakObjectReference(@object);
		}
		/// <summary>
		/// Weak reference to the Leader (Dispose releases it whether owned or not); checked only while
		/// m_pOwnedObject is null.
		/// </summary>
		protected readonly global::Autodesk.Revit.WeakObjectReference m_wpRefObject;
		protected unsafe global::Native.Leader* m_pOwnedObject;
		private void __DisposeNative() { ReleaseUnmanagedResources(true); }
		private unsafe void __FinalizeNative() { ReleaseUnmanagedResources(false); }

		/// <summary>
		/// Same ownership rule as other proxies: free on dispose, defer to hospice on finalization,
		/// else delete only if uug() allows.
		/// </summary>
		internal virtual unsafe void ReleaseUnmanagedResources([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
		{
			global::Native.Leader* pThis = this.m_pOwnedObject;
			if (pThis != null)
			{
				if (disposing)
				{
					// Explicit - Directly deleting object.
					// Native teardown must precede freeing the storage with sss.
					global::Module1.sun(pThis);
					global::Module1.sss((void *)pThis);
				}
				else if (global::Module1.uuh() != null)
				{
					// Managed object in hospice - Sending to hospice for deferred deletion.
					DiscardedObjectsHospice* hospice = global::Module1.spj(global::Module1.uuh());
					// Deferred deletion keeps native destruction off the finalizer thread.
					global::Module1.qgx(hospice, this.m_pOwnedObject);
				}
				else if (global::Module1.uug())
				{
					// Unmanaged object - Directly delete it.
					global::Native.Leader* owned = this.m_pOwnedObject;
					if (owned != null)
					{
						global::Module1.sun(owned);
						global::Module1.sss((void *)owned);
					}
				}

				// Cleared on every path so repeated release is a no-op.
				this.m_pOwnedObject = unchecked((global::Native.Leader*)0);
			}
		}

		/// <summary>
		/// Returns <c>true</c> if the API object is still valid.
		/// </summary>
		/// <remarks>
		/// Attempts to use an invalid API object will throw an exception.
		/// </remarks>
		public unsafe new bool IsValidObject
		{
			[return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
			get
			{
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

					global::System.GC.KeepAlive(this);
					return isValidObject;
				}
			}
		}

		/// <summary>
		/// Gets the valid native pointer or throws InvalidObjectExceptionProxy if this is invalid.
		/// </summary>
		protected unsafe global::Native.Leader* getValidObject()
		{
			checked
			{
				global::Native.Leader* pThis = this.m_pOwnedObject;
				if (pThis == null)
					pThis = (global::Native.Leader*)this.m_wpRefObject.getValidPtr();
				// Null means disposed or the referenced Leader no longer exists.
				if (pThis == unchecked((global::Native.Leader*)0L))
					throw new global::Autodesk.Revit.Proxy.Exceptions.InvalidObjectExceptionProxy(new global::Autodesk.Revit.Proxy.Exceptions.FunctionIdProxy("F:\\Ship_5_0\\2026_px64\\Source\\Essentials\\EssentialsDBAPI\\gensrc\\APILeaderProxy.cpp", 182, "Autodesk::Revit::Proxy::DB::LeaderProxy::getValidObject"), "Cannot access disposed object of type Leader.");
				global::System.GC.KeepAlive(this);
				return pThis;
			}
		}

		/// <summary>
		/// Gets the valid native pointer as a global::Native.Leader* or throws InvalidObjectExceptionProxy if this is invalid.
		/// </summary>
		internal unsafe global::Native.Leader* getNativeObjectAsLeader()
		{
			checked
			{
				return this.getValidObject();
			}
		}

		/// <summary>
		/// Dispose of resources held by this object.
		/// </summary>
		protected override void Dispose([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
		{
			checked
			{
				if (disposing)
				{
					try
					{
						this.ReleaseUnmanagedResources(true);
					}
					finally
					{
						// Nested finally releases both the base and the weak reference even if an
						// earlier step throws.
						try
						{
							base.Dispose(true);
						}
						finally
						{
							this.m_wpRefObject.Dispose();
						}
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

}
