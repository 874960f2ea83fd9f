// Stand-in for the host API's external-service server interface (Autodesk.Revit.DB.ExternalService):
// what every server a plug-in hands to an external service says about itself, and the id of a
// service.
using System;

namespace Autodesk.Revit.DB.ExternalService
{
    public interface IExternalServer
    {
        Guid GetServerId();
        ExternalServiceId GetServiceId();
        string GetName();
        string GetVendorId();
        string GetDescription();
    }

    public class ExternalServiceId : GuidEnum
    {
        public ExternalServiceId(Guid guid) : base(guid) { }
    }
}
