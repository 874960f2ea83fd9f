// Stand-in for the internal REST library's fluent client (Autodesk.Http.Fluent) over HttpClient:
// a request is built step by step (method, path fragments, query items, headers, the exception a
// failure turns into), sent through the client's pipeline, and its JSON body read into the type asked for.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Http.Fluent.Implementation;
using Autodesk.Http.Pipeline;
using Newtonsoft.Json;

namespace Autodesk.Http.Fluent
{
    public interface IFluentRestClient : IDisposable
    {
        FluentRequest BuildRequest(string name);
    }

    public interface IFluentRestClientFactory
    {
        IFluentRestClient Create(IRestClientPipelineBuilder builder, RestClientOptions options);
    }

    public class JsonResponse<T>
    {
        internal JsonResponse(HttpStatusCode statusCode, T body) { StatusCode = statusCode; Body = body; }
        public HttpStatusCode StatusCode { get; }
        public T Body { get; }
    }

    public class FluentRequest
    {
        private readonly FluentRestClient m_client;
        private readonly List<string> m_path = new List<string>();
        private readonly List<string> m_query = new List<string>();
        private readonly Dictionary<string, string> m_headers = new Dictionary<string, string>();
        private HttpMethod m_method = HttpMethod.Get;
        private Func<HttpResponseMessage, Task<FluentRestException>> m_onFailure;

        internal FluentRequest(FluentRestClient client, string name) { m_client = client; Name = name; }

        public string Name { get; }
        public FluentRequest GET { get { m_method = HttpMethod.Get; return this; } }
        public FluentRequest SendingNoBody => this;

        public FluentRequest AddPathFragment(string fragment) { m_path.Add(Uri.EscapeDataString(fragment)); return this; }
        public FluentRequest QueryItem(string name, object value) => QueryItem(true, name, value);
        public FluentRequest QueryItem(bool include, string name, object value)
        {
            if (include)
                m_query.Add(name + "=" + Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
            return this;
        }
        public FluentRequest WithHeader(string name, string value) { m_headers[name] = value; return this; }
        public FluentRequest WithExceptionOnFailure(Func<HttpResponseMessage, Task<FluentRestException>> onFailure) { m_onFailure = onFailure; return this; }
        public FluentRequest WithExceptionOnFailure(Func<HttpResponseMessage, FluentRestException> onFailure) { m_onFailure = m => Task.FromResult(onFailure(m)); return this; }

        internal Uri Uri => new Uri(m_client.Options.Host.BaseUri, string.Join("/", m_path) + (m_query.Count > 0 ? "?" + string.Join("&", m_query) : ""));

        public async Task<JsonResponse<T>> GetResponseAsync<T>(CancellationToken cancel = default)
        {
            HttpResponseMessage response = await m_client.Pipeline.SendAsync(m_client.Http, () =>
            {
                var request = new HttpRequestMessage(m_method, Uri);
                foreach (var header in m_headers)
                    request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                return request;
            }, m_client.Options, cancel).ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
                throw m_onFailure != null ? await m_onFailure(response).ConfigureAwait(false) : new FluentRestException(response.StatusCode, response.ReasonPhrase);
            string body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            return new JsonResponse<T>(response.StatusCode, JsonConvert.DeserializeObject<T>(body));
        }
    }

    internal class FluentRestClient : IFluentRestClient
    {
        internal FluentRestClient(IRestClientPipelineBuilder pipeline, RestClientOptions options) { Pipeline = pipeline; Options = options; }
        internal IRestClientPipelineBuilder Pipeline { get; }
        internal RestClientOptions Options { get; }
        internal HttpClient Http { get; } = new HttpClient();
        public FluentRequest BuildRequest(string name) => new FluentRequest(this, name);
        public void Dispose() => Http.Dispose();
    }

    internal class FluentRestClientFactory : IFluentRestClientFactory
    {
        public IFluentRestClient Create(IRestClientPipelineBuilder builder, RestClientOptions options) => new FluentRestClient(builder, options);
    }
}

namespace Autodesk.Http.Fluent.Implementation
{
    [Serializable]
    public class FluentRestException : Exception
    {
        public FluentRestException(HttpStatusCode statusCode) : this(statusCode, statusCode.ToString()) { }
        public FluentRestException(HttpStatusCode statusCode, string message, Exception innerException = null) : base(message, innerException)
        {
            Response = new HttpResponseMessage(statusCode);
        }

        public HttpResponseMessage Response { get; }
    }
}
