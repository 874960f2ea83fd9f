using System.Globalization;
using System.Resources;

namespace EnergyAnalysis.Properties
{
    /// <summary>
    /// The add-in's strings (Resources.resx): the terms of use (RTF) and the dialog's texts.
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("EnergyAnalysis.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        /// <summary>
        /// While null, lookups use the thread's current UI culture.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// GetString returns null when the name is absent.
        /// </summary>
        internal static string TermsOfUse_en_US => ResourceManager.GetString("TermsOfUse_en_US", Culture);

        internal static string STRING_BUTTON_TOU_ACCEPT => ResourceManager.GetString("STRING_BUTTON_TOU_ACCEPT", Culture);

        internal static string STRING_BUTTON_TOU_REJECT => ResourceManager.GetString("STRING_BUTTON_TOU_REJECT", Culture);

        internal static string STRING_LABEL_TOU_DLG => ResourceManager.GetString("STRING_LABEL_TOU_DLG", Culture);
    }
}
