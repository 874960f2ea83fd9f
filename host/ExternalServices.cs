// The example host's report of the external services registered with the stand-in's
// ExternalServiceRegistry, with their servers (active ones marked); PrintServices calls it.
using System.IO;
using Autodesk.Revit.DB.ExternalService;

namespace ExampleHost
{
    public static partial class Program
    {
        static void PrintExternalServices(TextWriter output)
        {
            var services = ExternalServiceRegistry.Services;
            output.WriteLine($"{services.Count} external service(s) registered");
            foreach (ExternalService service in services)
            {
                output.WriteLine($"  service {service.Name} ({service.ServiceId.Guid}, {service.Service.GetType().FullName})");
                foreach (var id in service.GetRegisteredServerIds())
                {
                    IExternalServer server = service.GetServer(id);
                    string active = service.m_active.Contains(id) ? " active" : "";
                    output.WriteLine($"    server {server.GetName()} ({server.GetType().FullName}){active}");
                }
            }
        }
    }
}
