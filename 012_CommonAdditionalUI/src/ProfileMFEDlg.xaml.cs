/*
 * ProfileHost is a COM-visible bridge that forwards save and close requests to the profile dialog
 * it holds. The most recently constructed host is published in the static Instance, and SetHostDlg
 * can point a host at another dialog.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Autodesk.UI.Windows;
using UIFrameworkServices;

namespace CommonAdditionalUI
{
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ComVisible(true)]
    public class ProfileHost
    {
        public static ProfileHost Instance { get; private set; }

        private ProfileMFEDlg m_hostDlg = null;

        /// <summary>
        /// Registers this object as the static Instance, replacing any earlier host.
        /// </summary>
        public ProfileHost(ProfileMFEDlg dlg)
        {
            SetHostDlg(dlg);
            Instance = this;
        }

        public void SetHostDlg(ProfileMFEDlg dlg)
        {
            m_hostDlg = dlg;
        }
        /// <summary>
        /// Delegates to the held dialog's SaveDialog; the dialog must have been set first.
        /// </summary>
        public void OnSave(object professionalInfo)
        {
            m_hostDlg.SaveDialog();
        }

        public void OnClose()
        {
            m_hostDlg.CloseDialog();
        }

        /// <summary>
        /// A plain data holder of get/set properties.
        /// </summary>
        public class ProfessionalInfo
        {
            public string Company { get; set; }
            public string RoleId { get; set; }
            public string JobTitle { get; set; }
            public List<int> IndustryTaxonomyIds { get; set; }
        }
    }

}
