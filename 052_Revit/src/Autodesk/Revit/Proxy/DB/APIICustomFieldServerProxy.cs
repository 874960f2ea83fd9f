/*
 * Registers a bridge creator for ICustomFieldServerBase in MapOfBridgeCreators, and wraps a native
 * custom field server as a managed object. Registration happens only when create is called. The
 * wrapper adds an empty release step in front of IExternalServerNativeWrapper's disposal.
 */
using System.Runtime.InteropServices;
using Autodesk.Revit.Proxy.DB.ExternalService;
using Autodesk.Revit.Proxy.DB;
namespace Autodesk.Revit.Proxy.DB
{
    internal class ICustomFieldServerBridgeCreator : global::InterfaceBridgeCreator
    {
        /// <summary>
        /// Holds the registered instance so it stays reachable after create returns.
        /// </summary>
        private static ICustomFieldServerBridgeCreator s_bridgeCreator;
        public static void create()
        {
            // Each call builds a new instance, and its constructor registers it again; the
            // previous one is no longer held by this field.
            s_bridgeCreator = new ICustomFieldServerBridgeCreator();
        }
        private ICustomFieldServerBridgeCreator()
        {
            // Keyed by the interface type, so lookups by ICustomFieldServerBase find this creator.
            global::MapOfBridgeCreators.@add(typeof(ICustomFieldServerBase), this);
        }
        /// <summary>
        /// An explicit static constructor, even an empty one, stops the type from being marked
        /// beforefieldinit.
        /// </summary>
        static ICustomFieldServerBridgeCreator()
        {
        }
    }
    internal class ICustomFieldServerNativeWrapper : IExternalServerNativeWrapper, ICustomFieldServerBase
    {
        ~ICustomFieldServerNativeWrapper() { ReleaseUnmanagedResources(disposing: false); }
        protected virtual void ReleaseUnmanagedResources([MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
        }
        /// <summary>
        /// Both branches call IExternalServerNativeWrapper.Dispose in a finally, so the base
        /// release still runs if this level's step throws.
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
