using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Resources;

namespace ResultsExplorer.Properties
{
    /// <summary>
    /// The explorer's texts (Properties/Resources.resx) and images; the images are blank
    /// placeholders of the size they are drawn at.
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;
        /// <summary>
        /// While this is null, lookups use the current thread's CurrentUICulture.
        /// </summary>
        private static CultureInfo resourceCulture;
        /// <summary>
        /// Keyed by image name. Every getter returns the same Bitmap instance for its name, so a
        /// caller that disposes it leaves a disposed image for all later callers.
        /// </summary>
        private static readonly Dictionary<string, Bitmap> images = new Dictionary<string, Bitmap>();

        internal static ResourceManager ResourceManager
        {
            get
            {
                // The ResourceManager is created on first use and then reused. The base name must
                // match the embedded resources' full name. If it doesn't, the GetString calls
                // throw MissingManifestResourceException.
                if (resourceMan == null)
                    resourceMan = new ResourceManager("ResultsExplorer.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            // Affects every later lookup, because each string property asks the ResourceManager
            // again and keeps no copy.
            set { resourceCulture = value; }
        }

        /// <summary>
        /// Returns one shared blank bitmap per name, made on the first request. The size counts
        /// only on that first call: a later call with the same name but another size still gets the
        /// first bitmap. For example, if "IMAGE_SpinDown" is first asked for at 9 by 5, it stays 9
        /// by 5. Width and height must be positive, or the Bitmap constructor throws
        /// ArgumentException.
        /// </summary>
        private static Bitmap Placeholder(string name, int width, int height)
        {
            if (!images.TryGetValue(name, out Bitmap image))
                images[name] = image = new Bitmap(width, height);
            return image;
        }

        internal static string AnalysisSelfWeightIgnore
        {
            // GetString returns null when the key is missing from this culture and all its
            // fallbacks. Renaming a key in the resx without renaming it here gives null, not a
            // compile error.
            get { return ResourceManager.GetString("AnalysisSelfWeightIgnore", resourceCulture); }
        }

        internal static string CAPTION_Default
        {
            get { return ResourceManager.GetString("CAPTION_Default", resourceCulture); }
        }

        internal static string CAPTION_FORMAT_ForResultsDialog
        {
            get { return ResourceManager.GetString("CAPTION_FORMAT_ForResultsDialog", resourceCulture); }
        }

        internal static string COMBO_FORMAT_DefaultUnit
        {
            get { return ResourceManager.GetString("COMBO_FORMAT_DefaultUnit", resourceCulture); }
        }

        internal static string ConcentratedMembers
        {
            get { return ResourceManager.GetString("ConcentratedMembers", resourceCulture); }
        }

        internal static string ConcentratedSurfaces
        {
            get { return ResourceManager.GetString("ConcentratedSurfaces", resourceCulture); }
        }

        internal static string Dialog_CannotGetDialog
        {
            get { return ResourceManager.GetString("Dialog_CannotGetDialog", resourceCulture); }
        }

        internal static string Dialog_Connecting
        {
            get { return ResourceManager.GetString("Dialog_Connecting", resourceCulture); }
        }

        internal static string Dialog_CreateView
        {
            get { return ResourceManager.GetString("Dialog_CreateView", resourceCulture); }
        }

        internal static string Dialog_NoStyles
        {
            get { return ResourceManager.GetString("Dialog_NoStyles", resourceCulture); }
        }

        internal static string Dialog_ResumeDownload
        {
            get { return ResourceManager.GetString("Dialog_ResumeDownload", resourceCulture); }
        }

        internal static string Dialog_Verification_Consistency
        {
            get { return ResourceManager.GetString("Dialog_Verification_Consistency", resourceCulture); }
        }

        internal static string Dialog_Verification_Models
        {
            get { return ResourceManager.GetString("Dialog_Verification_Models", resourceCulture); }
        }

        internal static string Dialog_Verification_NoProject
        {
            get { return ResourceManager.GetString("Dialog_Verification_NoProject", resourceCulture); }
        }

        internal static string Dialog_Verification_NoResults
        {
            get { return ResourceManager.GetString("Dialog_Verification_NoResults", resourceCulture); }
        }

        internal static string Dialog_Verification_NoResults_For_LoadCase
        {
            get { return ResourceManager.GetString("Dialog_Verification_NoResults_For_LoadCase", resourceCulture); }
        }

        internal static string Dialog_Verification_NoResults_Part_Selection
        {
            get { return ResourceManager.GetString("Dialog_Verification_NoResults_Part_Selection", resourceCulture); }
        }

        internal static string Dialog_Verification_NoResults_Selection
        {
            get { return ResourceManager.GetString("Dialog_Verification_NoResults_Selection", resourceCulture); }
        }

        internal static string Dialog_Verification_SetData
        {
            get { return ResourceManager.GetString("Dialog_Verification_SetData", resourceCulture); }
        }

        internal static string Dialog_Verification_Status
        {
            get { return ResourceManager.GetString("Dialog_Verification_Status", resourceCulture); }
        }

        internal static string Exception_DataNotConsistent
        {
            get { return ResourceManager.GetString("Exception_DataNotConsistent", resourceCulture); }
        }

        internal static string Exception_NoProject
        {
            get { return ResourceManager.GetString("Exception_NoProject", resourceCulture); }
        }

        internal static string FORMAT_Dialog_SetData
        {
            get { return ResourceManager.GetString("FORMAT_Dialog_SetData", resourceCulture); }
        }

        internal static string Info_AnalyticalModelHidden
        {
            get { return ResourceManager.GetString("Info_AnalyticalModelHidden", resourceCulture); }
        }

        internal static string Info_AnalyticalModelHiddenForSet
        {
            get { return ResourceManager.GetString("Info_AnalyticalModelHiddenForSet", resourceCulture); }
        }

        internal static string Info_CanNotReadHeader
        {
            get { return ResourceManager.GetString("Info_CanNotReadHeader", resourceCulture); }
        }

        internal static string Info_LegendName
        {
            get { return ResourceManager.GetString("Info_LegendName", resourceCulture); }
        }

        internal static string Info_LegendNameIncoherent
        {
            get { return ResourceManager.GetString("Info_LegendNameIncoherent", resourceCulture); }
        }

        internal static string Info_LegendNameIncoherentWithoutLoads
        {
            get { return ResourceManager.GetString("Info_LegendNameIncoherentWithoutLoads", resourceCulture); }
        }

        internal static string Info_LegendNameWithoutLoads
        {
            get { return ResourceManager.GetString("Info_LegendNameWithoutLoads", resourceCulture); }
        }

        internal static string Info_NoResults
        {
            get { return ResourceManager.GetString("Info_NoResults", resourceCulture); }
        }

        internal static string Info_SignedOut
        {
            get { return ResourceManager.GetString("Info_SignedOut", resourceCulture); }
        }

        internal static string LinearMembers
        {
            get { return ResourceManager.GetString("LinearMembers", resourceCulture); }
        }

        internal static string LinearSurfaces
        {
            get { return ResourceManager.GetString("LinearSurfaces", resourceCulture); }
        }

        internal static string PARSER_ERROR_AnalyseIdNullOrEmpty
        {
            get { return ResourceManager.GetString("PARSER_ERROR_AnalyseIdNullOrEmpty", resourceCulture); }
        }

        internal static string PARSER_ERROR_CanNotSetReader
        {
            get { return ResourceManager.GetString("PARSER_ERROR_CanNotSetReader", resourceCulture); }
        }

        internal static string PARSER_ERROR_DesktopClientNull
        {
            get { return ResourceManager.GetString("PARSER_ERROR_DesktopClientNull", resourceCulture); }
        }

        internal static string PARSER_ERROR_IdNotValid
        {
            get { return ResourceManager.GetString("PARSER_ERROR_IdNotValid", resourceCulture); }
        }

        internal static string PARSER_ERROR_LoadCaseNoData
        {
            get { return ResourceManager.GetString("PARSER_ERROR_LoadCaseNoData", resourceCulture); }
        }

        internal static string PARSER_ERROR_ProjectIdIsNullOrEmpty
        {
            get { return ResourceManager.GetString("PARSER_ERROR_ProjectIdIsNullOrEmpty", resourceCulture); }
        }

        internal static string PARSER_ERROR_ProjectNotFound
        {
            get { return ResourceManager.GetString("PARSER_ERROR_ProjectNotFound", resourceCulture); }
        }

        internal static string PARSER_ERROR_ResultsIdsNullOrEmpty
        {
            get { return ResourceManager.GetString("PARSER_ERROR_ResultsIdsNullOrEmpty", resourceCulture); }
        }

        internal static string StringNoResultsForThisLoadCase
        {
            get { return ResourceManager.GetString("StringNoResultsForThisLoadCase", resourceCulture); }
        }

        internal static string String_Bars
        {
            get { return ResourceManager.GetString("String_Bars", resourceCulture); }
        }

        internal static string String_CaptionError
        {
            get { return ResourceManager.GetString("String_CaptionError", resourceCulture); }
        }

        internal static string String_CaptionWarning
        {
            get { return ResourceManager.GetString("String_CaptionWarning", resourceCulture); }
        }

        internal static string String_Envelope
        {
            get { return ResourceManager.GetString("String_Envelope", resourceCulture); }
        }

        internal static string String_MAX
        {
            get { return ResourceManager.GetString("String_MAX", resourceCulture); }
        }

        internal static string String_MIN
        {
            get { return ResourceManager.GetString("String_MIN", resourceCulture); }
        }

        internal static string String_Nodes
        {
            get { return ResourceManager.GetString("String_Nodes", resourceCulture); }
        }

        internal static string String_Surfaces
        {
            get { return ResourceManager.GetString("String_Surfaces", resourceCulture); }
        }

        /// <summary>
        /// The name passed in is the cache key, so each image needs its own. Two properties sharing
        /// a name would share one bitmap and its first size.
        /// </summary>
        internal static Bitmap IMAGE_OK
        {
            get { return Placeholder("IMAGE_OK", 16, 16); }
        }

        internal static Bitmap IMAGE_SpinDown
        {
            // The spin arrows are 9 by 5, unlike the 16 by 16 status icons.
            get { return Placeholder("IMAGE_SpinDown", 9, 5); }
        }

        internal static Bitmap IMAGE_SpinUp
        {
            get { return Placeholder("IMAGE_SpinUp", 9, 5); }
        }

        /// <summary>
        /// The only 32 by 32 image. Its size matches the "_32" in its name.
        /// </summary>
        internal static Bitmap ResultsManager_32
        {
            get { return Placeholder("ResultsManager_32", 32, 32); }
        }

        internal static Bitmap done
        {
            get { return Placeholder("done", 16, 16); }
        }

        internal static Bitmap failed
        {
            get { return Placeholder("failed", 16, 16); }
        }

        internal static Bitmap progress
        {
            get { return Placeholder("progress", 16, 16); }
        }
    }
}
