/*
 * Finds a visible top-level window belonging to a given process by its window class and style, and
 * dismisses or hides it by sending window messages. FindWantedDialog polls window enumeration
 * every half second up to a try count, and the handle it returns can be passed to
 * CloseDialogProcess, CloseLicenseDialog or HideMessageBox. CloseDialogProcess tries an enabled,
 * visible OK button first, then Cancel, then any button whose caption is in TargetButtonList. That
 * list is static and grows whenever FindButtonById meets an OK button with a caption it has not
 * seen.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;

namespace Revit.PrintHarness.PHUtility
{
    public class PHCloseDialog
    {
        #region API Method

        /// <summary>
        /// This function send WM_COMMAND message to dialog itself.
        /// </summary>
        /// <param name="hwnd"></param>
        /// <returns></returns>
        public static bool CloseDialogProcess(IntPtr hwnd)
        {
            // SendMessage waits until the dialog has handled the message; WM_COMMAND carrying a
            // button id acts as a click on that button.
            IntPtr targetButton = FindButtonById(hwnd, WindowsNative.IDOK);
            if (IntPtr.Zero != targetButton)
            {
                WindowsNative.SendMessage(hwnd, WindowsNative.WM_COMMAND, new IntPtr(WindowsNative.IDOK), IntPtr.Zero);
                return true;
            }
            targetButton = FindButtonById(hwnd, WindowsNative.IDCANCEL);
            if (IntPtr.Zero != targetButton)
            {
                // Don't send WM_COMMAND with IDCANCEL to model upgrade dialog,
                // or model upgrade dialog won't show.
                if (IsModelUpgradeDialog(hwnd))
                {
                    return false;
                }
                WindowsNative.SendMessage(hwnd, WindowsNative.WM_COMMAND, new IntPtr(WindowsNative.IDCANCEL), IntPtr.Zero);
                return true;
            }
            // A button found by caption may have any control id, so its id is read back with
            // GetDlgCtrlID and sent in wParam; e.g. once an OK button captioned "&Yes" was seen,
            // "&Yes" is also tried here.
            targetButton = FindButtonByNames(hwnd, TargetButtonList.ToArray());
            if (IntPtr.Zero != targetButton)
            {
                int controlId = WindowsNative.GetDlgCtrlID(targetButton);
                IntPtr wParam = new IntPtr(controlId);
                WindowsNative.SendMessage(hwnd, WindowsNative.WM_COMMAND, wParam, IntPtr.Zero);
                return true;
            }
            // False means no usable button was found, or Cancel was skipped for a model upgrade
            // dialog.
            return false;
        }

        public static bool IsModelUpgradeDialog(IntPtr hwnd)
        {
            // A dialog counts as a model upgrade dialog only when both controls hold
            // non-whitespace text.
            string titleString = GetControlText(hwnd, IDC_MAIN_TEXT);
            string hiddenMessage = GetControlText(hwnd, IDC_MESSAGE);

            return (!string.IsNullOrWhiteSpace(titleString)) && (!string.IsNullOrWhiteSpace(hiddenMessage));
        }

        /// <summary>
        /// This dialog with these style may means LicenseDialog.
        /// Then would like to using WM_CLOSE to close it.
        /// </summary>
        /// <param name="hwnd"></param>
        /// <returns></returns>
        public static bool CloseLicenseDialog(IntPtr hwnd)
        {
            // WM_CLOSE is sent without looking for any button, and true is returned whatever the
            // dialog does with it.
            WindowsNative.SendMessage(hwnd, WindowsNative.WM_CLOSE, IntPtr.Zero, IntPtr.Zero);
            return true;
        }

        public static void HideMessageBox(IntPtr hwnd)
        {
            // Command 0 (SW_HIDE) hides the window without closing or answering it.
            WindowsNative.ShowWindow(hwnd, 0);
        }

        /// <summary>
        /// This function will block until find the target dialog (with in tryTime).
        /// </summary>
        /// <param name="belongProcessId"></param>
        /// <param name="tryTime"></param>
        /// <param name="dialogType"></param>
        /// <returns></returns>
        internal static IntPtr FindWantedDialog(int belongProcessId, int tryTime, DialogType dialogType)
        {
            // Written from inside the callback and non-zero once a match is found.
            IntPtr wantedHwnd = IntPtr.Zero;
            WindowsNative.EnumWindowsDelegate enumDelegate = new WindowsNative.EnumWindowsDelegate((hwnd, lParam) =>
            {
                if (IsWantedWindow(hwnd, belongProcessId, dialogType))
                {
                    wantedHwnd = hwnd;
                    // Returning false stops EnumWindows at the first match, so when several
                    // windows match, the first in enumeration order wins.
                    return false;
                }
                else
                {
                    return true;
                }
            });
            //this "for" loop will stop find new dialog if already find the target.
            for (int index = 0; index < tryTime; index++)
            {
                // The check comes before the sleep, so a match found in the last pass is still
                // returned; with tryTime 10 the wait is at most about 5 seconds, and tryTime 0 or
                // less returns IntPtr.Zero without enumerating.
                if (IntPtr.Zero != wantedHwnd)
                {
                    break;
                }
                Thread.Sleep(500);
                WindowsNative.EnumWindows(enumDelegate, IntPtr.Zero);
            }
            return wantedHwnd;
        }

        public static IntPtr FindWantedWin32Dialog(int belongProcessId, int tryTime)
        {
            return FindWantedDialog(belongProcessId, tryTime, DialogType.Win32Dialog);
        }

        public static IntPtr FindWantedRibbonDialog(int belongProcessId, int tryTime)
        {
            return FindWantedDialog(belongProcessId, tryTime, DialogType.RibbonDialog);
        }

        public static IntPtr FindWantedLicenseDialog(int belongProcessId, int tryTime)
        {
            return FindWantedDialog(belongProcessId, tryTime, DialogType.LicenseDialog);
        }

        /// <summary>
        /// Call once.
        /// This method judge whether find out a visiable dialog which is created by Revit.
        /// </summary>
        /// <param name="hwnd"></param>
        /// <param name="belongProcessId"></param>
        /// <param name="dialogType"></param>
        /// <returns></returns>
        private static bool IsWantedWindow(IntPtr hwnd, int belongProcessId, DialogType dialogType)
        {
            //focus on dialog, not tip-window
            int processId;
            // Windows of other processes are rejected before the class name and style are read.
            WindowsNative.GetWindowThreadProcessId(hwnd, out processId);
            if (belongProcessId != processId)
            {
                return false;
            }
            StringBuilder lpClassName = new StringBuilder(256);
            // Class names longer than 255 characters are cut short; the names compared below are
            // short.
            WindowsNative.GetClassName(hwnd, lpClassName, lpClassName.Capacity);
            uint windowsStyle = WindowsNative.GetWindowLong(hwnd, WindowsNative.GWL_STYLE);

            return VerifyWindowStyleByDialogType(lpClassName.ToString(), windowsStyle, dialogType);
        }

        private static bool VerifyWindowStyleByDialogType(string className, uint windowStyle, DialogType dialogType)
        {
            switch (dialogType)
            {
                case DialogType.Win32Dialog:
                    // #32770 is the standard Windows dialog class; the window must also be visible
                    // and have the popup style.
                    if ((className != "#32770")
                        || ((windowStyle & WindowsNative.WS_VISIBLE) == 0)
                        || ((windowStyle & WindowsNative.WS_POPUP) == 0)
                        )
                    {
                        return false;
                    }
                    break;
                case DialogType.RibbonDialog:
                    // Accepts WPF-hosted windows, whose class names start with HwndWrapper, as
                    // well as standard dialogs, without the popup-style check.
                    if (!(className.StartsWith("HwndWrapper") || (className == "#32770"))
                        || ((windowStyle & WindowsNative.WS_VISIBLE) == 0)
                        )
                    {
                        return false;
                    }
                    break;
                case DialogType.LicenseDialog:
                    // Only a visible window of class QWidget matches.
                    if (className != "QWidget"
                        || ((windowStyle & WindowsNative.WS_VISIBLE) == 0)
                        )
                    {
                        return false;
                    }
                    break;
                default:
                    // Any other DialogType value throws InvalidOperationException.
                    throw new InvalidOperationException();
            }
            return true;
        }

        /// <summary>
        /// Call windows API FindWindowEx to find Button Window by Text.
        /// </summary>
        /// <param name="hwnd"></param>
        /// <param name="buttonNameList"></param>
        /// <returns></returns>
        private static IntPtr FindButtonByNames(IntPtr hwnd, string[] buttonNameList)
        {
            foreach (string buttonText in buttonNameList)
            {
                // FindWindowEx searches only direct children of hwnd for class Button with the
                // given caption, including any ampersand; the order of buttonNameList sets the
                // priority.
                IntPtr button = WindowsNative.FindWindowEx(hwnd, IntPtr.Zero, "Button", buttonText);
                // A matching but disabled or hidden button is skipped and the next caption is
                // tried.
                if (IntPtr.Zero != button && ButtonCanUse(button))
                {
                    return button;
                }
            }
            return IntPtr.Zero;
        }

        public static IntPtr FindButtonById(IntPtr hDlg, int id)
        {
            // GetDlgItem looks up a child by control id; a missing, disabled or hidden control
            // gives IntPtr.Zero.
            IntPtr button = WindowsNative.GetDlgItem(hDlg, id);
            if (IntPtr.Zero == button)
            {
                return IntPtr.Zero;
            }
            if (!ButtonCanUse(button))
            {
                return IntPtr.Zero;
            }

            // Only the OK id records its caption: each new non-empty caption is appended to the
            // shared TargetButtonList, so later dialogs with that caption on another id can be
            // found by FindButtonByNames.
            if (WindowsNative.IDOK == id)
            {
                StringBuilder text = new StringBuilder(256);
                uint count = WindowsNative.GetDlgItemText(hDlg, id, text, text.Capacity);
                if ((count > 0) && (false == TargetButtonList.Contains(text.ToString())))
                {
                    TargetButtonList.Add(text.ToString());
                }
            }
            return button;
        }

        private static bool ButtonCanUse(IntPtr button)
        {
            // A button is usable only when WS_DISABLED is clear and WS_VISIBLE is set.
            uint windowsStyle = WindowsNative.GetWindowLong(button, WindowsNative.GWL_STYLE);
            if (((windowsStyle & WindowsNative.WS_DISABLED) != 0) || ((windowsStyle & WindowsNative.WS_VISIBLE) == 0))
            {
                return false;
            }
            return true;
        }

        public static string GetControlText(IntPtr hwnd, int nIDDlgItem)
        {
            StringBuilder winText = new StringBuilder(512);
            // Reads at most 511 characters plus the terminator.
            WindowsNative.GetDlgItemText(hwnd, nIDDlgItem, winText, 512);

            return winText.ToString();
        }

        #endregion

        #region Private variables

        /// <summary>
        /// Control ids whose texts IsModelUpgradeDialog checks.
        /// </summary>
        private const int IDC_MAIN_TEXT = 4425;
        private const int IDC_MESSAGE = 4428;

        /// <summary>
        /// Contains target button names, which we can send WM_COMMAND message by button ID to do close function.
        /// </summary>
        private static List<string> TargetButtonList = new List<string>(new string[]
        {
            "OK", //NO AMPERSAND CHAR
            "&OK",
            "O&K",
        });
        #endregion
    }
}
