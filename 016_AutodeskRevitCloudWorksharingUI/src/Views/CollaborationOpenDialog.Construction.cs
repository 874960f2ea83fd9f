using System.Threading;
using System.Windows.Interop;

namespace Autodesk.Revit.CloudWorksharing.UI.Views
{
    public partial class CollaborationOpenDialog
    {
        /// <summary>
        /// Built on the dialog's own thread, owned by the window given to Instance.
        /// </summary>
        public CollaborationOpenDialog()
        {
            InitializeComponent();
            m_loaded = new ManualResetEvent(false);
            m_closed = new ManualResetEvent(false);
            m_windowInteropHelper = new WindowInteropHelper(this) { Owner = m_hwndParentForInstance };
            OwnerHandle = m_hwndParentForInstance;
            Handle = m_windowInteropHelper.EnsureHandle();
            Expander.Header = (string)Resources["MoreDetail"];
        }

        /// <summary>
        /// The troubleshooting link opens the same help as the help key.
        /// </summary>
        private void OnHelpClick(object sender, System.Windows.RoutedEventArgs e)
        {
            OnContextHelp();
        }
    }
}
