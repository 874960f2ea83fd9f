using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Precast.UI.Wall;
using Autodesk.Revit.DB;
using Jalranix.ZALRERIO;
using Jalranix.ZALRERIO.Commands;
using Jalranix.ZALRERIO.Config;
using Xunit;
using static Tests.PrecastJobs;
using TextBox = System.Windows.Forms.TextBox;

namespace Tests
{
    /// <summary>
    /// Precast jobs on the parts of split walls (the division's joint gap, the faces of parts):
    /// dowels and tubes on the panels, the panels' lengths in the CAM export, the export of an
    /// assembly of a wall's part made by hand; each command right after its expiry check, as
    /// PrecastCommandJobsTests runs them.
    /// </summary>
    [Collection("precast core")]
    public class PrecastPartsTests
    {
        /// <summary>The walls split into panels of at most the given length, each in an assembly, by the split command; the panels of each wall in order along it.</summary>
        private static List<List<Part>> Split(ExampleHost.Session session, Document document, double maxLength, params long[] walls)
        {
            WallSplitSettings(document, maxLength);
            document.SelectedIds.Clear();
            document.SelectedIds.AddRange(walls.Select(id => new ElementId(id)));
            Succeeds<Form>(new CmdSplit(), session, document);
            document.SelectedIds.Clear();
            return walls.Select(id => PartUtils.GetAssociatedParts(document, new ElementId(id), false, true).Select(document.GetElement).Cast<Part>()
                .OrderBy(p => Along((Wall)document.GetElement(new ElementId(id)), p).Start).ToList()).ToList();
        }

        /// <summary>The model opened as a millimetre project (its configuration, made on first read, takes the metric defaults).</summary>
        private static (ExampleHost.Session, Document) OpenInMillimetres(string model = "parts-walls.json")
        {
            var (session, document) = Open(model);
            using (var t = new Transaction(document, "Units"))
            {
                t.Start();
                document.SetUnits(new Units(UnitSystem.Metric));
                t.Commit();
            }
            return (session, document);
        }

        /// <summary>Where the part begins and ends along its wall, from the wall's start.</summary>
        private static (double Start, double End) Along(Wall wall, Part part)
        {
            BoundingBoxXYZ box = part.get_BoundingBox(null);
            XYZ direction = (wall.End - wall.Start).Normalize();
            double a = (box.Min - wall.Start).DotProduct(direction), b = (box.Max - wall.Start).DotProduct(direction);
            return (Math.Min(a, b), Math.Max(a, b));
        }

        /// <summary>
        /// CmdDowelsAndTubes on the walls' panels, its dialog answered: tubes on top, dowels below,
        /// by the number rule with the given number and edge distance (mm), OK.
        /// </summary>
        private static void PlaceDowelsAndTubes(ExampleHost.Session session, Document document, string number, string edge, params long[] walls)
        {
            // A content folder of its own whose Rebar folder offers the families the model holds
            // (family files as the family editor saves them).
            string content = Path.Combine(Path.GetTempPath(), "precast-parts-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(content, "Config"));
            Directory.CreateDirectory(Path.Combine(content, "Rebar"));
            Assert.True(ItGlobals.setPrerequisitesPathToRegistry(content));
            try
            {
                foreach (var (family, type) in new[] { ("Dowel", "D 20"), ("Tube", "T 50") })
                {
                    Document file = session.Application.NewFamilyDocument("Metric Generic Model.rft");
                    using (var t = new Transaction(file, "Type"))
                    {
                        t.Start();
                        file.FamilyManager.NewType(type);
                        t.Commit();
                    }
                    file.SaveAs(Path.Combine(content, "Rebar", family + ".rfa"), new SaveAsOptions { OverwriteExistingFile = true });
                    file.Close(false);
                }
                document.SelectedIds.AddRange(walls.Select(id => new ElementId(id)));
                using (new RecentlyUsed())
                    Succeeds<ItDlgDowelsAndTubes>(new CmdDowelsAndTubes(), session, document, dialog =>
                    {
                        Find<CheckBox>(dialog, "chkCreateTop").Checked = true;
                        Find<CheckBox>(dialog, "chkCreateBottom").Checked = true;
                        var grid = Find<DataGridView>(dialog, "gridFamilies");
                        // Under Mono a row keeps the cells its columns made beside those the dialog puts in
                        // their place; their item lists are made before a cell is entered (entering reads them).
                        foreach (DataGridViewRow row in grid.Rows)
                            row.Cells.OfType<DataGridViewComboBoxCell>().Select(c => c.Items.Count).ToList();
                        foreach (DataGridViewRow row in grid.Rows)
                            foreach (var (column, family, type) in new[] { (2, "Tube", "T 50"), (4, "Dowel", "D 20") })
                            {
                                // The family picked in its drop-down fills the types of the next column.
                                grid.CurrentCell = row.Cells[column];
                                ((ComboBox)grid.EditingControl).SelectedItem = family;
                                grid.EndEdit();
                                row.Cells[column + 1].Value = type;
                            }
                        Find<RadioButton>(dialog, "rbRuleNumber").Checked = true;
                        Find<TextBox>(dialog, "txtNumber").Text = number;
                        Find<TextBox>(dialog, "txtEdgeDistance").Text = edge;
                        Find<Button>(dialog, "cmdOk").PerformClick();
                    });
            }
            finally
            {
                UseContentFolder();
                Directory.Delete(content, true);
            }
        }

        private static string Mm(double feet) => Math.Round(feet.FeetToMeter() * 1000).ToString(System.Globalization.CultureInfo.InvariantCulture);

        [Fact]
        public void DowelsAndTubesArePlacedByTheRuleOnEachPanelOnItsViewSide()
        {
            Assert.True(Jalranix.ZALRERIO.License.TimeBomb.hasExploded());
            var (session, document) = OpenInMillimetres();
            List<List<Part>> walls = Split(session, document, 3.0.MeterToFeet(), 30, 31);
            // Both walls selected; the dialog: tubes on top, dowels below, three on each edge 300 mm
            // from the panel's ends, OK.
            PlaceDowelsAndTubes(session, document, "3", "300", 30, 31);

            // On each panel, in its assembly: three tubes on its top and three dowels at its
            // bottom, 300 mm in from its ends and at its middle, on the wall's exterior face (the
            // view side when no viewing-side symbol is placed).
            foreach (long id in new[] { 30L, 31L })
            {
                var wall = (Wall)document.GetElement(new ElementId(id));
                List<Part> panels = walls[id == 30L ? 0 : 1];
                Assert.Equal(id == 30L ? 3 : 2, panels.Count);
                foreach (Part panel in panels)
                {
                    var (start, end) = Along(wall, panel);
                    double[] expected = { start + 0.3.MeterToFeet(), (start + end) / 2, end - 0.3.MeterToFeet() };
                    foreach (var (symbol, z) in new[] { ("T 50", wall.Height), ("D 20", 0.0) })
                    {
                        List<FamilyInstance> placed = document.Elements.OfType<FamilyInstance>()
                            .Where(f => f.Symbol?.Name == symbol && f.AssemblyInstanceId == panel.AssemblyInstanceId).ToList();
                        Assert.Equal(expected.Select(Mm), placed.Select(f => (f.Point - wall.Start).DotProduct((wall.End - wall.Start).Normalize())).OrderBy(x => x).Select(Mm));
                        Assert.All(placed, f => Assert.Equal(z, f.Point.Z, 6));
                        Assert.All(placed, f => Assert.Equal(wall.Width / 2, (f.Point - wall.Start).DotProduct(wall.Orientation), 6));
                        Assert.All(placed, f => Assert.True(f.FacingOrientation.IsAlmostEqualTo(wall.Orientation), f.FacingOrientation.ToString()));
                    }
                }
            }
        }

        [Fact]
        public void DowelsAndTubesLieOnTheFaceThatHostsThemOnTheSideTheViewSideNames()
        {
            Assert.True(Jalranix.ZALRERIO.License.TimeBomb.hasExploded());
            var (session, document) = OpenInMillimetres("faceplace-walls.json");
            // The 4.2 m wall along +Y, its exterior (-X) on its positive local side, in panels of
            // 2.5 m and the rest; four tubes on top and four dowels below, 250 mm in from the ends.
            var wall = (Wall)document.GetElement(new ElementId(31L));
            List<Part> panels = Split(session, document, 2.5.MeterToFeet(), 31)[0];
            PlaceDowelsAndTubes(session, document, "4", "250", 31);

            foreach (Part panel in panels)
            {
                var assembly = (AssemblyInstance)document.GetElement(panel.AssemblyInstanceId);
                // The view side (no viewing-side symbol) is Interior: each lies on its host face, the
                // wall's interior face, facing along its normal.
                Assert.Equal(Position.Interior, assembly.getViewsidePosition());
                List<FamilyInstance> placed = document.Elements.OfType<FamilyInstance>()
                    .Where(f => f.AssemblyInstanceId == assembly.Id && f.Symbol.Name is "D 20" or "T 50").ToList();
                Assert.Equal(8, placed.Count);
                foreach (FamilyInstance f in placed)
                {
                    var face = (PlanarFace)document.GetElement(f.HostFace).GetGeometryObjectFromReference(f.HostFace);
                    Assert.Equal(0.0, face.FaceNormal.DotProduct(((LocationPoint)f.Location).Point - face.Origin), 9);
                    Assert.True(f.FacingOrientation.IsAlmostEqualTo(face.FaceNormal) && face.FaceNormal.IsAlmostEqualTo(wall.Orientation.Negate()), f.FacingOrientation.ToString());
                    Assert.Equal(-wall.Width / 2, (f.Point - wall.Start).DotProduct(wall.Orientation), 9);
                }
            }
        }

        [Fact]
        public void WallsSplitAtThreeMetresGivePanelsTheGapApartThatAreExportedWithTheirOwnLengths()
        {
            Assert.True(Jalranix.ZALRERIO.License.TimeBomb.hasExploded());
            var (session, document) = OpenInMillimetres();
            List<List<Part>> walls = Split(session, document, 3.0.MeterToFeet(), 30, 31);

            // The 8 m wall in panels of 3 m, 3 m and the rest, the 5 m wall in 3 m and the rest,
            // the configured joint gap between neighbours.
            double gap = ItConfig.getSplittingNode(document, ProductType.SolidWall, "GapWidth").valueAsDouble;
            Assert.Equal(0.02.MeterToFeet(), gap, 9);
            var lengths = new Dictionary<ElementId, double>();
            foreach (var (id, expected) in new[] { (30L, new[] { 3.0, 3.0, 1.96 }), (31L, new[] { 3.0, 1.98 }) })
            {
                var wall = (Wall)document.GetElement(new ElementId(id));
                List<(double Start, double End)> along = walls[id == 30L ? 0 : 1].Select(p => Along(wall, p)).ToList();
                Assert.Equal(expected.Select(m => m.MeterToFeet()), along.Select(a => a.End - a.Start), new ToleranceComparer());
                for (int i = 1; i < along.Count; i++)
                    Assert.Equal(gap, along[i].Start - along[i - 1].End, 9);
                foreach (var (panel, a) in walls[id == 30L ? 0 : 1].Zip(along, (p, a) => (p, a)))
                    lengths[panel.AssemblyInstanceId] = a.End - a.Start;
            }

            using (var t = new Transaction(document, "Production numbers"))
            {
                t.Start();
                // The production number, a shared parameter the project binds to assemblies.
                foreach (ElementId id in lengths.Keys)
                    document.GetElement(id).AddParameter(ItGlobals.PRODNUMBERPARAM.ToString(), StorageType.String);
                t.Commit();
            }
            document.SelectedIds.AddRange(lengths.Keys);
            var dir = new DirectoryInfo(Path.Combine(Path.GetTempPath(), "cam-" + Guid.NewGuid().ToString("N")));
            using (new RecentlyUsed())
                Succeeds<Autodesk.Precast.UI.CNC.CNCSettingsForm>(new CmdCreateMachineData(), session, document, form => Generate(form, dir, "chkUXML701"));

            // Each assembly's file gives its own panel's length.
            foreach (KeyValuePair<ElementId, double> panel in lengths)
            {
                FileInfo file = dir.GetFiles(document.GetElement(panel.Key).Name + ".uxml", SearchOption.AllDirectories).Single();
                string length = System.Xml.Linq.XDocument.Load(file.FullName).Descendants().First(e => e.Name.LocalName == "MAX_LENGTH").Value;
                Assert.Equal(Mm(panel.Value), length);
            }
            dir.Delete(true);
        }

        [Fact]
        public void AssemblyOfAWallsPartMadeByHandIsExportedInEachFormat()
        {
            Assert.True(Jalranix.ZALRERIO.License.TimeBomb.hasExploded());
            var (session, document) = OpenInMillimetres();
            AssemblyInstance assembly;
            using (var t = new Transaction(document, "Assembly"))
            {
                t.Start();
                // Made by hand: the 5 m wall's part in an assembly that carries no precast product.
                PartUtils.CreateParts(document, new List<ElementId> { new ElementId(31L) });
                assembly = AssemblyInstance.Create(document, PartUtils.GetAssociatedParts(document, new ElementId(31L), false, true), new ElementId(BuiltInCategory.OST_Parts));
                assembly.AddParameter(ItGlobals.PRODNUMBERPARAM.ToString(), StorageType.String);
                t.Commit();
            }
            document.SelectedIds.Add(assembly.Id);
            var dir = new DirectoryInfo(Path.Combine(Path.GetTempPath(), "cam-" + Guid.NewGuid().ToString("N")));
            using (new RecentlyUsed())
                Succeeds<Autodesk.Precast.UI.CNC.CNCSettingsForm>(new CmdCreateMachineData(), session, document,
                    form => Generate(form, dir, "chkPXML13", "chkUXML701", "chkUniCAM52", "chkUniCAM60"));

            // The general exporter's file of each format (its UXML document is of version 700): the
            // part of 5 m x 2.8 m, 180 mm, of the wall's concrete.
            var read = new List<string>();
            foreach (FileInfo file in dir.GetFiles("*", SearchOption.AllDirectories))
            {
                // The fixed-width formats' files (named by the assembly alone).
                if (file.Extension == "")
                {
                    List<string> slab = File.ReadAllLines(file.FullName).SkipWhile(l => l != "SLABDATE").ToList();
                    int v52 = slab[1] == "502" ? 1 : 0;
                    string[] layer = slab[5 + v52].Split(' '), size = slab[6 + v52].Split(' ');
                    read.Add(slab[1] + " " + int.Parse(size[0]) + " " + int.Parse(size[1]) + " " + int.Parse(layer[2]));
                    continue;
                }
                var xml = System.Xml.Linq.XDocument.Load(file.FullName).Descendants().ToList();
                string Value(string name) => xml.First(e => e.Name.LocalName == name).Value;
                if (file.Extension == ".pxml")
                    read.Add("pxml " + Value("MaxLength") + " " + Value("MaxWidth") + " " + Value("Height") + " " + Value("ConcreteQuality"));
                else
                    read.Add(Value("VERSION") + " " + Value("MAX_LENGTH") + " " + Value("MAX_WIDTH") + " " + Value("THICKNESS") + " " + Value("QUALITY"));
            }
            Assert.Equal(new[] { "502 5000 2800 180", "600 5000 2800 180", "700 5000 2800 180 Concrete C30/37", "pxml 5000 2800 180 Concrete C30/37" }, read.OrderBy(r => r));
            dir.Delete(true);
        }

        private class ToleranceComparer : IEqualityComparer<double>
        {
            public bool Equals(double a, double b) => Math.Abs(a - b) < 1e-6;
            public int GetHashCode(double value) => 0;
        }
    }
}
