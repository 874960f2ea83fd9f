/*
 * These tests drive the precast add-in's WinForms dialogs directly. Each one builds or fetches a
 * form, shows it and pumps the message loop with Application.DoEvents, so that load and show
 * handlers run before the assertions. OpenWalls starts a new example host on every call and opens
 * the walls model in it. The CNC settings tests point the recently used settings at a temporary
 * place, one through an environment variable and one through PrecastJobs.RecentlyUsed, so the next
 * form reads what one form saved. They restore the environment variable or the thread culture in
 * finally blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Precast.UI;
using Autodesk.Precast.UI.CNC;
using Autodesk.Precast.UI.Config;
using Autodesk.Revit.DB;
using Jalranix.ZALRERIO.Config;
using Xunit;

namespace Tests
{
    /// <summary>The precast add-in's WinForms dialogs (062) under Xvfb.</summary>
    public class PrecastUiTests
    {
        /// <summary>
        /// The second argument of Find searches the whole control tree. Single throws when no
        /// control or more than one has the name, so a renamed designer control fails here rather
        /// than later as a null.
        /// </summary>
        private static T Find<T>(Control parent, string name) where T : Control => (T)parent.Controls.Find(name, true).Single();

        private static Document OpenWalls()
        {
            // The host's start-up report goes to a StringWriter that nothing reads; only the
            // opened document is used.
            ExampleHost.Session session = ExampleHost.Program.Start(new StringWriter());
            return session.Application.OpenDocumentFile(HostStartTests.Data("precast/walls.json"));
        }

        [Fact]
        public void SplashScreenShowsTheSplashImageAndBuildInfo()
        {
            // The splash form is a shared instance, so it is hidden in finally whatever the
            // assertions do.
            SplashForm splash = SplashForm.instance;
            splash.Show();
            Application.DoEvents();
            try
            {
                Assert.True(splash.Visible);
                // If the background image were missing, this line would throw instead of comparing
                // widths.
                Assert.Equal(480, Find<PictureBox>(splash, "pictureBox1").BackgroundImage.Width);
            }
            finally
            {
                splash.Hide();
            }
        }

        [Fact]
        public void DimensioningPageTakesAFamilyAndADeleteOnARowThatNeverGotAnEntry()
        {
            using (var form = new Form())
            {
                var page = new ItUserControlBuiltInPartsDimensioning();
                form.Controls.Add(page);
                // An empty dimensioning node: its one entry belongs to the first row.
                page.initDialog(OpenWalls(), new ItCfgNode(new System.Xml.XmlDocument().CreateElement("Dimensioning")));
                form.Show();
                // The page's grid is found by its designer name anywhere under the page.
                var grid = Find<DataGridView>(page, "dataGridDimensioning");
                // Two rows with only a description typed, then one with a category chosen: the
                // last two get no entry.
                grid.Rows.Add();
                grid.Rows.Add();
                int row = grid.Rows.Add();
                // The value is taken from the category column's own data source, so it is one the
                // combo cell can hold.
                grid.Rows[row].Cells[0].Value = ((List<Jalranix.ZALRERIO.UserInterface.ItCategoryComboBoxData>)((DataGridViewComboBoxColumn)grid.Columns[0]).DataSource)[0].id;
                Application.DoEvents();
                // A family picked from the family cell's popup menu.
                grid.CurrentCell = grid.Rows[row].Cells[1];
                // The menu handler is non-public, so it is invoked through reflection with a menu
                // item carrying the family name, as a click in the popup would pass it. The
                // assertion after it shows it writes into the current cell chosen just before.
                typeof(ItUserControlBuiltInPartsDimensioning).GetMethod("toolStripDropDownItem_DropDownItemClicked", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(page, new object[] { new ToolStripMenuItem("Family A"), EventArgs.Empty });
                Assert.Equal("Family A", grid.Rows[row].Cells[1].Value);
                // The row deleted as the Delete key deletes it: the grid tells the page first.
                typeof(DataGridView).GetMethod("OnUserDeletingRow", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(grid, new object[] { new DataGridViewRowCancelEventArgs(grid.Rows[row]) });
                // The row is removed only after the page has been told about the deletion, in the
                // same order the grid follows for the Delete key. The test passes if neither step
                // throws for a row that has no entry in the node.
                grid.Rows.RemoveAt(row);
                form.Close();
            }
        }

        [Fact]
        public void CncSettingsRememberTheChosenFormats()
        {
            // A new Guid in the file name keeps repeated or parallel runs from reading each
            // other's choices.
            string file = Path.Combine(Path.GetTempPath(), "precast-mru-" + Guid.NewGuid() + ".json");
            // The add-in writes its recently used choices to the file this variable names, as the
            // File.Exists check below shows.
            Environment.SetEnvironmentVariable("PRECAST_RECENTLY_USED_FILE", file);
            try
            {
                Document doc = OpenWalls();
                using (var form = new CNCSettingsForm(doc))
                {
                    form.Show();
                    Application.DoEvents();
                    // Generation writes its output under the temp folder, not the default output
                    // path.
                    form.OutputPath = Path.GetTempPath();
                    Find<CheckBox>(form, "chkPXML13").Checked = true;
                    Find<CheckBox>(form, "chkUniCAM52").Checked = false;

                    var generate = Find<Button>(form, "cmdCamGenerate");
                    // Clicking generate is what stores the checkbox choices.
                    generate.PerformClick();
                    Application.DoEvents();
                }
                Assert.True(File.Exists(file));

                using (var form = new CNCSettingsForm(doc))
                {
                    form.Show();
                    Application.DoEvents();
                    // A second form on the same document starts from the stored choices, not from
                    // its defaults.
                    Assert.True(form.DoPXML13);
                    Assert.False(form.DoUniCAM52);
                    form.Close();
                }
            }
            finally
            {
                // The variable is cleared before the file is deleted, so later tests go back to
                // the default location.
                Environment.SetEnvironmentVariable("PRECAST_RECENTLY_USED_FILE", null);
                File.Delete(file);
            }
        }

        [Fact]
        public void CncSettingsRestoreTheTableWidthUnderACommaCulture()
        {
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // de-DE uses a comma as its decimal separator. The width must survive being saved and
            // read back under that culture.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            using (new PrecastJobs.RecentlyUsed())
            {
                try
                {
                    Document doc = OpenWalls();
                    // The first form saves the default width; the second reads it back.
                    for (int i = 0; i < 2; i++)
                        using (var form = new CNCSettingsForm(doc))
                        {
                            form.Show();
                            Application.DoEvents();
                            // The comparison is to six decimal places. On both passes the width
                            // must equal the constant default.
                            Assert.Equal(Jalranix.ZALRERIO.ItConstants.productionTableWidth, form.ProductionTableWidth, 6);
                            // Generating with PXML13 checked saves the settings, so the second
                            // pass reads what the first wrote.
                            PrecastJobs.Generate(form, new DirectoryInfo(Path.GetTempPath()), "chkPXML13");
                            Application.DoEvents();
                        }
                }
                finally
                {
                    System.Threading.Thread.CurrentThread.CurrentCulture = culture;
                }
            }
        }
    }
}
