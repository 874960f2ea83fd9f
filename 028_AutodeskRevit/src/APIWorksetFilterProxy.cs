/*
 * Provides checked access to a native WorksetFilter that is either owned by WorksetFilterProxy or
 * reached weakly through WorksetFilterWeakHandle. The handle resolves its weak pointer through
 * Module1.mdy and frees it through Module1.kvz. The proxy checks the owned pointer first and falls
 * back to the handle. Dispose(true) calls ReleaseUnmanagedResources and then disposes the handle.
 */
using System;
namespace Autodesk.Revit
{
    internal class WorksetFilterWeakHandle : System.IDisposable
    {
        private unsafe WorksetFilterWeakPointer* m_weakPtr;
        internal unsafe bool isValid()
        {
            // False when the weak pointer is gone or Module1.mdy no longer yields a target.
            return m_weakPtr != null && Module1.mdy((ProxyLink*)m_weakPtr) != null;
        }
        internal unsafe Native.WorksetFilter* getValidPtr()
        {
            // Resolution is bracketed by validation of the weak pointer and of the resolved
            // WorksetFilter.
            Module1.validateManagedInstance((void*)m_weakPtr);
            Native.WorksetFilter* h = (Native.WorksetFilter*)Module1.mdy((ProxyLink*)m_weakPtr);
            Module1.validateNativeInstance((void*)h);
            System.GC.KeepAlive(this);
            return h;
        }
        private unsafe void deleteWeakPointer()
        {
            try
            {
                // Module1.kvz is only called on a non-null pointer, and the field is cleared in
                // the finally regardless.
                WorksetFilterWeakPointer* h = m_weakPtr;
                if (h != null)
                {
                    void* n = Module1.kvz(h, 1u);
                }
            }
            finally
            {
                m_weakPtr = null;
            }
        }
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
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
            Dispose(true);
            System.GC.SuppressFinalize(this);
            System.GC.KeepAlive(this);
        }
    }
}
namespace Autodesk.Revit.Proxy.DB
{
    internal partial class WorksetFilterProxy : System.IDisposable
    {
        /// <summary>
        /// Fallback source of the native WorksetFilter when nothing is owned.
        /// </summary>
        protected readonly Autodesk.Revit.WorksetFilterWeakHandle m_wpRefObject;
        /// <summary>
        /// When non-null, this pointer is used directly and the weak handle is not consulted.
        /// </summary>
        protected unsafe global::Native.WorksetFilter* m_pOwnedObject;
        public unsafe bool IsValidObject
        {
            [return:System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]get
            {
                bool h;
                // Ownership alone makes the object valid; otherwise validity depends on the weak
                // target.
                if (m_pOwnedObject != null)
                {
                    h = true;
                }
                else
                {
                    h = m_wpRefObject.isValid();
                }
                System.GC.KeepAlive(this);
                return h;
            }
        }
        /// <summary>
        /// Throws InvalidObjectExceptionProxy when neither the owned pointer nor the weak handle
        /// produces a WorksetFilter.
        /// </summary>
        protected unsafe global::Native.WorksetFilter* getValidObject()
        {
            global::Native.WorksetFilter* h;
            global::Native.WorksetFilter* n = m_pOwnedObject;
            if (n != null)
            {
                h = n;
            }
            else
            {
                h = m_wpRefObject.getValidPtr();
            }
            if (h == null)
            {
                throw new Autodesk.Revit.Proxy.Exceptions.InvalidObjectExceptionProxy(new Autodesk.Revit.Proxy.Exceptions.FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Revit\\PersistenceDBAPI\\gensrc\\APIFilteredWorksetCollectorProxy.cpp", 629, "Autodesk::Revit::Proxy::DB::WorksetFilterProxy::getValidObject"), "Cannot access disposed object of type WorksetFilter.");
            }
            System.GC.KeepAlive(this);
            return h;
        }
        internal unsafe global::Native.WorksetFilter* getNativeObjectAsWorksetFilter()
        {
            return getValidObject();
        }
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            // The handle is disposed in the finally, so it is released even when
            // ReleaseUnmanagedResources throws.
            if (disposing)
            {
                try
                {
                    ReleaseUnmanagedResources(true);
                }
                finally
                {
                    ((System.IDisposable)m_wpRefObject).Dispose();
                }
            }
            else
            {
                // The false path releases only native resources.
                ReleaseUnmanagedResources(false);
            }
        }
        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
            System.GC.KeepAlive(this);
        }
    }
}
