// Stand-in for the proxy-layer interfaces of the host's servers (Autodesk.Revit.Proxy.DB and
// .ExternalService): what the native side reaches a server through, whether the server is native
// (through its *NativeWrapper) or managed (through its *ManagedWrapper).
namespace Autodesk.Revit.Proxy.DB
{
    internal interface ICloudModelUIServerBase { }
    internal interface IEntitlementExternalServerBase { }
}
