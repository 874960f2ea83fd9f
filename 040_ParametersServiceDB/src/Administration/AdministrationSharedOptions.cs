/*
 * Base settings shared by administration option types: REST client options, retries, a retry-after
 * switch and a circuit breaker config. Each instance gets its own breaker config with a 15 s
 * break, 0.6 failure threshold, minimum throughput 16 and 13 s sampling window.
 */
using Autodesk.Http.CircuitBreaker;
using Autodesk.Http;
using System;
using Autodesk.Http.DevPortal;

namespace ParametersServiceDB.Administration
{
	public abstract class AdministrationSharedOptions
	{
        public RestClientOptions RestClientOptions { get; set; } = new();

        /// <summary>
        /// A value of 0 or less turns retry off when IServiceCollectionExtension builds the client
        /// defaults.
        /// </summary>
        public int Retries { get; set; } = 3;

        public bool RetryAfter { get; set; } = true;

        protected AdministrationSharedOptions()
        {
            CircuitBreaker = new CircuitBreakerConfig
            {
                DurationOfBreak = TimeSpan.FromSeconds(15),
                FailureThreshold = 0.6,
                MinimumThroughput = 16,
                Name = AdministrationCircuitBreakerName,
                SamplingWindow = TimeSpan.FromSeconds(13)
            };
        }

        public CircuitBreakerConfig CircuitBreaker { get; set; }

        public static readonly string AdministrationCircuitBreakerName = "DefaultAdministrationCircuitBreaker";
    }
}
