using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Autodesk.Revit.DB;
using Jalranix.ZALRERIO;
using Jalranix.ZALRERIO.Commands;
using Xunit;
using static Tests.PrecastJobs;

namespace Tests
{
    /// <summary>
    /// A wall's panels with the window and the door that cut them, run as the precast ribbon's commands right after
    /// their expiry check: CmdSplit keeps its joints clear of them, CmdCreateMachineData writes each panel with the
    /// cutouts of what cuts it, and with the panel's outline and volume as they are cut; PXML's lot lies on the pallet
    /// with the panel's steel and cutouts, whichever way its wall runs.
    /// </summary>
    [Collection("precast core")]
    public class PrecastOpeningsExportTests
    {
        private static double Mm(double feet) => Math.Round(feet.FeetToMeter() * 1000, 1);

        /// <summary>Each cutout's box on the pallet (its least and greatest x and y, in millimetres), from its points as a format gives them.</summary>
        private static List<(double, double, double, double)> Boxes(IEnumerable<List<(double X, double Y)>> cutouts) =>
            cutouts.Select(c => (c.Min(p => Math.Round(p.X)), c.Min(p => Math.Round(p.Y)), c.Max(p => Math.Round(p.X)), c.Max(p => Math.Round(p.Y)))).ToList();

        [Fact]
        public void EachPanelIsExportedWithTheCutoutsOfTheDoorAndWindowThatCutItInEveryFormat()
        {
            Assert.True(Jalranix.ZALRERIO.License.TimeBomb.hasExploded());
            var (session, document) = Open("openings-wall-mm.json", 30);
            using (var t = new Transaction(document, "Project units"))
            {
                t.Start();
                document.SetUnits(new Units(UnitSystem.Metric));
                t.Commit();
            }
            WallSplitSettings(document, 3.0.MeterToFeet());
            Succeeds<System.Windows.Forms.Form>(new CmdSplit(), session, document);
            document.SelectedIds.Clear();

            // The wall runs from x = 1000 mm; its window at 2000-3200 mm, 900-1900 mm up, and its door at 4300-5200 mm,
            // 2100 mm high, each with 500 mm around it where no joint may fall: panels of 2780, 3000 and 1780 mm, 20 mm apart.
            List<Part> panels = PartUtils.GetAssociatedParts(document, new ElementId(30L), false, true).Select(document.GetElement).Cast<Part>()
                .OrderBy(p => p.get_BoundingBox(null).Min.X).ToList();
            Assert.Equal(new[] { (1000.0, 3780.0), (3800.0, 6800.0), (6820.0, 8600.0) }, panels.Select(p => (Mm(p.get_BoundingBox(null).Min.X), Mm(p.get_BoundingBox(null).Max.X))));

            document.SelectedIds.AddRange(panels.Select(p => p.AssemblyInstanceId));
            var dir = new DirectoryInfo(Path.Combine(Path.GetTempPath(), "cam-" + Guid.NewGuid().ToString("N")));
            using (new RecentlyUsed())
                Succeeds<Autodesk.Precast.UI.CNC.CNCSettingsForm>(new CmdCreateMachineData(), session, document, form => Generate(form, dir, "chkPXML13", "chkUXML701", "chkUniCAM52", "chkUniCAM60"));

            foreach (Part panel in panels)
            {
                string name = document.GetElement(panel.AssemblyInstanceId).Name;
                double start = Mm(panel.get_BoundingBox(null).Min.X), end = Mm(panel.get_BoundingBox(null).Max.X);
                // On the pallet the panel lies from its end at the greater x (x = 0) and from its foot (y = 0).
                var openings = new[] { (2000.0, 3200.0, 900.0, 1900.0), (4300.0, 5200.0, 0.0, 2100.0) }.Where(o => start < o.Item1 && o.Item2 < end).ToList();
                var expected = openings.Select(o => (end - o.Item2, o.Item3, end - o.Item1, o.Item4)).ToList();
                bool door = openings.Any(o => o.Item3 == 0);

                List<FileInfo> files = dir.GetFiles(name + ".uni", SearchOption.AllDirectories).ToList();
                Assert.Equal(2, files.Count);
                foreach (FileInfo file in files)
                {
                    // Read back by its records: a block is its keyword, the version, then its lines up to END; a cutout is
                    // its line (number, area in square metres, ..., number of edges), then an edge a line (S x0 y0 x1 y1).
                    string[] lines = File.ReadAllLines(file.FullName);
                    List<string> Block(string keyword) => lines.SkipWhile(l => l != keyword).Skip(2).TakeWhile(l => l != "END").ToList();
                    var cutouts = new List<List<(double X, double Y)>>();
                    foreach (string line in Block("CUTOUT__").Skip(1))
                        if (!line.StartsWith("S "))
                            cutouts.Add(new List<(double X, double Y)>());
                        else
                        {
                            double[] v = line.Substring(2).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(double.Parse).ToArray();
                            cutouts[cutouts.Count - 1].AddRange(new[] { (v[0], v[1]), (v[2], v[3]) });
                        }
                    Assert.Equal(expected, Boxes(cutouts));
                    Assert.Equal(expected.Select(c => ((c.Item3 - c.Item1) * (c.Item4 - c.Item2) / 1e6).ToString("00.000")), Block("CUTOUT__").Where(l => !l.StartsWith("S ")).Skip(1).Select(l => l.Split(' ')[1]));
                    // The panel as it is cut: the door's notch in its outline (eight edges), its concrete (2.4 t/m3, in dm3) less the openings.
                    Assert.Equal(door ? "08" : "04", Block("CONTOUR_")[1].Split(' ')[2]);
                    double volume = ((end - start) * 2700 - expected.Sum(c => (c.Item3 - c.Item1) * (c.Item4 - c.Item2))) * 200 / 1e6;
                    Assert.Contains(" 2.400 " + volume.ToString("00000.0"), Block("SLABDATE").Single(l => l.StartsWith("01 00 200 ")));
                }

                XDocument uxml = XDocument.Load(dir.GetFiles(name + ".uxml", SearchOption.AllDirectories).Single().FullName);
                Assert.Equal(expected, Boxes(uxml.Descendants("CUTOUT").Select(c => c.Descendants().Where(e => e.Name == "START" || e.Name == "END")
                    .Select(p => ((double)p.Element("X"), (double)p.Element("Y"))).ToList())));

                XDocument pxml = XDocument.Load(dir.GetFiles(name + ".pxml", SearchOption.AllDirectories).Single().FullName);
                XNamespace ns = pxml.Root.Name.Namespace;
                Assert.Equal(expected, Boxes(pxml.Descendants(ns + "Shape").Where(s => (bool)s.Element(ns + "Cutout"))
                    .Select(s => s.Elements(ns + "SVertex").Select(v => ((double)v.Element(ns + "X"), (double)v.Element(ns + "Y"))).ToList())));
            }
            dir.Delete(true);
        }

        [Fact]
        public void PxmlLotOfEachPanelOfWallsAlongMinusYAndAt30DegreesLiesOnThePalletWithItsSteelAndCutouts()
        {
            Assert.True(Jalranix.ZALRERIO.License.TimeBomb.hasExploded());
            var (session, document) = Open("pxml-walls-mm.json", 30, 31);
            using (var t = new Transaction(document, "Project units"))
            {
                t.Start();
                document.SetUnits(new Units(UnitSystem.Metric));
                t.Commit();
            }
            WallSplitSettings(document, 3.0.MeterToFeet());
            Succeeds<System.Windows.Forms.Form>(new CmdSplit(), session, document);
            // The wall properties dialog: the configuration's first area and edge types, OK.
            Succeeds<Autodesk.Precast.UI.Wall.ItDlgWallProperties>(new CmdCreateRebar(), session, document, dialog => Ok(dialog));

            // W1 (5.2 m along -y) and W2 (5.6 m at 30 degrees) in panels of 3000 mm from their starts and the rest, 20 mm apart,
            // 2900 mm high. On the pallet a panel lies from its end (x = 0) and its foot (y = 0), as UXML puts it: W1's window
            // (0.8-2.0 m along it, 0.8-1.9 m up) at 1000-2200 mm on its first panel, W2's (3.8-5.0 m) at 600-1800 mm on its second (3.02-5.6 m).
            List<Part> Panels(long wall) => PartUtils.GetAssociatedParts(document, new ElementId(wall), false, true).Select(document.GetElement).Cast<Part>().ToList();
            List<Part> panels = Panels(30).OrderByDescending(p => p.get_BoundingBox(null).Max.Y).Concat(Panels(31).OrderBy(p => p.get_BoundingBox(null).Min.X)).ToList();
            var none = new (double, double, double, double)[0];
            var expected = new[] { (3000.0, new[] { (1000.0, 800.0, 2200.0, 1900.0) }), (2180.0, none), (3000.0, none), (2580.0, new[] { (600.0, 800.0, 1800.0, 1900.0) }) };
            Assert.Equal(expected.Length, panels.Count);
            document.SelectedIds.Clear();
            document.SelectedIds.AddRange(panels.Select(p => p.AssemblyInstanceId));
            var dir = new DirectoryInfo(Path.Combine(Path.GetTempPath(), "cam-" + Guid.NewGuid().ToString("N")));
            using (new RecentlyUsed())
                Succeeds<Autodesk.Precast.UI.CNC.CNCSettingsForm>(new CmdCreateMachineData(), session, document, form => Generate(form, dir, "chkPXML13", "chkUXML701"));

            for (int i = 0; i < panels.Count; i++)
            {
                string name = document.GetElement(panels[i].AssemblyInstanceId).Name;
                (double length, var cutouts) = expected[i];
                XDocument pxml = XDocument.Load(dir.GetFiles(name + ".pxml", SearchOption.AllDirectories).Single().FullName);
                XNamespace ns = pxml.Root.Name.Namespace;
                List<(double X, double Y)> Vertices(XElement shape) => shape.Elements(ns + "SVertex").Select(v => ((double)v.Element(ns + "X"), (double)v.Element(ns + "Y"))).ToList();
                List<XElement> shapes = pxml.Descendants(ns + "Outline").Single(o => (string)o.Element(ns + "Type") == "lot").Elements(ns + "Shape").ToList();
                var lot = Boxes(shapes.Where(s => !(bool)s.Element(ns + "Cutout")).Select(Vertices));
                Assert.Equal(new[] { (0.0, 0.0, length, 2900.0) }, lot);
                Assert.Equal(cutouts, Boxes(shapes.Where(s => (bool)s.Element(ns + "Cutout")).Select(Vertices)));
                // The steel (the panel's edge bars, 5 mm in from its edges) on the lot.
                List<XElement> steel = pxml.Descendants(ns + "Steel").ToList();
                Assert.NotEmpty(steel);
                Assert.All(steel, s => Assert.True((double)s.Element(ns + "X") is double x && x > -0.1 && x < length && (double)s.Element(ns + "Y") is double y && y > -0.1 && y < 2900, s.ToString()));

                XDocument uxml = XDocument.Load(dir.GetFiles(name + ".uxml", SearchOption.AllDirectories).Single().FullName);
                Assert.Equal(lot, Boxes(uxml.Descendants("CONTOUR").Select(c => c.Descendants().Where(e => e.Name == "START" || e.Name == "END")
                    .Select(p => ((double)p.Element("X"), (double)p.Element("Y"))).ToList())));
            }
            dir.Delete(true);
        }
    }
}
