using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Jalranix.ZALRERIO;
using Jalranix.ZALRERIO.Commands;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Precast jobs tried on models of their own, right after the commands' expiry check (as
    /// PrecastCommandJobsTests starts them), for faults the other precast tests do not reach.
    /// </summary>
    [Collection("precast core")]
    public class PrecastTryTests
    {
        [Fact]
        public void MachineDataLeavesOutAHandMadeAssemblyWithoutProductionNumber()
        {
            Assert.True(Jalranix.ZALRERIO.License.TimeBomb.hasExploded());
            string folder = Path.Combine(Path.GetTempPath(), "precast-content");
            Directory.CreateDirectory(Path.Combine(folder, "Config"));
            Assert.True(ItGlobals.setPrerequisitesPathToRegistry(folder));
            ExampleHost.Session session = ExampleHost.Program.Start(TextWriter.Null);
            Document document = session.UIApplication.OpenAndActivateDocument(
                ModelPathUtils.ConvertUserVisiblePathToModelPath(HostStartTests.Data(Path.Combine("precast", "try-handmade-floor.json"))), new OpenOptions(), false).Document;
            AssemblyInstance assembly;
            using (var t = new Transaction(document, "Assembly"))
            {
                t.Start();
                assembly = AssemblyInstance.Create(document, new List<ElementId> { new ElementId(42L) }, new ElementId(BuiltInCategory.OST_Floors));
                t.Commit();
            }
            document.SelectedIds.Add(assembly.Id);

            var data = new ExternalCommandData { Application = session.UIApplication, View = document.ActiveView, JournalData = new Dictionary<string, string>() };
            var commandData = new MivoVel.CommandData(data);
            session.Application.ActiveAddInId = ItRegisterUpdaterBase.instance.getUpdaterId().GetAddInId();
            var command = new CmdCreateMachineData();
            command.initInstance(commandData);
            command.TransactionManager.reset(document);
            var dir = new DirectoryInfo(Path.Combine(Path.GetTempPath(), "cam-" + Guid.NewGuid().ToString("N")));
            string recent = Path.Combine(Path.GetTempPath(), "precast-mru-" + Guid.NewGuid() + ".json");
            Environment.SetEnvironmentVariable("PRECAST_RECENTLY_USED_FILE", recent);
            var shown = new List<string>();
            string message = string.Empty;
            MivoVel.CmdResult result;
            // The CAM settings dialog: PXML 1.3, Generate; any other form (the failure box) is closed and kept.
            using (var timer = new Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.Modal).ToList())
                    {
                        if (form is Autodesk.Precast.UI.CNC.CNCSettingsForm settings && settings.OutputPath != dir.FullName)
                        {
                            settings.OutputPath = dir.FullName;
                            foreach (var box in new[] { "chkPXML13", "chkUXML701", "chkUniCAM52", "chkUniCAM60" })
                                ((CheckBox)form.Controls.Find(box, true).Single()).Checked = box == "chkPXML13";
                            ((Button)form.Controls.Find("cmdCamGenerate", true).Single()).PerformClick();
                        }
                        else if (!(form is Autodesk.Precast.UI.CNC.CNCSettingsForm))
                        {
                            shown.Add(form.Text);
                            form.Close();
                        }
                    }
                };
                timer.Start();
                try
                {
                    result = command.execute(commandData, ref message, new ElementSet());
                }
                finally
                {
                    Environment.SetEnvironmentVariable("PRECAST_RECENTLY_USED_FILE", null);
                    File.Delete(recent);
                }
            }
            // Its number is left empty (a hand-made assembly gets none from the command): the
            // general exporter leaves it out with its warning and the run succeeds, no file.
            Assert.True(result == MivoVel.CmdResult.Succeeded && shown.Count == 0, result + ": " + message + " " + string.Join("; ", shown));
            Assert.True(string.IsNullOrEmpty(assembly.LookupParameter("ProdNo")?.AsString()));
            Assert.False(dir.Exists && dir.GetFiles("*", SearchOption.AllDirectories).Any());
        }
    }
}
