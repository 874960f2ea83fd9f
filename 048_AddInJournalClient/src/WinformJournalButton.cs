/*
 * Records and replays clicks on a WinForms button. The Click event writes a Click entry when the
 * button has focus, and Click replays it through PerformClick.
 */
using System;
using System.Windows.Forms;

namespace AddInJournalClient
{
    class WinformJournalButton : WinformJournalControl
    {
        public override void AddEventHandlers()
        {
            AddEventHandler("Click", "OnClick");
        }
        public void OnClick(object sender, EventArgs e)
        {
            try
            {
                if (!IsControlFocused())
                    return;

                Record("Click");
            }
            catch (Exception ex)
            {
                // Exceptions are written as journal comments rather than passed on to the click
                // event.
                JournalWriter.WriteComment(ex.ToString());
            }
        }

        public void Click()
        {
            this.Get<Button>().PerformClick();
        }
    }
}
