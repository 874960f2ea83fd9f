/*
 * Reads the worker's environment and credentials from process environment variables on every
 * property access, with nothing cached. Detailed worker environment names collapse onto three
 * coarse codes. A missing or unrecognised value falls back to Stg.
 */
using System;
using System.Collections.Generic;
using log4net;

namespace Autodesk.ExtractorUtility
{
    public enum EnvironmentCode
    {
        Dev = 0,
        Stg = 1,
        Prod = 2,
    }

    public enum WorkerEnvironmentCode
    {
        dev = 0,
        stg = 1,
        prod = 2,
        pue2 = 3,
        sfrue2 = 4,
        pfrue2 = 5,
    }

    public static class WorkerEnvironment
    {
        const string CredentialKeyEnvVar = "rvt_extractor_key";
        const string CredentialSecretEnvVar = "rvt_extractor_secret";
        const string CredentialSecretFallbackEnvVar = "rvt_extractor_secret_fallback";
        const string CurrentEnvironmentEnvVar = "WORKER.ENV";

        /// <summary>
        /// The regional names map onto Prod or Stg. A WorkerEnvironmentCode without an entry here
        /// makes CurrentEnvironmentCode fall back to Stg.
        /// </summary>
        static readonly Dictionary<WorkerEnvironmentCode, EnvironmentCode> EnvironmentCodeMap =
            new Dictionary<WorkerEnvironmentCode, EnvironmentCode>
            {
                {WorkerEnvironmentCode.dev, EnvironmentCode.Dev},
                {WorkerEnvironmentCode.stg, EnvironmentCode.Stg},
                {WorkerEnvironmentCode.prod, EnvironmentCode.Prod},
                {WorkerEnvironmentCode.pue2, EnvironmentCode.Prod},
                {WorkerEnvironmentCode.sfrue2, EnvironmentCode.Stg},
                {WorkerEnvironmentCode.pfrue2, EnvironmentCode.Prod}
            };

        public static EnvironmentCode CurrentEnvironmentCode
        {
            get
            {
                var getCurrentEnvironmentCode = Environment.GetEnvironmentVariable(CurrentEnvironmentEnvVar);
                if (!string.IsNullOrEmpty(getCurrentEnvironmentCode))
                {
                    // Parsing ignores case and surrounding spaces, so " PROD " yields prod and
                    // then Prod. Enum.TryParse also accepts numbers: "3" parses to pue2 and maps
                    // to Prod, while "9" parses but has no map entry, so it ends at Stg.
                    if (Enum.TryParse(getCurrentEnvironmentCode.Trim(), true, out WorkerEnvironmentCode currentEnvironmentCode))
                    {
                        if (EnvironmentCodeMap.TryGetValue(currentEnvironmentCode, out EnvironmentCode environmentCode))
                        {
                            return environmentCode;
                        }
                    }
                }
                // This is reached when the variable is unset, empty, unparsable or unmapped.
                return EnvironmentCode.Stg;
            }
        }

        /// <summary>
        /// Environment.GetEnvironmentVariable returns null when the variable is not set.
        /// </summary>
        public static string CredentialKey => Environment.GetEnvironmentVariable(CredentialKeyEnvVar);

        public static string CredentialSecret => Environment.GetEnvironmentVariable(CredentialSecretEnvVar);

        public static string CredentialSecretFallback
        {
            get
            {
                // An empty fallback variable counts as unset, so the primary secret is returned
                // instead.
                if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable(CredentialSecretFallbackEnvVar)))
                {
                    return Environment.GetEnvironmentVariable(CredentialSecretFallbackEnvVar);
                }

                return CredentialSecret;
            }
        }
    }
}
