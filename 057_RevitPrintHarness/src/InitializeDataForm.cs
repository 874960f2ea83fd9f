/*
 * Small progress window with no control box. MaxValue and Value pass straight through to its
 * progress bar, and on load the Close item of the system menu is greyed out.
 */
using System;
using System.Windows.Forms;

namespace Revit.PrintHarness
{
    public partial class InitializeDataForm : Form
    {
        public InitializeDataForm()
        {
            InitializeComponent();
        }

        public Int32 MaxValue
        {
            get { return progressBar.Maximum; }
            set { progressBar.Maximum = value; }
        }

        public Int32 Value
        {
            get { return progressBar.Value; }
            set { progressBar.Value = value; }
        }

        private void InitializeDataForm_Load(object sender, EventArgs e)
        {
            //Control Close Button
            EnableMenuItem(GetSystemMenu(this.Handle, false), SC_CLOSE, MF_GRAYED);
        }
    }
}
