using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Jalranix.ZALRERIO.Core;
using Xunit;

namespace Tests
{
    /// <summary>The precast add-in's start (001 PrecastStartup with 062's ribbon from 044's layout) on the example host.</summary>
    public class PrecastStartupTests
    {
        /// <summary>Runs "Host.exe start" as its own program (the add-in's ribbon is built once a process).</summary>
        private static string HostStart()
        {
            string dir = Path.GetDirectoryName(typeof(PrecastStartupTests).Assembly.Location);
            string host = Path.Combine(dir, "Host.exe");
            bool mono = Type.GetType("Mono.Runtime") != null;
            var info = new ProcessStartInfo(mono ? "mono" : host, mono ? "\"" + host + "\" start" : "start")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                WorkingDirectory = dir
            };
            using (Process process = Process.Start(info))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }

        [Fact]
        public void StartShowsThePrecastTabWithTheLayoutsCommands()
        {
            string text = HostStart();
            Assert.Contains("Jalranix.ZALRERIO.Core.PrecastStartup: Succeeded", text);
            string tab = text.Substring(text.IndexOf("  ribbon tab Precast"));
            Assert.Contains("    panel Precast (Precast Tools ", tab);
            Assert.Contains("button Split \"Split\" -> Jalranix.ZALRERIO.Commands.CmdSplit", tab);
            Assert.Contains("button CreateRebar \"Reinforcement\" -> Jalranix.ZALRERIO.Commands.CmdCreateRebar", tab);
            Assert.Contains("button ShopDrawing \"Shop Drawings\" -> Jalranix.ZALRERIO.Commands.CmdShopDrawing", tab);
            Assert.Contains("button CreateMachineData \"CAM Export\" -> Jalranix.ZALRERIO.Commands.CmdCreateMachineData", tab);
            Assert.Contains("button Config \"Configuration\" -> Jalranix.ZALRERIO.Commands.CmdConfig", tab);
            // The update button is there but hidden; commands switched off by the debug modes are left out.
            Assert.Contains("button PRECAST_INTERNAL_UPDATE \"Update\" -> Jalranix.ZALRERIO.Commands.CmdPrecastUpdate", tab);
            Assert.DoesNotContain("CmdSwapElements", tab);
        }

        [Fact]
        public void OpeningAModelRegistersTheUpdaterButTheExpiredLicenceAddsNoTriggers()
        {
            ExampleHost.Session session = ExampleHost.Program.Start(new StringWriter());
            // Opened as the user interface opens a model, so the add-in hears of it.
            ModelPath path = ModelPathUtils.ConvertUserVisiblePathToModelPath(HostStartTests.Data("precast/walls.json"));
            Document doc = session.UIApplication.OpenAndActivateDocument(path, new OpenOptions(), false).Document;
            Assert.Contains(UpdaterRegistry.GetRegisteredUpdaterInfos(doc), info => info.UpdaterName == RegisterUpdater.updater.GetUpdaterName());
            Assert.True(Jalranix.ZALRERIO.License.TimeBomb.hasExploded());

            // Without triggers a changed wall reaches no updater: nothing is queued.
            using (var t = new Transaction(doc, "move"))
            {
                t.Start();
                Element wall = doc.GetElement(new ElementId(30L));
                wall.LookupParameter("Comments")?.Set("changed");
                ElementTransformUtils.MoveElement(doc, wall.Id, new XYZ(1, 0, 0));
                t.Commit();
            }
            Assert.False(RegisterUpdater.updater.ActionPending());
        }
    }
}
