using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Precast.UI.Config;
using Autodesk.Precast.UI.Wall;
using Autodesk.Precast.UI.General;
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
    /// 047's dialog commands run from the code right after their expiry check (the expired release
    /// stops IItExternalCommand.Execute before it): the command's body opens its 062 dialog under
    /// Xvfb, and the test works the dialog as a user would and closes it itself.
    /// </summary>
    [Collection("precast core")]
    public class PrecastCommandDialogsTests
    {
        /// <summary>The text box of the maximum panel length on the solid wall's splitting page.</summary>
        private static TextBox MaxWallLengthBox(Form dialog) =>
            Find<TextBox>(Find<ItUserControlLabelTextBox>(Find<Panel>(dialog, "panelSDWSplitting"), "itUserControlMaxWallLength"), "textBoxToValidate");

        /// <summary>The solid wall's maximum panel length in the document's configuration (made with its defaults on first read).</summary>
        private static double MaxWallLength(Document document)
        {
            using (var t = new Transaction(document, "Read configuration"))
            {
                t.Start();
                double value = ItConfig.getSplittingNode(document, ProductType.SolidWall, "MaxWallLength").valueAsDouble;
                t.Commit();
                return value;
            }
        }

        [Fact]
        public void ConfigCommandOpensTheConfigurationTreeAndOkStoresTheEditedPage()
        {
            using (var mru = new RecentlyUsed())
            {
                var (session, document) = OpenInUI("walls.json");
                double before = MaxWallLength(document);
                string shownLength = null;
                string[] roots = null;

                MivoVel.CmdResult result = RunBody<ItDlgConfig>(new CmdConfig(), session, document, dialog =>
                {
                    var tree = Find<TreeView>(dialog, "TreeViewConfig");
                    roots = tree.Nodes.Cast<TreeNode>().Select(n => ((ItCfgNode)n.Tag).name).ToArray();
                    // The solid wall's splitting page: its maximum panel length is read from the configuration.
                    TreeNode splitting = tree.Nodes[0].Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text.Contains("SolidWall")).Nodes.Cast<TreeNode>()
                        .Single(n => ((ItCfgNode)n.Tag).panelName == "panelSDWSplitting");
                    tree.SelectedNode = splitting;
                    Application.DoEvents();
                    Assert.True(Find<Panel>(dialog, "panelSDWSplitting").Visible);
                    TextBox length = MaxWallLengthBox(dialog);
                    shownLength = length.Text;
                    // Typed in as a user does: the box checks its text once it has had the focus.
                    length.Focus();
                    Application.DoEvents();
                    length.Text = "12";
                    Find<Button>(dialog, "cmdOk").PerformClick();
                });

                Assert.Equal(MivoVel.CmdResult.Succeeded, result);
                Assert.Equal(new[] { "ElementTypes", "CAMExport" }, roots);
                Assert.Equal(before, double.Parse(shownLength, System.Globalization.CultureInfo.InvariantCulture), 3);
                // OK wrote the page back into the document's configuration, which the split reads.
                Assert.Equal(12.0, MaxWallLength(document), 6);
                Assert.True(File.Exists(mru.Path));
            }
        }

        [Fact]
        public void ConfigCommandCancelledKeepsTheConfigurationAndFails()
        {
            var (session, document) = OpenInUI("walls.json");
            double before = MaxWallLength(document);

            MivoVel.CmdResult result = RunBody<ItDlgConfig>(new CmdConfig(), session, document, dialog =>
            {
                var tree = Find<TreeView>(dialog, "TreeViewConfig");
                tree.SelectedNode = tree.Nodes[0].Nodes[0].Nodes[0].Nodes.Cast<TreeNode>().Single(n => ((ItCfgNode)n.Tag).panelName == "panelSDWSplitting");
                Application.DoEvents();
                TextBox length = MaxWallLengthBox(dialog);
                length.Focus();
                Application.DoEvents();
                length.Text = "3";
                Find<Button>(dialog, "cmdCancel").PerformClick();
            });

            Assert.Equal(MivoVel.CmdResult.Failed, result);
            Assert.Equal(before, MaxWallLength(document), 6);
        }

        /// <summary>The tree node of the configuration page shown on the given panel.</summary>
        private static TreeNode Page(TreeView tree, string panel)
        {
            var nodes = new Stack<TreeNode>(tree.Nodes.Cast<TreeNode>());
            while (nodes.Count > 0)
            {
                TreeNode node = nodes.Pop();
                if ((node.Tag as ItCfgNode)?.panelName == panel)
                    return node;
                foreach (TreeNode child in node.Nodes)
                    nodes.Push(child);
            }
            return null;
        }

        [Fact]
        public void ConfigCommandShowsTheStoredProjectLinesInTheCamFileNameAndAnOutOfRangeBracingPercentage()
        {
            var (session, document) = OpenInUI("walls.json");
            string preview = null;
            decimal percentShown = 0;
            string percent = ItConfig.getBasePathForProduct(ProductType.SolidWall) + ItConfig.formatConfigNodePath("Element", "BracingInserts", "PercentBracingInserts");
            // Stored before the dialog opens, which reads each page once from the settings.
            using (var t = new Transaction(document, "Settings"))
            {
                t.Start();
                ItCfgNode root = new ItConfig(document).GetOrCreate().rootNode, cam = root.parent[ItConfig.formatConfigNodePath(ItConfig._NodeCAMExport, ItConfig._NodeCAMUni52)];
                cam[ItConfig.formatConfigNodePath("ProjectDescription", "Line1")].value = "North";
                cam[ItConfig.formatConfigNodePath("ProjectDescription", "Line4")].value = "South";
                cam["FileNameRules"].value = "\"ProjectLine1\"_\"ProjectLine4\"";
                // A stored bracing percentage of 100 lies outside the page's spinner range of 1 to 99.
                root[percent].value = "100";
                t.Commit();
            }

            MivoVel.CmdResult result = RunBody<ItDlgConfig>(new CmdConfig(), session, document, dialog =>
            {
                var tree = Find<TreeView>(dialog, "TreeViewConfig");
                tree.SelectedNode = Page(tree, "panelUnitechnik52");
                Application.DoEvents();
                preview = Find<TextBox>(Find<Control>(dialog, "userControlUnitechnik52"), "txtFilenamePreview").Text;
                tree.SelectedNode = Page(tree, "panelSDWElement");
                Application.DoEvents();
                percentShown = Find<NumericUpDown>(Find<Control>(dialog, "userControlLiftersSDW"), "updDistanceBracingInserts").Value;
                Find<Button>(dialog, "cmdOk").PerformClick();
            });

            Assert.Equal("North_South", preview);
            Assert.Equal(25m, percentShown);
            Assert.Equal(MivoVel.CmdResult.Succeeded, result);
            Assert.Equal(25.0.toStringCfg(), ItConfig.getNode(document, percent).value);
        }

        [Fact]
        public void DowelsCommandOpensItsDialogWithARowPerWallThicknessAndOkKeepsTheChoices()
        {
            using (new RecentlyUsed())
            {
                // The wall split into panels, each in an assembly (the split command's work), then selected.
                var (session, document, wall) = SplitWallSelected();
                string[] widths = null;
                bool top = false, bottom = false;

                MivoVel.CmdResult result = RunBody<ItDlgDowelsAndTubes>(new CmdDowelsAndTubes(), session, document, dialog =>
                {
                    var grid = Find<DataGridView>(dialog, "gridFamilies");
                    widths = grid.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[1].Value).ToArray();
                    top = Find<CheckBox>(dialog, "chkCreateTop").Checked;
                    bottom = Find<CheckBox>(dialog, "chkCreateBottom").Checked;
                    Find<CheckBox>(dialog, "chkCreateBottom").Checked = false;
                    Find<RadioButton>(dialog, "rbRuleNumber").Checked = true;
                    Find<TextBox>(dialog, "txtNumber").Text = "3";
                    Find<Button>(dialog, "cmdOk").PerformClick();
                });

                // One row for the panels' one thickness; top and bottom parts offered first.
                Assert.Equal(new[] { document.doubleToDisplayUnitString(wall.Width, SpecTypeId.Length) }, widths);
                Assert.True(top && bottom);
                Assert.Equal(MivoVel.CmdResult.Succeeded, result);
                // OK kept the choices for the next time.
                Dictionary<string, string> kept = ItRecentlyUsed.getRecentlyUsedData().getLiveDict("DowelsAndTubes");
                Assert.Equal("False", kept["CreateBottomParts"]);
                Assert.Equal("True", kept["CreateTopParts"]);
                Assert.Equal("3", kept["FixedNumberValue"]);
            }
        }
    }
}
