// The example host's extended API: once the add-in applications have started, the host puts its own
// services (stubs/CloudServices) in its service collection, lets the add-ins add theirs, builds the
// container, raises ApplicationInitialized, and prints what the add-ins registered.
using System.IO;
using System.Linq;
using Autodesk.Revit.CloudServices;
using Microsoft.Extensions.DependencyInjection;

namespace ExampleHost
{
    public static partial class Program
    {
        static partial void PrintServices(Session session, TextWriter output)
        {
            PrintExternalServices(output);
            var services = new ServiceCollection();
            CloudHostServices.Register(services, session.ControlledApplication);
            int hostServices = services.Count;
            session.ControlledApplication.InitializeExtendedApi(services);
            foreach (ServiceDescriptor service in services.Skip(hostServices))
                output.WriteLine($"  service {service.ServiceType.FullName} -> {(service.ImplementationType ?? service.ImplementationInstance?.GetType())?.FullName ?? "(made when first asked for)"} ({service.Lifetime})");
        }
    }
}
