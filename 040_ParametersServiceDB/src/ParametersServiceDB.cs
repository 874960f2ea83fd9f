/*
 * Holds the add-in entry point and the network helpers used by ForgeSchemaServer.
 * Application.OnStartup registers a ForgeSchemaServer with Revit's Forge schema service and makes
 * it active. Revit then calls the server, and the server calls the static Download methods. Each
 * Download method awaits one client request, derives the owning account id from the parameter type
 * id where needed, and turns the response, or any exception it catches, into a DownloadResult
 * whose Status, Result and Message the server converts into Revit types. Bindings are read from
 * the parameter's metadata entries, and missing or wrongly typed entries fall back to empty or
 * default values.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

using Autodesk.Http.Fluent;
using Autodesk.Http.OAuth;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExternalService;

using Newtonsoft.Json.Linq;

using ParametersServiceDB.Administration;
using ParametersServiceDB.Parameters;
using ParametersServiceDB.Parameters.Entities;

namespace ParametersServiceDB
{
    /// <summary>
    /// Revit loads this as a database-level external application. It keeps the registered server in
    /// a field.
    /// </summary>
    public class Application : IExternalDBApplication
    {
        // Instance of server
        private ForgeSchemaServer server;

        public ExternalDBApplicationResult OnStartup(ControlledApplication application)
        {
            // Create a new server and register it with the service
            server = new ForgeSchemaServer();
            IExternalServer externalServer = server;

            // The pattern check also fails when GetService returns null, so a missing service and
            // one that is not single-server both make startup fail.
            if (ExternalServiceRegistry.GetService(externalServer.GetServiceId()) is not SingleServerService service)
            {
                // Failed to find service; shutdown add-in
                return ExternalDBApplicationResult.Failed;
            }

            // Register server and make it active
            service.AddServer(externalServer);
            // AddServer comes first, so the id passed here belongs to a server that is already
            // registered.
            service.SetActiveServer(externalServer.GetServerId());

            return ExternalDBApplicationResult.Succeeded;
        }

        public ExternalDBApplicationResult OnShutdown(ControlledApplication application)
        {
            // Shutdown does not unregister or release anything.
            return ExternalDBApplicationResult.Succeeded;
        }
    }

    /// <summary>
    /// Helper methods for downloading the Parameter Service schema and general metadata
    /// </summary>
    public class Download
    {
        /// <summary>
        /// Get the JSON definition of a paramemter group from the schema
        /// </summary>
        /// <param name="client">Params client to perform the operation</param>
        /// <param name="typeId">The parameter group id</param>
        /// <param name="region">Region</param>
        /// <returns>The JSON definition as a string</returns>
        public static async Task<DownloadResult<string>> GetSchema(
            IParametersClient client,
            string typeId,
            string region)
        {
            // Catch clauses run from most specific to least, and every failure leaves Message at
            // its empty default.
            try
            {
                JsonResponse<JObject> result = await client.GetSchema(typeId, region);
                // A success returns the response body as JSON text and leaves Status at its
                // default value.
                return new DownloadResult<string> { Result = result.Body.ToString() };
            }
            catch (ArgumentException)
            {
                // An ArgumentException raised by the client is reported as NotFound, the same as a
                // missing resource.
                return new DownloadResult<string> { Status = DownloadStatus.NotFound };
            }
            catch (BadRequestException)
            {
                return new DownloadResult<string> { Status = DownloadStatus.BadRequest };
            }
            catch (ResourceNotFoundException)
            {
                return new DownloadResult<string> { Status = DownloadStatus.NotFound };
            }
            catch (Exception)
            {
                // Any other exception becomes NetworkError.
                return new DownloadResult<string> { Status = DownloadStatus.NetworkError };
            }            
        }

        /// <summary>
        /// Drops everything from the first colon, takes the last dot-separated segment, and puts a
        /// 32-character segment into the 8-4-4-4-12 GUID layout. For example,
        /// "a.b.0123456789abcdef0123456789abcdef:1.0.0" gives
        /// "01234567-89ab-cdef-0123-456789abcdef". A segment of any other length is returned as it
        /// is.
        /// </summary>
        private static string GetOwnerAccountId(string typeId)
        {
            var schemaIdEnd = typeId.IndexOf(':');
            var schemaId = schemaIdEnd >= 0 ? typeId[..schemaIdEnd] : typeId;
            var parts = schemaId.Split('.');
            var groupId = parts[^1];
            if (groupId.Length == 32)
            {
                groupId = string.Join("-", [
                    groupId[..8],
                    groupId[8..12],
                    groupId[12..16],
                    groupId[16..20],
                    groupId[20..],
                ]);
            }
            return groupId;
        }

        private static string FindTypeIdMemberInJSON(JToken token)
        {
            // Returns the string "id" member of a JSON object. Non-objects, objects without an id,
            // and ids that are not strings all give an empty string.
            if (token.Type == JTokenType.Object)
            {
                var id = token["id"];
                if (id != null && id.Type == JTokenType.String)
                    return id.ToString();
            }

            return string.Empty;
        }

        private static string ReadGroup(Metadata? metadata)
        {
            // A missing group entry gives an empty string, which ConvertGroupTypeId turns into an
            // empty ForgeTypeId.
            if (metadata is null) return string.Empty;
            return FindTypeIdMemberInJSON(metadata.Value);
        }

        private static List<string> ReadCategories(Metadata? metadata)
        {
            List<string> categories = [];
            // Only an array value is read. Elements whose id is missing or blank are skipped, so a
            // missing entry gives an empty list.
            if (metadata is not null && metadata.Value.Type == JTokenType.Array)
            {
                foreach (var val in metadata.Value)
                {
                    var categoryId = FindTypeIdMemberInJSON(val);
                    if (!string.IsNullOrWhiteSpace(categoryId))
                        categories.Add(categoryId);
                }
            }
            return categories;
        }

        private static string ReadInstanceTypeAssociation(Metadata? metadata)
        {
            // Only a string value is returned. Anything else gives an empty string, which
            // GetBindings treats as not instance-bound.
            if (metadata is not null && metadata.Value.Type == JTokenType.String)
            {
                return metadata.Value.ToString();
            }
            return string.Empty;
        }

        private static bool ReadIsHidden(Metadata? metadata)
        {
            // A missing or non-boolean value counts as not hidden, so Visible defaults to true.
            if (metadata is not null && metadata.Value.Type == JTokenType.Boolean)
            {
                return (bool)metadata.Value;
            }
            return false;
        }

        private static Metadata? FindMetadata(List<Metadata> metadata, string id)
        {
            // Returns the first entry whose Id matches, or null when none does, which every Read*
            // helper accepts.
            return metadata.Find(md => md.Id == id);
        }

        /// <summary>
        /// Get the metadata for a given parameter group
        /// </summary>
        /// <param name="client">Params client used to talk to the server</param>
        /// <param name="typeId">The parameter group id</param>
        /// <param name="region">Region</param>
        /// <returns>Options struct containing the metadata if succeeded</returns>
        public static async Task<DownloadResult<DownloadOptions>> GetBindings(
            IParametersClient client, 
            string typeId, 
            string region)
        {
            try
            {
                // The same derived id is passed as both of the first two arguments to
                // ListParameters, and the search is limited to this one type id.
                var groupId = GetOwnerAccountId(typeId);
                var paramsPage = await client.ListParameters(
                    groupId,
                    groupId,
                    region,
                    null,
                    null,
                    [typeId],
                    CancellationToken.None);
                // Only the first result of the page is used.
                var param = paramsPage.Body.Results[0];
                // IsInstance is true only when instanceTypeAssociation equals "INSTANCE", ignoring
                // case. For example, "instance" gives true, while "TYPE" or a missing entry gives
                // false.
                return new DownloadResult<DownloadOptions>
                {
                    Result = new DownloadOptions
                    {
                        CategoryTypeIds = ReadCategories(FindMetadata(param.Metadata, "categories")),
                        IsInstance = string.Equals(ReadInstanceTypeAssociation(FindMetadata(param.Metadata, "instanceTypeAssociation")), "INSTANCE", StringComparison.OrdinalIgnoreCase),
                        Visible = !ReadIsHidden(FindMetadata(param.Metadata, "isHidden")),
                        GroupTypeId = ReadGroup(FindMetadata(param.Metadata, "group")),
                    }
                };
            }
            catch (OAuthTokenInvalidException de)
            {
                // An invalid OAuth token is reported as Unauthenticated with the exception's
                // message.
                return new DownloadResult<DownloadOptions>
                {
                    Status = DownloadStatus.Unauthenticated,
                    Message = de.Message
                };
            }
            catch (UnauthenticatedException dx)
            {
                return new DownloadResult<DownloadOptions>
                {
                    Status = DownloadStatus.Unauthenticated,
                    Message = dx.Message
                };
            }
            catch (AccessDeniedException dx)
            {
                // AccessDeniedException and BadRequestException derive from ParametersException,
                // so they must be caught before the ParametersException clause below.
                return new DownloadResult<DownloadOptions>
                {
                    Status = DownloadStatus.AccessDenied,
                    Message = dx.Message
                };
            }
            catch (BadRequestException dx)
            {
                // A bad request is reported as NotFound here, not BadRequest as in GetSchema.
                return new DownloadResult<DownloadOptions>
                {
                    Status = DownloadStatus.NotFound,
                    Message = dx.Message
                };
            }
            catch (ResourceNotFoundException dx)
            {
                return new DownloadResult<DownloadOptions>
                {
                    Status = DownloadStatus.NotFound,
                    Message = dx.Message
                };
            }
            catch (ParametersException dx)
            {
                // Only HTTP 500 counts as ServerError. Any other status on a ParametersException
                // is reported as NetworkError.
                if (dx.Response.StatusCode == HttpStatusCode.InternalServerError)
                {
                    return new DownloadResult<DownloadOptions>
                    {
                        Status = DownloadStatus.ServerError,
                        Message = dx.Message
                    };
                }
                else
                {
                    return new DownloadResult<DownloadOptions>
                    {
                        Status = DownloadStatus.NetworkError,
                        Message = dx.Message
                    };
                }
            }
            catch(Exception dx)
            {
                return new DownloadResult<DownloadOptions>
                {
                    Status = DownloadStatus.NetworkError,
                    Message = dx.Message
                };
            }
        }

        /// <summary>
        /// Get the account details for a given parameter group
        /// </summary>
        /// <param name="client">Admin client used to talk to the server</param>
        /// <param name="typeId">The parameter group id</param>
        /// <param name="region">Region</param>
        /// <returns>Result containing the account name if succeeded</returns>
        public static async Task<DownloadResult<string>> GetAccountDetails(
            IAdministrationClient client,
            string typeId,
            string region)
        {
            try
            {
                // Created before the request so that a success leaves Status at its default and
                // Message empty.
                var results = new DownloadResult<string>();
                // The account id is derived in the same way as the group id in GetBindings.
                var accountId = GetOwnerAccountId(typeId);
                var adminResult = await client.GetAccount(
                    accountId,
                    region,
                    CancellationToken.None);
                // Only the account's name is returned.
                results.Result = adminResult.Body.Name;
                return results;
            }
            catch (OAuthTokenInvalidException de)
            {
                return new DownloadResult<string>
                {
                    Status = DownloadStatus.Unauthenticated,
                    Message = de.Message
                };
            }
            catch (AdministrationException dx)
            {
                // The HTTP status is mapped as follows: 401 gives Unauthenticated, 403
                // AccessDenied, 404 NotFound and 500 ServerError. Any other code stays
                // NetworkError, so 403, for example, becomes AccessDenied.
                var status = DownloadStatus.NetworkError;
                if (dx.Response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    status = DownloadStatus.Unauthenticated;
                }
                else if (dx.Response.StatusCode == HttpStatusCode.Forbidden)
                {
                    status = DownloadStatus.AccessDenied;
                }
                else if (dx.Response.StatusCode == HttpStatusCode.NotFound)
                {
                    status = DownloadStatus.NotFound;
                }
                else if (dx.Response.StatusCode == HttpStatusCode.InternalServerError)
                {
                    status = DownloadStatus.ServerError;
                }
                return new DownloadResult<string>
                {
                    Status = status,
                    Message = dx.Message
                };
            }
            catch (Exception dx)
            {
                return new DownloadResult<string>
                {
                    Status = DownloadStatus.NetworkError,
                    Message = dx.Message
                };
            }
        }
    }

    /// <summary>
    /// Options from param bindings.
    /// </summary>
    public class DownloadOptions 
    {
        /// <summary>
        /// Category type ids as read from metadata. ForgeSchemaServer keeps only the built-in
        /// categories among them.
        /// </summary>
        public List<string> CategoryTypeIds { get; set; }
        public bool IsInstance { get; set; }
        public bool Visible { get; set; }
        /// <summary>
        /// Empty when the group metadata is missing or has no string id.
        /// </summary>
        public string GroupTypeId { get; set; }
    }

    /// <summary>
    /// Success results never set Status, so they carry its default value, which ForgeSchemaServer
    /// compares against DownloadStatus.Success.
    /// </summary>
    public class DownloadResult<ResultType> where ResultType:class
    {
        public DownloadStatus Status { get; set; }
        public ResultType Result { get; set; }

        /// <summary>
        /// Starts as an empty string, so results that set no message still carry a non-null
        /// Message.
        /// </summary>
        public string Message { get; set; } = string.Empty;
    }
}
