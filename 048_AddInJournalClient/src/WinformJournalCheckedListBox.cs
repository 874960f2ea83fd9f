/*
 * Records selection and check changes on a WinForms CheckedListBox and replays them only when the
 * item text still matches. Each entry stores the item index and its display text. On replay,
 * SelectItem and CheckItem use the index but act only when that item's current text equals the
 * recorded text, and otherwise log a fatal error. CheckItem entries also carry the new CheckState
 * name.
 */
using System;
using System.Windows.Forms;

namespace AddInJournalClient
{
    class WinformJournalCheckedListBox : WinformJournalControl
    {
        public override void AddEventHandlers()
        {
            AddEventHandler("SelectedIndexChanged", "OnSelectedIndexChanged");
            AddEventHandler("ItemCheck", "OnItemCheck");
        }

        public void OnSelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (!IsControlFocused())
                    return;
                
                CheckedListBox listBox = this.Get<CheckedListBox>();
                Record("SelectItem", listBox.SelectedIndex, listBox.GetItemText(listBox.SelectedItem));
            }
            catch (Exception ex)
            {
                JournalWriter.WriteComment(ex.ToString());
            }
        }

        public void OnItemCheck(object sender, ItemCheckEventArgs e)
        {
            try
            {
                if (!IsControlFocused())
                    return;

                CheckedListBox listbox = this.Get<CheckedListBox>();
                // ItemCheck is raised before the change is applied, so e.NewValue is recorded
                // rather than the item's current state.
                Record("CheckItem", e.Index, listbox.GetItemText(listbox.Items[e.Index]), e.NewValue);
            }
            catch (Exception ex)
            {
                JournalWriter.WriteComment(ex.ToString());
            }
        }

        private void SelectItem(string index, string text)
        {
            int i = Convert.ToInt32(index);
            CheckedListBox listBox = this.Get<CheckedListBox>();
            string actualText = listBox.GetItemText(listBox.Items[i]);

            // For example, a recorded (2, Apple) selects index 2 only if item 2 still reads Apple,
            // so a reordered list is reported instead of selecting the wrong item.
            if (actualText.Equals(text))
            {
                listBox.SelectedIndex = i;
            }
            else
            {
                JournalWriter.WriteFatalError("Text of selection not match [{0}] != [{1}]", actualText, text);
            }
        }

        private void CheckItem(string index, string text, string state)
        {
            // The state is parsed first, so a bad state name throws before the list is touched.
            CheckState newState = (CheckState)Enum.Parse(typeof(CheckState), state);
            int i = int.Parse(index);
            CheckedListBox listbox = this.Get<CheckedListBox>();
            string actualText = listbox.GetItemText(listbox.Items[i]);

            if (actualText.Equals(text))
            {
                listbox.SetItemCheckState(i, newState);
            }
            else
            {                
                JournalWriter.WriteFatalError("Text of Checked Item not match [{0}] != [{1}]", actualText, text);
            }
        }
    }
}
