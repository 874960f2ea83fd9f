// Stand-in for the host's project browser data (Autodesk.Revit.UI.ProjectBrowserDataProvider, not
// public, and the public ProjectBrowserItemInfo, ProjectBrowserTabInfo, DoubleClickOptions): the
// host builds the browser tree of a document from its views (the root, a heading per view type,
// the views by name), keeps per document what is selected, expanded, being renamed and the
// scroll position of each tab, and carries out what the user does in the browser: selecting
// (which selects the views in the document), renaming a view, activating a view by double-click,
// expanding, dragging. Each change raises ProjectBrowserDataChanged (a status change when only
// the tree's state changed). BrowserUtility tells whether a command is running.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI.Events;

namespace Autodesk.Revit.UI
{
    public enum ProjectBrowserTabType { Views = 0, Families = 1, Sheets = 2 }

    public enum DoubleClickTarget { Family, ProjectBrowser, Sketch, View, Component }

    public enum DoubleClickAction { DoNothing, Rename, ExpandCollapse, OpenView, Edit }

    public class DoubleClickOptions
    {
        private static readonly DoubleClickOptions s_options = new DoubleClickOptions();
        private readonly Dictionary<DoubleClickTarget, DoubleClickAction> m_actions = new Dictionary<DoubleClickTarget, DoubleClickAction>();

        public static DoubleClickOptions GetDoubleClickOptions() => s_options;

        public DoubleClickAction GetAction(DoubleClickTarget target) =>
            m_actions.TryGetValue(target, out DoubleClickAction action) ? action : DoubleClickAction.DoNothing;

        public void SetAction(DoubleClickTarget target, DoubleClickAction action) => m_actions[target] = action;
    }

    public class ProjectBrowserItemInfo
    {
        internal ProjectBrowserItemInfo(ProjectBrowserDataProvider.BrowserState state, int index, string key, string name, int itemType, int parentIndex, View view)
        {
            m_state = state; m_index = index; Key = key; m_name = name; m_itemType = itemType; m_parentIndex = parentIndex; View = view;
        }

        private readonly ProjectBrowserDataProvider.BrowserState m_state;
        private readonly int m_index;
        private readonly string m_name;
        private readonly int m_itemType;
        private readonly int m_parentIndex;
        /// <summary>What identifies the item when the tree is rebuilt ("v:id" for a view, "g:type" for a heading).</summary>
        internal string Key { get; }
        internal View View { get; }

        public string GetName() => m_name;
        public int GetIndex() => m_index;
        /// <summary>0 the root, 1 a heading, 2 a view.</summary>
        public int GetItemType() => m_itemType;
        public int GetParentIndex() => m_parentIndex;
        /// <summary>1 for the active view, otherwise 0.</summary>
        public int GetStateImgIndex(Document document) => View != null && document.ActiveView?.Id == View.Id ? 1 : 0;
        public int GetTypeForImage(Document document) => View != null ? (int)View.ViewType : -1;
        public bool CanExpandByDoubleClick() => View == null;
        public bool IsEdited(Document document) => m_state.Editing == Key;
    }

    public class ProjectBrowserTabInfo
    {
        private readonly ProjectBrowserDataProvider.BrowserState m_state;

        private ProjectBrowserTabInfo(ProjectBrowserDataProvider.BrowserState state) { m_state = state; }

        public static ProjectBrowserTabInfo GetProjectBrowserTabInfo(Document document) => new ProjectBrowserTabInfo(ProjectBrowserDataProvider.StateOf(document));

        public ProjectBrowserTabType ActiveTabType => m_state.ActiveTab;

        public IList<ProjectBrowserTabType> GetVisibleTabTypes(Document document) => Enum.GetValues(typeof(ProjectBrowserTabType)).Cast<ProjectBrowserTabType>().ToList();

        public int GetFirstVisibleItemIndex(Document document, ProjectBrowserTabType tab) => m_state.FirstVisible.TryGetValue(tab, out int index) ? index : 0;

        public void SetFirstVisibleItemIndex(Document document, int index, ProjectBrowserTabType tab) => m_state.FirstVisible[tab] = index;
    }

    internal static class ProjectBrowserDataProvider
    {
        internal class BrowserState
        {
            internal List<ProjectBrowserItemInfo> Items = new List<ProjectBrowserItemInfo>();
            internal readonly HashSet<string> Selected = new HashSet<string>();
            internal readonly HashSet<string> Expanded = new HashSet<string> { "root" };
            internal readonly HashSet<string> ExpandedInSearch = new HashSet<string>();
            internal readonly Dictionary<ProjectBrowserTabType, int> FirstVisible = new Dictionary<ProjectBrowserTabType, int>();
            internal ProjectBrowserTabType ActiveTab = ProjectBrowserTabType.Views;
            internal bool Dirty = true;
            internal string Editing;
            internal List<string> Dragged = new List<string>();
            internal string DropTarget;
            /// <summary>The items the last context menu was opened for.</summary>
            internal List<string> ContextMenuItems;
        }

        private static readonly ConditionalWeakTable<Document, BrowserState> s_states = new ConditionalWeakTable<Document, BrowserState>();

        /// <summary>Whether the add-in's browser replaces the host's (the host's setting).</summary>
        internal static bool AddinBrowserEnabled = true;
        /// <summary>Whether the browser tabs are shown (the host's setting).</summary>
        internal static bool TabsEnabled = false;
        /// <summary>Whether the browser is to follow the changes (it is shown).</summary>
        internal static bool RefreshEnabled = true;

        internal static BrowserState StateOf(Document document) => s_states.GetValue(document, d => new BrowserState());

        private static Document ActiveDocument => Autodesk.Revit.ApplicationServices.Application.Current?.ActiveUIDocumentOfSession?.Document;

        public static bool IsAddinPBEnable() => AddinBrowserEnabled;
        public static bool IsTabEnable() => TabsEnabled;
        public static bool ShouldRefreshProjectBrowser() => RefreshEnabled;
        public static bool IsBrowserDataClean(Document document) => !StateOf(document).Dirty;

        /// <summary>Builds the tree again from the document's views; false for a closed document.</summary>
        public static bool UpdateBrowserData(Document document)
        {
            if (document == null || !document.IsValidObject)
                return false;
            BrowserState state = StateOf(document);
            var items = new List<ProjectBrowserItemInfo> { new ProjectBrowserItemInfo(state, 0, "root", "Views (all)", 0, -1, null) };
            foreach (var group in new FilteredElementCollector(document).OfClass(typeof(View)).Cast<View>().Where(v => !v.IsTemplate).GroupBy(v => v.ViewType).OrderBy(g => g.Key.ToString()))
            {
                int heading = items.Count;
                items.Add(new ProjectBrowserItemInfo(state, heading, "g:" + group.Key, group.Key.ToString(), 1, 0, null));
                foreach (View view in group.OrderBy(v => v.Name, StringComparer.OrdinalIgnoreCase))
                    items.Add(new ProjectBrowserItemInfo(state, items.Count, "v:" + view.Id.Value, view.Name, 2, heading, view));
            }
            state.Items = items;
            state.Dirty = false;
            return true;
        }

        public static IList<ProjectBrowserItemInfo> GetAllBrowserItems(Document document) => StateOf(document).Items;

        private static IList<int> IndexesOf(BrowserState state, HashSet<string> keys) =>
            state.Items.Where(i => keys.Contains(i.Key)).Select(i => i.GetIndex()).ToList();

        private static ProjectBrowserItemInfo ItemAt(BrowserState state, int index) =>
            index >= 0 && index < state.Items.Count ? state.Items[index] : null;

        public static IList<int> GetAllSelectedItemsIndex(Document document) => IndexesOf(StateOf(document), StateOf(document).Selected);
        public static IList<int> GetAllExpandedItemsIndex(Document document) => IndexesOf(StateOf(document), StateOf(document).Expanded);
        public static IList<int> GetAllExpandedItemsIndexInSearch(Document document) => IndexesOf(StateOf(document), StateOf(document).ExpandedInSearch);
        public static IList<int> GetAllActiveItemsIndex(Document document) =>
            StateOf(document).Items.Where(i => i.View != null && i.View.Id == document.ActiveView?.Id).Select(i => i.GetIndex()).ToList();

        /// <summary>Selects the items in the active document's browser and their views in the document.</summary>
        public static void SelectBrowserItems(IList<int> indexes)
        {
            Document document = ActiveDocument;
            if (document == null)
                return;
            BrowserState state = StateOf(document);
            state.Selected.Clear();
            foreach (int index in indexes)
                if (ItemAt(state, index) is ProjectBrowserItemInfo item)
                    state.Selected.Add(item.Key);
            document.SelectedIds.Clear();
            document.SelectedIds.AddRange(state.Items.Where(i => i.View != null && state.Selected.Contains(i.Key)).Select(i => i.View.Id));
            Changed(document, statusOnly: true, shouldScroll: false);
        }

        /// <summary>Starts renaming the one selected view of the active document.</summary>
        public static void Rename()
        {
            Document document = ActiveDocument;
            if (document == null)
                return;
            BrowserState state = StateOf(document);
            if (state.Selected.Count != 1 || !state.Selected.First().StartsWith("v:"))
                return;
            state.Editing = state.Selected.First();
            Changed(document, statusOnly: true, shouldScroll: true);
        }

        /// <summary>Ends renaming: the view takes the new name unless it is empty or another view's.</summary>
        public static void EndLabelEdit(Document document, int index, string newLabel)
        {
            BrowserState state = StateOf(document);
            ProjectBrowserItemInfo item = ItemAt(state, index);
            state.Editing = null;
            if (item?.View != null && !string.IsNullOrWhiteSpace(newLabel) && newLabel != item.View.Name
                && !new FilteredElementCollector(document).OfClass(typeof(View)).Any(v => v.Name == newLabel))
            {
                using (var transaction = new Transaction(document, "Rename View"))
                {
                    transaction.Start();
                    item.View.Name = newLabel;
                    document.NoteModified(item.View.Id);
                    transaction.Commit();
                }
                state.Dirty = true;
                Changed(document, statusOnly: false, shouldScroll: true);
                return;
            }
            Changed(document, statusOnly: true, shouldScroll: false);
        }

        /// <summary>A view opens (becomes the active view); a heading expands or collapses.</summary>
        public static void OnDoubleClick(Document document, int index)
        {
            BrowserState state = StateOf(document);
            ProjectBrowserItemInfo item = ItemAt(state, index);
            if (item == null)
                return;
            if (item.View == null)
            {
                ExpandOrCollapse(document, new[] { index }, !state.Expanded.Contains(item.Key));
                return;
            }
            View previous = document.ActiveView;
            document.ActiveView = item.View;
            Autodesk.Revit.ApplicationServices.Application.Current?.RaiseViewActivated(document, previous);
            Changed(document, statusOnly: true, shouldScroll: false);
        }

        public static void ExpandOrCollapse(Document document, IList<int> indexes, bool expand)
        {
            BrowserState state = StateOf(document);
            foreach (int index in indexes)
                if (ItemAt(state, index) is ProjectBrowserItemInfo item)
                {
                    if (expand) state.Expanded.Add(item.Key); else state.Expanded.Remove(item.Key);
                }
            Changed(document, statusOnly: true, shouldScroll: false);
        }

        public static void ExpandInSearch(Document document, IList<int> indexes)
        {
            BrowserState state = StateOf(document);
            foreach (int index in indexes)
                if (ItemAt(state, index) is ProjectBrowserItemInfo item)
                    state.ExpandedInSearch.Add(item.Key);
            Changed(document, statusOnly: true, shouldScroll: false);
        }

        public static void CreateContextMenu(Document document, bool isInSearchMode)
        {
            BrowserState state = StateOf(document);
            state.ContextMenuItems = state.Items.Where(i => state.Selected.Contains(i.Key)).Select(i => i.GetName()).ToList();
        }

        public static void SetActiveTab(Document document, int tabType)
        {
            if (document == null || !Enum.IsDefined(typeof(ProjectBrowserTabType), tabType))
                return;
            StateOf(document).ActiveTab = (ProjectBrowserTabType)tabType;
            Changed(document, statusOnly: true, shouldScroll: true);
        }

        public static void BeginDragTreeItem()
        {
            Document document = ActiveDocument;
            if (document != null)
                StateOf(document).Dragged = StateOf(document).Selected.ToList();
        }

        public static void DropTreeItem(int index)
        {
            Document document = ActiveDocument;
            if (document == null)
                return;
            BrowserState state = StateOf(document);
            state.DropTarget = ItemAt(state, index)?.Key;
            state.Dragged.Clear();
        }

        private static void Changed(Document document, bool statusOnly, bool shouldScroll) =>
            Autodesk.Revit.ApplicationServices.Application.Current?.RaiseProjectBrowserDataChanged(document, statusOnly, shouldScroll);
    }

    /// <summary>Whether the host is running a command (one of the add-in command bindings).</summary>
    public static class BrowserUtility
    {
        internal static int RunningCommands;

        public static bool AnyActiveCommandRunning() => RunningCommands > 0;
    }
}

namespace Autodesk.Revit.DB.Events
{
    public class ProjectBrowserDataChangedEventArgs : RevitAPIEventArgs
    {
        internal ProjectBrowserDataChangedEventArgs(Document document, bool isStatusChanged, bool shouldScroll)
        {
            Document = document; IsStatusChanged = isStatusChanged; ShouldScroll = shouldScroll;
        }

        public Document Document { get; }
        /// <summary>Only the tree's state (selection, expansion, renaming) changed, not its items.</summary>
        public bool IsStatusChanged { get; }
        public bool ShouldScroll { get; }
    }
}

namespace Autodesk.Revit.ApplicationServices
{
    public partial class Application
    {
        /// <summary>The document active in the session's user interface (every UIApplication of the session sees it).</summary>
        internal Autodesk.Revit.UI.UIDocument ActiveUIDocumentOfSession { get; set; }

        internal event EventHandler<ViewActivatedEventArgs> ViewActivated;
        internal event EventHandler<ProjectBrowserDataChangedEventArgs> ProjectBrowserDataChanged;

        /// <summary>The user interface activated a view of the document (a failing handler is journaled).</summary>
        internal void RaiseViewActivated(Document document, View previous) =>
            Raise(ViewActivated, new ViewActivatedEventArgs(new Autodesk.Revit.Proxy.UI.Events.ViewActivatedEventArgsProxy(document)) { PreviousActiveView = previous });

        internal void RaiseProjectBrowserDataChanged(Document document, bool statusOnly, bool shouldScroll) =>
            Raise(ProjectBrowserDataChanged, new ProjectBrowserDataChangedEventArgs(document, statusOnly, shouldScroll));
    }

    public partial class ControlledApplication
    {
        public event EventHandler<ProjectBrowserDataChangedEventArgs> ProjectBrowserDataChanged
        {
            add => Application.ProjectBrowserDataChanged += value;
            remove => Application.ProjectBrowserDataChanged -= value;
        }

        public void SendAdpData(AddInId addInId, Autodesk.ADPDesktopSDK.Facets.Core core) => Application.SendAdpData(core);
    }
}
