/*
 * Internal single-event arguments around a recent-pin-status proxy, built inside this assembly
 * from an untyped object that the constructor casts with as.
 */
using Autodesk.Revit.Proxy.UI.Events;

namespace Autodesk.Revit.UI.Events
{
    internal class RecentPinStatusChangedEventArgs : Autodesk.Revit.DB.Events.RevitAPISingleEventArgs
    {
        internal RecentPinStatusChangedEventArgs(object proxy)
            : base(proxy as RecentPinStatusChangedEventArgsProxy)
        {
        }

        internal new RecentPinStatusChangedEventArgsProxy getProxyAsRecentPinStatusChangedEventArgsProxy()
        {
            return (getProxy() as RecentPinStatusChangedEventArgsProxy);
        }
    }
}
