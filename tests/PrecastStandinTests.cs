using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Jalranix.ZALRERIO;
using Jalranix.ZALRERIO.Commands;
using Xunit;
using static Tests.PrecastJobs;

namespace Tests
{
    /// <summary>
    /// Precast commands (047) that the stand-in host stopped before (rebar to custom fabric sheets,
    /// mounting parts, manual numbering, the updater switches), run after their expiry check on two
    /// solid walls that the split command cut into five panel assemblies.
    /// </summary>
    [Collection("precast core")]
    public class PrecastStandinTests
    {
        /// <summary>The message of the last command run.</summary>
        private static string s_message;

        /// <summary>Runs the command with the given elements selected; the modal forms that show are answered by answer (closed when it gives false), their texts kept in shown.</summary>
        private static MivoVel.CmdResult Run(IItExternalCommand command, ExampleHost.Session session, Document document, IEnumerable<ElementId> selected, List<string> shown, Func<Form, bool> answer = null)
        {
            document.SelectedIds.Clear();
            document.SelectedIds.AddRange(selected);
            using (CloseUnexpected(shown, answer ?? (form => false)))
                return RunAfterTheCheck(command, session, document, out s_message);
        }

        /// <summary>The two walls split as the split command runs it (the bracing inserts' family configured, which it looks up): panels of at most 12 ft with their lifters, each in an assembly; the panels in order along each wall.</summary>
        private static (ExampleHost.Session, Document, List<Part>) SplitWalls()
        {
            var (session, document) = Start("standin-a-walls.json");
            WallSplitSettings(document, 12.0);
            var shown = new List<string>();
            MivoVel.CmdResult result = Run(new CmdSplit(), session, document, new[] { new ElementId(30L), new ElementId(31L) }, shown);
            Assert.True(result == MivoVel.CmdResult.Succeeded, result + ": " + s_message);
            Assert.True(shown.Count == 0, string.Join("\n", shown));
            List<Part> panels = new[] { 30L, 31L }.SelectMany(w => PartUtils.GetAssociatedParts(document, new ElementId(w), false, true).Select(document.GetElement).Cast<Part>()
                .OrderBy(p => p.get_BoundingBox(null).Min.X)).ToList();
            Assert.Equal(5, panels.Count);
            Assert.All(panels, p => Assert.IsType<AssemblyInstance>(document.GetElement(p.AssemblyInstanceId)));
            document.SelectedIds.Clear();
            return (session, document, panels);
        }

        /// <summary>A bar along the line from a to b, hosted by the panel.</summary>
        private static Rebar Bar(Document document, Part panel, XYZ a, XYZ b) =>
            Rebar.CreateFromCurves(document, RebarStyle.Standard, (RebarBarType)document.GetElement(new ElementId(80L)), panel, XYZ.BasisY,
                new List<Curve> { Line.CreateBound(a, b) }, null, true, true);

        /// <summary>A mesh of bars in the panel's middle plane: horizontal bars every 150 mm, vertical ones one bar diameter behind them.</summary>
        private static List<ElementId> Mesh(Document document, Part panel)
        {
            BoundingBoxXYZ box = panel.get_BoundingBox(null);
            double d = 0.032808398950131233, y = (box.Min.Y + box.Max.Y) / 2, step = 0.15.MeterToFeet();
            var ids = new List<ElementId>();
            for (double z = box.Min.Z + step; z < box.Max.Z - step / 2; z += step)
                ids.Add(Bar(document, panel, new XYZ(box.Min.X + 0.2, y, z), new XYZ(box.Max.X - 0.2, y, z)).Id);
            for (double x = box.Min.X + step; x < box.Max.X - step / 2; x += step)
                ids.Add(Bar(document, panel, new XYZ(x, y + d, box.Min.Z + 0.2), new XYZ(x, y + d, box.Max.Z - 0.2)).Id);
            return ids;
        }

        [Fact]
        public void ConvertRebarTurnsAssembliesOfBarsIntoCustomFabricSheets()
        {
            var (session, document, panels) = SplitWalls();
            var assemblies = new List<ElementId>();
            using (var t = new Transaction(document, "Bars"))
            {
                t.Start();
                foreach (Part panel in new[] { panels[0], panels[3] })
                    assemblies.Add(AssemblyInstance.Create(document, Mesh(document, panel), new ElementId(BuiltInCategory.OST_Rebar)).Id);
                t.Commit();
            }

            var shown = new List<string>();
            MivoVel.CmdResult result = Run(new CmdConvertRebar(), session, document, assemblies, shown);
            Assert.True(result == MivoVel.CmdResult.Succeeded, result + " " + string.Join("; ", shown) + " " + string.Join("; ", ItFailures.PostedWarnings.Keys.Select(k => k.Guid)));
            Assert.Empty(shown);
            // Each assembly became a custom fabric sheet in its panel; the assemblies and their bars are gone.
            List<FabricSheet> sheets = document.Elements.OfType<FabricSheet>().ToList();
            Assert.Equal(2, sheets.Count);
            Assert.Equal(new[] { panels[0].Id, panels[3].Id }, sheets.Select(s => s.HostId).OrderBy(i => i.Value));
            Assert.All(sheets, s => Assert.True(((FabricSheetType)document.GetElement(s.GetTypeId())).IsCustom()));
            Assert.All(assemblies, id => Assert.Null(document.GetElement(id)));
            Assert.Empty(document.Elements.OfType<Rebar>());
        }

        [Fact]
        public void AddMountingPartsPutsAPanelsHostedBarIntoItsAssembly()
        {
            var (session, document, panels) = SplitWalls();
            var assembly = (AssemblyInstance)document.GetElement(panels[1].AssemblyInstanceId);
            Rebar bar;
            using (var t = new Transaction(document, "Bar"))
            {
                t.Start();
                BoundingBoxXYZ box = panels[1].get_BoundingBox(null);
                double y = (box.Min.Y + box.Max.Y) / 2;
                bar = Bar(document, panels[1], new XYZ(box.Min.X + 0.5, y, 1.0), new XYZ(box.Max.X - 0.5, y, 1.0));
                t.Commit();
            }

            var shown = new List<string>();
            Assert.Equal(MivoVel.CmdResult.Succeeded, Run(new CmdAddMountingPartsToAssembly(), session, document, new[] { assembly.Id }, shown));
            // The bar joined the panel's assembly, and the summary said so.
            Assert.Equal(assembly.Id, bar.AssemblyInstanceId);
            Assert.Contains(bar.Id, assembly.GetMemberIds());
            Assert.Contains("messageTextMountingPartsAddedToAssemblies", Assert.Single(shown));
        }

        /// <summary>Starts the precast debug modes anew with the given ones on (the debug file in the current folder, read at the modes' first use).</summary>
        private static void DebugModes(params string[] modes)
        {
            string file = Environment.CurrentDirectory + "\\PrecastDebug.ini";
            if (modes.Length > 0) File.WriteAllLines(file, modes); else File.Delete(file);
            typeof(DbgModesContainer).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        [Fact]
        public void PositioningNumbersThePickedAssembliesFromTheDialogsStartNumber()
        {
            // The positioning button shows in the assembly numbering mode only; the split numbers its assemblies in that mode too.
            DebugModes("AssemblyNumbering");
            try
            {
                var (session, document, panels) = SplitWalls();
                Positioning(session, document, panels);
            }
            finally { DebugModes(); }
        }

        [Fact]
        public void NumberingLocksTheLevelsOfEachLockedStoreySetting()
        {
            var (session, document) = Start("standin-a-walls.json");
            var settings = new Dictionary<Jalranix.ZALRERIO.ElementType, List<Tuple<string, double, int, bool>>>();
            // Level 1 (id 5) at 0 ft, levels 2 and 3 at 10 and 20 ft. Walls: numbered from 1 up to level 2, then
            // from 101 and locked; slabs: locked up to level 2, open above.
            Level level2 = document.AddElement(new Level { Name = "Level 2", Elevation = 10.0 });
            Level level3 = document.AddElement(new Level { Name = "Level 3", Elevation = 20.0 });
            settings[Jalranix.ZALRERIO.ElementType.Wall] = new List<Tuple<string, double, int, bool>> { Tuple.Create("Level 1", 0.0, 1, false), Tuple.Create("Level 2", 10.0, 101, true) };
            settings[Jalranix.ZALRERIO.ElementType.Slab] = new List<Tuple<string, double, int, bool>> { Tuple.Create("Level 1", 0.0, 1, true), Tuple.Create("Level 2", 10.0, 101, false) };
            Dictionary<Jalranix.ZALRERIO.ElementType, List<ElementId>> locked = ItPosNrCreator.getLockedLevels(document, settings);
            Assert.Equal(new[] { level2.Id, level3.Id }, locked[Jalranix.ZALRERIO.ElementType.Wall]);
            Assert.Equal(new[] { new ElementId(5L) }, locked[Jalranix.ZALRERIO.ElementType.Slab]);
        }

        private static void Positioning(ExampleHost.Session session, Document document, List<Part> panels)
        {
            List<AssemblyInstance> picked = new[] { panels[4], panels[0], panels[2] }.Select(p => (AssemblyInstance)document.GetElement(p.AssemblyInstanceId)).ToList();
            picked.ForEach(ModScope.Picks.Enqueue);
            var shown = new List<string>();
            MivoVel.CmdResult result;
            try
            {
                // The dialog: wall elements, start number 7, Start.
                result = Run(new CmdPositioning(), session, document, new ElementId[0], shown, form =>
                {
                    if (!(form is ItDlgPositioning dialog))
                        return false;
                    var types = (System.Windows.Forms.ComboBox)dialog.Controls.Find("cboElementType", true).Single();
                    types.SelectedItem = types.Items.Cast<object>().First(i => RalraNia.ListItemHelper<Jalranix.ZALRERIO.ElementType>.getValue(i) == ProductType.SolidWall.elementType());
                    var start = (System.Windows.Forms.TextBox)dialog.Controls.Find("txtPosNo", true).Single();
                    start.Text = "7";
                    start.Tag = 1;
                    ((Button)dialog.Controls.Find("cmdStart", true).Single()).PerformClick();
                    return true;
                });
            }
            finally { ModScope.Picks.Clear(); }

            Assert.Equal(MivoVel.CmdResult.Succeeded, result);
            Assert.Empty(shown);
            // The picked 5th, 1st and 3rd panels numbered 7, 8, 9 in that order, on the assembly type's position number
            // that the shop drawing reads; the two not picked keep the split's numbers (1 to 5 along the walls).
            Assert.Equal(new[] { "8", "2", "9", "4", "7" }, panels.Select(p => ItParameter.getParameter(document.GetElement(p.AssemblyInstanceId), ItGlobals.POSNUMBERPARAM, false, false).AsString()));
        }

        [Fact]
        public void DisableUpdaterFreezesTheSelectedAssembliesAndEnableUpdaterThawsThem()
        {
            var (session, document, panels) = SplitWalls();
            List<AssemblyInstance> assemblies = panels.Select(p => (AssemblyInstance)document.GetElement(p.AssemblyInstanceId)).ToList();
            ElementId[] selected = { assemblies[1].Id, assemblies[3].Id };
            var shown = new List<string>();
            int Flag(AssemblyInstance a) => a.get_Parameter(BuiltInParameter.DWG_FAMILY_IGNORED).AsInteger();

            Assert.Equal(MivoVel.CmdResult.Succeeded, Run(new DisableUpdater(), session, document, selected, shown));
            Assert.Equal(new[] { 0, 1, 0, 1, 0 }, assemblies.Select(Flag));
            Assert.True(assemblies[1].frozenUpdaterStatus());

            Assert.Equal(MivoVel.CmdResult.Succeeded, Run(new EnableUpdater(), session, document, selected, shown));
            Assert.All(assemblies, a => Assert.Equal(0, Flag(a)));
            Assert.Empty(shown);
        }

        [Fact]
        public void DebugTestsTakesASelectedWallAndResetDatastoreErasesTheDataOfEveryOpenModel()
        {
            void Store(Document d)
            {
                using (var t = new Transaction(d, "Settings"))
                {
                    t.Start();
                    var config = new Jalranix.ZALRERIO.Config.ItConfig(d);
                    config.setConfigData(config.GetOrCreate());
                    t.Commit();
                }
            }
            var (session, first) = Start("walls.json");
            Document second = session.UIApplication.OpenAndActivateDocument(ModelPathUtils.ConvertUserVisiblePathToModelPath(HostStartTests.Data(Path.Combine("precast", "standin-a-walls.json"))), new OpenOptions(), false).Document;
            Store(first);
            Store(second);
            bool Configured(Document d) => d.Elements.Any(e => e.GetEntitySchemaGuids().Contains(Jalranix.ZALRERIO.Config.ItConfigData.guid));
            Assert.True(Configured(first) && Configured(second));
            var shown = new List<string>();
            Assert.Equal(MivoVel.CmdResult.Succeeded, Run(new CmdDebugTests(), session, second, new[] { new ElementId(30L) }, shown));

            // Yes to the warning, then only the configuration ticked.
            MivoVel.CmdResult result = Run(new CmdResetDatastore(), session, second, new ElementId[0], shown, form =>
            {
                if (form is Jalranix.ZALRERIO.Commands.UtilCommands.UI.ResetDatastores)
                {
                    Find<CheckBox>(form, "ckConfig").Checked = true;
                    Find<Button>(form, "bnOk").PerformClick();
                }
                else
                    form.Controls.OfType<Button>().First(b => b.Text.Replace("&", "") == "Yes").PerformClick();
                return true;
            });
            Assert.True(result == MivoVel.CmdResult.Succeeded && shown.Count == 0, result + ": " + s_message + " " + string.Join("; ", shown));
            Assert.False(Configured(first) || Configured(second));
        }
    }
}
