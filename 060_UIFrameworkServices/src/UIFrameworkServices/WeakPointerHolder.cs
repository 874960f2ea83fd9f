/*
 * Holds a native pointer to a weak pointer target, starting null; every dispose or cleanup path
 * goes through deleteWeakPointer, and member access returns what getValidPtr yields.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Native.Layouts;

namespace UIFrameworkServices;

internal partial class WeakPointerHolder : IDisposable
{
    private unsafe WeakPointerTarget* m_weakPtr;

    internal unsafe WeakPointerHolder()
    {
        m_weakPtr = null;
    }

    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            deleteWeakPointer();
        }
        else
        {
            deleteWeakPointer();
        }
    }

    public void Dispose()
    {
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
        GC.KeepAlive(this);
    }

    private void releaseUnmanagedResources()
    {
        deleteWeakPointer();
    }

    private void cleanUpUnmanaged()
    {
        deleteWeakPointer();
    }

    /// <summary>
    /// The pointer is passed to Module1.buf only when set, and the finally block nulls it even if
    /// that call throws, so repeated Dispose calls never hand the same pointer over twice.
    /// </summary>
    private unsafe void deleteWeakPointer()
    {
        try
        {
            WeakPointerTarget* ptr = m_weakPtr;
            if (ptr != null)
            {
                Module1.buf(ptr, 1u);
            }
        }
        finally
        {
            m_weakPtr = null;
        }
    }

    [SpecialName]
    internal unsafe ParametersProvider* op_MemberSelection()
    {
        return getValidPtr();
    }
}
