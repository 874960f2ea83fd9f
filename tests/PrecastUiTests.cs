using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Precast.UI;
using Autodesk.Precast.UI.CNC;
using Autodesk.Precast.UI.Config;
using Autodesk.Revit.DB;
using Xunit;

namespace Tests
{
    /// <summary>The precast add-in's WinForms dialogs (062) under Xvfb.</summary>
    public class PrecastUiTests
    {
        /// <summary>
        /// Searches nested controls too; Single fails the test if the name is missing or repeated.
        /// </summary>
        private static T Find<T>(Control parent, string name) where T : Control => (T)parent.Controls.Find(name, true).Single();

        private static Document OpenWalls()
        {
            // The host's start-up output goes to a throwaway writer and is not checked.
            ExampleHost.Session session = ExampleHost.Program.Start(new StringWriter());
            return session.Application.OpenDocumentFile(HostStartTests.Data("precast/walls.json"));
        }

        [Fact]
        public void SplashScreenShowsTheSplashImageAndBuildInfo()
        {
            // The splash form is one shared instance: it is hidden afterwards, not closed, because
            // closing would dispose it for later users.
            SplashForm splash = SplashForm.instance;
            splash.Show();
            Application.DoEvents();
            try
            {
                Assert.True(splash.Visible);
                // 480 pixels is the width of the splash image itself.
                Assert.Equal(480, Find<PictureBox>(splash, "pictureBox1").BackgroundImage.Width);
            }
            finally
            {
                splash.Hide();
            }
        }

        [Fact]
        public void CncSettingsRememberTheChosenFormats()
        {
            // A fresh file per run keeps the remembered formats of earlier runs from leaking in.
            string file = Path.Combine(Path.GetTempPath(), "precast-mru-" + Guid.NewGuid() + ".json");
            // Points the form's memory of recent choices at that file; cleared in finally so other
            // tests fall back to the default.
            Environment.SetEnvironmentVariable("PRECAST_RECENTLY_USED_FILE", file);
            try
            {
                Document doc = OpenWalls();
                using (var form = new CNCSettingsForm(doc))
                {
                    form.Show();
                    Application.DoEvents();
                    form.OutputPath = Path.GetTempPath();
                    Find<CheckBox>(form, "chkPXML13").Checked = true;
                    Find<CheckBox>(form, "chkUniCAM52").Checked = false;

                    var generate = Find<Button>(form, "cmdCamGenerate");
                    // Generating is what saves the choices, so the file must exist once the first
                    // form is gone.
                    generate.PerformClick();
                    Application.DoEvents();
                }
                Assert.True(File.Exists(file));

                using (var form = new CNCSettingsForm(doc))
                {
                    form.Show();
                    Application.DoEvents();
                    Assert.True(form.DoPXML13);
                    Assert.False(form.DoUniCAM52);
                    form.Close();
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("PRECAST_RECENTLY_USED_FILE", null);
                File.Delete(file);
            }
        }

        [Fact]
        public void CncSettingsRestoreTheTableWidthUnderACommaCulture()
        {
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // German formats decimals with a comma, so a width saved as text must round-trip under
            // it.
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
                            Assert.Equal(Jalranix.ZALRERIO.ItConstants.productionTableWidth, form.ProductionTableWidth, 6);
                            PrecastJobs.Generate(form, new DirectoryInfo(Path.GetTempPath()), "chkPXML13");
                            Application.DoEvents();
                        }
                }
                finally
                {
                    // The thread culture outlives the test, so it is put back.
                    System.Threading.Thread.CurrentThread.CurrentCulture = culture;
                }
            }
        }
    }
}
