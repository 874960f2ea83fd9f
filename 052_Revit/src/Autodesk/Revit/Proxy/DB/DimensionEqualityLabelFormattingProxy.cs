namespace Autodesk.Revit.Proxy.DB
{
	/// <summary>
	/// Proxy class for DimensionEqualityLabelFormatting.
	/// </summary>

	internal class DimensionEqualityLabelFormattingProxy : global::System.IDisposable
	{
		/// <summary>
		/// Always owned; this proxy has no weak reference, so null means disposed.
		/// </summary>
		protected unsafe global::DimensionEqualityLabelFormatting* m_pOwnedObject;

		internal unsafe DimensionEqualityLabelFormattingProxy(global::DimensionEqualityLabelFormatting* @object)
		: base()
		{
			checked
			{
				// Field is set before the null check; on null the constructor throws and the field
				// stays null.
				this.m_pOwnedObject = @object;
				if (@object == unchecked((global::DimensionEqualityLabelFormatting*)0L))
					throw new global::Autodesk.Revit.Proxy.Exceptions.ArgumentNullExceptionProxy(new global::Autodesk.Revit.Proxy.Exceptions.FunctionIdProxy("F:\\Ship_5_0\\2026_px64\\Source\\Essentials\\EssentialsDBAPI\\gensrc\\APIDimensionEqualityLabelFormattingProxy.cpp", 28, "Autodesk::Revit::Proxy::DB::DimensionEqualityLabelFormattingProxy::DimensionEqualityLabelFormattingProxy"), "object");
			}
		}

		internal unsafe DimensionEqualityLabelFormattingProxy(int leadingSpaces, string prefix, global::Autodesk.Revit.Proxy.DB.LabelTypeProxy labelType, string suffix, global::Autodesk.Revit.Proxy.DB.FormatOptionsProxy formatOptions)
		: base()
		{
			checked
			{
				// Native object built from the managed arguments and owned by this proxy from here
				// on.
				this.m_pOwnedObject = global::Module1.ohb(leadingSpaces, prefix, labelType, suffix, formatOptions);
				// Keeps this alive until the field assignment completes.
				global::System.GC.KeepAlive(this);
			}
		}
		private void __DisposeNative() { ReleaseUnmanagedResources(true); }
		private unsafe void __FinalizeNative() { ReleaseUnmanagedResources(false); }

		/// <summary>
		/// Free on dispose, hospice on finalization, else delete only if uug() allows; otherwise it
		/// stays allocated.
		/// </summary>
		internal virtual unsafe void ReleaseUnmanagedResources([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
		{
			DimensionEqualityLabelFormatting* pThis = this.m_pOwnedObject;
			if (pThis != null)
			{
				if (disposing)
				{
					// Explicit - Directly deleting object.
					// Teardown before spz frees the memory; order must not change.
					global::Module1.ufu(pThis);
					global::Module1.spz((void *)pThis);
				}
				else if (global::Module1.uuh() != null)
				{
					// Managed object in hospice - Sending to hospice for deferred deletion.
					DiscardedObjectsHospice* hospice = global::Module1.spj(global::Module1.uuh());
					global::Module1.qad(hospice, this.m_pOwnedObject);
				}
				else if (global::Module1.uug())
				{
					// Unmanaged object - Directly delete it.
					DimensionEqualityLabelFormatting* owned = this.m_pOwnedObject;
					if (owned != null)
					{
						global::Module1.ufu(owned);
						global::Module1.spz((void *)owned);
					}
				}

				// Cleared so a later finalizer run does nothing.
				this.m_pOwnedObject = unchecked((DimensionEqualityLabelFormatting*)0);
			}
		}

		/// <summary>
		/// Gets the valid native pointer or throws InvalidObjectExceptionProxy if this is invalid.
		/// </summary>
		protected unsafe DimensionEqualityLabelFormatting* getValidObject()
		{
			checked
			{
				var pThis = this.m_pOwnedObject;
				// Null only after release or a failed construction.
				if (pThis == unchecked((DimensionEqualityLabelFormatting*)0L))
					throw new global::Autodesk.Revit.Proxy.Exceptions.InvalidObjectExceptionProxy(new global::Autodesk.Revit.Proxy.Exceptions.FunctionIdProxy("F:\\Ship_5_0\\2026_px64\\Source\\Essentials\\EssentialsDBAPI\\gensrc\\APIDimensionEqualityLabelFormattingProxy.cpp", 270, "Autodesk::Revit::Proxy::DB::DimensionEqualityLabelFormattingProxy::getValidObject"), "Cannot access disposed object of type DimensionEqualityLabelFormatting.");
				return pThis;
			}
		}

		/// <summary>
		/// Gets the valid native pointer as a DimensionEqualityLabelFormatting* or throws InvalidObjectExceptionProxy if this is invalid.
		/// </summary>
		internal unsafe DimensionEqualityLabelFormatting* getNativeObjectAsDimensionEqualityLabelFormatting()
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
				// Native object already freed; finalizer would have nothing to do.
				global::System.GC.SuppressFinalize(this);
				global::System.GC.KeepAlive(this);
			}
		}
	}

}
