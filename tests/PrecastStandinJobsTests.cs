using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Jalranix.ZALRERIO;
using Jalranix.ZALRERIO.Commands;
using Jalranix.ZALRERIO.Config;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Precast jobs that rest on the stand-in's undo, placing and ray casts, tried as the ribbon's
    /// commands run right after their expiry check (as in PrecastCommandJobsTests).
    /// </summary>
    [Collection("precast core")]
    public class PrecastStandinJobsTests
    {
        private static (ExampleHost.Session, Document) Open(string name, params long[] selected)
        {
            string folder = Path.Combine(Path.GetTempPath(), "precast-content");
            Directory.CreateDirectory(Path.Combine(folder, "Config"));
            Assert.True(ItGlobals.setPrerequisitesPathToRegistry(folder));
            ExampleHost.Session session = ExampleHost.Program.Start(TextWriter.Null);
            Document document = session.UIApplication.OpenAndActivateDocument(
                ModelPathUtils.ConvertUserVisiblePathToModelPath(HostStartTests.Data(Path.Combine("precast", name))), new OpenOptions(), false).Document;
            document.SelectedIds.AddRange(selected.Select(id => new ElementId(id)));
            return (session, document);
        }

        /// <summary>The command after its expiry check, on the host's command data; modal forms that show are answered by the given button name, or closed and noted.</summary>
        private static MivoVel.CmdResult RunAfterTheCheck(IItExternalCommand command, ExampleHost.Session session, Document document, List<string> shown, string answer = null)
        {
            var data = new ExternalCommandData { Application = session.UIApplication, View = document.ActiveView, JournalData = new Dictionary<string, string>() };
            var commandData = new MivoVel.CommandData(data);
            session.Application.ActiveAddInId = ItRegisterUpdaterBase.instance.getUpdaterId().GetAddInId();
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.Modal).ToList())
                    {
                        shown.Add(form.Text);
                        if (answer != null && form.Controls.Find(answer, true).FirstOrDefault() is Button button)
                            button.PerformClick();
                        else
                            form.Close();
                    }
                };
                timer.Start();
                command.initInstance(commandData);
                command.TransactionManager.reset(document);
                string message = string.Empty;
                MivoVel.CmdResult result = command.execute(commandData, ref message, new ElementSet());
                if (message.Length > 0) shown.Add(message);
                return result;
            }
        }

        /// <summary>Each element with its place in the document: class, assembly, parameter values, stored data.</summary>
        private static List<string> State(Document document) =>
            document.Elements.Select(e => string.Join(" ", new[] { e.Id.Value.ToString(), e.GetType().Name, e.AssemblyInstanceId.Value.ToString() }
                .Concat(e.Parameters.Select(p => p.Definition.Name + "=" + (p.AsValueString() ?? p.AsElementId().Value.ToString())).OrderBy(p => p))
                .Concat(e.GetEntitySchemaGuids().Select(Autodesk.Revit.DB.ExtensibleStorage.Schema.Lookup).SelectMany(schema => schema.ListFields().Where(f => f.ValueType == typeof(string))
                    .Select(f => schema.SchemaName + "." + f.FieldName + "=" + e.GetEntity(schema).Get<string>(f)))).OrderBy(v => v))).ToList();

        private static void SplitSettings(Document document)
        {
            using (var t = new Transaction(document, "Settings"))
            {
                t.Start();
                ItConfig.getSplittingNode(document, ProductType.SolidWall, "MaxWallLength").value = 12.0.toStringCfg();
                ItCfgNode lifters = new ItConfig(document).GetOrCreate().rootNode[ItConfig.getBasePathForProduct(ProductType.SolidWall) + ItConfig.formatConfigNodePath("Element", "Lifters")];
                lifters[ItConfig.formatConfigNodePath("Lifters", "FamilyName")].value = "Lifter";
                lifters[ItConfig.formatConfigNodePath("Lifters", "FamilyType")].value = "6000-2.5-0120";
                t.Commit();
            }
        }

        [Fact]
        public void SplitCancelledAtTheSecondWallLeavesTheDocumentAsItWas()
        {
            Assert.True(Jalranix.ZALRERIO.License.TimeBomb.hasExploded());
            var (session, document) = Open("standin-b-walls.json", 30);
            SplitSettings(document);
            var shown = new List<string>();
            Assert.Equal(MivoVel.CmdResult.Succeeded, RunAfterTheCheck(new CmdSplit(), session, document, shown));
            Assert.Empty(shown);
            Assert.Equal(3, document.Elements.OfType<AssemblyInstance>().Count());
            List<string> before = State(document);

            // Split again with the second wall, which is not structural: the wall is re-split
            // (its panels, assemblies and lifters made anew), then asked about the second one, No.
            document.SelectedIds.Clear();
            document.SelectedIds.AddRange(new[] { new ElementId(30L), new ElementId(31L) });
            Assert.Equal(MivoVel.CmdResult.Cancelled, RunAfterTheCheck(new CmdSplit(), session, document, shown, "No"));
            Assert.Single(shown);

            Assert.Equal(before, State(document));
        }
    }
}
