/*
 * Wraps a MacroUpdated proxy as single-event arguments for handlers.
 */
using Autodesk.Revit.Proxy.UI.Events;

namespace Autodesk.Revit.UI.Events
{
    /// <summary>
    /// Provides information for MacroUpdated event.
    /// </summary>
    public class MacroUpdatedEventArgs : Autodesk.Revit.DB.Events.RevitAPISingleEventArgs
    {
        /// <summary>
        /// The as-cast passes null to the base for any other object type instead of throwing.
        /// </summary>
        internal MacroUpdatedEventArgs(object proxy)
            : base(proxy as MacroUpdatedEventArgsProxy)
        {
        }

        internal new MacroUpdatedEventArgsProxy getProxyAsMacroUpdatedEventArgsProxy()
        {
            return (getProxy() as MacroUpdatedEventArgsProxy);
        }
    }
}
