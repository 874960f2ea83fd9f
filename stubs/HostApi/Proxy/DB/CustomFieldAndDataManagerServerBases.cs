// Stand-in for the proxy-layer interfaces of the servers that 052 bridges (custom fields, custom field
// properties, the external data manager and its link server): what the native side reaches a server
// through.
namespace Autodesk.Revit.Proxy.DB
{
    internal interface ICustomFieldPropertiesBase { }
}
namespace Autodesk.Revit.Proxy.DB.ExternalService
{
    internal interface ICustomFieldServerBase { }

    internal interface IExternalDataManagerServerBase { }

    internal interface IManageLinkServerBaseBase { }
}
