// Stand-in for the host API's ViewActivatedEventArgs.CurrentActiveView (the other half of the
// class is in part 042): the view just activated, the document's active view.
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI.Events
{
    public partial class ViewActivatedEventArgs
    {
        public View CurrentActiveView => Document?.ActiveView;
    }
}
