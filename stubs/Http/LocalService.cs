// Stand-in plumbing for the local replacements of cloud services: an HTTP listener on a free
// loopback port (127.0.0.1 only) that answers each request from the service's data file.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Autodesk.Http.LocalServices
{
    public abstract class LocalService : IDisposable
    {
        private readonly HttpListener m_listener = new HttpListener();

        protected LocalService(string dataFile)
        {
            Data = JObject.Parse(File.ReadAllText(dataFile));
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            BaseUrl = $"http://127.0.0.1:{port}/";
            m_listener.Prefixes.Add(BaseUrl);
            m_listener.Start();
            Task.Run(Serve);
        }

        public string BaseUrl { get; }

        /// <summary>The data file the answers come from.</summary>
        protected JObject Data { get; }

        /// <summary>The status, content type and body that answer a request.</summary>
        protected abstract (HttpStatusCode, string, string) Answer(HttpListenerRequest request);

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

        public virtual void Dispose()
        {
            m_listener.Stop();
            m_listener.Close();
        }
    }
}
