/*
 * Provides service URLs from a lazily built shared instance that is checked on every access
 * against the staging flag of AdWebServicesBase. Staging values come from the add-in assembly's
 * own .config file, and production values come from the compiled Properties.Settings.
 */
using Autodesk.Revit;
using System.Configuration;

namespace EnergyAnalysis.Helpers
{
    public class Config
    {

        /// <summary>
        /// The cached instance; `m_isStagingServer` records which server mode it was built for.
        /// </summary>
        private static Config _Config;
        private bool m_isStagingServer;

        public string Insight360Url { get; private set; }

        public string SSOUrl { get; private set; }

        public string ForgeApiUrl { get; private set; }

        public string InsightForgeApiBasePath { get; private set; }
        

        public static Config instance
        {
            get
            {
                AdWebServicesBase awsBase = AdWebServicesBase.GetInstance();
                var isUsingStagingServer = awsBase.IsUsingStagingServer();

                // Rebuilds when the mode changes: built for production, a later call that finds
                // staging active reads the .config file instead.
                if ( (_Config == null) || (_Config.m_isStagingServer != isUsingStagingServer) )
                {
                    _Config = _ReadConfig(isUsingStagingServer);
                }

                return _Config;
                
            }
        }

        /// <summary>
        /// A private constructor, so instances come only from `_ReadConfig`.
        /// </summary>
        private Config() { }

        private static Config _ReadConfig(bool isUsingStagingServer)
        {
            Config settings = new Config();
            settings.m_isStagingServer = isUsingStagingServer;

            if (isUsingStagingServer)
            {
                // The assembly path with ".config" appended, for example "Addin.dll" gives
                // "Addin.dll.config".
                string addinConfigPath = settings.GetType().Assembly.Location + ".config";

                ExeConfigurationFileMap assemblyConfigMap = new ExeConfigurationFileMap();
                assemblyConfigMap.ExeConfigFilename = addinConfigPath;
                Configuration addInConfiguration = ConfigurationManager.OpenMappedExeConfiguration(assemblyConfigMap, ConfigurationUserLevel.None);

                // If a key is missing, the settings indexer returns null and reading `.Value`
                // throws.
                settings.Insight360Url = addInConfiguration.AppSettings.Settings["Insight360UrlStaging"].Value;
                settings.SSOUrl = addInConfiguration.AppSettings.Settings["SSOUrlStaging"].Value;
                settings.ForgeApiUrl = addInConfiguration.AppSettings.Settings["ForgeApiStagingUrl"].Value;
                // The base path uses the same key name in staging, with no "Staging" suffix.
                settings.InsightForgeApiBasePath = addInConfiguration.AppSettings.Settings["InsightForgeApiBasePath"].Value;
            }
            else
            {
                //use production

                settings.Insight360Url = Properties.Settings.Default.Insight360Url;
                settings.SSOUrl = Properties.Settings.Default.SSOUrl;
                settings.ForgeApiUrl = Properties.Settings.Default.ForgAPIUrl;
                settings.InsightForgeApiBasePath = Properties.Settings.Default.InsightForgeApiBasePath;

            }

            return settings;
        }

    }
}
