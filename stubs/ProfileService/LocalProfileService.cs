// Stand-in for the cloud user profile service and its profile web page: a small local replacement
// on this machine (HttpListener on 127.0.0.1). POST <base>/unifieduserprofile answers the GraphQL
// query of a user profile ({ variables.filter.userId }) from a data file { "users": { userId:
// { "roleId": ..., "roleLastModified": ..., "industryLastModified": ... } } }; requests must carry a
// bearer token, an unknown user is answered 404. GET <base>/mfe/ answers the profile page. Clients
// reach it through the settings HOST_PROFILE_URL and HOST_PROFILE_MFE_URL, which Start sets.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Autodesk.Http.LocalServices
{
    public sealed class LocalProfileService : IDisposable
    {
        private readonly HttpListener m_listener = new HttpListener();
        private readonly JObject m_data;

        private LocalProfileService(string dataFile, int port)
        {
            m_data = JObject.Parse(File.ReadAllText(dataFile));
            BaseUrl = $"http://127.0.0.1:{port}/";
            m_listener.Prefixes.Add(BaseUrl);
        }

        public string BaseUrl { get; }

        /// <summary>Starts the service on a free loopback port and points the clients at it.</summary>
        public static LocalProfileService Start(string dataFile)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var service = new LocalProfileService(dataFile, port);
            service.m_listener.Start();
            Task.Run(service.Serve);
            Environment.SetEnvironmentVariable("HOST_PROFILE_URL", service.BaseUrl + "unifieduserprofile");
            Environment.SetEnvironmentVariable("HOST_PROFILE_MFE_URL", service.BaseUrl + "mfe/");
            return service;
        }

        private async Task Serve()
        {
            while (m_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await m_listener.GetContextAsync().ConfigureAwait(false); }
                catch (Exception) { return; }
                var (status, type, body) = Answer(context.Request);
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                context.Response.StatusCode = (int)status;
                context.Response.ContentType = type;
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        private (HttpStatusCode, string, string) Answer(HttpListenerRequest request)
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
            if (!(m_data["users"]?[userId ?? string.Empty] is JObject user))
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

        public void Dispose()
        {
            m_listener.Stop();
            m_listener.Close();
        }
    }
}
