using System.Linq;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using DynamoPlayer;

namespace DynamoPlayerForRevit
{
    /// <summary>
    /// Base of the host add-ins that start a player app: it keeps the host's user-interface
    /// application, runs the player server that the app calls (on 127.0.0.1, on a free port), and
    /// starts the app when one of the add-in's bound commands is run on an open document.
    /// </summary>
    public abstract class RevitPlayerApplication : IExternalApplication
    {
        protected UIControlledApplication uiControlledApp;
        protected PlayerServer _playerServer;
        private PlayerHostDynamo playerHost;

        protected abstract PlayerAppProcess GetPlayerAppProcess();

        /// <summary>
        /// Starts the player app for the document of the given name.
        /// </summary>
        protected abstract void StartPlayListApp(string docName, RevitCommandId commandId);

        public virtual Result OnStartup(UIControlledApplication application)
        {
            uiControlledApp = application;
            playerHost = new PlayerHostDynamo(new DynamoPlayerLogger<PlayerHostDynamo>());
            DynamoPlayerLogger.Initialize(playerHost);
            return Result.Succeeded;
        }

        public virtual Result OnShutdown(UIControlledApplication application)
        {
            return Result.Succeeded;
        }

        /// <summary>
        /// Starts the player server of this host, unless one is stored for the process already,
        /// which is then shared; the app process is told its port.
        /// </summary>
        protected void InitServer()
        {
            _playerServer = PlayerServer.Stored;
            if (_playerServer == null || !_playerServer.IsRunning)
            {
                var workflows = new DynamoModelWorkflows(playerHost, new DynamoPlayerLogger<DynamoModelWorkflows>());
                var controller = new DynamoController(new DynamoControllerImplementation(playerHost, workflows, new DynamoPlayerLogger<DynamoControllerImplementation>()));
                _playerServer = new PlayerServer(playerHost, new DynamoPlayerLogger<PlayerServer>(), controller);
                _playerServer.Start(PlayerServer.Owner.Host);
            }
            GetPlayerAppProcess().Port = _playerServer.Port;
        }

        /// <summary>
        /// The player app that the server's host has recorded, or null.
        /// </summary>
        protected PlayerAppProcess GetPlayerAppProcessFromHost()
        {
            return (_playerServer?.PlayerHost as PlayerHostDynamo)?.AppProcess;
        }

        /// <summary>
        /// The commands can run while a document is open.
        /// </summary>
        protected void CanExecute(object sender, CanExecuteEventArgs e)
        {
            e.CanExecute = e.ActiveDocument != null;
        }

        protected void Executed(object sender, ExecutedEventArgs e)
        {
            StartPlayListApp(e.ActiveDocument?.Title, e.CommandId);
        }

        protected void OnRevitClosed(object sender, ApplicationClosingEventArgs e)
        {
            PlayerServer.Dismiss(_playerServer);
        }

        /// <summary>
        /// Nothing waits for the host's idle time here: the server answers from its own thread and
        /// queues no work for the host.
        /// </summary>
        protected void OnRevitIdle(object sender, IdlingEventArgs e)
        {
        }
    }

    /// <summary>
    /// Helpers for the host add-ins of the player.
    /// </summary>
    public static class RevitPlayerUtils
    {
        /// <summary>
        /// The ISO language and country codes of the host's language; the given codes stay when
        /// the language is unknown.
        /// </summary>
        public static void ConvertRevitLanguageToISOcodes(UIControlledApplication uiApp, ref string language, ref string country)
        {
            string codes;
            switch (uiApp.ControlledApplication.Language)
            {
                case Autodesk.Revit.ApplicationServices.LanguageType.English_USA: codes = "en-US"; break;
                case Autodesk.Revit.ApplicationServices.LanguageType.English_GB: codes = "en-GB"; break;
                case Autodesk.Revit.ApplicationServices.LanguageType.German: codes = "de-DE"; break;
                case Autodesk.Revit.ApplicationServices.LanguageType.Spanish: codes = "es-ES"; break;
                case Autodesk.Revit.ApplicationServices.LanguageType.French: codes = "fr-FR"; break;
                case Autodesk.Revit.ApplicationServices.LanguageType.Italian: codes = "it-IT"; break;
                case Autodesk.Revit.ApplicationServices.LanguageType.Dutch: codes = "nl-NL"; break;
                case Autodesk.Revit.ApplicationServices.LanguageType.Chinese_Simplified: codes = "zh-CN"; break;
                case Autodesk.Revit.ApplicationServices.LanguageType.Chinese_Traditional: codes = "zh-TW"; break;
                case Autodesk.Revit.ApplicationServices.LanguageType.Japanese: codes = "ja-JP"; break;
                case Autodesk.Revit.ApplicationServices.LanguageType.Korean: codes = "ko-KR"; break;
                case Autodesk.Revit.ApplicationServices.LanguageType.Russian: codes = "ru-RU"; break;
                case Autodesk.Revit.ApplicationServices.LanguageType.Czech: codes = "cs-CZ"; break;
                case Autodesk.Revit.ApplicationServices.LanguageType.Polish: codes = "pl-PL"; break;
                case Autodesk.Revit.ApplicationServices.LanguageType.Hungarian: codes = "hu-HU"; break;
                case Autodesk.Revit.ApplicationServices.LanguageType.Brazilian_Portuguese: codes = "pt-BR"; break;
                default: return;
            }
            string[] parts = codes.Split('-');
            language = parts[0];
            country = parts[1];
        }
    }
}
