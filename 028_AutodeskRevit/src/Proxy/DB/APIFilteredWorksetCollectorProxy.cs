/*
 * Wraps the native workset collector and its two iterators for managed use. The iterator proxies
 * always own their native object: the constructor takes the pointer, and disposal destroys it or
 * defers it to a hospice. FilteredWorksetCollectorProxy can instead reach a collector through
 * FilteredWorksetCollectorWeakHandle. That handle's assign method links a freshly allocated weak
 * pointer block to the collector. Accessors throw InvalidObjectExceptionProxy once the native
 * object is gone.
 */
using System;
namespace Autodesk.Revit.Proxy.DB
{
    /// <summary>
    /// Has no weak handle, so validity depends on the owned pointer alone.
    /// </summary>
    internal class FilteredWorksetIdIteratorProxy : System.IDisposable
    {
        protected unsafe global::FilteredWorksetIdIterator* m_pOwnedObject;
        /// <summary>
        /// Ownership of the native iterator passes to this proxy. A null argument throws
        /// ArgumentNullExceptionProxy naming "object", with nothing to release, since the field is
        /// then null.
        /// </summary>
        internal unsafe FilteredWorksetIdIteratorProxy(global::FilteredWorksetIdIterator* @object)
        {
            m_pOwnedObject = @object;
            if (@object == null)
            {
                throw new Autodesk.Revit.Proxy.Exceptions.ArgumentNullExceptionProxy(new Autodesk.Revit.Proxy.Exceptions.FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Revit\\PersistenceDBAPI\\gensrc\\APIFilteredWorksetCollectorProxy.cpp", 34, "Autodesk::Revit::Proxy::DB::FilteredWorksetIdIteratorProxy::FilteredWorksetIdIteratorProxy"), "object");
            }
        }
        /// <summary>
        /// With disposing true, Module1.mcs and a 16-byte delete destroy the iterator at once.
        /// Otherwise the iterator goes to the hospice through Module1.kyh when Module1.mjc gives
        /// one. Failing that, it is destroyed inline if Module1.mjb() is true. The field is nulled
        /// afterwards in every case.
        /// </summary>
        internal virtual unsafe void ReleaseUnmanagedResources([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            global::FilteredWorksetIdIterator* h = m_pOwnedObject;
            if (h != null)
            {
                global::FilteredWorksetIdIterator* n;
                if (disposing)
                {
                    global::FilteredWorksetIdIterator* p = h;
                    // The same mcs and delete pair appears in the mjb branch and must change with
                    // it.
                    global::Module1.mcs(p);
                    global::Module1.delete((void*)p, 16uL);
                }
                else if (global::Module1.mjc() != null)
                {
                    // The hospice takes over the iterator, so it is not destroyed on this path.
                    global::DiscardedObjectsHospice* r = global::Module1.mcd(global::Module1.mjc());
                    h = m_pOwnedObject;
                    global::Module1.kyh(r, h);
                }
                else if (global::Module1.mjb())
                {
                    h = m_pOwnedObject;
                    n = h;
                    if (n != null)
                    {
                        global::Module1.mcs(n);
                        global::Module1.delete((void*)n, 16uL);
                    }
                }
                m_pOwnedObject = null;
            }
        }
        /// <summary>
        /// There is no fallback source here: a released iterator always throws
        /// InvalidObjectExceptionProxy.
        /// </summary>
        protected unsafe global::FilteredWorksetIdIterator* getValidObject()
        {
            global::FilteredWorksetIdIterator* h = m_pOwnedObject;
            if (h == null)
            {
                throw new Autodesk.Revit.Proxy.Exceptions.InvalidObjectExceptionProxy(new Autodesk.Revit.Proxy.Exceptions.FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Revit\\PersistenceDBAPI\\gensrc\\APIFilteredWorksetCollectorProxy.cpp", 142, "Autodesk::Revit::Proxy::DB::FilteredWorksetIdIteratorProxy::getValidObject"), "Cannot access disposed object of type FilteredWorksetIdIterator.");
            }
            return h;
        }
        internal unsafe global::FilteredWorksetIdIterator* getNativeObjectAsFilteredWorksetIdIterator()
        {
            return getValidObject();
        }
        /// <summary>
        /// Without a weak handle there is nothing to dispose after release, so both branches just
        /// pass the flag through.
        /// </summary>
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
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
        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
            System.GC.KeepAlive(this);
        }
    }
    /// <summary>
    /// Owning proxy for a native FilteredWorksetIterator, built the same way as
    /// FilteredWorksetIdIteratorProxy.
    /// </summary>
    internal class FilteredWorksetIteratorProxy : System.IDisposable
    {
        protected unsafe global::FilteredWorksetIterator* m_pOwnedObject;
        /// <summary>
        /// Stores the pointer before the null check. A null argument leaves the field null and
        /// throws ArgumentNullExceptionProxy.
        /// </summary>
        internal unsafe FilteredWorksetIteratorProxy(global::FilteredWorksetIterator* @object)
        {
            m_pOwnedObject = @object;
            if (@object == null)
            {
                throw new Autodesk.Revit.Proxy.Exceptions.ArgumentNullExceptionProxy(new Autodesk.Revit.Proxy.Exceptions.FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Revit\\PersistenceDBAPI\\gensrc\\APIFilteredWorksetCollectorProxy.cpp", 158, "Autodesk::Revit::Proxy::DB::FilteredWorksetIteratorProxy::FilteredWorksetIteratorProxy"), "object");
            }
        }
        /// <summary>
        /// Destroys with Module1.mct and a 16-byte delete when disposing is true. Otherwise it
        /// defers to the hospice through Module1.kyj, or destroys inline when Module1.mjb() is
        /// true, and then always clears the field.
        /// </summary>
        internal virtual unsafe void ReleaseUnmanagedResources([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            global::FilteredWorksetIterator* h = m_pOwnedObject;
            if (h != null)
            {
                global::FilteredWorksetIterator* n;
                if (disposing)
                {
                    global::FilteredWorksetIterator* p = h;
                    global::Module1.mct(p);
                    global::Module1.delete((void*)p, 16uL);
                }
                else if (global::Module1.mjc() != null)
                {
                    global::DiscardedObjectsHospice* r = global::Module1.mcd(global::Module1.mjc());
                    h = m_pOwnedObject;
                    global::Module1.kyj(r, h);
                }
                else if (global::Module1.mjb())
                {
                    h = m_pOwnedObject;
                    n = h;
                    if (n != null)
                    {
                        global::Module1.mct(n);
                        global::Module1.delete((void*)n, 16uL);
                    }
                }
                m_pOwnedObject = null;
            }
        }
        /// <summary>
        /// Returns the owned iterator, or throws once it has been released.
        /// </summary>
        protected unsafe global::FilteredWorksetIterator* getValidObject()
        {
            global::FilteredWorksetIterator* h = m_pOwnedObject;
            if (h == null)
            {
                throw new Autodesk.Revit.Proxy.Exceptions.InvalidObjectExceptionProxy(new Autodesk.Revit.Proxy.Exceptions.FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Revit\\PersistenceDBAPI\\gensrc\\APIFilteredWorksetCollectorProxy.cpp", 266, "Autodesk::Revit::Proxy::DB::FilteredWorksetIteratorProxy::getValidObject"), "Cannot access disposed object of type FilteredWorksetIterator.");
            }
            return h;
        }
        internal unsafe global::FilteredWorksetIterator* getNativeObjectAsFilteredWorksetIterator()
        {
            return getValidObject();
        }
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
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
        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
            System.GC.KeepAlive(this);
        }
    }
}
namespace Autodesk.Revit
{
    /// <summary>
    /// Weak link to a native FilteredWorksetCollector. Unlike the other handles it can be pointed
    /// at a target through assign.
    /// </summary>
    internal class FilteredWorksetCollectorWeakHandle : System.IDisposable
    {
        /// <summary>
        /// Owned 8-byte block that assign creates and deleteWeakPointer frees through Module1.kwa.
        /// </summary>
        private unsafe FilteredWorksetCollectorWeakPointer* m_weakPtr;
        internal unsafe bool isValid()
        {
            return m_weakPtr != null && Module1.mdy((ProxyLink*)m_weakPtr) != null;
        }
        /// <summary>
        /// Starts unassigned, so isValid is false until assign succeeds.
        /// </summary>
        internal unsafe FilteredWorksetCollectorWeakHandle()
        {
            m_weakPtr = null;
        }
        /// <summary>
        /// Replaces any previous link with a new 8-byte block tied to pObject. For example, a null
        /// pObject still gets a block, but Module1.med receives null instead of the result of
        /// Module1.mec.
        /// </summary>
        internal unsafe void assign(Native.FilteredWorksetCollector* pObject)
        {
            // The old block is freed first, so m_weakPtr is null while the new one is being built.
            deleteWeakPointer();
            FilteredWorksetCollectorWeakPointer* h = (FilteredWorksetCollectorWeakPointer*)Module1.@new(8uL);
            // Set only once linking completes, so the finally can tell whether the new block must
            // be freed.
            bool r = false;
            FilteredWorksetCollectorWeakPointer* n;
            try
            {
                if (h != null)
                {
                    ReferenceableClass* p;
                    // Module1.mec is only called for a non-null target.
                    if (pObject != null)
                    {
                        p = Module1.mec((ReferenceableClass*)pObject);
                    }
                    else
                    {
                        p = null;
                    }
                    Module1.med((ProxyLink*)h, p);
                    n = h;
                    r = true;
                }
                else
                {
                    n = null;
                    r = true;
                }
            }
            finally
            {
                // If Module1.mec or Module1.med throws, the fresh block is deleted and m_weakPtr
                // stays null from the earlier deleteWeakPointer call.
                if (!r)
                {
                    Module1.delete((void*)h, 8uL);
                }
            }
            // The new block is published only after linking has succeeded.
            m_weakPtr = n;
        }
        /// <summary>
        /// Validates the block, resolves the collector through Module1.mdy, and validates that
        /// result too.
        /// </summary>
        internal unsafe Native.FilteredWorksetCollector* getValidPtr()
        {
            Module1.validateManagedInstance((void*)m_weakPtr);
            Native.FilteredWorksetCollector* h = (Native.FilteredWorksetCollector*)Module1.mdy((ProxyLink*)m_weakPtr);
            Module1.validateNativeInstance((void*)h);
            System.GC.KeepAlive(this);
            return h;
        }
        /// <summary>
        /// Clears m_weakPtr in the finally, so the handle ends up unassigned even if Module1.kwa
        /// throws.
        /// </summary>
        private unsafe void deleteWeakPointer()
        {
            try
            {
                FilteredWorksetCollectorWeakPointer* h = m_weakPtr;
                if (h != null)
                {
                    void* n = Module1.kwa(h, 1u);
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
    /// <summary>
    /// Collector proxy that either owns its native collector or observes one through the weak
    /// handle.
    /// </summary>
    internal class FilteredWorksetCollectorProxy : System.IDisposable
    {
        protected readonly Autodesk.Revit.FilteredWorksetCollectorWeakHandle m_wpRefObject;
        /// <summary>
        /// Preferred over the weak handle while non-null.
        /// </summary>
        protected unsafe global::Native.FilteredWorksetCollector* m_pOwnedObject;
        /// <summary>
        /// Destroys the collector with Module1.mht and a 56-byte delete when disposing is true. On
        /// the false path it uses the hospice through Module1.kyl, or destroys inline if
        /// Module1.mjb() holds. In every case the field is reset.
        /// </summary>
        internal virtual unsafe void ReleaseUnmanagedResources([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            global::Native.FilteredWorksetCollector* h = m_pOwnedObject;
            if (h != null)
            {
                global::Native.FilteredWorksetCollector* n;
                if (disposing)
                {
                    global::Native.FilteredWorksetCollector* p = h;
                    global::Module1.mht(p);
                    // The 56-byte size is repeated in the mjb branch.
                    global::Module1.delete((void*)p, 56uL);
                }
                else if (global::Module1.mjc() != null)
                {
                    global::DiscardedObjectsHospice* r = global::Module1.mcd(global::Module1.mjc());
                    h = m_pOwnedObject;
                    global::Module1.kyl(r, h);
                }
                else if (global::Module1.mjb())
                {
                    h = m_pOwnedObject;
                    n = h;
                    if (n != null)
                    {
                        global::Module1.mht(n);
                        global::Module1.delete((void*)n, 56uL);
                    }
                }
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
        /// Owned collector first, then the weak handle; a null result throws
        /// InvalidObjectExceptionProxy.
        /// </summary>
        protected unsafe global::Native.FilteredWorksetCollector* getValidObject()
        {
            global::Native.FilteredWorksetCollector* h;
            global::Native.FilteredWorksetCollector* n = m_pOwnedObject;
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
                throw new Autodesk.Revit.Proxy.Exceptions.InvalidObjectExceptionProxy(new Autodesk.Revit.Proxy.Exceptions.FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Revit\\PersistenceDBAPI\\gensrc\\APIFilteredWorksetCollectorProxy.cpp", 512, "Autodesk::Revit::Proxy::DB::FilteredWorksetCollectorProxy::getValidObject"), "Cannot access disposed object of type FilteredWorksetCollector.");
            }
            System.GC.KeepAlive(this);
            return h;
        }
        internal unsafe global::Native.FilteredWorksetCollector* getNativeObjectAsFilteredWorksetCollector()
        {
            return getValidObject();
        }
        /// <summary>
        /// Releases the owned collector and then disposes the handle in a finally; the false path
        /// only releases the owned collector.
        /// </summary>
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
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
