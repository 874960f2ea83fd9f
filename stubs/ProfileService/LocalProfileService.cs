// Stand-in for the cloud user profile service and its profile web page: a small local replacement
// on this machine (HttpListener on 127.0.0.1). POST <base>/unifieduserprofile answers the GraphQL
// query of a user profile ({ variables.filter.userId }) from a data file { "users": { userId:
// { "roleId": ..., "roleLastModified": ..., "industryLastModified": ... } } }; requests must carry a
// bearer token, an unknown user is answered 404. GET <base>/mfe/ answers the profile page. Clients
// reach it through the settings HOST_PROFILE_URL and HOST_PROFILE_MFE_URL, which Start sets.
using System;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;

namespace Autodesk.Http.LocalServices
{
    public sealed class LocalProfileService : LocalService
    {
        private LocalProfileService(string dataFile) : base(dataFile) { }

        /// <summary>Starts the service on a free loopback port and points the clients at it.</summary>
        public static LocalProfileService Start(string dataFile)
        {
            var service = new LocalProfileService(dataFile);
            Environment.SetEnvironmentVariable("HOST_PROFILE_URL", service.BaseUrl + "unifieduserprofile");
            Environment.SetEnvironmentVariable("HOST_PROFILE_MFE_URL", service.BaseUrl + "mfe/");
            return service;
        }

        protected override (HttpStatusCode, string, string) Answer(HttpListenerRequest request)
        {
            string path = request.Url.AbsolutePath.TrimEnd('/');
            if (request.HttpMethod == "GET" && (path == "" || path == "/mfe"))
                return (HttpStatusCode.OK, "text/html", "<!DOCTYPE html><html><body><form id=\"profile\"></form></body></html>");
            if (request.HttpMethod != "POST" || path != "/unifieduserprofile")
                return (HttpStatusCode.NotFound, "application/json", "{\"errors\":[{\"message\":\"not found\"}]}");
            string authorization = request.Headers["Authorization"] ?? string.Empty;
            if (!authorization.StartsWith("Bearer ") || authorization.Length <= "Bearer ".Length)
                return (HttpStatusCode.Unauthorized, "application/json", "{\"errors\":[{\"message\":\"missing token\"}]}");
            JObject query;
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                query = JObject.Parse(reader.ReadToEnd());
            string userId = (string)query.SelectToken("variables.filter.userId");
            if (!(Data["users"]?[userId ?? string.Empty] is JObject user))
                return (HttpStatusCode.NotFound, "application/json", "{\"errors\":[{\"message\":\"no such user\"}]}");
            var info = new JObject
            {
                ["roleId"] = user["roleId"],
                ["roleLastModified"] = user["roleLastModified"],
                ["industryLastModified"] = user["industryLastModified"],
            };
            var answer = new JObject
            {
                ["data"] = new JObject
                {
                    ["userProfile"] = new JObject
                    {
                        ["userId"] = userId,
                        ["userName"] = user["userName"] ?? userId,
                        ["personalInfo"] = new JObject { ["professionalInfo"] = new JObject { ["additionalProfessionalInfo"] = info } }
                    }
                }
            };
            return (HttpStatusCode.OK, "application/json", answer.ToString(Newtonsoft.Json.Formatting.None));
        }
    }
}
