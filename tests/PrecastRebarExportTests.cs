using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
    /// The reinforcement of a split wall in a millimetre project, run as the precast ribbon's commands
    /// right after their expiry check (as PrecastCommandJobsTests starts them): the panels with their
    /// area and edge bars exported by CmdCreateMachineData in each format, and the bars that
    /// CmdOpeningReinforcement places around a door and a window (the dialog's lengths in millimetres).
    /// </summary>
    [Collection("precast core")]
    public class PrecastRebarExportTests
    {
        /// <summary>The 6.4 m wall (from +x to -x) of the millimetre model split by CmdSplit into panels of at most 2.5 m.</summary>
        private static (ExampleHost.Session, Document, List<Part>) SplitWall()
        {
            Assert.True(Jalranix.ZALRERIO.License.TimeBomb.hasExploded());
            var (session, document) = Open("rebarcam-wall-mm.json", 30);
            using (var t = new Transaction(document, "Project units"))
            {
                t.Start();
                document.SetUnits(new Units(UnitSystem.Metric));
                t.Commit();
            }
            WallSplitSettings(document, 2.5.MeterToFeet());
            var shown = new List<string>();
            using (CloseUnexpected(shown))
                Assert.Equal(MivoVel.CmdResult.Succeeded, RunAfterTheCheck(new CmdSplit(), session, document, out string message));
            Assert.Empty(shown);
            document.SelectedIds.Clear();
            return (session, document, PartUtils.GetAssociatedParts(document, new ElementId(30L), false, true).Select(document.GetElement).Cast<Part>().ToList());
        }

        private static double Mm(double feet) => Math.Round(feet.FeetToMeter() * 1000, 1);

        [Fact]
        public void MachineDataExportsEachPanelWithItsBarsInEveryFormat()
        {
            var (session, document, panels) = SplitWall();
            Assert.Equal(3, panels.Count);
            document.SelectedIds.Add(new ElementId(30L));
            // The wall properties dialog: the configuration's first area and edge types, OK.
            Succeeds<Autodesk.Precast.UI.Wall.ItDlgWallProperties>(new CmdCreateRebar(), session, document, dialog => Ok(dialog));
            Assert.All(panels, panel => Assert.Contains(document.Elements.OfType<AreaReinforcement>(), a => a.GetHostId() == panel.Id));

            document.SelectedIds.Clear();
            document.SelectedIds.AddRange(panels.Select(p => p.AssemblyInstanceId));
            var dir = new DirectoryInfo(Path.Combine(Path.GetTempPath(), "cam-" + Guid.NewGuid().ToString("N")));
            using (new RecentlyUsed())
                Succeeds<Autodesk.Precast.UI.CNC.CNCSettingsForm>(new CmdCreateMachineData(), session, document, form => Generate(form, dir, "chkPXML13", "chkUXML701", "chkUniCAM52", "chkUniCAM60"));

            foreach (Part panel in panels)
            {
                string name = document.GetElement(panel.AssemblyInstanceId).Name;
                Assert.Single(dir.GetFiles(name + ".pxml", SearchOption.AllDirectories));
                Assert.Single(dir.GetFiles(name + ".uxml", SearchOption.AllDirectories));
                // The panel's edge bars of 10 mm, 5 mm in from its edges: along its length and height, and a
                // leg of 595 mm of each corner bar (the formats write a bar by its first leg); 200 mm thick.
                // The door (4600-5600 mm, 2100 mm high) cuts its panel's outline and the bars follow it: a foot bar on
                // each side of the door, a bar up each jamb to 605 mm over the door's head, one over the head reaching
                // 605 mm past each jamb, and corner bars at the door's feet too (none at the head's inner corners).
                BoundingBoxXYZ box = panel.get_BoundingBox(null);
                List<Rebar> bars = document.Elements.OfType<Rebar>().Where(r => r.GetHostId() == panel.Id).ToList();
                bool door = Mm(box.Min.X) < 4600 && 5600 < Mm(box.Max.X);
                var expected = (door ? new[] { 595.0, 595, 595, 595, 595, 595, Mm(box.Max.X - box.Min.X) - 10, 2790, 2790, 4600 - Mm(box.Min.X) - 10, Mm(box.Max.X) - 5600 - 10, 2100 + 605 - 10, 2100 + 605, 1000 + 2 * 605 }
                    : new[] { 595.0, 595, 595, 595, Mm(box.Max.X - box.Min.X) - 10, Mm(box.Max.X - box.Min.X) - 10, 2790, 2790 }).OrderBy(l => l);
                Assert.Equal(expected.Count(), bars.Count);
                List<FileInfo> files = dir.GetFiles(name + ".uni", SearchOption.AllDirectories).ToList();
                Assert.Equal(2, files.Count);
                foreach (FileInfo file in files)
                {
                    // Read back by its records: a block is its keyword, the version, then its lines up to END;
                    // a bar's record names its count (00001), diameter and length.
                    string[] lines = File.ReadAllLines(file.FullName);
                    List<string> Block(string keyword) => lines.SkipWhile(l => l != keyword).Skip(2).TakeWhile(l => l != "END").ToList();
                    Assert.Equal("0200", Block("SLABDATE")[1].Split(' ')[6]);
                    List<string> rods = Block("RODSTOCK");
                    Assert.Equal(bars.Count.ToString("000"), rods[0]);
                    List<string[]> records = rods.Where(l => l.Contains(" 00001 ")).Select(l => l.Substring(l.IndexOf(" 00001 ") + 7).Split(' ')).ToList();
                    Assert.All(records, r => Assert.Equal("010", r[0]));
                    Assert.Equal(expected, records.Select(r => double.Parse(r[1])).OrderBy(l => l));
                }
            }
            dir.Delete(true);
        }

        [Fact]
        public void OpeningReinforcementInAMillimetreProjectPlacesTheBarsAtTheConfiguredDistances()
        {
            var (session, document, panels) = SplitWall();
            document.SelectedIds.AddRange(new[] { new ElementId(40L), new ElementId(41L) });
            // The options dialog of each opening: its edge reinforcement, OK (its lengths shown and read in millimetres).
            Assert.Equal(2, ReinforceOpenings(session, document));

            // Around the door (4600-5600 mm, 2100 mm high) and the window (2150-3350 mm, 900-2100 mm up), in the
            // panel that holds each: upright and level bars of 8 mm in two layers, 50 mm from the opening
            // (54 mm to their axes), running 400 mm past it (the door's upright ones from below).
            foreach ((long id, double x0, double x1, double z0, double z1) in new[] { (40L, 4600.0, 5600.0, 0.0, 2100.0), (41L, 2150.0, 3350.0, 900.0, 2100.0) })
            {
                Part panel = panels.Single(p => Mm(p.get_BoundingBox(null).Min.X) < x0 && x1 < Mm(p.get_BoundingBox(null).Max.X));
                List<Line> lines = document.Elements.OfType<Rebar>().Where(r => r.GetHostId() == panel.Id && document.GetElement(r.GetTypeId()).Name == "8 mm")
                    .SelectMany(r => r.GetCenterlineCurves(false, false, false, MultiplanarOption.IncludeOnlyPlanarCurves, 0)).Cast<Line>().ToList();
                List<Line> upright = lines.Where(l => Math.Abs(l.Direction.Z) > 0.999).ToList(), level = lines.Where(l => Math.Abs(l.Direction.Z) < 0.001).ToList();
                Assert.Equal(new[] { x0 - 54, x1 + 54 }, upright.Select(l => Mm(l.GetEndPoint(0).X)).Distinct().OrderBy(x => x));
                Assert.All(upright, l => Assert.Equal(z1 + 400, Mm(Math.Max(l.GetEndPoint(0).Z, l.GetEndPoint(1).Z))));
                Assert.All(upright, l => Assert.True(id == 40L || Mm(Math.Min(l.GetEndPoint(0).Z, l.GetEndPoint(1).Z)) == z0 - 400));
                Assert.Equal(id == 40L ? new[] { z1 + 54 } : new[] { z0 - 54, z1 + 54 }, level.Select(l => Mm(l.GetEndPoint(0).Z)).Distinct().OrderBy(z => z));
                Assert.All(level, l => Assert.Equal((x0 - 400, x1 + 400), (Mm(Math.Min(l.GetEndPoint(0).X, l.GetEndPoint(1).X)), Mm(Math.Max(l.GetEndPoint(0).X, l.GetEndPoint(1).X)))));
                Assert.Equal(2, upright.Concat(level).Select(l => Mm(l.GetEndPoint(0).Y)).Distinct().Count());
            }
        }
    }
}
