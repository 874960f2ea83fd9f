using System;
using System.IO;
using Autodesk.UI.Windows;
using Autodesk.UI.Windows.WebOnDesktop.Controls;

namespace CommonAdditionalUI
{
    /// <summary>
    /// The profile dialog: the profile web page in a browser control, which reaches the add-in
    /// through the ProfileHost object. Saving marks both profile dates as fresh; closing without
    /// saving records a dismissal (60 days the first time, 365 days after that).
    /// </summary>
    public class ProfileMFEDlg : ChildWindow
    {
        /// <summary>
        /// Only one profile dialog at a time; OnClosed clears this.
        /// </summary>
        static ProfileMFEDlg m_instance;

        private readonly WebBrowserControl m_browser;
        private bool m_saved;

        public ProfileMFEDlg()
        {
            Width = 800;
            Height = 600;
            m_browser = new WebBrowserControl();
            m_browser.RegisterHostObjects += (s, e) =>
            {
                e.RegisterHostObject("ProfileHost", new ProfileHost(this));
            };
            m_browser.Address = ProfileMFEHelper.MfeOrigin + "?lang=" + ProfileMFEHelper.ConvertLanguageToMFE(App.Language);
            Content = m_browser;
            if (App.UIControlApp != null)
                this.SetParent(App.UIControlApp.MainWindowHandle);
        }

        /// <summary>
        /// A second call brings the open dialog to the front instead of opening another.
        /// </summary>
        public static void ShowDlg()
        {
            if (m_instance != null)
            {
                m_instance.Activate();
                return;
            }
            m_instance = new ProfileMFEDlg();
            ((ChildWindow)m_instance).Show();
        }

        /// <summary>
        /// The page saved the user's profile: both dates are fresh from now.
        /// </summary>
        public void SaveDialog()
        {
            DateTime now = DateTime.UtcNow;
            ProfileMFEHelper.Instance.Profile.IndustryLastModifiedDate = now;
            ProfileMFEHelper.Instance.Profile.RoleLastModifiedDate = now;
            ProfileMFEHelper.Instance.SaveProfile();
            m_saved = true;
            Close();
        }

        public void CloseDialog()
        {
            m_instance?.Close();
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            if (!m_saved)
            {
                bool dismissedBefore = File.Exists(ProfileMFEHelper.GetProfileFilePath());
                ProfileMFEHelper.Instance.Profile.LastDismissedDate = DateTime.UtcNow;
                ProfileMFEHelper.Instance.Profile.DismissDuration = TimeSpan.FromDays(dismissedBefore ? ProfileMFEHelper.dismissDuration365Days : ProfileMFEHelper.dismissDuration60Days);
                ProfileMFEHelper.Instance.SaveProfile();
            }
            m_instance = null;
        }
    }
}
