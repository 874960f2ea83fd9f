/*
 * Holds a native LightDistribution either as an owned pointer or through a weak reference object,
 * and hands it to managed code through getValidObject. That method throws
 * InvalidObjectExceptionProxy once neither path gives a pointer.
 * HemisphericalLightDistributionProxy builds on this by casting its native pointer to
 * LightDistribution. It can also get a new native object from Module1.oly, either with no input or
 * from another proxy's object, and marks those results as owned. Disposal runs from the most
 * derived class down: each level releases its own part and then calls base.Dispose in a finally,
 * so the base level still runs when a derived step throws.
 */
using System;
using System.Runtime.InteropServices;
using Autodesk.Revit.Proxy.DB.Lighting;
using Autodesk.Revit.Proxy.DB;
using Autodesk.Revit.Proxy.Exceptions;
namespace Autodesk.Revit
{
    internal partial class LightDistributionWeakRef : IDisposable
    {
        /// <summary>
        /// Weak pointer that deletion hands to Module1.ppj; null after deletion, so a second
        /// deletion makes no call.
        /// </summary>
        private unsafe global::LightDistributionWeakPointer* m_weakPtr;
        ~LightDistributionWeakRef() { deleteWeakPointer(); }
        /// <summary>
        /// The finally clears the field even if Module1.ppj throws, so the same pointer is never
        /// passed twice.
        /// </summary>
        private unsafe void deleteWeakPointer()
        {
            try
            {
                global::LightDistributionWeakPointer* weak = m_weakPtr;
                if (weak != null)
                {
                    global::Module1.ppj(weak, 1u);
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
            // Suppressing the finalizer is correct because the weak pointer is already deleted.
            global::System.GC.SuppressFinalize(this);
            global::System.GC.KeepAlive(this);
        }
    }
}
namespace Autodesk.Revit.Proxy.DB.Lighting
{
    internal partial class LightDistributionProxy : IDisposable
    {
        /// <summary>
        /// Weak reference consulted whenever m_pOwnedObject is null; explicit disposal of the proxy
        /// disposes it too.
        /// </summary>
        protected readonly Autodesk.Revit.LightDistributionWeakRef m_wpRefObject;
        /// <summary>
        /// Owned native object; null when the proxy only observes the object through the weak
        /// reference.
        /// </summary>
        protected unsafe global::LightDistribution* m_pOwnedObject;
        ~LightDistributionProxy() { ReleaseUnmanagedResources(disposing: false); }
        public unsafe bool IsValidObject
        {
            [return: MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                bool v;
                // Owning the pointer is enough to count as valid; otherwise validity comes from
                // the weak reference.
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
        /// The owned pointer wins; the weak reference is asked only when there is none, and a null
        /// from both is turned into InvalidObjectExceptionProxy.
        /// </summary>
        protected unsafe global::LightDistribution* getValidObject()
        {
            global::LightDistribution* p = m_pOwnedObject;
            if (p == null)
            {
                p = m_wpRefObject.getValidPtr();
            }
            if (p == null)
            {
                throw new InvalidObjectExceptionProxy(new FunctionIdProxy("F:\\Ship_5_0\\2026_px64\\Source\\Essentials\\EssentialsDBAPI\\gensrc\\APILightDistributionProxy.cpp", 91, "Autodesk::Revit::Proxy::DB::Lighting::LightDistributionProxy::getValidObject"), "Cannot access disposed object of type LightDistribution.");
            }
            global::System.GC.KeepAlive(this);
            return p;
        }
        internal unsafe global::LightDistribution* getNativeObjectAsLightDistribution()
        {
            return getValidObject();
        }
        protected virtual void Dispose([MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            // Explicit disposal releases the owned object first, then disposes the weak reference
            // in a finally so it goes even if the release throws. The finalizer path releases only
            // the owned object.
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
            Dispose(disposing: true);
            global::System.GC.SuppressFinalize(this);
            global::System.GC.KeepAlive(this);
        }
    }
    internal partial class HemisphericalLightDistributionProxy : LightDistributionProxy
    {
        /// <summary>
        /// The owned flag is passed to LightDistributionProxy unchanged, so whether the native
        /// object is ever released depends on the caller.
        /// </summary>
        internal unsafe HemisphericalLightDistributionProxy(global::HemisphericalLightDistribution* @object, [MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool owned)
            : base((global::LightDistribution*)@object, owned)
        {
        }
        internal unsafe HemisphericalLightDistributionProxy(global::HemisphericalLightDistribution* @object)
            : base((global::LightDistribution*)@object)
        {
        }
        /// <summary>
        /// getNativeObjectAsHemisphericalLightDistribution throws if other is already disposed, so
        /// copying a disposed proxy fails before Module1.oly runs. The new native object is marked
        /// as owned.
        /// </summary>
        internal unsafe HemisphericalLightDistributionProxy(HemisphericalLightDistributionProxy other)
            : base((global::LightDistribution*)global::Module1.oly(other.getNativeObjectAsHemisphericalLightDistribution()), true)
        {
        }
        /// <summary>
        /// The object built by Module1.oly with no input is owned by this proxy.
        /// </summary>
        internal unsafe HemisphericalLightDistributionProxy()
            : base((global::LightDistribution*)global::Module1.oly(), true)
        {
        }
        /// <summary>
        /// C# chains finalizers, so after this empty release the LightDistributionProxy finalizer
        /// runs as well.
        /// </summary>
        ~HemisphericalLightDistributionProxy() { ReleaseUnmanagedResources(disposing: false); }
        internal virtual void ReleaseUnmanagedResources([MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
        }
        /// <summary>
        /// ReleaseUnmanagedResources at this level is empty, so both branches in effect forward the
        /// same flag to LightDistributionProxy.Dispose.
        /// </summary>
        protected override void Dispose([MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    ReleaseUnmanagedResources(disposing: true);
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                try
                {
                    ReleaseUnmanagedResources(disposing: false);
                }
                finally
                {
                    base.Dispose(false);
                }
            }
        }
    }
}
