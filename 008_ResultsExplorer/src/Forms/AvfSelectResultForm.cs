using ResultsExploration.Common;
using ResultsExplorer.Controls;
using ResultsExplorer.Dialog;
using ResultsExplorer.Explorer;
using ResultsExplorer.GridTree;
using ResultsExplorer.Properties;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using static ResultsExploration.Common.ScreenResolution;
using static ResultsExplorer.Controls.VerificationTablePanel;
using Point = System.Drawing.Point;
using ComboBox = System.Windows.Forms.ComboBox;
using Color = System.Drawing.Color;

namespace ResultsExplorer.Forms
{
    public partial class AvfSelectResultForm : Form, IMessageFilter
    {
        #region Constants

        /// <summary>
        /// Default client area of 930 by 650 and default location of 10,30, each multiplied by
        /// GetDpiFactor for its axis. The width sets the wide-mode width, the height is used in
        /// both modes and in MinimumSize, and the location is used only in narrow mode.
        /// </summary>
        private readonly Size DefaultClientSize = new Size((int)(930 * GetDpiFactor(DIR.DIR_X)), (int)(650 * GetDpiFactor(DIR.DIR_Y)));
        private readonly Point DefaultClientLocation = new Point((int)(10 * GetDpiFactor(DIR.DIR_X)), (int)(30 * GetDpiFactor(DIR.DIR_Y)));

        /// <summary>
        /// Margin along the form's edges and spacing between neighbouring controls; both are scaled
        /// with the X factor but are also used for vertical offsets.
        /// </summary>
        private int ControlMargin = (int)(10 * GetDpiFactor(DIR.DIR_X));
        private int ControlSpacing = (int)(3 * GetDpiFactor(DIR.DIR_X));

        /// <summary>
        /// Starting value only: SetExtremes replaces it through CalculateButtonsSize with the
        /// larger of this value and the bottom button row width minus a scrollbar. The result is
        /// the base of the narrow client width and the result column's width.
        /// </summary>
        private int minimumGridNodeColumnWidth = (int)(258 * GetDpiFactor(DIR.DIR_X));

        /// <summary>
        /// Win32 message ids for left and right mouse button down, up and double-click, matched by
        /// PreFilterMessage.
        /// </summary>
        private const int WM_LBUTTONDOWN = 0x0201;
        private const int WM_LBUTTONUP = 0x0202;
        private const int WM_LBUTTONDBLCLK = 0x0203;
        private const int WM_RBUTTONDOWN = 0x0204;
        private const int WM_RBUTTONUP = 0x0205;
        private const int WM_RBUTTONDBLCLK = 0x0206;

        #endregion Constants

        #region Fields

        /// <summary>
        /// Host-supplied callbacks. The click events and the change and coherency handlers are
        /// checked for null before use, and failures of DataSetProvider are caught by DataProject
        /// and DataView.
        /// </summary>
        public DataSetProvideHandler DataSetProvider = null;
        public EventHandler<EventArgs> ApplyClicked = null;
        public EventHandler<EventArgs> HelpClicked = null;
        public EventHandler<EventArgs> ResultsManagerClicked = null;
        public ModelCoherencyCheckHandler CheckModelCoherency = null;
        public AnalysisCoherencyCheckHandler CheckAnalysisCoherency = null;
        public AnalysisChangeHandler ChangeAnalysis = null;
        public LoadCaseChangeHandler ChangeLoadCase = null;

        /// <summary>
        /// Width bookkeeping filled by SetExtremes. The narrow width fits the result column,
        /// clientWidthNotNarrow remembers the last wide client width (OnSizeChanged updates it),
        /// the two maxima come from the screen working area, and clientFrameThickness is half the
        /// gap between outer and client width.
        /// </summary>
        private int clientWidthNarrow;
        private int clientWidthNotNarrow;
        private int clientMaxWidthNotNarrow;
        private int clientMaxHeight;
        private int clientFrameThickness;
        /// <summary>
        /// When true, only the result column shows, the form width is capped, and the progress bar
        /// and info panel stay hidden; the constructor starts with true.
        /// </summary>
        private bool narrowMode;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Calls DataSetProvider on every read; any exception, including the one raised when the
        /// provider is null, yields null, which IsDialogDataValid then rejects.
        /// </summary>
        private DialogDataProject DataProject
        {
            get
            {
                try
                {
                    return DataSetProvider().Project;
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Same pattern as DataProject for the view part: a fresh provider call each time and null
        /// on any exception.
        /// </summary>
        private DialogDataView DataView
        {
            get
            {
                try
                {
                    return DataSetProvider().View;
                }
                catch
                {
                    return null;
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Autodesk.Revit.DB.Document RevitDocument
        {
            get;
            set;
        }

        /// <summary>
        /// Gates only OnComboSelectedIndexChanged. It is false during construction so that filling
        /// the combos does not run selection changes; SetHandleEvents lets the host toggle it.
        /// </summary>
        private bool IsEventHandlerEnabled
        {
            get;
            set;
        }

        #endregion Properties

        #region Private Fields

        /// <summary>
        /// Up to two decimals with no trailing zeros: 1234.567 shows as 1234.57, 2.5 as 2.5 and
        /// 0.004 as 0.
        /// </summary>
        private const string FormatMaxMin = "{0:0.##}";

        private System.ComponentModel.IContainer components = null;

        #endregion Private Fields

        #region Public Constructors

        public AvfSelectResultForm()
        {
            InitializeComponent();
            // Keeps the combo handler inert while the controls below are filled.
            IsEventHandlerEnabled = false;
            // Narrow mode is assumed for the default size and location; SetDimensions may then
            // switch it from the stored snapshot.
            narrowMode = true;
            // Must run before SetDefaultDimensions, because SetDefaultSize reads
            // clientWidthNarrow, clientFrameThickness and clientMaxHeight computed there.
            SetExtremes();
            SetDefaultDimensions();
            // On the first opening lastDimensions is null and the defaults stay; after an instance
            // has closed, its mode, location and size are reapplied.
            SetDimensions(ReadLastDimensions());
            InitializeMainPanels();
            // The layout calls below depend on one another. The combos use clientWidthNarrow, the
            // right-hand button is placed from cboAnalysis, the check boxes read btnOk's position
            // set by InitializeButtons, the grid reads cboLoadCase and the check box stack, and
            // the info panel reads cboModel, cboLoadCase and the packages button.
            InitializeComboBoxes();
            InitializeButtons();
            InitializeButtonRight();
            InitializeCheckBox();
            InitializeGrid();
            InitializeInfoPanel();
            SetToolTip();
            SetStatus();
            SetButtonState(btnNarrowMode, true, true);
            // Re-enabled only after every combo and the grid are set up.
            IsEventHandlerEnabled = true;
        }

        #endregion Public Constructors

        #region Public Methods

        /// <summary>
        /// Refills the model combo, then refreshes status for model and then analysis coherency.
        /// SetStatusAnalysis runs last, so its colour, icon, tool tip, info panel and text are what
        /// stay on screen. Does nothing while the data set is missing or invalid.
        /// </summary>
        public void ShowProject()
        {
            if (IsDialogDataValid())
            {
                ChangeDialogData();
                SetStatus();
                SetStatusAnalysis();
            }
        }

        /// <summary>
        /// Refills only the model combo, with no status refresh.
        /// </summary>
        public void ShowView()
        {
            if (IsDialogDataValid())
            {
                ChangeDialogData();
            }
        }

        /// <summary>
        /// Installs or removes this form as an application message filter. While it is installed,
        /// PreFilterMessage discards left and right mouse button messages for every window on this
        /// thread's message loop.
        /// </summary>
        public void SetMouseMessages(bool state)
        {
            if (state)
            {
                System.Windows.Forms.Application.AddMessageFilter(this);
            }
            else
            {
                System.Windows.Forms.Application.RemoveMessageFilter(this);
            }
        }

        public void ShowAnalysis()
        {
            if (!IsDialogDataValid())
            {
                return;
            }
            Int32 IndexSelected = 0;
            Int32 IndexSeparator = -1;
            // When the analysis has no load cases, nothing here runs and the load-case combo keeps
            // its previous items and enabled state.
            if (DataProject.DataLoadCase[DataView.SelectedAnalysisId].Count > 0)
            {
                // A missing or stale selected load case falls back to the first key, and that key
                // is written back into DataView so later reads agree with the combo.
                if (null == DataView.SelectedLoadCaseId || !DataProject.DataLoadCase[DataView.SelectedAnalysisId].ContainsKey(DataView.SelectedLoadCaseId))
                {
                    DataView.SelectedLoadCaseId = DataProject.DataLoadCase[DataView.SelectedAnalysisId].ElementAt(0).Key;
                }
                List<Autodesk.Revit.DB.ElementId> listLC = (DataProject.DataLoadCase[DataView.SelectedAnalysisId].Keys.ToList());
                IndexSelected = listLC.IndexOf(DataView.SelectedLoadCaseId);
                SetSeparatorComboItems(cboLoadCase, DataProject.DataLoadCase[DataView.SelectedAnalysisId].Values.ToArray(), IndexSelected, IndexSeparator);
                // The combo and its label are disabled only when the single load case has an id
                // value of -1. For example, one entry keyed ElementId(-1) gives false, while two
                // entries, or one entry with any other id, leave both enabled.
                bool state = !(DataProject.DataLoadCase[DataView.SelectedAnalysisId].Count == 1 && DataProject.DataLoadCase[DataView.SelectedAnalysisId].ElementAt(0).Key.Value == -1);
                lblLoadCase.Enabled = state;
                cboLoadCase.Enabled = state;
            }
        }

        /// <summary>
        /// Rebuilds the grid from DataView.Result when the data set is valid.
        /// </summary>
        public void ShowLoadCase()
        {
            if (IsDialogDataValid())
            {
                GridShow();
            }
        }

        #endregion Public Methods

        
        /// <summary>
        /// Forwards to panelDovecote, the verification table; DefaultState is assigned before
        /// Initialize receives the row labels.
        /// </summary>
        public void SetVerificationPanel(List<string> labels, VerificationState initialState)
        {
            panelDovecote.DefaultState = initialState;
            panelDovecote.Initialize(labels);
        }

        
        /// <summary>
        /// Passes the row index and info text to SetBreakInfoAndHide with true as its third
        /// argument.
        /// </summary>
        public void SetVerificationBreak(int index, string info)
        {
            panelDovecote.SetBreakInfoAndHide(index, info, true);
        }

        
        /// <summary>
        /// Sets the state of one row by index; the overload taking only a state applies it to every
        /// row through SetStateAll.
        /// </summary>
        public void SetVerificationState(int index, VerificationState state)
        {
            panelDovecote.SetState(index, state);
        }

        
        /// <summary>
        /// Data is exchanged as a VerificationData object owned by panelDovecote;
        /// GetVerificationPanelData returns the panel's current data.
        /// </summary>
        public void SetVerificationPanelData(VerificationData verificationData)
        {
            panelDovecote.SetData(verificationData);
        }

        
        public VerificationData GetVerificationPanelData()
        {
            return panelDovecote.GetData();
        }

        
        public void SetVerificationState(VerificationState state)
        {
            panelDovecote.SetStateAll(state);
        }
        
        
        /// <summary>
        /// Replaces the row texts of the verification table.
        /// </summary>
        public void SetVerificationText(List<string> labels)
        {
            panelDovecote.SetText(labels);
        }

        
        /// <summary>
        /// The verification panel and the grid panel share location 0,0 and the same size (see
        /// SetMainPanelsDimensions), so making both visible overlaps them.
        /// </summary>
        public void SetVerificationPanelVisible(bool isVisible)
        {
            panelDovecote.Visible = isVisible;
        }

        
        public void SetGridPanelVisible(bool isVisible)
        {
            panelGrid.Visible = isVisible;
        }

        
        /// <summary>
        /// Only forwards to ResultsManagerClicked; the form itself opens nothing.
        /// </summary>
        private void btnPackagesManager_Click(object sender, EventArgs e)
        {
            ResultsManagerClicked?.Invoke(sender, e);
        }

        /// <summary>
        /// Calls DataSetProvider directly instead of going through DataView, so an exception from
        /// the provider reaches the caller here.
        /// </summary>
        public Guid GetActiveResultsGuid()
        {
            var dialogDataView = this.DataSetProvider().View;
            return dialogDataView.SelectedAnalysisId;
        }

        /// <summary>
        /// Order matters. SelectedModelId is written before UpdateComboModel so the refilled model
        /// combo selects it. SelectedAnalysisId is written before UpdateComboAnalysis, which runs
        /// ChangeModelSelection to rebuild the analysis combo around that id. Setting a combo's
        /// SelectedIndex also raises SelectedIndexChanged, which reaches the selection handlers
        /// when events are enabled.
        /// </summary>
        public void SelectResults(string model, Guid analysisId)
        {
            // Nothing happens when DataView is null, which includes the case where the provider
            // throws.
            if (DataView != null)
            {
                DataView.SelectedModelId = model;
                UpdateComboModel();

                DataView.SelectedAnalysisId = analysisId;
                UpdateComboAnalysis();
                SetStatusAnalysis();
            }
        }

        #region Events

        /// <summary>
        /// Apply only forwards the click; the form stays open.
        /// </summary>
        private void BtnApply_Click(object sender, EventArgs e)
        {
            ApplyClicked?.Invoke(sender, e);
        }

        private void BtnHelp_Click(object sender, EventArgs e)
        {
            HelpClicked?.Invoke(sender, e);
        }

        /// <summary>
        /// Close leads to OnClosed, which stores the current dimensions for the next instance.
        /// </summary>
        private void BtnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Toggling is handed to ResultsBuilderExternalEvent.Execute as a lambda instead of calling
        /// SetNarrowMode directly, the same route the combo handlers take outside the start dialog.
        /// </summary>
        private void BtnNarrowMode_Click(object sender, System.EventArgs e)
        {
            ResultsExplorerClass.Instance.ResultsBuilderExternalEvent.Execute(() => SetNarrowMode(!this.narrowMode));       
        }

        /// <summary>
        /// Each check box handler copies its Checked value into one DataView flag. chkSpanDirection
        /// and chLocalSystemSurfaces both write SpanDirection, and chkLocalSystem and
        /// chLocalSystemMembers both write LocalSystem, matching the flags GridShow reads back into
        /// the check boxes. These handlers do not consult IsEventHandlerEnabled.
        /// </summary>
        private void ChkSpanDirection_CheckedChanged(object sender, EventArgs e)
        {
            if (this.DataView != null && sender is CheckBox)
            {
                this.DataView.SpanDirection.IsChecked = (sender as CheckBox).Checked;
            }
        }

        private void chLocalSystemSurfaces_CheckedChanged(object sender, EventArgs e)
        {
            if (this.DataView != null && sender is CheckBox)
            {
                this.DataView.SpanDirection.IsChecked = (sender as CheckBox).Checked;
            }
        }

        private void chkGlobalSystem_CheckedChanged(object sender, EventArgs e)
        {
            if (this.DataView != null && sender is CheckBox)
            {
                this.DataView.GlobalSystem.IsChecked = (sender as CheckBox).Checked;
            }
        }

        private void chkLocalSystem_CheckedChanged(object sender, EventArgs e)
        {
            if (this.DataView != null && sender is CheckBox)
            {
                this.DataView.LocalSystem.IsChecked = (sender as CheckBox).Checked;
            }
        }

        private void chLocalSystemMembers_CheckedChanged(object sender, EventArgs e)
        {
            if (this.DataView != null && sender is CheckBox)
            {
                this.DataView.LocalSystem.IsChecked =  (sender as CheckBox).Checked;
            }
        }
        
        #endregion Events
        
        #region Event Handlers

        /// <summary>
        /// Columns in display order; each label's int value equals its grid column index, which
        /// GridCreateGridTreeExtremeTextBox relies on and which matches the literal indexes 1 to 5
        /// used elsewhere.
        /// </summary>
        private enum EGridColumnLabel
        {
            Result,
            Style,
            Unit,
            Scale,
            Max,
            Min
        }

        /// <summary>
        /// Returning true removes the message before dispatch. While the filter is installed, no
        /// window on this thread sees mouse button presses, releases or double-clicks, while every
        /// other message, including mouse moves and keys, passes through.
        /// </summary>
        public bool PreFilterMessage(ref Message m)
        {
            switch (m.Msg)
            {
                case WM_LBUTTONDOWN:
                case WM_LBUTTONUP:
                case WM_LBUTTONDBLCLK:
                case WM_RBUTTONDOWN:
                case WM_RBUTTONUP:
                case WM_RBUTTONDBLCLK:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Disposes the designer container, which owns the tool tip, and then lets the base form
        /// dispose itself and its child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Size changes raised before the form is created, such as those from the constructor's
            // layout, skip the layout below.
            if (!Created)
            {
                return;
            }

            // The width is recorded only in wide mode, so switching back from narrow mode restores
            // the last wide width the user chose.
            if (!narrowMode)
            {
                clientWidthNotNarrow = ClientSize.Width;
            }
            // Layout order follows the dependencies: buttons before check boxes, whose Y comes
            // from btnOk, and check boxes before the grid, whose height ends above the check box
            // stack.
            SetMainPanelsDimensions();
            SetButtonsDimensions();
            SetCheckBoxDimensions();
            SetGridDimensions();
            SetInfoPanelDimensions();
        }

        protected override void OnClosed(EventArgs e)
        {
            // Saved before base.OnClosed, so the next instance's constructor can restore these
            // values.
            WriteLastDimensions();
            base.OnClosed(e);
        }

        #endregion Event Handlers


        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AvfSelectResultForm));
            this.statusMain = new System.Windows.Forms.StatusStrip();
            this.lblStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.progressStatus = new System.Windows.Forms.ToolStripProgressBar();
            this.panelToolTipLabels = new System.Windows.Forms.Panel();
            this.lblHooverSelfWeight = new System.Windows.Forms.Label();
            this.lblHooverAnalysisProfile = new System.Windows.Forms.Label();
            this.lblReady = new System.Windows.Forms.Label();
            this.lblDataIncoherentFull_02 = new System.Windows.Forms.Label();
            this.lblDataIncoherentFull_01 = new System.Windows.Forms.Label();
            this.lblDataIncoherent = new System.Windows.Forms.Label();
            this.lblProjectName = new System.Windows.Forms.Label();
            this.lblProject = new System.Windows.Forms.Label();
            this.lblGridLabelUnits = new System.Windows.Forms.Label();
            this.lblGridLabelStyle = new System.Windows.Forms.Label();
            this.lblGridLabelScale = new System.Windows.Forms.Label();
            this.lblGridLabelResult = new System.Windows.Forms.Label();
            this.lblGridLabelMin = new System.Windows.Forms.Label();
            this.lblGridLabelMax = new System.Windows.Forms.Label();
            this.lblTipLblStatusReady = new System.Windows.Forms.Label();
            this.lblTipLblStatusCoherenceError = new System.Windows.Forms.Label();
            this.lblTipChkSpanDirection = new System.Windows.Forms.Label();
            this.lblTipCboModel = new System.Windows.Forms.Label();
            this.lblTipCboLoadCase = new System.Windows.Forms.Label();
            this.lblTipCboAnalysis = new System.Windows.Forms.Label();
            this.lblTipBtnOk = new System.Windows.Forms.Label();
            this.lblTipBtnNarrowMode = new System.Windows.Forms.Label();
            this.lblTipBtnHelp = new System.Windows.Forms.Label();
            this.lblTipBtnCancel = new System.Windows.Forms.Label();
            this.panelGrid = new System.Windows.Forms.Panel();
            this.btnPackagesManager = new System.Windows.Forms.Button();
            this.chkGlobalSystem = new System.Windows.Forms.CheckBox();
            this.chkLocalSystem = new System.Windows.Forms.CheckBox();
            this.cboModel = new ResultsExplorer.Controls.SeparatorComboBox();
            this.chkSpanDirection = new System.Windows.Forms.CheckBox();
            this.cboAnalysis = new ResultsExplorer.Controls.SeparatorComboBox();
            this.btnNarrowMode = new System.Windows.Forms.Button();
            this.lblLoadCase = new ResultsExplorer.Controls.ResizableLabel();
            this.gridTreeView = new ResultsExplorer.GridTree.GridTreeView();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.panelInfo = new System.Windows.Forms.Panel();
            this.txtExclamation = new System.Windows.Forms.TextBox();
            this.picExclamation = new System.Windows.Forms.PictureBox();
            this.btnHelp = new System.Windows.Forms.Button();
            this.lblAnalysis = new System.Windows.Forms.Label();
            this.lblModel = new System.Windows.Forms.Label();
            this.cboLoadCase = new ResultsExplorer.Controls.SeparatorComboBox();
            this.chLocalSystemSurfaces = new System.Windows.Forms.CheckBox();
            this.chLocalSystemMembers = new System.Windows.Forms.CheckBox();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.panelDovecote = new ResultsExplorer.Controls.VerificationTablePanel();
            this.panelCover = new ResultsExplorer.Controls.TransparentPanel();


            this.statusMain.SuspendLayout();
            this.panelToolTipLabels.SuspendLayout();
            this.panelGrid.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridTreeView)).BeginInit();
            this.panelInfo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picExclamation)).BeginInit();
            this.SuspendLayout();
            // 
            // statusMain
            // 
            this.statusMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.lblStatus,
            this.progressStatus});
            resources.ApplyResources(this.statusMain, "statusMain");
            this.statusMain.Name = "statusMain";
            // 
            // lblStatus
            // 
            this.lblStatus.Margin = new System.Windows.Forms.Padding(2, 3, 0, 2);
            this.lblStatus.Name = "lblStatus";
            resources.ApplyResources(this.lblStatus, "lblStatus");
            // 
            // progressStatus
            // 
            this.progressStatus.Name = "progressStatus";
            resources.ApplyResources(this.progressStatus, "progressStatus");
            // 
            // panelToolTipLabels
            // 
            this.panelToolTipLabels.Controls.Add(this.lblHooverSelfWeight);
            this.panelToolTipLabels.Controls.Add(this.lblHooverAnalysisProfile);
            this.panelToolTipLabels.Controls.Add(this.lblReady);
            this.panelToolTipLabels.Controls.Add(this.lblDataIncoherentFull_02);
            this.panelToolTipLabels.Controls.Add(this.lblDataIncoherentFull_01);
            this.panelToolTipLabels.Controls.Add(this.lblDataIncoherent);
            this.panelToolTipLabels.Controls.Add(this.lblProjectName);
            this.panelToolTipLabels.Controls.Add(this.lblProject);
            this.panelToolTipLabels.Controls.Add(this.lblGridLabelUnits);
            this.panelToolTipLabels.Controls.Add(this.lblGridLabelStyle);
            this.panelToolTipLabels.Controls.Add(this.lblGridLabelScale);
            this.panelToolTipLabels.Controls.Add(this.lblGridLabelResult);
            this.panelToolTipLabels.Controls.Add(this.lblGridLabelMin);
            this.panelToolTipLabels.Controls.Add(this.lblGridLabelMax);
            this.panelToolTipLabels.Controls.Add(this.lblTipLblStatusReady);
            this.panelToolTipLabels.Controls.Add(this.lblTipLblStatusCoherenceError);
            this.panelToolTipLabels.Controls.Add(this.lblTipChkSpanDirection);
            this.panelToolTipLabels.Controls.Add(this.lblTipCboModel);
            this.panelToolTipLabels.Controls.Add(this.lblTipCboLoadCase);
            this.panelToolTipLabels.Controls.Add(this.lblTipCboAnalysis);
            this.panelToolTipLabels.Controls.Add(this.lblTipBtnOk);
            this.panelToolTipLabels.Controls.Add(this.lblTipBtnNarrowMode);
            this.panelToolTipLabels.Controls.Add(this.lblTipBtnHelp);
            this.panelToolTipLabels.Controls.Add(this.lblTipBtnCancel);
            resources.ApplyResources(this.panelToolTipLabels, "panelToolTipLabels");
            this.panelToolTipLabels.Name = "panelToolTipLabels";
            // 
            // lblHooverSelfWeight
            // 
            resources.ApplyResources(this.lblHooverSelfWeight, "lblHooverSelfWeight");
            this.lblHooverSelfWeight.Name = "lblHooverSelfWeight";
            // 
            // lblHooverAnalysisProfile
            // 
            resources.ApplyResources(this.lblHooverAnalysisProfile, "lblHooverAnalysisProfile");
            this.lblHooverAnalysisProfile.Name = "lblHooverAnalysisProfile";
            // 
            // lblReady
            // 
            resources.ApplyResources(this.lblReady, "lblReady");
            this.lblReady.Name = "lblReady";
            // 
            // lblDataIncoherentFull_02
            // 
            resources.ApplyResources(this.lblDataIncoherentFull_02, "lblDataIncoherentFull_02");
            this.lblDataIncoherentFull_02.Name = "lblDataIncoherentFull_02";
            // 
            // lblDataIncoherentFull_01
            // 
            resources.ApplyResources(this.lblDataIncoherentFull_01, "lblDataIncoherentFull_01");
            this.lblDataIncoherentFull_01.Name = "lblDataIncoherentFull_01";
            // 
            // lblDataIncoherent
            // 
            resources.ApplyResources(this.lblDataIncoherent, "lblDataIncoherent");
            this.lblDataIncoherent.Name = "lblDataIncoherent";
            // 
            // lblProjectName
            // 
            resources.ApplyResources(this.lblProjectName, "lblProjectName");
            this.lblProjectName.Name = "lblProjectName";
            // 
            // lblProject
            // 
            resources.ApplyResources(this.lblProject, "lblProject");
            this.lblProject.Name = "lblProject";
            // 
            // lblGridLabelUnits
            // 
            resources.ApplyResources(this.lblGridLabelUnits, "lblGridLabelUnits");
            this.lblGridLabelUnits.Name = "lblGridLabelUnits";
            // 
            // lblGridLabelStyle
            // 
            resources.ApplyResources(this.lblGridLabelStyle, "lblGridLabelStyle");
            this.lblGridLabelStyle.Name = "lblGridLabelStyle";
            // 
            // lblGridLabelScale
            // 
            resources.ApplyResources(this.lblGridLabelScale, "lblGridLabelScale");
            this.lblGridLabelScale.Name = "lblGridLabelScale";
            // 
            // lblGridLabelResult
            // 
            resources.ApplyResources(this.lblGridLabelResult, "lblGridLabelResult");
            this.lblGridLabelResult.Name = "lblGridLabelResult";
            // 
            // lblGridLabelMin
            // 
            resources.ApplyResources(this.lblGridLabelMin, "lblGridLabelMin");
            this.lblGridLabelMin.Name = "lblGridLabelMin";
            // 
            // lblGridLabelMax
            // 
            resources.ApplyResources(this.lblGridLabelMax, "lblGridLabelMax");
            this.lblGridLabelMax.Name = "lblGridLabelMax";
            // 
            // lblTipLblStatusReady
            // 
            resources.ApplyResources(this.lblTipLblStatusReady, "lblTipLblStatusReady");
            this.lblTipLblStatusReady.Name = "lblTipLblStatusReady";
            // 
            // lblTipLblStatusCoherenceError
            // 
            resources.ApplyResources(this.lblTipLblStatusCoherenceError, "lblTipLblStatusCoherenceError");
            this.lblTipLblStatusCoherenceError.Name = "lblTipLblStatusCoherenceError";
            // 
            // lblTipChkSpanDirection
            // 
            resources.ApplyResources(this.lblTipChkSpanDirection, "lblTipChkSpanDirection");
            this.lblTipChkSpanDirection.Name = "lblTipChkSpanDirection";
            // 
            // lblTipCboModel
            // 
            resources.ApplyResources(this.lblTipCboModel, "lblTipCboModel");
            this.lblTipCboModel.Name = "lblTipCboModel";
            // 
            // lblTipCboLoadCase
            // 
            resources.ApplyResources(this.lblTipCboLoadCase, "lblTipCboLoadCase");
            this.lblTipCboLoadCase.Name = "lblTipCboLoadCase";
            // 
            // lblTipCboAnalysis
            // 
            resources.ApplyResources(this.lblTipCboAnalysis, "lblTipCboAnalysis");
            this.lblTipCboAnalysis.Name = "lblTipCboAnalysis";
            // 
            // lblTipBtnOk
            // 
            resources.ApplyResources(this.lblTipBtnOk, "lblTipBtnOk");
            this.lblTipBtnOk.Name = "lblTipBtnOk";
            // 
            // lblTipBtnNarrowMode
            // 
            resources.ApplyResources(this.lblTipBtnNarrowMode, "lblTipBtnNarrowMode");
            this.lblTipBtnNarrowMode.Name = "lblTipBtnNarrowMode";
            // 
            // lblTipBtnHelp
            // 
            resources.ApplyResources(this.lblTipBtnHelp, "lblTipBtnHelp");
            this.lblTipBtnHelp.Name = "lblTipBtnHelp";
            // 
            // lblTipBtnCancel
            // 
            resources.ApplyResources(this.lblTipBtnCancel, "lblTipBtnCancel");
            this.lblTipBtnCancel.Name = "lblTipBtnCancel";
            // 
            // panelGrid
            // 
            this.panelGrid.BackColor = System.Drawing.Color.FromArgb(224, 224, 224);
            this.panelGrid.Controls.Add(this.btnPackagesManager);
            this.panelGrid.Controls.Add(this.chkGlobalSystem);
            this.panelGrid.Controls.Add(this.cboModel);
            this.panelGrid.Controls.Add(this.cboAnalysis);
            this.panelGrid.Controls.Add(this.btnNarrowMode);
            this.panelGrid.Controls.Add(this.lblLoadCase);
            this.panelGrid.Controls.Add(this.gridTreeView);
            this.panelGrid.Controls.Add(this.btnOk);
            this.panelGrid.Controls.Add(this.btnCancel);
            this.panelGrid.Controls.Add(this.panelInfo);
            this.panelGrid.Controls.Add(this.btnHelp);
            this.panelGrid.Controls.Add(this.lblAnalysis);
            this.panelGrid.Controls.Add(this.lblModel);
            this.panelGrid.Controls.Add(this.cboLoadCase);
            this.panelGrid.Controls.Add(this.chLocalSystemSurfaces);
            this.panelGrid.Controls.Add(this.chLocalSystemMembers);
            this.panelGrid.Controls.Add(this.chkLocalSystem);
            this.panelGrid.Controls.Add(this.chkSpanDirection);
            resources.ApplyResources(this.panelGrid, "panelGrid");
            this.panelGrid.Name = "panelGrid";
            // 
            // btnPackagesManager
            // 
            resources.ApplyResources(this.btnPackagesManager, "btnPackagesManager");
            this.btnPackagesManager.Name = "btnPackagesManager";
            this.btnPackagesManager.UseVisualStyleBackColor = true;
            this.btnPackagesManager.Click += new System.EventHandler(this.btnPackagesManager_Click);
            // 
            // chkGlobalSystem
            // 
            resources.ApplyResources(this.chkGlobalSystem, "chkGlobalSystem");
            this.chkGlobalSystem.Cursor = System.Windows.Forms.Cursors.Default;
            this.chkGlobalSystem.Name = "chkGlobalSystem";
            this.chkGlobalSystem.UseVisualStyleBackColor = true;
            this.chkGlobalSystem.CheckedChanged += new System.EventHandler(this.chkGlobalSystem_CheckedChanged);
            // 
            // chkLocalSystem
            // 
            resources.ApplyResources(this.chkLocalSystem, "chkLocalSystem");
            this.chkLocalSystem.Cursor = System.Windows.Forms.Cursors.Default;
            this.chkLocalSystem.Name = "chkLocalSystem";
            this.chkLocalSystem.UseVisualStyleBackColor = true;
            this.chkLocalSystem.CheckedChanged += new System.EventHandler(this.chkLocalSystem_CheckedChanged);
            // 
            // cboModel
            // 
            this.cboModel.AutoAdjustItemHeight = false;
            this.cboModel.BackColor = System.Drawing.SystemColors.Window;
            this.cboModel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cboModel, "cboModel");
            this.cboModel.Name = "cboModel";
            this.cboModel.SeparatorColor = System.Drawing.Color.Empty;
            this.cboModel.SeparatorMargin = 0;
            this.cboModel.SeparatorStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            this.cboModel.SeparatorWidth = 0;
            this.cboModel.ToolTipInfo = null;
            this.cboModel.SelectedIndexChanged += new System.EventHandler(this.OnComboSelectedIndexChanged);
            // 
            // chkSpanDirection
            // 
            resources.ApplyResources(this.chkSpanDirection, "chkSpanDirection");
            this.chkSpanDirection.Cursor = System.Windows.Forms.Cursors.Default;
            this.chkSpanDirection.Name = "chkSpanDirection";
            this.chkSpanDirection.UseVisualStyleBackColor = true;
            this.chkSpanDirection.CheckedChanged += new System.EventHandler(this.ChkSpanDirection_CheckedChanged);
            // 
            // cboAnalysis
            // 
            this.cboAnalysis.AutoAdjustItemHeight = false;
            this.cboAnalysis.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cboAnalysis, "cboAnalysis");
            this.cboAnalysis.Name = "cboAnalysis";
            this.cboAnalysis.SeparatorColor = System.Drawing.Color.Empty;
            this.cboAnalysis.SeparatorMargin = 0;
            this.cboAnalysis.SeparatorStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            this.cboAnalysis.SeparatorWidth = 0;
            this.cboAnalysis.ToolTipInfo = null;
            this.cboAnalysis.SelectedIndexChanged += new System.EventHandler(this.OnComboSelectedIndexChanged);
            // 
            // btnNarrowMode
            // 
            resources.ApplyResources(this.btnNarrowMode, "btnNarrowMode");
            this.btnNarrowMode.Name = "btnNarrowMode";
            this.btnNarrowMode.UseVisualStyleBackColor = true;
            this.btnNarrowMode.Click += new System.EventHandler(this.BtnNarrowMode_Click);
            // 
            // lblLoadCase
            // 
            resources.ApplyResources(this.lblLoadCase, "lblLoadCase");
            this.lblLoadCase.Name = "lblLoadCase";
            // 
            // gridTreeView
            // 
            this.gridTreeView.AllowUserToAddRows = false;
            this.gridTreeView.AllowUserToDeleteRows = false;
            this.gridTreeView.AllowUserToResizeRows = false;
            this.gridTreeView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.gridTreeView.BackgroundColor = System.Drawing.SystemColors.Window;
            this.gridTreeView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gridTreeView.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.gridTreeView.KeepSelection = false;
            resources.ApplyResources(this.gridTreeView, "gridTreeView");
            this.gridTreeView.Name = "gridTreeView";
            this.gridTreeView.RowHeadersVisible = false;
            this.gridTreeView.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.gridTreeView.RowTemplate.Height = 24;
            this.gridTreeView.RowTemplate.ReadOnly = true;
            this.gridTreeView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.ColumnHeaderSelect;
            this.gridTreeView.ShowEditingIcon = false;
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.Name = "btnOk";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.BtnApply_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel"); 

            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.BtnClose_Click);
            // 
            // panelInfo
            // 
            this.panelInfo.BackColor = System.Drawing.SystemColors.Control;
            this.panelInfo.Controls.Add(this.txtExclamation);
            this.panelInfo.Controls.Add(this.picExclamation);
            resources.ApplyResources(this.panelInfo, "panelInfo");
            this.panelInfo.Name = "panelInfo";
            // 
            // txtExclamation
            // 
            this.txtExclamation.BackColor = System.Drawing.SystemColors.Control;
            this.txtExclamation.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.txtExclamation, "txtExclamation");
            this.txtExclamation.Name = "txtExclamation";
            // 
            // picExclamation
            // 
            resources.ApplyResources(this.picExclamation, "picExclamation");
            this.picExclamation.Name = "picExclamation";
            this.picExclamation.TabStop = false;
            // 
            // btnHelp
            // 
            resources.ApplyResources(this.btnHelp, "btnHelp");
            this.btnHelp.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.BtnHelp_Click);
            // 
            // lblAnalysis
            // 
            resources.ApplyResources(this.lblAnalysis, "lblAnalysis");
            this.lblAnalysis.Name = "lblAnalysis";
            // 
            // lblModel
            // 
            resources.ApplyResources(this.lblModel, "lblModel");
            this.lblModel.Name = "lblModel";
            // 
            // cboLoadCase
            // 
            this.cboLoadCase.AutoAdjustItemHeight = false;
            this.cboLoadCase.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cboLoadCase, "cboLoadCase");
            this.cboLoadCase.Name = "cboLoadCase";
            this.cboLoadCase.SeparatorColor = System.Drawing.Color.Empty;
            this.cboLoadCase.SeparatorMargin = 0;
            this.cboLoadCase.SeparatorStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            this.cboLoadCase.SeparatorWidth = 0;
            this.cboLoadCase.ToolTipInfo = null;
            this.cboLoadCase.SelectedIndexChanged += new System.EventHandler(this.OnComboSelectedIndexChanged);
            // 
            // chLocalSystemSurfaces
            // 
            resources.ApplyResources(this.chLocalSystemSurfaces, "chLocalSystemSurfaces");
            this.chLocalSystemSurfaces.Cursor = System.Windows.Forms.Cursors.Default;
            this.chLocalSystemSurfaces.Name = "chLocalSystemSurfaces";
            this.chLocalSystemSurfaces.UseVisualStyleBackColor = true;
            this.chLocalSystemSurfaces.CheckedChanged += new System.EventHandler(this.chLocalSystemSurfaces_CheckedChanged);
            // 
            // chLocalSystemMembers
            // 
            resources.ApplyResources(this.chLocalSystemMembers, "chLocalSystemMembers");
            this.chLocalSystemMembers.Cursor = System.Windows.Forms.Cursors.Default;
            this.chLocalSystemMembers.Name = "chLocalSystemMembers";
            this.chLocalSystemMembers.UseVisualStyleBackColor = true;
            this.chLocalSystemMembers.CheckedChanged += new System.EventHandler(this.chLocalSystemMembers_CheckedChanged);
            // 
            // panelDovecote
            // 
            this.panelDovecote.AbsoluteWidth = false;
            this.panelDovecote.BackColor = System.Drawing.SystemColors.Window;
            this.panelDovecote.ColumnWidthLabel = 75F;
            this.panelDovecote.ColumnWidthPicture = 25F;
            this.panelDovecote.DefaultRowHeight = 50F;
            this.panelDovecote.DefaultState = ResultsExplorer.Controls.VerificationTablePanel.VerificationState.Unknown;
            resources.ApplyResources(this.panelDovecote, "panelDovecote");
            this.panelDovecote.Name = "panelDovecote";

            // 
            // panelCover
            // 
            resources.ApplyResources(this.panelCover, "panelCover");
            this.panelCover.Name = "panelCover";
            // 
            // AvfSelectResultForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.panelCover);
            this.Controls.Add(this.panelDovecote);
            this.Controls.Add(this.statusMain);
            this.Controls.Add(this.panelToolTipLabels);
            this.Controls.Add(this.panelGrid);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AvfSelectResultForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.statusMain.ResumeLayout(false);
            this.statusMain.PerformLayout();
            this.panelToolTipLabels.ResumeLayout(false);
            this.panelToolTipLabels.PerformLayout(); 
            this.panelGrid.ResumeLayout(false);
            this.panelGrid.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridTreeView)).EndInit();
            this.panelInfo.ResumeLayout(false);
            this.panelInfo.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picExclamation)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.StatusStrip statusMain;
        private System.Windows.Forms.ToolStripStatusLabel lblStatus;
        private System.Windows.Forms.ToolStripProgressBar progressStatus;
        /// <summary>
        /// Most labels in this hidden panel act as text holders: code reads their Text for the
        /// status messages, column names, tool tips, incoherence text and analysis hover lines.
        /// </summary>
        private System.Windows.Forms.Panel panelToolTipLabels;
        private System.Windows.Forms.Label lblProjectName;
        private System.Windows.Forms.Label lblProject;
        private System.Windows.Forms.Label lblGridLabelUnits;
        private System.Windows.Forms.Label lblGridLabelStyle;
        private System.Windows.Forms.Label lblGridLabelScale;
        private System.Windows.Forms.Label lblGridLabelResult;
        private System.Windows.Forms.Label lblGridLabelMin;
        private System.Windows.Forms.Label lblGridLabelMax;
        private System.Windows.Forms.Label lblTipLblStatusReady;
        private System.Windows.Forms.Label lblTipLblStatusCoherenceError;
        private System.Windows.Forms.Label lblTipChkSpanDirection;
        private System.Windows.Forms.Label lblTipCboModel;
        private System.Windows.Forms.Label lblTipCboLoadCase;
        private System.Windows.Forms.Label lblTipCboAnalysis;
        private System.Windows.Forms.Label lblTipBtnOk;
        private System.Windows.Forms.Label lblTipBtnNarrowMode;
        private System.Windows.Forms.Label lblTipBtnHelp;
        private System.Windows.Forms.Label lblTipBtnCancel;
        private System.Windows.Forms.Panel panelGrid;
        private ResultsExplorer.Controls.SeparatorComboBox cboModel;
        private System.Windows.Forms.CheckBox chkSpanDirection;
        private ResultsExplorer.Controls.SeparatorComboBox cboAnalysis;
        private System.Windows.Forms.Button btnNarrowMode;
        private ResultsExplorer.Controls.ResizableLabel lblLoadCase;
        private ResultsExplorer.GridTree.GridTreeView gridTreeView;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Panel panelInfo;
        private System.Windows.Forms.TextBox txtExclamation;
        private System.Windows.Forms.PictureBox picExclamation;
        private System.Windows.Forms.Button btnHelp;
        private System.Windows.Forms.Label lblAnalysis;
        private System.Windows.Forms.Label lblModel;
        private ResultsExplorer.Controls.SeparatorComboBox cboLoadCase;
        private System.Windows.Forms.ToolTip toolTip;
        /// <summary>
        /// Verification table, sized like panelGrid and shown in its place by the host.
        /// </summary>
        private ResultsExplorer.Controls.VerificationTablePanel panelDovecote;
        private System.Windows.Forms.Label lblDataIncoherent;
        private System.Windows.Forms.Label lblDataIncoherentFull_02;
        private System.Windows.Forms.Label lblDataIncoherentFull_01;
        private System.Windows.Forms.Label lblReady;
        private System.Windows.Forms.Label lblHooverAnalysisProfile;
        private System.Windows.Forms.Label lblHooverSelfWeight;
        /// <summary>
        /// Covers the whole client area when visible; it is brought to front in
        /// InitializeMainPanels and toggled by SetInteraction.
        /// </summary>
        private ResultsExplorer.Controls.TransparentPanel panelCover;
        private System.Windows.Forms.CheckBox chkGlobalSystem;
        private System.Windows.Forms.CheckBox chkLocalSystem;
        private System.Windows.Forms.Button btnPackagesManager;
        private System.Windows.Forms.CheckBox chLocalSystemMembers;
        private System.Windows.Forms.CheckBox chLocalSystemSurfaces;
        #endregion
      
        #region Private Methods




        #region Dimensions

        private void WriteLastDimensions()
        {
            // Snapshot of the outer Size (not ClientSize), Location, mode and every column's width
            // in index order, stored under the lock in the static lastDimensions.
            DimensionsData dimensionsData = new DimensionsData();
            dimensionsData.NarrowMode = narrowMode;
            dimensionsData.Location = Location;
            dimensionsData.Size = Size;
            dimensionsData.ColumnWidth = new List<int>(gridTreeView.Columns.Count);
            foreach (DataGridViewColumn column in gridTreeView.Columns)
            {
                dimensionsData.ColumnWidth.Add(column.Width);
            }

            lock (syncLastDimensions)
            {
                lastDimensions = dimensionsData;
            }
        }


       
        /// <summary>
        /// Returns the shared snapshot object itself, which is null until some instance has closed.
        /// </summary>
        private DimensionsData ReadLastDimensions()
        {
            lock (syncLastDimensions)
            {
                return lastDimensions;
            }
        }

        private void SetDimensions(DimensionsData dimensions)
        {
            if (dimensions == null)
            {
                return;
            }

            // Narrow mode is applied first because SetNarrowMode changes MaximumSize. A stored
            // wide Size of, say, 1200 pixels set while the narrow cap is active would be clamped
            // to the narrow width plus the frame.
            SetNarrowMode(dimensions.NarrowMode);
            Location = dimensions.Location;
            Size = dimensions.Size;
            SetGridColumnsWidths(dimensions.ColumnWidth);
        }

        private void SetExtremes()
        {
            // Equalises the button sizes and raises the minimum result column width if the bottom
            // button row needs more room.
            CalculateButtonsSize(out minimumGridNodeColumnWidth);

            // Example: an outer width of 946 around a client width of 930 gives a frame thickness
            // of 8 per side.
            clientFrameThickness = (Size.Width - ClientSize.Width) / 2;

            clientWidthNotNarrow = DefaultClientSize.Width;

            // Example with a factor of 1, a 17-pixel scrollbar and a margin of 10: 258 + 17 + 20 =
            // 295, plus 3 for a FixedSingle grid border, which gives 298.
            clientWidthNarrow = minimumGridNodeColumnWidth + SystemInformation.VerticalScrollBarWidth + (2 * ControlMargin);

            switch (gridTreeView.BorderStyle)
            {
                case BorderStyle.FixedSingle:
                    clientWidthNarrow += (int)(3 * GetDpiFactor(DIR.DIR_X));
                    break;
                case BorderStyle.Fixed3D:
                    clientWidthNarrow += (int)(5 * GetDpiFactor(DIR.DIR_X));
                    break;
            }
            // The minimum outer size adds twice the side frame to the narrow width and to the
            // default height, so the form cannot shrink below them in either mode.
            MinimumSize = new Size(clientWidthNarrow + (2 * clientFrameThickness), DefaultClientSize.Height + (2 * clientFrameThickness));
            // The wide maximum width and the maximum height come from the working area of the
            // screen that shows the form when this runs.
            clientMaxWidthNotNarrow = Screen.FromControl(this).WorkingArea.Size.Width;
            clientMaxHeight = Screen.FromControl(this).WorkingArea.Size.Height;
        }

        private void SetDefaultSize()
        {
            // In narrow mode the outer width is capped at exactly its minimum, so the user can
            // only change the height; wide mode allows up to the screen working area.
            if (narrowMode)
            {
                MaximumSize = new Size(clientWidthNarrow + (2 * clientFrameThickness), clientMaxHeight);
                ClientSize = new Size(clientWidthNarrow, DefaultClientSize.Height);
            }
            else
            {
                MaximumSize = new Size(clientMaxWidthNotNarrow, clientMaxHeight);
                ClientSize = DefaultClientSize;
            }
        }

        private void SetDefaultLocation()
        {
            // Narrow mode goes to the fixed DefaultClientLocation, while wide mode is centred on
            // the screen.
            if (narrowMode)
            {
                Location = DefaultClientLocation;
            }
            else
            {
                CenterToScreen();
            }
        }

        private void SetDefaultDimensions()
        {
            SetDefaultSize();
            SetDefaultLocation();
        }

        #endregion Dimensions

        #region Controls Initialisation

        #region Grid

        private void InitializeGrid()
        {
            gridTreeView.Font = new Font(FontFamily.GenericSansSerif, 8);
            // These painter settings are set on the GridTreeProgressPainter type, not on this grid
            // instance.
            GridTreeProgressPainter.UseSingleColor = true;
            GridTreeProgressPainter.SingleColor = Color.SkyBlue;

            SetGridDimensions();

            // The grid is hidden while columns are added; showing it again runs
            // SetGridColumnsVisibility, so narrow mode hides every column but the result column.
            SetGridVisible(false);
            InitializeGridColumns();
            SetGridVisible(true);
        }

        private void SetGridDimensions()
        {
            // The grid spans the client width minus both margins and fills from below the
            // load-case row down to one margin above the check box stack.
            int posY = GetGridPosY();
            gridTreeView.Location = new Point(ControlMargin, posY);
            gridTreeView.Size = new Size(ClientSize.Width - (2 * ControlMargin), GetCheckBoxPosY() - posY - ControlMargin);
        }

        private int GetGridPosY()
        {
            // Uses the lower bottom of the load-case combo and its label, because the resizable
            // label can be taller than the combo.
            return Math.Max(cboLoadCase.Location.Y + cboLoadCase.Height, lblLoadCase.Location.Y + lblLoadCase.Height) + ControlMargin;
        }

        private void SetGridVisible(bool isVisible)
        {
            if (isVisible)
            {
                SetGridColumnsVisibility();
            }
            gridTreeView.Visible = isVisible;
        }

        #endregion Grid

        #region Buttons

        private void InitializeButtonRight()
        {
            // Square button placed just right of the analysis combo and top-aligned with cboModel;
            // its side equals both combo heights plus the spacing between them, so it spans the
            // model and analysis rows.
            int posX = (cboAnalysis.Location.X + cboAnalysis.Width) + ControlSpacing;
            int h = cboModel.Height + cboAnalysis.Height + ControlSpacing;
            btnPackagesManager.Height = h;
            btnPackagesManager.Width = h;
            btnPackagesManager.Location = new Point(posX, cboModel.Location.Y);
            // The resource image is drawn at the origin of a new bitmap whose size is scaled by
            // the DPI factors, and that bitmap becomes the button image.
            int imageWidth = (int)(Resources.ResultsManager_32.Width * GetDpiFactor(DIR.DIR_X));
            int imageHeight = (int)(Resources.ResultsManager_32.Width * GetDpiFactor(DIR.DIR_Y));
            Bitmap image = new Bitmap(imageWidth, imageHeight);
            Graphics graphics = Graphics.FromImage(image);
            graphics.DrawImage(Resources.ResultsManager_32, 0, 0);
            btnPackagesManager.Image = image;
        }

        private void InitializeButtons()
        {
            // Sets the arrow caption, places the four bottom buttons and shows them all enabled.
            SetButtonNarrowText();
            SetButtonsDimensions();
            SetButtonState(true, true);
        }

        private void SetButtonsDimensions()
        {
            int posY = GetButtonsPosY();
            // Buttons are placed right to left in list order, so btnNarrowMode ends up rightmost
            // and btnOk leftmost, in one row above the status strip. Example with margin 10,
            // spacing 3 and client width 930: posX starts at 923, a 30-wide btnNarrowMode lands at
            // 890 (right edge 920), a 75-wide btnHelp at 812, btnCancel at 734 and btnOk at 656.
            int posX = ClientRectangle.Left + ClientSize.Width - ControlMargin + ControlSpacing;

            List<Button> list = new List<Button>
            {
                btnNarrowMode,
                btnHelp,
                btnCancel,
                btnOk
            };

            foreach (Button currentButton in list)
            {
                posX = posX - (currentButton.Width + ControlSpacing);
                currentButton.Location = new Point(posX, posY);
            }
        }

        private int GetButtonsPosY()
        {
            // Puts the bottom of btnOk one ControlSpacing above the top of the status strip.
            return statusMain.Location.Y - ControlSpacing - btnOk.Height;
        }

        /// <summary>
        /// Covers the four bottom buttons; btnPackagesManager is not included.
        /// </summary>
        private void SetButtonState(bool isVisible, bool isEnabled)
        {
            SetButtonState(btnOk, isVisible, isEnabled);
            SetButtonState(btnCancel, isVisible, isEnabled);
            SetButtonState(btnHelp, isVisible, isEnabled);
            SetButtonState(btnNarrowMode, isVisible, isEnabled);
        }

        private void SetButtonState(Button button, bool isVisible, bool isEnabled)
        {
            if (button == null)
            {
                return;
            }

            button.Visible = isVisible;
            button.Enabled = isEnabled;
        }

        private void CalculateButtonsSize(out int minimumColumnWidth)
        {
            // Gives btnOk, btnCancel and btnHelp the largest width among them and all four buttons
            // the largest height, with AutoSize off so the sizes hold; btnNarrowMode keeps its own
            // width.
            int buttonHeight = Math.Max(Math.Max(btnOk.Height, btnCancel.Height), Math.Max(btnHelp.Height, btnNarrowMode.Height));
            int buttonWidth = Math.Max(Math.Max(btnOk.Width, btnCancel.Width), btnHelp.Width);

            SetButtonSize(btnNarrowMode, false, new Size(btnNarrowMode.Width, buttonHeight));
            SetButtonSize(btnOk, false, new Size(buttonWidth, buttonHeight));
            SetButtonSize(btnCancel, false, new Size(buttonWidth, buttonHeight));
            SetButtonSize(btnHelp, false, new Size(buttonWidth, buttonHeight));

            // Example: widths 75, 80 and 70, a 30-wide narrow button, spacing 3 and a 17-pixel
            // scrollbar give (80 + 3) * 3 + 30 = 279; less 17 is 262, which beats 258 and becomes
            // the minimum column width.
            int groupButtonWidth = (buttonWidth + ControlSpacing) * 3 + btnNarrowMode.Width;
            minimumColumnWidth = Math.Max(minimumGridNodeColumnWidth, groupButtonWidth - SystemInformation.VerticalScrollBarWidth);
        }

        private void SetButtonSize(Button button, bool autosize, Size size)
        {
            if (button == null)
            {
                return;
            }
            button.AutoSize = autosize;
            button.Size = size;
        }
       
        #endregion Buttons

        #region ComboBoxes

        private void InitializeComboBoxes()
        {
            // All combos start at one X equal to the widest of the three labels plus spacing and
            // margin, so each label fits to their left.
            int labelWidth = Math.Max(Math.Max(lblAnalysis.Size.Width, lblLoadCase.Size.Width), lblModel.Size.Width);
            labelWidth = labelWidth + ControlSpacing + ControlMargin;

            int posXLbl = ClientRectangle.Left + ControlMargin;
            // Combo width fills the narrow client width to the right of the labels. The model and
            // analysis combos are shortened by the packages button width plus spacing so the
            // square button fits beside them, while the load-case combo keeps the full width; all
            // three drop-down lists use the full width.
            int cboWidth = clientWidthNarrow - ControlMargin - labelWidth;
            int cboDropDownWidth = cboWidth;

            int posY = ControlMargin;

           

            SetComboBoxDimensions(cboModel, new Size(cboWidth-btnPackagesManager.Width-ControlSpacing, cboModel.Size.Height), new Point(labelWidth, posY), cboDropDownWidth);
            // Each label sits ControlSpacing below its combo's top, and each row advances by the
            // combo height plus spacing.
            lblModel.Location = new Point(posXLbl, posY + ControlSpacing);
            posY += cboModel.Size.Height + ControlSpacing;

            SetComboBoxDimensions(cboAnalysis, new Size(cboWidth - btnPackagesManager.Width - ControlSpacing, cboAnalysis.Size.Height), new Point(labelWidth, posY), cboDropDownWidth);
            lblAnalysis.Location = new Point(posXLbl, posY + ControlSpacing);
            posY += cboAnalysis.Size.Height + ControlSpacing;

           
            SetComboBoxDimensions(cboLoadCase, new Size(cboWidth, cboLoadCase.Size.Height), new Point(labelWidth, posY), cboDropDownWidth);
            lblLoadCase.Location = new Point(posXLbl, posY + ControlSpacing );
            // When the load-case label is taller than the analysis label, it is centred on its
            // combo instead; a label height of 30 with a combo height of 21 puts it (int)(0.5 * 9)
            // = 4 pixels above the combo's top.
            if (lblLoadCase.Height > lblAnalysis.Height)
            {
                lblLoadCase.Location = new Point(posXLbl, cboLoadCase.Location.Y - (int)(0.5 * (lblLoadCase.Height - cboLoadCase.Height)));
            }
            
            // Only the load-case combo is switched into separator mode here.
            cboLoadCase.InitSeparatorMode();
        }

        private void SetComboBoxDimensions(ComboBox combo, Size size, Point location, int widthDropDown)
        {
            // A null combo is ignored.
            if (combo == null)
            {
                return;
            }

            combo.Size = size;
            combo.Location = location;
            combo.DropDownWidth = widthDropDown;
        }

       
        #endregion ComboBoxes

        #region Panels

        private void InitializeMainPanels()
        {
            // All three main panels start at the origin, with the cover panel on top; all are
            // hidden here and the host decides which one to show.
            panelGrid.Location = new Point(0, 0);
            panelDovecote.Location = new Point(0, 0);
            panelCover.Location = new Point(0, 0);
            panelCover.BringToFront();

            SetMainPanelsDimensions();

            panelGrid.Visible = false;
            panelDovecote.Visible = false;
            panelCover.Visible = false;
        }

        private void SetMainPanelsDimensions()
        {
            // The grid and verification panels span the client width and stop at the status strip,
            // which stays visible; the cover spans the whole client area, strip included.
            panelGrid.Size = new Size(this.ClientRectangle.Width, this.statusMain.Location.Y);
            panelDovecote.Size = panelGrid.Size;
            panelDovecote.AbsoluteWidth = true;
            // The verification columns split the narrow width less padding 70/30, so they keep
            // that width even in wide mode; a narrow width of 298 with no padding gives 208.6 and
            // 89.4.
            float temp = clientWidthNarrow - panelDovecote.Padding.Left - panelDovecote.Padding.Right;
            panelDovecote.ColumnWidthLabel = 0.7f * temp;
            panelDovecote.ColumnWidthPicture = 0.3f * temp;
            panelCover.Size = new Size(this.ClientRectangle.Width, this.ClientRectangle.Height);
        }

        #endregion Panels

        #region Info Panel

        private void InitializeInfoPanel()
        {
            // The info panel starts hidden and marked coherent; SetStatus and SetStatusAnalysis
            // show it later when a coherency check fails outside narrow mode.
            SetInfoPanel(false, true);
            SetInfoPanelDimensions();
        }

        private void SetInfoPanelDimensions()
        {
            int posX = cboModel.Location.X + cboModel.Size.Width + ControlMargin ;
            int posY = cboModel.Location.Y;

            // The info panel starts to the right of the packages button, one margin past it, and
            // reaches the right margin. It spans from cboModel's top to cboLoadCase's bottom, and
            // its text box fills the space to the right of the picture.
            int posXStart = posX + ControlMargin + btnPackagesManager.Width;
            int width = ClientRectangle.Right - posXStart - ControlMargin;
            int height = (cboLoadCase.Location.Y + cboLoadCase.Size.Height) - posY;

            panelInfo.Location = new Point(posXStart, posY);
            panelInfo.Size = new Size(width, height);
            txtExclamation.Location = new Point(picExclamation.Location.X + picExclamation.Size.Width + ControlMargin, picExclamation.Location.Y);
            txtExclamation.Size = new Size(panelInfo.Size.Width - picExclamation.Size.Width - ControlMargin - ControlSpacing, panelInfo.Size.Height - picExclamation.Location.Y);
        }

        #endregion Info Panel

        #region CheckBox

        private void InitializeCheckBox()
        {
            SetCheckBoxDimensions();
        }

        private void SetCheckBoxDimensions()
        {
            // Stacks chLocalSystemMembers, chLocalSystemSurfaces and chkGlobalSystem top to
            // bottom, ControlSpacing apart, at the left margin; chkLocalSystem and
            // chkSpanDirection are not moved here.
            chLocalSystemMembers.Location = new Point(ControlMargin, GetCheckBoxPosY());
            chLocalSystemSurfaces.Location = new Point(ControlMargin, GetCheckBoxPosY() + chLocalSystemMembers.Height + ControlSpacing);
            chkGlobalSystem.Location = new Point(ControlMargin, chLocalSystemSurfaces.Location.Y + chLocalSystemSurfaces.Height + ControlSpacing);
        }

        private int GetCheckBoxPosY()
        {
            // Top of the stack: btnOk's Y minus the three check box heights and three spacings,
            // which leaves the bottom of chkGlobalSystem one spacing above the buttons.
            return btnOk.Location.Y - ControlSpacing - chLocalSystemMembers.Height - ControlSpacing - chLocalSystemSurfaces.Height - ControlSpacing - chkGlobalSystem.Height;
        }

        #endregion CheckBox

        #endregion Controls Initialisation

        #region Main View

        private void SetNarrowMode(bool isNarrow)
        {
            // Does nothing when the mode is unchanged.
            if (narrowMode == isNarrow)
            {
                return;
            }

            narrowMode = isNarrow;
            SetButtonNarrowText();

            SetSizeOnNarrowModeChange();

            SetGridColumnsVisibility();

            // Status is refreshed because both status methods show the info panel only outside
            // narrow mode; the analysis refresh runs last and decides what stays shown.
            SetStatus();
            SetStatusAnalysis();
        }

        private void SetSizeOnNarrowModeChange()
        {
            int maximumWidth = narrowMode ? clientWidthNarrow + (2 * clientFrameThickness) : clientMaxWidthNotNarrow;
            // MaximumSize is set before ClientSize. When widening, the narrow cap must be lifted
            // first or the new width would be clamped; when narrowing, the smaller ClientSize fits
            // under the lowered cap. The height is kept.
            MaximumSize = new Size(maximumWidth, MaximumSize.Height);
            int clientWidth = narrowMode ? clientWidthNarrow : clientWidthNotNarrow;
            ClientSize = new Size(clientWidth, ClientSize.Height);
        }

        private void SetButtonNarrowText()
        {
            // Shows ">" while narrow and "<" while wide.
            btnNarrowMode.Text = narrowMode ? ">" : "<";
        }

        #endregion Main View

        #region Grid Actions

        private void OnComboSelectedIndexChanged(object sender, EventArgs e)
        {
            if (!IsEventHandlerEnabled)
            {
                return;
            }

            var cb = sender as ComboBox;
            if (cb == null)
            {
                return; 
            }
   
            // One handler serves all three combos. During the start dialog the matching change
            // method runs at once; otherwise it is handed to ResultsBuilderExternalEvent.Execute
            // as a lambda instead of being called here.
            if (cb == cboAnalysis)
            {
                if (ResultsExplorerClass.Instance.isStartDialog) ChangeAnalysisSelection();
                else ResultsExplorerClass.Instance.ResultsBuilderExternalEvent.Execute(() => ChangeAnalysisSelection());
            }
            else if (cb == cboModel)
            {
                if (ResultsExplorerClass.Instance.isStartDialog) ChangeModelSelection();
                else ResultsExplorerClass.Instance.ResultsBuilderExternalEvent.Execute(() => ChangeModelSelection());
            }
            else if (cb == cboLoadCase)
            {
                if (ResultsExplorerClass.Instance.isStartDialog) ChangeLoadCaseSelection();
                else ResultsExplorerClass.Instance.ResultsBuilderExternalEvent.Execute(() => ChangeLoadCaseSelection());
            }

        }



        /// <summary>
        /// Column names read from the hidden labels, keyed by EGridColumnLabel.
        /// </summary>
        private Dictionary<EGridColumnLabel, string> GridColumnNames
        {
            get;
            set;
        }


        /// <summary>
        /// For the selected analysis, maps each measure id to its unit names and multipliers;
        /// GridUnits[idMeasure][unit] scales raw max and min values for display. GridSetUnits
        /// rebuilds it.
        /// </summary>
        private Dictionary<int, Dictionary<string, double>> GridUnits
        {
            get;
            set;
        }

        /// <summary>
        /// Created on first use in GetGridSelectedResultCallbackList and then reused for every
        /// progress callback.
        /// </summary>
        private DialogRemoteCallback RemoteCallback
        {
            get;
            set;
        }

        private void InitializeGridColumns()
        {
            // Columns are added in the insertion order Result, Style, Unit, Scale, Max, Min, so
            // each column's index matches its enum value. Each width is also its minimum: the
            // result column gets minimumGridNodeColumnWidth, Style 200, Scale 68, and Unit, Max
            // and Min 100.
            GridColumnNames = GetGridColumnsNames();

            foreach (EGridColumnLabel label in GridColumnNames.Keys)
            {
                GridTreeColumn column = new GridTreeColumn();
                if (label == EGridColumnLabel.Result)
                {
                    column.MinimumWidth = column.Width = minimumGridNodeColumnWidth;
                }
                else if (label == EGridColumnLabel.Style)
                {
                    column.MinimumWidth = column.Width = 200;
                }
                else if (label == EGridColumnLabel.Scale)
                {
                    column.MinimumWidth = column.Width = 68;
                }
                else
                {
                    column.MinimumWidth = column.Width = 100;
                }

                column.Name = GridColumnNames[label];
                gridTreeView.Columns.Add(column);
            }
        }

        private void GridShow()
        {
            if (!IsDialogDataValid())
            {
                return;
            }

            // The tree and the grid rows are both cleared, so each call rebuilds from scratch.
            gridTreeView.Root.Children.Clear();
            gridTreeView.Rows.Clear();

            // Units are loaded before the rows, because the unit combos take their items from
            // GridUnits.
            GridSetUnits();
            foreach (DialogGridTreeResult currentResult in this.DataView.Result)
            {
                GridAddItem(currentResult, gridTreeView.Root);
            }
            // UpdateLayout receives true when there are no results.
            gridTreeView.UpdateLayout(DataView.Result.Count == 0);

            // Copies the DataView flags into the check boxes; when a value changes, their
            // CheckedChanged handlers write it back unchanged.
            chkGlobalSystem.Checked = DataView.GlobalSystem.IsChecked;
            chLocalSystemMembers.Checked = DataView.LocalSystem.IsChecked;
            chLocalSystemSurfaces.Checked = DataView.SpanDirection.IsChecked;
        }

        private void GridAddItem(DialogGridTreeResult item, GridTreeRow parent)
        {
            // An unavailable item is skipped together with its whole subtree, since the recursion
            // below is never reached.
            if (!item.IsAvailable)
            {
                return;
            }

            GridTreeRow row = GridCreateGridTreeRow(item);
            parent.Children.Add(row);


            GridTreeNode cellResultName = GridCreateGridTreeNodeResult(row, item);
            row.Cells.Add(cellResultName);
            cellResultName.ReadOnly = true;


            // Physical results get six cells, one per column, and only the style and unit cells
            // are left editable; scale, max and min are read-only.
            if (item.IsPhysical)
            {
                GridTreeComboBox cellStyle = GridCreateGridTreeStyleCombo(row, item);
                row.Cells.Add(cellStyle);
                cellStyle.ReadOnly = false;

                GridTreeComboBox cellUnit = GridCreateGridTreeUnitCombo(row, item);
                row.Cells.Add(cellUnit);
                cellUnit.ReadOnly = false;

                GridTreeNumericUpDown cellNumericScale = GridCreateGridTreeScaleNumeric(row, item);
                row.Cells.Add(cellNumericScale);
                cellNumericScale.ReadOnly = true;

                GridTreeTextBoxCell cellMax = GridCreateGridTreeExtremeTextBox(row, item, EGridColumnLabel.Max);
                row.Cells.Add(cellMax);
                cellMax.ReadOnly = true;

                GridTreeTextBoxCell cellMin = GridCreateGridTreeExtremeTextBox(row, item, EGridColumnLabel.Min);
                row.Cells.Add(cellMin);
                cellMin.ReadOnly = true;
            }
            else
            {
                // Starts at 1 because cell 0 already holds the name node, so every row ends up
                // with one cell per column.
                for (int cpt = 1; cpt < GridColumnNames.Count; cpt++)
                {
                    GridTreeTextBoxCell cell = GridTreeTextBoxCell.Empty();
                    row.Cells.Add(cell);
                    cell.ReadOnly = true;
                    cell.NoSelectionHighlight = false;
                }
            }

            // The row goes into the grid before its children, so rows appear depth-first with each
            // parent above its children.
            gridTreeView.Add(row);

            if (item.IsParent)
            {
                foreach (DialogGridTreeResult child in item.Children)
                {
                   GridAddItem(child, row);
                }
            }
        }

        private GridTreeTextBoxCell GridCreateGridTreeExtremeTextBox(GridTreeRow row, DialogGridTreeResult result, EGridColumnLabel label)
        {

            // The column is found by casting the label to int (4 for Max, 5 for Min). The value is
            // scaled by UnitMultiplier and greyed, so a MaxValue of 0.0123 with multiplier 1000
            // shows as 12.3.
            GridTreeTextBoxCell cell = new GridTreeTextBoxCell(row, gridTreeView.Columns[((int)label)] as GridTreeColumn);
            cell.Style.ForeColor = SystemColors.GrayText;
            GridSetMinMaxValue(cell, result.UnitMultiplier * (label == EGridColumnLabel.Max ? result.MaxValue : result.MinValue));

            cell.NoSelectionHighlight = false;

            return cell;
        }

        private GridTreeNumericUpDown GridCreateGridTreeScaleNumeric(GridTreeRow row, DialogGridTreeResult result)
        {
            GridTreeNumericUpDown cell = new GridTreeNumericUpDown(row, gridTreeView.Columns[3] as GridTreeColumn);
            // A positive ScaleFactor gives an active spinner from 0.01 to 100000 with base step
            // 0.01, four AddStepUpChange pairs and a percent display. Zero or negative gives a
            // greyed, inactive cell whose value is never set.
            if (result.ScaleFactor > 0)
            {
                cell.Minimum = 0.01;
                cell.Maximum = 100000;
                cell.Step = 0.01;
                cell.AddStepUpChange(0.1, 0.1);
                cell.AddStepUpChange(10.0, 1);
                cell.AddStepUpChange(100.0, 10);
                cell.AddStepUpChange(1000.0, 100);
                cell.SetValue(result.ScaleFactor);
                cell.ViewPercent = true;
            }
            else
            {
                cell.Style.BackColor = SystemColors.Control;
                cell.IsActive = false;
            }

            // The handler is attached in both cases; GridTreeScaleNumeric_OnValueChanged ignores
            // inactive cells.
            cell.OnValueChanged += GridTreeScaleNumeric_OnValueChanged;

            return cell;
        }

        private void GridTreeScaleNumeric_OnValueChanged(IGridTreeNodeObject node, GridTreeNumericUpDown numUpDown)
        {
            DialogGridTreeResult result = node as DialogGridTreeResult;
            // Writes back only for physical results whose spinner is active.
            if (result == null || numUpDown == null || !result.IsPhysical)
            {
                return;
            }
            bool isActive = numUpDown.IsActive;
            if (isActive)
            {
                try
                {
                    double currentValue = (double)numUpDown.Value;
                    result.ScaleFactor = currentValue;
                }
                catch (Exception)
                {
                    // A failed conversion of Value to double is swallowed, and ScaleFactor keeps
                    // its old value.
                    ;
                }
            }
        }

        private GridTreeComboBox GridCreateGridTreeUnitCombo(GridTreeRow row, DialogGridTreeResult result)
        {
            GridTreeComboBox cell = new GridTreeComboBox(row, gridTreeView.Columns[2] as GridTreeColumn);

            // Choices are every unit of the result's measure in GridUnits, or only the current
            // unit when the measure is not there.
            cell.Items.AddRange(GridGetUnits(result.IdMeasure, result.Unit));
            cell.Value = result.Unit;

            cell.OnValueChanged += GridTreeUnitCombo_OnValueChanged;

            return cell;
        }

        private GridTreeComboBox GridCreateGridTreeStyleCombo(GridTreeRow row, DialogGridTreeResult result)
        {
            GridTreeComboBox cell = new GridTreeComboBox(row, gridTreeView.Columns[1] as GridTreeColumn);

            // Choices come from the project's style list for the result's visualization id.
            cell.Items.AddRange(GridGetStyles(result.IdVisualization, result.Style));
            cell.Value = result.Style;

            cell.OnValueChanged += GridTreeStyleCombo_OnValueChanged;

            return cell;
        }



        private void GridTreeStyleCombo_OnValueChanged(IGridTreeNodeObject node, GridTreeComboBox combo)
        {
            DialogGridTreeResult result = node as DialogGridTreeResult;
            if (result == null || combo == null)
            {
                return;
            }

            // Stores the chosen style name on the result object.
            result.Style = combo.Value.ToString();
        }

        private void GridTreeUnitCombo_OnValueChanged(IGridTreeNodeObject node, GridTreeComboBox combo)
        {
            DialogGridTreeResult result = node as DialogGridTreeResult;
            if (result == null || combo == null)
            {
                return;
            }

            // Updates the unit and its multiplier from GridUnits, then re-renders Max (column 4)
            // and Min (column 5) of the combo's grid row from the raw values; a MaxValue of 2.5
            // with a new multiplier of 1000 makes the Max cell read 2500.
            result.Unit = combo.Value.ToString();
            result.UnitMultiplier = GridUnits[result.IdMeasure][result.Unit];
            GridTreeRow row = combo.GetOwner();
            // Without an owning row the multiplier is still updated, but the extreme cells are
            // left as they are.
            if (row == null)
            {
                return;
            }

            Dictionary<int, double> columnValues = new Dictionary<int, double>() { { 4, result.MaxValue }, { 5, result.MinValue } };
            foreach (int columnIndex in columnValues.Keys)
            {
                if (gridTreeView.Rows[combo.RowIndex].Cells[columnIndex] is DataGridViewTextBoxCell cell)
                {
                    GridSetMinMaxValue(cell, result.UnitMultiplier * columnValues[columnIndex]);
                }
            }
        }

        private void GridSetMinMaxValue(DataGridViewTextBoxCell cell, double value)
        {
            if (cell == null)
            {
                return;
            }

            // Positive or negative infinity shows as N/A; every other value goes through
            // FormatMaxMin.
            if (double.IsInfinity(value))
            {
                value = 0;
                cell.Value = string.Format("{0}", "N/A");
            }
            else
#pragma warning disable CA1303 // Ne passez pas d'arguments de chaîne en tant que littéraux
                cell.Value = string.Format(FormatMaxMin, value);
#pragma warning restore CA1303 // Ne passez pas d'arguments de chaîne en tant que littéraux
        }

        private string[] GridGetStyles(int idVisualization, string styleName)
        {
            List<string> styles = null;
            // When the project lists styles for this visualization, a missing current style is
            // appended to that stored list itself, so it stays in DataStyle for later rows, and
            // the whole list is returned. With no entry or an empty list, only the current style
            // is offered.
            if (this.DataProject.DataStyle.TryGetValue(idVisualization, out styles) && styles.Count > 0)
            {
                if (!styles.Contains(styleName))
                {
                    styles.Add(styleName);
                }

                return styles.ToArray();
            }
            return new string[] { styleName };
        }

        private string[] GridGetUnits(int idMeasure, string unit)
        {
            if (GridUnits != null && GridUnits.ContainsKey(idMeasure))
            {
                return GridUnits[idMeasure].Keys.ToArray();
            }
            return new string[] { unit };
        }

        private GridTreeRow GridCreateGridTreeRow(DialogGridTreeResult result)
        {
            GridTreeRow row = new GridTreeRow(result);
            // A result marked IsExcludingParent makes its row the root of an exclusion group by
            // pointing ExcludingRoot at the row itself.
            if (result.IsExcludingParent)
            {
                row.IsExcluding = true;
                row.ExcludingRoot = row;
            }

            return row;
        }

        public void SetMinMaxValueForCell(int idPhysical)
        {
            // Refreshes the Max and Min cells of the first physical result whose IdPhysical
            // matches, then stops. A row with children has only its grandchildren examined, while
            // a row without children is examined itself.
            for (int cptRow = 0; cptRow < gridTreeView.Rows.Count; cptRow++)
            {
                if (gridTreeView.Rows[cptRow] is GridTreeRow)
                {
                    GridTreeRow currentRow = gridTreeView.Rows[cptRow] as GridTreeRow;
                    if (currentRow.Children.Count > 0)
                    {
                        for (int cpt = 0; cpt < currentRow.Children.Count; cpt++)
                        {
                            GridTreeRow child = currentRow.Children[cpt];
                            for (int c = 0; c < child.Children.Count; c++)
                            {
                                DialogGridTreeResult result = child.Children[c].MyNodeObject as DialogGridTreeResult;
                                if (result.IsPhysical)
                                {
                                    if (result.IdPhysical == idPhysical)
                                    {
                                        var cell = child.Children[c].Cells[4] as DataGridViewTextBoxCell;
                                        GridSetMinMaxValue(cell, result.UnitMultiplier * result.MaxValue);
                                        cell = child.Children[c].Cells[5] as DataGridViewTextBoxCell;
                                        GridSetMinMaxValue(cell, result.UnitMultiplier * result.MinValue);
                                        return;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        DialogGridTreeResult result = currentRow.MyNodeObject as DialogGridTreeResult;
                        if (result.IsPhysical)
                        {
                            if (result.IdPhysical == idPhysical)
                            {
                                var cell = currentRow.Cells[4] as DataGridViewTextBoxCell;
                                GridSetMinMaxValue(cell, result.UnitMultiplier * result.MaxValue);
                                cell = currentRow.Cells[5] as DataGridViewTextBoxCell;
                                GridSetMinMaxValue(cell, result.UnitMultiplier * result.MinValue);
                                return;
                            }
                        }
                    }
                }
            }
        }


        private GridTreeNode GridCreateGridTreeNodeResult(GridTreeRow row, DialogGridTreeResult result)
        {
            if (row == null || result == null)
            {
                return null;
            }

            GridTreeNode node = new GridTreeNode(row, gridTreeView.Columns[0] as GridTreeColumn);
            node.Value = result.Text;

            // The checked state comes from the result; unchecked results keep the node's default
            // state.
            if (result.IsChecked)
            {
                node.Checked = GridTreeNode.ECheckState.Checked;
            }

            // A result that ignores exclusion rules clears IsExcluding on its row, so the block
            // below leaves it with a check box.
            if (result.IsIgnoringExcludingRules)
            {
                row.IsExcluding = false;
            }

            node.ControlMode = GridTreeNode.EControlMode.CheckBox;
            // Inside an exclusion group (an excluding row that is not its own root), parents get
            // no control and leaves get radio buttons. Only the first checked leaf is recorded as
            // ExcludingSelected on the root; later checked leaves are unchecked in both node and
            // result. For example, leaves A, B and C all checked in the data keep only A checked.
            if (row.IsExcluding && row.ExcludingRoot != row)
            {
                if (result.IsParent)
                {
                    node.ControlMode = GridTreeNode.EControlMode.None;
                }
                else
                {
                    node.ControlMode = GridTreeNode.EControlMode.RadioButton;
                    if (node.Checked == GridTreeNode.ECheckState.Checked)
                    {
                        if (row.ExcludingRoot.ExcludingSelected == null)
                        {
                            row.ExcludingRoot.ExcludingSelected = row;
                        }
                        else
                        {
                            node.Checked = GridTreeNode.ECheckState.Unchecked;
                            result.IsChecked = false;
                        }
                    }
                }
            }

            if (result.IsPhysical)
            {
                // Physical results show a progress value of 100 when IsLocal and 0 otherwise.
                node.ProgressMode = true;
                node.SetProgress(result.IsLocal ? 100 : 0);
            }

            return node;
        }

        private void GridSetUnits()
        {
            // Returns early when the selected analysis has no unit entry, and GridUnits then keeps
            // its previous content, which is null before the first successful load.
            if (!DataProject.DataUnits.ContainsKey(DataView.SelectedAnalysisId)){ return; }
            GridUnits = new Dictionary<int, Dictionary<string, double>>(DataProject.DataUnits[(DataView.SelectedAnalysisId)].Count);
            foreach (int key in DataProject.DataUnits[(DataView.SelectedAnalysisId)].Keys)
            {
                int length = DataProject.DataUnits[DataView.SelectedAnalysisId][key].Count;
                Dictionary<string, double> properties = new Dictionary<string, double>(length);

                // Copies the ordered unit list into a dictionary keyed by unit name; a repeated
                // unit name within one measure makes Dictionary.Add throw.
                for (int cptUnit = 0; cptUnit < length; cptUnit++)
                {
                    KeyValuePair<string, double> unit = DataProject.DataUnits[DataView.SelectedAnalysisId][key][cptUnit];
                    properties.Add(unit.Key, unit.Value);
                }


                GridUnits.Add(key, properties);
            }
        }

        private Dictionary<EGridColumnLabel, string> GetGridColumnsNames()
        {
            // The insertion order here fixes the grid's column order and must stay in line with
            // EGridColumnLabel.
            return new Dictionary<EGridColumnLabel, string>()
            {
                { EGridColumnLabel.Result, lblGridLabelResult.Text },
                { EGridColumnLabel.Style, lblGridLabelStyle.Text },
                { EGridColumnLabel.Unit, lblGridLabelUnits.Text },
                { EGridColumnLabel.Scale, lblGridLabelScale.Text },
                { EGridColumnLabel.Max, lblGridLabelMax.Text },
                { EGridColumnLabel.Min, lblGridLabelMin.Text }
            };
        }

        private void SetGridColumnsVisibility()
        {
            if (gridTreeView == null || gridTreeView.Columns == null)
            {
                return;
            }

            int resultColumnIndex = 0;

            for (int cpt = 0, length = gridTreeView.Columns.Count; cpt < length; cpt++)
            {
                // Narrow mode shows only column 0, the result tree, and wide mode shows every
                // column.
                gridTreeView.Columns[cpt].Visible = !narrowMode || cpt == resultColumnIndex;
            }
        }

        private void SetGridColumnsWidths(List<int> width)
        {
            if (gridTreeView == null || gridTreeView.Columns.IsNullOrEmpty())
            {
                return;
            }

            if (width.IsNullOrEmpty())
            {
                return;
            }

            // Applies stored widths by index up to the shorter of the two lists; with no columns
            // or no widths nothing changes.
            for (int i = 0, y = Math.Min(width.Count, gridTreeView.Columns.Count); i < y; i++)
            {
                gridTreeView.Columns[i].Width = width[i];
            }
        }

        public bool IsGridResultSelected()
        {
            if (gridTreeView != null)
            {
                // Any top-level row in a state other than Unchecked counts as a selection;
                // otherwise the result falls back to DataView.SpanDirection.IsChecked.
                foreach (GridTreeRow row in gridTreeView.Root.Children)
                {
                    if (row.Checked() != GridTreeNode.ECheckState.Unchecked)
                    {
                        return true;
                    }
                }
            }

            return DataView.SpanDirection.IsChecked;
        }

        public Dictionary<DialogGridTreeResult, DialogProgressCallbackManager.Callback> GetGridSelectedResultCallback(DialogProgressCallbackManager callbackManager)
        {
            Dictionary<DialogGridTreeResult, DialogProgressCallbackManager.Callback> resultCollection = new Dictionary<DialogGridTreeResult, DialogProgressCallbackManager.Callback>();
            // Walks the whole tree and pairs each checked physical result with a progress callback
            // tied to its row's column-0 progress cell.
            GetGridSelectedResultCallbackList(gridTreeView.Root.Children, callbackManager, resultCollection);
            return resultCollection;
        }

        private void GetGridSelectedResultCallbackList(GridTreeRowList gridTreeRowList, DialogProgressCallbackManager callbackManager, Dictionary<DialogGridTreeResult, DialogProgressCallbackManager.Callback> resultCollection)
        {
            if (this.RemoteCallback == null)
            {
                this.RemoteCallback = new DialogRemoteCallback(this);
            }
            foreach (GridTreeRow row in gridTreeRowList)
            {
                // Rows without a DialogGridTreeResult are skipped along with their children.
                if (!(row.GetDataObject() is DialogGridTreeResult nodeObject))
                {
                    continue;
                }

                if (nodeObject.IsPhysical && nodeObject.IsChecked)
                {
                    resultCollection.Add(nodeObject, callbackManager.CreateProgressCallback(this.RemoteCallback, row.Cells[0] as IGridTreeProgressCell));
                }

                // The walk descends only through rows whose result is a parent.
                if (nodeObject.IsParent)
                {
                    GetGridSelectedResultCallbackList(row.Children, callbackManager, resultCollection);
                }
            }
        }

        public void SetStatusText(string text)
        {
            lblStatus.Text = text;

            // Update repaints at once, so the text shows even while the caller keeps the UI thread
            // busy.
            Update();
        }

        public void SetStatusTextDefault()
        {
            SetStatusTextDefault(false);
        }

        public void SetStatusTextDefault(bool forceCoherent)
        {
            // forceCoherent always shows the ready text; otherwise the model coherency check
            // chooses between lblDataIncoherent and lblReady.
            SetStatusText(!forceCoherent && !IsResultsCoherentWithModel()
                ? lblDataIncoherent.Text
                : lblReady.Text);
        }

        public void SetStatusTextDefaultAnalysis(bool forceCoherent)
        {
            // Same choice as the model overload, but driven by the analysis coherency check.
            SetStatusText(!forceCoherent && !IsResultsCoherentWithAnalysis()
                ? lblDataIncoherent.Text
                : lblReady.Text);
        }

        public void SetCursor(Cursor cursor)
        {
            Cursor = cursor;
        }

        public void SetHandleEvents(bool enabled)
        {
            // Affects only the combo selection handler; the check box handlers run regardless.
            IsEventHandlerEnabled = enabled;
        }

        public void SetInteraction(bool enabled)
        {
            // Turning interaction off shows the cover panel over the whole client area, and
            // turning it on hides the panel.
            panelCover.Visible = !enabled;
        }
        public void SetStatusProgressData(int minimum, int maximum, int value = 0, int step = 1)
        {
            // Minimum and Maximum are set before Value, so a Value inside the new range is
            // accepted; a Value outside it throws, as ProgressBar does.
            progressStatus.Minimum = minimum;
            progressStatus.Maximum = maximum;
            progressStatus.Value = value;
            progressStatus.Step = step;
            Update();
        }

        public bool GetStatusProgressData(out int minimum, out int maximum, out int value, out int step)
        {
            minimum = progressStatus.Minimum;
            maximum = progressStatus.Maximum;
            value = progressStatus.Value;
            step = progressStatus.Step;
            // Returns whether the bar is visible, along with its range, value and step.
            return progressStatus.Visible;
        }

        public void SetStatusProgressVisible(bool visible)
        {
            // The bar stays hidden in narrow mode whatever is requested.
            progressStatus.Visible = visible && !narrowMode;
        }


        public void PerformStatusProgressStep()
        {
            // Steps only while one more full step fits, so the value never passes Maximum: with 0
            // to 10 and step 3 it goes 0, 3, 6, 9 and then stays at 9. The repaint happens either
            // way.
            if (progressStatus.Value <= (progressStatus.Maximum - progressStatus.Step))
            {
                progressStatus.PerformStep();
            }
            Update();
        }

        public void SetSelectedLoadCase(ElementId idLoadCase)
        {
            // Selects the load case by its position among the analysis's keys, and unknown ids
            // leave the combo unchanged. When the index changes, SelectedIndexChanged runs
            // OnComboSelectedIndexChanged if events are enabled.
            if (DataProject.DataLoadCase[DataView.SelectedAnalysisId].ContainsKey(idLoadCase))
            {
                cboLoadCase.SelectedIndex = DataProject.DataLoadCase[DataView.SelectedAnalysisId].Keys.ToList().IndexOf(idLoadCase);
            }
        }

        public void SetSelectedAnalysis(Guid idAnalysis)
        {
            // Same as SetSelectedLoadCase, for the analyses of the selected model.
            if (DataProject.DataAnalysis[DataView.SelectedModelId].Keys.Contains(idAnalysis))
            {
                cboAnalysis.SelectedIndex = DataProject.DataAnalysis[DataView.SelectedModelId].Keys.ToList().IndexOf(idAnalysis);
            }
        }

        public void SetStatusAnalysis()
        {
            SetStatusAnalysis(false);
        }

        public void SetStatus()
        {
            SetStatus(false);
        }

        public void SetStatus(bool forceCoherent)
        {
            // When the results match the model, or forceCoherent is set, this shows default
            // colour, no icon, the ready tool tip and a hidden info panel. Otherwise it shows a
            // 16-pixel exclamation icon, the coherence-error tool tip, and the info panel only
            // outside narrow mode. The text is then chosen by the same check.
            if (forceCoherent || IsResultsCoherentWithModel())
            {
                lblStatus.ForeColor = SystemColors.ControlText;
                lblStatus.Image = null;
                toolTip.SetToolTip(statusMain, lblTipLblStatusReady.Text);
                SetInfoPanel(false, true);
            }
            else
            {
                // Red text, or white when the label background is already red, keeps the warning
                // readable.
                lblStatus.ForeColor = lblStatus.BackColor == Color.Red ? Color.White : Color.Red;
                System.Drawing.Icon icon = new System.Drawing.Icon(SystemIcons.Exclamation, 16, 16);
                lblStatus.Image = icon.ToBitmap();
                toolTip.SetToolTip(statusMain, lblTipLblStatusCoherenceError.Text);
                SetInfoPanel(!narrowMode, false);
            }
            SetStatusTextDefault(forceCoherent);
        }

        public void SetStatusAnalysis(bool forceCoherent)
        {
            // Mirror of SetStatus using the analysis check; whichever of the two runs last decides
            // what the status strip and info panel show.
            if (forceCoherent || IsResultsCoherentWithAnalysis())
            {
                lblStatus.ForeColor = SystemColors.ControlText;
                lblStatus.Image = null;
                toolTip.SetToolTip(statusMain, lblTipLblStatusReady.Text);
                SetInfoPanel(false, true);
            }
            else
            {
                lblStatus.ForeColor = lblStatus.BackColor == Color.Red ? Color.White : Color.Red;
                System.Drawing.Icon icon = new System.Drawing.Icon(SystemIcons.Exclamation, 16, 16);
                lblStatus.Image = icon.ToBitmap();
                toolTip.SetToolTip(statusMain, lblTipLblStatusCoherenceError.Text);
                SetInfoPanel(!narrowMode, false);
            }
            SetStatusTextDefaultAnalysis(forceCoherent);
        }


        public void UpdateComboModel()
        {
            // Refills the model combo from the current DataView selection.
            ChangeDialogData();
        }

        public void UpdateComboAnalysis()
        {
            // Rebuilds the analysis combo from cboModel's current index, which is also written
            // into SelectedModelId.
            ChangeModelSelection();
        }

        private void SetInfoPanel(bool isVisible, bool isCoherent)
        {
            // Hiding only clears Visible; the picture and text are filled only when the panel is
            // shown as incoherent, and a coherent show keeps the earlier content.
            panelInfo.Visible = isVisible;
            if (isVisible && !isCoherent)
            {
                System.Drawing.Icon icon = new System.Drawing.Icon(SystemIcons.Exclamation, 32, 32);
                picExclamation.Image = icon.ToBitmap();
                txtExclamation.Text = lblDataIncoherentFull_01.Text + Environment.NewLine + lblDataIncoherentFull_02.Text;
            }
        }

        private bool IsResultsCoherentWithModel()
        {
            // A missing delegate, or an exception from it, counts as coherent, so failures never
            // raise the warning.
            if (CheckModelCoherency == null)
            {
                return true;
            }

            try
            {
                return CheckModelCoherency(this.DataView.SelectedModelId);
            }
            catch
            {
                return true;
            }
        }

        private bool IsResultsCoherentWithAnalysis()
        {
            // Same rules as the model check, applied to the selected analysis.
            if (CheckAnalysisCoherency == null)
            {
                return true;
            }

            try
            {
                return CheckAnalysisCoherency(this.DataView.SelectedAnalysisId);
            }
            catch
            {
                return true;
            }
        }

        private void SetSeparatorComboItems(SeparatorComboBox combo, string[] values, int selectedIndex, int separatorIndex = -1)
        {
            // Clears and refills the combo; a separator goes in before the item at separatorIndex,
            // and every caller in this form passes -1.
            combo.Clear();
            if (!values.IsNullOrEmpty())
            {
                combo.Enabled = true;

                for (int cpt = 0, length = values.Count(); cpt < length; cpt++)
                {
                    if (cpt == separatorIndex)
                    {
                        combo.AddSeparator();
                    }

                    combo.AddItem(values[cpt]);
                }
                // A negative index, such as -1 from IndexOf on a missing id, becomes 0, and an
                // index at or past the item count also falls back to 0.
                selectedIndex = Math.Max(selectedIndex, 0);
                combo.SelectedIndex = selectedIndex < combo.Items.Count ? selectedIndex : 0;
            }
            else
            {
                // With null or empty values the combo is disabled and gets two blank items with
                // the first selected.
                combo.Enabled = false;
                combo.AddItem("");
                combo.AddItem("");
                combo.SelectedIndex = 0;
            }
        }

        private void ChangeDialogData()
        {
            if (!IsDialogDataValid())
            {
                return;
            }

            Int32 IndexSeparator = -1;

            Int32 indexModelSelected = 0;
            // An empty or unknown model id leaves index 0 or -1, and both end up selecting the
            // first model.
            if (DataView != null && !string.IsNullOrEmpty(this.DataView.SelectedModelId))
            {
                List<string> listModel = (DataProject.DataModel.Keys.ToList());
                indexModelSelected = listModel.IndexOf(DataView.SelectedModelId);
            }
            SetSeparatorComboItems(cboModel, DataProject.DataModel.Values.ToArray(), indexModelSelected, IndexSeparator);
        }

        private void ChangeLoadCaseSelection()
        {
            if(!IsDialogDataValid())
            {
                return;
            }

            ElementId idLoadCaseSelected = new ElementId(-1);
            // Maps the combo index to the load-case key at the same position, or uses
            // ElementId(-1) when the analysis has no load cases.
            if (DataProject.DataLoadCase[DataView.SelectedAnalysisId].Count > 0) idLoadCaseSelected = DataProject.DataLoadCase[DataView.SelectedAnalysisId].ElementAt(cboLoadCase.SelectedIndex).Key;

            // Passes model, analysis and load case to ChangeLoadCase; DataView.SelectedLoadCaseId
            // is not written here.
            if (ChangeLoadCase != null)
            {
                ChangeLoadCase.Invoke(DataView.SelectedModelId, DataView.SelectedAnalysisId, idLoadCaseSelected);
            }
        }

        private void ChangeModelSelection()
        {
            if (!IsDialogDataValid())
            {
                return;
            }

            // Writes the model chosen in cboModel into DataView before the analysis list is built
            // for it.
            this.DataView.SelectedModelId = DataProject.DataModel.Keys.ElementAt(cboModel.SelectedIndex);

            int indexSelected = 0;
            // Keeps the current analysis selected if that model has it; otherwise IndexOf yields
            // -1 and the first analysis is selected.
            if (!this.DataView.SelectedAnalysisId.IsNullOrEmpty())
            {
                List<Guid> listAnalysis = (DataProject.DataAnalysis[(DataView.SelectedModelId)].Keys.ToList());
                indexSelected = listAnalysis.IndexOf(DataView.SelectedAnalysisId);
            }

            Int32 IndexSeparator = -1;
            SetSeparatorComboItems(cboAnalysis, DataProject.DataAnalysis[(DataView.SelectedModelId)].Values.ToArray(), indexSelected, IndexSeparator);

            SetStatus();
            SetStatusAnalysis();
        }

        private void ChangeAnalysisSelection()
        {
            if (!IsDialogDataValid())
            {
                return;
            }


            // Maps the combo index to an analysis id. DataView.SelectedAnalysisId is not written
            // here, and the analysis status refresh runs only when a ChangeAnalysis handler is
            // attached.
            Guid idAnalysisSelected = DataProject.DataAnalysis[(DataView.SelectedModelId)].ElementAt(cboAnalysis.SelectedIndex).Key;
            if (ChangeAnalysis != null)
            {
                ChangeAnalysis(DataView.SelectedModelId, idAnalysisSelected);
                SetStatusAnalysis();
            }
        }

        private bool IsDialogDataValid()
        {
            // Both parts must be non-empty by their IsNullOrEmpty checks and pass IsValid; the
            // nulls returned by DataProject and DataView after a provider failure are rejected
            // here.
            if (DialogDataProject.IsNullOrEmpty(DataProject) || DialogDataView.IsNullOrEmpty(DataView))
            {
                return false;
            }

            if (!DataProject.IsValid() || !DataView.IsValid())
            {
                return false;
            }

            return true;
        }


        #endregion Grid Actions

        #region ToolTip

        private void SetToolTip()
        {
            // OK and Cancel show their own captions as tips. The three combos share this tool tip,
            // and cboAnalysis builds its item tips through GetFormattedAnalysisToolTipText.
            toolTip.SetToolTip(btnOk, btnOk.Text);
            toolTip.SetToolTip(btnCancel, btnCancel.Text);
            toolTip.SetToolTip(btnHelp, lblTipBtnHelp.Text);
            toolTip.SetToolTip(btnNarrowMode, lblTipBtnNarrowMode.Text);
            toolTip.SetToolTip(chkSpanDirection, lblTipChkSpanDirection.Text);
            cboModel.ToolTipInfo = toolTip;
            cboAnalysis.ToolTipInfo = toolTip;
            cboAnalysis.FormattedToolTipText = GetFormattedAnalysisToolTipText;
            cboLoadCase.ToolTipInfo = toolTip;
        }

        private string GetFormattedAnalysisToolTipText(int index, string text)
        {
            try
            {
                if (IsDialogDataValid())
                {
                    // The index is the item's position among the selected model's analyses. The
                    // item text "A1" with profile P and dead load D becomes three lines: A1, the
                    // profile label with P, and the self-weight label with D.
                    Guid idAnalysis = DataProject.DataAnalysis[(DataView.SelectedModelId)].ElementAt(index).Key;

                    if (DataProject.DataAnalysisParameters.TryGetValue(idAnalysis, out DialogDataProject.AnalysisParameters parameters))
                    {

                        const string formatter = "{0} {1}";
                        StringBuilder builder = new StringBuilder();
                        builder.AppendLine(text);
                        builder.AppendLine(string.Format(formatter, lblHooverAnalysisProfile.Text, parameters.ProfileName));
                        builder.AppendLine(string.Format(formatter, lblHooverSelfWeight.Text, parameters.DeadLoadCaseName));

                        return builder.ToString();
                    }
                }
            }
            catch
            {
                // Any failure, or missing parameters, returns the plain item text.
                ;
            }
            return text;
        }

        #endregion ToolTip

        #region Static Fields

        /// <summary>
        /// Snapshot shared by every instance of the form, written on close and read in the
        /// constructor; syncLastDimensions guards both accesses.
        /// </summary>
        private static DimensionsData lastDimensions = null;
        private static object syncLastDimensions = new object();

        #endregion Static Fields

        #region Internal Classes

        /// <summary>
        /// Plain holder for the window mode, location, outer size and per-column widths.
        /// </summary>
        private class DimensionsData
        {
            #region Public Properties

            public bool NarrowMode
            {
                get;
                set;
            }

            public Point Location
            {
                get;
                set;
            }

            public Size Size
            {
                get;
                set;
            }

            public List<int> ColumnWidth
            {
                get;
                set;
            }

            #endregion Public Properties
        }

        #endregion Internal Classes

        #region Nested type: AnalysisChangeHandler, AnalysisCoherencyCheckHandler, DataSetProvideHandler, LoadCaseChangeHandler, ModelCoherencyCheckHandler

        /// <summary>
        /// Receives the model id and the chosen analysis Guid from ChangeAnalysisSelection.
        /// </summary>
        public delegate void AnalysisChangeHandler(string idModel, Guid idAnalysis);

        /// <summary>
        /// Returning false for the given analysis makes SetStatusAnalysis show the incoherence
        /// warning.
        /// </summary>
        public delegate bool AnalysisCoherencyCheckHandler(Guid idAnalysis);

        /// <summary>
        /// Returns the DialogDataSet whose Project and View the form reads on each access.
        /// </summary>
        public delegate DialogDataSet DataSetProvideHandler();

        /// <summary>
        /// Receives model, analysis and the chosen load case id, which is ElementId(-1) when the
        /// analysis has none.
        /// </summary>
        public delegate void LoadCaseChangeHandler(string idModel, Guid idAnalysis, ElementId idLoadCase);

        /// <summary>
        /// Returning false for the given model makes SetStatus show the incoherence warning.
        /// </summary>
        public delegate bool ModelCoherencyCheckHandler(string idModel);

        #endregion Nested type: AnalysisChangeHandler, AnalysisCoherencyCheckHandler, DataSetProvideHandler, LoadCaseChangeHandler, ModelCoherencyCheckHandler

        #endregion Private Methods


    }
}
