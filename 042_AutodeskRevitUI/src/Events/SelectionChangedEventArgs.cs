/*
 * Exposes a SelectionChanged proxy to handlers as single-event arguments.
 */
using Autodesk.Revit.Proxy.UI.Events;

namespace Autodesk.Revit.UI.Events
{
    /// <summary>
    /// Provides information about the SelectionChanged event.
    /// </summary>
    public class SelectionChangedEventArgs : Autodesk.Revit.DB.Events.RevitAPISingleEventArgs
    {
        /// <summary>
        /// Built internally. An object of another type reaches the base as null through the
        /// as-cast.
        /// </summary>
        internal SelectionChangedEventArgs(object proxy)
            : base(proxy as SelectionChangedEventArgsProxy)
        {
        }

        internal new SelectionChangedEventArgsProxy getProxyAsSelectionChangedEventArgsProxy()
        {
            return (getProxy() as SelectionChangedEventArgsProxy);
        }

    }
}
