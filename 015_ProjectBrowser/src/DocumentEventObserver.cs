using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.Exceptions;

using Document = Autodesk.Revit.DB.Document;

namespace ProjectBrowser
{
    /// <summary>
    /// Turns Revit document, view and focus events into EventDispatcher events that carry
    /// serialized tree, status and tab JSON.
    /// </summary>
    public sealed class DocumentEventObserver
    {
        private readonly IEventDispatcher eventDispatcher;

        public DocumentEventObserver(IEventDispatcher eventDispatcher)
        {
            this.eventDispatcher = eventDispatcher;
        }


        public void RegisterEventHandlers(UIControlledApplication uiApplication)
        {
            if (uiApplication != null)
            {
                uiApplication.ViewActivated += ViewActivated;
                uiApplication.DockableFrameFocusChanged += DockableFrameFocusChanged;
            }

            // The uiApplication guard above does not cover this line, so a null argument would
            // throw here.
            ControlledApplication application = uiApplication.ControlledApplication;

            if (application != null)
            {
                application.DocumentSavedAs += DocumentSavedAs;
                application.ProjectBrowserDataChanged += ProjectBrowserDataChanged;
            }
        }

        public void UnRegisterEventHandlers(UIControlledApplication uiApplication)
        {
            // Only the UI handlers are removed here. DocumentSavedAs and ProjectBrowserDataChanged
            // stay attached on the ControlledApplication.
            if (uiApplication != null)
            {
                uiApplication.ViewActivated -= ViewActivated;
                uiApplication.DockableFrameFocusChanged -= DockableFrameFocusChanged;
            }
        }

        private string GetAllBrowserItemData(Document document)
        {
            IList<ProjectBrowserItemInfo> items = ProjectBrowserDataProvider.GetAllBrowserItems(document);

            List<TreeItemData> allItemData = new List<TreeItemData>();

            // serialize the list of all items to the string
            for (Int32 index = 0; index < items.Count; index++)
            {
                TreeItemData treeItem = new TreeItemData();
                treeItem.TreeItemTitle = items[index].GetName();
                treeItem.TreeItemId = items[index].GetIndex();
                treeItem.TreeItemType = items[index].GetItemType();
                treeItem.ParentOrOtherData = items[index].GetParentIndex();
                treeItem.StateImageIdx = items[index].GetStateImgIndex(document);
                treeItem.TypeForImage = items[index].GetTypeForImage(document);
                treeItem.CanExpandByDoubleClick = items[index].CanExpandByDoubleClick();
                treeItem.isEdited = items[index].IsEdited(document);
                allItemData.Add(treeItem);
            }
            return Newtonsoft.Json.JsonConvert.SerializeObject(allItemData);
        }

        private string GetBrowserItemTreeStatus(Document document, bool shouldScroll)
        {
            TreeStatus treeStatus = new TreeStatus();
            treeStatus.selections = new List<Int32>(ProjectBrowserDataProvider.
                    GetAllSelectedItemsIndex(document));
            treeStatus.ActiveItems = new List<Int32>(ProjectBrowserDataProvider.
                    GetAllActiveItemsIndex(document));
            treeStatus.ExpandedItems = new List<Int32>(ProjectBrowserDataProvider.
                    GetAllExpandedItemsIndex(document));
            treeStatus.ExpandedItemsInSearch = new List<Int32>(ProjectBrowserDataProvider.
                GetAllExpandedItemsIndexInSearch(document));
            treeStatus.ShouldScroll = shouldScroll;
            ProjectBrowserTabInfo tabInfo = ProjectBrowserTabInfo.GetProjectBrowserTabInfo(document);
            ProjectBrowserTabType activeTab = tabInfo.ActiveTabType;
            // -1 tells the page not to scroll. Otherwise it gets the first visible row of the
            // active tab.
            treeStatus.FirstVisibleIndex = shouldScroll ? tabInfo.GetFirstVisibleItemIndex(document, activeTab) : -1;
            return Newtonsoft.Json.JsonConvert.SerializeObject(treeStatus);
        }

        private string GetTabInfo(Document doc)
        {
            if (!ProjectBrowserDataProvider.IsTabEnable())
            {
                // Empty string when tabs are disabled; the page receives it through getTabInfo.
                return string.Empty;
            }
            TabInfo tabInfo = new TabInfo();//create TabInfo object to serialize it to string
            ProjectBrowserTabInfo revitTabInfo = ProjectBrowserTabInfo.GetProjectBrowserTabInfo(doc);
            tabInfo.ActiveTabType = (int)revitTabInfo.ActiveTabType;
            IEnumerable<ProjectBrowserTabType> revitVisibleTabs = revitTabInfo.GetVisibleTabTypes(doc);
            tabInfo.VisibleTabTypes = revitVisibleTabs.Select(visType => (int)visType).ToList();
            // FirstVisIndexes lines up with VisibleTabTypes by position, one entry per visible
            // tab.
            tabInfo.FirstVisIndexes = revitVisibleTabs.Select(tabType => revitTabInfo.
                            GetFirstVisibleItemIndex(doc, tabType)).ToList();
            return Newtonsoft.Json.JsonConvert.SerializeObject(tabInfo);
        }

        private void getBrowserDataToDispatch(Document doc, bool shouldScroll, bool isViewDocChange)
        {
            // addin PB enabled check, min version PB is a special and refresh is not sync with active document
            if (!ProjectBrowserDataProvider.IsAddinPBEnable())
            {
                return;
            }

            // check whether need re-fatch browser data
            if (!ProjectBrowserDataProvider.ShouldRefreshProjectBrowser() && !isViewDocChange)
            {
                return;
            }

            // fetch browser data from Revit
            if (ProjectBrowserDataProvider.UpdateBrowserData(doc))
            {
                eventDispatcher?.DispatchEvent(EventConstants.dataChanged, GetAllBrowserItemData(doc),
                    GetBrowserItemTreeStatus(doc, shouldScroll), isViewDocChange, GetTabInfo(doc));
            }
        }

        private void ViewActivated(object sender, ViewActivatedEventArgs e)
        {
            // addin PB enabled check, min version PB is a special and refresh is not sync with active document
            if (!ProjectBrowserDataProvider.IsAddinPBEnable())
            {
                return;
            }

            View currentView = e.CurrentActiveView;
            if (currentView == null)
            {
                return;
            }

            View previousView = e.PreviousActiveView;

            // The ProjectBrowse may need refresh when switch between views in same document only
            // if it is a view for different document, which means the document is switch to another document, 
            // and we need re-init browser data
            // if it is a null view, we should not get data since there is no document
            Document previousDocument = previousView == null ? null : previousView.Document;
            // Only a document change triggers a full reload; switching between views of the same
            // document relies on ProjectBrowserDataChanged instead. A null previous view counts as
            // a change.
            if (!currentView.Document.Equals(previousDocument))
            {
                getBrowserDataToDispatch(currentView.Document, shouldScroll: true, isViewDocChange: true);
            }
        }
        
        private void DockableFrameFocusChanged(object sender, DockableFrameFocusChangedEventArgs e)
        {
            if (!ProjectBrowserDataProvider.IsAddinPBEnable())
            {
                return;
            }
            eventDispatcher?.DispatchEvent(EventConstants.focusChanged, e.FocusGained);
        }

        public bool isValidDocument(Document document)
        {
            return document != null && document.IsValidObject;
        }

        public Document getDocument()
        {
            UIDocument activeUIDocument = Application.UIApp.getUIApplication().ActiveUIDocument;
            return activeUIDocument?.Document;
        }       

        private void DocumentSavedAs(object sender, DocumentSavedAsEventArgs e)
        {
            if (!ProjectBrowserDataProvider.IsAddinPBEnable())
            {
                return;
            }
            eventDispatcher?.DispatchEvent(EventConstants.docSavedAs);
        }

        void ProjectBrowserDataChanged(object sender, ProjectBrowserDataChangedEventArgs e)
        {
            if (!ProjectBrowserDataProvider.IsAddinPBEnable() || !ProjectBrowserDataProvider.ShouldRefreshProjectBrowser())
            {
                return;
            }

            Document doc = getDocument();
            if (!isValidDocument(doc))
            {
                return;
            }

            // The Tree has not been init, are is empty, we need to update data since it is also CLEAN.
            // Also, if the Active View in browser is not update to active view in Revit, a bunch of delayed
            // event is triggered to add the case complicated.
            // These edge cases make browser data not correctly update.
            if (!ProjectBrowserDataProvider.IsBrowserDataClean(doc))
            {
                ProjectBrowserDataProvider.UpdateBrowserData(doc);
            }

            // A status-only change skips re-serializing the whole item list.
            if (!e.IsStatusChanged)
            {
                // we need update tree data while updating status data in Revit side
                eventDispatcher?.DispatchEvent(EventConstants.dataChanged, GetAllBrowserItemData(doc), 
                    GetBrowserItemTreeStatus(doc, e.ShouldScroll), false, GetTabInfo(doc));
            }
            else
            {
                eventDispatcher?.DispatchEvent(EventConstants.statusChanged,
                    GetBrowserItemTreeStatus(doc, e.ShouldScroll), GetTabInfo(doc));
            }
        }
    }
}
