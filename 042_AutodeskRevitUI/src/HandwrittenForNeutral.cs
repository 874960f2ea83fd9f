using System;
using System.Runtime.InteropServices;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.Proxy;
using Autodesk.Revit.Proxy.UI;

namespace Autodesk.Revit.UI
{
  #region RevitCommandId
  /// <summary>
  /// Identifies a Revit command by its name and id.
  /// </summary>
  public partial class RevitCommandId : IDisposable
  {
    /// \cond HIDE_FROM_API_REFERENCE
    /// <summary>
    /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
    /// </summary>
    /// <param name="disposing">If true, handle explicit disposing by deleting free stored resources.</param>
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      // Only the explicit path releases the proxy, because on the finalizer thread the proxy may
      // already be finalized.
      if (disposing)
      {
        ReleaseUnmanagedResources(true);
      }
      else
      {
        ReleaseUnmanagedResources(false);
      }
    }
    /// \endcond
    /// <summary>
    /// Explicitly cleans up this RevitCommandId and releases any garbage-collected references.
    /// Your code should call this method when it is finished using the RevitCommandId.
    /// </summary>
    public void Dispose()
    {
      Dispose(true);

      GC.SuppressFinalize(this);
      GC.KeepAlive(this);
    }

    internal RevitCommandId(Object proxy)
    {
      // An object that is not a RevitCommandIdProxy leaves m_proxy null, and IsValidObject then
      // throws.
      this.m_proxy = proxy as RevitCommandIdProxy;
    }
    internal RevitCommandId(string name, UInt32 id)
    {
      // This wrapper disposes the proxy it creates, as it does one passed to the other
      // constructor.
      this.m_proxy = RevitCommandIdProxy.Create(name, id);
      // Keeps the object reachable until the proxy field is set.
      GC.KeepAlive(this);
    }

    internal RevitCommandIdProxy getProxy()
    {
      return this.m_proxy;
    }

    internal RevitCommandIdProxy getProxyAsRevitCommandIdProxy()
    {
      return this.getProxy();
    }

    /// \cond HIDE_FROM_API_REFERENCE
    protected virtual void ReleaseUnmanagedResources([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      if (disposing)
      {
        RevitCommandIdProxy proxy = this.m_proxy;
        // Guarded so disposal after a failed cast does not throw.
        if (proxy != null) ((IDisposable)proxy).Dispose();
      }
      GC.KeepAlive(this);
    }
    /// \endcond

    #region Properties

    /// <summary>
    /// Returns true when the object is valid.
    /// </summary>
    public bool IsValidObject
    {
      [return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
      get
      {
        // Validity is decided by the proxy alone; a null proxy throws rather than reporting false.
        bool ret = this.getProxyAsRevitCommandIdProxy().IsValidObject;
        GC.KeepAlive(this);
        return ret;
      }
    }

    #endregion

    internal RevitCommandIdProxy m_proxy;
  }
  #endregion

  /// \cond HIDE_FROM_API_REFERENCE
  /// <summary>
  /// Wraps the native context menu manager.
  /// </summary>
  internal class ContextMenuManager : IDisposable
  {
    /// \cond HIDE_FROM_API_REFERENCE
    /// <summary>
    /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
    /// </summary>
    /// <param name="disposing">If true, handle explicit disposing by deleting free stored resources.</param>
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      if (disposing)
      {
        ReleaseUnmanagedResources(true);
      }
      else
      {
        ReleaseUnmanagedResources(false);
      }
    }
    /// \endcond
    /// <summary>
    /// Explicitly cleans up this ContextMenuManager and releases any garbage-collected references.
    /// Your code should call this method when it is finished using the ContextMenuManager.
    /// </summary>
    public void Dispose()
    {
      Dispose(true);

      GC.SuppressFinalize(this);
      GC.KeepAlive(this);
    }

      internal ContextMenuManager(Object proxy)
    {
      // A failed cast leaves m_proxy null, as in RevitCommandId.
      this.m_proxy = proxy as ContextMenuManagerProxy;
    }
    internal ContextMenuManager()
    {
        // The manager is created when this constructor runs, and its lifetime follows this
        // wrapper's Dispose.
        this.m_proxy = ContextMenuManagerProxy.Create();
        GC.KeepAlive(this);
    }

    internal ContextMenuManagerProxy getProxy()
    {
      return this.m_proxy;
    }

    internal ContextMenuManagerProxy getProxyAsContextMenuManagerProxy()
    {
      return this.getProxy();
    }

    /// \cond HIDE_FROM_API_REFERENCE
    protected virtual void ReleaseUnmanagedResources([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      if (disposing)
      {
        ContextMenuManagerProxy proxy = this.m_proxy;
        // Releases only on explicit disposal; the finalizer path leaves the proxy to its own
        // finalizer.
        if (proxy != null) ((IDisposable)proxy).Dispose();
      }
      GC.KeepAlive(this);
    }
    /// \endcond

    #region Properties

    /// <summary>
    /// Returns true when the object is valid.
    /// </summary>
    public bool IsValidObject
    {
      [return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
      get
      {
        bool ret = this.getProxyAsContextMenuManagerProxy().IsValidObject;
        GC.KeepAlive(this);
        return ret;
      }
    }

    #endregion

    internal ContextMenuManagerProxy m_proxy;
  }
  /// \endcond
}
