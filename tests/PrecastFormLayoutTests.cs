using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Precast.UI.Config;
using Autodesk.Precast.UI.Wall;
using Jalranix.ZALRERIO;
using Jalranix.ZALRERIO.Commands;
using Jalranix.ZALRERIO.Config;
using Xunit;
using static Tests.PrecastJobs;
using Control = System.Windows.Forms.Control;
using TextBox = System.Windows.Forms.TextBox;

namespace Tests
{
    /// <summary>
    /// 062's dialogs take their layout from their resources (ApplyResources in InitializeComponent):
    /// opened by their commands right after the expiry check, each control is shown inside the
    /// form, no two overlap, and the buttons are pressed as a user presses them.
    /// </summary>
    [Collection("precast core")]
    public class PrecastFormLayoutTests
    {
        /// <summary>The control's bounds in the client coordinates of <paramref name="area"/>.</summary>
        private static Rectangle In(Control area, Control c) => area.RectangleToClient(c.RectangleToScreen(c.ClientRectangle));

        /// <summary>Each shown control under <paramref name="root"/> lies wholly inside <paramref name="area"/>'s client area and overlaps no shown sibling.</summary>
        private static void AssertLaidOut(Control area, Control root)
        {
            var shown = root.Controls.Cast<Control>().Where(c => c.Visible).ToList();
            foreach (Control c in shown)
            {
                Assert.True(area.ClientRectangle.Contains(In(area, c)), c.Name + " " + In(area, c) + " is not inside " + area.Name + " " + area.ClientRectangle);
                Assert.False(c.Width < 8 || c.Height < 8, c.Name + " is too small to be seen: " + c.Size);
                // Not cut off by its own container either, unless that one scrolls.
                Assert.True(root is ScrollableControl s && s.AutoScroll || root.ClientRectangle.Contains(c.Bounds), c.Name + " " + c.Bounds + " is cut off by " + root.Name + " " + root.ClientRectangle);
                foreach (Control other in shown.Where(o => o != c && o.Dock != DockStyle.Fill && c.Dock != DockStyle.Fill))
                    Assert.False(c.Bounds.IntersectsWith(other.Bounds), c.Name + " " + c.Bounds + " overlaps " + other.Name + " " + other.Bounds);
                if (c is Panel || c is GroupBox || c is UserControl || c is SplitContainer)
                    AssertLaidOut(area, c);
            }
        }

        private static TreeNode Page(TreeView tree, string panelName)
        {
            IEnumerable<TreeNode> All(TreeNodeCollection nodes) => nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(All(n.Nodes)));
            return All(tree.Nodes).First(n => ((ItCfgNode)n.Tag).panelName == panelName);
        }

        [Fact]
        public void ConfigDialogShowsItsPagesAndOkInsideTheFormAndPressingOkSucceeds()
        {
            var (session, document) = OpenInUI("walls.json");
            Rectangle ok = Rectangle.Empty;
            int reinforcementGrids = 0;

            MivoVel.CmdResult result = RunBody<ItDlgConfig>(new CmdConfig(), session, document, dialog =>
            {
                var tree = Find<TreeView>(dialog, "TreeViewConfig");
                var panelMain = Find<Panel>(dialog, "panelMain");
                // The solid wall's splitting page: its fields in view, none over another.
                tree.SelectedNode = Page(tree, "panelSDWSplitting");
                Application.DoEvents();
                var splitting = Find<Panel>(dialog, "panelSDWSplitting");
                Assert.True(splitting.Visible);
                AssertLaidOut(panelMain, splitting);
                foreach (var field in splitting.Controls.Find("textBoxToValidate", true).Where(t => t.Visible))
                    Assert.True(panelMain.ClientRectangle.Contains(In(panelMain, field)), field.Parent.Parent.Parent.Name);
                // Its reinforcement page: the wall's reinforcement types listed in grids in view.
                tree.SelectedNode = Page(tree, "panelSDWReinforcementTypes");
                Application.DoEvents();
                var reinforcement = Find<Panel>(dialog, "panelSDWReinforcementTypes");
                Assert.True(reinforcement.Visible && !splitting.Visible);
                foreach (var grid in reinforcement.Controls.Find("dataGridViewReinfTypes", true).OfType<DataGridView>().Where(g => g.Visible && g.Parent.Parent.Visible))
                {
                    Assert.True(reinforcement.ClientRectangle.Contains(In(reinforcement, grid)), grid.Parent.Name + " " + In(reinforcement, grid));
                    Assert.True(grid.Rows.Count > 1);
                    reinforcementGrids++;
                }
                // The buttons and the tree beside the page, all inside the form.
                AssertLaidOut(dialog, Find<Panel>(dialog, "panelButtons"));
                AssertLaidOut(dialog, Find<Panel>(dialog, "panelButtonsLeft"));
                Assert.True(dialog.ClientRectangle.Contains(In(dialog, tree)));
                Button okButton = Find<Button>(dialog, "cmdOk");
                ok = In(dialog, okButton);
                Assert.True(okButton.Visible && okButton.Enabled);
                okButton.PerformClick();
            });

            Assert.Equal(2, reinforcementGrids);
            Assert.False(ok.IsEmpty);
            Assert.Equal(MivoVel.CmdResult.Succeeded, result);
        }

        [Fact]
        public void DowelsDialogShowsEachControlInsideTheFormAndOkIsPressed()
        {
            using (new RecentlyUsed())
            {
                var (session, document, wall) = SplitWallSelected();
                DialogResult closed = DialogResult.None;

                MivoVel.CmdResult result = RunBody<ItDlgDowelsAndTubes>(new CmdDowelsAndTubes(), session, document, dialog =>
                {
                    AssertLaidOut(dialog, dialog);
                    var grid = Find<DataGridView>(dialog, "gridFamilies");
                    Assert.Single(grid.Rows.Cast<DataGridViewRow>());
                    Assert.True(grid.GetRowDisplayRectangle(0, true).Height > 0);
                    // The rule's field, typed into as a user does, then OK pressed.
                    Find<RadioButton>(dialog, "rbRuleNumber").Checked = true;
                    Find<TextBox>(dialog, "txtNumber").Text = "2";
                    Find<Button>(dialog, "cmdOk").PerformClick();
                    closed = dialog.DialogResult;
                });

                Assert.Equal(DialogResult.OK, closed);
                Assert.Equal(MivoVel.CmdResult.Succeeded, result);
            }
        }
    }
}
