// Stand-in for the host API's ApplicationClosing event of the user-interface application
// (Autodesk.Revit.UI.UIControlledApplication.ApplicationClosing and its event args): raised when
// the host is about to close.
using System;
using Autodesk.Revit.UI.Events;

namespace Autodesk.Revit.UI
{
    public partial class UIControlledApplication
    {
        public event EventHandler<ApplicationClosingEventArgs> ApplicationClosing;

        /// <summary>What the host does before it closes.</summary>
        internal void RaiseApplicationClosing() => ApplicationClosing?.Invoke(this, new ApplicationClosingEventArgs());
    }
}

namespace Autodesk.Revit.UI.Events
{
    public class ApplicationClosingEventArgs : Autodesk.Revit.DB.Events.RevitAPIPreEventArgs
    {
    }
}
