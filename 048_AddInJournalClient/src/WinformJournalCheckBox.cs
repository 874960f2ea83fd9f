/*
 * Records WinForms check box changes as Check entries holding the CheckState name, and replays
 * them by parsing that name back. A checked/unchecked toggle raises both CheckedChanged and
 * CheckStateChanged, so m_isRecorded links the two handlers: the first records the change and sets
 * the flag, and the second skips recording and clears it.
 */
using System;
using System.Windows.Forms;

namespace AddInJournalClient
{
    class WinformJournalCheckBox : WinformJournalControl
    {
        /// <summary>
        /// For example, going from Checked to Indeterminate raises only CheckStateChanged, because
        /// Checked stays true; the flag is still false, so that handler records.
        /// </summary>
        bool m_isRecorded = false;
        public override void AddEventHandlers()
        {
            AddEventHandler("CheckedChanged", "OnCheckedChanged");
            AddEventHandler("CheckStateChanged", "OnCheckStateChanged");
        }

        public void OnCheckedChanged(object sender, EventArgs e)
        {
            try  
            {
                if(!IsControlFocused())
                    return;

                Record("Check", this.Get<CheckBox>().CheckState);
                m_isRecorded = true;
            }
            catch (Exception ex)
            {
                JournalWriter.WriteComment(ex.ToString());
            }
        }

        public void OnCheckStateChanged(object sender, EventArgs e)
        {
            try
            {
                if (!IsControlFocused())
                    return;

                if( ! m_isRecorded )
                    Record("Check", this.Get<CheckBox>().CheckState);
                m_isRecorded = false;
            }
            catch (Exception ex)
            {
                JournalWriter.WriteComment(ex.ToString());
            }
        }

        private void Check(string checkState)
        {
            // The argument is the enum name written at record time, such as Indeterminate; an
            // unknown name makes Enum.Parse throw.
            CheckState state = (CheckState)Enum.Parse(typeof(CheckState), checkState);
            this.Get<CheckBox>().CheckState = state;
        }
    }
}
