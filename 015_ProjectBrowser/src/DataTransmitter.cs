/*
 * Bridge between the Project Browser web page and Revit, exposed to COM with no class interface.
 * As an IEventObserver it receives dispatched events in HandleEvent, caches the latest tree,
 * status and tab JSON for the getters, and posts a small JSON notice to the browser. Calls coming
 * the other way (shortcuts, clicks, drag and drop, expand, rename, tab changes) are queued onto
 * the browser's dispatcher and then forwarded to ProjectBrowserDataProvider or posted as
 * WM_COMMAND messages to Revit's main window. SetBrowser must come first, because without a
 * browser both directions do nothing. A small drag state machine, driven by the Revit Idling
 * event, tells the page when a drop has finished.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using System.Runtime.InteropServices;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.DB;
using Autodesk.Revit.Attributes;
using Autodesk.ADPDesktopSDK.Facets;
using Newtonsoft.Json;

using Autodesk.UI.Windows.WebOnDesktop;
using Autodesk.UI.Windows.WebOnDesktop.Controls;

using IdlingEventArgs = Autodesk.Revit.UI.Events.IdlingEventArgs;

namespace ProjectBrowser
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class DataTransmitter : IEventObserver
    {
        /// <summary>
        /// Stays null until SetBrowser runs; while it is null, HandleEvent returns early and
        /// HandleOnMainThread drops every action.
        /// </summary>
        private WebBrowserControl m_browser;
        /// <summary>
        /// Invoked when a new drag starts while the previous one is still in DragStarted;
        /// OnShutdown sets it back to null.
        /// </summary>
        public Action RequestBrowserRecreate { get; set; }
        //Message Id
        public static int ID_PROJECTBROWSER_CONTEXT_MENU_POP = 56543;//PostMessageType.ID_PROJECTBROWSER_CONTEXT_MENU_POP
        /// <summary>
        /// These ids are posted as the wParam of WM_COMMAND by PostMessageToMainWindow.
        /// </summary>
        private static int ID_COPY = 57634;
        private static int ID_PASTE = 33529;
        private static int ID_DELETE = 33246;
        private static int ID_UNDO = 57643;
        private static int ID_REDO = 57644;
        private static int ID_RENAME = 33247;

        /// <summary>
        /// Hold the newest JSON strings from ProjectBrowserChanged and StatusChanged events, and
        /// stay empty until the first one arrives; StatusChanged replaces only the status and tab
        /// caches and leaves the item data as it was.
        /// </summary>
        string m_BrowseritemDataCache = "";
        string m_BrowserTreeStatusCache = "";
        string m_TabInfoCache = "";
        /// <summary>
        /// The state moves Idle to DragStarted in handleBeginDragItem, then to DropHandled once
        /// handleDropItem's queued action runs, then back to Idle in OnRevitIdling when no command
        /// is running.
        /// </summary>
        private enum DropWatch { Idle, DragStarted, DropHandled };
        private DropWatch m_dropWatch = DropWatch.Idle;
        /// <summary>
        /// Keeps Idling from being subscribed more than once across repeated SetBrowser calls.
        /// </summary>
        private bool m_idlingSubscribed;
        private const string projectBrowserComponentName = "Rvt.WebProjectBrowser";
        private const string projectBrowserComponentType = "waypoint";

        /// <summary>
        /// Uses PostMessage, so the command is queued for the main window and the call does not
        /// wait for it; the command id goes in wParam and lParam is zero.
        /// </summary>
        private void PostMessageToMainWindow(int iCmd)
        {
            HandleOnMainThread(() =>
            {
                UIApplication uiApp = Application.UIApp.getUIApplication();
                Autodesk.UI.Windows.Win32Api.PostMessage(
                        uiApp.MainWindowHandle,
                        Autodesk.UI.Windows.WindowMessages.WM_COMMAND, (IntPtr)iCmd, new IntPtr(0)
                    );
            });
        }

        /// <summary>
        /// The key is lowercased first, so "Z" with ctrl and "z" with ctrl both post undo; copy,
        /// paste, undo and redo need ctrl, while contextmenu, delete and f2 are posted regardless
        /// of ctrl. Any other key is ignored.
        /// </summary>
        public void handleShortCut(string key, bool ctrlPressed)
        {
            switch (key.ToLower())
            {
                case "contextmenu"://System.Windows.Forms.Keys.Apps
                    {
                        PostMessageToMainWindow(ID_PROJECTBROWSER_CONTEXT_MENU_POP);
                    }
                    break;
                case "c":
                    if (ctrlPressed)
                    {
                        PostMessageToMainWindow(ID_COPY);
                    }
                    break;
                case "v":
                    if (ctrlPressed)
                    {
                        PostMessageToMainWindow(ID_PASTE);
                    }
                    break;
                case "z":
                    if (ctrlPressed)
                    {
                        PostMessageToMainWindow(ID_UNDO);
                    }
                    break;
                case "y":
                    if (ctrlPressed)
                    {
                        PostMessageToMainWindow(ID_REDO);
                    }
                    break;
                case "delete":
                    {
                        PostMessageToMainWindow(ID_DELETE);
                    }
                    break;
                case "f2":
                    {
                        PostMessageToMainWindow(ID_RENAME);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// A new browser cannot have a drag in progress, so the drop watch resets; Idling is
        /// subscribed only if UIApp already exists.
        /// </summary>
        public void SetBrowser(WebBrowserControl browser)
        {
            m_browser = browser;
            m_dropWatch = DropWatch.Idle;
            if (!m_idlingSubscribed && Application.UIApp != null)
            {
                Application.UIApp.Idling += OnRevitIdling;
                m_idlingSubscribed = true;
            }
        }

        public void OnShutdown(UIControlledApplication app)
        {
            m_dropWatch = DropWatch.Idle;
            if (app != null)
            {
                app.Idling -= OnRevitIdling;
            }
            m_idlingSubscribed = false;
            RequestBrowserRecreate = null;
        }

        /// <summary>
        /// For ProjectBrowserChanged, index 1 is item data, 2 is tree status, 3 is the view-change
        /// flag and 4 is tab info, matching DocumentEventObserver's dispatch order. The large
        /// strings are cached for the getters rather than sent, so the page receives only the event
        /// type and flags.
        /// </summary>
        public void HandleEvent(params object[] parameters)
        {
            // An event with no parameters is ignored.
            if (parameters.GetLength(0) == 0)
            {
                return;
            }
            if (m_browser == null)
            {
                return;
            }
            EventData eventData = new EventData();
            eventData.EventType = parameters[0].ToString();
            switch (eventData.EventType)
            {
                case "ProjectBrowserChanged":
                    m_BrowseritemDataCache = parameters[1].ToString();
                    m_BrowserTreeStatusCache = parameters[2].ToString();
                    m_TabInfoCache = parameters[4].ToString();
                    eventData.IsViewChange = Convert.ToBoolean(parameters[3]);
                    break;
                case "FocusChanged":
                    eventData.IsFocus = Convert.ToBoolean(parameters[1]);
                    break;
                case "ThemeChanged":
                    // Application dispatches the UITheme value itself, and it is converted to its
                    // numeric form here.
                    eventData.Theme = Convert.ToInt16(parameters[1]);
                    break;
                case "StatusChanged":
                    m_BrowserTreeStatusCache = parameters[1].ToString();
                    m_TabInfoCache = parameters[2].ToString();
                    break;
                default:
                    break;
            }
            // Fields that the event did not set serialize with their defaults, false or 0; events
            // without a case, such as DocSavedAs, carry only EventType.
            string message = Newtonsoft.Json.JsonConvert.SerializeObject(eventData);
            m_browser.PostWebMessage(message);
        }

        public string getAllTreeItemData()
        {
            return m_BrowseritemDataCache;
        }

        public string getTreeStatusData()
        {
            return m_BrowserTreeStatusCache;
        }

        public string getTabInfo()
        {
            return m_TabInfoCache;
        }

        /// <summary>
        /// BeginInvoke returns at once and the action runs later on the browser's UI thread, so
        /// callers never see its result or exceptions.
        /// </summary>
        void HandleOnMainThread(Action action)
        {
            if (m_browser != null)
            {
                m_browser.Dispatcher.BeginInvoke(DispatcherPriority.Normal, action);
            }
        }

        public void setJavaScriptCallback(object o)
        {
        }

        private void NotifyDragDropCompleted()
        {
            // A fixed JSON literal that has the same EventType shape the page receives from
            // HandleEvent.
            m_browser?.PostWebMessage("{\"EventType\":\"DropOperationCompleted\"}");
        }

        /// <summary>
        /// Runs on every Idling call but acts only in DropHandled. isCommandRunning starts as true,
        /// so if the check throws the method keeps waiting. Once no command is running, the state
        /// returns to Idle and the page is told the drop is complete, which happens at most once
        /// per drop.
        /// </summary>
        private void OnRevitIdling(object sender, IdlingEventArgs e)
        {
            if (m_dropWatch != DropWatch.DropHandled)
            {
                return;
            }
            bool isCommandRunning = true;
            try
            {
                isCommandRunning = BrowserUtility.AnyActiveCommandRunning();
            }
            catch (Exception)
            {
                // The API depends on BrowserUtilityAddin, which has loading order requirement (Addin_Structural_12),
                // and will throw different exceptions.
            }
            if (!isCommandRunning)
            {
                m_dropWatch = DropWatch.Idle;
                NotifyDragDropCompleted();
            }
        }

        public void handleDropItem(int dropItemIndex)
        {
            HandleOnMainThread(() =>
            {
                try
                {
                    Autodesk.Revit.UI.ProjectBrowserDataProvider.DropTreeItem(dropItemIndex);
                }
                finally
                {
                    // Set in finally so the idle check still notifies the page even if
                    // DropTreeItem throws; because it runs inside the queued action, the state
                    // changes only when the dispatcher runs it.
                    m_dropWatch = DropWatch.DropHandled;
                }
            });
        }

        public void handleBeginDragItem()
        {
            // If the previous drag is still DragStarted, no new drag begins: the state goes to
            // Idle and a browser recreate is requested.
            if (m_dropWatch == DropWatch.DragStarted)
            {
                // by events/ops from other components, or unobserved drag event
                Autodesk.Revit.ApplicationServices.Application.PostInHouseDbgInfo("Project Browser drag did not finish before another drag! "
                    + "Project Browser will be refreshed!", "Alex Sample", "07/01/2026");
                // terminate observer
                m_dropWatch = DropWatch.Idle;
                // reload browser
                RequestBrowserRecreate?.Invoke();
                return;
            }
            // Set synchronously, before the queued BeginDragTreeItem runs; coming from
            // DropHandled, this also stops the pending completion notice for the earlier drop.
            m_dropWatch = DropWatch.DragStarted;
            HandleOnMainThread(() =>
            {
                Autodesk.Revit.UI.ProjectBrowserDataProvider.BeginDragTreeItem();
            });
            return;
        }

        public bool isValidDocument(Document document)
        {
            return document != null && document.IsValidObject;
        }

        public Document getDocument()
        {
            // Returns null when no document is active; it needs UIApp to be set.
            UIDocument activeUIDocument = Application.UIApp.getUIApplication().ActiveUIDocument;
            return activeUIDocument?.Document;
        }

        public void onDoubleClick(int index)
        {
            // The document is captured on the calling thread, and its validity is checked again
            // when the queued action runs, in case it was closed in between.
            Document doc = getDocument();
            HandleOnMainThread(() =>
            {
                if (isValidDocument(doc))
                {
                    Autodesk.Revit.UI.ProjectBrowserDataProvider.OnDoubleClick(doc, index);
                }
            });
        }

        public void rename()
        {
            DoubleClickOptions doubleClickSettings = DoubleClickOptions.GetDoubleClickOptions();
            // Renaming starts only when the Project Browser double-click setting is Rename;
            // otherwise the call does nothing.
            if (doubleClickSettings.GetAction(DoubleClickTarget.ProjectBrowser) == DoubleClickAction.Rename)
            {
                HandleOnMainThread(() =>
                {
                    Autodesk.Revit.UI.ProjectBrowserDataProvider.Rename();
                });
            }
        }

        public void endLabelEdit(int index, string newLabel)
        {
            Document doc = getDocument();
            HandleOnMainThread(() =>
            {
                // here we can manange the cancel case
                if (isValidDocument(doc) && newLabel != null)
                {
                    Autodesk.Revit.UI.ProjectBrowserDataProvider.EndLabelEdit(doc, index, newLabel);
                }
            });
        }

        public void selectBrowserItems(String selectedItems)
        {
            // Expects a JSON array of integers, so "[3,7]" becomes {3, 7}; parsing happens before
            // anything is queued, so malformed input throws to the caller.
            IList<Int32> items = Newtonsoft.Json.JsonConvert.
                    DeserializeObject<IList<Int32>>(selectedItems);

            HandleOnMainThread(() =>
            {
                Autodesk.Revit.UI.ProjectBrowserDataProvider.SelectBrowserItems(items);
            });
        }

        public void expandInSearch(String expandIndexs)
        {
            IList<Int32> indexs = Newtonsoft.Json.JsonConvert.
                    DeserializeObject<IList<Int32>>(expandIndexs);

            Document doc = getDocument();
            HandleOnMainThread(() =>
            {
                if (isValidDocument(doc))
                {
                    Autodesk.Revit.UI.ProjectBrowserDataProvider.ExpandInSearch(doc, indexs);
                }
            });
        }

        public void expandOrCollapse(string expandIndexs, bool expand)
        {
            IList<Int32> indexs = Newtonsoft.Json.JsonConvert.
                    DeserializeObject<IList<Int32>>(expandIndexs);

            Document doc = getDocument();
            HandleOnMainThread(() =>
            {
                if (isValidDocument(doc))
                {
                    Autodesk.Revit.UI.ProjectBrowserDataProvider.ExpandOrCollapse(doc, indexs, expand);
                }
            });
        }

        public void onContextMenu(bool isInSearchMode)
        {
            Document doc = getDocument();
            HandleOnMainThread(() =>
            {
                if (isValidDocument(doc))
                {
                    Autodesk.Revit.UI.ProjectBrowserDataProvider.CreateContextMenu(doc, isInSearchMode);
                }
            });
        }

        public void setFirstVisibleItemIndex(int index, int webTabType = 0)
        {
            Document doc = getDocument();
            HandleOnMainThread(() =>
            {
                // The web tab number is cast and then checked with Enum.IsDefined, so a number
                // with no matching ProjectBrowserTabType is ignored.
                ProjectBrowserTabType revitTabType = (ProjectBrowserTabType)webTabType;
                bool isValidEnum = Enum.IsDefined(typeof(ProjectBrowserTabType), revitTabType);
                if (isValidEnum && isValidDocument(doc))
                {
                    ProjectBrowserTabInfo.GetProjectBrowserTabInfo(doc).
                        SetFirstVisibleItemIndex(doc, index, revitTabType);
                }
            });
        }

        public void collectSearchData(string searchString)
        {
            ProjectBrowserAdpAnalytics.Instance.CollectSearchData(searchString);
        }

        public void setActiveTabType(int webTabType)
        {
            Document doc = getDocument();
            HandleOnMainThread(() =>
            {
                ProjectBrowserDataProvider.SetActiveTab(doc, webTabType);
            });
        }

        public int getCurrentTheme()
        {
            // Falls back to Light when Revit throws an ApplicationException; the result is the
            // same integer form that HandleEvent sends for theme changes.
            UITheme theme = UITheme.Light;
            try
            {
                theme = UIThemeManager.CurrentTheme;
            }
            catch (Autodesk.Revit.Exceptions.ApplicationException e)
            {
                UIFrameworkServices.JournalService.
                    outputComment("Failed to GetCurrentTheme: " + e.Message);
            }
            return (int)theme;
        }

        public string getLanguage()
        {
            return Application.Language;
        }

        public bool isTabEnabled()
        {
            return ProjectBrowserDataProvider.IsTabEnable();
        }

        public void writeJournalComments(string key, string value)
        {
            UIControlledApplication uiControlledApplication = Application.UIApp;
            // The add-in id comes from this instance's Id, so each DataTransmitter reports under
            // its own GUID.
            AddInId addInId = new AddInId(Id);

            // Nothing is sent when the key or the value is null or empty.
            if (uiControlledApplication.ControlledApplication == null || addInId == null ||
                string.IsNullOrEmpty(key) || string.IsNullOrEmpty(value))
            {
                return;
            }

            try
            {
                // Builds a feature-usage record across the listed scopes; a single component
                // attribute carries the key/value pair.
                Core coreData = new Core
                {
                    Scope = Core.ScopeEnum.AR | Core.ScopeEnum.EM | Core.ScopeEnum.ST | Core.ScopeEnum.MEEE,
                    Type = Core.TypeEnum.FEATURE_USAGE
                };
                Component component = coreData.Facet<Component>() as Component;
                component.ComponentName = projectBrowserComponentName;
                component.ComponentType = projectBrowserComponentType;
                component.SetComponentAttribute(key, value);
                uiControlledApplication.ControlledApplication.SendAdpData(addInId, coreData);
            }
            catch (Exception e)
            {
                // A failure to build or send the record is written to the journal and is not
                // rethrown.
                uiControlledApplication.ControlledApplication.WriteJournalComment(
                    $"Collect Project Browser ADP analytical data failed: {e.Message}", true);
            }

            return;
        }

        /// <summary>
        /// EventEmitterDataTransmitter do NOT need Guid to identify it uniquely.
        /// But we use guid to call removeObserver to remove all EventToJavaScriptObserver
        /// </summary>
        public Guid Id { get; } = Guid.NewGuid();
    }
}
