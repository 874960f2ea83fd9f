/*
 * Revit add-in entry point that, unless the ini key Misc/DoDEnvironment_DisableCloud is nonzero or
 * web services report a FedRAMP environment, waits for Revit to finish initializing, decides
 * whether to show the profile dialog, and binds a Revit command that opens it on demand. The
 * startup decision runs only when an Identity.ini file sits beside the host executable and the
 * profile page answers. It then weighs the locally saved profile's dismissal date and the server's
 * industry and role last-modified dates against 60- and 365-day windows. Those dates come from a
 * GraphQL POST to a profile service whose address is read from the cloud configuration provider,
 * with built-in fallbacks. OnStartup sets the static UIControlApp first, and every
 * WriteJournalComment call in this class goes through it, so these methods rely on OnStartup
 * having run.
 */
using Autodesk.Revit.CloudConfiguration;
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using System.Windows;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.ApplicationServices;
using Autodesk.UI.Windows;
using Autodesk.Revit;
using Autodesk.Private.InfoCenter;
using UIFrameworkServices;
using System.Net.Http;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UserInterfaceUtility.Framework.Locale;
using System.Net.Http.Headers;

namespace CommonAdditionalUI
{
    public class App : IExternalApplication
    {
        /// <summary>
        /// Set only on the cloud-enabled path of OnStartup; when that path is skipped it stays
        /// null.
        /// </summary>
        public static string Language { get; protected set; }

        /// <summary>
        /// Assigned as the first step of OnStartup; journal writes and dialog parenting read it, so
        /// it is null until Revit has called OnStartup.
        /// </summary>
        public static UIControlledApplication UIControlApp { get; private set; }

        /// <summary>
        /// Null means not checked yet; after the first IsFederalEnvironment call it holds the
        /// answer for this App instance, including a false cached after a failure.
        /// </summary>
        private bool? isFedRampEnabled = null;

        /// <summary>
        /// Filled in AppInitializedHandler; stays null before that event, or when the sender is not
        /// an Application. GetLastModifiedDateStrFromServerAsync then falls back to its built-in
        /// URLs.
        /// </summary>
        private static ICloudConfigurationProvider _cloudConfigurationProvider;

        /// <summary>
        /// Dereferences UIControlApp, so it may only be called after OnStartup has stored it.
        /// </summary>
        public static string GetCurrentUsersAddinsDataFolderPath()
        {
            return UIControlApp.ControlledApplication.CurrentUsersAddinsDataFolderPath;
        }

        /// <summary>
        /// Looks the environment up once and caches it. An exception caches false and is journaled
        /// through JournalService, so a failed lookup is not retried for the rest of the session.
        /// </summary>
        internal bool IsFederalEnvironment()
        {
            if (isFedRampEnabled != null)
            {
                return (bool)isFedRampEnabled;
            }
            try
            {
                AdWebServicesBase adWebServicesBase = AdWebServicesBase.GetInstance();
                // If GetInstance returns null the lookup counts as failed and the cached answer is
                // false.
                if (adWebServicesBase != null)
                    isFedRampEnabled = adWebServicesBase.Environment == AdWebServicesEnvironment.FedRAMP;
                else
                    isFedRampEnabled = false;
            }
            catch (Exception ex)
            {
                isFedRampEnabled = false;
                JournalService.outputComment("IsFederalEnvironment failed due to " + ex.Message);
            }
            return (bool)isFedRampEnabled;
        }

        /// <summary>
        /// The ini integer defaults to 0, so a missing key counts as cloud enabled. When either
        /// condition fails, no handler or command binding is registered, but startup still reports
        /// success.
        /// </summary>
        public Result OnStartup(UIControlledApplication uiApp)
        {
            UIControlApp = uiApp;
            int revitDoDEnvironment_DisableCloud = Autodesk.Revit.ApplicationServices.Application.ReadRevitIniInteger("Misc", "DoDEnvironment_DisableCloud", 0);
            // Because && short-circuits, a nonzero ini value skips IsFederalEnvironment, and its
            // cache stays null.
            if (revitDoDEnvironment_DisableCloud == 0 && !IsFederalEnvironment())
            {
                Language = LocaleHelper.convertLanguage(uiApp.ControlledApplication.Language.ToString());
                uiApp.ControlledApplication.ApplicationInitialized += AppInitializedHandler;

                // Binding this existing Revit command ID routes the command to
                // OnProfileMFEExecute. CanProfileMFEExecute keeps it enabled in every state.
                AddInCommandBinding profileCommandBinding = uiApp.CreateAddInCommandBinding(RevitCommandId.LookupCommandId("ID_DEBUG_DISPLAY_PROFILE_DIALOG"));
                profileCommandBinding.Executed += OnProfileMFEExecute;
                profileCommandBinding.CanExecute += CanProfileMFEExecute;
            }
            return Result.Succeeded;
        }

        /// <summary>
        /// Detaches the initialization handler that OnStartup attached on the cloud-enabled path.
        /// </summary>
        public Result OnShutdown(UIControlledApplication uiApp)
        {
            uiApp.ControlledApplication.ApplicationInitialized -= AppInitializedHandler;
            return Result.Succeeded;
        }

        /// <summary>
        /// Runs once Revit has initialized. It caches the cloud configuration provider before any
        /// fetch, so GetLastModifiedDateStrFromServerAsync can use it. An exception from any step,
        /// including the network check or the dialog, is journaled under the RunProfileFetch label.
        /// </summary>
        private void AppInitializedHandler(Object sender, ApplicationInitializedEventArgs evtArgs)
        {
            try
            {
                _cloudConfigurationProvider = (sender as Autodesk.Revit.ApplicationServices.Application)?.GetExtendedApiService<ICloudConfigurationProvider>();

                bool showDlg = false;
                string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
                // Identity.ini is looked up in the AppDomain base directory. If the file is
                // missing, the && skips the blocking HTTP check in IsNetworkAvailable.
                string hostIniPath = Path.Combine(baseDirectory, "Identity.ini");
                if (File.Exists(hostIniPath) && IsNetworkAvailable())
                {
                    // Task.Run moves the async chain onto a thread-pool thread, and
                    // GetAwaiter().GetResult() blocks this handler until it finishes. GetResult
                    // rethrows the original exception rather than an AggregateException, and the
                    // catch below journals it.
                    showDlg = Task.Run(async () => await RunProfileFetch()).GetAwaiter().GetResult();
                    if (showDlg)
                    {
                        ProfileMFEDlg.ShowDlg();
                    }
                }
            }
            catch (Exception ex)
            {
                UIControlApp.ControlledApplication.WriteJournalComment("Exception in RunProfileFetch: " + ex.Message);
            }
        }

        /// <summary>
        /// Returns true when the dialog should appear. A user who is not logged in gets false. With
        /// no saved profile file, the server dates are fetched at once. A saved 60-day dismissal is
        /// rechecked after more than 60 days, and a 365-day dismissal after at least 365 days. Any
        /// other DismissDuration value yields false.
        /// </summary>
        private async Task<bool> RunProfileFetch()
        {
            bool showDlg = false;

            AdWebServicesBase adWebServicesBase = AdWebServicesBase.GetInstance();

            if (adWebServicesBase.IsLoggedIn())
            {
                var sub = AutoNameService.getProductReleaseSubNumber();
                string profileFilePath = ProfileMFEHelper.GetProfileFilePath();
                // A UTC timestamp taken once, so every window in this call is measured from the
                // same instant.
                DateTime currentTime = DateTime.UtcNow;

                // A missing file is treated as a first run. Note that ProfileMFEHelper.Instance
                // has already loaded whatever file existed, so Profile holds defaults here.
                if (!File.Exists(profileFilePath))
                {
                    try
                    {
                        LastModifiedResult lastModifiedResult = await GetLastModifiedDateStrFromServerAsync();
                        if (lastModifiedResult.IsSuccess)
                        {
                            ConvertLastModifiedDateTimeFromStr(
                                lastModifiedResult.IndustryLastModifiedStr,
                                lastModifiedResult.RoleLastModifiedStr,
                                out var industryLastModified,
                                out var roleLastModified
                            );

                            ProfileMFEHelper.Instance.Profile.IndustryLastModifiedDate = industryLastModified;
                            ProfileMFEHelper.Instance.Profile.RoleLastModifiedDate = roleLastModified;

                            // Example: a role date 400 days old makes isRole365 true. Dates 100
                            // days old make both flags false. An empty server value parses to
                            // DateTime.MinValue, so its flag is true and the dialog is shown.
                            bool isIndustry365 = currentTime >= industryLastModified.AddDays(ProfileMFEHelper.lastModified365Days);
                            bool isRole365 = currentTime >= roleLastModified.AddDays(ProfileMFEHelper.lastModified365Days);

                            if (isIndustry365 || isRole365)
                            {
                                showDlg = true;
                            }
                            else
                            {
                                // Saving creates the file, so the next startup takes a
                                // DismissDuration branch. With the default 365-day duration and
                                // LastDismissedDate still at MinValue, that branch goes straight
                                // to GetShowDlgLastModifiedDateAsync using the dates just cached.
                                // When the dialog is shown, or the fetch reports failure, nothing
                                // is saved and the file stays absent.
                                ProfileMFEHelper.Instance.SaveProfile();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        UIControlApp.ControlledApplication.WriteJournalComment("Exception in GetLastModifiedDateStrFromServerAsync: " + ex.Message);
                    }
                }
                else if (ProfileMFEHelper.Instance.Profile.DismissDuration == TimeSpan.FromDays(ProfileMFEHelper.dismissDuration60Days))
                {
                    double daysElapsed = (currentTime - ProfileMFEHelper.Instance.Profile.LastDismissedDate).TotalDays;
                    // A strict comparison: exactly 60.0 days elapsed is not enough, whereas the
                    // 365-day branch below accepts equality.
                    if (daysElapsed > ProfileMFEHelper.dismissDuration60Days)
                    {
                        try
                        {
                            showDlg = await GetShowDlgLastModifiedDateAsync();
                        }
                        catch (Exception ex)
                        {
                            UIControlApp.ControlledApplication.WriteJournalComment("Exception in GetShowDlgLastModifiedDateAsync: " + ex.Message);
                        }
                    }
                }
                else if (ProfileMFEHelper.Instance.Profile.DismissDuration == TimeSpan.FromDays(ProfileMFEHelper.dismissDuration365Days))
                {
                    if (currentTime >= ProfileMFEHelper.Instance.Profile.LastDismissedDate.AddDays(ProfileMFEHelper.dismissDuration365Days))
                    {
                        try
                        {
                            showDlg = await GetShowDlgLastModifiedDateAsync();
                        }
                        catch (Exception ex)
                        {
                            UIControlApp.ControlledApplication.WriteJournalComment("Exception in GetShowDlgLastModifiedDateAsync: " + ex.Message);
                        }
                    }
                }
            }
            return showDlg;
        }

        /// <summary>
        /// Checks the cached dates first and makes no request unless one of them is at least 365
        /// days old. Only then does it refetch. It returns true only if a fresh date is still 365
        /// or more days old. Otherwise it saves the refreshed dates and returns false. A failed
        /// fetch or an exception also gives false.
        /// </summary>
        public static async Task<bool> GetShowDlgLastModifiedDateAsync()
        {
            DateTime currentTime = DateTime.UtcNow;

            DateTime industryLastModifiedDateCache = ProfileMFEHelper.Instance.Profile.IndustryLastModifiedDate;
            DateTime roleLastModifiedDateCache = ProfileMFEHelper.Instance.Profile.RoleLastModifiedDate;

            // Example: cached industry and role dates 20 and 10 days old make both flags false, so
            // the method returns false with no network call.
            bool isIndustry365 = currentTime >= industryLastModifiedDateCache.AddDays(ProfileMFEHelper.lastModified365Days);
            bool isRole365 = currentTime >= roleLastModifiedDateCache.AddDays(ProfileMFEHelper.lastModified365Days);

            if (isIndustry365 || isRole365)
            {
                try
                {
                    LastModifiedResult lastModifiedResult = await GetLastModifiedDateStrFromServerAsync();
                    if (lastModifiedResult.IsSuccess)
                    {
                        ConvertLastModifiedDateTimeFromStr(
                            lastModifiedResult.IndustryLastModifiedStr,
                            lastModifiedResult.RoleLastModifiedStr,
                            out var industryLastModified,
                            out var roleLastModified
                        );

                        ProfileMFEHelper.Instance.Profile.IndustryLastModifiedDate = industryLastModified;
                        ProfileMFEHelper.Instance.Profile.RoleLastModifiedDate = roleLastModified;

                        bool cachedIsIndustry365 = currentTime >= industryLastModified.AddDays(ProfileMFEHelper.lastModified365Days);
                        bool cachedIsRole365 = currentTime >= roleLastModified.AddDays(ProfileMFEHelper.lastModified365Days);

                        if (cachedIsIndustry365 || cachedIsRole365)
                        {
                            return true;
                        }
                        else
                        {
                            // Persisting the newer dates pushes the next server query back until
                            // one of them ages past 365 days again.
                            ProfileMFEHelper.Instance.SaveProfile();
                        }
                    }
                }
                catch (Exception ex)
                {
                    UIControlApp.ControlledApplication.WriteJournalComment("Exception in GetLastModifiedDateStrFromServerAsync: " + ex.Message);
                }
            }

            return false;
        }

        /// <summary>
        /// Builds a GraphQL user-profile query, POSTs it with a bearer token, and pulls both
        /// last-modified fields from wherever they appear in the reply. IsSuccess becomes true only
        /// after a 2xx body has been read and parsed. Even then a missing field leaves its string
        /// null, which later parses as MinValue. Exceptions are journaled here rather than thrown.
        /// </summary>
        public static async Task<LastModifiedResult> GetLastModifiedDateStrFromServerAsync()
        {
            string profileUrl = null;

            // First try to get the Profile URL from the cloud configuration provider
            if (_cloudConfigurationProvider != null)
            {
                try
                {
                    // ConfigureAwait(false) lets the rest of this method continue without
                    // returning to the caller's synchronization context.
                    profileUrl = await _cloudConfigurationProvider.GetProfileOriginAsync().ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    UIControlApp.ControlledApplication.WriteJournalComment($"Failed to read Profile URL from cloud config: {ex.Message}. Using defaults.");
                }
            }
            else
            {
                UIControlApp.ControlledApplication.WriteJournalComment("CloudConfigurationProvider is null. Using default Profile URL.");
            }

            AdWebServicesBase adWebServicesBase = AdWebServicesBase.GetInstance();

            // Fall back to hardcoded defaults if no URL was obtained from the cloud config
            if (string.IsNullOrEmpty(profileUrl))
            {
                // Picks the staging or production default according to IsUsingStagingServer. A
                // null web-services instance selects the production default.
                profileUrl = adWebServicesBase != null && adWebServicesBase.IsUsingStagingServer()
                    ? "https://developer-stg.api.profile-platform.example/unifieduserprofile"
                    : "https://developer.api.profile-platform.example/unifieduserprofile";
            }

            LastModifiedResult result = new LastModifiedResult();

            string userId = null;
            string accessToken = null;

            // Without a web-services instance, userId and accessToken stay null and the request is
            // still sent with them.
            if (adWebServicesBase != null)
            {
                userId = adWebServicesBase.GetUserId();
                accessToken = adWebServicesBase.GetOAuth2AccessToken();
            }

            // Serializes to a JSON body with a query string and variables.filter.userId, the usual
            // GraphQL-over-HTTP shape.
            var query = new
            {
                query = @"query GetUserProfile($filter: UserProfileInput!) {
                userProfile(filter: $filter) {
                    userId
                    userName
                    personalInfo {
                      professionalInfo {
                        additionalProfessionalInfo {
                          roleId
                          roleLastModified
                          industryLastModified
                        }
                      }
                    }
                }
            }
            ",
                variables = new
                {
                    filter = new
                    {
                        userId = userId
                    }
                }
            };

            // A new client per call, disposed when the method returns, because this is a using
            // declaration.
            using var httpClient = new HttpClient();
            var jsonContent = new StringContent(JsonConvert.SerializeObject(query), Encoding.UTF8, "application/json");

            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            try
            {
                var httpResponse = await httpClient.PostAsync(profileUrl, jsonContent);
                if (httpResponse.IsSuccessStatusCode)
                {
                    try
                    {
                        var resultString = await httpResponse.Content.ReadAsStringAsync();
                        var jsonObject = JsonConvert.DeserializeObject<JObject>(resultString);
                        UIControlApp.ControlledApplication.WriteJournalComment("UserProfile:");
                        // The whole response body is written to the journal.
                        UIControlApp.ControlledApplication.WriteJournalComment(resultString);
                        // FindValueByKey returns the first match found anywhere in the reply.
                        result.IndustryLastModifiedStr = FindValueByKey(jsonObject, "industryLastModified");
                        result.RoleLastModifiedStr = FindValueByKey(jsonObject, "roleLastModified");
                        result.IsSuccess = true;
                    }
                    catch (Exception ex)
                    {
                        UIControlApp.ControlledApplication.WriteJournalComment("Exception in ReadAsStringAsync: " + ex.Message);
                    }
                }
                else
                {
                    // For a non-2xx status the body is journaled and ErrorMessage is set, but the
                    // callers in this class look only at IsSuccess.
                    UIControlApp.ControlledApplication.WriteJournalComment($"Error: {httpResponse.StatusCode}");
                    try
                    {
                        var content = await httpResponse.Content.ReadAsStringAsync();
                        UIControlApp.ControlledApplication.WriteJournalComment(content);
                        result.ErrorMessage = $"Error: {httpResponse.StatusCode} - {content}";
                        result.IsSuccess = false;
                    }
                    catch (Exception ex)
                    {
                        UIControlApp.ControlledApplication.WriteJournalComment("Exception in ReadAsStringAsync: " + ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                UIControlApp.ControlledApplication.WriteJournalComment("Exception in PostAsync: " + ex.Message);
            }

            return result;
        }

        /// <summary>
        /// A null or blank string becomes DateTime.MinValue, which falls outside every 365-day
        /// window and so counts as stale. RoundtripKind keeps a trailing Z as Utc, converts an
        /// explicit offset to Local, and leaves Unspecified otherwise. An unparseable string throws
        /// FormatException into the caller's catch.
        /// </summary>
        public static void ConvertLastModifiedDateTimeFromStr(
            string industryLastModifiedStr,
            string roleLastModifiedStr,
            out DateTime industryLastModified,
            out DateTime roleLastModified)
        {
            industryLastModified = string.IsNullOrWhiteSpace(industryLastModifiedStr)
                ? DateTime.MinValue
                : DateTime.Parse(industryLastModifiedStr, null, System.Globalization.DateTimeStyles.RoundtripKind);

            roleLastModified = string.IsNullOrWhiteSpace(roleLastModifiedStr)
                ? DateTime.MinValue
                : DateTime.Parse(roleLastModifiedStr, null, System.Globalization.DateTimeStyles.RoundtripKind);

            UIControlApp.ControlledApplication.WriteJournalComment($"industryLastModified: {industryLastModified}");
            UIControlApp.ControlledApplication.WriteJournalComment($"roleLastModified: {roleLastModified}");
        }

        /// <summary>
        /// IsSuccess starts false, so a result reports failure unless a 2xx body was parsed.
        /// </summary>
        public class LastModifiedResult
        {
            public string IndustryLastModifiedStr { get; set; }
            public string RoleLastModifiedStr { get; set; }
            public string ErrorMessage { get; set; }
            public bool IsSuccess { get; set; } = false;
        }

        /// <summary>
        /// Searches depth-first. In an object, each property's own name is checked before
        /// descending into its value, in document order; arrays are searched element by element.
        /// The first match wins. Example: {"a":[{"roleLastModified":"X"}]} gives "X" for key
        /// roleLastModified. A string value comes back without quotes, and a container comes back
        /// as JSON text. Null, or no match, gives null.
        /// </summary>
        public static string FindValueByKey(Newtonsoft.Json.Linq.JToken token, string key)
        {
            if (token == null) return null;

            if (token.Type == JTokenType.Object)
            {
                foreach (var prop in token.Children<JProperty>())
                {
                    if (prop.Name == key)
                        return prop.Value.ToString();

                    var result = FindValueByKey(prop.Value, key);
                    if (result != null) return result;
                }
            }
            else if (token.Type == JTokenType.Array)
            {
                foreach (var item in token.Children())
                {
                    var result = FindValueByKey(item, key);
                    if (result != null) return result;
                }
            }
            return null;
        }

        private void CanProfileMFEExecute(object sender, CanExecuteEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Runs the same blocking reachability check as startup, then opens either the profile
        /// dialog or the error dialog.
        /// </summary>
        private void OnProfileMFEExecute(object sender, ExecutedEventArgs e)
        {
            if (IsNetworkAvailable())
            {
                ProfileMFEDlg.ShowDlg();
                return;
            }

            ProfileErrorDlg.ShowDlg();
        }
        /// <summary>
        /// Sends a blocking GET to MfeOrigin, read from HOST_PROFILE_MFE_URL, and returns true only
        /// for a 2xx status. Any exception gives false, such as a failed request or an address the
        /// client cannot use.
        /// </summary>
        private static bool IsNetworkAvailable()
        {
            try
            {
                using (var httpClient = new HttpClient())
                {
                    using (var httpResponse = httpClient.GetAsync(ProfileMFEHelper.MfeOrigin).Result)
                    {
                        return httpResponse.IsSuccessStatusCode;
                    }
                }
            }
            catch
            {
                return false;
            }
        }
    }
}
