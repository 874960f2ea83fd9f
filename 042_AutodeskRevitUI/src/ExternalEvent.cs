using System;
using System.Runtime.InteropServices;
using System.Windows.Interop;

using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.Proxy.Exceptions;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.Proxy;
using Autodesk.Revit.Proxy.UI;

namespace Autodesk.Revit.UI
{
  /// <summary>
  /// Represents an external event you can trigger from within the Revit context.
  /// </summary>
  public partial class ExternalEvent : IDisposable
  {
    /// <summary>
    /// Creates a new instance of the ExternalEvent class with the specified IExternalEventHandler instance.
    /// </summary>
    /// <param name="handler">The event handler that will be triggered when this ExternalEvent executes.</param>
    /// <returns>A new instance of the ExternalEvent class.</returns>
    public static ExternalEvent Create(IExternalEventHandler handler)
    {
      return CreateInternal(handler, false);
    }

    /// <summary>
    /// Creates a new journalable instance of the ExternalEvent class with the specified IExternalEventHandler instance.
    /// </summary>
    /// <param name="handler">The event handler that will be triggered when this ExternalEvent executes.</param>
    /// <returns>A new instance of the ExternalEvent class.</returns>
    public static ExternalEvent CreateJournalable(IExternalEventHandler handler)
    {
      return CreateInternal(handler, true);
    }

    /// <summary>
    /// Gets a valid pointer to the native ExternalEvent object, or throws if the object was disposed.
    /// </summary>
    protected unsafe global::Native.ExternalEvent* getValidObject()
    {
      // An owned native object takes priority; only without one is the weak reference consulted,
      // and that path throws from its own validation if the target is gone.
      global::Native.ExternalEvent* valid = (m_pOwnedObject != null ? m_pOwnedObject : m_wpRefObject.getValidPtr());
      if (valid == null)
      {
        // Reached only when the chosen pointer is null, giving callers a disposed-object error
        // instead of a null dereference.
        throw new Autodesk.Revit.Proxy.Exceptions.InvalidObjectExceptionProxy(new Autodesk.Revit.Proxy.Exceptions.FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\API\\RevitAPIUI\\Objects\\APIExternalEvent.cpp", 316, "Autodesk::Revit::UI::ExternalEvent::getValidObject"), "Cannot access disposed object of type ExternalEvent.");
      }
      // Keeps this proxy alive until the pointer is returned, since the finalizer may release the
      // owned object.
      GC.KeepAlive(this);
      return valid;
    }

    internal unsafe global::Native.ExternalEvent* getNativeObjectAsExternalEvent()
    {
      return getValidObject();
    }

    /// \cond HIDE_FROM_API_REFERENCE
    /// <summary>
    /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
    /// </summary>
    /// <param name="disposing">If true, handle explicit disposing by deleting free stored resources.</param>
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      // On explicit disposal the weak handle, a managed object, is disposed too; the finalizer
      // path skips it because that handle may already be finalized.
      if (disposing)
      {
        try
        {
          ReleaseUnmanagedResources(true);
        }
        finally
        {
          // Runs even if releasing the unmanaged resources throws, so the weak pointer is never
          // left behind.
          m_wpRefObject.Dispose();
        }
      }
      else
      {
        ReleaseUnmanagedResources(false);
      }
    }
    /// \endcond

    /// <summary>
    /// Explicitly cleans up this ExternalEvent and releases any garbage-collected references.  
    /// Your code should call this method when it is finished using the ExternalEvent.  
    /// </summary>
    public void Dispose()
    {
      // Finalization is suppressed only after disposal succeeds; if Dispose(true) throws, the
      // finalizer still runs later.
      Dispose(true);
      GC.SuppressFinalize(this);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Weak pointer to the C++ object described by this proxy.
    /// </summary>
    private readonly WeakNativeHandle m_wpRefObject;

    /// <summary>
    /// Strong pointer to the C++ object described by this proxy, if owner.
    /// </summary>
    private unsafe global::Native.ExternalEvent* m_pOwnedObject;
  }
}
