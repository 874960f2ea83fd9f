// Stand-in for the cloud parameters and account services: a small local replacement on this
// machine (HttpListener on 127.0.0.1) that answers the endpoints the parameters clients call from a
// data file: { "schemas": { typeId: schema }, "parameters": { "account/collection": [ parameter ] },
// "accounts": { accountId: { "name": ... } } }. Requests must carry a bearer token and a region
// header; anything unknown is answered 404 with an error body. Clients reach it through the setting
// HOST_API_BASE_URL, which Start sets to its address.
using System;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;

namespace Autodesk.Http.LocalServices
{
    public sealed class LocalParametersService : LocalService
    {
        private LocalParametersService(string dataFile) : base(dataFile) { }

        /// <summary>Starts the service on a free loopback port and points the clients at it.</summary>
        public static LocalParametersService Start(string dataFile)
        {
            var service = new LocalParametersService(dataFile);
            Environment.SetEnvironmentVariable("HOST_API_BASE_URL", service.BaseUrl);
            return service;
        }

        protected override (HttpStatusCode, string, string) Answer(HttpListenerRequest request)
        {
            var (status, body) = AnswerJson(request);
            return (status, "application/json", body.ToString(Newtonsoft.Json.Formatting.None));
        }

        private (HttpStatusCode, JToken) AnswerJson(HttpListenerRequest request)
        {
            if (!(request.Headers["Authorization"] ?? string.Empty).StartsWith("Bearer ", StringComparison.Ordinal))
                return (HttpStatusCode.Unauthorized, new JObject { ["developerMessage"] = "The request carries no token." });
            if (string.IsNullOrEmpty(request.Headers["region"]))
                return (HttpStatusCode.BadRequest, new JObject { ["detail"] = "The region header is missing." });
            string[] path = request.Url.AbsolutePath.Trim('/').Split('/').Select(Uri.UnescapeDataString).ToArray();
            string joined = string.Join("/", path);
            // parameters/v1/schemas/{typeId}
            if (joined.StartsWith("parameters/v1/schemas/", StringComparison.Ordinal) && path.Length == 4 && Data["schemas"]?[path[3]] is JToken schema)
                return (HttpStatusCode.OK, schema);
            // parameters/v1/accounts/{account}/collections/{collection}/parameters
            if (path.Length == 7 && path[0] == "parameters" && path[2] == "accounts" && path[4] == "collections" && path[6] == "parameters"
                && Data["parameters"]?[path[3] + "/" + path[5]] is JArray all)
            {
                string ids = request.QueryString["ids"];
                var wanted = string.IsNullOrEmpty(ids) ? null : ids.Split(',');
                var results = all.OfType<JObject>().Where(p => wanted == null || wanted.Contains((string)p["typeId"])).ToList();
                int offset = int.TryParse(request.QueryString["offset"], out int o) ? o : 0;
                int limit = int.TryParse(request.QueryString["limit"], out int l) ? l : results.Count;
                var page = results.Skip(offset).Take(limit).ToList();
                return (HttpStatusCode.OK, new JObject
                {
                    ["pagination"] = new JObject { ["offset"] = offset, ["limit"] = limit, ["totalResults"] = results.Count },
                    ["results"] = new JArray(page),
                });
            }
            // bim360/admin/v1/accounts/{account}
            if (path.Length == 5 && joined.StartsWith("bim360/admin/v1/accounts/", StringComparison.Ordinal) && Data["accounts"]?[path[4]] is JToken account)
                return (HttpStatusCode.OK, account);
            return (HttpStatusCode.NotFound, new JObject { ["detail"] = "Not found: " + joined });
        }

        public override void Dispose()
        {
            base.Dispose();
            Environment.SetEnvironmentVariable("HOST_API_BASE_URL", null);
        }
    }
}
