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
    }

    public static class ComponentManager
    {
        public static RibbonControl Ribbon { get; set; } = new RibbonControl();

        public static event EventHandler ToolTipOpened;
    }
}
