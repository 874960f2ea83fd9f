using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace AddInJournalEngine
{
    /// <summary>
    /// Window helpers of the journal engine. The host registers the window of each API dockable
    /// pane with its application id; a WPF host window inside such a pane is named by that id.
    /// </summary>
    public static class WindowUtil
    {
        static readonly Dictionary<IntPtr, string> s_dockablePanes = new Dictionary<IntPtr, string>();

        public static void RegisterDockablePane(IntPtr paneHwnd, string appId) => s_dockablePanes[paneHwnd] = appId;

        public static void UnregisterDockablePane(IntPtr paneHwnd) => s_dockablePanes.Remove(paneHwnd);

        /// <summary>The dockable pane window that holds hwnd (or is it), with its application id; zero when none does.</summary>
        public static IntPtr GetWPFDockablePane(IntPtr hwnd, ref string appId)
        {
            for (IntPtr current = hwnd; current != IntPtr.Zero; current = GetParent(current))
            {
                if (s_dockablePanes.TryGetValue(current, out string id))
                {
                    appId = id;
                    return current;
                }
            }
            return IntPtr.Zero;
        }

        [DllImport("user32.dll")]
        static extern IntPtr GetParent(IntPtr hWnd);
    }
}
