using System.Configuration;

namespace EnergyAnalysis.Properties
{
    /// <summary>
    /// The add-in's application settings: the production addresses of the services. They are
    /// empty here; the staging addresses come from the assembly's .config file (see Config).
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("")]
        public string Insight360Url
        {
            get { return (string)this["Insight360Url"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("")]
        public string SSOUrl
        {
            get { return (string)this["SSOUrl"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("")]
        public string ForgAPIUrl
        {
            get { return (string)this["ForgAPIUrl"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("")]
        public string InsightForgeApiBasePath
        {
            get { return (string)this["InsightForgeApiBasePath"]; }
        }
    }
}
