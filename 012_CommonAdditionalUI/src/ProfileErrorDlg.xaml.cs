/*
 * Code-behind for a single-instance Revit child window shown when the profile page cannot be
 * reached. ShowDlg activates the already-open window instead of creating a second one, and
 * OnClosed clears the static instance so the next call builds a new window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CommonAdditionalUI
{
    /// <summary>
    /// Interaction logic for ProfileErrorDlg.xaml
    /// </summary>
    public partial class ProfileErrorDlg : Autodesk.UI.Windows.ChildWindow
    {
        static ProfileErrorDlg m_instance;

        public ProfileErrorDlg()
        {
            InitializeComponent();
            // Parents the window to Revit's main window only when the add-in has started, so it
            // can be created without Revit.
            if (App.UIControlApp != null)
                this.SetParent(App.UIControlApp.MainWindowHandle);
        }
        public static void ShowDlg()
        {
            if (m_instance != null)
            {
                m_instance.Activate();
                return;
            }
            m_instance = new ProfileErrorDlg();
            ((Autodesk.UI.Windows.ChildWindow)m_instance).Show();
        }
        public void CloseDialog()
        {
            m_instance?.Close();
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            m_instance = null;
        }

        /// <summary>
        /// Escape goes through Close, so OnClosed still clears the instance.
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.Close();
            }
        }
    }
}
