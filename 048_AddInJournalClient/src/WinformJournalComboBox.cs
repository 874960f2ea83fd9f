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
                // Records comboBox.Text, not the item's display text, so an editable combo box
                // whose text differs fails the check on replay.
                Record("SelectItem", comboBox.SelectedIndex , comboBox.Text);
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
            // Index -1 (no selection) throws here, so a recorded deselection cannot be replayed.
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

                // Records the full text after each keystroke, so replay sets successive prefixes
                // of the final text.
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
