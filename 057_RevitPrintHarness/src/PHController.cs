using System;
using System.Text;
using System.Timers;
using System.Windows.Forms;
using System.Diagnostics;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Revit.PrintHarness.HistoricalFailureInfo;
using Revit.PrintHarness.PHUtility;


namespace Revit.PrintHarness
{
    /// <summary>
    /// Runs the whole batch. Handlers arrive on pipe callbacks, on the timer's thread-pool thread
    /// and on the UI thread, and they all read and change the current view in m_viewMgr.
    /// </summary>
    public class PHController
    {
        #region Members
        private readonly string m_printerName = String.Empty;

        private PipeController m_pipeServer;
        private ViewDataMgr m_viewMgr;
        private PrintHarnessForm m_frm;
        private BGRevitMgr m_bgRvtMgr;
        private PrintHarnessTraceListener m_logger;

        public PrintHarnessTraceListener Logger
        {
            get { return m_logger; }
        }


        private string m_docName = String.Empty;

        // used to check if prevoius print job compeleted, is used when calculating job id of the current print job
        private DateTime m_previousTime = DateTime.MinValue;

        private System.Timers.Timer m_updatePrintStatusTimer;
        private string m_idOfCurrentView = String.Empty;
        private PrintFailureMonitor m_printMonitor;
        private bool m_isControlerRequestRevitRestart = false;
        private int m_requestedViewCountByBgRevit = 0;

        #endregion

        #region Public methods
        /// <summary>
        /// The order of steps matters. The log listener comes first so every later failure is
        /// traced. knownError is set to true before each rethrow that has already shown its own
        /// dialog, so Main does not show a second, generic one. The splash progress runs from 0 to
        /// MaxValue, which is 10.
        /// </summary>
        public PHController(string xmlFilePath, out bool knownError)
        {
            knownError = false;

            InitializeDataForm frmData = new InitializeDataForm();
            frmData.Value = 0;
            frmData.MaxValue = 10;
            frmData.Show();

            // Create the log file and write the initialization message
            InitializeLogWriter();
            Trace.WriteLine(PrintHarnessTraceListener.StartLine);

            frmData.Value = 1;

            // write harness version to log file
            PrintHarnessTraceListener.WriteEnviromentLog();

            frmData.Value = 4;

            try
            {
                InitializeMessageService();
            }
            catch (Exception)
            {
                PHMessageBox.ShowError(PHMsgPanelResource.InitializeMessageService);
                knownError = true;
                throw;
            }

            frmData.Value = 5;

            try
            {
                // initial data by loading the xml file which created by content parser.
                m_viewMgr = new ViewDataMgr(xmlFilePath);
                m_printerName = m_viewMgr.ViewsInfo.PrinterName;

                // write batch printer informations to log file
                PrintHarnessTraceListener.WriteRevitInfo(m_viewMgr.ViewsInfo);
            }
            catch (Exception)
            {
                PHMessageBox.ShowError(PHMsgPanelResource.InitializeViewsData);
                knownError = true;
                throw;
            }


            frmData.Value = 8;

            // No message text here. knownError stops Main from adding its generic error dialog.
            if (!ControllerHelper.CheckProjectFileExist(m_viewMgr.ViewsInfo.ProjectName) || !ControllerHelper.CheckInitialProjectFileExist())
            {
                knownError = true;
                throw new InvalidOperationException();
            }


            m_printMonitor = new PrintFailureMonitor(m_viewMgr.ViewsInfo.ProjectName, m_viewMgr.ViewsInfo.ProjectName);

            // initialize form
            m_frm = new PrintHarnessForm(m_viewMgr, this);

            // Initialize Revit
            m_bgRvtMgr = new BGRevitMgr(m_viewMgr);


            // Find doc name from full path
            string strFullPathName = m_viewMgr.ViewsInfo.ProjectName;
            // The base name is matched against spooler job names. For example, "C:\P\Tower.rvt"
            // becomes "Tower". With no backslash, LastIndexOf gives -1 and the whole string is
            // kept. The extension check ignores case and removes exactly 4 characters.
            m_docName = strFullPathName.Substring(strFullPathName.LastIndexOf('\\') + 1);
            if (m_docName.EndsWith(".rvt", StringComparison.OrdinalIgnoreCase))
            {
                m_docName = m_docName.Substring(0, m_docName.Length - 4);
            }

            frmData.Value = frmData.MaxValue;
            frmData.Close();
            frmData.Dispose();

            // System.Timers.Timer raises Elapsed on a thread-pool thread, every 1500 ms. It starts
            // here, so ticks begin before Start() runs the form.
            m_updatePrintStatusTimer = new System.Timers.Timer();

            m_updatePrintStatusTimer.Interval = 1500;
            m_updatePrintStatusTimer.Elapsed += new ElapsedEventHandler(m_updatePrintStatusTimer_Tick);
            m_updatePrintStatusTimer.Start();
        }

        /// <summary>
        /// Blocks until the form closes. The handler is subscribed before m_bgRvtMgr.Start() so
        /// that the first status change is not missed.
        /// </summary>
        public void Start()
        {
            // Launch the background Revit
            m_bgRvtMgr.OnBGRvtStatusChanged += m_bgRvtMgr_onBGRvtStatusChanged;
            m_bgRvtMgr.Start();

            // Start the PrintHarnessForm
            using (m_frm)
            {
                try
                {
                    // Exceptions leaving the message loop are swallowed. The print monitor is
                    // still closed in finally, and the form is disposed by the using block.
                    Application.Run(m_frm);
                }
                catch (Exception)
                {
                }
                finally
                {
                    // Runs whether the form closed normally or threw.
                    m_printMonitor.Close();
                }
            }

        }

        // when user abort the process, they expect harness to close as soon as potential,
        // so logging print result is not the top priority at that moment. We just end the process directly.
        // this result in harness can not create printMonitor file, but it is ok since when printMonitor is
        // missing, the default behavior of the process is start the next process -- this is as same as
        // the action which user abort the process manually.

        public void Close(bool byUser)
        {
            // The background process is killed before the pipe closes. A user close comes from the
            // form itself, so the form is only closed here when the close is not by the user.
            if (m_bgRvtMgr != null)
                m_bgRvtMgr.KillRevitApplication();

            if (m_pipeServer != null)
                m_pipeServer.Close();

            if (m_frm != null && !byUser)
                m_frm.Close();

            // AbortCurrentProcess kills this process, so nothing after it runs. Only a close that
            // is not by the user logs an error message.
            if (!byUser)
            {
                AbortCurrentProcess(PHMsgPanelResource.EncounteUnknownError);
                return;
            }

            AbortCurrentProcess(null);
        }

        #endregion Public methods

        #region Initialization methods
        /// <summary>
        /// Initialize log writer
        /// </summary>
        private void InitializeLogWriter()
        {
            m_logger = new PrintHarnessTraceListener(PHAppInfo.LogFileName);

            bool logInitialized = m_logger.Initialize();
            if (!logInitialized)
            {
                PHMessageBox.ShowWarning(PHMsgPanelResource.InitializeLogError);
                Trace.WriteLine(PHMsgPanelResource.InitializeLogError, LogCategory.Warning);
                return;
            }

            // Add the listener to the Trace
            Trace.Listeners.Add(m_logger);
        }


        private void InitializeMessageService()
        {
            m_pipeServer = new PipeController();
            m_pipeServer.onMessageReceived += ProcessReceivedMessagesFromCore;
            m_pipeServer.onPostMessageReceived += ProcessPostMessagesFromCore;

            m_pipeServer.StartListening();
        }
        #endregion Initialization methods

        #region Event handlers

        // This is to update UpdateFormInfo according to the change of BGRvtStatus
        private bool m_bgRvtMgr_onBGRvtStatusChanged(BGRvtStatus newStatus)
        {
            // Returns false only when a crash arrives after the last view, once the batch has been
            // completed. Every other status returns true.
            if (BGRvtStatus.Starting == newStatus)
            {
                m_frm.UpdateFormInfo(PHMsgPanelResource.CoreStatusStarting);
                Trace.WriteLine(PHMsgPanelResource.CoreStatusStarting);
            }
            else if (BGRvtStatus.Restarting == newStatus)
            {
                m_frm.UpdateFormInfo(PHMsgPanelResource.CoreStatusRestarting);
                Trace.WriteLine(PHMsgPanelResource.CoreStatusRestarting);
            }
            else if (BGRvtStatus.Crashed == newStatus)
            {
                // Only a view that was printing when the crash happened is marked Error. A more
                // specific error already recorded on it is kept.
                if (ItemStatus.Printing == m_viewMgr.CurrentViewStatus)
                {
                    m_viewMgr.CurrentViewStatus = ItemStatus.Error;

                    // No sufficient information to determine whether error occurs
                    // when communicating with customer program or communicating with printer.
                    // Mark the error status as Unknown.
                    if (m_viewMgr.CurrentView.m_extraErrorInfo == ExtraErrorInfo.NoError)
                    {
                        m_viewMgr.CurrentView.m_extraErrorInfo = ExtraErrorInfo.ErrorWhenCommunicationWithCoreUnkown;
                    }
                }
                ModifyStatus(null);

                if (!m_viewMgr.HasUnprinted())
                {
                    PrintCompelete();
                    return false;
                }
            } // else return by host batch printer command.

            return true;
        }

        private string ProcessReceivedMessagesFromCore(ReceiveMessage msg)
        {
            switch (msg)
            {
                // The reply to a startup is the project path for the core to open. It is null only
                // on the abort path, which ends this process.
                case ReceiveMessage.RCV_STARTUP:
                    // load project, when the core started
                    m_bgRvtMgr.InformCoreStarted();
                    string tempLoadSuccess = String.Format(PHMsgPanelResource.CoreStatusLoadingProject, m_viewMgr.ViewsInfo.ProjectName);
                    m_frm.UpdateFormInfo(tempLoadSuccess);
                    Trace.WriteLine(tempLoadSuccess);

                    // check whether project exist, sometime harness can not figure this out, when project is
                    // on cloud
                    if (!ControllerHelper.CheckProjectFileExist(m_viewMgr.ViewsInfo.ProjectName))
                    {
                        m_bgRvtMgr.KillRevitApplication();
                        AbortCurrentProcess(String.Format(PHMsgPanelResource.ProjectFileNotExist, m_viewMgr.ViewsInfo.ProjectName));
                        return null;
                    }

                    return m_viewMgr.ViewsInfo.ProjectName;

                case ReceiveMessage.RCV_GET_PRINT_CMD:

                    if (PHMsgPanelResource.CoreStatusPrinting != m_frm.StatusUIInfo)
                    {
                        m_frm.UpdateFormInfo(PHMsgPanelResource.CoreStatusPrinting);
                    }
           
                    // m_requestedViewCountByBgRevit counts requests since the last core startup.
                    // The first request after each startup is always handed out. From the second
                    // request on, the failure monitor may veto the view.
                    m_idOfCurrentView = m_viewMgr.FindNextView();

                    m_requestedViewCountByBgRevit++;
                    if (m_requestedViewCountByBgRevit > 1)
                    {
                        bool canBePrinted = m_printMonitor.CanBePrinted(m_idOfCurrentView, m_bgRvtMgr.RevitProcess);
                        if (!canBePrinted)
                        {
                            // This flag makes the next POST_CORE_STARTUP count as the controller's
                            // own restart, so no crash is recorded against the skipped view. The
                            // core receives InvalidViewId in place of the view id.
                            m_isControlerRequestRevitRestart = true;
                            m_viewMgr.CurrentViewStatus = ItemStatus.Error;
                            m_viewMgr.CurrentView.m_extraErrorInfo = ExtraErrorInfo.SkipFrequentlyCrashViewAutomatically;
                            ModifyStatus(null);
                            
                            return PHPipeInfo.InvalidViewId;
                        }
                    }

                    // The failure monitor records the print or the crash that follows against this view.
                    m_printMonitor.BeginPrint(m_viewMgr.CurrentView.m_name, m_idOfCurrentView, m_bgRvtMgr.RevitProcess);
                    return m_idOfCurrentView;


                case ReceiveMessage.RCV_IS_ALLOW_PRINTING:
                    // The reply is bool.ToString(), which is "True" or "False".
                    return CanContinue().ToString();

                default:
                    throw new InvalidOperationException();
            }

        }

        //Can continue is checked by BGRevit
        //To prevent scenario : right after MarkViewPrinted 
        //  && last finished subview is placed in mar&&i-views
        //to call CanContinue==false
        //Synchronized needed
        [MethodImpl(MethodImplOptions.Synchronized)]
        private bool CanContinue()
        {
            // whether to go ahead print next view, PHMsgPanelResource.ViewStatusSkip is the first one
            // so we do not need to check before
            if (m_viewMgr.CurrentViewIndex == 0 && ItemStatus.Skipped == m_viewMgr.CurrentViewStatus)
            {
                return true;
            }

            //If we see the status is Printed at very early stage, all views wont be cancelled correctly.
            if (ItemStatus.Printed == m_viewMgr.CurrentViewStatus || ItemStatus.Error == m_viewMgr.CurrentViewStatus)
            {
                return true;
            }

            // skip by user
            return false;
        }

        /// <summary>
        /// Fire-and-forget notifications from the core. Nothing is returned over the pipe.
        /// </summary>
        private void ProcessPostMessagesFromCore(PostMessage msg, string msgText)
        {
            switch (msg)
            {
                case PostMessage.POST_INVALID_VIEWID:
                    // This includes : 1.No such view in the project
                    //2.No temp hide anotation category
                    //3.No suitable 3d view incase of section/callout since they cannot export
                    m_viewMgr.CurrentViewStatus = ItemStatus.Error;
                    m_viewMgr.CurrentView.m_extraErrorInfo = ExtraErrorInfo.ViewIDInvalid;
                    ModifyStatus(msgText);
                    break;

                case PostMessage.POST_JOB_ALL_COMP:
                    m_printMonitor.Close();
                    PrintCompelete();
                    break;

                case PostMessage.POST_CORE_STARTUP:
                    m_bgRvtMgr.InformCoreStarted();
                    // Reset on every startup, so the first view request after a restart skips the
                    // failure-monitor check.
                    m_requestedViewCountByBgRevit = 0;

                    // if controller request revit to restart, we do not need handle it.
                    if (m_isControlerRequestRevitRestart)
                    {
                        m_isControlerRequestRevitRestart = false;
                        break;
                    }

                    // if revit is not asked to restart by process, that means last restart is caused
                    // by host batchprinter or revit crashes unexpectedly.
                    if (!String.IsNullOrEmpty(m_idOfCurrentView))
                    {
                        // A restart the controller did not ask for counts as one failed print of
                        // the last view handed out.
                        m_printMonitor.InformPrintStatus(m_idOfCurrentView, false);
                    }

                    break;

                case PostMessage.POST_BGCOREEXIT:
                    // This handles the scenario when BGRevit is crashed/suddenExit
                    //mark revit crashed.
                    //first mark this view as crashed.
                    if (!m_bgRvtMgr_onBGRvtStatusChanged(BGRvtStatus.Crashed))
                    {
                        break;
                    }
                    m_viewMgr.CurrentView.m_extraErrorInfo = ExtraErrorInfo.ErrorWhenCommunicationWithCoreCrashed;
                    m_bgRvtMgr.RestartRevitApplication();
                    break;

                case PostMessage.POST_EXU_STOP:
                    m_bgRvtMgr.InformFatalError();
                    // The modal box blocks this callback until the user acknowledges it. Revit is
                    // then killed and this process ends.
                    PHMessageBox.ShowError(msgText, MessageBoxButtons.OK);
                    m_bgRvtMgr.KillRevitApplication();
                    AbortCurrentProcess(PHMsgPanelResource.EncounteUnknownError);
                    break;

                // this messsage now only indicate that Spool file is coming to port monitor folder
                // Update status to Spool here, and print success will be turned to success 
                // when we found print job is completed.
                case PostMessage.POST_ALLOW_PRINT_STARTED:
                    // eg Eviction printer
                    m_viewMgr.CurrentViewStatus = ItemStatus.Spooling;

                    // This may end the process if the user cancels. The job id lookup below then
                    // never runs.
                    CheckDefaultPrinter();
                    // Looks for a job from this user for this document that was submitted after
                    // m_previousTime. If none is found, the value is JOB_UNKOWN.
                    m_viewMgr.CurrentViewJobId = GetCurrentJobId(m_printerName, m_docName);

                    // Counts as a successful print for the failure monitor. Completion in the
                    // spooler is tracked separately, by the timer.
                    m_printMonitor.InformPrintStatus(m_idOfCurrentView, true);
                    break;

                case PostMessage.POST_JOB_FIND_ID:
                    CheckDefaultPrinter();
                    // Should last non-null value, since this message will only sent once after core started.
                    // We will use this value to calculate job id of the first view printed after core(BGRevit) restarted,
                    m_previousTime = PrintUtility.FindMaximalSubmitTime(m_printerName);
                    // Core thread will pause here, to wait harness monitor the print job status.
                    // In our use case, no pause will occur, but it is ok, so we leave this msg here.
                    m_viewMgr.CurrentViewStatus = ItemStatus.Printing;
                    ModifyStatus(null);
                    break;

                default:
                    Debug.Assert(false);
                    break;
            }
        }

        /// <summary>
        /// The timer is stopped first so that no tick changes view statuses after the result has
        /// been logged.
        /// </summary>
        private void PrintCompelete()
        {
            m_updatePrintStatusTimer.Stop();

            m_bgRvtMgr.KillRevitApplication();

            // do it after killing revit process, since we do not want notepad to post WM_PAINT message to
            // window, and cause a probable leak.
            LogPrintResult();

            // The form message depends only on whether any view ended in Error.
            List<ViewInfo> errorViews = m_viewMgr.GetErrorViews();

            // msg in pipe info will not be returned to gui, and we also do not return it from pipe
            if (errorViews.Count == 0)
            {
                // Printed view might greater than PrintFinished
                m_frm.UpdateFormInfo(PHMsgPanelResource.PrintFinished);
            }
            else
            {
                m_frm.UpdateFormInfo(PHMsgPanelResource.PrintFinishedWithError);
            }
        }

        // Spooling is only updated when request arrives, which means if the paperout or offline happens
        // during printing, the status bar will not be updated in time. so we update the status bar in timer.

        // Here we also need to update status bar according to job id of current status, but we can not
        // get correct job id here, since m_dwJobId = -1 returned from pDocInfo1 == null, but in fact currently 
        // the printer is printing this document/view.
        // this could be considered as a bug of spooler, but we need wait for HSD since this is a botton-layer issue.
        // harness is now update status bar by resolving problem by message sent from batch printer..
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void m_updatePrintStatusTimer_Tick(object sender, EventArgs e)
        {
            // we need stop timer here since update jobs are cost high usage of cpu
            m_updatePrintStatusTimer.Stop();

            // prevent crash when the UpdatePrintJobStatus function change CurrentViewStatus inside.
            ItemStatus statusBeforeUpdated = m_viewMgr.CurrentViewStatus;

            try
            {
                ControllerHelper.UpdatePrintJobStatus(m_printerName, m_viewMgr);
            }
            catch (Exception)
            {
                //As a fall back mechanism, to avoid exception thrown in this worker thread, with handled in the main thread.
                m_viewMgr.CurrentViewStatus = ItemStatus.Printed;
            }

            // The UI is refreshed only when the spooler check actually changed the status.
            if (statusBeforeUpdated != m_viewMgr.CurrentViewStatus)
            {
                ModifyStatus(null);
            }

            m_updatePrintStatusTimer.Start();
        }

        #endregion Event handlers

        #region Supplementary methods
        /// <summary>
        /// Each Retry checks again by recursion, so the method returns only once the printer
        /// matches or the process has been aborted. The name comparison ignores case.
        /// </summary>
        private void CheckDefaultPrinter()
        {
            string printerName = PrintUtility.GetDefaultPrinterName();
            if (String.IsNullOrEmpty(printerName))
            {
                string msgNotFound = String.Format(PHMsgPanelResource.DefaultPrinterNotFound, "\n");
                DialogResult result = PHMessageBox.ShowWarning(msgNotFound, MessageBoxButtons.RetryCancel);
                if (DialogResult.Retry == result)
                {
                    CheckDefaultPrinter();
                    return;
                }

                m_bgRvtMgr.KillRevitApplication();
                AbortCurrentProcess(PHMsgPanelResource.AbortForNoDefaultPrinter);
            }
            else if (String.Compare(printerName, m_printerName, true) != 0)
            {
                string msgChanged = String.Format(PHMsgPanelResource.DefaultPrinterChanged,
                    "\n", m_printerName, printerName);
                DialogResult result = PHMessageBox.ShowWarning(msgChanged, MessageBoxButtons.RetryCancel);
                if (DialogResult.Retry == result)
                {
                    CheckDefaultPrinter();
                    return;
                }

                m_bgRvtMgr.KillRevitApplication();
                AbortCurrentProcess(PHMsgPanelResource.AbortDefaultPrinterChanged);
            }
        }

        /// <summary>
        /// A job id is returned only when a matching spooler job is found. Otherwise the JOB_UNKOWN
        /// status value is cast to int.
        /// </summary>
        private int GetCurrentJobId(string printerName, string docName)
        {
            JOB_INFO_1 ji;
            if (PrintUtility.GetJobsFromPrinter(printerName, docName, Environment.UserName, m_previousTime, out ji))
            {
                return (int)ji.JobId;
            }

            return (int)PrintUtility.JobStatus.JOB_UNKOWN;
        }

        /// <summary>
        /// The progress step advances only while the current view is in a final state, Printed or
        /// Error. The status text is always refreshed.
        /// </summary>
        public void ModifyStatus(string errorInfo)
        {
            if (ItemStatus.Printed == m_viewMgr.CurrentViewStatus || ItemStatus.Error == m_viewMgr.CurrentViewStatus)
            {
                m_frm.UpdateStep();
            }
            m_frm.UpdateStatusInfo();
        }

        private void LogPrintResult()
        {
            // In scenario like callout view can not be exported, this method will be called 
            // before showing the dialog.
            if (null == m_logger)
            {
                return;
            }

            // With no view data there is no summary to write. The listener is still closed so the
            // log file is released.
            if (null == m_viewMgr)
            {
                Trace.WriteLine(PrintHarnessTraceListener.EndLine);
                Trace.Listeners.Remove(m_logger);
                m_logger.Close();
                return;
            }

            // Exceptions while building the summary are swallowed. The end line and listener
            // teardown below still run.
            try
            {
                List<ViewInfo> errorViews = m_viewMgr.GetErrorViews();

                string strResult = null;

                if (errorViews.Count == 0)
                {
                    if (!m_viewMgr.HasUnprinted())
                    {
                        Trace.WriteLine(PHMsgPanelResource.Log_PrintFinished);
                    }
                    else
                    {
                        strResult = String.Format(PHMsgPanelResource.PrintNotFinished, m_viewMgr.FinishedViewCount);
                        Trace.WriteLine(strResult, LogCategory.Warning);
                    }
                }
                else
                {
                    // The error view names follow the summary, one per line, each indented with a
                    // tab. For example, 2 error views with views still unprinted use
                    // PrintNotFinishedWithErrorViews, with FinishedViewCount and 2.
                    StringBuilder sb = new StringBuilder();
                    foreach (ViewInfo ci in errorViews)
                    {
                        sb.AppendLine("\t" + ci.m_name);
                    }

                    if (!m_viewMgr.HasUnprinted())
                    {
                        strResult = String.Format(PHMsgPanelResource.PrintFinishedWithErrorViews, errorViews.Count);
                    }
                    else
                    {
                        strResult = String.Format(PHMsgPanelResource.PrintNotFinishedWithErrorViews
                            , m_viewMgr.FinishedViewCount, errorViews.Count);
                    }

                    strResult += Environment.NewLine + sb;
                    Trace.Write(strResult, LogCategory.Warning);
                }
            }
            catch (Exception)
            {
                // be silent
            }

            Trace.WriteLine(PrintHarnessTraceListener.EndLine);
            Trace.Listeners.Remove(m_logger);
            m_logger.Close();
        }


        /// <summary>
        /// Writes the optional error and the result summary, then kills this process at once. No
        /// finally blocks or form close handlers run after the kill.
        /// </summary>
        private void AbortCurrentProcess(string strErrorMessage)
        {
            try
            {
                if (!String.IsNullOrEmpty(strErrorMessage))
                {
                    Trace.WriteLine(strErrorMessage, LogCategory.Error);
                }

                // log before kill process
                LogPrintResult();

                // kill process, do not dispose because we do not won't handle finalizer
                Process.GetCurrentProcess().Kill();
            }
            // be slient, do not log it, since log file might be locked by using statement
            // and kill process is under using statement
            catch (Exception)
            {
            }
        }
        #endregion Supplementary methods
    }//controller
}//namespace
