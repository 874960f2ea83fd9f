/*
 * Wraps a ContextMenuManagerProxy held in m_proxy, reports whether it is still valid, and releases
 * it through the standard dispose pattern. Dispose() calls Dispose(true), which calls
 * ReleaseUnmanagedResources(true) to dispose the proxy. The finalizer calls Dispose(false), which
 * leaves the proxy alone.
 */
using System;

namespace Autodesk.Revit.UI
{
    internal class ContextMenuManager : IDisposable
    {

      internal Autodesk.Revit.Proxy.UI.ContextMenuManagerProxy m_proxy;

      /// <summary>
      /// Constructor.
      /// </summary>
      /// <param name="proxy">The proxy that wraps the native object</param>
      internal ContextMenuManager(object proxy)
      {
        // The as cast leaves m_proxy null when the argument is null or of another type; disposal
        // then skips it, but IsValidObject throws.
        m_proxy = proxy as Autodesk.Revit.Proxy.UI.ContextMenuManagerProxy;
      }

      internal ContextMenuManager()
      {
        m_proxy = Module1.mqd();
        GC.KeepAlive(this);
      }

      ~ContextMenuManager() { Dispose(false); }
      protected virtual void ReleaseUnmanagedResources(bool disposing)
      {
        if (disposing)
        {
          m_proxy?.Dispose();
        }

        GC.KeepAlive(this);
      }

            /// <summary> 
            /// Determine if this instance is still valid
            /// </summary>

            public bool IsValidObject
            {
                get
                {
                    bool isValidObject = getProxyAsContextMenuManagerProxy().IsValidObject;
                    // KeepAlive keeps this wrapper reachable until the proxy call returns, so the
                    // finalizer cannot run during it.
                    GC.KeepAlive(this);
                    return isValidObject;
                }
            }

      #region IDisposable Members

      internal Autodesk.Revit.Proxy.UI.ContextMenuManagerProxy getProxy()
      {
        return m_proxy;
      }

      internal Autodesk.Revit.Proxy.UI.ContextMenuManagerProxy getProxyAsContextMenuManagerProxy()
      {
        return getProxy();
      }

      protected virtual void Dispose(bool disposing)
      {
        if( disposing )
        {
          ReleaseUnmanagedResources(true);
        }
        else {
          ReleaseUnmanagedResources(false);
        }
      }

      public void Dispose()
      {
        Dispose(true);
        // Stops the finalizer from running, since the proxy is already released.
        System.GC.SuppressFinalize(this);
        GC.KeepAlive(this);
      }

      #endregion IDisposable Members
    }
}
