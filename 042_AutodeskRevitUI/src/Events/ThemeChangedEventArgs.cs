using Autodesk.Revit.Proxy.UI.Events;

namespace Autodesk.Revit.UI.Events
{
    /// <summary>
    /// Provides information for event of the Revit theme changing.
    /// </summary>
    public class ThemeChangedEventArgs : Autodesk.Revit.DB.Events.RevitAPISingleEventArgs
    {
        internal ThemeChangedEventArgs(object proxy)
            : base(proxy as ThemeChangedEventArgsProxy)
        {
        }

        /// <summary>
        /// The new modifier hides any inherited member with this name. A failed cast gives null.
        /// </summary>
        internal new ThemeChangedEventArgsProxy getProxyAsThemeChangedEventArgsProxy()
        {
            return (getProxy() as ThemeChangedEventArgsProxy);
        }
    }
}
