using System;
using Logging = Dynamo.Logging;

namespace DynamoPlayer
{
    /// <summary>
    /// Severity of a player log message, lowest first.
    /// </summary>
    public enum LogLevel
    {
        Trace,
        Debug,
        Information,
        Warning,
        Error,
        Critical,
        None
    }

    /// <summary>
    /// The player's log: messages at or above the configured level go to the console (standard
    /// error) and, when DynamoLogLevel is set, to the log of the host's Dynamo model as well.
    /// </summary>
    public class DynamoPlayerLogger
    {
        public class Configuration
        {
            public LogLevel LogLevel { get; set; } = LogLevel.Information;

            /// <summary>
            /// Where Dynamo's log takes player messages; null keeps them out of it.
            /// </summary>
            public Logging.LogLevel? DynamoLogLevel { get; set; }
        }

        private static PlayerHostDynamo host;
        private readonly string category;

        public static Configuration DefaultConfiguration { get; } = new Configuration();

        /// <summary>
        /// The logger of the player itself; null until Initialize.
        /// </summary>
        public static DynamoPlayerLogger Default { get; private set; }

        public static void Initialize(PlayerHostDynamo playerHost)
        {
            host = playerHost;
            Default = new DynamoPlayerLogger("DynamoPlayer");
        }

        protected DynamoPlayerLogger(string category)
        {
            this.category = category;
        }

        public void Log(LogLevel level, string message)
        {
            if (level == LogLevel.None || level < DefaultConfiguration.LogLevel)
            {
                return;
            }

            string line = $"[{level}] {category}: {message}";
            Console.Error.WriteLine(line);
            if (DefaultConfiguration.DynamoLogLevel.HasValue)
            {
                host?.Model?.Logger.Log(line, DefaultConfiguration.DynamoLogLevel.Value);
            }
        }

        public void LogDebug(string message) => Log(LogLevel.Debug, message);
        public void LogInformation(string message) => Log(LogLevel.Information, message);
        public void LogWarning(string message) => Log(LogLevel.Warning, message);
        public void LogError(string message) => Log(LogLevel.Error, message);
    }

    /// <summary>
    /// A logger whose messages name the class T.
    /// </summary>
    public class DynamoPlayerLogger<T> : DynamoPlayerLogger
    {
        public DynamoPlayerLogger() : base(typeof(T).Name)
        {
        }
    }
}
