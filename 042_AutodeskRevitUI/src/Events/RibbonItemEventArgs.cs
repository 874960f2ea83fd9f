using System;

namespace Autodesk.Revit.UI.Events
{
    /// <summary>
    /// Provides information for event raised by ribbon items.
    /// </summary>
    public class RibbonItemEventArgs : EventArgs
    {
    }
}
