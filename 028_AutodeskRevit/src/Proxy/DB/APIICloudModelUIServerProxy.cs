/*
 * Registers a bridge creator for ICloudModelUIServerBase in MapOfBridgeCreators, and supplies a
 * native wrapper whose disposal runs its own release hook before the base class cleanup.
 */
namespace Autodesk.Revit.Proxy.DB
{
    internal class ICloudModelUIServerBridgeCreator : global::InterfaceBridgeCreator
    {
        /// <summary>
        /// Keeps the registered creator referenced; each create call replaces it.
        /// </summary>
        private static ICloudModelUIServerBridgeCreator s_bridgeCreator;
        /// <summary>
        /// Each call builds and registers a new creator instance.
        /// </summary>
        public static void create()
        {
            s_bridgeCreator = new ICloudModelUIServerBridgeCreator();
        }
        private ICloudModelUIServerBridgeCreator()
        {
            global::MapOfBridgeCreators.@add(typeof(ICloudModelUIServerBase), this);
        }
    }
    internal class ICloudModelUIServerNativeWrapper : Autodesk.Revit.Proxy.DB.ExternalService.IExternalServerNativeWrapper, ICloudModelUIServerBase
    {
        protected virtual void ReleaseUnmanagedResources([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {}
        /// <summary>
        /// Runs the release hook first, then base.Dispose in a finally with the same flag, so base
        /// cleanup happens even if the hook throws.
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
