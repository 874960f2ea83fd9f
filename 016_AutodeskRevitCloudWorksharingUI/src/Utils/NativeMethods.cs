using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Threading;

namespace Autodesk.Revit.CloudWorksharing.UI.Utils
{
    internal static class NativeMethods
    {
        /// <summary>
        /// GWL_STYLE selects the style word for Get/SetWindowLong; WS_SYSMENU is the bit for the
        /// title bar's system menu and close button.
        /// </summary>
        public const int GWL_STYLE = -16;
        public const int WS_SYSMENU = 0x80000;

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool EnableWindow(IntPtr hWnd, [MarshalAs(UnmanagedType.Bool)] bool bEnable);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        public static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);
    }

    /// <summary>
    /// Shows a window modelessly on its own thread and runs that thread's dispatcher until the window
    /// is closed.
    /// </summary>
    internal class ShowAndWaitHelper
    {
        private readonly Window _window;
        private DispatcherFrame _frame;

        internal ShowAndWaitHelper(Window window)
        {
            _window = window;
        }

        internal void ShowAndWait()
        {
            _frame = new DispatcherFrame();
            // Attached before Show, so closing the window ends the frame and ShowAndWait returns.
            _window.Closed += (sender, e) => _frame.Continue = false;
            _window.Show();
            // Blocks here while still pumping this thread's messages for the window.
            Dispatcher.PushFrame(_frame);
        }
    }
}
