using System.Globalization;
using System.Resources;

namespace Revit.PrintHarness.PHUtility
{
    /// <summary>
    /// The library's localized strings (PHUtilityResource.resx).
    /// </summary>
    internal class PHUtilityResource
    {
        private static ResourceManager s_resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                // The manager is created on first use and reused by every later lookup.
                if (s_resourceManager == null)
                {
                    // The base name must match the namespace and file name of the embedded .resx.
                    // If it does not, every GetString call throws
                    // MissingManifestResourceException.
                    s_resourceManager = new ResourceManager("Revit.PrintHarness.PHUtility.PHUtilityResource", typeof(PHUtilityResource).Assembly);
                }
                return s_resourceManager;
            }
        }

        /// <summary>
        /// When null, each lookup uses the current UI culture.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// Each property returns null if the key is absent from the neutral resources and every
        /// culture resource.
        /// </summary>
        internal static string MessageBoxTitle { get { return ResourceManager.GetString("MessageBoxTitle", Culture); } }
        internal static string ErrorDescriptionDefault { get { return ResourceManager.GetString("ErrorDescriptionDefault", Culture); } }
        internal static string WarningDescriptionDefault { get { return ResourceManager.GetString("WarningDescriptionDefault", Culture); } }
        internal static string DriverIncompatibleDefault { get { return ResourceManager.GetString("DriverIncompatibleDefault", Culture); } }
        internal static string HelpFileNotFound { get { return ResourceManager.GetString("HelpFileNotFound", Culture); } }
        internal static string HelpFileName { get { return ResourceManager.GetString("HelpFileName", Culture); } }
    }
}
