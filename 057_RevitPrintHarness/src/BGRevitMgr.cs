/*
 * Launches and supervises a hidden background Revit process that hosts the print harness core.
 * Each launch starts a two-second dialog timer that dismisses known dialogs. It also starts a task
 * that keeps posting a WM_COMMAND with the core's command id to the process's main windows until
 * InformCoreStarted or cancellation stops it. A separate ten-second timer watches for the process
 * exiting, or sitting idle while the current view is Failed, and reports Crashed through
 * OnBGRvtStatusChanged. The subscriber's return value decides whether the process is killed and
 * relaunched. The timers and the task run on pool threads and share the flag and process fields
 * with no locking.
 */
using System;
using System.Diagnostics;
using System.Timers;
using System.Threading;
using System.Threading.Tasks;
using System.IO;
using System.Collections.Generic;
using Revit.PrintHarness.PHUtility;

namespace Revit.PrintHarness
{
    public class BGRevitMgr
    {
        private readonly PrintHarnessList m_viewInfo;
        private readonly Int32 m_PHCoreMenuId;
        private readonly ViewDataMgr m_viewMgr;

        /// <summary>
        /// Counts launches; any count above one makes a launch report Restarting instead of
        /// Starting.
        /// </summary>
        private Int32 m_revitStartTimes;
        /// <summary>
        /// Last status accepted by UpdateBGRvtStatus; it stays None while no handler is attached.
        /// </summary>
        private BGRvtStatus m_bgRvtStatus;
        private Process m_revitProcess;
        private System.Timers.Timer m_closeRevitDialogTimer;
        /// <summary>
        /// Set by InformCoreStarted; it ends the posting loop in StartPrintHarnessCore and must be
        /// true before a stall can be reported.
        /// </summary>
        private Boolean m_coreStarted;
        /// <summary>
        /// Recreated on each launch; cancelling it ends that launch's posting loop.
        /// </summary>
        private CancellationTokenSource m_cts;
        /// <summary>
        /// Once set, the crash monitor stops itself on its next tick and is never started again.
        /// </summary>
        private Boolean m_hasFatalError;
        public Process RevitProcess
        {
            get { return m_revitProcess; }
        }

        public event BGRvtStatusChanged OnBGRvtStatusChanged;

        public BGRevitMgr(ViewDataMgr viewMgr)
        {
            m_viewMgr = viewMgr;
            m_viewInfo = viewMgr.ViewsInfo;
            // Command id sent as both wParam and lParam of the WM_COMMAND posted to the main
            // windows.
            m_PHCoreMenuId = 56308;
            // Once started, the timer fires every 2000 ms on a pool thread. Only
            // StartBackgroudRevit starts it; the Inform methods and the next launch stop it.
            m_closeRevitDialogTimer = new System.Timers.Timer();
            m_closeRevitDialogTimer.Interval = 2000;
            m_closeRevitDialogTimer.Elapsed += new ElapsedEventHandler(CloseRevitDialogTimer_Tick);
        }

        /// <summary>
        /// Launches the process, then starts the crash monitor; each call creates another monitor
        /// timer.
        /// </summary>
        public void Start()
        {
            StartBackgroudRevit();
            ResolveBGRvtCrash();
        }

        /// <summary>
        /// Called once the core reports it is running: the dialog sweep stops, and the posting loop
        /// exits at its next check, within about two seconds.
        /// </summary>
        public void InformCoreStarted()
        {
            if (m_closeRevitDialogTimer.Enabled)
            {
                m_closeRevitDialogTimer.Stop();
            }

            m_coreStarted = true;
        }

        /// <summary>
        /// Stops the dialog sweep and makes the crash monitor stop for good on its next tick, so no
        /// automatic restart follows.
        /// </summary>
        public void InformFatalError()
        {
            if (m_closeRevitDialogTimer.Enabled)
            {
                m_closeRevitDialogTimer.Stop();
            }

            m_hasFatalError = true;
        }

        public void KillRevitApplication()
        {
            // Cleared first so a stall cannot be reported for the process being killed, and so the
            // next launch posts the start command again.
            m_coreStarted = false;

            // Stop sending the start command to the core
            if (m_cts != null)
            {
                m_cts.Cancel();
            }

            if (m_revitProcess != null)
            {
                // Refresh discards cached process data so HasExited reflects the current state.
                m_revitProcess.Refresh();
                if (!m_revitProcess.HasExited)
                {
                    try
                    {
                        // If the kill throws, the exception is ignored and Closed is still
                        // reported.
                        m_revitProcess.Kill();
                    }
                    catch (System.Exception)
                    {
                       // ignore
                    }
                    UpdateBGRvtStatus(BGRvtStatus.Closed);
                }
            }
        }

        public void RestartRevitApplication()
        {
            // The new launch finds m_revitStartTimes above one, so it reports Restarting.
            this.KillRevitApplication();
            this.StartBackgroudRevit();
        }
        private void StartBackgroudRevit()
        {
            //get current application path
            if (m_closeRevitDialogTimer.Enabled)
            {
                // The sweep from a previous launch is stopped here and started again below only
                // after m_revitProcess points at the new process, since each tick reads its Id.
                m_closeRevitDialogTimer.Stop();
            }
            string plugInDir = new FileInfo(System.Reflection.Assembly.GetEntryAssembly().Location).DirectoryName;
            string initBrowserFullName = plugInDir + Path.DirectorySeparatorChar + PHAppInfo.InitialFileName;

            //set the process information of revit
            ProcessStartInfo PreviewRevitInfo = new ProcessStartInfo();
            // The path is given as it is: a file name with spaces is still one name (quotes would be taken as part of it).
            PreviewRevitInfo.FileName = this.m_viewInfo.RevitPath;
            // The switches are appended to whatever Arguments held, which for a fresh
            // ProcessStartInfo is empty.
            PreviewRevitInfo.Arguments += " -runhidden -novsta -nosplash";
            PreviewRevitInfo.WindowStyle = ProcessWindowStyle.Hidden;
            PreviewRevitInfo.CreateNoWindow = true;
            PreviewRevitInfo.UseShellExecute = true;
            //start the process of revit
            m_revitProcess = Process.Start(PreviewRevitInfo);
            // BelowNormal priority lets the background process yield CPU to foreground work.
            m_revitProcess.PriorityClass = ProcessPriorityClass.BelowNormal;
            m_revitStartTimes++;

            // Example: the first launch makes the count 1 and reports Starting; after a restart it
            // is 2 and reports Restarting.
            if (1 < m_revitStartTimes)
            {
                UpdateBGRvtStatus(BGRvtStatus.Restarting);
            }
            else
            {
                UpdateBGRvtStatus(BGRvtStatus.Starting);
            }

            m_closeRevitDialogTimer.Start();

            // Send the command that starts the print harness core from a separate task.
            m_cts = new CancellationTokenSource();
            // The loop blocks with Thread.Sleep, so it runs on its own pool task; if the token is
            // already cancelled when the task is scheduled, the task does not run.
            Task.Run(()=>StartPrintHarnessCore(m_PHCoreMenuId, m_cts.Token), m_cts.Token);
        }

        private void StartPrintHarnessCore(object commandId, CancellationToken token)
        {
            IntPtr menuPtr = new IntPtr((int)commandId);

            // Polls every two seconds; while the process has no main window yet, the handle list
            // is empty and the round is simply retried.
            while (!m_coreStarted && !token.IsCancellationRequested)
            {
                IntPtr[] hwnds = WindowsNative.FindMainWindowHandle(m_revitProcess.Id);
                if (0 < hwnds.Length)
                {
                    // Repeated each round, but UpdateBGRvtStatus raises the event only on the
                    // first change to Started.
                    UpdateBGRvtStatus(BGRvtStatus.Started);

                    foreach (IntPtr hwnd in hwnds)
                    {
                        // PostMessage does not wait for the window to handle the command, so
                        // posting continues until m_coreStarted is set from outside.
                        WindowsNative.PostMessage(hwnd, PHAppInfo.WM_COMMAND, menuPtr, menuPtr);
                    }
                }

                Thread.Sleep(1000 * 2);
            }
        }

        private void ResolveBGRvtCrash()
        {
            // A fresh timer and sample queue are made on each call; they live in this closure, not
            // in fields.
            System.Timers.Timer checkRevitStatusTimer = new System.Timers.Timer();
            checkRevitStatusTimer.Interval = 1000 * 10;
            const Int32 MaxDataCount = 4;
            Queue<Int32> cpuTimes = new Queue<Int32>(MaxDataCount);
            // Process id seen on the last tick; MinValue matches no real id, so the first tick
            // clears the queue.
            Int32 previousRevitId = Int32.MinValue;
            checkRevitStatusTimer.Elapsed += (e, g) =>
            {
                // Stopped while the tick runs so a slow tick cannot overlap the next one; it is
                // started again at the end.
                checkRevitStatusTimer.Stop();

                // Stop the timer to deal with crash or fatal error
                if(m_hasFatalError)
                {
                    // Returns without restarting the timer, so monitoring ends for good once a
                    // fatal error is reported.
                    return;
                }

                if (m_revitProcess != null)
                {
                    Int32 cpuTime = (Int32)m_revitProcess.UserProcessorTime.TotalMilliseconds;

                    // A new id means a relaunch, so CPU samples from the old process are dropped.
                    if (m_revitProcess.Id != previousRevitId)
                    {
                        cpuTimes.Clear();
                        previousRevitId = m_revitProcess.Id;
                    }

                    // Samples are kept only while the current view is Failed, and any other status
                    // empties the queue. A stall therefore needs four consecutive Failed ticks.
                    if(ItemStatus.Failed == m_viewMgr.CurrentViewStatus)
                    {
                        if(MaxDataCount == cpuTimes.Count)
                        {
                            cpuTimes.Dequeue();
                        }
                        cpuTimes.Enqueue(cpuTime);
                    }
                    else
                    {
                        cpuTimes.Clear();
                    }

                    m_revitProcess.Refresh();
                    
                    // The core successfully started. But then crashed
                    Boolean isRevitExited = m_revitProcess.HasExited && (BGRvtStatus.None != m_bgRvtStatus) && (BGRvtStatus.Crashed != m_bgRvtStatus);

                    // The core successfully started. But then got stuck
                    Boolean isStuck = m_coreStarted && (MaxDataCount == cpuTimes.Count) && (ItemStatus.Failed == m_viewMgr.CurrentViewStatus)
                                        && 1 > (cpuTime - cpuTimes.Peek());

                    // Stall example: samples 5000, 5200, 5200, 5200 ms, with the current sample
                    // last, give 5200 − 5000 = 200, which is not a stall. Four samples of 5200
                    // give 0 < 1, a stall: no user CPU time over three intervals of at least ten
                    // seconds. An exit counts only after some status was reported and while the
                    // status is not Crashed already.
                    if (isRevitExited || isStuck)
                    {
                        // If Crashed is already the status, UpdateBGRvtStatus returns false and no
                        // relaunch happens.
                        Boolean isToRestart = UpdateBGRvtStatus(BGRvtStatus.Crashed);
                        m_coreStarted = false;
                        cpuTimes.Clear();

                        if(isToRestart)
                        {
                            // The relaunch runs on this timer thread before the timer is started
                            // again.
                            this.RestartRevitApplication();
                        }
                    }
                }
                checkRevitStatusTimer.Start();
            };
            checkRevitStatusTimer.Start();
        }

        /// <summary>
        /// Handles at most one dialog per tick. It checks a Win32 dialog first, then a ribbon
        /// dialog, then a license dialog owned by a child LMU process; a later check runs only when
        /// the earlier ones find nothing.
        /// </summary>
        private void CloseRevitDialogTimer_Tick(object sender, EventArgs e)
        {
            //find the "Register Dialog"
            IntPtr handle = PHCloseDialog.FindWantedWin32Dialog(this.m_revitProcess.Id, 1);
            if (IntPtr.Zero != handle)
            {
                // A register reminder is answered inside IsRegesterDialog; any other Win32 dialog
                // found is closed.
                if(!IsRegesterDialog(handle))
                {
                    PHCloseDialog.CloseDialogProcess(handle);
                }
                return;
            }

            //find the "file cannot open Ribbon Dialog"
            handle = PHCloseDialog.FindWantedRibbonDialog(this.m_revitProcess.Id, 1);
            if (IntPtr.Zero != handle)
            {
                // A model upgrade dialog is left open; any other ribbon dialog gets WM_CLOSE.
                if (!PHCloseDialog.IsModelUpgradeDialog(handle))
                {
                    WindowsNative.SendMessage(handle, (int)WMessages.WM_CLOSE, IntPtr.Zero, IntPtr.Zero);
                }
                return;
            }

            //find the "License overtime Dialog"
            Process clmsProcess = null;
            try
            {
                // Only an LMU process whose parent is this Revit process counts; an exception
                // during the scan leaves clmsProcess null and ends the tick.
                Process[] lmusProcesses = Process.GetProcessesByName("LMU");
                foreach (Process lmuProcess in lmusProcesses)
                {
                    if (this.m_revitProcess.Id == PrintUtility.GetParentProcessId(lmuProcess.Id))
                    {
                        clmsProcess = lmuProcess;
                        break;
                    }
                }
            }
            catch { }
            if (clmsProcess != null)
            {
                handle = PHCloseDialog.FindWantedLicenseDialog(clmsProcess.Id, 1);
                if (IntPtr.Zero != handle)
                {
                    PHCloseDialog.CloseLicenseDialog(handle);
                }
            }
        }

        private Boolean UpdateBGRvtStatus(BGRvtStatus status)
        {
            // Returns false when the status does not change, so the event fires once per change
            // and repeated calls do nothing.
            if(m_bgRvtStatus == status)
            {
                return false;
            }

            // The status is stored only when a handler is attached; with none, m_bgRvtStatus keeps
            // its old value and false is returned.
            if (OnBGRvtStatusChanged != null)
            {
                m_bgRvtStatus = status;
                // With several handlers attached, the delegate call returns the last handler's
                // result.
                return OnBGRvtStatusChanged(status);
            }
            return false;
        }

        /// <summary>
        /// A dialog counts as the register reminder when the text of control 0x3FD starts with
        /// REMINDER. Its button with id 0x3FF is then clicked and the dialog gets a WM_COMMAND with
        /// id 1. Returns true only when that button is found.
        /// </summary>
        private Boolean IsRegesterDialog(IntPtr handle)
        {
            if (PHCloseDialog.GetControlText(handle, 0X3FD).StartsWith("REMINDER"))
            {
                IntPtr regesterLater = PHCloseDialog.FindButtonById(handle, 0X3FF);
                if (IntPtr.Zero != regesterLater)
                {
                    WindowsNative.SendMessage(regesterLater, (int)WMessages.BM_CLICK, IntPtr.Zero, IntPtr.Zero);
                    WindowsNative.SendMessage(handle, (Int32)WMessages.WM_COMMAND, new IntPtr(1), IntPtr.Zero);
                    return true;
                }
            }
            return false;
        }
    }
}
