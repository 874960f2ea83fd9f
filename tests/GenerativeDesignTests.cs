// 067: the generative-design add-in starts on the example host, binds its two host commands, runs
// the player server on the loopback address, and a command starts the client program with the
// arguments it builds. The client's path is read from %ProgramW6432%; here that points at a
// folder whose GenerativeDesign.exe is a small shell script that writes down its arguments.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using DynamoPlayer;
using Xunit;

namespace Tests
{
    public class GenerativeDesignTests
    {
        private const string App = "GenerativeDesignForRevit.GenerativeDesignForRevitApplication";
        private const string CreateStudy = "ID_GENERATIVE_DESIGN_CREATE_STUDY";
        private const string ExploreOutcomes = "ID_GENERATIVE_DESIGN_EXPLORE_OUTCOMES";

        private static string[] WaitForArguments(string file)
        {
            for (int i = 0; i < 200 && !File.Exists(file); i++)
                Thread.Sleep(50);
            Assert.True(File.Exists(file), "the client was not started");
            string[] lines = File.ReadAllLines(file);
            File.Delete(file);
            return lines;
        }

        [Fact]
        public void TheCommandsStartTheClientWithTheServersPortAndTheDocument()
        {
            string root = Path.Combine(Path.GetTempPath(), "gd-" + Guid.NewGuid().ToString("N"));
            string clientDir = Path.Combine(root, "Autodesk", "AECGenerativeDesign 2026", "GenerativeDesignClient");
            Directory.CreateDirectory(clientDir);
            string client = Path.Combine(clientDir, "GenerativeDesign.exe");
            string arguments = Path.Combine(clientDir, "args.txt");
            File.WriteAllText(client, "#!/bin/sh\nprintf '%s\\n' \"$@\" > \"$0.tmp\"\nmv \"$0.tmp\" \"$(dirname \"$0\")/args.txt\"\nsleep 1\n");
            Process.Start("chmod", "+x \"" + client + "\"").WaitForExit();
            string before = Environment.GetEnvironmentVariable("ProgramW6432");
            Environment.SetEnvironmentVariable("ProgramW6432", root);
            try
            {
                ExampleHost.Session session = ExampleHost.Program.Start(new StringWriter());
                Assert.Equal("Succeeded", session.Started[App]);
                var bindings = session.UIControlledApplication.CommandBindings;
                Assert.Contains(ExploreOutcomes, bindings.Keys);

                // No document open: the command is not available.
                Assert.False(bindings[CreateStudy].Invoke(session.UIApplication, null));

                Document document = session.Application.OpenDocumentFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "small.json"));
                Assert.True(bindings[CreateStudy].Invoke(session.UIApplication, document));
                string[] args = WaitForArguments(arguments);
                int port = PlayerServer.Stored.Port;
                Assert.Equal("--port=" + port, args[0]);
                Assert.Contains("--appMode=GenerativeDesign", args);
                Assert.Contains("--docname=" + document.Title, args);
                Assert.Contains("--startMode=createStudy", args);
                Assert.Contains("--lang=en-US", args);
                Assert.Contains("--versionNumber=2026", args);
                Assert.Contains("--hostSessionId=" + ADPInformation.SessionId(), args);
                Assert.Contains(args, a => a.StartsWith("--user-data-dir=") && a.EndsWith(Path.Combine("dynamoplayer-8", "2026", "User data", "dplayergd")));

                // Only one client at a time: a second run while it is up shows a message instead.
                int shown = TaskDialog.Shown.Count;
                Assert.True(bindings[ExploreOutcomes].Invoke(session.UIApplication, document));
                Assert.Equal(shown + 1, TaskDialog.Shown.Count);
                Assert.Equal("Generative Design", TaskDialog.Shown.Last().Title);

                // The server the client is told of answers on the loopback address.
                using (var http = new HttpClient())
                    Assert.Contains("\"host\":\"Revit\"", http.GetStringAsync($"http://127.0.0.1:{port}/v1/status").Result);

                // Once the client has ended, the next run starts it again.
                for (int i = 0; i < 50 && !File.Exists(arguments); i++)
                {
                    Thread.Sleep(200);
                    Assert.True(bindings[ExploreOutcomes].Invoke(session.UIApplication, document));
                }
                Assert.Contains("--startMode=exploreResults", WaitForArguments(arguments));
            }
            finally
            {
                Environment.SetEnvironmentVariable("ProgramW6432", before);
                PlayerServer.Dismiss(PlayerServer.Stored);
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void WithoutTheClientProgramNoCommandIsBound()
        {
            string before = Environment.GetEnvironmentVariable("ProgramW6432");
            Environment.SetEnvironmentVariable("ProgramW6432", Path.Combine(Path.GetTempPath(), "gd-none-" + Guid.NewGuid().ToString("N")));
            try
            {
                ExampleHost.Session session = ExampleHost.Program.Start(new StringWriter());
                Assert.Equal("Succeeded", session.Started[App]);
                Assert.DoesNotContain(CreateStudy, session.UIControlledApplication.CommandBindings.Keys);
            }
            finally
            {
                Environment.SetEnvironmentVariable("ProgramW6432", before);
            }
        }
    }
}
