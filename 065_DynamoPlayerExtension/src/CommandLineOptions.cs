/*
 * Declares the command-line switches the parser library can fill: a port number, a minimum log
 * severity, and two on/off flags for logging to Dynamo and for remote listener connections.
 */
using CommandLine;

namespace DynamoPlayer.Extension
{
    internal class CommandLineOptions {

        public CommandLineOptions()
        {
            // Information is the starting severity, kept unless a playerLogLevel switch is parsed.
            LogLevel = LogLevel.Information;
        }

        [Option('p', "playerPort", Required = false, HelpText = "Specify player server port")]
        public int PlayerPort { get; set; } = -1;

        [Option("playerLogLevel", Required = false, HelpText = "Log everything at this severity or higher.")]
        public LogLevel LogLevel { get; set; }

        [Option("logToDynamo", Required = false, HelpText = "Send Player logs to Dynamo's log file in addition to the console.")]
        public bool LogToDynamo { get; set; }

        [Option("remoteConnectionsAllowed", Required = false, HelpText = "Allow remote connections to http listener ")]
        public bool RemoteConnectionsAllowed { get; set; }

    }
}
