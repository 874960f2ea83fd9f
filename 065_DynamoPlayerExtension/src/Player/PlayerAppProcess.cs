using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace DynamoPlayer
{
    /// <summary>
    /// A player app (a client program) that the host starts and that talks to the player server
    /// on Port. The subclass names the app and says whether several may run at once.
    /// </summary>
    public abstract class PlayerAppProcess
    {
        public enum AppState
        {
            NotStart,
            Starting,
            Running
        }

        private readonly List<(Process process, string arguments)> started = new List<(Process, string)>();

        public AppState State { get; protected set; } = AppState.NotStart;

        /// <summary>
        /// The port of the player server that the app is to call.
        /// </summary>
        public int Port { get; set; }

        protected abstract string AppProcessName();

        protected abstract bool MultipleInstancesAllowed();

        /// <summary>
        /// True when another instance may start: always when several are allowed, otherwise only
        /// when no app this process started is still running with the token in its arguments.
        /// </summary>
        protected bool TestForMultipleInstancesRestriction(string token)
        {
            if (MultipleInstancesAllowed())
            {
                return true;
            }
            lock (started)
            {
                started.RemoveAll(p => p.process.HasExited);
                return !started.Any(p => p.arguments.Contains(token));
            }
        }

        protected void StartApp()
        {
            State = AppState.Starting;
        }

        protected Process StartNewProcess(string path, string arguments)
        {
            var process = new Process
            {
                StartInfo = new ProcessStartInfo(path, arguments)
                {
                    UseShellExecute = false,
                    WorkingDirectory = Path.GetDirectoryName(path)
                },
                EnableRaisingEvents = true
            };
            process.Exited += (sender, e) => State = AppState.NotStart;
            process.Start();
            State = AppState.Running;
            lock (started)
            {
                started.Add((process, arguments));
            }
            DynamoPlayerLogger.Default?.LogInformation($"Started {AppProcessName()}: {path} {arguments}");
            return process;
        }
    }
}
