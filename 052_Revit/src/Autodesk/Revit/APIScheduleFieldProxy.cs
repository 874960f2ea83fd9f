/*
 * Holds a native ScheduleField, optionally owning it, and always creates a weak reference object
 * to reach it. getValidObject uses the owned pointer first, then the weak reference, and throws
 * InvalidObjectExceptionProxy when neither gives a pointer. Releasing an owned object calls
 * Module1.tfw and Module1.ssa in that order. On the finalizer path the object may instead be
 * handed to Module1.qlg, depending on what Module1.uuh and Module1.uug report. Explicit disposal
 * also disposes the weak reference, while the finalizer path leaves it to the weak reference's own
 * finalizer.
 */
using System;
using System.Runtime.InteropServices;
using Autodesk.Revit.Proxy.DB;
using Autodesk.Revit.DB;
using Autodesk.Revit.Proxy.Exceptions;
namespace Autodesk.Revit
{
    internal partial class ScheduleFieldWeakRef : IDisposable
    {
        /// <summary>
        /// Weak pointer that deletion hands to Module1.ppi; null after deletion, so a second
        /// deletion makes no call.
        /// </summary>
        private unsafe global::ScheduleFieldWeakPointer* m_weakPtr;
        ~ScheduleFieldWeakRef() { deleteWeakPointer(); }
        /// <summary>
        /// Runs Module1.validateManagedInstance on the weak pointer, resolves it through
        /// Module1.sgi and runs Module1.validateNativeInstance on the result; KeepAlive stops this
        /// wrapper from being finalized while the weak pointer is in use.
        /// </summary>
        internal unsafe global::Native.ScheduleField* getValidPtr()
        {
            global::Module1.validateManagedInstance(m_weakPtr);
            global::Native.ScheduleField* p = (global::Native.ScheduleField*)global::Module1.sgi((global::ProxyLink*)m_weakPtr);
            global::Module1.validateNativeInstance(p);
            global::System.GC.KeepAlive(this);
            return p;
        }
        /// <summary>
        /// The finally clears the field even if Module1.ppi throws, so the same pointer is never
        /// handed over twice.
        /// </summary>
        private unsafe void deleteWeakPointer()
        {
            try
            {
                global::ScheduleFieldWeakPointer* weak = m_weakPtr;
                if (weak != null)
                {
                    global::Module1.ppi(weak, 1u);
                }
            }
            finally
            {
                m_weakPtr = null;
            }
        }
        protected virtual void Dispose([MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            deleteWeakPointer();
        }
        public void Dispose()
        {
            Dispose(disposing: true);
            global::System.GC.SuppressFinalize(this);
            global::System.GC.KeepAlive(this);
        }
    }
}
namespace Autodesk.Revit.Proxy.DB
{
    internal class ScheduleFieldProxy : IDisposable
    {
        /// <summary>
        /// The weak reference is built in both cases. Only when owned is true does the proxy also
        /// keep the pointer and later release it. With owned false, the proxy never releases the
        /// native object.
        /// </summary>
        internal unsafe ScheduleFieldProxy(global::Native.ScheduleField* @object, bool owned)
        {
            if (owned)
                m_pOwnedObject = @object;
            m_wpRefObject = new Autodesk.Revit.ScheduleFieldWeakRef(@object);
        }
        protected readonly Autodesk.Revit.ScheduleFieldWeakRef m_wpRefObject;
        protected unsafe global::Native.ScheduleField* m_pOwnedObject;
        ~ScheduleFieldProxy() { ReleaseUnmanagedResources(disposing: false); }
        /// <summary>
        /// Explicit disposal calls Module1.tfw and then Module1.ssa. On the finalizer path, a
        /// non-null Module1.uuh result sends the pointer to Module1.qlg with Module1.spj of that
        /// result. Otherwise the same two calls run only when Module1.uug returns true. If neither
        /// holds, the pointer is dropped without a call.
        /// </summary>
        internal unsafe virtual void ReleaseUnmanagedResources([MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            global::Native.ScheduleField* owned = m_pOwnedObject;
            if (owned != null)
            {
                if (disposing)
                {
                    {
                        global::Native.ScheduleField* p = owned;
                        global::Module1.tfw(p);
                        global::Module1.ssa(p);
                    }
                }
                else if (global::Module1.uuh() != null)
                {
                    global::Module1.qlg(global::Module1.spj(global::Module1.uuh()), m_pOwnedObject);
                }
                else if (global::Module1.uug())
                {
                    owned = m_pOwnedObject;
                    {
                        global::Native.ScheduleField* p = owned;
                        if (p != null)
                        {
                            global::Module1.tfw(p);
                            global::Module1.ssa(p);
                        }
                    }
                }
                // Clearing on every route makes repeated calls, such as Dispose followed by the
                // finalizer, do nothing.
                m_pOwnedObject = null;
            }
        }
        public unsafe bool IsValidObject
        {
            [return: MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                bool v;
                // An owned pointer is treated as valid without asking the weak reference.
                if (m_pOwnedObject != null)
                {
                    v = true;
                }
                else
                {
                    v = m_wpRefObject.isValid();
                }
                global::System.GC.KeepAlive(this);
                return v;
            }
        }
        /// <summary>
        /// A null from both sources means the object was disposed, and callers get
        /// InvalidObjectExceptionProxy instead of a null pointer.
        /// </summary>
        protected unsafe global::Native.ScheduleField* getValidObject()
        {
            global::Native.ScheduleField* p = m_pOwnedObject;
            if (p == null)
            {
                p = m_wpRefObject.getValidPtr();
            }
            if (p == null)
            {
                throw new InvalidObjectExceptionProxy(new FunctionIdProxy("F:\\Ship_5_0\\2026_px64\\Source\\Essentials\\EssentialsDBAPI\\gensrc\\APIScheduleFieldProxy.cpp", 1077, "Autodesk::Revit::Proxy::DB::ScheduleFieldProxy::getValidObject"), "Cannot access disposed object of type ScheduleField.");
            }
            global::System.GC.KeepAlive(this);
            return p;
        }
        internal unsafe global::Native.ScheduleField* getNativeObjectAsScheduleField()
        {
            return getValidObject();
        }
        protected virtual void Dispose([MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            // The weak reference is disposed in a finally so it is released even if releasing the
            // owned object throws; the finalizer path leaves it to its own finalizer.
            if (disposing)
            {
                try
                {
                    ReleaseUnmanagedResources(disposing: true);
                }
                finally
                {
                    m_wpRefObject.Dispose();
                }
            }
            else
            {
                ReleaseUnmanagedResources(disposing: false);
            }
        }
        public void Dispose()
        {
            // SuppressFinalize prevents a second release from the finalizer; KeepAlive holds this
            // instance until the release is done.
            Dispose(disposing: true);
            global::System.GC.SuppressFinalize(this);
            global::System.GC.KeepAlive(this);
        }
    }
}
