// Stand-in for the host API's UIApplication.ViewActivated: raised in every view of the session
// when the user interface activates a view (the session's event, as UIControlledApplication's).
using System;
using Autodesk.Revit.UI.Events;

namespace Autodesk.Revit.UI
{
    public partial class UIApplication
    {
        public event EventHandler<ViewActivatedEventArgs> ViewActivated
        {
            add => Application.ViewActivated += value;
            remove => Application.ViewActivated -= value;
        }
    }
}
