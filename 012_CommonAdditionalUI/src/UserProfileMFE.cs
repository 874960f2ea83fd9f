/*
 * Holds the profile state kept on disk and reads and writes it as XML under the user's roaming
 * application-data folder. ProfileMFEHelper is created lazily as a singleton. Its constructor
 * resolves the file path, loads the file if present, then stamps the current release number into
 * the in-memory profile. Callers change Instance.Profile and call SaveProfile to persist it. The
 * 60- and 365-day constants set the dismissal and last-modified windows that App checks at
 * startup.
 */
using System;
using System.Xml.Serialization;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using UIFrameworkServices;
using System.IO;

namespace CommonAdditionalUI
{
    /// <summary>
    /// Shaped for XmlSerializer through public get/set properties and an implicit parameterless
    /// constructor. DateTime members absent from the file keep DateTime.MinValue.
    /// </summary>
    public class UserProfileMFE
    {
        public string RevitVersion { get; set; }
        [XmlArrayItem("Industry")]
        public uint[] Industries { get; set; }
        public string Role { get; set; }
        public DateTime IndustryLastModifiedDate { get; set; }
        public DateTime RoleLastModifiedDate { get; set; }
        public DateTime LastDismissedDate { get; set; }
        /// <summary>
        /// Defaults to the 365-day dismissal, so a deserialized profile without this element takes
        /// the 365-day branch. The file keeps it in days (XmlSerializer writes a TimeSpan empty).
        /// </summary>
        [XmlIgnore]
        public TimeSpan DismissDuration { get; set; } = TimeSpan.FromDays(ProfileMFEHelper.dismissDuration365Days);
        /// <summary>
        /// This is the member written to XML. Example: a stored 60 becomes TimeSpan.FromDays(60),
        /// which equals the 60-day value App compares against exactly.
        /// </summary>
        public double DismissDurationDays { get => DismissDuration.TotalDays; set => DismissDuration = TimeSpan.FromDays(value); }
    }

    sealed class ProfileMFEHelper
    {
        public static readonly int dismissDuration60Days = 60;
        public static readonly int dismissDuration365Days = 365;
        public static readonly int lastModified365Days = 365;
        static private ProfileMFEHelper mInstance = null;
        /// <summary>
        /// Fixed once in the constructor; SaveProfile and LoadProfile both use it.
        /// </summary>
        private string mProfileFilePath = "";
        private ProfileMFEHelper()
        {
            mProfileFilePath = GetProfileFilePath();
            LoadProfile();
            // Runs after LoadProfile, so the in-memory profile carries the current release number
            // and the next save writes it.
            Profile.RevitVersion = UIFrameworkServices.AutoNameService.getProductReleaseSubNumber();
        }

        /// <summary>
        /// Starts as a default profile and is replaced only when LoadProfile deserializes the file.
        /// </summary>
        public UserProfileMFE Profile { get; private set; } = new UserProfileMFE();

        public static ProfileMFEHelper Instance
        {
            get
            {
                if (mInstance == null)
                {
                    mInstance = new ProfileMFEHelper();
                }
                return mInstance;
            }
        }

        /// <summary>
        /// Creates the directory if needed, then FileMode.Create truncates any existing file and
        /// writes the whole profile. Failures are journaled, not thrown; the null-conditional calls
        /// skip the journal write when the add-in has not started.
        /// </summary>
        public void SaveProfile()
        {
            try
            {
                string directory = System.IO.Path.GetDirectoryName(mProfileFilePath);
                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }
                using (Stream stream = new FileStream(mProfileFilePath, FileMode.Create, FileAccess.Write))
                {
                    XmlSerializer serializer = new XmlSerializer(Profile.GetType());
                    serializer.Serialize(stream, Profile);
                }
            }
            catch (Exception ex)
            {
                App.UIControlApp?.ControlledApplication?.WriteJournalComment("Save user profile failed! Exception: " + ex.Message);
            }
        }

        /// <summary>
        /// A missing file leaves the default profile. If deserialization throws, the assignment
        /// never happens, so the default remains and the error is journaled.
        /// </summary>
        private void LoadProfile()
        {
            if (!File.Exists(mProfileFilePath))
            {
                return;
            }
            try
            {
                using (Stream stream = new FileStream(mProfileFilePath, FileMode.Open, FileAccess.Read))
                {
                    XmlSerializer serializer = new XmlSerializer(Profile.GetType());
                    Profile = serializer.Deserialize(stream) as UserProfileMFE;
                }
            }
            catch (Exception ex)
            {
                App.UIControlApp?.ControlledApplication?.WriteJournalComment("Load user profile failed! Exception: " + ex.Message);
            }
        }

        /// <summary>
        /// The address of the profile web page, from the setting HOST_PROFILE_MFE_URL.
        /// </summary>
        internal static string MfeOrigin => Environment.GetEnvironmentVariable("HOST_PROFILE_MFE_URL");

        /// <summary>
        /// Builds ApplicationData, then the AutoNameService root name segments, then
        /// ProfileMFE\ProfileMFE.xml. App checks whether this file exists to detect a first run.
        /// </summary>
        public static string GetProfileFilePath()
        {
            var appData = Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
            var backendPath = Path.Combine(AutoNameService.getAutodesk(), AutoNameService.getProductRootName());
            appData = Path.Combine(appData, backendPath);
            appData = Path.Combine(appData, Path.Combine("ProfileMFE", "ProfileMFE.xml"));
            return appData;
        }

        /// <summary>
        /// Maps lowercase hyphenated language tags to the profile page's codes. The Chinese
        /// variants and pt-br become underscore forms, for example zh-hant gives zh_TW. en-gb and
        /// any unlisted value, null included, give en.
        /// </summary>
        public static string ConvertLanguageToMFE(string language)
        {
            switch (language)
            {
                case "de":
                    return "de";
                case "es":
                    return "es";
                case "fr":
                    return "fr";
                case "it":
                    return "it";
                case "zh-hans":
                    return "zh_CN";
                case "zh-hant":
                    return "zh_TW";
                case "ja":
                    return "ja";
                case "ko":
                    return "ko";
                case "ru":
                    return "ru";
                case "cs":
                    return "cs";
                case "pl":
                    return "pl";
                case "pt-br":
                    return "pt_BR";
                case "en-gb":
                    return "en";
                default:
                    return "en";
            }
        }
    }
}
