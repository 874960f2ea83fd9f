/*
 * Dependency-injection registration for the parameters client. AddParametersClientThreeLegged
 * registers the rest client, the client factory and an OAuth2 client whose defaults are built from
 * ParametersThreeLeggedOptions. Those options must already be configured on the same collection,
 * as ForgeSchemaServer.MakeParametersClient does. The defaults callback replaces request signing
 * with a DesktopRequestSigner that uses the desktop token provider and invalidate callback.
 * GetDefaultParametersOptions then adds resilience settings for retries, the circuit breaker and
 * Retry-After support.
 */
using Autodesk.Extensions;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Options;

using Autodesk.Http;
using Autodesk.Http.CircuitBreaker;
using Autodesk.Http.OAuth;
using Autodesk.Http.OAuth.Implementation;
using Autodesk.Http.DevPortal;
using System;

namespace ParametersServiceDB.Parameters
{
    public static class IServiceCollectionExtension
    {
        public static IServiceCollection AddParametersClient(this IServiceCollection services)
        {
            Check.IsNotNull(services, nameof(services));
            services.AddRestClient();
            // TryAddSingleton leaves any factory that is already registered in place, so calling
            // this more than once adds no second factory.
            services.TryAddSingleton<IParametersClientFactory, ParametersClientFactory>();
            return services;
        }

        public static IServiceCollection AddParametersClientThreeLegged(this IServiceCollection services)
        {
            Check.IsNotNull(services, nameof(services));
            // The callback receives a service provider, so it reads the options that were
            // configured on this collection.
            return services.AddParametersClientDefault(
                sp =>
                {
                    var options = sp.GetRequiredService<IOptions<ParametersThreeLeggedOptions>>().Value;
                    Check.IsNotNull(options.RestClientOptions, nameof(options.RestClientOptions));
                    Check.IsNotNull(options.DesktopTokenProvider, nameof(options.DesktopTokenProvider));
                    Check.IsNotNull(options.DesktopTokenInvalidate, nameof(options.DesktopTokenInvalidate));
                    // Requests are signed by the custom desktop signer, which is why
                    // GetDefaultParametersOptions receives null in place of OAuth pipeline options
                    // below.
                    options.RestClientOptions.Authorization.SignerType = RequestSignerType.Custom;
                    options.RestClientOptions.Authorization.CustomSigner = new DesktopRequestSigner(options.DesktopTokenProvider, options.DesktopTokenInvalidate);
                    return GetDefaultParametersOptions(
                        options.RestClientOptions, 
                        null, 
                        options.Retries, 
                        options.CircuitBreaker,
                        options.RetryAfter);
                }
            );
        }

        private static IServiceCollection AddParametersClientDefault(this IServiceCollection services, Func<IServiceProvider, ClientDefaultsOptions> gettor)
        {
            Check.IsNotNull(services, nameof(services));
            return services
                    .AddParametersClient()
                    .AddOAuth2ClientWithDefaults<IParametersClient, IParametersClientFactory>(gettor);
        }

        private static ClientDefaultsOptions GetDefaultParametersOptions(
            RestClientOptions restClientOptions, 
            PipelineOptions oauthOptions, 
            int retries, 
            CircuitBreakerConfig breakerConfig,
            bool addRetryAfterSupport)
        {
            // The retry policy is requested only when retries is positive. For example, retries =
            // 3 enables it and sets Retry.Retries to 3, while 0 or a negative value leaves retry
            // out of the defaults.
            var resilience = ClientDefaultsOptions.GetDefaultOptions("IParametersClient", breakerConfig, retries > 0, addRetryAfterSupport);
            // If caller wants non-default # retries, then apply that IFF retry policy was supplied
            if (retries > 0)
            {
                resilience.Retry.Retries = retries;
            }
            // The caller's rest options, with their host and custom signer, replace whatever
            // GetDefaultOptions set.
            resilience.RestClientOptions = restClientOptions;
            resilience.OAuth2Options = oauthOptions;
            return resilience;
        }
    }
}
