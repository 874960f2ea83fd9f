/*
 * Implements Revit's Forge schema external server. Revit calls GetSchema, GetBindings or
 * GetAccountDetails with a parameter type id and a region. Each call builds its own
 * dependency-injection container and HTTP client, runs the matching Download helper on the thread
 * pool, blocks until it finishes, and turns the helper's DownloadResult into Revit's result types.
 * Client creation and teardown come in pairs: the Make*Client methods record the container that
 * built each client in m_providers, and each call's finally block disposes the client and then
 * releases that container. Tokens and the choice of host come from the desktop web services
 * singleton, and the conversion helpers map service values onto Revit enums and built-in ids, with
 * defaults when nothing matches.
 */
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;

using Autodesk.Revit;
using Autodesk.Revit.DB.ExternalService;
using Autodesk.Revit.ApplicationServices;

using Microsoft.Extensions.DependencyInjection;
using Autodesk.Http;
using Autodesk.Http.Fluent;
using ParametersServiceDB.Parameters;
using ParametersServiceDB.Administration;


namespace ParametersServiceDB
{
    using System.Collections.Generic;

    using Autodesk.Revit.DB;

    using ParametersServiceDB.Parameters;

    /// <summary>
    /// Application.OnStartup registers this server and makes it the active one for the built-in
    /// Forge schema service.
    /// </summary>
    internal class ForgeSchemaServer : IForgeSchemaServer
    {
        #region IExternalServer Members

        string IExternalServer.GetDescription()
        {
            return "Interact with the Forge Schema Service.";
        }

        string IExternalServer.GetName()
        {
            return "ForgeSchemaServer";
        }

        System.Guid IExternalServer.GetServerId()
        {
            // Fixed identifier that Application.OnStartup passes to SetActiveServer right after
            // AddServer, so changing it changes which id gets activated.
            return new System.Guid("298E3F16-2CA1-42EE-AF77-07503E80046F");
        }

        ExternalServiceId IExternalServer.GetServiceId()
        {
            // OnStartup looks up the service by this id, so the server attaches only to the
            // built-in Forge schema service.
            return ExternalServices.BuiltInExternalServices.ForgeSchemaService;
        }

        string IExternalServer.GetVendorId()
        {
            return "JALRANIX";
        }

        #endregion

        #region IForgeSchemaServer

        /// <summary>
        /// Get the schema.
        /// </summary>
        /// <param name="typeId">The param group id</param>
        /// <param name="region">Region (AMER, ...).</param>
        /// <returns>Returns the schema.</returns>
        SchemaDownloadResult IForgeSchemaServer.GetSchema(ForgeTypeId typeId, string region)
        {
            // Every call gets a new client and container, and only the m_providers map is shared
            // between calls.
            ParametersServiceDB.Parameters.IParametersClient client = MakeParametersClient();
            try
            {
                // The interface method is synchronous. Running the async download on the thread
                // pool lets its continuations run on pool threads while this thread waits below.
                Task<SchemaDownloadResult> a = Task.Run(async () =>
                    {
                        ParametersServiceDB.DownloadResult<string> b = await ParametersServiceDB.Download.GetSchema(
                            client, 
                            typeId.TypeId, 
                            region);
                        // A failure keeps only the mapped status and drops the helper's Message,
                        // unlike the other two methods.
                        if (b.Status != ParametersServiceDB.DownloadStatus.Success)
                            return new SchemaDownloadResult(ConvertStatus(b.Status));
                        return new SchemaDownloadResult(b.Result);
                    }
                );
                // If the task faults, Wait throws an AggregateException, and the finally block
                // still releases the client and its container.
                a.Wait();
                return a.Result;
            }
            finally
            {
                // The client is disposed first, then the container that created it is removed from
                // m_providers and disposed. Both steps tolerate a null client.
                client?.Dispose();
                ReleaseProvider(client);
            }
        }

        /// <summary>
        /// Get the bindings.
        /// </summary>
        /// <param name="typeId">The param group id</param>
        /// <param name="region">Region (AMER, ...).</param>
        /// <returns>Returns the bindings and status.</returns>
        BindingsDownloadResult IForgeSchemaServer.GetBindings(ForgeTypeId typeId, string region)
        {
            ParametersServiceDB.Parameters.IParametersClient client = MakeParametersClient();
            try
            {
                Task<BindingsDownloadResult> a = Task.Run(async () =>
                    {
                        // Download.GetBindings reads the parameter's metadata entries and reports
                        // categories, instance or type binding, visibility and group as plain
                        // strings and flags.
                        ParametersServiceDB.DownloadResult<ParametersServiceDB.DownloadOptions> b = await ParametersServiceDB.Download.GetBindings(
                        client,
                        typeId.TypeId,
                            region);
                        if (b.Status != ParametersServiceDB.DownloadStatus.Success)
                            return new BindingsDownloadResult(ConvertStatus(b.Status), b.Message);
                        // Category ids that are not built-in categories are dropped, and a group
                        // that is not built-in becomes an empty ForgeTypeId, so only recognized
                        // built-in ids reach Revit.
                        return new BindingsDownloadResult(
                            new ParameterDownloadOptions(
                                ConvertCategoryTypeIds(b.Result.CategoryTypeIds),
                                b.Result.IsInstance,
                                b.Result.Visible,
                                ConvertGroupTypeId(b.Result.GroupTypeId))
                            );
                    }
                );
                a.Wait();
                return a.Result;
            }
            finally
            {
                client?.Dispose();
                ReleaseProvider(client);
            }
        }

        /// <summary>
        /// Get the account name for the parameter group.
        /// </summary>
        /// <param name="typeId">The param group id.</param>
        /// <param name="region">Region (AMER, ...).</param>
        /// <returns>Returns the results and status.</returns>
        AccountDownloadResult IForgeSchemaServer.GetAccountDetails(ForgeTypeId typeId, string region)
        {
            // Account details come from the administration client, which is built against a
            // different API path than the parameters client.
            ParametersServiceDB.Administration.IAdministrationClient client = MakeAdministrationClient();
            try
            {
                Task<AccountDownloadResult> a = Task.Run(async () =>
                    {
                        ParametersServiceDB.DownloadResult<string> b = await ParametersServiceDB.Download.GetAccountDetails(
                            client,
                            typeId.TypeId,
                            region);
                    // On failure both the mapped status and the helper's message are passed to
                    // Revit.
                    if (b.Status != ParametersServiceDB.DownloadStatus.Success)
                        return new AccountDownloadResult(ConvertStatus(b.Status), b.Message);
                    return new AccountDownloadResult(b.Result);
                }
                );
                a.Wait();
                return a.Result;
            }
            finally
            {
                client?.Dispose();
                ReleaseProvider(client);
            }
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Maps each resolved client object to the ServiceProvider that built it, so the provider
        /// can be disposed once the call finishes. The concurrent dictionary lets calls that
        /// overlap add and remove their own entries.
        /// </summary>
        private readonly ConcurrentDictionary<object, ServiceProvider> m_providers = new ConcurrentDictionary<object, ServiceProvider>();

        /// <summary>
        /// When the container yields no service, it is disposed at once because no client exists to
        /// release it later. Otherwise the client becomes the key for a later ReleaseProvider call.
        /// </summary>
        private T ResolveTracked<T>(ServiceProvider serviceProvider) where T : class
        {
            var client = serviceProvider.GetService<T>();
            if (client == null)
                serviceProvider.Dispose();
            else
                m_providers[client] = serviceProvider;
            return client;
        }

        private void ReleaseProvider(object client)
        {
            ServiceProvider serviceProvider;
            // TryRemove makes the release happen only once: a second call for the same client
            // finds no entry and does nothing.
            if (client != null && m_providers.TryRemove(client, out serviceProvider))
                serviceProvider.Dispose();
        }

        private static string AutodeskApiHost()
        {
            // The desktop web services setting decides whether requests go to the staging host or
            // the production host.
            bool isStg = AdWebServicesBase.GetInstance().IsUsingStagingServer();
            return isStg ? "developer-stg.api.autodesk.com" : "developer.api.autodesk.com";
        }

        /// <summary>
        /// Returns the current access token already wrapped in a completed task. The cancellation
        /// token is not consulted.
        /// </summary>
        private static Task<string> GetToken(System.Threading.CancellationToken cancel)
        {
            var token = AdWebServicesBase.GetInstance().GetOAuth2AccessToken();
            return Task.FromResult(token);
        }

        private static void RefreshToken()
        {
            // Passed in as DesktopTokenInvalidate, which AddParametersClientThreeLegged hands to
            // the DesktopRequestSigner together with GetToken.
            AdWebServicesBase.GetInstance().RefreshOAuth2Token(true);
        }

        private ParametersServiceDB.Parameters.IParametersClient MakeParametersClient()
        {
            var services = new ServiceCollection();
            var hostname = AutodeskApiHost();
            // Configure must run before BuildServiceProvider. AddParametersClientThreeLegged later
            // reads these options and requires the rest options, token provider and invalidate
            // callback to be non-null.
            services.Configure<ParametersServiceDB.Parameters.ParametersThreeLeggedOptions>(opt =>
            {
                opt.RestClientOptions.Host = new UriFragment
                {
                    Host = hostname,
                    Path = "parameters/v1",
                    Scheme = Uri.UriSchemeHttps,
                };
                opt.DesktopTokenProvider = GetToken;
                opt.DesktopTokenInvalidate = RefreshToken;
            });
            services.AddParametersClientThreeLegged();
            var serviceProvider = services.BuildServiceProvider();
            // May return null, in which case the container has already been disposed and nothing
            // is tracked.
            return ResolveTracked<ParametersServiceDB.Parameters.IParametersClient>(serviceProvider);
        }

        /// <summary>
        /// Mirrors MakeParametersClient but configures the administration options and API path,
        /// then registers the administration client.
        /// </summary>
        private ParametersServiceDB.Administration.IAdministrationClient MakeAdministrationClient()
        {
            var services = new ServiceCollection();
            var hostname = AutodeskApiHost();
            services.Configure<ParametersServiceDB.Administration.AdministrationThreeLeggedOptions>(opt =>
            {
                opt.RestClientOptions.Host = new UriFragment
                {
                    Host = hostname,
                    Path = "bim360/admin/v1",
                    Scheme = Uri.UriSchemeHttps,
                };
                opt.DesktopTokenProvider = GetToken;
                opt.DesktopTokenInvalidate = RefreshToken;
            });
            services.AddAdministrationClientThreeLegged();
            var serviceProvider = services.BuildServiceProvider();
            return ResolveTracked<ParametersServiceDB.Administration.IAdministrationClient>(serviceProvider);
        }

        private static ParameterDownloadStatus ConvertStatus(ParametersServiceDB.DownloadStatus status)
        {
            // Maps each helper status to the Revit status of the same name.
            switch (status)
            {
                case DownloadStatus.AccessDenied:
                    return ParameterDownloadStatus.AccessDenied;
                case DownloadStatus.BadRequest:
                    return ParameterDownloadStatus.BadRequest;
                case DownloadStatus.NetworkError:
                    return ParameterDownloadStatus.NetworkError;
                case DownloadStatus.NotFound:
                    return ParameterDownloadStatus.NotFound;
                case DownloadStatus.ServerError:
                    return ParameterDownloadStatus.ServerError;
                case DownloadStatus.Success:
                    return ParameterDownloadStatus.Success;
                case DownloadStatus.Unauthenticated:
                    return ParameterDownloadStatus.Unauthenticated;
            }
            // Any status not matched above is reported as NetworkError.
            return ParameterDownloadStatus.NetworkError;
        }

        /// <summary>
        /// Builds a set of category ElementIds. Ids that are not built-in categories are skipped,
        /// and duplicates collapse in the HashSet, so an empty or all-unknown list gives an empty
        /// set.
        /// </summary>
        private static ISet<ElementId> ConvertCategoryTypeIds(List<string> categoryTypeIds)
        {
            var res = new HashSet<ElementId>();
            foreach(var catType in categoryTypeIds)
            {
                var forgeTypeId = new ForgeTypeId(catType);
                if (Category.IsBuiltInCategory(forgeTypeId))
                    res.Add(new ElementId(Category.GetBuiltInCategory(forgeTypeId)));
            }
            return res;
        }

        private static ForgeTypeId ConvertGroupTypeId(string groupTypeId)
        {
            // Keeps the id only if it names a built-in group. Otherwise, including for an empty
            // string from a missing group entry, it returns an empty ForgeTypeId.
            var res = new ForgeTypeId(groupTypeId);
            if (ParameterUtils.IsBuiltInGroup(res))
                return res;
            return new ForgeTypeId();
        }

        #endregion
    }
}
