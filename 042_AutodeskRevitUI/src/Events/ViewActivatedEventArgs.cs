/*
 * Post-document event arguments for a completed view activation, built from an untyped proxy
 * object.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.Proxy.UI.Events;

namespace Autodesk.Revit.UI.Events
{
    /// <summary>
    /// Provides information about the ViewActivated event.
    /// </summary>
    public partial class ViewActivatedEventArgs : Autodesk.Revit.DB.Events.RevitAPIPostDocEventArgs
    {
        internal ViewActivatedEventArgs(object proxy)
            : base(proxy as ViewActivatedEventArgsProxy)
        {
        }

        /// <summary>
        /// The as-cast yields null when the base holds a proxy of a different type.
        /// </summary>
        internal new ViewActivatedEventArgsProxy getProxyAsViewActivatedEventArgsProxy()
        {
            return (getProxy() as ViewActivatedEventArgsProxy);
        }
    }
}
