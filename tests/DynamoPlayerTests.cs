// 065: the player extension, loaded by Dynamo running from the command line, starts the player
// server on the port of its command line; the server answers on the loopback address. The
// extension reads the process's own command line, so it runs in a small program made here that
// does what Dynamo's command-line host does with an extension (Startup, Ready, Shutdown).
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using DynamoPlayer;
using DynamoPlayer.Extension;
using Dynamo.Extensions;
using Dynamo.Models;
using Microsoft.CSharp;
using Xunit;

namespace Tests
{
    public class DynamoPlayerTests
    {
        /// <summary>
        /// Runs the extension the way Dynamo's command-line host does: Startup, then Ready, then
        /// Shutdown once a line arrives on standard input. It prints "listening 0" when Ready
        /// stored no server. The last line reports whether the stored server was cleared and
        /// whether it is still running.
        /// </summary>
        private const string LauncherSource = @"
public static class DynamoCli
{
    public static int Main(string[] args)
    {
        var model = new Dynamo.Models.DynamoModel { CLIMode = true };
        model.CurrentWorkspace.Name = ""Launched"";
        var extension = new DynamoPlayer.Extension.DynamoPlayerExtension();
        extension.Startup(new Dynamo.Extensions.StartupParams(model));
        extension.Ready(new Dynamo.Extensions.ReadyParams(model));
        var server = DynamoPlayer.PlayerServer.Stored;
        System.Console.WriteLine(""listening "" + (server == null ? 0 : server.Port));
        System.Console.In.ReadLine();
        extension.Shutdown();
        System.Console.WriteLine(""stopped "" + (DynamoPlayer.PlayerServer.Stored == null) + "" "" + server.IsRunning);
        return 0;
    }
}";

        /// <summary>
        /// Compiled once per test run. The executable is written into the test directory so that it
        /// loads Addins.dll and its dependencies from its own folder.
        /// </summary>
        private static readonly Lazy<string> Launcher = new Lazy<string>(() =>
        {
            string directory = AppDomain.CurrentDomain.BaseDirectory;
            string path = Path.Combine(directory, "DynamoCliLauncher.exe");
            var options = new CompilerParameters(new[] { "System.dll", Path.Combine(directory, "Addins.dll") }, path) { GenerateExecutable = true };
            CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromSource(options, LauncherSource);
            // Puts the compiler's output into the failure message.
            Assert.False(results.Errors.HasErrors, string.Join("\n", results.Output.Cast<string>()));
            return path;
        });

        private static Process StartDynamoCli(string arguments)
        {
            // Under Mono an .exe is run through the mono command, so the launcher path becomes its
            // first argument, quoted in case it contains spaces.
            bool mono = Type.GetType("Mono.Runtime") != null;
            // Standard input is redirected so the test can release the launcher's ReadLine;
            // standard output and error are read for the lines asserted below.
            var info = new ProcessStartInfo(mono ? "mono" : Launcher.Value, (mono ? "\"" + Launcher.Value + "\" " : "") + arguments)
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory
            };
            return Process.Start(info);
        }

        private static int FreePort()
        {
            // Port 0 lets the system pick a free loopback port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            // Stopped so that the player server in the launcher can bind the same port.
            probe.Stop();
            return port;
        }

        [Fact]
        public void CommandLineDynamoStartsThePlayerServerOnTheGivenPort()
        {
            int port = FreePort();
            using (Process cli = StartDynamoCli($"--playerPort {port} --playerLogLevel WARNING --logToDynamo"))
            {
                try
                {
                    // The first line shows that Ready started the server on the port passed on the
                    // command line.
                    Assert.Equal("listening " + port, cli.StandardOutput.ReadLine());
                    using (var client = new HttpClient())
                    {
                        HttpResponseMessage status = client.GetAsync($"http://127.0.0.1:{port}/v1/status").Result;
                        Assert.Equal(HttpStatusCode.OK, status.StatusCode);
                        string body = status.Content.ReadAsStringAsync().Result;
                        Assert.Contains("\"host\":\"Dynamo\"", body);
                        Assert.Contains("\"cliMode\":true", body);
                        Assert.Contains("\"name\":\"Launched\"", client.GetStringAsync($"http://127.0.0.1:{port}/v1/graph").Result);
                        Assert.Equal(HttpStatusCode.NotFound, client.GetAsync($"http://127.0.0.1:{port}/v1/nothing").Result.StatusCode);
                    }
                    // The empty line ends the launcher's ReadLine so that it calls Shutdown. The
                    // extension must then clear the stored server and stop it.
                    cli.StandardInput.WriteLine();
                    Assert.Equal("stopped True False", cli.StandardOutput.ReadLine());
                    Assert.True(cli.WaitForExit(20000));
                    Assert.Equal(0, cli.ExitCode);
                }
                finally
                {
                    // Kills the launcher if an assertion failed before it exited, so the process
                    // does not outlive the test.
                    if (!cli.HasExited)
                        cli.Kill();
                }
            }
        }

        [Fact]
        public void ABadPortOnTheCommandLineStopsTheStart()
        {
            using (Process cli = StartDynamoCli("--playerPort notaport"))
            {
                try
                {
                    // Nothing is written to standard input. The bad port must end the process
                    // before it waits for a line, with the unhandled exception reported on
                    // standard error.
                    Assert.True(cli.WaitForExit(20000));
                    Assert.NotEqual(0, cli.ExitCode);
                    Assert.Contains("ApplicationException", cli.StandardError.ReadToEnd());
                }
                finally
                {
                    if (!cli.HasExited)
                        cli.Kill();
                }
            }
        }

        [Fact]
        public void DynamoWithAUserInterfaceStartsNoServer()
        {
            // The stored server is static, so it is compared with whatever it held before rather
            // than with null.
            PlayerServer before = PlayerServer.Stored;
            var extension = new DynamoPlayerExtension();
            // Outside CLI mode, Ready must neither create nor replace the stored server.
            extension.Ready(new ReadyParams(new DynamoModel { CLIMode = false }));
            Assert.Same(before, PlayerServer.Stored);
            extension.Shutdown();
        }
    }
}
