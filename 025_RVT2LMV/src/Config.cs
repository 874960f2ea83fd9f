using System;

namespace RVT2LMV
{
    /// <summary>
    /// Settings of the export.
    /// </summary>
    public static class Config
    {
        /// <summary>
        /// Seconds that adding 10000 elements may take before a full garbage collection is forced.
        /// </summary>
        public static int ThresholdFor10000ElementsInSeconds { get; set; } = 30;
    }
}
