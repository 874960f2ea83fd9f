// Stand-in for the host's proxy-layer bases of external services (Autodesk.Revit.Proxy.DB.ExternalService):
// the base of the managed wrappers over a native server, and the interface of the external data a
// server hands over.
namespace Autodesk.Revit.Proxy.DB.ExternalService
{
    internal abstract class IExternalServerNativeWrapper : System.IDisposable
    {
        protected virtual void Dispose(bool disposing) { }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }

    internal interface IExternalDataBase
    {
    }
}
