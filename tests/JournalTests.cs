using System;
using System.Collections.Generic;
using System.Windows.Forms;
using AddInJournalClient;
using AddInJournalEngine;
using Xunit;

namespace Tests
{
    public class JournalTests
    {
        [Fact]
        public void WinformButtonClickIsRecordedAsAJournalLineAndPlayedBack()
        {
            var journal = new List<string>();
            // Journal is static, so each test points it at its own list.
            JournalWriter.Journal = journal;
            int clicks = 0;
            using (var form = new Form { Name = "ExportDialog", Text = "Export (cloud)" })
            {
                var ok = new Button { Name = "buttonOk", Text = "OK" };
                ok.Click += (s, e) => clicks++;
                var comment = new TextBox { Name = "comment" };
                form.Controls.Add(comment);
                form.Controls.Add(ok);
                form.Show();
                WinformJournalManager.Initialize();
                Assert.True(WinformJournalManager.Record(form));

                comment.Focus();
                ok.PerformClick(); // not focused: a click made by code is not the user's
                Assert.Empty(journal);
                ok.Focus();
                ok.PerformClick();
                // Parentheses in the window title are percent-encoded, "(" as %28 and ")" as %29,
                // which keeps them apart from the argument brackets.
                Assert.Equal(new[] { "WinformWindow(ExportDialog,Export %28cloud%29).WinformButton(0,buttonOk).Click()" }, journal);
                Assert.Equal(2, clicks);

                comment.Focus();
                // Playback reaches the button by name, whatever has focus.
                Assert.True(WinformJournalManager.Playback(journal[0]));
                Assert.Equal(3, clicks);
                Assert.Equal(journal[0], journal[1]); // played back as the user's click, so a new journal has it too
                // A line for another toolkit is refused with false.
                Assert.False(WinformJournalManager.Playback("WpfWindow(a,b).WpfButton(0,c).Click()"));
                // A missing control still returns true, but a comment line starting with "'" is
                // journaled.
                Assert.True(WinformJournalManager.Playback("WinformWindow(ExportDialog,x).WinformButton(0,missing).Click()"));
                Assert.StartsWith("' Fatal error: Can't find the control", journal[journal.Count - 1]);
                form.Close();
            }
        }

        [Fact]
        public void WinformComboBoxSelectionPlaysBackOnlyWhenTheItemTextStillMatches()
        {
            var journal = new List<string>();
            JournalWriter.Journal = journal;
            using (var form = new Form { Name = "PickDialog" })
            {
                var combo = new ComboBox { Name = "levels", DropDownStyle = ComboBoxStyle.DropDownList };
                combo.Items.AddRange(new object[] { "Level 1", "Level 2" });
                form.Controls.Add(combo);
                form.Show();
                WinformJournalManager.Initialize();
                WinformJournalManager.Record(form);
                combo.Focus();
                combo.SelectedIndex = 1;
                // The item text is kept beside the index, so playback can tell when an item was
                // renamed.
                Assert.Equal("WinformWindow(PickDialog,).WinformComboBox(0,levels).SelectItem(1,Level 2)", journal[0]);

                combo.SelectedIndex = 0;
                WinformJournalManager.Playback(journal[0]);
                Assert.Equal(1, combo.SelectedIndex);

                combo.Items[1] = "Level 2 (renamed)";
                combo.SelectedIndex = 0;
                WinformJournalManager.Playback(journal[0]);
                // A renamed item is not selected, and the mismatch is journaled instead.
                Assert.Equal(0, combo.SelectedIndex);
                Assert.Contains(journal, l => l.StartsWith("' Fatal error: Text of Selection not match"));

                // No selection (typed text that matches no item) plays back as no selection.
                string none = "WinformWindow(PickDialog,).WinformComboBox(0,levels).SelectItem(-1,)";
                WinformJournalManager.Playback(none);
                Assert.Equal(-1, combo.SelectedIndex);
                // The played-back line is journaled again.
                Assert.Equal(none, journal[journal.Count - 1]);
                form.Close();
            }
        }

        [Fact]
        public void LinesSplitAtDotsOutsideArgumentsAndArgumentsRoundTrip()
        {
            // The dot in "A.b" sits inside arguments, so it does not split the line.
            string line = JournalParser.FormatCall("WpfWindow(w,A.b).WpfTextBox(0,t)", "SetText", "1.5, (x)");
            IList<string> segments = JournalParser.SplitWithDot(line);
            Assert.Equal(3, segments.Count);
            Assert.Equal("WpfWindow(w,A.b).WpfTextBox(0,t)", JournalParser.CombineWithDot(segments, 0, 1));
            Assert.Equal("SetText", JournalParser.GetMethodName(segments[2]));
            IList<string> args = JournalParser.GetMethodParameters(segments[2]);
            // Decode gets back the exact argument text, with its dot, comma and parentheses.
            Assert.Equal("1.5, (x)", JournalParser.Decode(Assert.Single(args)));
            // An empty argument list gives one empty string, not an empty list.
            Assert.Equal(new[] { "" }, JournalParser.GetMethodParameters("Click()"));
        }
    }
}
