// Stand-in for the host UI library's Win32 helpers (Autodesk.UI.Windows.Win32Api, WindowMessages):
// posting a message to a window. The stand-in host has no windows: the messages posted are kept in
// order, with the window they were posted to.
using System;
using System.Collections.Generic;

namespace Autodesk.UI.Windows
{
    public static class WindowMessages
    {
        public const int WM_COMMAND = 0x0111;
    }

    public static class Win32Api
    {
        /// <summary>The messages posted in this process: window, message, wParam, lParam.</summary>
        internal static readonly List<(IntPtr Window, int Message, IntPtr WParam, IntPtr LParam)> Posted = new List<(IntPtr, int, IntPtr, IntPtr)>();

        public static bool PostMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam)
        {
            Posted.Add((hWnd, msg, wParam, lParam));
            return true;
        }
    }
}
