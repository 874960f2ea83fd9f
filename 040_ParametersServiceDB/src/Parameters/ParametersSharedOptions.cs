/*
 * Base settings shared by parameters option types: REST client options, 3 retries and retry-after
 * turned on. Each instance gets its own circuit breaker config with a 15 s break, 0.6 failure
 * threshold, minimum throughput 16 and 13 s sampling window.
 */
using Autodesk.Http;
using Autodesk.Http.CircuitBreaker;
using Autodesk.Http.DevPortal;
using System;
using System.Security.AccessControl;

namespace ParametersServiceDB.Parameters
{
	public abstract class ParametersSharedOptions
	{
		public RestClientOptions RestClientOptions { get; set; } = new();

		public int Retries { get; set; } = 3;

		public bool RetryAfter { get; set; } = true;

		protected ParametersSharedOptions()
		{
			CircuitBreaker = new CircuitBreakerConfig
			{
				DurationOfBreak = TimeSpan.FromSeconds(15),
				FailureThreshold = 0.6,
				MinimumThroughput = 16,
				Name = ParametersCircuitBreakerName,
				SamplingWindow = TimeSpan.FromSeconds(13)
			};
		}

		public CircuitBreakerConfig CircuitBreaker { get; set; }

		public static readonly string ParametersCircuitBreakerName = "DefaultParametersCircuitBreaker";
	}
}
