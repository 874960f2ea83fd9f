/*
 * Event names passed as DispatchEvent's first parameter and matched by
 * DataTransmitter.HandleEvent; DocSavedAs has no case there, so it reaches the page as type only.
 */
using System.Windows;

namespace ProjectBrowser
{
    public static class EventConstants
    {
        public static string themeChanged = "ThemeChanged";
        public static string dataChanged = "ProjectBrowserChanged";
        public static string focusChanged = "FocusChanged";
        public static string docSavedAs = "DocSavedAs";
        public static string statusChanged = "StatusChanged";
    };
}
