namespace Revit.PrintHarness.Properties
{
    /// <summary>
    /// The add-in's strings (Properties/Resources.resx).
    /// </summary>
    internal class Resources
    {
        /// <summary>
        /// Built on first access and reused afterwards.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    // The base name must match the namespace and file of the embedded .resx, or
                    // every lookup below fails.
                    resourceMan = new global::System.Resources.ResourceManager("Revit.PrintHarness.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// While null, lookups use the current UI culture.
        /// </summary>
        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string String_Revit_CurrentLicenseStatusTitle
        {
            // Returns null if the key is not in the resources for the culture or its fallbacks.
            get { return ResourceManager.GetString("String_Revit_CurrentLicenseStatusTitle", Culture); }
        }

        internal static string String_Revit_CurrentLicenseStatus_MainInstruction
        {
            get { return ResourceManager.GetString("String_Revit_CurrentLicenseStatus_MainInstruction", Culture); }
        }

        internal static string String_Revit_CurrentLicenseStatus_MainContent
        {
            get { return ResourceManager.GetString("String_Revit_CurrentLicenseStatus_MainContent", Culture); }
        }
    }
}
