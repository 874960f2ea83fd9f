// Stand-in for the ribbon library's menu item (Autodesk.Windows.RibbonMenuItem): a command item of
// a menu, with its sub-items.
namespace Autodesk.Windows
{
    public class RibbonMenuItem : RibbonCommandItem
    {
        public RibbonItemCollection Items { get; } = new RibbonItemCollection();
    }
}
