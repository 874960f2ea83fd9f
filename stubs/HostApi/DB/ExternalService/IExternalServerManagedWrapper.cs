// Stand-in for the host's base of the wrappers through which the native side calls a managed
// server (Autodesk.Revit.DB.ExternalService): it holds the plug-in's server object.
namespace Autodesk.Revit.DB.ExternalService
{
    internal class IExternalServerManagedWrapper : global::ProxyInterfaceBase
    {
        protected readonly IExternalServer m_managedInstance;

        internal IExternalServerManagedWrapper(IExternalServer managedInstance) { m_managedInstance = managedInstance; }
    }
}
