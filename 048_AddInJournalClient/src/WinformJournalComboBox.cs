/*
 * Records WinForms combo box selections and typed text, and replays them. Selection entries hold
 * the index and display text, with empty text when nothing is selected. On replay, index -1 clears
 * the selection, and any other index is selected only if its text still matches. User typing is
 * recorded as UpdateText with the whole current text and replayed by assigning Text.
 */
using System;
using System.Windows.Forms;

namespace AddInJournalClient
{
    class WinformJournalComboBox : WinformJournalControl
    {
        public override void AddEventHandlers()
        {
            AddEventHandler("SelectedIndexChanged", "OnSelectedIndexChanged");
            AddEventHandler("TextUpdate", "OnTextUpdate");        
        }

        private void OnSelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (!IsControlFocused())
                    return;

                ComboBox comboBox = this.Get<ComboBox>();
                // Records the selected item's display text, which is checked on replay.
                Record("SelectItem", comboBox.SelectedIndex , comboBox.SelectedIndex < 0 ? string.Empty : comboBox.GetItemText(comboBox.SelectedItem));
            }
            catch (Exception ex)
            {
                JournalWriter.WriteComment(ex.ToString());
            }
        }

        private void SelectItem(string index, string text)
        {
            int i = Convert.ToInt32(index);
            ComboBox comboBox = this.Get<ComboBox>();
            // Index -1 (no selection) has no item to check, so only the selection is cleared.
            if (i < 0)
            {
                // An empty selection is left untouched.
                if (comboBox.SelectedIndex != -1)
                    comboBox.SelectedIndex = -1;
                return;
            }
            string actualText = comboBox.GetItemText(comboBox.Items[i]);

            if (actualText.Equals(text))
                comboBox.SelectedIndex = i;
            else
            {
                JournalWriter.WriteFatalError("Text of Selection not match [{0}] != [{1}]", actualText, text);
            }
        }

        private void OnTextUpdate(object sender, EventArgs e)
        {
            try
            {
                if (!IsControlFocused())
                    return;

                // TextUpdate is raised as the user edits, so the whole text is recorded after each
                // change; typing "ab" gives UpdateText(a) and then UpdateText(ab).
                Record("UpdateText", ((ComboBox)sender).Text);
            }
            catch (Exception ex)
            {
                JournalWriter.WriteComment(ex.ToString());
            }
        }

        private void UpdateText(string text)
        {
            this.Get<ComboBox>().Text = text;
        }
    }
}
