using System.Windows.Forms;
using RalraNia;
using Xunit;

namespace Tests
{
    public class LocalisationTests
    {
        [Fact]
        public void IdsTranslateThroughTheEmbeddedTableAndUnknownIdsAreMarked()
        {
            Assert.Equal("Warning", "Warning".Localise());
            // An unknown id comes back wrapped in '!'.
            Assert.Equal("!noSuchId!", "noSuchId".Localise());
            Assert.Equal("ZALRERIO Update", "ZALRERIO Update".Localise());
            Assert.Equal("Family file a.rfa not found.", "errorMessageFamilyFileNotFound".LocaliseFormat("a.rfa"));
            // The arguments are localised too, so "error" becomes "Error".
            Assert.Equal("Family type Error not found in Warning.", "errorMessageFamilySymbolNotFound".Localise("error", "Warning"));
        }

        [Fact]
        public void ControlsTakeTheTextOfTheirNameExceptDebugControls()
        {
            var form = new Form { Name = "titleCamFileProceed" };
            var known = new Button { Name = "msgYesToAll" };
            var unknown = new Label { Name = "lblUnknown" };
            var debug = new CheckBox { Name = "dbgTrace", Text = "trace" };
            var inner = new Button { Name = "error" };
            debug.Controls.Add(inner);
            form.Controls.AddRange(new Control[] { known, unknown, debug });
            // A control whose name is no known id keeps its name as text. A "dbg" control keeps
            // its own text, while its children are still localised.
            form.Localise();
            Assert.Equal("CAM file", form.Text);
            Assert.Equal("Yes to all", known.Text);
            Assert.Equal("lblUnknown", unknown.Text);
            Assert.Equal("trace", debug.Text);
            Assert.Equal("Error", inner.Text);
        }
    }
}
