/*
 * Registers a bridge creator for IExternalDataManagerServerBase in MapOfBridgeCreators and wraps
 * native external data manager servers. Registration happens only when create is called. The
 * wrapper adds an empty release step before IExternalServerNativeWrapper's disposal.
 */
using System.Runtime.InteropServices;
using Autodesk.Revit.Proxy.DB.ExternalService;
using Autodesk.Revit.Proxy.Exceptions;
using Autodesk.Revit.Proxy.UI;
namespace Autodesk.Revit.Proxy.UI
{
    internal class IExternalDataManagerServerBridgeCreator : InterfaceBridgeCreator
    {
        /// <summary>
        /// Keeps the registered creator reachable after create returns.
        /// </summary>
        private static IExternalDataManagerServerBridgeCreator s_bridgeCreator;
        public static void create()
        {
            // A repeated call builds and registers another instance and replaces the one held
            // here.
            s_bridgeCreator = new IExternalDataManagerServerBridgeCreator();
        }
        private IExternalDataManagerServerBridgeCreator()
        {
            // Keyed by the interface type so lookups for IExternalDataManagerServerBase reach this
            // creator.
            global::MapOfBridgeCreators.@add(typeof(IExternalDataManagerServerBase), this);
        }
        static IExternalDataManagerServerBridgeCreator()
        {
        }
    }
    internal partial class IExternalDataManagerServerNativeWrapper : IExternalServerNativeWrapper, IExternalDataManagerServerBase
    {
        ~IExternalDataManagerServerNativeWrapper() { ReleaseUnmanagedResources(disposing: false); }
        protected virtual void ReleaseUnmanagedResources([MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
        }
        /// <summary>
        /// Both branches reach the base disposal in a finally, so it runs even if this level's step
        /// throws.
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
