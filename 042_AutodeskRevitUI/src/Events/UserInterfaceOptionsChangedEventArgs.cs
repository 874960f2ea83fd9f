/*
 * Internal single-event arguments that wrap a user interface options proxy. Construction and typed
 * proxy access are both internal, and the getter recasts whatever the base getProxy returns,
 * giving null on a type mismatch.
 */
using Autodesk.Revit.Proxy.UI.Events;

namespace Autodesk.Revit.UI.Events
{
    /// <summary>
    /// Provides information for event of the user interface options changing.
    /// </summary>
    internal class UserInterfaceOptionsChangedEventArgs : Autodesk.Revit.DB.Events.RevitAPISingleEventArgs
    {
        internal UserInterfaceOptionsChangedEventArgs(object proxy)
            : base(proxy as UserInterfaceOptionsChangedEventArgsProxy)
        {
        }

        internal new UserInterfaceOptionsChangedEventArgsProxy getProxyAsUserInterfaceOptionsChangedEventArgsProxy()
        {
            return (getProxy() as UserInterfaceOptionsChangedEventArgsProxy);
        }
    }
}
