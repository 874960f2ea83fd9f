// Stand-in for the host UI framework's ribbon tab (UIFramework.RvtRibbonTab): the ribbon library's
// tab as the host's ribbon shows it.
namespace UIFramework
{
    public class RvtRibbonTab : Autodesk.Windows.RibbonTab
    {
    }
}
