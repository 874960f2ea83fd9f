using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ASControls;
using ASControls.Source;
using Xunit;

namespace Tests
{
    public class ASControlsTests
    {
        /// <summary>
        /// Records each notification as "id:text", so one assertion checks both the id the host set
        /// and the text.
        /// </summary>
        private class Parent : IStringControlParent
        {
            public readonly List<string> Texts = new List<string>();
            public void TextChanged(string strNewText, int id) { Texts.Add(id + ":" + strNewText); }
            public void ControlLostFocus() { }
        }

        /// <summary>
        /// Flattens the control tree depth first, so the single inner TextBox is found however
        /// deeply the editor nests it.
        /// </summary>
        private static IEnumerable<Control> All(Control c) => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));

        // The job: a native host drives the token editor through its COM interface.
        [Fact]
        public void TheHostSetsTextSilentlyAndHearsOfTheUsersEdits()
        {
            using (var edit = new ASStringEdit())
            {
                IStringControl control = edit;
                var parent = new Parent();
                control.SetParent(parent);
                control.SetID(7);
                control.AddToken("{NAME}", "Name", "Beam");
                control.AddToken("{LEN}", "Length", "Beam");
                control.AddToken("{DATE}", "Date", "Drawing");

                control.SetText("Part {NAME}");
                Assert.Empty(parent.Texts);
                control.GetText(out string text);
                Assert.Equal("Part {NAME}", text);

                // Setting the inner TextBox directly stands for a user edit, and it must give
                // exactly one notification, tagged with id 7.
                All(edit).OfType<TextBox>().Single().Text = "Part {LEN}";
                Assert.Equal(new[] { "7:Part {LEN}" }, parent.Texts);
                // Two of the three tokens were added under "Beam", so that group lists 2.
                Assert.Equal(2, edit._tokenList["Beam"].Count);

                control.ResetTokenList();
                Assert.Empty(edit._tokenList);
            }
        }
    }
}
