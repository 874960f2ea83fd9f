using System;
using System.Linq;
using CommandLine;
using System.Reflection;
using System.Windows.Threading;
using Logging = Dynamo.Logging;

namespace DynamoPlayer.Extension
{
    /// <summary>
    /// Extension to start Player when dynamo runs in CLI mode
    /// </summary>
    public class DynamoPlayerExtension : Dynamo.Extensions.IExtension, IDisposable
    {
        // Field required for Player startup
        PlayerServer _playerServer;

        #region Member variables required by Dynamo extension

        public string Name => "Dynamo Player Extension";
        public string UniqueId => "3CD8E967-22D5-46C7-8E08-316BC53AEA1D";

        #endregion

        #region Overrides of IExtension

        /// <summary>
        /// The Startup method gets called just after Dynamo has loaded, before the Ready method is called.
        /// </summary>
        /// <param name="sp"></param>
        public void Startup(Dynamo.Extensions.StartupParams sp)
        {
        }

        /// <summary>
        /// The Ready method gets called after all of the startup methods of IStartup Extensions, and after the DynamoModel is fully loaded.
        /// Extensions can override this method to perform any actions that require the DynamoModel and all other extensions to be fully
        /// loaded.
        /// </summary>
        /// <param name="rp"></param>
        public void Ready(Dynamo.Extensions.ReadyParams rp)
        {
            //use reflection to grab the private dynamo model
            var o = rp.GetType().GetField("dynamoModel",
                BindingFlags.NonPublic | BindingFlags.Instance).GetValue(rp);

            // The field lookup works by name, so any other value here leaves the player unstarted.
            if (!(o is Dynamo.Models.DynamoModel dynamoModel)) return; //Not the droid we're looking for, abandon.
            
            // Interactive sessions never start the server from here.
            if (!dynamoModel.CLIMode) return; //Only start in CLI mode

            // Capture command line arguments
            CommandLineOptions opts = new Parser(settings =>
                {
                    // The host's own arguments share this command line, so unknown ones must not
                    // fail the parse.
                    settings.IgnoreUnknownArguments = true;
                    settings.CaseSensitive = false;
                    // Lets a log level be given in any letter case.
                    settings.CaseInsensitiveEnumValues = true;
                    settings.HelpWriter = Console.Error;
                })
              .ParseArguments<CommandLineOptions>(Environment.GetCommandLineArgs())
                    .MapResult(
                     (CommandLineOptions args) => args,
                     errors => throw new ApplicationException(string.Join("\n", errors.Select(e => e.ToString()))));

            DynamoPlayerLogger.DefaultConfiguration.LogLevel = opts.LogLevel;
            if (opts.LogToDynamo)
            {
                // Only set when logToDynamo is passed; otherwise player logs go to the console
                // only.
                DynamoPlayerLogger.DefaultConfiguration.DynamoLogLevel = Logging.LogLevel.File;
            }

            var dynamoModelAdapter = new PlayerHostDynamoDefault(dynamoModel, new DynamoPlayerLogger<PlayerHostDynamoDefault>());
            // Captures the dispatcher of the thread running Ready, so graph work is marshalled
            // back to this thread.
            dynamoModelAdapter.ExecutionThread = Dispatcher.CurrentDispatcher;

            var modelWorkflows = new DynamoModelWorkflows(dynamoModelAdapter, new DynamoPlayerLogger<DynamoModelWorkflows>());
            var serverController = new DynamoController(new DynamoControllerImplementation(dynamoModelAdapter, modelWorkflows, new DynamoPlayerLogger<DynamoControllerImplementation>()));

            // CLI mode via command line - start Player
            DynamoPlayerLogger.Initialize(dynamoModelAdapter);
            // The server is built only after the logger is initialized with the adapter.
            _playerServer = new PlayerServer(dynamoModelAdapter, new DynamoPlayerLogger<PlayerServer>(), serverController)
            {
                DesiredPort = opts.PlayerPort,
                RemoteConnectionsAllowed = opts.RemoteConnectionsAllowed
            };
            // Marks the extension as owner so later Dismiss calls can tell who started the server.
            _playerServer.Start(PlayerServer.Owner.Extension);
            // Registers the running server so it can be found and dismissed from elsewhere.
            PlayerServer.Store(_playerServer);
        }

        /// <summary>
        /// Called when the application is getting ready to shutdown. Extensions can override this method and save 
        /// data or perform cleanup.
        /// </summary>
        public void Shutdown()
        {
            // This extension starts Player when Dynamo initializes so it gets first dibs at shutting it down
            if (_playerServer != null)
            {
                // Skipped when Ready returned early and no server was created.
                PlayerServer.Dismiss(_playerServer);
            }
        }

        #endregion

        #region Overrides of IDisposable

        public void Dispose()
        {
            // No resources are held here; the server is released in Shutdown, not Dispose.
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
