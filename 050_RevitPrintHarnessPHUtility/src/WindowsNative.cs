using System;
using System.Collections.Generic;
using System.Text;

namespace Revit.PrintHarness.PHUtility
{
    /// <summary>
    /// The window-manager calls the batch-print tool makes: finding the design application's windows
    /// and dialogs, reading their controls and sending them commands.
    /// </summary>
    public static class WindowsNative
    {
        public const int IDOK = 1;
        public const int IDCANCEL = 2;
        public const int GWL_STYLE = -16;
        public const int WM_CLOSE = 0x0010;
        public const int WM_COMMAND = 0x0111;
        public const uint WS_VISIBLE = 0x10000000;
        public const uint WS_POPUP = 0x80000000;
        public const uint WS_DISABLED = 0x08000000;

        public delegate bool EnumWindowsDelegate(IntPtr hwnd, IntPtr lParam);

        public static bool EnumWindows(EnumWindowsDelegate callback, IntPtr lParam)
        {
            foreach (IntPtr hwnd in WindowsStandIn.Windows.TopLevel())
            {
                // Enumeration stops when the callback returns false. The method returns true
                // whether or not it stopped early.
                if (!callback(hwnd, lParam))
                {
                    break;
                }
            }
            return true;
        }

        public static bool EnumChildWindows(IntPtr parent, EnumWindowsDelegate callback, IntPtr lParam)
        {
            foreach (IntPtr hwnd in WindowsStandIn.Windows.ChildrenOf(parent))
            {
                if (!callback(hwnd, lParam))
                {
                    break;
                }
            }
            return true;
        }

        /// <summary>The top-level windows of the process that no other window owns.</summary>
        public static IntPtr[] FindMainWindowHandle(int processId)
        {
            List<IntPtr> windows = new List<IntPtr>();
            foreach (IntPtr hwnd in WindowsStandIn.Windows.TopLevel())
            {
                // Owned windows such as dialogs are excluded. The result may hold several windows,
                // or none.
                if (WindowsStandIn.Windows.ProcessOf(hwnd) == processId && WindowsStandIn.Windows.OwnerOf(hwnd) == IntPtr.Zero)
                {
                    windows.Add(hwnd);
                }
            }
            return windows.ToArray();
        }

        public static int GetWindowThreadProcessId(IntPtr hwnd, out int processId)
        {
            processId = WindowsStandIn.Windows.ProcessOf(hwnd);
            return processId;
        }

        public static int GetClassName(IntPtr hwnd, StringBuilder className, int maxCount)
        {
            return Copy(WindowsStandIn.Windows.ClassOf(hwnd), className, maxCount);
        }

        public static uint GetWindowLong(IntPtr hwnd, int index)
        {
            // Only GWL_STYLE is answered; any other index gives 0.
            return GWL_STYLE == index ? WindowsStandIn.Windows.StyleOf(hwnd) : 0;
        }

        public static IntPtr GetDlgItem(IntPtr dialog, int id)
        {
            // Returns the first child carrying the id, or IntPtr.Zero when none does.
            foreach (IntPtr hwnd in WindowsStandIn.Windows.ChildrenOf(dialog))
            {
                if (WindowsStandIn.Windows.ControlIdOf(hwnd) == id)
                {
                    return hwnd;
                }
            }
            return IntPtr.Zero;
        }

        public static int GetDlgCtrlID(IntPtr hwnd)
        {
            return WindowsStandIn.Windows.ControlIdOf(hwnd);
        }

        public static uint GetDlgItemText(IntPtr dialog, int id, StringBuilder text, int maxCount)
        {
            IntPtr item = GetDlgItem(dialog, id);
            // A missing item yields empty text and 0.
            return (uint)Copy(IntPtr.Zero == item ? string.Empty : WindowsStandIn.Windows.TextOf(item), text, maxCount);
        }

        public static bool SetWindowText(IntPtr hwnd, string text)
        {
            return WindowsStandIn.Windows.SetText(hwnd, text);
        }

        public static IntPtr FindWindowEx(IntPtr parent, IntPtr childAfter, string className, string windowName)
        {
            // A zero childAfter starts the search at the first window. Otherwise every window up
            // to and including childAfter is skipped, and if childAfter is never seen the result
            // is IntPtr.Zero.
            bool after = IntPtr.Zero == childAfter;
            foreach (IntPtr hwnd in IntPtr.Zero == parent ? WindowsStandIn.Windows.TopLevel() : WindowsStandIn.Windows.ChildrenOf(parent))
            {
                if (!after)
                {
                    after = hwnd == childAfter;
                    continue;
                }
                // A null className or windowName matches any value.
                if ((className == null || WindowsStandIn.Windows.ClassOf(hwnd) == className)
                    && (windowName == null || WindowsStandIn.Windows.TextOf(hwnd) == windowName))
                {
                    return hwnd;
                }
            }
            return IntPtr.Zero;
        }

        /// <summary>Shows (non-zero) or hides (0, SW_HIDE) the window.</summary>
        public static bool ShowWindow(IntPtr hwnd, int command)
        {
            uint style = WindowsStandIn.Windows.StyleOf(hwnd);
            // A command of 0 clears WS_VISIBLE and any other value sets it; the return value tells
            // whether the window was visible before the call.
            WindowsStandIn.Windows.SetStyle(hwnd, 0 == command ? style & ~WS_VISIBLE : style | WS_VISIBLE);
            return (style & WS_VISIBLE) != 0;
        }

        /// <summary>Queues the message to the window's process and returns at once.</summary>
        public static bool PostMessage(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam)
        {
            return WindowsStandIn.Windows.Post(hwnd, msg, wParam, lParam);
        }

        /// <summary>Delivers the message to the window's process.</summary>
        public static IntPtr SendMessage(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam)
        {
            WindowsStandIn.Windows.Post(hwnd, msg, wParam, lParam);
            return IntPtr.Zero;
        }

        public static bool MessageBeep(uint type)
        {
            Console.Write('\a');
            return true;
        }

        /// <summary>
        /// Reads a string resource of a loaded native module; the modules this is asked about are
        /// the design application's resource libraries, which hold no string table here.
        /// </summary>
        public static int LoadString(IntPtr module, int id, StringBuilder buffer, int bufferMax)
        {
            return 0;
        }

        private static int Copy(string value, StringBuilder target, int maxCount)
        {
            // Cleared first so the target holds only this copy, which is empty for a null value or
            // a maxCount of 0 or less.
            target.Clear();
            if (value == null || maxCount <= 0)
            {
                return 0;
            }
            // maxCount counts a slot for the terminator: "Dialog" (6 chars) with maxCount 4
            // becomes "Dia" and returns 3.
            target.Append(value.Length < maxCount ? value : value.Substring(0, maxCount - 1));
            return target.Length;
        }
    }
}
