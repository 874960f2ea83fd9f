using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Revit.PrintHarness.PHUtility;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Timers;

namespace Revit.PrintHarness
{
    /// <summary>
    /// Class responsible for reading models from pipe and print them out
    /// </summary>
    public class PrintHarnessCore
    {
        /// <summary>
        /// Passed as the search attempt count to the dialog-finding helpers.
        /// </summary>
        private const int TryDialogNo = 10;

        /// <summary>
        /// The Print Harness Core constructor
        /// </summary>
        /// <param name="commandData">Argument of extern command passed by Revit.
        /// By default, Revit will pass the argument to extern command's execute function
        /// </param>
        public PrintHarnessCore(ExternalCommandData commandData) : this(commandData.Application)
        {
        }

        readonly int m_currentId = Process.GetCurrentProcess().Id;
        /// <summary>
        /// The Print Harness Core constructor
        /// </summary>
        /// <param name="uiApp">Revit UI Application</param>
        public PrintHarnessCore(UIApplication uiApp)
        {
            try
                {
                    // Set up a timer to handle the SaveFileDialog.
                    m_closeSaveFileDlgTimer = new System.Windows.Forms.Timer();
                    // Polls every 500 ms while a view is printing, to answer a save dialog raised
                    // by a file-based printer driver.
                    m_closeSaveFileDlgTimer.Interval = 500;
                    m_closeSaveFileDlgTimer.Tick += new EventHandler(m_closeSaveFileDlgTimer_Tick);
                    // Open pipe connection to PrintHarness panel.
                    m_pipeClient = new PipeClient();
                    // Starting up
                    m_pipeClient.UpdateStatusToPHL(PostMessage.Starting);
                }
                catch
                {
                    // Without a pipe to the controller the batch cannot proceed, so both the
                    // parent and this process are killed.
                    PHMessageBox.ShowError(PHUIResources.FatalError);
                    Process parent = Process.GetProcessById(PrintUtility.GetParentProcessId(m_currentId));
                    if (parent != null && !parent.HasExited)
                    {
                        parent.Kill();
                    }
                    Trace.WriteLine(PHUIResources.FailedToCreatePipeAndSendFirstMsg);
                    Process.GetCurrentProcess().Kill();
                }
                // Subscribed before the model is opened so dialogs raised during opening are
                // handled too.
                uiApp.DialogBoxShowing += new EventHandler<DialogBoxShowingEventArgs>(Application_DialogBoxShowing);
                // Wait for receiving the file name.
                string fileName = string.Empty;
                try
                {
                    m_localization = new LocalizationUtilities();
                    bool supportedCulture = m_localization.CultureIsSupported;
                    // The watchdog starts before waiting on the pipe so a controller that exits
                    // while this process blocks is still noticed.
                    CheckPHIsAlive();
                    fileName = m_pipeClient.GetRevitProjectFileFromPHL();
                    if (string.IsNullOrEmpty(fileName))
                    {
                        throw new InvalidOperationException("The project name can't be retrieved.");
                    }
                }
                catch (Exception)
                {
                    // Print Harness is closed
                    m_pipeClient.PostFatalErrorInfor(PHUIResources.FatalError);
                }
                try
                {
                    // Open the project file
                    System.Timers.Timer timer = new System.Timers.Timer();
                    // Dialogs raised while OpenDocumentFile blocks the main thread are handled
                    // from this timer's thread-pool callback every 2 s.
                    timer.Interval = 2000; // A 2s interval to handle the dialog.
                    timer.Elapsed += new ElapsedEventHandler(ProcessErrorDialogDuringOpenFile);
                    timer.Start();
                    m_doc = uiApp.Application.OpenDocumentFile(fileName);
                    if (m_doc == null)
                    {
                        throw new InvalidOperationException("Open document through API error.");
                    }
                    // On failure the timer is not stopped here; it keeps running until the process
                    // ends.
                    timer.Stop();
                }
                catch (Exception)
                {
                    // Throw a apprpriate error message
                    string errorMessage = string.Format(PHUIResources.FailedToOpenFile, Environment.NewLine);
                    m_pipeClient.PostFatalErrorInfor(errorMessage);
                }
        }

        private void m_closeSaveFileDlgTimer_Tick(object sender, EventArgs e)
        {
            IntPtr hwndSaveFileDialog = PHCloseDialog.FindWantedWin32Dialog(m_currentId, 1);
            if (IntPtr.Zero != hwndSaveFileDialog && IsSaveFileDialog(hwndSaveFileDialog))
            {
                // Looks for the file name control under one dialog item id and falls back to a
                // second one.
                IntPtr comboBoxEx32Handle = WindowsNative.GetDlgItem(hwndSaveFileDialog, 1152);
                if (IntPtr.Zero == comboBoxEx32Handle)
                    comboBoxEx32Handle = WindowsNative.GetDlgItem(hwndSaveFileDialog, 1148);
                StringBuilder sb = new StringBuilder(16);
                WindowsNative.GetClassName(comboBoxEx32Handle, sb, sb.Capacity);
                // Set filename to the guid.
                WindowsNative.SetWindowText(comboBoxEx32Handle, "67F9B225-A63C-48a4-B46C-34B9A5968383");
                // 0x0111 is WM_COMMAND; with 1 as the command id this presses the dialog's OK
                // button.
                WindowsNative.SendMessage(hwndSaveFileDialog, 0x0111, new IntPtr(1), IntPtr.Zero);
            }
        }
        private void ProcessErrorDialogDuringOpenFile(object sender, EventArgs e)
        {
            // Checks run in order: crash dialog, then a generic warning, then the model-upgrade
            // dialog.
            IntPtr hwndError = PHCloseDialog.FindWantedWin32Dialog(m_currentId,TryDialogNo);
            // Crash dialog
            if (IntPtr.Zero != hwndError && IsCrashErrorDialog(hwndError))
            {
                PHCloseDialog.HideMessageBox(hwndError);
                // A crash dialog during opening is hidden and reported to the controller as fatal.
                m_pipeClient.PostFatalErrorInfor(PHUIResources.OpenFileWithErrorPrompt);
            }
            // It's not allowed to save projects in a location NOT owned by an administrator...
            // and any warning dialog with "Close" button which may indicate the failure of executing Revit while no failing output from print harness
            else if(IntPtr.Zero != hwndError && isWarningDialog(hwndError))
            {
                PHCloseDialog.CloseDialogProcess(hwndError);
            }
            // model upgrade dialog
            else if (IntPtr.Zero != hwndError && PHCloseDialog.IsModelUpgradeDialog(hwndError))
            {
                PHCloseDialog.HideMessageBox(hwndError);
            }
        }
        /// <summary>
        /// Determine whether the open/save dialog box is a save dialog box.
        /// The save dialog box contains child windows with specific class names.
        /// </summary>
        /// <param name="handle">The handle of the DialogBox </param>
        /// <returns>true - it's save dialog;
        /// false - not the save dialog</returns>
        private bool IsSaveFileDialog(IntPtr handle)
        {
            // Walks the whole child window tree breadth-first: each child found is added to
            // parentHandles, so the loop below also enumerates its children.
            List<string> classNames = new List<string>();
            List<IntPtr> parentHandles = new List<IntPtr>();
            parentHandles.Add(handle);
            WindowsNative.EnumWindowsDelegate one = delegate (IntPtr hwnd, IntPtr lParam)
            {
                StringBuilder sb = new StringBuilder(256);
                WindowsNative.GetClassName(hwnd, sb, sb.Capacity);
                classNames.Add(sb.ToString());
                parentHandles.Add(hwnd);
                return true;
            };
            for (int i = 0; i < parentHandles.Count; i++)
            {
                WindowsNative.EnumChildWindows(parentHandles[i], one, IntPtr.Zero);
            }
            // All six control classes must be present; any one missing means this is not the save
            // dialog.
            if (!classNames.Contains("SHELLDLL_DefView")) return false;
            if (!classNames.Contains("SysListView32")) return false;
            if (!classNames.Contains("ToolbarWindow32")) return false;
            if (!classNames.Contains("Edit")) return false;
            if (!classNames.Contains("ComboBox")) return false;
            if (!classNames.Contains("Button")) return false;
            return true;
        }
        /// <summary>
        /// Print the  printable views
        /// </summary>
        public void PrintViews()
        {
            string viewId;
            do
            {
                // Blocks until the controller allows continuing, before each view is requested.
                WaitUntilCanContinue();
                viewId = m_pipeClient.GetNextViewFromPHL();
                // The invalid-id marker asks this process to exit; an empty id means the pipe
                // broke and no views remain.
                if (viewId == PHPipeInfo.InvalidViewId)
                {
                    m_pipeClient.NotifyKillorRestartInfor(PostMessage.ExitProcess);
                    return;
                }

                if (string.IsNullOrEmpty(viewId)) // Pipe broken
                {
                    m_pipeClient.NotifyKillorRestartInfor(PostMessage.NoMoreViews);
                    return;
                }
            } while (Print(viewId)); // continue print next view
        }

        private void WaitUntilCanContinue()
        {
            while (true)
            {
                string status = m_pipeClient.SendMessage(ReceiveMessage.GetContinueStatus);
                // Boolean.Parse throws on any reply other than true or false, which ends the
                // caller with an exception.
                if (Boolean.Parse(status))
                {
                    return;
                }
                Thread.Sleep(1500);
            }
        }
        /// <summary>
        /// Print the specific view
        /// </summary>
        /// <param name="viewGuid">the Guid of the view</param>
        /// <returns>
        /// true: print successfully, so continue with the print procedure
        /// false: print unsuccessfully, exit the print process</returns>
        private bool Print(string viewGuid)
        {
            Autodesk.Revit.DB.View viewToPrint = null;
            try
            {
                // A missing or unresolvable view is reported as a job error and skipped, so one
                // bad id does not end the batch.
                viewToPrint = m_doc.GetElement(viewGuid) as Autodesk.Revit.DB.View;
                if (viewToPrint == null)
                {
                    m_pipeClient.PostJobError(PHUIResources.ViewNotFound);
                    return true; // View null, skip it and continue print the next view.
                }
            }
            catch
            {
                // View not found, skip it and continue print the next view
                m_pipeClient.PostJobError(PHUIResources.ViewNotFound);
                return true;
            }

            m_pipeClient.UpdateStatusToPHL(PostMessage.Printing);
            try
            {
                // Print the view
                Transaction trans = new Transaction(m_doc, "temp_trans");

                // Printing runs inside a transaction that is always rolled back, so nothing done
                // during printing is kept in the model.
                trans.Start();
                m_closeSaveFileDlgTimer.Start();
                viewToPrint.Print(false);
                m_closeSaveFileDlgTimer.Stop();
                trans.RollBack();
            }
            catch (Exception)
            {
                // The save-dialog timer is stopped on failure too so it does not keep firing after
                // the print call threw.
                m_closeSaveFileDlgTimer.Stop();

                // Print unsuccessfully, notify PH to exit or restart Revit
                m_pipeClient.NotifyKillorRestartInfor(PostMessage.ExitProcess);
                return false; // Exit the print procedure
            }

            // Inform the completion of printing to the parent process
            m_pipeClient.UpdateStatusToPHL(PostMessage.PrintComplete);
            return true;
        }

        /// <summary>
        /// Response for the DialogBoxShowing event, prepare to close the dialog
        /// </summary>
        private void Application_DialogBoxShowing(object sender, DialogBoxShowingEventArgs args)
        {
            try
            {
                TaskDialogShowingEventArgs taskDialog = args as TaskDialogShowingEventArgs;
                // A dialog without an id is only acted on when it is the driver-incompatible
                // prompt; other such dialogs are left to the application's handler.
                if (taskDialog != null && string.IsNullOrEmpty(taskDialog.DialogId))
                {
                    // as for the A360 has been opened with InviewEditor or without internet,
                    // revit will not do work after we have called the View.Print(). 
                    // (in the method of GetFirstVisibleInViewActivity() returns NULL)
                    // so when meet this driver incompatible error, we should exit the print harness
                    if (IsPrintSettingErrorDialog(taskDialog.Message))
                    {
                        // The dialog is hidden from a separate thread because this handler runs
                        // before the dialog is shown and the window does not exist yet.
                        Thread hidePrintSettingErrorDialogThread = new Thread(HideRibbonDialog);
                        if (hidePrintSettingErrorDialogThread == null)
                        {
                            throw new InvalidOperationException("Create a thread for hiding pop-up incompatible setting dialog error.");
                        }
                        hidePrintSettingErrorDialogThread.Start();
                        m_pipeClient.PostFatalErrorInfor(PHUIResources.PrintSettingErrorInfo);
                    }
                    return;
                }
                else if (taskDialog != null && taskDialog.DialogId == "TaskDialog_Cannot_Print")
                {
                    // Hide the dialog
                    Thread hidePrintSettingErrorDialogThread = new Thread(HideRibbonDialog);
                    if (hidePrintSettingErrorDialogThread == null)
                    {
                        throw new InvalidOperationException("Create a thread for hiding pop-up Cannot print dialog error.");
                    }
                    hidePrintSettingErrorDialogThread.Start();
                    m_pipeClient.PostFatalErrorInfor(PHUIResources.PrintCannotStart);
                    return;
                }

                // Any other dialog is closed from a separate thread for the same reason: the
                // window must appear before it can be found.
                Thread closeDialogThread = new Thread(CloseDialogProcess);
                if (closeDialogThread == null)
                {
                    throw new InvalidOperationException("Create a thread for closing pop-up dialog error.");
                }

                closeDialogThread.Start();
            }
            catch (Exception)
            {
                // Notify PH to exit or restart Revit
                m_pipeClient.NotifyKillorRestartInfor(PostMessage.ExitProcess);
            }
        }

        /// <summary>
        /// Hide the ribbon dialog.
        /// </summary>
        private void HideRibbonDialog()
        {
            try
            {
                IntPtr hwndDialog = PHCloseDialog.FindWantedRibbonDialog(m_currentId, TryDialogNo);
                if (IntPtr.Zero != hwndDialog)
                {
                    PHCloseDialog.HideMessageBox(hwndDialog);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Close pop-up dialog during print procedure
        /// </summary>
        private void CloseDialogProcess()
        {
            try
            {
                IntPtr hwndDialog = PHCloseDialog.FindWantedWin32Dialog(m_currentId, TryDialogNo);
                if (IntPtr.Zero == hwndDialog)
                {
                    // Can't find the popup dialog
                    return;
                }

                // The model-upgrade dialog is left alone so the upgrade is not interrupted.
                if (PHCloseDialog.IsModelUpgradeDialog(hwndDialog))
                {
                    return;
                }

                // Get dialog text in the dialog which is dealing with.
                if (IsPrintSettingErrorDialog(hwndDialog))
                {
                    // Hide the error dialog
                    PHCloseDialog.HideMessageBox(hwndDialog);

                    // Phase out this print process
                    m_pipeClient.PostFatalErrorInfor(PHUIResources.PrintSettingErrorInfo);
                    return;
                }
                // remove new error dialog when revit crash
                else if (IsCrashErrorDialog(hwndDialog))
                {
                    // A crash dialog makes the controller exit or restart this process, and then
                    // the dialog is still closed below.
                    m_pipeClient.NotifyKillorRestartInfor(PostMessage.ExitProcess);
                }

                PHCloseDialog.CloseDialogProcess(hwndDialog);
            }
            catch (Exception)
            {
            }
        }
        private bool IsPrintSettingErrorDialog(IntPtr hwnd)
        {
            // 0xFFFF is the id passed to read the dialog's message text.
            string dialogTextTemp = PHCloseDialog.GetControlText(hwnd, 0xFFFF);
            return IsPrintSettingErrorDialog(dialogTextTemp);
        }
        private bool IsPrintSettingErrorDialog(string promptText)
        {
            string defaultPrinter = PHUtility.PrintUtility.GetDefaultPrinterName();
            // Matches only when the text starts with the current default printer name and contains
            // the localized driver-incompatible prompt; an empty printer name never matches.
            if (!string.IsNullOrEmpty(defaultPrinter) && promptText.StartsWith(defaultPrinter) && LocalizationUtilities.Compare(m_localization.DriverIncompatible, promptText))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Determine whether it is crash dialog.
        /// </summary>
        /// <param name="hwnd">Dialog handle</param>
        /// <returns>
        /// true - crash dialog;
        /// false - not crash dialog;</returns>
        private bool IsCrashErrorDialog(IntPtr hwnd)
        {
            return IsWantedErrorDialog(hwnd, m_localization.ErrorDescription);
        }

        /// <summary>
        /// Determine whether it is a Generic Warning dialog
        /// </summary>
        /// <param name="hwnd">Dialog handle</param>
        /// <returns>
        /// true - Generic Warning dialog;
        /// false - not Generic Warning dialog;</returns>
        private bool isWarningDialog(IntPtr hwnd)
        {
            return IsWantedErrorDialog(hwnd, m_localization.WarningDescription);
        }

        /// <summary>
        /// Determine whether it is the wanted error dialog
        /// </summary>
        /// <param name="hwnd">Dialog hanlder</param>
        /// <param name="prompt">Check dialog text</param>
        /// <returns>
        /// true - wanted error dialog;
        /// false - not wanted error dialog;</returns>
        private bool IsWantedErrorDialog(IntPtr hwnd, string prompt)
        {
            // The dialog text is read from control id 0x08B1 and must start with the localized
            // prompt.
            string dialogTextTemp = PHCloseDialog.GetControlText(hwnd, 0x08B1);
            if (!string.IsNullOrEmpty(dialogTextTemp) && dialogTextTemp.StartsWith(prompt))
                {
                    return true;
                }
            return false;
        }

        /// <summary>
        /// During print, if PrintHarness is forced to shutdown. The thread will kill this print process.
        /// </summary>
        private void CheckPHIsAlive()
        {
            // The parent is resolved once up front; if it is already gone this throws and the
            // caller reports a fatal error.
            Process parent = Process.GetProcessById(PrintUtility.GetParentProcessId(m_currentId));
            ThreadStart entry = () =>
            {
                while (true)
                {
                    bool hasExited = false;
                    try
                    {
                        // An error reading HasExited is treated as the parent still running.
                        hasExited = parent.HasExited;
                    }
                    catch (Exception)
                    {
                    }

                    if (!hasExited)
                    {
                        // The parent is checked every 10 s for the life of this process.
                        Thread.Sleep(10000);
                        continue;
                    }

                    // After the parent exits the user is prompted; the process kills itself only
                    // on OK, otherwise the prompt repeats on the next loop.
                    if (DialogResult.OK == PHMessageBox.ShowError(PHUIResources.PromptPHExitUnexpected))
                    {
                        try
                        {
                            Trace.WriteLine(PHUIResources.EncounteUnknownError);
                            Process.GetCurrentProcess().Kill();
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            };

            Thread checkPHExit = new Thread(entry);
            if (checkPHExit == null)
            {
                throw new InvalidOperationException("Create a thread for checking whehter Print Harness panel is closed error.");
            }
            checkPHExit.Start();
        }
        private Document m_doc;
        private PipeClient m_pipeClient;
        private LocalizationUtilities m_localization;
        private System.Windows.Forms.Timer m_closeSaveFileDlgTimer;
    }
}
