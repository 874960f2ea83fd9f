/*
 * Lets managed code reach a native TranslationUtility, either by owning it or through a weak link.
 * TranslationUtilityWeakHandle keeps a weak pointer and asks Module1.mdy whether the target still
 * exists. TranslationUtilityProxy holds an owned pointer alongside that handle. Every native
 * access goes through getValidObject, which prefers the owned pointer, falls back to the handle,
 * and throws InvalidObjectExceptionProxy if neither yields an object.
 */
using System;
namespace Autodesk.Revit
{
    internal class TranslationUtilityWeakHandle : System.IDisposable
    {
        private unsafe TranslationUtilityWeakPointer* m_weakPtr;
        internal unsafe bool isValid()
        {
            // A null m_weakPtr short-circuits, so Module1.mdy is only called on a pointer that
            // exists; the result is true while mdy still yields a target.
            return m_weakPtr != null && Module1.mdy((ProxyLink*)m_weakPtr) != null;
        }
        internal unsafe TranslationUtility* getValidPtr()
        {
            // The weak pointer and the target read through it are both passed to validation calls
            // before returning, and getValidObject still checks the result for null.
            Module1.validateManagedInstance((void*)m_weakPtr);
            TranslationUtility* h = (TranslationUtility*)Module1.mdy((ProxyLink*)m_weakPtr);
            Module1.validateNativeInstance((void*)h);
            System.GC.KeepAlive(this);
            return h;
        }
        private unsafe void deleteWeakPointer()
        {
            // The finally clears m_weakPtr even if Module1.kwc throws, so a repeat call sees null
            // and does nothing.
            try
            {
                TranslationUtilityWeakPointer* h = m_weakPtr;
                if (h != null)
                {
                    void* n = Module1.kwc(h, 1u);
                }
            }
            finally
            {
                m_weakPtr = null;
            }
        }
        /// <summary>
        /// Both branches release the weak pointer, so the handle is freed the same way whichever
        /// path disposes of it.
        /// </summary>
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
    internal class TranslationUtilityProxy : System.IDisposable
    {
        protected readonly Autodesk.Revit.TranslationUtilityWeakHandle m_wpRefObject;
        /// <summary>
        /// Native object this proxy owns and must destroy; while non-null it takes precedence over
        /// the weak handle, and it is reset to null once released.
        /// </summary>
        protected unsafe global::TranslationUtility* m_pOwnedObject;
        /// <summary>
        /// With disposing true the owned object is destroyed at once. On the false path it is
        /// handed to the hospice from Module1.mjc if there is one, or destroyed inline if
        /// Module1.mjb() returns true. Otherwise only the field is cleared.
        /// </summary>
        internal virtual unsafe void ReleaseUnmanagedResources([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            global::TranslationUtility* h = m_pOwnedObject;
            if (h != null)
            {
                global::TranslationUtility* n;
                if (disposing)
                {
                    global::TranslationUtility* p = h;
                    // Module1.mch followed by a sized delete of 16 bytes; the mjb branch below
                    // repeats the same pair, so both must change together.
                    global::Module1.mch(p);
                    global::Module1.delete((void*)p, 16uL);
                }
                else if (global::Module1.mjc() != null)
                {
                    global::DiscardedObjectsHospice* r = global::Module1.mcd(global::Module1.mjc());
                    h = m_pOwnedObject;
                    global::Module1.kxx(r, h);
                }
                else if (global::Module1.mjb())
                {
                    h = m_pOwnedObject;
                    n = h;
                    if (n != null)
                    {
                        global::Module1.mch(n);
                        global::Module1.delete((void*)n, 16uL);
                    }
                }
                // Cleared on every path, so a second call returns at once.
                m_pOwnedObject = null;
            }
        }
        public unsafe bool IsValidObject
        {
            [return:System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]get
            {
                bool h;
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
        /// Returns the owned pointer if there is one, else the pointer resolved by the weak handle,
        /// so getNativeObjectAsTranslationUtility never hands out null.
        /// </summary>
        protected unsafe global::TranslationUtility* getValidObject()
        {
            global::TranslationUtility* h;
            global::TranslationUtility* n = m_pOwnedObject;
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
                throw new Autodesk.Revit.Proxy.Exceptions.InvalidObjectExceptionProxy(new Autodesk.Revit.Proxy.Exceptions.FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Revit\\PersistenceDBAPI\\gensrc\\APIDocTranslateUtilProxy.cpp", 99, "Autodesk::Revit::Proxy::DB::TranslationUtilityProxy::getValidObject"), "Cannot access disposed object of type TranslationUtility.");
            }
            System.GC.KeepAlive(this);
            return h;
        }
        internal unsafe global::TranslationUtility* getNativeObjectAsTranslationUtility()
        {
            return getValidObject();
        }
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                // The weak handle is disposed in the finally, so it is released even if destroying
                // the owned object throws.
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
                // Only the owned native object is handled here; m_wpRefObject is a managed object
                // and is left to its own disposal.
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
