// Stand-in for the internal REST library's client factories (Autodesk.Http.DevPortal): default
// resilience options, and the factory base that builds a client on a pipeline from them and
// registers the client with dependency injection.
using System;
using Autodesk.Http.CircuitBreaker;
using Autodesk.Http.Pipeline;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace Autodesk.Http.DevPortal
{
    public class RetryOptions
    {
        public int Retries { get; set; } = 3;
        public bool RetryAfter { get; set; }
    }

    public class ClientDefaultsOptions
    {
        public string Name { get; set; }
        public RetryOptions Retry { get; set; }
        public CircuitBreakerConfig CircuitBreaker { get; set; }
        public RestClientOptions RestClientOptions { get; set; }
        public PipelineOptions OAuth2Options { get; set; }

        /// <summary>The breaker given, and a retry policy only when asked for.</summary>
        public static ClientDefaultsOptions GetDefaultOptions(string name, CircuitBreakerConfig breakerConfig, bool addRetry, bool addRetryAfterSupport)
        {
            return new ClientDefaultsOptions
            {
                Name = name,
                CircuitBreaker = breakerConfig,
                Retry = addRetry ? new RetryOptions { RetryAfter = addRetryAfterSupport } : null,
            };
        }
    }

    public interface IOAuth2ClientFactory<TClient>
    {
        TClient Create(ClientDefaultsOptions options);
    }

    public abstract class OAuth2ClientFactoryBase<TClient> : IOAuth2ClientFactory<TClient>
    {
        protected OAuth2ClientFactoryBase(IServiceProvider services, bool useOAuthPipeline)
        {
            Services = services;
        }

        protected IServiceProvider Services { get; }

        public abstract TClient CreateBare(RestClientOptions options, IRestClientPipelineBuilder builder);

        public TClient Create(ClientDefaultsOptions options) => CreateBare(options.RestClientOptions, new RestClientPipelineBuilder(options));
    }

    public static class OAuth2ClientServiceCollectionExtensions
    {
        public static IServiceCollection AddOAuth2ClientWithDefaults<TClient, TFactory>(this IServiceCollection services, Func<IServiceProvider, ClientDefaultsOptions> gettor)
            where TClient : class
            where TFactory : IOAuth2ClientFactory<TClient>
        {
            services.TryAddTransient(sp => sp.GetRequiredService<TFactory>().Create(gettor(sp)));
            return services;
        }
    }
}
