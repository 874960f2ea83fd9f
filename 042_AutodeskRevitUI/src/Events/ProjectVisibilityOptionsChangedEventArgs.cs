/*
 * Internal event arguments that carry a project visibility options proxy. The typed getter casts
 * the result of the base getProxy back to that proxy type and gives null when it holds another
 * type.
 */
using Autodesk.Revit.Proxy.UI.Events;

namespace Autodesk.Revit.UI.Events
{
    internal class ProjectVisibilityOptionsChangedEventArgs : Autodesk.Revit.DB.Events.RevitAPISingleEventArgs
    {
        internal ProjectVisibilityOptionsChangedEventArgs(object proxy)
            : base(proxy as ProjectVisibilityOptionsChangedEventArgsProxy)
        {
        }

        internal new ProjectVisibilityOptionsChangedEventArgsProxy getProxyAsProjectVisibilityOptionsChangedEventArgsProxy()
        {
            return (getProxy() as ProjectVisibilityOptionsChangedEventArgsProxy);
        }
    }
}
