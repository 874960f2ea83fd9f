/*
 * Presents an Idling proxy to handlers as pre-event arguments.
 */
using Autodesk.Revit.Proxy.UI.Events;

namespace Autodesk.Revit.UI.Events
{
    /// <summary>
    /// Provides information which about the Idling event.
    /// </summary>
    public class IdlingEventArgs : Autodesk.Revit.DB.Events.RevitAPIPreEventArgs
    {
        internal IdlingEventArgs(object proxy)
            : base(proxy as IdlingEventArgsProxy)
        {
        }

        /// <summary>
        /// Recasts the result of the base getProxy and returns null when that result is not an
        /// Idling proxy.
        /// </summary>
        internal new IdlingEventArgsProxy getProxyAsIdlingEventArgsProxy()
        {
            return (getProxy() as IdlingEventArgsProxy);
        }
    }
}
