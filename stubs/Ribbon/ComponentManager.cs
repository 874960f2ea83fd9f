// Stand-in for the ribbon library's ComponentManager (Autodesk.Windows): the application's ribbon
// (its tabs) and the tooltip-opened event of its controls.
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Autodesk.Windows
{
    public class RibbonControl
    {
        public ObservableCollection<RibbonTab> Tabs { get; } = new ObservableCollection<RibbonTab>();

        public RibbonTab FindTab(string id) => Tabs.FirstOrDefault(t => t.Id == id);

        /// <summary>The item with the id in the panels of the tabs (of the active tab only: the first visible one).</summary>
        public RibbonItem FindItem(string id, bool searchActiveTabOnly)
        {
            var tabs = searchActiveTabOnly ? Tabs.Where(t => t.IsVisible).Take(1) : Tabs;
            foreach (RibbonTab tab in tabs)
                foreach (RibbonPanel panel in tab.Panels)
                    if (panel.Source != null)
                    {
                        RibbonItem found = Find(panel.Source.Items, id);
                        if (found != null)
                            return found;
                    }
            return null;
        }

        private static RibbonItem Find(System.Collections.Generic.IEnumerable<RibbonItem> items, string id)
        {
            foreach (RibbonItem item in items)
            {
                if (item.Id == id)
                    return item;
                RibbonItem inner = item is RibbonRowPanel row ? Find(row.Items, id)
                    : item is RibbonListButton list ? Find(list.Items, id) : null;
                if (inner != null)
                    return inner;
            }
            return null;
        }
    }

    public static class ComponentManager
    {
        public static RibbonControl Ribbon { get; set; } = new RibbonControl();

        public static event EventHandler ToolTipOpened;
    }
}
