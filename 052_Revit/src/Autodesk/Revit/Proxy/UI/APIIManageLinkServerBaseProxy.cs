/*
 * Registers a bridge creator for IManageLinkServerBaseBase and wraps native manage-link servers.
 * The native pointer is cast to IExternalDataManagerServer and handed to
 * IExternalDataManagerServerNativeWrapper, which handles the rest of the lifetime. Disposal goes
 * from this class down through each base, with every level calling its base in a finally.
 */
using System.Runtime.InteropServices;
using Autodesk.Revit.Proxy.DB.ExternalService;
using Autodesk.Revit.Proxy.DB;
namespace Autodesk.Revit.Proxy.UI
{
    internal class IManageLinkServerBaseBridgeCreator : InterfaceBridgeCreator
    {
        /// <summary>
        /// Keeps the registered creator reachable for as long as the type is loaded.
        /// </summary>
        private static IManageLinkServerBaseBridgeCreator s_bridgeCreator;
        public static void create()
        {
            // Each call builds a new creator, which registers itself again.
            s_bridgeCreator = new IManageLinkServerBaseBridgeCreator();
        }
        private IManageLinkServerBaseBridgeCreator()
        {
            // Keyed by the interface type so a lookup for IManageLinkServerBaseBase finds this
            // creator.
            global::MapOfBridgeCreators.@add(typeof(IManageLinkServerBaseBase), this);
        }
        static IManageLinkServerBaseBridgeCreator()
        {
        }
    }
    internal class IManageLinkServerBaseNativeWrapper : IExternalDataManagerServerNativeWrapper, IManageLinkServerBaseBase
    {
        /// <summary>
        /// The owned flag passes to the base wrapper unchanged and decides whether the native
        /// server is released.
        /// </summary>
        internal unsafe IManageLinkServerBaseNativeWrapper(global::IManageLinkServerBase* @object, [MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool owned)
            : base((global::IExternalDataManagerServer*)@object, owned)
        {
        }
        internal unsafe IManageLinkServerBaseNativeWrapper(global::IManageLinkServerBase* @object)
            : base((global::IExternalDataManagerServer*)@object)
        {
        }
        /// <summary>
        /// C# chains finalizers, so the base wrappers' finalizers also run after this empty
        /// release.
        /// </summary>
        ~IManageLinkServerBaseNativeWrapper() { ReleaseUnmanagedResources(disposing: false); }
        protected virtual void ReleaseUnmanagedResources([MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
        }
        /// <summary>
        /// Nothing is released at this level, so both branches in effect forward the flag to
        /// IExternalDataManagerServerNativeWrapper.Dispose.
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
