/*
 * Binds two Revit commands, Explore Outcomes and Create Study, so that each one launches an
 * external Generative Design executable through the Dynamo Player base classes. OnStartup finds
 * the executable and the samples folder from the Revit version number, then sets up the command
 * bindings, the Revit event hooks and the player server. A single
 * GenerativeDesignForRevitAppProcess instance holds the paths and a CreateStudy flag, and the
 * command handlers set that flag before handing control to the base class. When a launch is
 * requested, StartPlayListApp checks which player app the shared host is tracking, then passes
 * locale, version and session data to StartPlaylistApp, which builds the command line and starts
 * the process.
 */
using System;
using System.IO;
using Autodesk.Revit.UI;
using UIFrameworkServices;
using DynamoPlayerForRevit;
using Autodesk.Revit.Attributes;
using DynamoPlayer;
using Autodesk.Revit.UI.Events;
using GenerativeDesignForRevit.Resources;

namespace GenerativeDesignForRevit
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Journaling(JournalingMode.NoCommandData)]
    public class GenerativeDesignForRevitApplication :RevitPlayerApplication
    {
        #region private members
        private string _language;
        private string _country;
        private string _versionNumber; // Revit VersionNumber
        private string _versionBuild;  // Revit VersionBuild
        /// <summary>
        /// One process object is shared by startup, both command handlers and the host; startup
        /// fills in its paths and the handlers set its CreateStudy flag.
        /// </summary>
        private readonly GenerativeDesignForRevitAppProcess _appProcess = new GenerativeDesignForRevitAppProcess();
        private readonly string _hostProductName = "RVT";
        #endregion

        /// <summary>
        /// Returns the same instance every time, so the base class sees the paths and flag set in
        /// this class.
        /// </summary>
        protected override PlayerAppProcess GetPlayerAppProcess()
        {
            return _appProcess;
        }

        public override Result OnStartup(UIControlledApplication uiApp)
        {
            base.OnStartup(uiApp);

            // Language and Country code initialization
            _language = "en";
            // These defaults are passed by ref, so they stay in effect unless the converter
            // replaces them with codes for Revit's UI language.
            _country = "US";
            RevitPlayerUtils.ConvertRevitLanguageToISOcodes(uiApp, ref _language, ref _country);

            #region generative design app location
            // version Specific App
            _versionNumber = uiApp.ControlledApplication.VersionNumber;
            _versionBuild = uiApp.ControlledApplication.VersionBuild;

            // %ProgramW6432% expands to the 64-bit Program Files folder; for version number V the
            // path becomes ...\Autodesk\AECGenerativeDesign
            // V\GenerativeDesignClient\GenerativeDesign.exe.
            var product = System.Environment.ExpandEnvironmentVariables("%ProgramW6432%");
            _appProcess.AppPath = Path.Combine(product, "Autodesk", "AECGenerativeDesign " + _versionNumber,
                  "GenerativeDesignClient", "GenerativeDesign.exe");
            // If the executable is missing, the journal notes it and startup returns Succeeded
            // early, with no command bindings, event hooks or player server, so Revit keeps
            // loading without this feature.
            if (!File.Exists(_appProcess.AppPath))
            {
                JournalService.outputComment("Missing Generative Design Application expected at : " + _appProcess.AppPath);
                return Result.Succeeded;
            }

            var all = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
            _appProcess.SamplesPath = Path.Combine(all, "Autodesk", "AECGD", "Revit", "Samples " + _versionNumber);
            // Missing samples are only logged and startup continues; StartPlaylistApp checks the
            // folder again at launch.
            if (!Directory.Exists(_appProcess.SamplesPath))
            {
                DynamoPlayerLogger.Default?.LogError("Generative Design samples not found at : " + _appProcess.SamplesPath);
            }
            #endregion

            // - Command Initialization
            // Explore Outcomes Command
            var exploreCommandId = RevitCommandId.LookupCommandId("ID_GENERATIVE_DESIGN_EXPLORE_OUTCOMES");

            //Create study Command
            var createStudyCommandId = RevitCommandId.LookupCommandId("ID_GENERATIVE_DESIGN_CREATE_STUDY");

            //If the command exist (ie the Revit version is supporting it), create bindings
            if (exploreCommandId != null)
            {

                // The add-in binding takes over execution of the built-in command: availability
                // comes from base.CanExecute, and the handler sets the start mode before
                // delegating.
                var exploreOutcomes = uiControlledApp.CreateAddInCommandBinding(exploreCommandId);
                exploreOutcomes.CanExecute += base.CanExecute;
                exploreOutcomes.Executed += ExecutedExploreOutcomes;
            }
            else
            {
                DynamoPlayerLogger.Default?.LogError("Explore outcomes command not found");
            }

            if (createStudyCommandId != null)
            {
                var createStudy = uiControlledApp.CreateAddInCommandBinding(createStudyCommandId);
                createStudy.CanExecute += base.CanExecute;
                createStudy.Executed += ExecutedCreateStudy;
            }
            else
            {
                DynamoPlayerLogger.Default?.LogError("Create study command not found");
            }

            // Closing and idle handling belong to the base class; these events only route to it.
            uiControlledApp.ApplicationClosing += base.OnRevitClosed;
            uiControlledApp.Idling += base.OnRevitIdle;

            base.InitServer();

            //  only one PlayerServer instance can be created in a process, and this dll can be loaded multiple times.
            PlayerServer.Store(_playerServer); // Make sure it is stored for this assembly context.

            return Result.Succeeded;
        }
        
        public override Result OnShutdown(UIControlledApplication uiApp)
        {
            // Releases the server that OnStartup stored for this assembly context, before the base
            // shutdown runs.
            PlayerServer.Dismiss(_playerServer); 
            return base.OnShutdown(uiApp);
        }


        protected override void StartPlayListApp(string docName, RevitCommandId commandId)
        {
            // If the host already tracks this process, launching goes ahead directly. If it tracks
            // none, or one that has not started, this process is placed on the Dynamo host and
            // launching continues. If it tracks another player app that is running, nothing is
            // launched.
            if (GetPlayerAppProcessFromHost() != _appProcess)
            {
                // host app was not running, host was just started due to JournalData command trigger
                // Dyn AppProcess should null or set as !=Run
                if (GetPlayerAppProcessFromHost() == null ||
                    GetPlayerAppProcessFromHost().State == PlayerAppProcess.AppState.NotStart)
                {
                    // Hack for host server shared by multiple player apps.
                    if (_playerServer?.PlayerHost is DynamoPlayer.PlayerHostDynamo hostDynamo)
                        hostDynamo.AppProcess = _appProcess; // Temporary store player app process until app is fully initialized 
                }
                else
                {
                    return;
                }
            }

            // An empty session id is left out of the process arguments entirely.
            string adpSessionId = Autodesk.Revit.DB.ADPInformation.SessionId();
            _appProcess?.StartPlaylistApp(docName, _language, _country, _versionNumber, adpSessionId, _versionBuild, _hostProductName);
            return;
        }

        private void ExecutedCreateStudy(object sender, ExecutedEventArgs e)
        {
            // true gives --startMode="createStudy", false gives "exploreResults"; the flag stays
            // on the shared object until the next command sets it again.
            _appProcess.CreateStudy = true;
            base.Executed(sender, e);
        }

        private void ExecutedExploreOutcomes(object sender, ExecutedEventArgs e)
        {
            _appProcess.CreateStudy = false;
            base.Executed(sender, e);
        }
    }

    /// <summary>
    /// Player process for the Generative Design client: it is single-instance, named
    /// "GenerativeDesign", and builds its own command line.
    /// </summary>
    internal class GenerativeDesignForRevitAppProcess : PlayerAppProcess
    {
        /// <summary>
        /// Names the last folder of the --user-data-dir path.
        /// </summary>
        private readonly string gdshortname = "dplayergd";
        internal bool CreateStudy = false;

        #region public accessors
        /// <summary>
        /// Path of the Generative Design application executable
        /// </summary>
        internal string AppPath { get; set; }


        /// <summary>
        /// Generative Design samples path
        /// </summary>
        internal string SamplesPath { get; set; }

        /// <summary>
        /// Worked out on the first launch and then reused by this object.
        /// </summary>
        private string DynamoWorkerPath { get; set; }
        #endregion

        #region custom implementation of abstract methods
        protected override string AppProcessName()
        {
            return "GenerativeDesign";
        }

        protected override bool MultipleInstancesAllowed()
        {
            return false;
        }

        internal void StartPlaylistApp(string docname, string lang, string country, string versionNumber, string adpSessionId, string versionBuild, string hostProductName)
        {
            // The executable is checked again at launch time; if it is missing, nothing starts.
            if (!File.Exists(AppPath))
            {
                DynamoPlayerLogger.Default?.LogError("Generative Design app not found at : " + AppPath);
                return;

            }

            // This only logs; --samples is still passed with the missing path.
            if (!Directory.Exists(SamplesPath))
            {
                DynamoPlayerLogger.Default?.LogError("Generative Design samples not found at : " + SamplesPath);
            }

            // Uses the same app mode text as the --appMode argument below; if the restriction test
            // fails, an information dialog is shown instead of a launch.
            var sAppMode = "appMode=\"" + AppProcessName() + "\"";
            if (!TestForMultipleInstancesRestriction(sAppMode))
            {
                TaskDialog generativeDesignForRevitMultipleInstnaces = new TaskDialog(ResourceMain.GenerativeDesignForRevitWindowTitle)
                {
                    MainIcon = TaskDialogIcon.TaskDialogIconInformation,
                    TitleAutoPrefix = false,
                    MainContent = ResourceMain.GenerativeDesignForRevitMultipleInstances,
                };
                generativeDesignForRevitMultipleInstnaces.Show();
                return;
            }

            var version = versionNumber;
            if (string.IsNullOrEmpty(DynamoWorkerPath))
            {
                var codeBase = System.Reflection.Assembly.GetExecutingAssembly().Location;
                // The UriBuilder and UnescapeDataString round trip decodes escaped characters such
                // as %20. For an assembly at X\Player\a.dll, playerPath is X\Player and the worker
                // becomes X\DynamoForRevit\DynamoWPFCLI.exe.
                var uri = new UriBuilder(codeBase);
                string playerPath = Path.GetDirectoryName(Uri.UnescapeDataString(uri.Path));
                DynamoWorkerPath = Path.Combine(Path.GetDirectoryName(playerPath), "DynamoForRevit", "DynamoWPFCLI.exe");
            }

            // For version V this gives %ProgramData%\Autodesk\RVT V\Dynamo.
            var dynamoPackagesPath = Path.Combine(System.Environment.ExpandEnvironmentVariables("%ProgramData%"), "Autodesk", "RVT " + version, "Dynamo");

            string sArgs = "--port=" + Port;
            sArgs += " --appMode=\"GenerativeDesign\"";
            // Inner quotes are backslash-escaped so the name stays one quoted argument; a null
            // docname concatenates as an empty string, giving --docname="".
            sArgs += " --docname=\"" + docname?.Replace("\"", "\\\"") + "\"";
            sArgs += " --entryPoint=\"" + "Revit" + "\"";
            sArgs += " --startMode=" + (CreateStudy? "\"createStudy\"":"\"exploreResults\"");
            // With the defaults this gives --lang="en-US".
            sArgs += " --lang=" + string.Format("\"{0}-{1}\"", lang, country);
            sArgs += " --versionNumber=" + versionNumber;
            sArgs += " --versionBuild=" + versionBuild;
            sArgs += " --hostProductName=" + hostProductName;
            sArgs += " --samples=\"" + SamplesPath + "\"";
            // Same value as --versionNumber, but written with quotes.
            sArgs += " --version=\"" + version + "\"";
            sArgs += " --dynamoWorkerPath=\"" + DynamoWorkerPath + "\"";
            sArgs += " --dynamoPackagesPath=\"" + dynamoPackagesPath + "\"";
            
            if (!string.IsNullOrEmpty(adpSessionId))
            {
                sArgs += " --hostSessionId=" + adpSessionId;
            }

            // default to dplayergd
            var localAppData = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
            // For version V this gives LocalAppData\dynamoplayer-8\V\User data\dplayergd.
            var userDataDir = Path.Combine(localAppData, "dynamoplayer-8", versionNumber, "User data");
            sArgs += " --user-data-dir=\"" + Path.Combine(userDataDir, gdshortname) + "\"";
            
            StartApp();
            StartNewProcess(AppPath, sArgs);

        }
    }

    #endregion
}
