using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Markup;
using Autodesk.Revit.UI;
using Autodesk.UI.Windows.WebOnDesktop;
using Autodesk.UI.Windows.WebOnDesktop.Controls;
using Autodesk.ADPDesktopSDK;
using Autodesk.ADPDesktopSDK.Facets;
using UserInterfaceUtility.Framework.ADP;
using UIFrameworkServices;

namespace ProjectBrowser
{
    /// <summary>
    /// Interaction logic for projectbrowser.xaml
    /// </summary>
    public partial class ProjectBrowserFrame : Page, IDockablePaneProvider
    {
        /// <summary>
        /// Only the current instance may change the busy flags; handlers of a replaced browser
        /// return early because they compare against this field.
        /// </summary>
        private WebBrowserControl browser;
        private DataTransmitter transmitter;
        /// <summary>
        /// Set when a reload starts and cleared only by the main-frame load of the current browser,
        /// so repeated Refresh calls are ignored until then.
        /// </summary>
        private bool isRefreshing;
        /// <summary>
        /// Guards against nested rebuilds; cleared by a main-frame load or by an initialization
        /// failure of the current browser.
        /// </summary>
        private bool isRecreatingBrowser;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectBrowserFrame"/> class.
        /// </summary>
        /// <param name="app">the UI controlled app</param>
        public ProjectBrowserFrame(UIControlledApplication app)
        {
                // The initialization procedure is preferred to proceed in the following sequence:
            InitializeComponent();
            // The transmitter must exist before CreateBrowser, which registers it as a host object
            // and hands it the browser.
            transmitter = new DataTransmitter();
            // Lets the web side ask for a rebuild through the transmitter without holding a
            // reference to this frame.
            transmitter.RequestBrowserRecreate = RecreateBrowser;
            EventDispatcher.Instance.AddObserver(transmitter);
            CreateBrowser();

            // Runs after CreateBrowser because it writes to the browser's Background.
            UpdateBrowserFrameBackground();

            // Enable built-in developer tools on web browser control for debugging purpose.
            // Only available when the Revit application is started from the Visual Studio on debug mode.
            WebBrowserControl.EnableDevTools = Autodesk.Revit.ApplicationServices.Application.IsDebugModeSet("EnableDebugToolsInWebBrowserControl");
        }

        /// <summary>
        /// Setup DockablePane for parent frame
        /// </summary>
        /// <param name="data">DockablePane data</param>
        public void SetupDockablePane(DockablePaneProviderData data)
        {
            
            // The page itself becomes the pane content; the browser lives inside its m_mainPanel
            // grid.
            data.FrameworkElement = this as FrameworkElement;
            data.VisibleByDefault = false;

            // Make the Project Browser frame dock on the left side by default.
            data.InitialState = new DockablePaneState();
            data.InitialState.DockPosition = DockPosition.Left;  

            if (ProjectBrowserDataProvider.IsTabEnable())
            {
                // The minimum width is set only when tabs are enabled.
                data.InitialState.MinimumWidth = 270;
            }
        }

        /// <summary>
        /// Gets the Project Browser URL.
        /// </summary>
        /// <returns>file path</returns>
        static private string GetProjectBrowserUrl()
        {
            // Going through UriBuilder turns the assembly location into a path; percent escapes
            // such as %20 are undone on the next line.
            var exePath = new UriBuilder(Assembly.GetExecutingAssembly().Location).Path;
            var path = Uri.UnescapeDataString(exePath);
            var directory = Path.GetDirectoryName(path);
            // Resolves to <assembly folder>/resource/index.html, so the page must ship beside the
            // assembly.
            string fullPath = Path.Combine(directory, Path.Combine("resource", "index.html"));
            return fullPath;
        }

        /// <summary>
        /// Handle Application OnShutdown event
        /// </summary>
        /// <param name="app">UI controlled application</param>
        public void OnShutdown(UIControlledApplication app)
        {
            transmitter?.OnShutdown(app);
        }


        /// <summary>
        /// Refresh the Project Browser
        /// </summary>
        public void Refresh()
        {
            // Skips a reload while one is still loading or when no browser exists, for example
            // mid-rebuild.
            if (isRefreshing || browser == null)
            {
                return;
            }
            isRefreshing = true;
            // Assigning the same address again is what triggers the reload; the FrameLoaded
            // handler clears isRefreshing.
            browser.Address = GetProjectBrowserUrl();
        }

        /// <summary>
        /// Update the Project Browser frame background according by Revit theme.
        /// </summary>
        public void UpdateBrowserFrameBackground()
        {
            // Failures are only written to the journal, so a theme lookup error leaves the old
            // background in place.
            try
            {
                // This method should only be called after the Revit theme is initialized and set.
                var color = Autodesk.Revit.UI.UIThemeManager.GetCurrentFrameBackgroundColor();

                // DockablePane uses Background to set DockMargin.
                // Project Browser frame is a Control. Its width will be consistent to DockMargin.
                // It does not matter whichever element that we set as the background, like the
                // Project Browser root panel (match the DockMargin here) or the HTML body (a bolder
                // one, subject to how the HTML page resizes).
                browser.Background = new SolidColorBrush(Color.FromRgb(color.Red, color.Green, color.Blue));
            }
            catch (Exception e)
            {
                UIFrameworkServices.JournalService.outputComment("Failed to Update Browser Frame Background: " + e.Message.ToString());
            }
        }

        /// <summary>
        /// Create the WebBrowser
        /// </summary>
        private void CreateBrowser()
        {
            var newBrowser = new WebBrowserControl
            {
                Name = "browser",
                Uid = "BrowserView"
            };
            newBrowser.AllowDrop = true;

            // Disable DOM element events.
            newBrowser.EnableDomElementEvents = false;

            newBrowser.HorizontalAlignment = HorizontalAlignment.Stretch;
            newBrowser.VerticalAlignment = VerticalAlignment.Stretch;
            // Exposes the transmitter to page script under the name "DataTransmitter"; the page
            // depends on this exact name.
            newBrowser.RegisterHostObjects += (s, e) =>
            {
                e.RegisterHostObject("DataTransmitter", transmitter);
            };
            newBrowser.Address = GetProjectBrowserUrl();

            newBrowser.IsBrowserInitializedChanged += (_, e) =>
            {
                // Events from a browser already replaced by a rebuild are dropped so they are
                // neither reported nor allowed to touch state.
                if (newBrowser != browser || !e.IsBrowserInitialized)
                {
                    return;
                }

                // Make sure we are on the UI thread before handling any render logic here.
                newBrowser.Dispatcher.BeginInvoke(() =>
                {
                    ProjectBrowserAdpAnalytics.Instance.collectBrowserInitializationResult(e);
                });
            };

            newBrowser.BrowserInitializationFailed += (_, e) =>
            {
                if (newBrowser != browser)
                {
                    return;
                }
                // Without this reset a failed start would block every later rebuild, because no
                // FrameLoaded would arrive.
                isRecreatingBrowser = false; // the current rendering process fails, terminate and reset the state.

                // Make sure we are on the UI thread before handling any render logic here.
                newBrowser.Dispatcher.BeginInvoke(() =>
                {
                    ProjectBrowserAdpAnalytics.Instance.collectBrowserInitializationResult(e);
                });
            };

            newBrowser.FrameLoaded += (s, e) =>
            {
                // Subframe loads are ignored; only the main document finishing ends a refresh or a
                // rebuild.
                if (newBrowser != browser || !e.IsMainFrame)
                {
                    return;
                }

                isRefreshing = false;
                isRecreatingBrowser = false; // the current rendering process has finished, terminate and reset the state.
                if (!e.Success)
                {
                    Application.UIApp.ControlledApplication.WriteJournalComment("ProjectBrowser FrameLoaded failed!", false);
                }
            };

            // When the content of the ProjectBrowser is taller than what
            // the current window could accommodate, the scroll bar should appear, and the arrow
            // key should not cause the main Revit view to move underneath.
            newBrowser.SizeChanged += (s, e) =>
            {
                newBrowser.UpdateWindowPos();
                // Marking the event handled keeps the size change from reaching parent elements.
                e.Handled = true;
            };
            // browser is assigned before the events fire, so the newBrowser != browser checks pass
            // for this instance.
            browser = newBrowser;
            m_mainPanel.Children.Add(browser);
            transmitter.SetBrowser(browser);
        }

        /// <summary>
        /// Recreate the WebBrowser
        /// </summary>
        private void RecreateBrowser()
        {
            var oldBrowser = browser;
            if (oldBrowser == null)
            {
                return;
            }

            // Make sure on the UI thread to handle the render logic here.
            oldBrowser.Dispatcher.BeginInvoke(() =>
            {
                // Checked again on the dispatcher because several requests may be queued before
                // the first one runs.
                if (isRecreatingBrowser || browser == null)
                {
                    return;
                }
                isRecreatingBrowser = true;
                isRefreshing = false;

                // close the old browser
                m_mainPanel.Children.Remove(browser);
                browser.CloseBrowser(true);
                // Clearing the field makes Refresh and late events from the closed browser do
                // nothing until CreateBrowser assigns the new one.
                browser = null;

                // Create a new brower.
                // The newly created browser might not display anything if it's created too fast after CloseBrowser().
                // Actually there is a rendering session to serve the request from the old browser (it's asynchronous call
                // to the browser process in Chromium), that rendering might finish at any time, and this new request will
                // disturb it. It's only an impact to UI, so just ignore it for now, and deliver such a loop: user hit
                // refresh button -> render might fail -> hit again -> works.
                CreateBrowser();

                // Update the browser background.
                UpdateBrowserFrameBackground();
            });
        }
    }
}
