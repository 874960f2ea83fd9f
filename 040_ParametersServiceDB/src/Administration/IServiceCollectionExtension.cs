/*
 * Registers the administration client with dependency injection.
 * AddAdministrationClientThreeLegged goes through AddAdministrationClientDefault, which first
 * registers the REST client services and the factory and then registers OAuth2 client defaults
 * built lazily from the service provider. The callback reads AdministrationThreeLeggedOptions,
 * checks the required fields, installs a custom desktop signer and turns the options into
 * ClientDefaultsOptions.
 */
using System;
using Autodesk.Extensions;
using Autodesk.Http;
using Autodesk.Http.CircuitBreaker;
using Autodesk.Http.DevPortal;
using Autodesk.Http.OAuth.Implementation;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Options;

namespace ParametersServiceDB.Administration
{
	public static class IServiceCollectionExtension
    {
		public static IServiceCollection AddAdministrationClient(this IServiceCollection services)
		{
			Check.IsNotNull(services, nameof(services));

			services.AddRestClient();
			// TryAddSingleton keeps any factory registered earlier, so repeated calls add nothing.
			services.TryAddSingleton<IAdministrationClientFactory, AdministrationClientFactory>();

			return services;
		}

		public static IServiceCollection AddAdministrationClientThreeLegged(this IServiceCollection services)
        {
			Check.IsNotNull(services, nameof(services));

			return services.AddAdministrationClientDefault(sp =>
			{
				// The options are resolved inside the callback, not when this method runs.
				var options = sp.GetRequiredService<IOptions<AdministrationThreeLeggedOptions>>().Value;

				Check.IsNotNull(options.RestClientOptions, nameof(options.RestClientOptions));
				Check.IsNotNull(options.DesktopTokenProvider, nameof(options.DesktopTokenProvider));
				Check.IsNotNull(options.DesktopTokenInvalidate, nameof(options.DesktopTokenInvalidate));

				// This writes into the shared options instance, replacing whatever signer was
				// configured there.
				options.RestClientOptions.Authorization.SignerType = RequestSignerType.Custom;
				options.RestClientOptions.Authorization.CustomSigner = new DesktopRequestSigner(
					options.DesktopTokenProvider, options.DesktopTokenInvalidate);

				return GetDefaultAdministrationOptions(
					options.RestClientOptions, null, options.Retries, options.CircuitBreaker, options.RetryAfter);
			});
		}

		private static IServiceCollection AddAdministrationClientDefault(this IServiceCollection services,
            Func<IServiceProvider, ClientDefaultsOptions> gettor)
        {
			Check.IsNotNull(services, nameof(services));

			return services
                .AddAdministrationClient()
                .AddOAuth2ClientWithDefaults<IAdministrationClient, IAdministrationClientFactory>(gettor);
        }

		private static ClientDefaultsOptions GetDefaultAdministrationOptions(RestClientOptions restClientOptions,
		    PipelineOptions oauthOptions, int retries, CircuitBreakerConfig breakerConfig, bool addRetryAfterSupport)
		{
			var defaults =
				ClientDefaultsOptions.GetDefaultOptions(nameof(IAdministrationClient), breakerConfig, retries > 0,
				    addRetryAfterSupport);

			// Only a positive count turns retry on and overwrites the default retry count. For
			// example, Retries = 3 passes true and sets 3, while 0 passes false and leaves Retry
			// untouched.
			if (retries > 0)
			{
				defaults.Retry.Retries = retries;
			}

			defaults.RestClientOptions = restClientOptions;
			defaults.OAuth2Options = oauthOptions;

			return defaults;
		}
	}
}
