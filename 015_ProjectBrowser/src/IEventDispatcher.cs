/*
 * Declares one operation that dispatches an event with any number of untyped arguments.
 */
using Autodesk.Revit.UI;
using Autodesk.UI.Windows.WebOnDesktop.Controls;
using System.Windows.Threading;

namespace ProjectBrowser
{
    public interface IEventDispatcher
    {
        void DispatchEvent(params object[] parameters);
    }
}
