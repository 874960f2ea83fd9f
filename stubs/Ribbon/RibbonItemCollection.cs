// Stand-in for the ribbon library's item collection (Autodesk.Windows.RibbonItemCollection).
using System.Collections.ObjectModel;

namespace Autodesk.Windows
{
    public class RibbonItemCollection : ObservableCollection<RibbonItem>
    {
    }
}
