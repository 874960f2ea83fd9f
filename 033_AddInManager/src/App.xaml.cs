using System;
using System.Windows;
using System.Windows.Interop;
using AddInManagerDB.Utilities;
using AddInManagerDB.UI;
using AddInManagerDB.ViewModel;

namespace AddInManager
{
    public partial class App
    {
        /// <summary>
        /// Remains zero until the window has been shown, so errors raised before that open a
        /// message box with a zero owner handle.
        /// </summary>
        private IntPtr mainWindowHandle = IntPtr.Zero;

        // base url for on line help
        private const string BaseHelpURL = @"https://help.example/view/RVT";

        /// <summary>
        /// Run method to try catch the application which mainly changed on windows platform
        /// </summary>
        public void Run()
        {
            try
            {
                // Exceptions escaping the dispatcher loop end up here and are shown instead of
                // terminating silently.
                base.Run();
            }
            catch (Exception e)
            {
                OnException(e);
            }
        }

        /// <summary>
        /// OnStartup event
        /// </summary>
        /// <param name="e"></param>
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            // Subscribed before the window is constructed so that errors the window reports during
            // construction are also shown.
            AddInManagerWindow.HandleException += OnException;

            try
            {
                var addInManagerWindow = new AddInManagerWindow(true)
                {
                    ShowInTaskbar = true
                };

                addInManagerWindow.OnLaunchLink += OnLoadHelpLink;
                addInManagerWindow.Show();
                // The handle exists only once the window has been shown; reading it before Show
                // gives zero.
                mainWindowHandle = new WindowInteropHelper(addInManagerWindow).Handle;
            }
            catch (Exception ex)
            {
                OnException(ex);
            }
        }

        /// <summary>
        /// help event
        /// </summary>
        /// <param name="linkId"></param>
        /// <param name="languageCode"></param>
        private bool OnLoadHelpLink(string linkId, string languageCode)
        {
            var revitVersion = RevitHelper.GetRevitVersion();

            // construct the url from the revit version and language code
            string url = $"{BaseHelpURL}/{revitVersion}/{languageCode}/?contextId={linkId}";

            // Without UseShellExecute, .NET cannot start a URL, so the default browser would not
            // open.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(url) { UseShellExecute = true });
            
            // Returns true whenever no exception is thrown; a failure from Process.Start
            // propagates to the caller.
            return true;
        }

        /// <summary>
        /// exception event
        /// </summary>
        /// <param name="ex"></param>
        private void OnException(Exception ex)
        {
            var notificationMessageViewModel = new NotificationMessageViewModel
            {
                Title = AddInManagerDB.Properties.Resources.ErrorWindowTitle,
                Message = ex.Message
            };
            var uiMessageBox = new NotificationMessageBox(notificationMessageViewModel, mainWindowHandle, true);
            uiMessageBox.ShowDialog();
        }
    }
}
