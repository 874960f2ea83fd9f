namespace Autodesk.Precast.UI.CNC
{
    using System;

    public partial class UserControlConfigurationCNC : System.Windows.Forms.UserControl
    {
        public UserControlConfigurationCNC()
        {
            InitializeComponent();
            // Must follow InitializeComponent so the child controls already exist.
            RalraNia.Localisation.Localise(this);
        }

        /// <summary>
        /// Raised when the user asks to choose the output folder.
        /// </summary>
        public event EventHandler SelectPath;

        private void buttonPath_Click(object sender, EventArgs e)
        {
            // No subscriber means the click does nothing.
            if (SelectPath != null)
            {
                SelectPath(sender, e);
            }
        }
    }
}
