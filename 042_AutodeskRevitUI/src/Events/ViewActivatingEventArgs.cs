/*
 * Pre-document event arguments raised before a view activates; they hold a ViewActivating proxy.
 */
using Autodesk.Revit.Proxy.UI.Events;

namespace Autodesk.Revit.UI.Events
{
    /// <summary>
    /// Provides information about the ViewActivating event.
    /// </summary>
    public class ViewActivatingEventArgs : Autodesk.Revit.DB.Events.RevitAPIPreDocEventArgs
    {
        /// <summary>
        /// The as-cast converts an object of any other type to null before it reaches the base.
        /// </summary>
        internal ViewActivatingEventArgs(object proxy)
            : base(proxy as ViewActivatingEventArgsProxy)
        {
        }

        internal new ViewActivatingEventArgsProxy getProxyAsViewActivatingEventArgsProxy()
        {
            return (getProxy() as ViewActivatingEventArgsProxy);
        }
    }
}
