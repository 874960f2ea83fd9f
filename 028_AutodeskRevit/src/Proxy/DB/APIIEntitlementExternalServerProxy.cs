/*
 * Registers a bridge creator for IEntitlementExternalServerBase in MapOfBridgeCreators, and
 * supplies a native wrapper whose Dispose calls its own release hook before the base class
 * disposal.
 */
namespace Autodesk.Revit.Proxy.DB
{
    internal class IEntitlementExternalServerBridgeCreator : global::InterfaceBridgeCreator
    {
        /// <summary>
        /// Holds the most recently created creator; calling create again overwrites it.
        /// </summary>
        private static IEntitlementExternalServerBridgeCreator s_bridgeCreator;
        public static void create()
        {
            s_bridgeCreator = new IEntitlementExternalServerBridgeCreator();
        }
        /// <summary>
        /// Private, so instances come only from create, and registration happens in the
        /// constructor.
        /// </summary>
        private IEntitlementExternalServerBridgeCreator()
        {
            global::MapOfBridgeCreators.@add(typeof(IEntitlementExternalServerBase), this);
        }
    }
    internal class IEntitlementExternalServerNativeWrapper : Autodesk.Revit.Proxy.DB.ExternalService.IExternalServerNativeWrapper, IEntitlementExternalServerBase
    {
        protected virtual void ReleaseUnmanagedResources([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {}
        /// <summary>
        /// The release hook runs inside try and base.Dispose runs in finally with the unchanged
        /// flag, so the base class is always disposed.
        /// </summary>
        protected override void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    ReleaseUnmanagedResources(true);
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
                    ReleaseUnmanagedResources(false);
                }
                finally
                {
                    base.Dispose(false);
                }
            }
        }
    }
}
