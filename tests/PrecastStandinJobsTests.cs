using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Jalranix.ZALRERIO;
using Jalranix.ZALRERIO.Commands;
using Jalranix.ZALRERIO.Config;
using Xunit;
using static Tests.PrecastJobs;

namespace Tests
{
    /// <summary>
    /// Precast jobs that rest on the stand-in's undo, placing and ray casts, tried as the ribbon's
    /// commands run right after their expiry check (as in PrecastCommandJobsTests).
    /// </summary>
    [Collection("precast core")]
    public class PrecastStandinJobsTests
    {
        /// <summary>The command after its expiry check, on the host's command data; modal forms that show are noted and answered (or closed).</summary>
        private static MivoVel.CmdResult RunAfterTheCheck(IItExternalCommand command, ExampleHost.Session session, Document document, List<string> shown, Action<Form> answer = null)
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
                        shown.Add(form.GetType().Name + ": " + form.Text + " " + form.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)?.GetValue(form));
                        if (answer != null)
                            answer(form);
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

        private static void Click(Form form, string button) => ((Button)form.Controls.Find(button, true).Single()).PerformClick();

        private static void SplitSettings(Document document)
        {
            using (var t = new Transaction(document, "Settings"))
            {
                t.Start();
                ItConfig.getSplittingNode(document, ProductType.SolidWall, "MaxWallLength").value = 12.0.toStringCfg();
                // The lifters of wall panels and of floor elements, as the configuration dialog sets them.
                foreach (ProductType product in new[] { ProductType.SolidWall, ProductType.SolidSlab })
                {
                    ItCfgNode lifters = new ItConfig(document).GetOrCreate().rootNode[ItConfig.getBasePathForProduct(product) + ItConfig.formatConfigNodePath("Element", "Lifters")];
                    lifters[ItConfig.formatConfigNodePath("Lifters", "FamilyName")].value = "Lifter";
                    lifters[ItConfig.formatConfigNodePath("Lifters", "FamilyType")].value = "6000-2.5-0120";
                }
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
            Assert.Equal(MivoVel.CmdResult.Cancelled, RunAfterTheCheck(new CmdSplit(), session, document, shown, f => Click(f, "No")));
            Assert.Single(shown);

            Assert.Equal(before, State(document));
        }

        /// <summary>The wall split into panels and the floor into solid-slab elements, each in its assembly, by the split command.</summary>
        private static void SplitWallAndFloor(ExampleHost.Session session, Document document)
        {
            SplitSettings(document);
            document.SelectedIds.AddRange(new[] { new ElementId(30L), new ElementId(40L) });
            var shown = new List<string>();
            // The slab properties dialog: solid slab, OK.
            MivoVel.CmdResult result = RunAfterTheCheck(new CmdSplit(), session, document, shown, f =>
            {
                if (!(f is Autodesk.Precast.UI.Slab.DlgSlabProperties)) { f.Close(); return; }
                ((Autodesk.Precast.UI.Slab.UserControlSplitType)f.Controls.Find("userControlSplitType1", true).Single()).IndexSelected = 1;
                Click(f, "cmdOk");
            });
            Assert.True(result == MivoVel.CmdResult.Succeeded && shown.Count == 1, result + ": " + string.Join("; ", shown));
            document.SelectedIds.Clear();
        }

        [Fact]
        public void ShopDrawingOfTwoWallPanelsAndAFloorElementMakesASheetForEach()
        {
            Assert.True(Jalranix.ZALRERIO.License.TimeBomb.hasExploded());
            var (session, document) = Open("standin-b-walls.json");
            SplitWallAndFloor(session, document);
            using (var t = new Transaction(document, "Sheet templates"))
            {
                t.Start();
                SheetTemplates(document, ProductType.SolidWall, ProductType.SolidSlab);
                t.Commit();
            }
            List<Part> panels = PartUtils.GetAssociatedParts(document, new ElementId(30L), false, true).Select(document.GetElement).Cast<Part>()
                .OrderBy(p => p.get_BoundingBox(null).Min.X).ToList();
            Part slab = PartUtils.GetAssociatedParts(document, new ElementId(40L), false, true).Select(document.GetElement).Cast<Part>().First();
            List<ElementId> assemblies = new[] { panels.First(), panels.Last(), slab }.Select(p => p.AssemblyInstanceId).ToList();
            Assert.Equal(ProductType.SolidSlab, ((AssemblyInstance)document.GetElement(assemblies[2])).productType());
            document.SelectedIds.AddRange(assemblies);

            var shown = new List<string>();
            MivoVel.CmdResult result = RunAfterTheCheck(new CmdShopDrawing(), session, document, shown);
            Assert.True(result == MivoVel.CmdResult.Succeeded, result + ": " + string.Join("; ", shown));
            Assert.Empty(shown.Where(s => !s.StartsWith("Form: ")));

            // A sheet for each assembly, with its title block.
            List<ViewSheet> sheets = document.Elements.OfType<ViewSheet>().ToList();
            Assert.Equal(assemblies.OrderBy(id => id.Value), sheets.Select(s => s.AssociatedAssemblyInstanceId).OrderBy(id => id.Value));
            Assert.All(sheets, sheet => Assert.Contains(document.Elements.OfType<FamilyInstance>(), f => f.OwnerViewId == sheet.Id && f.Symbol?.Name == "A3"));
        }

        [Fact]
        public void PlaceOnLineJoinsAConnectorAtEachCrossingOfTwoLinesWithThreePanelsToItsPanelsAssembly()
        {
            Assert.True(Jalranix.ZALRERIO.License.TimeBomb.hasExploded());
            var (session, document) = Open("standin-b-walls.json", 30);
            SplitSettings(document);
            var shown = new List<string>();
            Assert.Equal(MivoVel.CmdResult.Succeeded, RunAfterTheCheck(new CmdSplit(), session, document, shown));
            List<Part> panels = PartUtils.GetAssociatedParts(document, new ElementId(30L), false, true).Select(document.GetElement).Cast<Part>()
                .OrderBy(p => p.get_BoundingBox(null).Min.X).ToList();
            Assert.Equal(3, panels.Count);

            // Two lines drawn on the wall's outer face, across the three panels.
            List<ElementId> lines = PlaceWallConnectorsOnLines(session, document, shown, (-1, 34, 3.0), (-1, 34, 6.5));

            // Each line enters each panel at one joint from either end: a connector on each side of
            // each panel, on each line, in the assembly of the panel it is on; the lines are used up.
            List<FamilyInstance> connectors = document.Elements.OfType<FamilyInstance>().Where(f => f.Symbol?.Name == "WC 100").ToList();
            Assert.Equal(12, connectors.Count);
            foreach (Part panel in panels)
            {
                var assembly = (AssemblyInstance)document.GetElement(panel.AssemblyInstanceId);
                List<FamilyInstance> onPanel = connectors.Where(c => c.HostId == panel.Id).ToList();
                Assert.Equal(4, onPanel.Count);
                Assert.All(onPanel, c => Assert.Equal(assembly.Id, c.AssemblyInstanceId));
            }
            Assert.All(lines, id => Assert.Null(document.GetElement(id)));
            // The changed assemblies keep their position numbers (in their types' names), one each.
            List<string> numbers = panels.Select(p => document.GetElement(document.GetElement(p.AssemblyInstanceId).GetTypeId()).Name).ToList();
            Assert.Equal(new[] { "001", "002", "003" }, numbers.Select(n => n.Substring(n.Length - 3)).OrderBy(n => n));
        }

        [Fact]
        public void PlaceOnLineWithAConnectorThatCannotBePlacedOnAFaceFailsAndKeepsTheLines()
        {
            Assert.True(Jalranix.ZALRERIO.License.TimeBomb.hasExploded());
            var (session, document) = Open("standin-b-walls.json", 30);
            SplitSettings(document);
            var shown = new List<string>();
            Assert.Equal(MivoVel.CmdResult.Succeeded, RunAfterTheCheck(new CmdSplit(), session, document, shown));
            // The wall connector's family is not work-plane-based: no instance of it is placed on a face.
            ((Family)document.GetElement(new ElementId(70L))).FamilyPlacementType = FamilyPlacementType.OneLevelBased;

            List<ElementId> lines = PlaceWallConnectorsOnLines(session, document, shown, MivoVel.CmdResult.Failed, (-1, 34, 3.0));

            // Nothing is placed and the line stays for another try.
            Assert.DoesNotContain(document.Elements.OfType<FamilyInstance>(), f => f.Symbol?.Name == "WC 100");
            Assert.All(lines, id => Assert.NotNull(document.GetElement(id)));
        }

        /// <summary>Draws the lines (along X, in feet) on the wall's outer face, selects them and places wall connectors on them, as the family type dialog's OK does; the lines' ids.</summary>
        private static List<ElementId> PlaceWallConnectorsOnLines(ExampleHost.Session session, Document document, List<string> shown, params (double from, double to, double z)[] along) =>
            PlaceWallConnectorsOnLines(session, document, shown, MivoVel.CmdResult.Succeeded, along);

        /// <summary>As above, the command giving the expected result.</summary>
        private static List<ElementId> PlaceWallConnectorsOnLines(ExampleHost.Session session, Document document, List<string> shown, MivoVel.CmdResult expected, params (double from, double to, double z)[] along)
        {
            var lines = new List<ElementId>();
            using (var t = new Transaction(document, "Lines"))
            {
                t.Start();
                double y = -0.32808398950131235;
                SketchPlane plane = SketchPlane.Create(document, Plane.CreateByNormalAndOrigin(new XYZ(0, -1, 0), new XYZ(0, y, 0)));
                foreach (var (from, to, z) in along)
                    lines.Add(document.Create.NewModelCurve(Line.CreateBound(new XYZ(from, y, z), new XYZ(to, y, z)), plane).Id);
                t.Commit();
            }
            document.SelectedIds.Clear();
            document.SelectedIds.AddRange(lines);
            MivoVel.CmdResult result = RunAfterTheCheck(new CmdPlaceOnLine(), session, document, shown, f =>
            {
                ((System.Windows.Forms.ComboBox)f.Controls.Find("cboFamily", true).Single()).SelectedItem = "Wall connector";
                Click(f, "cmdOk");
            });
            Assert.True(result == expected, result + ": " + string.Join("; ", shown));
            return lines;
        }

        [Fact]
        public void PlaceOnLineOnTheMiddlePanelOfADoubleWallKeepsEveryProductionNumberUnique()
        {
            Assert.True(Jalranix.ZALRERIO.License.TimeBomb.hasExploded());
            var (session, document) = Open("standin-double-wall.json", 30);
            using (var t = new Transaction(document, "Settings"))
            {
                t.Start();
                ItConfig.getSplittingNode(document, ProductType.DoubleWall, "MaxWallLength").value = 12.0.toStringCfg();
                t.Commit();
            }
            var shown = new List<string>();
            Assert.Equal(MivoVel.CmdResult.Succeeded, RunAfterTheCheck(new CmdSplit(), session, document, shown));
            List<AssemblyInstance> assemblies = document.Elements.OfType<AssemblyInstance>().ToList();
            Assert.Equal(3, assemblies.Count);
            Assert.All(assemblies, a => Assert.Equal(ProductType.DoubleWall, a.productType()));

            // A line on the outer face from the gap before the middle panel to the gap after it.
            PlaceWallConnectorsOnLines(session, document, shown, (12.03, 24.1, 3));

            // Only the middle panel's assembly changed and was numbered again, among the walls'
            // numbers: no two assemblies share a production number.
            Assert.Equal(3, assemblies.Select(a => a.prodNo()).Distinct().Count());
        }

        [Fact]
        public void SwapOfTheFirstAndLastPanelOfAWallSwapsTheirWidthsAndRebuildsTheirAssembliesWithLifters()
        {
            Assert.True(Jalranix.ZALRERIO.License.TimeBomb.hasExploded());
            var (session, document) = Open("standin-b-walls.json", 30);
            SplitSettings(document);
            var shown = new List<string>();
            Assert.Equal(MivoVel.CmdResult.Succeeded, RunAfterTheCheck(new CmdSplit(), session, document, shown));
            Func<List<Part>> panels = () => PartUtils.GetAssociatedParts(document, new ElementId(30L), false, true).Select(document.GetElement).Cast<Part>()
                .OrderBy(p => p.get_BoundingBox(null).Min.X).ToList();
            Func<Part, double> width = p => p.get_BoundingBox(null).Max.X - p.get_BoundingBox(null).Min.X;
            List<double> widths = panels().Select(width).ToList();
            Assert.Equal(3, widths.Count);

            // The first and last panels' assemblies selected.
            document.SelectedIds.Clear();
            document.SelectedIds.AddRange(new[] { panels().First().AssemblyInstanceId, panels().Last().AssemblyInstanceId });
            MivoVel.CmdResult result = RunAfterTheCheck(new CmdSwapElements(), session, document, shown);
            Assert.True(result == MivoVel.CmdResult.Succeeded && shown.Count == 0, result + ": " + string.Join("; ", shown));

            // The wall is divided anew with the two widths swapped, each panel keeping its own
            // width and the joint gaps kept; each new panel is in an assembly of its own that
            // holds it and its two lifters, and no lifter or assembly of the old panels is left.
            List<Part> swapped = panels();
            Assert.Equal(new[] { widths[2], widths[1], widths[0] }, swapped.Select(width).ToArray(), new ToleranceComparer());
            foreach (Part panel in swapped)
            {
                var assembly = (AssemblyInstance)document.GetElement(panel.AssemblyInstanceId);
                Assert.Equal(ProductType.SolidWall, assembly.productType());
                List<Element> members = assembly.GetMemberIds().Select(document.GetElement).ToList();
                Assert.Contains(panel, members);
                Assert.Equal(2, members.OfType<FamilyInstance>().Count(f => f.Symbol.Name == "6000-2.5-0120" && f.HostId == panel.Id));
            }
            Assert.Equal(3, document.Elements.OfType<AssemblyInstance>().Count());
            Assert.Equal(6, document.Elements.OfType<FamilyInstance>().Count(f => f.Symbol?.Name == "6000-2.5-0120"));
        }

        [Fact]
        public void SwapOfTheLastAndTheFirstPanelPickedInThatOrderGivesEachPanelItsOwnWidth()
        {
            // The grid CmdSwapElements divides the wall anew by: panels 100, 50 and 200 wide over 0 to 350.
            ElementId first = new ElementId(1L), middle = new ElementId(2L), last = new ElementId(3L);
            var grid = new List<ItPartGrid>
            {
                new ItPartGrid { startsAt = 0, endsAt = 100, idPart = first },
                new ItPartGrid { startsAt = 100, endsAt = 150, idPart = middle },
                new ItPartGrid { startsAt = 150, endsAt = 350, idPart = last },
            };
            Assert.True(grid.swapParts(last, first));
            Assert.Equal(new[] { last, middle, first }, grid.Select(g => g.idPart));
            Assert.Equal(new[] { 200.0, 50.0, 100.0 }, grid.Select(g => g.breite));
        }

        [Fact]
        public void SwapOfTheTwoElementsOfASolidFloorWithAGapKeepsEachElementsWidth()
        {
            Assert.True(Jalranix.ZALRERIO.License.TimeBomb.hasExploded());
            var (session, document) = Open("standin-b-walls.json");
            using (var t = new Transaction(document, "Slab settings"))
            {
                t.Start();
                // Solid-slab elements of at most 1.5 m, 30 mm apart.
                ItConfig.getSplittingNode(document, ProductType.SolidSlab, "MaxElementWidth").value = 1.5.MeterToFeet().toStringCfg();
                ItConfig.getSplittingNode(document, ProductType.SolidSlab, "GapWidth").value = 0.03.MeterToFeet().toStringCfg();
                t.Commit();
            }
            SplitWallAndFloor(session, document);
            Func<List<Part>> elements = () => PartUtils.GetAssociatedParts(document, new ElementId(40L), false, true).Select(document.GetElement).Cast<Part>()
                .OrderBy(p => p.get_BoundingBox(null).Min.Y).ToList();
            Func<Part, double> width = p => p.get_BoundingBox(null).Max.Y - p.get_BoundingBox(null).Min.Y;
            List<double> widths = elements().Select(width).ToList();
            Assert.Equal(2, widths.Count);

            document.SelectedIds.AddRange(elements().Select(p => p.AssemblyInstanceId));
            var shown = new List<string>();
            MivoVel.CmdResult result = RunAfterTheCheck(new CmdSwapElements(), session, document, shown);
            Assert.True(result == MivoVel.CmdResult.Succeeded && shown.Count == 0, result + ": " + string.Join("; ", shown));

            // The floor is divided anew in the middle of the joint: the two widths swapped, each as it was.
            Assert.Equal(new[] { widths[1], widths[0] }, elements().Select(width).ToArray(), new ToleranceComparer());
        }

        private class ToleranceComparer : IEqualityComparer<double>
        {
            public bool Equals(double a, double b) => Math.Abs(a - b) < 1e-6;
            public int GetHashCode(double value) => 0;
        }
    }
}
