using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Jalranix.ZALRERIO;
using Jalranix.ZALRERIO.Commands;
using Jalranix.ZALRERIO.Config;
using Jalranix.ZALRERIO.Reinforcement;
using Xunit;
using static Tests.PrecastJobs;

namespace Tests
{
    /// <summary>
    /// The reinforcement jobs of split solid walls (047's CmdCreateRebar and CmdOpeningReinforcement),
    /// started as PrecastCommandJobsTests starts the precast commands: right after their expiry check.
    /// A split wall's panel is its assembly's main shell, which the reinforcement reads under its own
    /// names of the shell types.
    /// </summary>
    [Collection("precast core")]
    public class PrecastShellTests
    {
        /// <summary>Opens the model on the started host, with the walls split into panels of at most 4 m by CmdSplit.</summary>
        private static (ExampleHost.Session, Document) OpenSplit(string name, params long[] walls)
        {
            var (session, document) = Open(name);
            WallSplitSettings(document, 4.0.MeterToFeet(), bracing: false);
            document.SelectedIds.AddRange(walls.Select(id => new ElementId(id)));
            var shown = new List<string>();
            using (CloseUnexpected(shown))
            {
                MivoVel.CmdResult result = RunAfterTheCheck(new CmdSplit(), session, document, out string message);
                Assert.True(result == MivoVel.CmdResult.Succeeded, result + ": " + message + " " + string.Join("; ", shown));
            }
            Assert.Empty(shown);
            document.SelectedIds.Clear();
            return (session, document);
        }

        /// <summary>"name shown" when the form's button is visible, wholly inside its client area and under no other control beside it; else where it lies.</summary>
        private static string Placement(Form form, string name)
        {
            Control button = form.Controls.Find(name, true).Single();
            System.Drawing.Rectangle bounds = form.RectangleToClient(button.RectangleToScreen(button.ClientRectangle));
            Control over = button.Parent.Controls.Cast<Control>().FirstOrDefault(c => c != button && c.Visible && c.Bounds.IntersectsWith(button.Bounds));
            return button.Visible && form.ClientRectangle.Contains(bounds) && over == null ? name + " shown"
                : name + " at " + bounds + " in " + form.ClientRectangle + (over == null ? "" : " under " + over.Name);
        }

        private static List<Part> Panels(Document document, long wall) =>
            PartUtils.GetAssociatedParts(document, new ElementId(wall), false, true).Select(document.GetElement).Cast<Part>().ToList();

        private static List<Rebar> BarsOf(Document document, Element host) =>
            new FilteredElementCollector(document).OfClass(typeof(Rebar)).Cast<Rebar>().Where(r => r.GetHostId() == host.Id).ToList();

        [Fact]
        public void CreateRebarOnSplitWallsAsksForTheWallReinforcementAndPlacesBarsInEachPanel()
        {
            Assert.True(Jalranix.ZALRERIO.License.TimeBomb.hasExploded());
            var (session, document) = OpenSplit("shell-walls.json", 30, 31);
            // Two panels of the 8 m wall (its joint at 4 m, clear of the door and the window), two of the 4.5 m wall, each in its assembly.
            List<Part> panels = Panels(document, 30).Concat(Panels(document, 31)).ToList();
            Assert.Equal(4, panels.Count);

            document.SelectedIds.AddRange(new[] { new ElementId(30L), new ElementId(31L) });
            var shown = new List<string>();
            var answered = new List<Autodesk.Precast.UI.Wall.ItDlgWallProperties>();
            var chosen = new List<int>();
            var buttons = new List<string>();
            using (AnswerOk(answered, dialog =>
            {
                chosen.AddRange(new[] { "cboAreaReinfType", "cboEdgeReinfType" }
                    .Select(name => ((System.Windows.Forms.ComboBox)dialog.Controls.Find(name, true).Single()).SelectedIndex));
                buttons.AddRange(new[] { "cmdOk", "cmdCancel" }.Select(name => Placement(dialog, name)));
            }))
            using (CloseUnexpected(shown, typeof(Autodesk.Precast.UI.Wall.ItDlgWallProperties)))
            {
                MivoVel.CmdResult result = RunAfterTheCheck(new CmdCreateRebar(), session, document, out string message);
                Assert.True(result == MivoVel.CmdResult.Succeeded, result + ": " + message + " " + string.Join("; ", shown));
            }
            Assert.Empty(shown);
            Assert.Single(answered);
            // The dialog offered the solid wall's area and edge types of the configuration, the first of each chosen.
            Assert.Equal(new[] { 1, 1 }, chosen);
            // Its OK (pressed with PerformClick above, as a click) and Cancel are in view inside the form.
            Assert.Equal(new[] { "cmdOk shown", "cmdCancel shown" }, buttons);
            // Each panel holds its area reinforcement (bars in system) and its edge bars.
            foreach (Part panel in panels)
            {
                Assert.NotEmpty(new FilteredElementCollector(document).OfClass(typeof(AreaReinforcement)).Cast<AreaReinforcement>().Where(a => a.GetHostId() == panel.Id));
                Assert.NotEmpty(BarsOf(document, panel));
            }
        }

        [Fact]
        public void OpeningReinforcementPlacesBarsAroundTheDoorAndTheWindowOfASplitWall()
        {
            Assert.True(Jalranix.ZALRERIO.License.TimeBomb.hasExploded());
            var (session, document) = OpenSplit("shell-walls.json", 30, 31);

            document.SelectedIds.AddRange(new[] { new ElementId(40L), new ElementId(41L) });
            Assert.Equal(2, ReinforceOpenings(session, document));
            // Around each opening: bars in the panel that holds it, each within a metre of the opening.
            foreach (long id in new[] { 40L, 41L })
            {
                BoundingBoxXYZ box = document.GetElement(new ElementId(id)).get_BoundingBox(null);
                XYZ middle = (box.Min + box.Max) / 2;
                Part panel = Panels(document, 30).Single(p => p.get_BoundingBox(null).Min.X < middle.X && middle.X < p.get_BoundingBox(null).Max.X);
                double margin = 1.0.MeterToFeet();
                List<Rebar> bars = BarsOf(document, panel);
                Assert.NotEmpty(bars);
                Assert.All(bars.SelectMany(r => r.GetCenterlineCurves(false, false, false, MultiplanarOption.IncludeOnlyPlanarCurves, 0)).SelectMany(c => new[] { c.GetEndPoint(0), c.GetEndPoint(1) }),
                    point => Assert.True(point.X > box.Min.X - margin && point.X < box.Max.X + margin && point.Z > box.Min.Z - margin && point.Z < box.Max.Z + margin, point + " " + id));
            }
        }

        [Fact]
        public void OpeningReinforcementDialogOpensWhenTheSettingsHaveNoLintelTypesForTheWall()
        {
            var (session, document) = OpenSplit("shell-walls.json", 30);
            // Settings without the lintel reinforcement types of the wall's product type (dropped from the cache at the end).
            ItConfig.getNode(document, ItConfig.getPathReinfTypes(ReinforcementType.LintelReinf, ProductType.SolidWall)).remove();
            document.SelectedIds.Add(new ElementId(40L));
            try { Assert.Equal(1, ReinforceOpenings(session, document)); }
            finally { ItConfig.ResetCfgMapFor(document); }
        }
    }
}
