using System;
using System.Runtime.InteropServices;

using Autodesk.Revit.Proxy;

namespace Autodesk.Revit
{
  /// <summary>
  /// Holds a weak pointer to a native ExternalEvent object.
  /// </summary>
  internal class WeakNativeHandle : IDisposable
  {
    /// <summary>
    /// Gets a valid pointer to the native object after validating the weak pointer and its target.
    /// </summary>
    internal unsafe global::Native.ExternalEvent* getValidPtr()
    {
      // The weak pointer itself is checked first, then the object it links to, so a released
      // handle and a destroyed native target are reported separately.
      ProxyUtil.validateManagedInstance((void*)m_weakPtr);
      global::Native.ExternalEvent* ptr = (global::Native.ExternalEvent*)ProxyUtil.getLinkedObject((ProxyLink*)m_weakPtr);
      ProxyUtil.validateNativeInstance((void*)ptr);
      // Keeps this wrapper reachable until the pointer has been read, so the finalizer cannot
      // destroy the weak pointer mid-call.
      GC.KeepAlive(this);
      return ptr;
    }

    private unsafe void deleteWeakPointer()
    {
      try
      {
        // Copied to a local so the null check and the destroy act on the same value.
        NativeWeakRef* ptr = m_weakPtr;
        if (ptr != null)
        {
          ProxyUtil.destroyWeakPointer(ptr, 1u);
        }
      }
      finally
      {
        // Cleared even when destroying throws, so a second Dispose finds null and does nothing.
        m_weakPtr = null;
      }
    }

    /// \cond HIDE_FROM_API_REFERENCE
    /// <summary>
    /// Releases the weak pointer.
    /// </summary>
    /// <param name="disposing">True when called from Dispose, false when called from the finalizer.</param>
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      deleteWeakPointer();
    }
    /// \endcond

    /// <summary>
    /// Releases the weak pointer to the native object.
    /// </summary>
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Weak pointer to the native object.
    /// </summary>
    private unsafe NativeWeakRef* m_weakPtr;
  }
}
