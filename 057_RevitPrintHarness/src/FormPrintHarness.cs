/*
 * Shows a batch-print progress window and keeps the per-view print state that drives it.
 * ViewDataMgr loads the list of views from a storage file and walks through them in order with a
 * retry limit, turning each view's status flags into display text. PrintHarnessForm reads that
 * shared state to fill a progress bar, a two-column list of view names and statuses, a status-bar
 * line and a tray icon tooltip. Its public Update methods can be called from any thread and
 * marshal onto the UI thread before touching controls. Closing the form while views remain
 * unprinted asks for confirmation and then closes the controller.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Revit.PrintHarness.PHUtility;
using System.Drawing;
using System.Diagnostics;
using System.ComponentModel;
using System.Collections.Generic;

namespace Revit.PrintHarness
{
    /// <summary>
    /// Interface of print master.
    /// </summary>
    public class PrintHarnessForm : Form
    {
        /// <summary>
        /// Shared print state: the progress bar, list rows, tray text and close checks all read it,
        /// so row i of the list view stands for Views[i] here.
        /// </summary>
        ViewDataMgr m_viewMgr;
        private PHController m_controller;
        /// <summary>
        /// Set only when the log is opened through the fallback shell launch in btnViewLog_Click;
        /// stays null otherwise.
        /// </summary>
        private Process m_logViewProcess = null;

        private IContainer components;
        private Button btnHide;
        private Button btnHelp;
        private Button btnViewLog;
        private Label labelProgess;
        private ProgressBar progressBarPrintStatus;
        private ListView listViewStatus;
        private Button btnAbortPrint;
        private NotifyIcon notifyIcon;
        private ContextMenuStrip notifyContextMenuStrip;
        private ToolStripMenuItem toolStripMenuItemOpen;
        private ToolStripMenuItem toolStripMenuItemAbort;
        private ColumnHeader columnHeaderName;
        private ColumnHeader columnHeaderStatus;
        private ToolTip toolTipStatus;
        private ToolStripMenuItem toolStripMenuItemViewLog;
        private StatusStrip statusStrip;
        private ToolStripStatusLabel statusBarCoreStatus;

        /// <summary>
        /// Delegate shapes used with Invoke so the private updaters can re-enter themselves on the
        /// UI thread with the same arguments.
        /// </summary>
        private delegate void PrintInfoUpdated(PrintHarnessForm sender, string infor);
        private delegate void PrintStepUpdated(PrintHarnessForm sender);

        /// <summary>
        /// Any exception during setup is swallowed, so a failed initialization still yields a form
        /// object, possibly with empty or partial controls.
        /// </summary>
        public PrintHarnessForm(ViewDataMgr viewMgr, PHController controller)
        {
            try
            {
                InitializeComponent();
                m_viewMgr = viewMgr;
                m_controller = controller;
                // Must run after InitializeComponent and after m_viewMgr is set, since it sizes
                // the progress bar and fills the list from the view manager.
                InitializePrintJobs();
            }
            catch (Exception /*e*/)
            {
                //
                // No explicit error handling is implemented for any fatal or non-fatal errors in the UI.
                // Those kinds of errors should be handled by PrintDaemon itself.
                //
            }
        }
        
        /// <summary>
        /// Returns the compacted text shown in the status bar, which may carry leading padding
        /// spaces and an ellipsis; the full text is kept in the label's Tag.
        /// </summary>
        public string StatusUIInfo
        {
            get
            {
                return statusBarCoreStatus.Text;
            }
        }

        #region UpdateUI
        /// <summary>
        /// Callable from a worker thread: Invoke blocks the caller until the UI thread has run the
        /// update, and the call then returns without running the body a second time.
        /// </summary>
        public void UpdateStep()
        {
            if(this.InvokeRequired)
            {
                this.Invoke(new PrintStepUpdated(UpdateStep), new object[] { this });
                return;
            }

            UpdateStep(this);
        }

        /// <summary>
        /// Refreshes the status column of the list view through UpdateListView, marshalling to the
        /// UI thread first when needed.
        /// </summary>
        public void UpdateStatusInfo()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new EventHandler(this.UpdateListView), new object[] { this, new EventArgs() });
                return;
            }

            UpdateListView(this, new EventArgs());
        }

        /// <summary>
        /// Pushes a status-bar message; when no views remain unprinted, the private overload also
        /// switches the form to its finished state.
        /// </summary>
        public void UpdateFormInfo(String info)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new PrintInfoUpdated(UpdateFormInfo), new object[] { this, info });
                return;
            }

            UpdateFormInfo(this, info);
        }

        #endregion

        #region Events
        /// <summary>
        /// Overriden the close event of main form, so that can specify user's clicking behavior in case the printjobs runned unfinished when closing the dialog directly.
        /// When confirm to abort the progress, then dispose it. Otherwise, cancel closed events. 
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            try
            {
                // The prompt appears only when no error is flagged and at least one view is still
                // unfinished; otherwise the form closes without asking.
                if (PrintHarness.IsError == false && m_viewMgr.HasUnprinted())
                {
                    Trace.WriteLine(PHMsgPanelResource.PrintJobTryToAbort);
                    DialogResult dr = PHUtility.PHMessageBox.ShowWarning(PHMsgPanelResource.CloseMessage, MessageBoxButtons.YesNo);
                    if (DialogResult.No == dr)
                    {
                        // Setting Cancel and returning keeps the form open and skips closing the
                        // controller.
                        e.Cancel = true;
                        Trace.WriteLine(PHMsgPanelResource.PrintJobAbortCancelled);
                        return;
                    }

                    Trace.WriteLine(PHMsgPanelResource.PrintJobAborted);
                }

                base.OnFormClosing(e);
                // The tray icon is hidden before the controller is closed, so the icon does not
                // stay in the notification area once the form is gone.
                notifyIcon.Visible = false;
                m_controller.Close(true);
            }
            catch
            {
            }
        }

        private void btnAbortPrint_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void btnHide_Click(object sender, EventArgs e)
        {
            ShowMainForm(false);
        }

        private void btnViewLog_Click(object sender, EventArgs e)
        {
            // Checked before any launch attempt, so a missing log produces a warning and neither
            // viewer is started.
            string logFilePath = m_controller.Logger.FullLogFileName;
            if(!File.Exists(logFilePath))
            {
                PHUtility.PHMessageBox.ShowWarning(string.Format(PHMsgPanelResource.LogFileNotFound, logFilePath));
                return; 
            }

            try
            {
                // Reads the default value of the HTTP open command under HKEY_CLASSES_ROOT to find
                // the program that opens web links; a missing key makes the next line throw, which
                // falls through to the shell launch below.
                Microsoft.Win32.RegistryKey handlers = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(@"HTTP\shell\open\command", Microsoft.Win32.RegistryKeyPermissionCheck.ReadSubTree);
                string handlerPath = handlers.GetValue(null) as string;
                if (!string.IsNullOrEmpty(handlerPath))
                {
                    // Splitting on quotes with empty entries removed keeps the first quoted
                    // segment, e.g. "C:\Apps\viewer.exe" "%1" becomes C:\Apps\viewer.exe.
                    handlerPath = handlerPath.Split(new char[] { '"' }, StringSplitOptions.RemoveEmptyEntries)[0].Trim();
                }
                handlers.Close();
                // Used only when the parsed path is an existing file; otherwise control falls
                // through to opening the log file with its associated program.
                if (File.Exists(handlerPath))
                {
                    System.Diagnostics.ProcessStartInfo processInfo = new ProcessStartInfo
                    {
                        FileName = handlerPath,
                        Arguments = "\"" + logFilePath + "\"",
                        UseShellExecute = true
                    };
                    System.Diagnostics.Process.Start(processInfo);

                    return;
                }
            }
            catch (Exception)
            {
                //Launch local viewer
            }
            //Ready to launch local viewer

            try
            {
                // Fallback: shell-executing the log path opens it with whatever program is
                // associated with its extension.
                m_logViewProcess = System.Diagnostics.Process.Start(new ProcessStartInfo(logFilePath) { UseShellExecute = true });
            }
            catch (Exception)
            {
                PHUtility.PHMessageBox.ShowError(string.Format(PHMsgPanelResource.StartViewLogProcessError, logFilePath));
            }
        }

        private void notifyIcon_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            ShowMainForm(true);
        }

        /// <summary>
        /// Builds the help address from the application version number and the current UI culture's
        /// three-letter Windows language name in upper case, then lets the shell open it.
        /// </summary>
        public static void ShowMonitorBatchPrintHelp()
        {
            string helpUrl = "http://help.vendor.example/view/RVT/{0}/{1}/?contextId=HID_BP_STATUS";
            string openingHelpUrl = string.Format(helpUrl, PHAppInfo.VersionNumber, System.Threading.Thread.CurrentThread.CurrentUICulture.ThreeLetterWindowsLanguageName.ToUpper());

            System.Diagnostics.ProcessStartInfo processInfo = new ProcessStartInfo
            {
                FileName = openingHelpUrl,
                UseShellExecute = true
            };
            System.Diagnostics.Process.Start(processInfo);
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            ShowMonitorBatchPrintHelp();
        }

        private void PrintHarnessForm_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            ShowMonitorBatchPrintHelp();
        }

        private void toolStripMenuItemOpen_Click(object sender, EventArgs e)
        {
            ShowMainForm(true);
        }

        private void toolStripMenuItemAbort_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void listViewStatus_MouseMove(object sender, MouseEventArgs e)
        {
            // Only the name column (sub item 0) is measured; the tooltip shows the full view name
            // when it is wider than that column.
            ListViewItem item = listViewStatus.GetItemAt(e.X, e.Y);
            if (null == item)
                return;

            ListViewItem.ListViewSubItem subItem = item.SubItems[0];
            string text = subItem.Text;

            // Limite the name display length and customized the tooltip.
            string oldTipText = toolTipStatus.GetToolTip(listViewStatus);

            using (Graphics g = listViewStatus.CreateGraphics())
            {
                Size size = g.MeasureString(text, listViewStatus.Font).ToSize();
                if (columnHeaderName.Width < size.Width)
                {
                    // Re-set only when the text changed or the tip was turned off, so repeated
                    // mouse moves over the same long name leave the current tooltip alone.
                    if (oldTipText != text || !toolTipStatus.Active)
                    {
                        toolTipStatus.Active = true;
                        toolTipStatus.SetToolTip(listViewStatus, text);
                    }
                }
                else
                {
                    // The tooltip is switched off only when the hovered text differs from the
                    // current tip text.
                    if (oldTipText != text)
                        toolTipStatus.Active = false;
                }
            }
        }

        #endregion

        #region Private methods
        /// <summary>
        /// Toggles between the window and the tray icon: the icon is visible exactly when the form
        /// is hidden.
        /// </summary>
        private void ShowMainForm(bool shown)
        {
            notifyIcon.Visible = !shown;
            if (shown == true)
            {
                // On show the form is made visible before leaving the minimized state; on hide it
                // is minimized first and then hidden.
                Visible = shown;
                WindowState = FormWindowState.Normal;
                Activate();
            }
            else
            {
                WindowState = FormWindowState.Minimized;
                Visible = shown;
            }
        }

        /// <summary>
        /// Update print current job step.
        /// </summary>
        /// <param name="form">Form to update.</param>
        private void UpdateStep(PrintHarnessForm form)
        {
            if (form.InvokeRequired)
            {
                form.Invoke(new PrintStepUpdated(UpdateStep), new object[] { form });
                return;
            }

            try
            {
                // FinishedViewCount never exceeds ViewsCount, which InitializePrintJobs set as
                // Maximum, so the value stays in the bar's range.
                progressBarPrintStatus.Value = m_viewMgr.FinishedViewCount;
                UpdateNotifyIconText();
            }
            catch (Exception /*e*/)
            {
                //no exception handling...
            }
        }

        /// <summary>
        /// Update Status information that displayed in main form.
        /// </summary>
        /// <param name="infor">Information in status bar.</param>
        private void UpdateFormInfo(PrintHarnessForm form, String infor)
        {
            if (form.InvokeRequired)
            {
                form.Invoke(new PrintInfoUpdated(UpdateFormInfo), new object[] { form, infor });
                return;
            }

            try
            {
                // Set tooltip when the text is too long.
                statusBarCoreStatus.Text = CompactString(infor);
                // The uncompacted text is kept in Tag so the tooltip can show it in full.
                statusBarCoreStatus.Tag = infor;
                using (Graphics g = statusStrip.CreateGraphics())
                {
                    Size size = g.MeasureString(statusBarCoreStatus.Tag.ToString(), statusBarCoreStatus.Font).ToSize();
                    // The full text is measured against the list view width, the width the
                    // compacted label is fitted to.
                    if (listViewStatus.Width < size.Width)
                    {
                        toolTipStatus.Active = true;
                        toolTipStatus.SetToolTip(statusStrip, statusBarCoreStatus.Tag.ToString());
                    }
                    else
                        toolTipStatus.Active = false;
                }

                // Finished state: once every view counts as finished, the abort controls become
                // close and exit, the form is brought back from the tray and a beep is played.
                if (!m_viewMgr.HasUnprinted())
                {
                    btnAbortPrint.Text = PHMsgPanelResource.btnCloseText;
                    toolStripMenuItemAbort.Text = PHMsgPanelResource.menuStripExitText;
                    // String equality compares values, so the text turns red only when the message
                    // is exactly the resource's finished-with-error text.
                    if (PHMsgPanelResource.PrintFinishedWithError == infor)
                    {
                        statusBarCoreStatus.ForeColor = System.Drawing.Color.Red;
                    }
                    ShowMainForm(true);
                    PHUtility.WindowsNative.MessageBeep(0);
                }
            }
            catch (Exception)
            {
                //No exception handling.
            }
        }

        /// <summary>
        /// Compact the text when the text is too long.
        /// </summary>
        /// <param name="info">Text need to compaction.</param>
        /// <returns>Text after compaction.</returns>
        private string CompactString(string info)
        {
            try
            {
                // Compact the beginning.
                string resultText = string.Empty;
                // The margin is the horizontal offset of the list view from the status strip;
                // leading spaces line the status text up with the list's left edge.
                int margin = listViewStatus.Left - statusStrip.Left;
                StringFormat format = new StringFormat();
                format.FormatFlags = StringFormatFlags.MeasureTrailingSpaces;

                int width = 0;
                int beforeWidth = width;
                // Adds one space at a time until the measured width reaches the margin;
                // MeasureTrailingSpaces makes the spaces count. If margin is zero or negative no
                // spaces are added.
                while (width < margin)
                {
                    resultText += " "; // Insert first blank space exclude the status icon place.
                    beforeWidth = width;
                    using (Graphics g = statusStrip.CreateGraphics())
                    {
                        width = g.MeasureString(resultText, statusBarCoreStatus.Font, 0, format).ToSize().Width;
                    }
                }
                // Keeps whichever space count lands closer to the margin, e.g. margin 11 with
                // widths 5, 10, 15: the loop stops at 15, and since 11-10=1 is less than 15-11=4,
                // one space is dropped and width becomes 10.
                if (margin - beforeWidth < width - margin && string.Empty != resultText)
                {
                    resultText = resultText.Substring(0, resultText.Length - 1);
                    width = beforeWidth;
                }
                int left = statusStrip.Left + width;
                // The room left for the message runs from the end of the padding to the list
                // view's right edge.
                int maxWidth = listViewStatus.Right - left;

                // Compact the tail.
                TextFormatFlags flags = TextFormatFlags.PathEllipsis | TextFormatFlags.EndEllipsis;

                // The padding is prefixed to the tail-compacted message; any exception here
                // returns the original text unchanged.
                return resultText + PrintUtility.CompactNameWithEllipsis(info, new Size(maxWidth, 0), statusBarCoreStatus.Font, flags);
            }
            catch (Exception)
            {
            }

            return info;
        }

        /// <summary>
        /// Update process information when print job is transferring.
        /// </summary>
        /// <param name="sender">Form of printhelper.</param>
        /// <param name="e">Arguments.</param>
        private void UpdateListView(Object sender, EventArgs e)
        {
            // Only a PrintHarnessForm sender is handled; any other sender returns without changing
            // anything.
            PrintHarnessForm form = sender as PrintHarnessForm;
            if (null == form)
            {
                return;
            }

            if (form.InvokeRequired)
            {
                form.Invoke(new EventHandler(this.UpdateListView), new object[] { form });
                return;
            }

            try
            {
                // Only update the information of the previous and the current item.
                int beginCount = 1 > m_viewMgr.CurrentViewIndex ? 0 : m_viewMgr.CurrentViewIndex - 1;
                for (int i = beginCount; i <= m_viewMgr.CurrentViewIndex; ++i)
                {
                    ListViewItem item = form.listViewStatus.Items[i];
                    // Rows built by ViewDataMgr have exactly two columns; any other shape stops
                    // the refresh.
                    if (2 != item.SubItems.Count)
                    {
                        return;
                    }

                    ListViewItem.ListViewSubItem subItem = item.SubItems[1];
                    bool highlight = false;
                    subItem.Text = m_viewMgr.GetViewStatusMsg(i, out highlight);
                    if (i == m_viewMgr.CurrentViewIndex)
                    {
                        // Only the current view's status is written to the trace log, so the
                        // previous row's refresh is not logged again.
                        Trace.WriteLine(m_viewMgr.CurrentView.m_name + ": " + subItem.Text, LogCategory.Info);
                    }

                    if (highlight)
                    {
                        if (item.UseItemStyleForSubItems)
                        {
                            // A sub item's ForeColor has no effect while the item applies its own
                            // style to all sub items, so that must be turned off first.
                            item.UseItemStyleForSubItems = false;
                        }
                        subItem.ForeColor = System.Drawing.Color.Red;
                    }
                    else
                    {
                        subItem.ForeColor = System.Drawing.SystemColors.WindowText;
                    }
                }
            }
            catch (Exception /*exp*/)
            {
            }
        }

        private void UpdateNotifyIconText()
        {
            // Completion is the truncated percentage of finished views, e.g. 3 of 8 gives 37.5,
            // shown as 37; a line break is passed as the first format argument.
            int totalCount = m_viewMgr.ViewsCount;
            int errorCount = m_viewMgr.GetErrorViews().Count;
            int finishedCount = m_viewMgr.FinishedViewCount;
            // Avoid divide by zero.
            int completeStatus = (int)((float)finishedCount / (float)totalCount * 100);
            notifyIcon.Text = string.Format(PHMsgPanelResource.NotifyIconTipText, "\n",
                completeStatus, errorCount);
        }

        /// <summary>
        /// Initialize the Viws to be printed
        /// </summary>
        private void InitializePrintJobs()
        {
            // One step per view: the bar reaches Maximum when FinishedViewCount equals ViewsCount.
            progressBarPrintStatus.Maximum = m_viewMgr.ViewsCount;
            progressBarPrintStatus.Step = 1;
            UpdateNotifyIconText();
            listViewStatus.Items.Clear();
            // Rows are added in the same order as Views, which the index-based refresh in
            // UpdateListView relies on.
            listViewStatus.Items.AddRange(m_viewMgr.ListViewItems);
        }


        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout; the tray menu's view-log item shares btnViewLog_Click, and
        /// btnAbortPrint carries DialogResult.Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PrintHarnessForm));
            this.btnHide = new System.Windows.Forms.Button();
            this.btnHelp = new System.Windows.Forms.Button();
            this.btnViewLog = new System.Windows.Forms.Button();
            this.labelProgess = new System.Windows.Forms.Label();
            this.progressBarPrintStatus = new System.Windows.Forms.ProgressBar();
            this.listViewStatus = new System.Windows.Forms.ListView();
            this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderStatus = new System.Windows.Forms.ColumnHeader();
            this.btnAbortPrint = new System.Windows.Forms.Button();
            this.notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this.notifyContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItemOpen = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemAbort = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemViewLog = new System.Windows.Forms.ToolStripMenuItem();
            this.toolTipStatus = new System.Windows.Forms.ToolTip(this.components);
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.statusBarCoreStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.notifyContextMenuStrip.SuspendLayout();
            this.statusStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnHide
            // 
            resources.ApplyResources(this.btnHide, "btnHide");
            this.btnHide.Name = "btnHide";
            this.btnHide.UseVisualStyleBackColor = true;
            this.btnHide.Click += new System.EventHandler(this.btnHide_Click);
            // 
            // btnHelp
            // 
            resources.ApplyResources(this.btnHelp, "btnHelp");
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // btnViewLog
            // 
            resources.ApplyResources(this.btnViewLog, "btnViewLog");
            this.btnViewLog.Name = "btnViewLog";
            this.btnViewLog.UseVisualStyleBackColor = true;
            this.btnViewLog.Click += new System.EventHandler(this.btnViewLog_Click);
            // 
            // labelProgess
            // 
            resources.ApplyResources(this.labelProgess, "labelProgess");
            this.labelProgess.Name = "labelProgess";
            this.labelProgess.UseCompatibleTextRendering = true;
            // 
            // progressBarPrintStatus
            // 
            resources.ApplyResources(this.progressBarPrintStatus, "progressBarPrintStatus");
            this.progressBarPrintStatus.Name = "progressBarPrintStatus";
            this.progressBarPrintStatus.Step = 1;
            // 
            // listViewStatus
            // 
            resources.ApplyResources(this.listViewStatus, "listViewStatus");
            this.listViewStatus.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderName,
            this.columnHeaderStatus});
            this.listViewStatus.FullRowSelect = true;
            this.listViewStatus.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listViewStatus.HideSelection = false;
            this.listViewStatus.Name = "listViewStatus";
            this.listViewStatus.TabStop = false;
            this.listViewStatus.UseCompatibleStateImageBehavior = false;
            this.listViewStatus.View = System.Windows.Forms.View.Details;
            this.listViewStatus.MouseMove += new System.Windows.Forms.MouseEventHandler(this.listViewStatus_MouseMove);
            // 
            // columnHeaderName
            // 
            resources.ApplyResources(this.columnHeaderName, "columnHeaderName");
            // 
            // columnHeaderStatus
            // 
            resources.ApplyResources(this.columnHeaderStatus, "columnHeaderStatus");
            // 
            // btnAbortPrint
            // 
            resources.ApplyResources(this.btnAbortPrint, "btnAbortPrint");
            this.btnAbortPrint.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnAbortPrint.Name = "btnAbortPrint";
            this.btnAbortPrint.UseVisualStyleBackColor = true;
            this.btnAbortPrint.Click += new System.EventHandler(this.btnAbortPrint_Click);
            // 
            // notifyIcon
            // 
            this.notifyIcon.ContextMenuStrip = this.notifyContextMenuStrip;
            resources.ApplyResources(this.notifyIcon, "notifyIcon");
            this.notifyIcon.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.notifyIcon_MouseDoubleClick);
            // 
            // notifyContextMenuStrip
            // 
            this.notifyContextMenuStrip.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.notifyContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemOpen,
            this.toolStripMenuItemAbort,
            this.toolStripMenuItemViewLog});
            this.notifyContextMenuStrip.Name = "notifyContextMenuStrip";
            resources.ApplyResources(this.notifyContextMenuStrip, "notifyContextMenuStrip");
            // 
            // toolStripMenuItemOpen
            // 
            this.toolStripMenuItemOpen.Name = "toolStripMenuItemOpen";
            resources.ApplyResources(this.toolStripMenuItemOpen, "toolStripMenuItemOpen");
            this.toolStripMenuItemOpen.Click += new System.EventHandler(this.toolStripMenuItemOpen_Click);
            // 
            // toolStripMenuItemAbort
            // 
            this.toolStripMenuItemAbort.Name = "toolStripMenuItemAbort";
            resources.ApplyResources(this.toolStripMenuItemAbort, "toolStripMenuItemAbort");
            this.toolStripMenuItemAbort.Click += new System.EventHandler(this.toolStripMenuItemAbort_Click);
            // 
            // toolStripMenuItemViewLog
            // 
            this.toolStripMenuItemViewLog.Name = "toolStripMenuItemViewLog";
            resources.ApplyResources(this.toolStripMenuItemViewLog, "toolStripMenuItemViewLog");
            this.toolStripMenuItemViewLog.Click += new System.EventHandler(this.btnViewLog_Click);
            // 
            // toolTipStatus
            // 
            this.toolTipStatus.AutomaticDelay = 100;
            // 
            // statusStrip
            // 
            this.statusStrip.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.statusBarCoreStatus});
            resources.ApplyResources(this.statusStrip, "statusStrip");
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.SizingGrip = false;
            // 
            // statusBarCoreStatus
            // 
            this.statusBarCoreStatus.Name = "statusBarCoreStatus";
            resources.ApplyResources(this.statusBarCoreStatus, "statusBarCoreStatus");
            // 
            // PrintHarnessForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.statusStrip);
            this.Controls.Add(this.progressBarPrintStatus);
            this.Controls.Add(this.labelProgess);
            this.Controls.Add(this.btnAbortPrint);
            this.Controls.Add(this.listViewStatus);
            this.Controls.Add(this.btnViewLog);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.btnHide);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "PrintHarnessForm";
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.PrintHarnessForm_HelpRequested);
            this.notifyContextMenuStrip.ResumeLayout(false);
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }

    /// <summary>
    /// Holds the ordered views to print, the index of the one being printed and the list rows that
    /// show them; views are handled strictly in order.
    /// </summary>
    public class ViewDataMgr
    {
        public ViewDataMgr(string xmlFilePath)
        {
            Storage s = Storage.Open(xmlFilePath);
            m_viewsInfo = s.Data;
            // Data is taken from the storage before Delete is called on it.
            s.Delete();
            m_listViewItems = new ListViewItem[Views.Count];

            int index = 0;
            foreach (Revit.PrintHarness.PHUtility.ViewInfo viewInfo in Views)
            {
                // Each row gets a name column and an empty status column, the two-column shape
                // UpdateListView checks for.
                m_listViewItems[index++] = new ListViewItem(new string[2] { viewInfo.m_name, string.Empty });
            }
        }

        public Revit.PrintHarness.PHUtility.PrintHarnessList ViewsInfo
        {
            get { return m_viewsInfo; }
        }

        public List<Revit.PrintHarness.PHUtility.ViewInfo> Views
        {
            get { return m_viewsInfo.Views; }
        }

        public int ViewsCount
        {
            get { return Views.Count; }
        }

        public ListViewItem[] ListViewItems
        {
            get { return m_listViewItems; }
        }

        public Revit.PrintHarness.PHUtility.ViewInfo CurrentView
        {
            get { return Views[m_currentViewIndex]; }
        }

        /// <summary>
        /// The setter reads the current entry, changes its status and stores it back at the same
        /// index.
        /// </summary>
        public Revit.PrintHarness.PHUtility.ItemStatus CurrentViewStatus
        {
            get { return CurrentView.m_status; }
            set
            {
                Revit.PrintHarness.PHUtility.ViewInfo viewInfo = Views[m_currentViewIndex];
                viewInfo.m_status = value;
                Views[m_currentViewIndex] = viewInfo;
            }
        }

        /// <summary>
        /// Same read, change and store-back pattern as CurrentViewStatus, for the job id.
        /// </summary>
        public int CurrentViewJobId
        {
            get { return CurrentView.m_jobId; }
            set
            {
                Revit.PrintHarness.PHUtility.ViewInfo viewInfo = Views[m_currentViewIndex];
                viewInfo.m_jobId = value;
                Views[m_currentViewIndex] = viewInfo;
            }
        }

        public int CurrentViewIndex
        {
            get { return m_currentViewIndex; }
        }

        /// <summary>
        /// Views before the current index always count as finished, whether they printed or ran out
        /// of retries; the current one adds 1 once finished, e.g. index 2 with the current view
        /// printed gives 3.
        /// </summary>
        public int FinishedViewCount
        {
            get
            {
                if (IsCurrentViewFinished())
                {
                    return m_currentViewIndex + 1;
                }

                return m_currentViewIndex;
            }
        }

        /// <summary>
        /// Each call counts one attempt: a finished view moves the index forward, an unfinished one
        /// is retried. Returns the guid of the view to print, or null when the last view is
        /// finished. Views must not be empty because CurrentView indexes the list.
        /// </summary>
        public string FindNextView()
        {
            if (IsCurrentViewFinished())
            {
                if (m_currentViewIndex == Views.Count - 1)
                {
                    return null;
                }

                m_currentViewIndex++;
            }

            // The attempt count rises on selection, so with MaxRetryTimes 3 a view is handed out
            // at most three times before IsCurrentViewFinished moves past it.
            CurrentView.m_tryTime++;

            return CurrentView.m_guid;
        }

        public bool HasUnprinted()
        {
            return FinishedViewCount < Views.Count;
        }


        public List<Revit.PrintHarness.PHUtility.ViewInfo> GetErrorViews()
        {
            List<Revit.PrintHarness.PHUtility.ViewInfo> ret = new List<Revit.PrintHarness.PHUtility.ViewInfo>();
            foreach (Revit.PrintHarness.PHUtility.ViewInfo viewInfo in Views)
            {
                if (Revit.PrintHarness.PHUtility.ItemStatus.Error == viewInfo.m_status)
                {
                    ret.Add(viewInfo);
                }
            }

            return ret;
        }

        /// <summary>
        /// Joins the text of every set flag with ", " in a fixed order, e.g. Spooling plus Printing
        /// yields the two messages joined by a comma. Paused, Paperout, Offline, Deleting, Deleted
        /// and Error set the highlight flag.
        /// </summary>
        public string GetViewStatusMsg(int index, out bool isHighLight)
        {
            isHighLight = false;
            Revit.PrintHarness.PHUtility.ItemStatus status = Views[index].m_status;

            string statusMsg = string.Empty;

            if ((status & Revit.PrintHarness.PHUtility.ItemStatus.Spooling) == Revit.PrintHarness.PHUtility.ItemStatus.Spooling)
            {
                statusMsg = PHMsgPanelResource.Spooling;
            }

            if ((status & Revit.PrintHarness.PHUtility.ItemStatus.Queue) == Revit.PrintHarness.PHUtility.ItemStatus.Queue)
            {
                GetViewStatusMsgHelper(PHMsgPanelResource.Queue, ref statusMsg);
            }

            if ((status & Revit.PrintHarness.PHUtility.ItemStatus.Processing) == Revit.PrintHarness.PHUtility.ItemStatus.Processing)
            {
                GetViewStatusMsgHelper(PHMsgPanelResource.Processing, ref statusMsg);
            }

            if ((status & Revit.PrintHarness.PHUtility.ItemStatus.Printing) == Revit.PrintHarness.PHUtility.ItemStatus.Printing)
            {
                GetViewStatusMsgHelper(PHMsgPanelResource.Printing, ref statusMsg);
            }

            if ((status & Revit.PrintHarness.PHUtility.ItemStatus.Printed) == Revit.PrintHarness.PHUtility.ItemStatus.Printed)
            {
                GetViewStatusMsgHelper(PHMsgPanelResource.Printed, ref statusMsg);
            }

            if ((Revit.PrintHarness.PHUtility.ItemStatus.Paused & status) == Revit.PrintHarness.PHUtility.ItemStatus.Paused)
            {
                isHighLight = true;
                GetViewStatusMsgHelper(PHMsgPanelResource.Paused, ref statusMsg);
            }

            if ((Revit.PrintHarness.PHUtility.ItemStatus.Paperout & status) == Revit.PrintHarness.PHUtility.ItemStatus.Paperout)
            {
                isHighLight = true;
                GetViewStatusMsgHelper(PHMsgPanelResource.Paperout, ref statusMsg);
            }

            if ((Revit.PrintHarness.PHUtility.ItemStatus.Offline & status) == Revit.PrintHarness.PHUtility.ItemStatus.Offline)
            {
                isHighLight = true;
                GetViewStatusMsgHelper(PHMsgPanelResource.Offline, ref statusMsg);
            }

            if ((Revit.PrintHarness.PHUtility.ItemStatus.Deleting & status) == Revit.PrintHarness.PHUtility.ItemStatus.Deleting)
            {
                isHighLight = true;
                GetViewStatusMsgHelper(PHMsgPanelResource.Deleting, ref statusMsg);
            }

            if ((Revit.PrintHarness.PHUtility.ItemStatus.Deleted & status) == Revit.PrintHarness.PHUtility.ItemStatus.Deleted)
            {
                isHighLight = true;
                GetViewStatusMsgHelper(PHMsgPanelResource.Deleted, ref statusMsg);
            }

            // A status that is exactly Error returns a cause-specific message at once, dropping
            // any text built so far; Error combined with other flags only appends the generic
            // error text.
            if (Revit.PrintHarness.PHUtility.ItemStatus.Error == status)
            {
                isHighLight = true;
                return GetViewStatusIfOnlyError(Views[index]);
            }

            if ((Revit.PrintHarness.PHUtility.ItemStatus.Error & status) == Revit.PrintHarness.PHUtility.ItemStatus.Error)
            {
                isHighLight = true;
                GetViewStatusMsgHelper(PHMsgPanelResource.Error, ref statusMsg);
            }

            return statusMsg;
        }

        private string GetViewStatusIfOnlyError(Revit.PrintHarness.PHUtility.ViewInfo info)
        {
            // Views that used up their retries get the Failure wording, while those still able to
            // retry get the Error wording.
            bool failure = (info.m_tryTime >= MaxRetryTimes);
            Revit.PrintHarness.PHUtility.ExtraErrorInfo errorInfo = info.m_extraErrorInfo;
            if (!failure)
            {
                switch (errorInfo)
                {
                    case Revit.PrintHarness.PHUtility.ExtraErrorInfo.PrintStatus_INTERNAL_ERROR:
                        {
                            return PHMsgPanelResource.ViewStatus_Error_InternalError;
                        }
                    case Revit.PrintHarness.PHUtility.ExtraErrorInfo.PrintStatus_EXCEPTION:
                        {
                            return PHMsgPanelResource.ViewStatus_Error_Exception;
                        }
                    case Revit.PrintHarness.PHUtility.ExtraErrorInfo.PrintStatus_LOW_RESOURCES:
                        {
                            return PHMsgPanelResource.ViewStatus_Error_LowResources;
                        }
                    case Revit.PrintHarness.PHUtility.ExtraErrorInfo.PrintStatus_PRINTER_ERROR:
                        {
                            return PHMsgPanelResource.ViewStatus_Error_PrinterError;
                        }
                    case Revit.PrintHarness.PHUtility.ExtraErrorInfo.PrintStatus_BAD_VIEW:
                        {
                            return PHMsgPanelResource.ViewStatus_Error_ViewNotFound;
                        }
                    default:
                        {
                            break;
                        }
                }
            }
            else
            {
                switch (errorInfo)
                {
                    case Revit.PrintHarness.PHUtility.ExtraErrorInfo.PrintStatus_INTERNAL_ERROR:
                        {
                            return PHMsgPanelResource.ViewStatus_Failure_InternalError;
                        }
                    case Revit.PrintHarness.PHUtility.ExtraErrorInfo.PrintStatus_EXCEPTION:
                        {
                            return PHMsgPanelResource.ViewStatus_Failure_Exception;
                        }
                    case Revit.PrintHarness.PHUtility.ExtraErrorInfo.PrintStatus_LOW_RESOURCES:
                        {
                            return PHMsgPanelResource.ViewStatus_Failure_LowResources;
                        }
                    case Revit.PrintHarness.PHUtility.ExtraErrorInfo.PrintStatus_PRINTER_ERROR:
                        {
                            return PHMsgPanelResource.ViewStatus_Failure_PrinterError;
                        }
                    case Revit.PrintHarness.PHUtility.ExtraErrorInfo.PrintStatus_BAD_VIEW:
                        {
                            return PHMsgPanelResource.ViewStatus_Failure_ViewNotFound;
                        }
                    default:
                        {
                            break;
                        }
                }
            }

            // Reached for any extra error info not listed above, giving the generic failed or
            // error text.
            return failure ? PHMsgPanelResource.Failed : PHMsgPanelResource.Error;
        }

        /// <summary>
        /// Appends with a comma separator, except that the first message is assigned directly so
        /// the result has no leading separator.
        /// </summary>
        private void GetViewStatusMsgHelper(string status, ref string result)
        {
            if (string.IsNullOrEmpty(result))
            {
                result = status;
                return;
            }

            result += ", " + status;
        }

        /// <summary>
        /// Finished means fully Printed, or MaxRetryTimes attempts used, whatever the status; a
        /// view with other flags besides Printed is not counted as printed.
        /// </summary>
        public bool IsCurrentViewFinished()
        {
            return Revit.PrintHarness.PHUtility.ItemStatus.Printed == CurrentView.m_status ||
                    MaxRetryTimes <= CurrentView.m_tryTime;
        }
        private const int MaxRetryTimes = 3;
        private Revit.PrintHarness.PHUtility.PrintHarnessList m_viewsInfo;
        private int m_currentViewIndex;
        private ListViewItem[] m_listViewItems;
    }
}
