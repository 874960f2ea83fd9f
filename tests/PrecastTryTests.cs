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
        private static (ExampleHost.Session, Document) Open(string name)
        {
            Assert.True(Jalranix.ZALRERIO.License.TimeBomb.hasExploded());
            string folder = Path.Combine(Path.GetTempPath(), "precast-content");
            Directory.CreateDirectory(Path.Combine(folder, "Config"));
            Assert.True(ItGlobals.setPrerequisitesPathToRegistry(folder));
            ExampleHost.Session session = ExampleHost.Program.Start(TextWriter.Null);
            Document document = session.UIApplication.OpenAndActivateDocument(
                ModelPathUtils.ConvertUserVisiblePathToModelPath(HostStartTests.Data(Path.Combine("precast", name))), new OpenOptions(), false).Document;
            return (session, document);
        }

        /// <summary>The command after its expiry check, answering the first form of type T by the action; any other modal form is closed and fails the run.</summary>
        private static void Run<T>(IItExternalCommand command, ExampleHost.Session session, Document document, Action<T> answer) where T : Form
        {
            var data = new ExternalCommandData { Application = session.UIApplication, View = document.ActiveView, JournalData = new Dictionary<string, string>() };
            var commandData = new MivoVel.CommandData(data);
            session.Application.ActiveAddInId = ItRegisterUpdaterBase.instance.getUpdaterId().GetAddInId();
            command.initInstance(commandData);
            command.TransactionManager.reset(document);
            var shown = new List<string>();
            var answered = new List<Form>();
            string message = string.Empty;
            MivoVel.CmdResult result;
            using (var timer = new Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.Modal && !answered.Contains(f)).ToList())
                    {
                        answered.Add(form);
                        if (form is T dialog && answer != null)
                            answer(dialog);
                        else
                        {
                            shown.Add(form.Text);
                            form.Close();
                        }
                    }
                };
                timer.Start();
                result = command.execute(commandData, ref message, new ElementSet());
            }
            Assert.True(result == MivoVel.CmdResult.Succeeded && shown.Count == 0, result + ": " + message + " " + string.Join("; ", shown));
        }

        [Fact]
        public void SplitCutsWallsWhoseThicknessTheirTypeGivesAndWhoseCoversAreSet()
        {
            // Two walls at right angles of a type of concrete and plaster, each with its covers
            // (as every wall of the host has); the model gives their thickness by the type only.
            var (session, document) = Open("try-walls.json");
            document.SelectedIds.AddRange(new[] { new ElementId(30L), new ElementId(31L) });
            Run<Form>(new CmdSplit(), session, document, null);

            // The concrete layer of each is cut into panels, each in a solid-wall assembly of its own.
            List<AssemblyInstance> assemblies = new[] { 30L, 31L }.SelectMany(wall => PartUtils.GetAssociatedParts(document, new ElementId(wall), false, true))
                .Select(document.GetElement).Where(p => p.AssemblyInstanceId != ElementId.InvalidElementId).Select(p => (AssemblyInstance)document.GetElement(p.AssemblyInstanceId)).ToList();
            Assert.Equal(3, assemblies.Select(a => a.Id).Distinct().Count());
            Assert.All(assemblies, a => Assert.Equal(ProductType.SolidWall, a.productType()));
        }
    }
}
