using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Jalranix.ZALRERIO;
using Xunit;
using ElementType = Jalranix.ZALRERIO.ElementType;

namespace Tests
{
    /// <summary>036's WinForms dialogs opened on a stand-in model under Xvfb.</summary>
    [Collection("precast core")]
    public class PrecastDialogTests
    {
        [Fact]
        public void PositioningDialogListsElementTypesAndLevelsAndReadsTheStartNumber()
        {
            var session = new ExampleHost.Session();
            Document document = session.Application.OpenDocumentFile(HostStartTests.Data(Path.Combine("precast", "walls.json")));
            // The model is shown in the user interface before the dialog is built on it.
            ExampleHost.Program.ShowInUI(session, document);

            using (var dialog = new ItDlgPositioning(document))
            {
                dialog.Show();
                // Pumps pending window messages so the shown dialog has filled its lists before
                // they are read.
                Application.DoEvents();
                var types = (ComboBox)dialog.Controls.Find("cboElementType", true).Single();
                var levels = (ComboBox)dialog.Controls.Find("cboLevel", true).Single();
                var start = (TextBox)dialog.Controls.Find("txtPosNo", true).Single();

                // Distinct folds repeated values, so only the set and order of element types is
                // checked: None first, then Slab and Wall.
                Assert.Equal(new[] { ElementType.None, ElementType.Slab, ElementType.Wall },
                             types.Items.Cast<object>().Select(RalraNia.ListItemHelper<ElementType>.getValue).Distinct().ToArray());
                Assert.Equal(ElementType.None, dialog.getElementType());
                // The walls model holds a single level.
                Assert.Equal(new[] { "Level 1" }, levels.Items.Cast<Level>().Select(l => l.Name));

                // A start number that does not parse is reported as int.MaxValue.
                start.Text = "12a";
                Assert.Equal(int.MaxValue, dialog.getStartPosNo());
                start.Text = "40";
                Assert.Equal(40, dialog.getStartPosNo());
                dialog.Close();
            }
        }

        [Fact]
        public void PositioningDialogStaysOpenOnAStartNumberThatDoesNotParse()
        {
            var session = new ExampleHost.Session();
            Document document = session.Application.OpenDocumentFile(HostStartTests.Data(Path.Combine("precast", "walls.json")));
            ExampleHost.Program.ShowInUI(session, document);
            // Collects the messages raised inside the block, so the error from an unparseable
            // start number is recorded here instead of waiting on a user.
            var shown = new System.Collections.Generic.List<string>();

            using (var dialog = new ItDlgPositioning(document))
            using (PrecastJobs.CloseUnexpected(shown))
            {
                dialog.Show();
                Application.DoEvents();
                ((TextBox)dialog.Controls.Find("txtPosNo", true).Single()).Text = "12a";
                ((Button)dialog.Controls.Find("cmdStart", true).Single()).PerformClick();

                // The error is shown and the Start button's Yes is taken back.
                Assert.Single(shown);
                // None cancels the Yes the Start button would set, which keeps the dialog open.
                Assert.Equal(DialogResult.None, dialog.DialogResult);
                dialog.Close();
            }
        }
    }
}
