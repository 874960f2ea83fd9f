// Stand-in for the internal REST library's request pipeline (Autodesk.Http.Pipeline): every request
// of a client goes through its signer, its circuit breaker and its retries.
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Http.CircuitBreaker;
using Autodesk.Http.DevPortal;

namespace Autodesk.Http.Pipeline
{
    public interface IRestClientPipelineBuilder
    {
        /// <summary>Sends the request made by makeRequest, signing it and retrying as the pipeline says.</summary>
        Task<HttpResponseMessage> SendAsync(HttpClient client, Func<HttpRequestMessage> makeRequest, RestClientOptions options, CancellationToken cancel);
    }

    internal class RestClientPipelineBuilder : IRestClientPipelineBuilder
    {
        private readonly ClientDefaultsOptions m_options;

        internal RestClientPipelineBuilder(ClientDefaultsOptions options) { m_options = options; }

        public async Task<HttpResponseMessage> SendAsync(HttpClient client, Func<HttpRequestMessage> makeRequest, RestClientOptions options, CancellationToken cancel)
        {
            Breaker breaker = m_options.CircuitBreaker != null ? Breaker.For(m_options.CircuitBreaker) : null;
            int attempts = 1 + (m_options.Retry?.Retries ?? 0);
            for (int attempt = 1; ; attempt++)
            {
                breaker?.CheckClosed();
                HttpRequestMessage request = makeRequest();
                IRequestSigner signer = options.Authorization.SignerType == RequestSignerType.Custom ? options.Authorization.CustomSigner : null;
                if (signer != null)
                    await signer.SignAsync(request, cancel).ConfigureAwait(false);
                HttpResponseMessage response;
                try
                {
                    response = await client.SendAsync(request, cancel).ConfigureAwait(false);
                }
                catch (HttpRequestException) when (attempt < attempts)
                {
                    breaker?.Record(true);
                    continue;
                }
                catch (HttpRequestException)
                {
                    breaker?.Record(true);
                    throw;
                }
                bool serverFailed = (int)response.StatusCode >= 500 || response.StatusCode == (HttpStatusCode)429;
                breaker?.Record(serverFailed);
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                    signer?.Invalidate();
                if (!serverFailed || attempt >= attempts)
                    return response;
                TimeSpan? wait = m_options.Retry.RetryAfter ? response.Headers.RetryAfter?.Delta : null;
                if (wait.HasValue)
                    await Task.Delay(wait.Value < TimeSpan.FromSeconds(5) ? wait.Value : TimeSpan.FromSeconds(5), cancel).ConfigureAwait(false);
            }
        }
    }
}
