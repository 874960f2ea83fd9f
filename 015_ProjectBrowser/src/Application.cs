/*
 * Revit external application that hosts the web Project Browser as a dockable pane and wires Revit
 * events to it. OnStartup stores the UI application in the static UIApp, creates the frame,
 * registers it under the built-in view browser pane id, subscribes to theme and pane visibility
 * changes, and attaches a DocumentEventObserver that feeds the shared EventDispatcher. Theme
 * changes are dispatched through that dispatcher, and showing the pane triggers a frame refresh.
 * OnShutdown removes the subscriptions, notifies the frame and clears UIApp, so code reading UIApp
 * afterwards sees null.
 */
using System;
using System.Windows.Threading;
using System.Windows.Controls;
using System.Windows.Interop;

using Autodesk.UI.Windows.WebOnDesktop;
using Autodesk.UI.Windows.WebOnDesktop.Controls;

using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using GuidEnum = Autodesk.Revit.DB.GuidEnum;
using Autodesk.ADPDesktopSDK;
using Autodesk.ADPDesktopSDK.Facets;
using UserInterfaceUtility.Framework.Locale;

namespace ProjectBrowser
{
    public class Application : IExternalApplication
    {
        /// <summary>
        /// Created on the first RegisterDocumentEventObserver call and reused after that, so
        /// repeated registration never attaches its handlers twice.
        /// </summary>
        DocumentEventObserver docEventObserver;
        ProjectBrowserFrame browserFrame;

        /// <summary>
        /// Static so that DataTransmitter and DocumentEventObserver can reach the Revit UI
        /// application; it is set in OnStartup and is null before startup and after shutdown.
        /// </summary>
        public static UIControlledApplication UIApp { get; protected set; }

        public static string Language { get; protected set; }

        public Autodesk.Revit.UI.Result OnShutdown(UIControlledApplication uiApplication)
        {
            UnRegisterDocumentEventObserver(uiApplication);
            uiApplication.ThemeChanged -= ThemeChanged;
            uiApplication.DockableFrameVisibilityChanged -= DockableFrameVisibleChanged;
            // notify close event
            browserFrame?.OnShutdown(uiApplication);
            // Cleared after the frame is notified; once null, DataTransmitter.SetBrowser no longer
            // subscribes to Idling.
            UIApp = null;
            return Autodesk.Revit.UI.Result.Succeeded;
        }

        public Autodesk.Revit.UI.Result OnStartup(UIControlledApplication uiApplication)
        {
            UIApp = uiApplication;
            browserFrame = new ProjectBrowserFrame(uiApplication);
            // Analytics receive the UI application only once Revit reports that initialization has
            // finished.
            uiApplication.ControlledApplication.ApplicationInitialized += AppInitializedHandler;
            // The pane id reuses the built-in ViewBrowser GUID, which is the same GUID that
            // DockableFrameVisibleChanged compares against.
            uiApplication.RegisterDockablePane(new Autodesk.Revit.UI.DockablePaneId(DockablePanes.BuiltInDockablePanes.ViewBrowser.Guid), "Project Browser", browserFrame);
            uiApplication.ThemeChanged += ThemeChanged;
            uiApplication.DockableFrameVisibilityChanged += DockableFrameVisibleChanged;
            // Must run after UIApp is assigned above, because it reads the language through UIApp.
            Language = LocaleHelper.convertLanguage(UIApp.ControlledApplication.Language.ToString());

            RegisterDocumentEventObserver(uiApplication);
            return Autodesk.Revit.UI.Result.Succeeded;
        }

        private void RegisterDocumentEventObserver(UIControlledApplication application)
        {
            if (docEventObserver == null)
            {
                docEventObserver = new DocumentEventObserver(EventDispatcher.Instance);
                docEventObserver.RegisterEventHandlers(application);
            }
        }

        private void UnRegisterDocumentEventObserver(UIControlledApplication application)
        {
            docEventObserver?.UnRegisterEventHandlers(application);
        }

        public void ThemeChanged(object sender, ThemeChangedEventArgs args)
        {
            try
            {
                // Reading the theme inside the try means a failure is written to the journal
                // instead of escaping the event handler.
                UITheme theme = UIThemeManager.CurrentTheme;
                // update frame background since it does not follow the theme change in other sample app
                browserFrame.UpdateBrowserFrameBackground();
                // notify web browser
                EventDispatcher.Instance?.DispatchEvent(EventConstants.themeChanged, theme);
            }
            catch (Exception e)
            {
                // Any exception from the frame update or the dispatch also lands here, not only a
                // failure to read the theme.
                UIFrameworkServices.JournalService.
                    outputComment("Failed to GetCurrentTheme: " + e.Message);
            }
        }


        private void DockableFrameVisibleChanged(object sender, DockableFrameVisibilityChangedEventArgs e)
        {
            if (!Autodesk.Revit.UI.ProjectBrowserDataProvider.IsAddinPBEnable())
            {
                return;
            }
            // Refreshes only when a pane is being shown, not hidden, and only when that pane is
            // the Project Browser.
            if (!e.DockableFrameShown || ((GuidEnum)e.PaneId).Guid != DockablePanes.BuiltInDockablePanes.ViewBrowser.Guid)
            {
                return;
            }
            // the web browser does not refresh data if the dockable frame hide
            browserFrame.Refresh();
        }

        private void AppInitializedHandler(object send, ApplicationInitializedEventArgs evtArgs)
        {
            // Hands UIApp to the analytics singleton that DataTransmitter.collectSearchData later
            // uses.
            ProjectBrowserAdpAnalytics.Instance.SetApplication(UIApp);
        }
    }
}
