// Stand-in for the internal REST library's circuit breaker (Autodesk.Http.CircuitBreaker): after
// enough failed calls in the sampling window the breaker opens and calls fail at once until the
// break is over. Breakers are shared by name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Http.CircuitBreaker
{
    public class CircuitBreakerConfig
    {
        public string Name { get; set; }
        public TimeSpan DurationOfBreak { get; set; }
        public double FailureThreshold { get; set; }
        public int MinimumThroughput { get; set; }
        public TimeSpan SamplingWindow { get; set; }
    }

    public class BrokenCircuitException : Exception
    {
        public BrokenCircuitException(string name) : base($"The circuit '{name}' is open.") { }
    }

    internal class Breaker
    {
        private static readonly Dictionary<string, Breaker> s_breakers = new Dictionary<string, Breaker>();
        private readonly CircuitBreakerConfig m_config;
        private readonly List<(DateTime at, bool failed)> m_calls = new List<(DateTime, bool)>();
        private DateTime m_openUntil = DateTime.MinValue;

        private Breaker(CircuitBreakerConfig config) { m_config = config; }

        internal static Breaker For(CircuitBreakerConfig config)
        {
            lock (s_breakers)
            {
                if (!s_breakers.TryGetValue(config.Name ?? string.Empty, out Breaker b))
                    s_breakers[config.Name ?? string.Empty] = b = new Breaker(config);
                return b;
            }
        }

        internal void CheckClosed()
        {
            lock (m_calls)
                if (DateTime.UtcNow < m_openUntil)
                    throw new BrokenCircuitException(m_config.Name);
        }

        internal void Record(bool failed)
        {
            lock (m_calls)
            {
                DateTime now = DateTime.UtcNow;
                m_calls.Add((now, failed));
                m_calls.RemoveAll(c => now - c.at > m_config.SamplingWindow);
                if (m_calls.Count >= m_config.MinimumThroughput && m_calls.Count(c => c.failed) >= m_config.FailureThreshold * m_calls.Count)
                {
                    m_openUntil = now + m_config.DurationOfBreak;
                    m_calls.Clear();
                }
            }
        }
    }
}
