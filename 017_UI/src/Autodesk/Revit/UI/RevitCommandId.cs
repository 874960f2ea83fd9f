/*
 * Wraps a RevitCommandIdProxy in m_proxy, built either from an existing proxy object or from a
 * command name and numeric id. IsValidObject reads validity from that proxy. Dispose() disposes
 * it, then suppresses finalization. The finalizer path reaches ReleaseUnmanagedResources(false)
 * and does not touch the proxy.
 */
using System;

namespace Autodesk.Revit.UI
{
    /// <summary>
    /// Provides read-only access to a standard Revit command.
    /// </summary>
    public class RevitCommandId : IDisposable
    {

      internal Autodesk.Revit.Proxy.UI.RevitCommandIdProxy m_proxy;

      /// <summary>
      /// Constructor.
      /// </summary>
      /// <param name="proxy">The proxy that wraps the native object</param>
      internal RevitCommandId(object proxy)
      {
        // A null argument or one of a different type yields a null m_proxy; IsValidObject then
        // throws, while disposal is a no-op.
        m_proxy = proxy as Autodesk.Revit.Proxy.UI.RevitCommandIdProxy;
      }

      internal RevitCommandId(string name, uint id)
      {
        // Creates the proxy by passing the name and id to Module1.mvp.
        m_proxy = Module1.mvp(name, id);
        GC.KeepAlive(this);
      }

      ~RevitCommandId() { Dispose(false); }
      protected virtual void ReleaseUnmanagedResources(bool disposing)
      {
        if (disposing)
        {
          // Only explicit disposal releases the proxy; a null proxy is skipped.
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
                    bool isValidObject = getProxyAsRevitCommandIdProxy().IsValidObject;
                    GC.KeepAlive(this);
                    return isValidObject;
                }
            }

      #region IDisposable Members

      internal Autodesk.Revit.Proxy.UI.RevitCommandIdProxy getProxy()
      {
        return m_proxy;
      }

      internal Autodesk.Revit.Proxy.UI.RevitCommandIdProxy getProxyAsRevitCommandIdProxy()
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
        // Finalization is suppressed only after the release has run.
        System.GC.SuppressFinalize(this);
        GC.KeepAlive(this);
      }

      #endregion IDisposable Members
    }
}
