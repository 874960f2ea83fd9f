using Autodesk.Revit.DB;
using Revit.PrintHarness.PHUtility;
using Autodesk.Revit.UI;
using Revit.PrintHarness.TriStateMultiSelTreeView;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using UserInterfaceUtility.Framework.Processes;
using System.Reflection;
using Revit.PrintHarness.HistoricalSelection;
using System.Linq;
using View = Autodesk.Revit.DB.View;

namespace Revit.PrintHarness
{
    public class PrintHarnessUIForm : System.Windows.Forms.Form
    {
        

#region Class member variables

        private UIApplication m_app;

        private RViewNodeMgr m_rootNodes; // to keep the order of first three nodes in treeview

        private string m_defaultPrinter;

        private HistoricalSelectionInfo m_histSelectionInfo;

        private List<TreeNode> m_lastSelectedNodes;

        private PHToolStripProgressBar m_customMarqueeBar;

        private RViewOrderList rViewOrderListPH;

        private bool m_initializeFailed;

        private Timer m_defaultPrinterTimer = new Timer();

        #endregion Class member variables

        #region Designer member variables

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label labelSelector;
        private System.Windows.Forms.Button btnPrint;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnHelp;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage tabPageSelector;
        private System.Windows.Forms.TabPage tabPageOrder;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.StatusStrip statusStrip;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel;
        private System.Windows.Forms.ToolStripProgressBar toolStripProgressBar;
        private System.Windows.Forms.Label labelDefaultPrinter;
        private BPButton btnResetSelection;
        private TriStateMultiSelTreeView.TriStateMultiSelTreeView treeViewPH;

        #endregion Designer member variables
          

        /// <summary>
        /// Constructor of PrintHarnessUIForm, initialize some instance fields and components on the form
        /// </summary>
        /// <param name="app"></param>
        /// <param name="defaultPrinter"></param>
        public PrintHarnessUIForm(UIApplication app, string defaultPrinter)
        {
            InitializeComponent();

            m_app = app;
            m_defaultPrinter = defaultPrinter;

            // The default printer is checked once a second. The first check runs one second after
            // the form is built.
            m_defaultPrinterTimer.Interval = 1000;
            m_defaultPrinterTimer.Tick += new EventHandler(m_defaultPrinterTimer_Tick);
            m_defaultPrinterTimer.Start();

            //Validate the tab pages when switch tabs manually
            this.tabControl.Selecting += new TabControlCancelEventHandler(tabControl_Selecting);
        }

        /// <summary>
        /// This function is invoked as part of loading the controls on the Print Harness UI window
        /// Populates the print instance and last run selections and fields based upon the readings found in the conditions file.
        /// </summary>
        /// <param name="sender">The object that sent the message.</param>
        /// <param name="e">The event arguments.</param>
        private void PrintHarnessUIForm_Load(object sender, EventArgs e)
        {
            //This is to add the user control to tabpage in desinger, and desinger does not support the custom ListBox type
            rViewOrderListPH = new RViewOrderList();
            // Page index 1 is the order tab. The list is added in code because the designer can't
            // host this control type.
            this.tabControl.TabPages[1].Controls.Add(rViewOrderListPH);
            rViewOrderListPH.Dock = DockStyle.Fill;
            rViewOrderListPH.AutoScaleMode = AutoScaleMode.Dpi;

            //Reset the cell size of the listbox before adding items
            rViewOrderListPH.ResetListBox(treeViewPH.Size, treeViewPH.Location);

            //Initial Labels
            // Reset the text so it has the correct resource string for the current culture
            // (despite the designer setting it staticay for the preview)
            labelDefaultPrinter.Text = string.Format(PHUIResources.DefaultPrinter, CompactPrinterName(m_defaultPrinter));
            // Tag keeps the uncompacted name for the tooltip.
            labelDefaultPrinter.Tag = string.Format(PHUIResources.DefaultPrinter, m_defaultPrinter);

            // Since .NET treats Win2K marquee progress bars as normal ones (constantly full),
            // we replace the native progress bar on the status strip with the custom one.
            if (!(IsOsSupportMarquee()))
            {
                m_customMarqueeBar = new PHToolStripProgressBar(this.toolStripProgressBar);
                this.toolStripProgressBar.Visible = false;
                this.toolStripProgressBar.Enabled = false;

                // The replacement bar is started here and stopped in PostInitialize. The native
                // bar stays hidden and disabled.
                m_customMarqueeBar.Start();
            }

            tabControl.Enabled = false;
            labelSelector.Text = PHUIResources.WaitingRetrievingViews;

            List<ViewSheetInfo> docList = GetAllViewSheetFromDocument(m_app.ActiveUIDocument.Document);
            AsyncInitializeTreeView(docList);

            //Maybe have selections, maybe not
            ValidateButtons();

            //ToolTip
            this.btnResetSelection.ToolTipMsg = PHUIResources.TipMsgResetSelection;
        }

        /// <summary>
        /// This takes an object so it can run as a thread parameter. A value that is not a
        /// List&lt;ViewSheetInfo&gt; reaches the node manager as null.
        /// </summary>
        private void AsyncInitializeTreeView(object obj)
        {
            try
            {
                // Create the nodes and initialize them
                m_rootNodes = new RViewNodeMgr();
                m_rootNodes.Initialize(obj as List<ViewSheetInfo>);

                //We need the empty treenode when retrieving
                InitializeViewTree(true);

                m_rootNodes.RetrieveViews(obj as List<ViewSheetInfo>);

                InitializeViewTree(false);
            }
            catch (Exception)
            {
                m_initializeFailed = true;
            }

            if (m_initializeFailed) // make sure no exception thrown
            {
                m_rootNodes.StopInit();

                Revit.PrintHarness.PHUtility.PHMessageBox.ShowError(PHUIResources.FatalError);

                this.Close();
            }

            try
            {
                // When called from Load this is already the UI thread, so PostInitialize runs
                // directly.
                if (base.InvokeRequired)
                {
                    base.Invoke(new EventHandler(PostInitialize));
                }
                else
                {
                    PostInitialize(this, EventArgs.Empty);
                }
            }
            catch (Exception) { }
        }

        //set the tag with a delegate of EventHandler
        private void PostInitialize(object sender, System.EventArgs e)
        {
            // The sender must be this form, because every step below goes through it.
            PrintHarnessUIForm phuiForm = sender as PrintHarnessUIForm;
            if (phuiForm.InvokeRequired)
            {
                //make the code run at UI thread
                phuiForm.Invoke(new EventHandler(PostInitialize));
            }

            phuiForm.FindLastSelectedNodes(); // find Nodes selected last time
            // Subscribing only after retrieval keeps mass deletions during retrieval from
            // revalidating the buttons for each item.
            phuiForm.rViewOrderListPH.OnViewsDeleted += new EventHandler(rViewOrderListPH_OnViewsDeleted); // subscribe the event after Retrieve completed (in case lots of items deleted)

            if (m_customMarqueeBar != null)
            {
                m_customMarqueeBar.Stop();
            }
            else
            {
                phuiForm.toolStripProgressBar.Enabled = false;
                phuiForm.toolStripProgressBar.Visible = false;
            }
            // The status label stays empty here. ValidateButtons fills in the count once the
            // progress bar is hidden.
            phuiForm.toolStripStatusLabel.Text = string.Empty; // set to real status when first validate not visible
            phuiForm.ValidateButtons(); // after retrieve could have selected nodes

            phuiForm.labelSelector.Text = PHUIResources.SelectItemsToPrint;
            phuiForm.tabControl.Enabled = true;
        }

        /// <summary>
        /// Initialize the view tree which is shown in the first tab page to select views to print. 
        /// </summary>
        /// <param name="addEmptyNode"></param>
        private void InitializeViewTree(bool addEmptyNode)
        {
            treeViewPH.Nodes.Clear();
            treeViewPH.BeginUpdate();

            // The roots are always added in the order views, sheets, sets.
            if ((this.m_rootNodes.ViewsNode.Nodes.Count > 0) | (addEmptyNode))
            {
                treeViewPH.Nodes.Add(this.m_rootNodes.ViewsNode);
            }

            if ((this.m_rootNodes.SheetsNode.Nodes.Count > 0) | (addEmptyNode))
            {
                treeViewPH.Nodes.Add(this.m_rootNodes.SheetsNode);
            }

            if ((this.m_rootNodes.SetsNode.Nodes.Count > 0) | (addEmptyNode))
            {
                treeViewPH.Nodes.Add(this.m_rootNodes.SetsNode);
            }

            treeViewPH.EndUpdate();
        }

        /// <summary>
        /// Overrides the Form.OnFormClosing
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Save the selection info each time print or direct close from red X button of the UI Form
            SaveSelectionInfomation();

            // The timer is stopped so no tick runs after the form starts closing.
            m_defaultPrinterTimer.Stop();

            base.OnFormClosing(e);
        }

        /// <summary>
        /// Save the sequentially selected views to a historical data file, so next time when invoking PrintHarness, by default, the checkboxes of these selected views can be checked.
        /// </summary>
        private void SaveSelectionInfomation()
        {
            try
            {
                // An empty list saves nothing, so the model's previous selection stays in the
                // history.
                if (rViewOrderListPH.HasItem)
                {
                    List<SelectedViewInfo> selectedViews = new List<SelectedViewInfo>();

                    // Items are read in list order, so the saved selection keeps the order the
                    // user arranged for printing.
                    foreach (RViewNode viewNode in rViewOrderListPH.Items)
                    {
                        View sheetOrView = viewNode.SelectedView;
                        if (sheetOrView != null)
                        {
                            // The parent tag decides the saved key: null for All Model Views and
                            // All Sheets, the set's UniqueId for a named sheet set, and the tag's
                            // text for a view group. FindLastSelectedNodes rebuilds the same keys.
                            if (viewNode.Parent.Tag == null)// All Model Views & All Sheets
                            {
                                selectedViews.Add(new SelectedViewInfo(sheetOrView.UniqueId, null));
                            }
                            else if (viewNode.Parent.Tag is ViewSheetSet)
                            //sheet or named sheet set (excluding Invalid_element_id)
                            {
                                selectedViews.Add(new SelectedViewInfo(sheetOrView.UniqueId, (viewNode.Parent.Tag as ViewSheetSet).UniqueId));
                            }
                            else
                            //view
                            {
                                selectedViews.Add(new SelectedViewInfo(sheetOrView.UniqueId, viewNode.Parent.Tag.ToString()));
                            }
                        }
                    }

                    if (m_histSelectionInfo == null)
                    {
                        m_histSelectionInfo = HistoricalSelectionInfo.GetHistoricalSelection();
                    }
                    // Entries are keyed by the document's path, and this one is put in front of
                    // the others.
                    m_histSelectionInfo.InsertFront(new DocSelectionInfo(m_app.ActiveUIDocument.Document.PathName, selectedViews));
                    m_histSelectionInfo.Save();
                }
            }
            catch (Exception) { }
        }
        #region UI Controls Event Handling

        /// <summary>
        /// Print Options dialog box UI event handling.
        /// This function is invoked when the Print option is selected.
        /// Updates the file that stores the last print selections.
        /// </summary>
        /// <param name="sender">The object that sent the message.</param>
        /// <param name="e">The event arguments.</param>
        private void btnPrint_Click(object sender, EventArgs e)
        {
            try
            {
                if (!(rViewOrderListPH.HasItem))
                    return;

                //Check whether default printer is installed
                string defaultPrinterName = PrintUtility.GetDefaultPrinterName();

                // The printer is checked again here because it may have changed since the last
                // timer tick.
                if (string.IsNullOrEmpty(defaultPrinterName))
                {
                    Revit.PrintHarness.PHUtility.PHMessageBox.ShowInformation(PHUIResources.DefaultPrinterNotFound, MessageBoxButtons.OK);
                    return;
                }

                Storage history = rViewOrderListPH.CreatePHL(m_app);

                // NOTE: It made the code easier to get the path from the current executable's path rather then through using configuration files.
                Assembly currentExecutable = Assembly.GetExecutingAssembly();
                string executablePath = currentExecutable.Location;
                // The controller executable must sit in the same folder as this assembly. The
                // substring keeps the trailing separator, so the file name can be appended
                // directly.
                int lastbackslash = executablePath.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
                string des_path = executablePath.Substring(0, lastbackslash + 1);
                string exePath = des_path + PHAppInfo.ControllerFileName;
     
                // The controller gets two arguments: the history XML path in quotes, so a path
                // with spaces stays one argument, followed by the version number.
                ProcessUtils.ProcessStart(exePath, " \"" + history.XMLFilePath + "\" " + history.Data.VersionNumber, true, true);

                // Closing runs OnFormClosing, which saves this selection before the form goes
                // away.
                this.Close();
            }
            catch (Exception ex)
            {
                Revit.PrintHarness.PHUtility.PHMessageBox.ShowError(ex.Message, MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// Event handler for the cancel button click event
        /// NOTE: this is called by the CancelButton.Click.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// This version takes a help id, so it can be resued for dialog
        /// </summary>
        /// <param name="helpId"></param>
        private void launchHelp(String helpId)
        {
            ContextualHelp contextHelp = new ContextualHelp(ContextualHelpType.ContextId, helpId);
            contextHelp.Launch();
        }

        /// <summary>
        /// Event handler for help button click event
        /// </summary>
        private void btnHelp_Click(System.Object sender, EventArgs e)
        {
            launchHelp("HID_BP_SELECT");
        }

        // The event handler called by F1 key handling and help
        private void PrintHarnessUIForm_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
        {
            launchHelp("HID_BP_SELECT");
        }

        /// <summary>
        /// Fires when check state changed in the TreeView
        /// </summary>
        /// 
        private void treeViewPH_OnMultiCheckStateChanged(object sender, MultiSelTreeViewCheckEventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;

            MultiSelTreeViewCheckEventArgs multiArgs = e;

            bool included = (multiArgs.CheckState == TriStateMultiSelTreeView.CheckState.Checked) ? true : false;

            rViewOrderListPH.UpdateItems(multiArgs.CheckedLeaves, included);

            ValidateButtons();

            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Keyup event, can be used for Deleting or Ctrl+A select all on listview
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PrintHarnessUIForm_KeyUp(object sender, KeyEventArgs e)
        {
            // Index 1 is the order page that holds rViewOrderListPH. KeyPreview lets the form see
            // these keys before the list does.
            if (tabControl.SelectedIndex == 1)
            {
                if (e.KeyCode == System.Windows.Forms.Keys.Delete)
                {
                    if (rViewOrderListPH.HasItem)
                    {
                        // Deleting raises OnViewsDeleted, which revalidates the buttons.
                        // Select-all raises nothing, so it calls ValidateButtons itself.
                        rViewOrderListPH.DeleteSelectedItems();
                    }
                }
                else if (e.KeyCode == System.Windows.Forms.Keys.A && e.Control)
                {
                    rViewOrderListPH.SelectAll();
                    ValidateButtons();
                }
            }
        }

        /// <summary>
        /// Fires when one or more items delete from listbox
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void rViewOrderListPH_OnViewsDeleted(object sender, EventArgs e)
        {
            ValidateButtons();
        }

        /// <summary>
        /// Validate Print button status and Show selected views count on the statusbar
        /// </summary>
        private void ValidateButtons()
        {
            // Print stays enabled only while the order list has items. Enter maps to Print in that
            // case and to Cancel otherwise.
            btnPrint.Enabled = rViewOrderListPH.HasItem;

            if (btnPrint.Enabled)
            {
                this.AcceptButton = btnPrint;
            }
            else
            {
                this.AcceptButton = btnCancel;
            }

            // The selection count is held back while the native progress bar is still showing.
            if (!(toolStripProgressBar.Visible))
            {
                toolStripStatusLabel.Text = string.Format(PHUIResources.SelectedViewCount, rViewOrderListPH.Items.Count);
            }
        }

        /// <summary>
        /// Reset Selection to the last picked recorded in the historical selection file
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnResetSelection_Click(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;
            try
            {
                // Clear the current selection in the listbox
                rViewOrderListPH.DeleteAllItems();
                // Empty print set nodes never enter the order list, so clearing the list doesn't
                // reset their check boxes. They have to be unchecked here.
                CheckEmptyPrintSetNodes(false);// Print Set empty node doesn't belong to RViewOrderListPH, need handly handle for the check state

                // Reselect the last selection from XML file
                FindLastSelectedNodes(); // To find last selected each time when btnReset clicked (case: reselect the node deleted form listbox)
                if (m_lastSelectedNodes.Count > 0)
                {
                    foreach (RViewNode tn in m_lastSelectedNodes)
                    {
                        tn.Check(true);
                    }

                    // The nodes are checked first and then added to the list in their saved order.
                    rViewOrderListPH.UpdateItems(m_lastSelectedNodes, true);
                }
            }
            finally
            {
                this.ValidateButtons();
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Check is empty Print Set nodes (reset node with their check state)
        /// </summary>
        /// <param name="check"></param>
        private void CheckEmptyPrintSetNodes(bool check)
        {
            if (m_rootNodes == null || m_rootNodes.SetsNode==null)
            {
                return;
            }

            foreach (RViewNode vsrNode in m_rootNodes.SetsNode.Nodes)
            {
                // only empty nodes
                if (vsrNode.Nodes.Count == 0)
                {
                    vsrNode.Check(check);
                }
               
            }

        }

      
        /// <summary>
        /// Finds the nodes that were selected the last time that Revit was launched
        /// </summary>
        private void FindLastSelectedNodes()
        {
            // Only the first call builds the list. Later calls return at once, so reset reuses
            // these nodes and never rereads the history file.
            if (m_lastSelectedNodes == null)
            {
                m_lastSelectedNodes = new List<TreeNode>();
            }
            else
            {
                return;
            }

            if (m_histSelectionInfo == null)
            {
                m_histSelectionInfo = HistoricalSelectionInfo.GetHistoricalSelection();
            }

            DocSelectionInfo docSelectionInfo = m_histSelectionInfo[m_app.ActiveUIDocument.Document.PathName];

            if ((docSelectionInfo == null) || (docSelectionInfo.SelectedViews.Count == 0))
            {
                return;
            }

            List<string> selectedViewKeys = new List<string>();

            foreach (SelectedViewInfo selectedView in docSelectionInfo.SelectedViews)
            {
                // Each key is the parent tag, then "_+_", then the view's UniqueId, matching what
                // SaveSelectionInfomation stored. A null tag adds nothing, so a sheet from All
                // Sheets gives "_+_" followed by its UniqueId, and a view in set "s1" gives
                // "s1_+_" followed by its UniqueId.
                selectedViewKeys.Add("" + selectedView.Tag + "_+_" + selectedView.ViewId);
            }

            //Initialize a dictionary for the nodes in the tree views
            Dictionary<string, RViewNode> dictSelectedViewNode = new Dictionary<string, RViewNode>();

            foreach (RViewNode tnParent in m_rootNodes.SheetsNode.Nodes)
            {
                View objView = tnParent.SelectedView;

                if (objView != null) // Exclude Invalid_element_id
                {
                    // Sheets hang directly under SheetsNode and were saved with a null tag, so
                    // their key has no parent part.
                    string strKey = "_+_" + objView.UniqueId;

                    // Dictionary.Add throws on a repeated key, so each parent and view pair must
                    // occur once across all three roots.
                    dictSelectedViewNode.Add(strKey, tnParent);
                }
            }

            foreach (RViewNode tnParent in m_rootNodes.ViewsNode.Nodes)
            {
                foreach (RViewNode tn in tnParent.Nodes)
                {
                    // The view parent's Tag.ToString() must match the string
                    // SaveSelectionInfomation wrote for that parent, or the node is never found
                    // again.
                    string strKey = "" + tnParent.Tag.ToString() + "_+_" + tn.SelectedView.UniqueId;

                    dictSelectedViewNode.Add(strKey, tn);
                }
            }

            foreach (RViewNode tnParent in m_rootNodes.SetsNode.Nodes)
            {
                foreach (RViewNode tn in tnParent.Nodes)
                {
                    string strKey = "" + (tnParent.Tag as ViewSheetSet).UniqueId + "_+_" + tn.SelectedView.UniqueId;

                    dictSelectedViewNode.Add(strKey, tn);
                }
            }

            // Walking the saved keys rather than the tree keeps the saved print order. Keys whose
            // view or set no longer exists are skipped.
            foreach (string strSelectedNodeKey in selectedViewKeys)
            {
                if (dictSelectedViewNode.ContainsKey(strSelectedNodeKey))  // to cover the node added in "Create New.." in the list only if it exists
                {
                    m_lastSelectedNodes.Add(dictSelectedViewNode[strSelectedNodeKey]);
                }
            }
        }

        private void m_defaultPrinterTimer_Tick(object sender, EventArgs e)
        {
            // The timer stops while the check runs, so the modal retry box can't start more ticks.
            // It restarts only once a printer name is found.
            m_defaultPrinterTimer.Stop();

            string oldPrinter = m_defaultPrinter;
            m_defaultPrinter = null;

            // This loops until a default printer is found or the user picks Cancel. Cancel closes
            // the form and leaves the timer stopped.
            while (string.IsNullOrEmpty(m_defaultPrinter))
            {
                try
                {
                    m_defaultPrinter = PrintUtility.GetDefaultPrinterName();
                }
                catch (Exception) { }

                if (string.IsNullOrEmpty(m_defaultPrinter))
                {
                    string errMsg = PHUIResources.DefaultPrinterNotFound;

                    DialogResult retry = Revit.PrintHarness.PHUtility.PHMessageBox.ShowError(errMsg, MessageBoxButtons.RetryCancel);

                    if (retry == DialogResult.Cancel)
                    {
                        this.Close();
                        return;
                    }
                }
            }

            labelDefaultPrinter.Text = string.Format(PHUIResources.DefaultPrinter, CompactPrinterName(m_defaultPrinter));
            // Text holds the shortened name and Tag the full one. The mouse-enter handler shows
            // the full one as a tooltip.
            labelDefaultPrinter.Tag = string.Format(PHUIResources.DefaultPrinter, m_defaultPrinter);

            m_defaultPrinterTimer.Start();
        }

        private string CompactPrinterName(string printer)
        {
            try
            {
                // The name gets whatever width is left after the resource text in front of the "{"
                // placeholder. For example, a 400 px tab control with a 120 px prefix leaves 280
                // px for the name.
                int beginPos = PHUIResources.DefaultPrinter.IndexOf('{');
                int width = 0;
                TextFormatFlags ellipsisFlags;
                using (Graphics g = labelDefaultPrinter.CreateGraphics())
                {
                    width = g.MeasureString(PHUIResources.DefaultPrinter.Substring(0, beginPos),
                                         labelDefaultPrinter.Font).ToSize().Width;
                }
                width = tabControl.Width - width;
                // This formatFlag will add ellipsis for too long text.
                ellipsisFlags = TextFormatFlags.PathEllipsis | TextFormatFlags.EndEllipsis;
                return PrintUtility.CompactNameWithEllipsis(printer, new Size(width, 0), labelDefaultPrinter.Font, ellipsisFlags);
            }
            catch (Exception)
            {
                // A missing "{" makes IndexOf return -1 and Substring throw, and so does any other
                // failure. The uncompacted name is returned in that case.
                return printer;
            }
        }

        /// <summary>
        /// Tab pages switched through click tab header.
        /// During switch check whether any views being selected before showing the order page.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tabControl_Selecting(object sender, TabControlCancelEventArgs e)
        {
            //enter the event of the Selecting tab
            if ((tabControl.SelectedIndex == 1) && !(rViewOrderListPH.HasItem))
            {
                Revit.PrintHarness.PHUtility.PHMessageBox.ShowWarning(PHUIResources.NoViewSelectedTip);

                e.Cancel = true;// get back to the old tab
            }
        }

        private void labelDefaultPrinter_MouseEnter(object sender, EventArgs e)
        {
            using (Graphics g = this.labelDefaultPrinter.CreateGraphics())
            {
                string text = labelDefaultPrinter.Text;
                string tip = text;
                Size sizeText;
                if (labelDefaultPrinter.Tag != null)
                {
                    tip = labelDefaultPrinter.Tag.ToString();
                }
                sizeText = g.MeasureString(tip, labelDefaultPrinter.Font).ToSize();

                // A tooltip is only set when the full text is wider than the tab control.
                // Otherwise any earlier tooltip is cleared.
                if (tabControl.Width < sizeText.Width)
                {
                    toolTip.SetToolTip(this.labelDefaultPrinter, tip);
                }
                else
                {
                    toolTip.SetToolTip(this.labelDefaultPrinter, null);
                }
            }
        }
        #endregion UI Controls Event Handling

        /// <summary>
        /// Check if current OS Version is running as normal XP or higher
        /// (marquee ADL bar is only available from XP and newer version.)
        /// </summary>
        /// <returns></returns>
        private bool IsOsSupportMarquee()
        {
            Version Osversion = System.Environment.OSVersion.Version;

            // Versions below 5.0 and 5.0 itself return false. For example, 5.0 gives false and 5.1
            // gives true.
            if (Osversion.Major < 5 || (Osversion.Major == 5 && Osversion.Minor == 0))
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        ///  Collecting all available views that could be printed from the document.
        ///  Available views mean views for which the calling user has appropriate View and Print permissions, to print them.
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        private static List<ViewSheetInfo> GetAllViewSheetFromDocument(Document doc)
        {
            List<ViewSheetInfo> docViewSheetlist = new List<ViewSheetInfo>();

            PrintManager pm = doc.PrintManager;

            // This changes the print range on the document's PrintManager as a side effect of
            // collecting the views.
            pm.PrintRange = PrintRange.Select;

            //This returns all model views that can be printed including sheets and drawings.
            foreach (View view in pm.ViewSheetSetting.AvailableViews)
            {
                // All model views (no sheets nor drawings):
                // Returns a ViewSheetInfo instance with a null belongsToSet and the View object.
                docViewSheetlist.Add(new ViewSheetInfo(null, view));
            }

            var allSheetSets = from f in new FilteredElementCollector(doc).OfClass(typeof(ViewSheetSet)) select f;

            //these are the print sets (or 'Named Sheet Set' in the revit UI)
            foreach (ViewSheetSet vss in allSheetSets.Cast<ViewSheetSet>())
            {
                //Maybe there is no user printsets
                if (ElementId.InvalidElementId == vss.Id)
                {
                    continue;
                }

                foreach (View view in vss.Views)
                {
                    //Sheets and drawings that belong to a named sheet set (user print set):
                    docViewSheetlist.Add(new ViewSheetInfo(vss, view));
                }
            }

            return docViewSheetlist;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PrintHarnessUIForm));
            this.labelSelector = new System.Windows.Forms.Label();
            this.btnPrint = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnHelp = new System.Windows.Forms.Button();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabPageSelector = new System.Windows.Forms.TabPage();
            this.treeViewPH = new TriStateMultiSelTreeView.TriStateMultiSelTreeView();
            this.btnResetSelection = new BPButton();
            this.tabPageOrder = new System.Windows.Forms.TabPage();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripProgressBar = new System.Windows.Forms.ToolStripProgressBar();
            this.labelDefaultPrinter = new System.Windows.Forms.Label();
            this.tabControl.SuspendLayout();
            this.tabPageSelector.SuspendLayout();
            this.statusStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelSelector
            // 
            resources.ApplyResources(this.labelSelector, "labelSelector");
            this.labelSelector.Name = "labelSelector";
            // 
            // btnPrint
            // 
            resources.ApplyResources(this.btnPrint, "btnPrint");
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.UseVisualStyleBackColor = true;
            this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnHelp
            // 
            resources.ApplyResources(this.btnHelp, "btnHelp");
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // tabControl
            // 
            resources.ApplyResources(this.tabControl, "tabControl");
            this.tabControl.Controls.Add(this.tabPageSelector);
            this.tabControl.Controls.Add(this.tabPageOrder);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            // 
            // tabPageSelector
            // 
            this.tabPageSelector.Controls.Add(this.treeViewPH);
            this.tabPageSelector.Controls.Add(this.btnResetSelection);
            this.tabPageSelector.Controls.Add(this.labelSelector);
            resources.ApplyResources(this.tabPageSelector, "tabPageSelector");
            this.tabPageSelector.Name = "tabPageSelector";
            this.tabPageSelector.UseVisualStyleBackColor = true;
            // 
            // treeViewPH
            // 
            resources.ApplyResources(this.treeViewPH, "treeViewPH");
            this.treeViewPH.Name = "treeViewPH";
            this.treeViewPH.OnMultiCheckStateChanged += new MultiCheckStateChangedEventHander(this.treeViewPH_OnMultiCheckStateChanged);
            // 
            // btnResetSelection
            // 
            this.btnResetSelection.BackColor = System.Drawing.Color.Transparent;
            this.btnResetSelection.BackgroundImage = PHUIResources.btn_reset;
            resources.ApplyResources(this.btnResetSelection, "btnResetSelection");
            this.btnResetSelection.Name = "btnResetSelection";
            this.btnResetSelection.ToolTipMsg = "";
            this.btnResetSelection.UseVisualStyleBackColor = false;
            this.btnResetSelection.Click += new System.EventHandler(this.btnResetSelection_Click);
            // 
            // tabPageOrder
            // 
            resources.ApplyResources(this.tabPageOrder, "tabPageOrder");
            this.tabPageOrder.Name = "tabPageOrder";
            this.tabPageOrder.UseVisualStyleBackColor = true;
            // 
            // toolTip
            // 
            this.toolTip.AutomaticDelay = 100;
            this.toolTip.AutoPopDelay = 5000;
            this.toolTip.InitialDelay = 100;
            this.toolTip.ReshowDelay = 20;
            // 
            // statusStrip
            // 
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel,
            this.toolStripProgressBar});
            resources.ApplyResources(this.statusStrip, "statusStrip");
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.SizingGrip = false;
            this.statusStrip.Stretch = false;
            // 
            // toolStripStatusLabel
            // 
            this.toolStripStatusLabel.Name = "toolStripStatusLabel";
            resources.ApplyResources(this.toolStripStatusLabel, "toolStripStatusLabel");
            // 
            // toolStripProgressBar
            // 
            resources.ApplyResources(this.toolStripProgressBar, "toolStripProgressBar");
            this.toolStripProgressBar.Name = "toolStripProgressBar";
            this.toolStripProgressBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            // 
            // labelDefaultPrinter
            // 
            resources.ApplyResources(this.labelDefaultPrinter, "labelDefaultPrinter");
            this.labelDefaultPrinter.Name = "labelDefaultPrinter";
            this.labelDefaultPrinter.MouseEnter += new System.EventHandler(this.labelDefaultPrinter_MouseEnter);
            // 
            // PrintHarnessUIForm
            // 
            this.AcceptButton = this.btnPrint;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.labelDefaultPrinter);
            this.Controls.Add(this.statusStrip);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnPrint);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PrintHarnessUIForm";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.PrintHarnessUIForm_Load);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.PrintHarnessUIForm_HelpRequested);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.PrintHarnessUIForm_KeyUp);
            this.tabControl.ResumeLayout(false);
            this.tabPageSelector.ResumeLayout(false);
            this.tabPageSelector.PerformLayout();
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }

    /// <summary>
    /// Holds information for a ViewSheet including its print set (optional).
    /// </summary>
    public class ViewSheetInfo
    {
        /// <summary>
        /// Null when the view came from the list of all printable views and not from a named sheet
        /// set.
        /// </summary>
        private ViewSheetSet m_belongSet;
        /// <summary>
        /// The Named Sheet Set (print set) to which the view sheet belongsTo.
        /// </summary>
        public ViewSheetSet BelongSet { get { return m_belongSet; } }

        private View m_ViewItem;
        /// <summary>
        /// All Views that can be printed.
        /// </summary>
        public View ViewItem { get { return m_ViewItem; } }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="theSet"></param>
        /// <param name="theView"></param>
        public ViewSheetInfo(ViewSheetSet theSet, View theView)
        {
            m_belongSet = theSet;
            m_ViewItem = theView;
        }
    }
}
