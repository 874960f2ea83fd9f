using System;
using System.Linq;
using System.Threading;
using Autodesk.Http.LocalServices;
using Autodesk.Revit;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExternalService;
using ParametersServiceDB.Parameters;
using Xunit;

namespace Tests
{
    public class ParametersServiceTests
    {
        /// <summary>
        /// A shared parameter type id that the served data knows; the same id with an all-f hash
        /// part is used below for one it does not.
        /// </summary>
        private const string TypeId = "parameters.shared.0123456789abcdef0123456789abcdef:1.0.0";

        private static IForgeSchemaServer StartAndGetActiveServer()
        {
            var output = new System.IO.StringWriter();
            ExampleHost.Program.Start(output);
            Assert.Contains("ParametersServiceDB.Application: Succeeded", output.ToString());
            // The schema service keeps one active server, and host start must have made it the
            // parameters add-in's server.
            var service = (SingleServerService)ExternalServiceRegistry.GetService(ExternalServices.BuiltInExternalServices.ForgeSchemaService);
            return (IForgeSchemaServer)service.GetServer(service.GetActiveServerId());
        }

        [Fact]
        public void SchemaBindingsAndAccountComeThroughTheActiveSchemaServer()
        {
            IForgeSchemaServer server = StartAndGetActiveServer();
            // Requests need a signed-in user; without one the download reports Unauthenticated, as
            // the second test shows.
            AdWebServicesBase.GetInstance().Login("local.user", TimeSpan.FromHours(1));
            // The local service serves the data file only while the using block lasts.
            using (LocalParametersService.Start(HostStartTests.Data("parameters-service.json")))
            {
                SchemaDownloadResult schema = server.GetSchema(new ForgeTypeId(TypeId), "US");
                Assert.Equal(ParameterDownloadStatus.Success, schema.Status);
                Assert.Contains("\"Width\"", schema.Schema);

                BindingsDownloadResult bindings = server.GetBindings(new ForgeTypeId(TypeId), "US");
                Assert.Equal(ParameterDownloadStatus.Success, bindings.Status);
                // The bindings come from the served data: walls only, per instance, hidden, in the
                // dimensions group.
                Assert.Equal(new[] { new ElementId(BuiltInCategory.OST_Walls) }, bindings.Options.Categories.ToArray());
                Assert.True(bindings.Options.IsInstance);
                Assert.False(bindings.Options.Visible);
                Assert.Equal("autodesk.parameter.group:dimensions-1.0.0", bindings.Options.GroupTypeId.TypeId);

                Assert.Equal("Example Builders", server.GetAccountDetails(new ForgeTypeId(TypeId), "US").AccountName);
                Assert.Equal(ParameterDownloadStatus.NotFound, server.GetSchema(new ForgeTypeId("parameters.shared.ffffffffffffffffffffffffffffffff:1.0.0"), "US").Status);
            }
        }

        [Fact]
        public void FailingRequestsTurnIntoTheClientsExceptionsAndStatuses()
        {
            IForgeSchemaServer server = StartAndGetActiveServer();
            AdWebServicesBase.GetInstance().Login("local.user", TimeSpan.FromHours(1));
            using (LocalParametersService.Start(HostStartTests.Data("parameters-service.json")))
            {
                var services = new Microsoft.Extensions.DependencyInjection.ServiceCollection();
                Microsoft.Extensions.DependencyInjection.OptionsServiceCollectionExtensions.Configure<ParametersThreeLeggedOptions>(services, o =>
                {
                    o.RestClientOptions.Host = new Autodesk.Http.UriFragment { Host = "example.invalid", Path = "parameters/v1" };
                    o.DesktopTokenProvider = c => System.Threading.Tasks.Task.FromResult(AdWebServicesBase.GetInstance().GetOAuth2AccessToken());
                    o.DesktopTokenInvalidate = () => { };
                });
                services.AddParametersClientThreeLegged();
                using (var client = Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions.GetRequiredService<IParametersClient>(Microsoft.Extensions.DependencyInjection.ServiceCollectionContainerBuilderExtensions.BuildServiceProvider(services)))
                {
                    // ThrowsAsync returns a task; Result waits for it, since the test itself is
                    // synchronous.
                    var notFound = Assert.ThrowsAsync<ResourceNotFoundException>(() => client.ListParameters("nobody", "nothing", "US", null, null, new System.Collections.Generic.List<string>(), CancellationToken.None)).Result;
                    Assert.Equal(System.Net.HttpStatusCode.NotFound, notFound.Response.StatusCode);
                    Assert.StartsWith("Not found:", notFound.Message);
                    // A whitespace-only region fails as an argument error, not as a download
                    // status.
                    Assert.Throws<ArgumentException>(() => client.GetSchema(TypeId, " ").GetAwaiter().GetResult());
                }

                // Without a signed-in user no request is made and the download reports it.
                AdWebServicesBase.GetInstance().Logout();
                // Logout happens inside the using, so only the missing user, not a stopped
                // service, can explain this status.
                BindingsDownloadResult unauthenticated = server.GetBindings(new ForgeTypeId(TypeId), "US");
                Assert.Equal(ParameterDownloadStatus.Unauthenticated, unauthenticated.Status);
            }
        }
    }
}
