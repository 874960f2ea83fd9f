using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;
using EnergyAnalysis.Dialogs;
using EnergyAnalysis.Helpers;
using EnergyAnalysis.PropertyTests;
using Xunit;

namespace Tests
{
    /// <summary>
    /// 055: the gbXML export of a model with two spaces and its comparison with the model's energy
    /// analysis model; the terms-of-use dialog (WinForms, under Xvfb) and the acceptance it stores.
    /// </summary>
    public class EnergyAnalysisTests
    {
        /// <summary>
        /// Each test starts its own session and opens the two-space model, so changes made by one
        /// test do not carry into another.
        /// </summary>
        private static (ExampleHost.Session, Document) Open()
        {
            ExampleHost.Session session = ExampleHost.Program.Start(new StringWriter());
            Document document = session.Application.OpenDocumentFile(HostStartTests.Data(Path.Combine("web", "energy-two-spaces.json")));
            ExampleHost.Program.ShowInUI(session, document);
            return (session, document);
        }

        /// <summary>
        /// ExportGbxml returns the written path by ref as a URI; the comparisons need a local file
        /// path.
        /// </summary>
        private static string Export(ExampleHost.Session session, out XmlDocument gbxml)
        {
            string gbxmlPath = null;
            gbxml = new RevitApiHelper(session.UIApplication).ExportGbxml(session.UIApplication, "Export gbXML", "two-spaces", ref gbxmlPath);
            return new Uri(gbxmlPath).LocalPath;
        }

        [Fact]
        public void TheExportOfTwoSpacesMatchesTheModel()
        {
            var (session, document) = Open();
            string file = Export(session, out XmlDocument gbxml);

            var nsmgr = new XmlNamespaceManager(gbxml.NameTable);
            // XPath has no default namespace, so gbXML elements are addressed through the gb
            // prefix.
            nsmgr.AddNamespace("gb", "http://www.gbxml.org/schema");
            Assert.Equal(new[] { "1 Office", "2 Meeting" }, gbxml.SelectNodes("//gb:Space/gb:Name", nsmgr).Cast<XmlNode>().Select(n => n.InnerText));
            // Surface aim303 must name both spaces as adjacent.
            Assert.Equal(2, gbxml.SelectNodes("//gb:Surface[@id='aim303']/gb:AdjacentSpaceId", nsmgr).Count);

            EnergyAnalysisDetailModel model = EnergyAnalysisDetailModel.GetMainEnergyAnalysisDetailModel(document);
            // An empty list means the file and the energy analysis model agree, under both the
            // loose and the strict comparison.
            Assert.Empty(MatchEamAndGbxml.EamMatchesgbxml(document, model, file));
            Assert.Empty(MatchEamAndGbxmlStrict.EamMatchesgbxmlStrict(document, model, file));
        }

        // A room name with an apostrophe, compared on a machine whose decimal separator is a comma.
        [Fact]
        public void ASpaceNamedWithAnApostropheMatchesOnACommaDecimalMachine()
        {
            var (session, document) = Open();
            EnergyAnalysisDetailModel model = EnergyAnalysisDetailModel.GetMainEnergyAnalysisDetailModel(document);
            // Renamed in the model before the export, so the file and the model both carry the
            // apostrophe.
            model.GetAnalyticalSpaces().Single(s => s.ComposedName == "2 Meeting").ComposedName = "2 Owner's Meeting";
            string file = Export(session, out _);
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // de-DE uses a comma as its decimal separator; the comparison must give the same
            // result as under the original culture.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                Assert.Empty(MatchEamAndGbxml.EamMatchesgbxml(document, model, file));
                Assert.Empty(MatchEamAndGbxmlStrict.EamMatchesgbxmlStrict(document, model, file));
            }
            finally
            {
                // Restored so that later tests on this thread keep the original culture.
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void DifferencesBetweenTheFileAndTheModelAreReported()
        {
            var (session, document) = Open();
            string file = Export(session, out XmlDocument gbxml);
            var nsmgr = new XmlNamespaceManager(gbxml.NameTable);
            nsmgr.AddNamespace("gb", "http://www.gbxml.org/schema");
            // Four edits, each expected to yield one error: the area changed from the model's 150
            // to 175, the partition's second adjacent space removed, a wall removed, and a
            // material thickness changed.
            gbxml.SelectSingleNode("//gb:Space[gb:Name='2 Meeting']/gb:Area", nsmgr).InnerText = "175";
            XmlNode partition = gbxml.SelectSingleNode("//gb:Surface[gb:Name='Partition-303']", nsmgr);
            partition.RemoveChild(partition.SelectNodes("gb:AdjacentSpaceId", nsmgr)[1]);
            XmlNode wall = gbxml.SelectSingleNode("//gb:Surface[gb:Name='Wall-302']", nsmgr);
            wall.ParentNode.RemoveChild(wall);
            gbxml.SelectSingleNode("//gb:Material[gb:Name='Gypsum Board']/gb:Thickness", nsmgr).InnerText = "0.5";
            // Saved over the exported file, because the comparison reads the file, not the
            // XmlDocument.
            gbxml.Save(file);

            List<string> errors = MatchEamAndGbxml.EamMatchesgbxml(document, EnergyAnalysisDetailModel.GetMainEnergyAnalysisDetailModel(document), file).ToList();

            Assert.Contains(errors, e => e.StartsWith(" mismatched space.Area 150!=175") && e.Contains("2 Meeting"));
            Assert.Contains(errors, e => e.StartsWith(" missing adjacent space GetAdjacentAnalyticalSpace(), 2 Meeting") && e.Contains("Partition-303"));
            Assert.Contains(errors, e => e.StartsWith(" surface not in gbxml: ") && e.Contains("Wall-302"));
            Assert.Contains(errors, e => e.StartsWith(" mismatching Thickness=0.5 meters"));
            // Wall-301 is untouched, so nothing may be reported for it.
            Assert.DoesNotContain(errors, e => e.Contains("Wall-301"));
        }

        /// <summary>Answers the terms-of-use dialog once it is shown (it is modal) with the given button.</summary>
        private static bool AskTermsAnswering(RevitApiHelper helper, string button, out bool shown)
        {
            // IsTOUAccepted blocks while the modal dialog is open. A WinForms timer still ticks on
            // this thread inside the dialog's message loop, so it can click the button.
            bool wasShown = false;
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                CEATermsOfUseDialog dialog = Application.OpenForms.OfType<CEATermsOfUseDialog>().FirstOrDefault();
                // The dialog may not be open or visible yet; the timer keeps polling every 50 ms.
                if (dialog == null || !dialog.Visible)
                    return;
                wasShown = true;
                // Stopped before the click so that no later tick acts on the closing dialog.
                timer.Stop();
                Assert.False(string.IsNullOrEmpty(dialog.Controls.Cast<Control>().OfType<RichTextBox>().Single().Text));
                dialog.Controls.Cast<Control>().OfType<Button>().Single(b => b.Name == button).PerformClick();
            };
            timer.Start();
            try
            {
                bool accepted = helper.IsTOUAccepted();
                // Stays false when a stored answer let IsTOUAccepted return without showing the
                // dialog.
                shown = wasShown;
                return accepted;
            }
            finally
            {
                timer.Dispose();
            }
        }

        [Fact]
        public void TheAcceptanceOfTheTermsIsStoredAndNotAskedForAgain()
        {
            var (session, _) = Open();
            var helper = new RevitApiHelper(session.UIApplication);
            // The stored answer is deleted first so that the dialog is shown.
            string file = helper.GetInsight360DataFolderPath() + "\\RecommitmentLevels.xml";
            File.Delete(file);

            Assert.True(AskTermsAnswering(helper, "m_buttonAccept", out bool shown));
            Assert.True(shown);
            Assert.Contains("<IsRecommitmentAccepted>true</IsRecommitmentAccepted>", File.ReadAllText(file));

            // Once accepted, the answer is read from the file and the dialog is not shown again.
            Assert.True(AskTermsAnswering(helper, "m_buttonAccept", out shown));
            Assert.False(shown);
            File.Delete(file);
        }

        [Fact]
        public void ARejectionIsStoredAndTheTermsAreAskedForAgain()
        {
            var (session, _) = Open();
            var helper = new RevitApiHelper(session.UIApplication);
            string file = helper.GetInsight360DataFolderPath() + "\\RecommitmentLevels.xml";
            File.Delete(file);

            Assert.False(AskTermsAnswering(helper, "m_buttonReject", out bool shown));
            Assert.True(shown);
            Assert.Contains("<IsRecommitmentAccepted>false</IsRecommitmentAccepted>", File.ReadAllText(file));

            // A stored rejection does not suppress the dialog; it is asked again.
            Assert.False(AskTermsAnswering(helper, "m_buttonReject", out shown));
            Assert.True(shown);
            File.Delete(file);
        }
    }
}
