using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Jalranix.ZALRERIO;
using Jalranix.ZALRERIO.Commands;
using Jalranix.ZALRERIO.Config;
using Jalranix.ZALRERIO.Core;
using Xunit;
using static Tests.PrecastJobs;

namespace Tests
{
    /// <summary>
    /// Precast jobs that rest on 054's bounding block (unit axes, extents apart: an opening widened by
    /// its clearance along its x axis) and rectangle (compared by value: a panel's stored size against
    /// its size now), started right after the commands' expiry check as PrecastCommandJobsTests does.
    /// </summary>
    [Collection("precast core")]
    public class PrecastGeometryValuesTests
    {
        private static readonly double MaxLength = 3.5.MeterToFeet(), Clearance = 0.6.MeterToFeet();

        /// <summary>The model's walls split by CmdSplit into panels of at most 3.5 m, with 0.6 m clear of the openings.</summary>
        private static (ExampleHost.Session, Document) OpenSplit()
        {
            Assert.True(Jalranix.ZALRERIO.License.TimeBomb.hasExploded());
            var (session, document) = Open("geometry-walls.json", 30, 31);
            WallSplitSettings(document, MaxLength);
            using (var t = new Transaction(document, "Settings"))
            {
                t.Start();
                ItConfig.getSplittingNode(document, ProductType.SolidWall, "MinDistanceToOpenings").value = Clearance.toStringCfg();
                t.Commit();
            }
            var shown = new List<string>();
            using (CloseUnexpected(shown))
                Assert.Equal(MivoVel.CmdResult.Succeeded, RunAfterTheCheck(new CmdSplit(), session, document, out string message));
            Assert.Empty(shown);
            document.SelectedIds.Clear();
            return (session, document);
        }

        /// <summary>The element's range along the wall (from the wall's start), from its bounding box.</summary>
        private static (double, double) Along(Wall wall, Element element)
        {
            var line = (Line)((LocationCurve)wall.Location).Curve;
            BoundingBoxXYZ box = element.get_BoundingBox(null);
            List<double> along = new[] { box.Min, box.Max, new XYZ(box.Min.X, box.Max.Y, 0), new XYZ(box.Max.X, box.Min.Y, 0) }
                .Select(p => (p - line.GetEndPoint(0)).DotProduct(line.Direction)).ToList();
            return (along.Min(), along.Max());
        }

        private static List<Part> Panels(Document document, Wall wall) =>
            PartUtils.GetAssociatedParts(document, wall.Id, false, true).Select(document.GetElement).Cast<Part>().OrderBy(p => Along(wall, p).Item1).ToList();

        [Fact]
        public void SplitPutsNoJointInsideAnOpeningOrItsClearanceAndKeepsTheMaximum()
        {
            var (_, document) = OpenSplit();
            var wall = (Wall)document.GetElement(new ElementId(30L));
            List<(double, double)> panels = Panels(document, wall).Select(p => Along(wall, p)).ToList();
            // The 11 m wall in four panels, none longer than the maximum once half the joint's gap is taken
            // off at each joint (the parts meet at the joints' middle lines).
            Assert.Equal(4, panels.Count);
            double gap = ItConfig.getSplittingNode(document, ProductType.SolidWall, "GapWidth").valueAsDouble;
            for (int i = 0; i < panels.Count; i++)
                Assert.True(panels[i].Item2 - panels[i].Item1 - ((i > 0 ? 1 : 0) + (i < panels.Count - 1 ? 1 : 0)) * gap / 2 <= MaxLength + 1e-6, panels[i].ToString());
            // Each joint (where one panel meets the next) lies outside the door (3.0-4.2 m) and the hand-flipped
            // window (5.45-6.95 m) with their clearance, where the plain maximum (3.5 m, 7.0 m) would cut them.
            foreach (long opening in new[] { 40L, 41L })
            {
                var (min, max) = Along(wall, document.GetElement(new ElementId(opening)));
                for (int i = 1; i < panels.Count; i++)
                    Assert.True(panels[i].Item1 <= min - Clearance + 1e-6 || panels[i].Item1 >= max + Clearance - 1e-6, opening + ": joint at " + panels[i].Item1);
            }
        }

        [Fact]
        public void OpeningReinforcementPlacesBarsAroundTheDoorAndTheWindowEachWithinItsPanel()
        {
            var (session, document) = OpenSplit();
            var wall = (Wall)document.GetElement(new ElementId(30L));
            document.SelectedIds.AddRange(new[] { new ElementId(40L), new ElementId(41L) });
            // The options dialog of each opening: its edge reinforcement, OK.
            Assert.Equal(2, ReinforceOpenings(session, document));

            List<Part> panels = Panels(document, wall);
            List<Rebar> bars = new FilteredElementCollector(document).OfClass(typeof(Rebar)).Cast<Rebar>().ToList();
            // Bars in the panel that holds the door and in the one that holds the window, each bar (every end of
            // its centre line) inside the panel that hosts it.
            foreach (long opening in new[] { 40L, 41L })
            {
                var (min, max) = Along(wall, document.GetElement(new ElementId(opening)));
                Assert.Single(panels, p => Along(wall, p).Item1 < min && max < Along(wall, p).Item2 && bars.Any(r => r.GetHostId() == p.Id));
            }
            Assert.All(bars, bar =>
            {
                var (start, end) = Along(wall, document.GetElement(bar.GetHostId()));
                var line = (Line)((LocationCurve)wall.Location).Curve;
                foreach (Curve curve in bar.GetCenterlineCurves(false, false, false, MultiplanarOption.IncludeOnlyPlanarCurves, 0))
                    foreach (XYZ point in new[] { curve.GetEndPoint(0), curve.GetEndPoint(1) })
                    {
                        double along = (point - line.GetEndPoint(0)).DotProduct(line.Direction);
                        Assert.True(along >= start - 1e-6 && along <= end + 1e-6, bar.Id + " at " + along + " in " + start + "-" + end);
                    }
            });
        }

        [Fact]
        public void MovingTheWallsPanelsQueuesThemAndLeavesTheirLiftersAndBarsInTheirAssemblies()
        {
            var (session, document) = OpenSplit();
            // The 30-degree wall's panels get their wall reinforcement (the properties dialog's first types, OK).
            var wall = (Wall)document.GetElement(new ElementId(31L));
            document.SelectedIds.Add(wall.Id);
            Succeeds<Autodesk.Precast.UI.Wall.ItDlgWallProperties>(new CmdCreateRebar(), session, document, dialog => Ok(dialog));
            document.SelectedIds.Clear();
            List<AssemblyInstance> assemblies = Panels(document, wall).Select(p => (AssemblyInstance)document.GetElement(p.AssemblyInstanceId)).ToList();
            Dictionary<ElementId, List<ElementId>> members = assemblies.ToDictionary(a => a.Id, a => a.GetMemberIds().OrderBy(id => id.Value).ToList());
            Assert.All(members.Values, m => Assert.Equal(2, m.Select(document.GetElement).OfType<FamilyInstance>().Count(f => f.Symbol.Name == "6000-2.5-0120")));
            Assert.All(members.Values, m => Assert.Contains(m, id => document.GetElement(id) is Rebar));

            // The wall is moved 2 ft off its line, its panels with their lifters and bars with it.
            List<ElementId> moved = new[] { wall.Id }.Concat(members.Values.SelectMany(m => m)).ToList();
            using (var t = new Transaction(document, "Move wall"))
            {
                t.Start();
                ElementTransformUtils.MoveElements(document, moved, wall.Orientation * 2.0);
                RegisterUpdater.updater.Execute(new UpdaterData(document, new List<ElementId>(), moved, new List<ElementId>()));
                t.Commit();
            }
            // Queued: what lies in the assemblies. The update after its check leaves each as it was: nothing
            // added or deleted, the same lifters and bars in each assembly.
            Assert.True(RegisterUpdater.updater.ActionPending());
            Assert.Equal(members.Values.SelectMany(m => m).OrderBy(id => id.Value), RegisterUpdater.updater.ToDoList.modifiedElements.OrderBy(id => id.Value));
            ExampleHost.Program.RunIdle(session);
            document.RunLog.Added.Clear();
            document.RunLog.Deleted.Clear();
            Assert.Equal(MivoVel.CmdResult.Succeeded, RunAfterTheCheck(new CmdPrecastUpdate(), session, document, out string updateMessage));
            Assert.False(RegisterUpdater.updater.ActionPending());
            Assert.Empty(document.RunLog.Added);
            Assert.Empty(document.RunLog.Deleted);
            Assert.All(assemblies, a => Assert.Equal(members[a.Id], a.GetMemberIds().OrderBy(id => id.Value)));
        }
    }
}
