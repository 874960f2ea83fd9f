using Jalranix.ZALRERIO;
using Autodesk.Precast.UI.Config.UserInterface;

namespace Autodesk.Precast.UI.Config
{
    partial class ItDlgConfig
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Windows Form-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ItDlgConfig));
            this.splitVertical = new System.Windows.Forms.SplitContainer();
            this.panelTreeView = new System.Windows.Forms.Panel();
            this.TreeViewConfig = new System.Windows.Forms.TreeView();
            this.panelButtonsLeft = new System.Windows.Forms.Panel();
            this.cmdSearchNext = new System.Windows.Forms.Button();
            this.txtSearch = new System.Windows.Forms.TextBox();
            this.chkExpandAllNodes = new System.Windows.Forms.CheckBox();
            this.panelButtons = new System.Windows.Forms.Panel();
            this.btnChangeFamiliesPath = new System.Windows.Forms.Button();
            this.lblDataFolder = new System.Windows.Forms.Label();
            this.lblDataLocationTip = new System.Windows.Forms.Label();
            this.cmdCancel = new System.Windows.Forms.Button();
            this.cmdOk = new System.Windows.Forms.Button();
            this.panelMain = new System.Windows.Forms.Panel();
            this.tabConcrete = new System.Windows.Forms.TabControl();
            this.tabPageGeneralSlab = new System.Windows.Forms.TabPage();
            this.panelGeneralSlab = new System.Windows.Forms.Panel();
            this.grpPositioningSlab = new System.Windows.Forms.GroupBox();
            this.tabPageHCSGeneral = new System.Windows.Forms.TabPage();
            this.panelHCSGeneral = new System.Windows.Forms.Panel();
            this.tabPageElementHCS = new System.Windows.Forms.TabPage();
            this.panelHCS = new System.Windows.Forms.Panel();
            this.tabPageSplittingHCS = new System.Windows.Forms.TabPage();
            this.panelHCSSplitting = new System.Windows.Forms.Panel();
            this.tabPageShopDrawingHCS = new System.Windows.Forms.TabPage();
            this.panelShopDrawingHCS = new System.Windows.Forms.Panel();
            this.tabPageSDSGeneral = new System.Windows.Forms.TabPage();
            this.panelSDSGeneral = new System.Windows.Forms.Panel();
            this.tabPageSDSElement = new System.Windows.Forms.TabPage();
            this.panelSDSElement = new System.Windows.Forms.Panel();
            this.tabPageSDSSplitting = new System.Windows.Forms.TabPage();
            this.panelSDSSplitting = new System.Windows.Forms.Panel();
            this.tabPageSDSShopDrawing = new System.Windows.Forms.TabPage();
            this.panelSDSShopDrawing = new System.Windows.Forms.Panel();
            this.tabPageSDSReinforcementTypes = new System.Windows.Forms.TabPage();
            this.panelSDSReinforcementTypes = new System.Windows.Forms.Panel();
            this.lblAreaReinfSDS = new System.Windows.Forms.Label();
            this.tabPageGDSGeneral = new System.Windows.Forms.TabPage();
            this.panelGDSGeneral = new System.Windows.Forms.Panel();
            this.tabPageGDSElement = new System.Windows.Forms.TabPage();
            this.panelGDSElement = new System.Windows.Forms.Panel();
            this.tabPageGDSSplitting = new System.Windows.Forms.TabPage();
            this.panelGDSSplitting = new System.Windows.Forms.Panel();
            this.tabPageGDSReinforcementTypes = new System.Windows.Forms.TabPage();
            this.panelGDSReinforcementTypes = new System.Windows.Forms.Panel();
            this.lblAreaReinfGDS = new System.Windows.Forms.Label();
            this.tabPageGDSShopDrawing = new System.Windows.Forms.TabPage();
            this.panelGDSShopDrawing = new System.Windows.Forms.Panel();
            this.tabPageGeneralWall = new System.Windows.Forms.TabPage();
            this.panelGeneralWall = new System.Windows.Forms.Panel();
            this.grpPositioningWall = new System.Windows.Forms.GroupBox();
            this.tabPageSDWGeneral = new System.Windows.Forms.TabPage();
            this.panelSDWGeneral = new System.Windows.Forms.Panel();
            this.tabPageElementSDW = new System.Windows.Forms.TabPage();
            this.panelSDWElement = new System.Windows.Forms.Panel();
            this.tabPageSplittingSDW = new System.Windows.Forms.TabPage();
            this.panelSDWSplitting = new System.Windows.Forms.Panel();
            this.tabPageShopDrawingSDW = new System.Windows.Forms.TabPage();
            this.panelShopDrawingSDW = new System.Windows.Forms.Panel();
            this.tabPageSDWReinforcementTypes = new System.Windows.Forms.TabPage();
            this.panelSDWReinforcementTypes = new System.Windows.Forms.Panel();
            this.tabPageReinfTypeDefaultSDW = new System.Windows.Forms.TabPage();
            this.panelReinfTypeDefaultSDW = new System.Windows.Forms.Panel();
            this.tabPageSWWGeneral = new System.Windows.Forms.TabPage();
            this.panelSWWGeneral = new System.Windows.Forms.Panel();
            this.tabPageElementSWW = new System.Windows.Forms.TabPage();
            this.panelSWWElement = new System.Windows.Forms.Panel();
            this.tabPageSWWSplitting = new System.Windows.Forms.TabPage();
            this.panelSWWSplitting = new System.Windows.Forms.Panel();
            this.tabPageSWWShopDrawing = new System.Windows.Forms.TabPage();
            this.panelSWWShopDrawing = new System.Windows.Forms.Panel();
            this.tabPageSWWReinforcementTypes = new System.Windows.Forms.TabPage();
            this.panelSWWReinforcementTypes = new System.Windows.Forms.Panel();
            this.tabPageReinfTypeDefaultSWW = new System.Windows.Forms.TabPage();
            this.panelReinfTypeDefaultSWW = new System.Windows.Forms.Panel();
            this.tabPageDBWGeneral = new System.Windows.Forms.TabPage();
            this.panelDBWGeneral = new System.Windows.Forms.Panel();
            this.tabPageElementDBW = new System.Windows.Forms.TabPage();
            this.panelDBWElement = new System.Windows.Forms.Panel();
            this.tabPageDBWSplitting = new System.Windows.Forms.TabPage();
            this.panelDBWSplitting = new System.Windows.Forms.Panel();
            this.tabPageDBWShopDrawing = new System.Windows.Forms.TabPage();
            this.panelDBWShopDrawing = new System.Windows.Forms.Panel();
            this.tabPageDBWReinforcementTypes = new System.Windows.Forms.TabPage();
            this.panelDBWReinforcementTypes = new System.Windows.Forms.Panel();
            this.tabPageReinfTypeDefaultDBW = new System.Windows.Forms.TabPage();
            this.panelReinfTypeDefaultDBW = new System.Windows.Forms.Panel();
            this.tabPageBuiltInPartsAnnotation = new System.Windows.Forms.TabPage();
            this.panelBuiltInPartsAnnotation = new System.Windows.Forms.Panel();
            this.grpBoxPositionSideParameter = new System.Windows.Forms.GroupBox();
            this.grpBoxShellParameter = new System.Windows.Forms.GroupBox();
            this.tabPageGCPBeamShopDrawing = new System.Windows.Forms.TabPage();
            this.panelGCPBeamShopDrawing = new System.Windows.Forms.Panel();
            this.tabPafeGCPColumnShopDrawing = new System.Windows.Forms.TabPage();
            this.panelGCPColumnShopDrawing = new System.Windows.Forms.Panel();
            this.tabPageGCPOtherShopDrawing = new System.Windows.Forms.TabPage();
            this.panelGCPOtherShopDrawing = new System.Windows.Forms.Panel();
            this.tabPageBuiltInPartsDimensioning = new System.Windows.Forms.TabPage();
            this.panelBuiltInPartsDimensioning = new System.Windows.Forms.Panel();
            this.tabPageUnitechnik52 = new System.Windows.Forms.TabPage();
            this.panelUnitechnik52 = new System.Windows.Forms.Panel();
            this.tabPageUnitechnik60 = new System.Windows.Forms.TabPage();
            this.panelUnitechnik60 = new System.Windows.Forms.Panel();
            this.tabPagePXML = new System.Windows.Forms.TabPage();
            this.panelPXML = new System.Windows.Forms.Panel();
            this.tabPageUXML = new System.Windows.Forms.TabPage();
            this.panelUXML = new System.Windows.Forms.Panel();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.userControlPositioningSlab = new ItUserControlPositioning();
            this.userControlHCSPositioningPT = new ItUserControlPositioningPT();
            this.userControlSplittingSlabHC = new UserControlHCSlabSplit();
            this.userControlHCSShopDrawing = new ItUserControlShopDrawing();
            this.userControlSDSPositioningPT = new ItUserControlPositioningPT();
            this.userControlLiftersSDS = new ItUserControlLiftersSlab();
            this.itUserControlSplittingSlabSD = new ItUserControlSplittingSlab();
            this.userControlSDSShopDrawing = new ItUserControlShopDrawing();
            this.userControlReinfTypeAreaSDS = new ItUserControlReinfType();
            this.userControlGDSPositioningPT = new ItUserControlPositioningPT();
            this.itUserControlSplittingSlabGD = new ItUserControlSplittingSlab();
            this.userControlReinfTypesAreaGDS = new ItUserControlReinfType();
            this.userControlGDSShopDrawing = new ItUserControlShopDrawing();
            this.userControlPositioningWall = new ItUserControlPositioning();
            this.userControlSDWPositioningPT = new ItUserControlPositioningPT();
            this.userControlConnectionsSDW = new ItUserControlConnections();
            this.userControlLiftersSDW = new ItUserControlLifters();
            this.itUserControlSplittingWallSD = new ItUserControlSplittingWall();
            this.userControlSDWShopDrawing = new ItUserControlShopDrawing();
            this.userControlReinfTypesSDW = new ItUserControlReinfTypes();
            this.userControlDefaultReinfTypesSDW = new ItUserControlDefaultReinfTypes();
            this.userControlSWWPositioningPT = new ItUserControlPositioningPT();
            this.userControlConnectionsSWW = new ItUserControlConnections();
            this.userControlLiftersSWW = new ItUserControlLifters();
            this.itUserControlSplittingWallSW = new ItUserControlSplittingWall();
            this.userControlSWWShopDrawing = new ItUserControlShopDrawing();
            this.userControlReinfTypesSWW = new ItUserControlReinfTypes();
            this.userControlDefaultReinfTypesSWW = new ItUserControlDefaultReinfTypes();
            this.userControlDBWPositioningPT = new ItUserControlPositioningPT();
            this.userControlLiftersDBW = new ItUserControlLifters();
            this.itUserControlSplittingWallDB = new ItUserControlSplittingWall();
            this.userControlDBWShopDrawing = new ItUserControlShopDrawing();
            this.userControlReinfTypesDBW = new ItUserControlReinfTypes();
            this.userControlDefaultReinfTypesDBW = new ItUserControlDefaultReinfTypes();
            this.lblParamTextFarFace = new ItUserControlLabelTextBox();
            this.lblParamTextNearFace = new ItUserControlLabelTextBox();
            this.lblParamTextSecondShell = new ItUserControlLabelTextBox();
            this.lblParamTextFirstShell = new ItUserControlLabelTextBox();
            this.userControlBuiltInPartsAnnotations = new ItUserControlBuiltInPartsAnnotation();
            this.userControlGCPBeamShopDrawing = new ItUserControlShopDrawing();
            this.userControlGCPColumnShopDrawing = new ItUserControlShopDrawing();
            this.userControlGCPOtherShopDrawing = new ItUserControlShopDrawing();
            this.userControlBuiltInPartsDimensioning = new ItUserControlBuiltInPartsDimensioning();
            this.userControlUnitechnik52 = new Autodesk.Precast.UI.Config.UserInterface.UserControlUnitechnik();
            this.userControlUnitechnik60 = new Autodesk.Precast.UI.Config.UserInterface.UserControlUnitechnik();
            this.userControlPXML = new Autodesk.Precast.UI.Config.UserInterface.UserControlPXML();
            this.userControlUXML = new Autodesk.Precast.UI.Config.UserInterface.UserControlUnitechnik();
            ((System.ComponentModel.ISupportInitialize)(this.splitVertical)).BeginInit();
            this.splitVertical.Panel1.SuspendLayout();
            this.splitVertical.Panel2.SuspendLayout();
            this.splitVertical.SuspendLayout();
            this.panelTreeView.SuspendLayout();
            this.panelButtonsLeft.SuspendLayout();
            this.panelButtons.SuspendLayout();
            this.panelMain.SuspendLayout();
            this.tabConcrete.SuspendLayout();
            this.tabPageGeneralSlab.SuspendLayout();
            this.panelGeneralSlab.SuspendLayout();
            this.grpPositioningSlab.SuspendLayout();
            this.tabPageHCSGeneral.SuspendLayout();
            this.panelHCSGeneral.SuspendLayout();
            this.tabPageElementHCS.SuspendLayout();
            this.tabPageSplittingHCS.SuspendLayout();
            this.panelHCSSplitting.SuspendLayout();
            this.tabPageShopDrawingHCS.SuspendLayout();
            this.panelShopDrawingHCS.SuspendLayout();
            this.tabPageSDSGeneral.SuspendLayout();
            this.panelSDSGeneral.SuspendLayout();
            this.tabPageSDSElement.SuspendLayout();
            this.panelSDSElement.SuspendLayout();
            this.tabPageSDSSplitting.SuspendLayout();
            this.panelSDSSplitting.SuspendLayout();
            this.tabPageSDSShopDrawing.SuspendLayout();
            this.panelSDSShopDrawing.SuspendLayout();
            this.tabPageSDSReinforcementTypes.SuspendLayout();
            this.panelSDSReinforcementTypes.SuspendLayout();
            this.tabPageGDSGeneral.SuspendLayout();
            this.panelGDSGeneral.SuspendLayout();
            this.tabPageGDSElement.SuspendLayout();
            this.tabPageGDSSplitting.SuspendLayout();
            this.panelGDSSplitting.SuspendLayout();
            this.tabPageGDSReinforcementTypes.SuspendLayout();
            this.panelGDSReinforcementTypes.SuspendLayout();
            this.tabPageGDSShopDrawing.SuspendLayout();
            this.panelGDSShopDrawing.SuspendLayout();
            this.tabPageGeneralWall.SuspendLayout();
            this.panelGeneralWall.SuspendLayout();
            this.grpPositioningWall.SuspendLayout();
            this.tabPageSDWGeneral.SuspendLayout();
            this.panelSDWGeneral.SuspendLayout();
            this.tabPageElementSDW.SuspendLayout();
            this.panelSDWElement.SuspendLayout();
            this.tabPageSplittingSDW.SuspendLayout();
            this.panelSDWSplitting.SuspendLayout();
            this.tabPageShopDrawingSDW.SuspendLayout();
            this.panelShopDrawingSDW.SuspendLayout();
            this.tabPageSDWReinforcementTypes.SuspendLayout();
            this.panelSDWReinforcementTypes.SuspendLayout();
            this.tabPageReinfTypeDefaultSDW.SuspendLayout();
            this.panelReinfTypeDefaultSDW.SuspendLayout();
            this.tabPageSWWGeneral.SuspendLayout();
            this.panelSWWGeneral.SuspendLayout();
            this.tabPageElementSWW.SuspendLayout();
            this.panelSWWElement.SuspendLayout();
            this.tabPageSWWSplitting.SuspendLayout();
            this.panelSWWSplitting.SuspendLayout();
            this.tabPageSWWShopDrawing.SuspendLayout();
            this.panelSWWShopDrawing.SuspendLayout();
            this.tabPageSWWReinforcementTypes.SuspendLayout();
            this.panelSWWReinforcementTypes.SuspendLayout();
            this.tabPageReinfTypeDefaultSWW.SuspendLayout();
            this.panelReinfTypeDefaultSWW.SuspendLayout();
            this.tabPageDBWGeneral.SuspendLayout();
            this.panelDBWGeneral.SuspendLayout();
            this.tabPageElementDBW.SuspendLayout();
            this.panelDBWElement.SuspendLayout();
            this.tabPageDBWSplitting.SuspendLayout();
            this.panelDBWSplitting.SuspendLayout();
            this.tabPageDBWShopDrawing.SuspendLayout();
            this.panelDBWShopDrawing.SuspendLayout();
            this.tabPageDBWReinforcementTypes.SuspendLayout();
            this.panelDBWReinforcementTypes.SuspendLayout();
            this.tabPageReinfTypeDefaultDBW.SuspendLayout();
            this.panelReinfTypeDefaultDBW.SuspendLayout();
            this.tabPageBuiltInPartsAnnotation.SuspendLayout();
            this.panelBuiltInPartsAnnotation.SuspendLayout();
            this.grpBoxPositionSideParameter.SuspendLayout();
            this.grpBoxShellParameter.SuspendLayout();
            this.tabPageGCPBeamShopDrawing.SuspendLayout();
            this.panelGCPBeamShopDrawing.SuspendLayout();
            this.tabPafeGCPColumnShopDrawing.SuspendLayout();
            this.panelGCPColumnShopDrawing.SuspendLayout();
            this.tabPageGCPOtherShopDrawing.SuspendLayout();
            this.panelGCPOtherShopDrawing.SuspendLayout();
            this.tabPageBuiltInPartsDimensioning.SuspendLayout();
            this.panelBuiltInPartsDimensioning.SuspendLayout();
            this.tabPageUnitechnik52.SuspendLayout();
            this.panelUnitechnik52.SuspendLayout();
            this.tabPageUnitechnik60.SuspendLayout();
            this.panelUnitechnik60.SuspendLayout();
            this.tabPagePXML.SuspendLayout();
            this.panelPXML.SuspendLayout();
            this.tabPageUXML.SuspendLayout();
            this.panelUXML.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitVertical
            // 
            resources.ApplyResources(this.splitVertical, "splitVertical");
            this.splitVertical.Name = "splitVertical";
            // 
            // splitVertical.Panel1
            // 
            this.splitVertical.Panel1.Controls.Add(this.panelTreeView);
            this.splitVertical.Panel1.Controls.Add(this.panelButtonsLeft);
            resources.ApplyResources(this.splitVertical.Panel1, "splitVertical.Panel1");
            // 
            // splitVertical.Panel2
            // 
            this.splitVertical.Panel2.Controls.Add(this.panelButtons);
            this.splitVertical.Panel2.Controls.Add(this.panelMain);
            resources.ApplyResources(this.splitVertical.Panel2, "splitVertical.Panel2");
            // 
            // panelTreeView
            // 
            this.panelTreeView.Controls.Add(this.TreeViewConfig);
            resources.ApplyResources(this.panelTreeView, "panelTreeView");
            this.panelTreeView.Name = "panelTreeView";
            // 
            // TreeViewConfig
            // 
            resources.ApplyResources(this.TreeViewConfig, "TreeViewConfig");
            this.TreeViewConfig.HideSelection = false;
            this.TreeViewConfig.Name = "TreeViewConfig";
            this.TreeViewConfig.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.TreeViewConfig_AfterSelect);
            // 
            // panelButtonsLeft
            // 
            this.panelButtonsLeft.Controls.Add(this.cmdSearchNext);
            this.panelButtonsLeft.Controls.Add(this.txtSearch);
            this.panelButtonsLeft.Controls.Add(this.chkExpandAllNodes);
            resources.ApplyResources(this.panelButtonsLeft, "panelButtonsLeft");
            this.panelButtonsLeft.Name = "panelButtonsLeft";
            // 
            // cmdSearchNext
            // 
            resources.ApplyResources(this.cmdSearchNext, "cmdSearchNext");
            this.cmdSearchNext.Name = "cmdSearchNext";
            this.cmdSearchNext.UseVisualStyleBackColor = true;
            this.cmdSearchNext.Click += new System.EventHandler(this.btnSearchNext_Click);
            // 
            // txtSearch
            // 
            resources.ApplyResources(this.txtSearch, "txtSearch");
            this.txtSearch.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtSearch.Name = "txtSearch";
            this.txtSearch.TextChanged += new System.EventHandler(this.txtSearch_TextChanged);
            // 
            // chkExpandAllNodes
            // 
            resources.ApplyResources(this.chkExpandAllNodes, "chkExpandAllNodes");
            this.chkExpandAllNodes.Name = "chkExpandAllNodes";
            this.chkExpandAllNodes.UseVisualStyleBackColor = true;
            this.chkExpandAllNodes.CheckedChanged += new System.EventHandler(this.chkExpandAllNodes_CheckedChanged);
            // 
            // panelButtons
            // 
            resources.ApplyResources(this.panelButtons, "panelButtons");
            this.panelButtons.Controls.Add(this.btnChangeFamiliesPath);
            this.panelButtons.Controls.Add(this.lblDataFolder);
            this.panelButtons.Controls.Add(this.lblDataLocationTip);
            this.panelButtons.Controls.Add(this.cmdCancel);
            this.panelButtons.Controls.Add(this.cmdOk);
            this.panelButtons.Name = "panelButtons";
            // 
            // btnChangeFamiliesPath
            // 
            this.btnChangeFamiliesPath.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.btnChangeFamiliesPath, "btnChangeFamiliesPath");
            this.btnChangeFamiliesPath.Name = "btnChangeFamiliesPath";
            this.btnChangeFamiliesPath.UseVisualStyleBackColor = true;
            this.btnChangeFamiliesPath.Click += new System.EventHandler(this.OnClick);
            // 
            // lblDataFolder
            // 
            this.lblDataFolder.AutoEllipsis = true;
            resources.ApplyResources(this.lblDataFolder, "lblDataFolder");
            this.lblDataFolder.Name = "lblDataFolder";
            // 
            // lblDataLocationTip
            // 
            resources.ApplyResources(this.lblDataLocationTip, "lblDataLocationTip");
            this.lblDataLocationTip.Name = "lblDataLocationTip";
            // 
            // cmdCancel
            // 
            resources.ApplyResources(this.cmdCancel, "cmdCancel");
            this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.UseVisualStyleBackColor = true;
            // 
            // cmdOk
            // 
            resources.ApplyResources(this.cmdOk, "cmdOk");
            this.cmdOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.cmdOk.Name = "cmdOk";
            this.cmdOk.UseVisualStyleBackColor = true;
            this.cmdOk.Click += new System.EventHandler(this.cmdOk_Click);
            // 
            // panelMain
            // 
            this.panelMain.Controls.Add(this.tabConcrete);
            resources.ApplyResources(this.panelMain, "panelMain");
            this.panelMain.Name = "panelMain";
            // 
            // tabConcrete
            // 
            this.tabConcrete.Controls.Add(this.tabPageGeneralSlab);
            this.tabConcrete.Controls.Add(this.tabPageHCSGeneral);
            this.tabConcrete.Controls.Add(this.tabPageElementHCS);
            this.tabConcrete.Controls.Add(this.tabPageSplittingHCS);
            this.tabConcrete.Controls.Add(this.tabPageShopDrawingHCS);
            this.tabConcrete.Controls.Add(this.tabPageSDSGeneral);
            this.tabConcrete.Controls.Add(this.tabPageSDSElement);
            this.tabConcrete.Controls.Add(this.tabPageSDSSplitting);
            this.tabConcrete.Controls.Add(this.tabPageSDSShopDrawing);
            this.tabConcrete.Controls.Add(this.tabPageSDSReinforcementTypes);
            this.tabConcrete.Controls.Add(this.tabPageGDSGeneral);
            this.tabConcrete.Controls.Add(this.tabPageGDSElement);
            this.tabConcrete.Controls.Add(this.tabPageGDSSplitting);
            this.tabConcrete.Controls.Add(this.tabPageGDSReinforcementTypes);
            this.tabConcrete.Controls.Add(this.tabPageGDSShopDrawing);
            this.tabConcrete.Controls.Add(this.tabPageGeneralWall);
            this.tabConcrete.Controls.Add(this.tabPageSDWGeneral);
            this.tabConcrete.Controls.Add(this.tabPageElementSDW);
            this.tabConcrete.Controls.Add(this.tabPageSplittingSDW);
            this.tabConcrete.Controls.Add(this.tabPageShopDrawingSDW);
            this.tabConcrete.Controls.Add(this.tabPageSDWReinforcementTypes);
            this.tabConcrete.Controls.Add(this.tabPageReinfTypeDefaultSDW);
            this.tabConcrete.Controls.Add(this.tabPageSWWGeneral);
            this.tabConcrete.Controls.Add(this.tabPageElementSWW);
            this.tabConcrete.Controls.Add(this.tabPageSWWSplitting);
            this.tabConcrete.Controls.Add(this.tabPageSWWShopDrawing);
            this.tabConcrete.Controls.Add(this.tabPageSWWReinforcementTypes);
            this.tabConcrete.Controls.Add(this.tabPageReinfTypeDefaultSWW);
            this.tabConcrete.Controls.Add(this.tabPageDBWGeneral);
            this.tabConcrete.Controls.Add(this.tabPageElementDBW);
            this.tabConcrete.Controls.Add(this.tabPageDBWSplitting);
            this.tabConcrete.Controls.Add(this.tabPageDBWShopDrawing);
            this.tabConcrete.Controls.Add(this.tabPageDBWReinforcementTypes);
            this.tabConcrete.Controls.Add(this.tabPageReinfTypeDefaultDBW);
            this.tabConcrete.Controls.Add(this.tabPageBuiltInPartsAnnotation);
            this.tabConcrete.Controls.Add(this.tabPageGCPBeamShopDrawing);
            this.tabConcrete.Controls.Add(this.tabPafeGCPColumnShopDrawing);
            this.tabConcrete.Controls.Add(this.tabPageGCPOtherShopDrawing);
            this.tabConcrete.Controls.Add(this.tabPageBuiltInPartsDimensioning);
            this.tabConcrete.Controls.Add(this.tabPageUnitechnik52);
            this.tabConcrete.Controls.Add(this.tabPageUnitechnik60);
            this.tabConcrete.Controls.Add(this.tabPagePXML);
            this.tabConcrete.Controls.Add(this.tabPageUXML);
            resources.ApplyResources(this.tabConcrete, "tabConcrete");
            this.tabConcrete.Name = "tabConcrete";
            this.tabConcrete.SelectedIndex = 0;
            // 
            // tabPageGeneralSlab
            // 
            this.tabPageGeneralSlab.Controls.Add(this.panelGeneralSlab);
            resources.ApplyResources(this.tabPageGeneralSlab, "tabPageGeneralSlab");
            this.tabPageGeneralSlab.Name = "tabPageGeneralSlab";
            this.tabPageGeneralSlab.UseVisualStyleBackColor = true;
            // 
            // panelGeneralSlab
            // 
            this.panelGeneralSlab.Controls.Add(this.grpPositioningSlab);
            resources.ApplyResources(this.panelGeneralSlab, "panelGeneralSlab");
            this.panelGeneralSlab.Name = "panelGeneralSlab";
            // 
            // grpPositioningSlab
            // 
            this.grpPositioningSlab.Controls.Add(this.userControlPositioningSlab);
            resources.ApplyResources(this.grpPositioningSlab, "grpPositioningSlab");
            this.grpPositioningSlab.Name = "grpPositioningSlab";
            this.grpPositioningSlab.TabStop = false;
            // 
            // tabPageHCSGeneral
            // 
            this.tabPageHCSGeneral.Controls.Add(this.panelHCSGeneral);
            resources.ApplyResources(this.tabPageHCSGeneral, "tabPageHCSGeneral");
            this.tabPageHCSGeneral.Name = "tabPageHCSGeneral";
            this.tabPageHCSGeneral.UseVisualStyleBackColor = true;
            // 
            // panelHCSGeneral
            // 
            this.panelHCSGeneral.Controls.Add(this.userControlHCSPositioningPT);
            resources.ApplyResources(this.panelHCSGeneral, "panelHCSGeneral");
            this.panelHCSGeneral.Name = "panelHCSGeneral";
            // 
            // tabPageElementHCS
            // 
            this.tabPageElementHCS.Controls.Add(this.panelHCS);
            resources.ApplyResources(this.tabPageElementHCS, "tabPageElementHCS");
            this.tabPageElementHCS.Name = "tabPageElementHCS";
            this.tabPageElementHCS.UseVisualStyleBackColor = true;
            // 
            // panelHCS
            // 
            resources.ApplyResources(this.panelHCS, "panelHCS");
            this.panelHCS.Name = "panelHCS";
            // 
            // tabPageSplittingHCS
            // 
            this.tabPageSplittingHCS.Controls.Add(this.panelHCSSplitting);
            resources.ApplyResources(this.tabPageSplittingHCS, "tabPageSplittingHCS");
            this.tabPageSplittingHCS.Name = "tabPageSplittingHCS";
            this.tabPageSplittingHCS.UseVisualStyleBackColor = true;
            // 
            // panelHCSSplitting
            // 
            this.panelHCSSplitting.Controls.Add(this.userControlSplittingSlabHC);
            resources.ApplyResources(this.panelHCSSplitting, "panelHCSSplitting");
            this.panelHCSSplitting.Name = "panelHCSSplitting";
            // 
            // tabPageShopDrawingHCS
            // 
            this.tabPageShopDrawingHCS.Controls.Add(this.panelShopDrawingHCS);
            resources.ApplyResources(this.tabPageShopDrawingHCS, "tabPageShopDrawingHCS");
            this.tabPageShopDrawingHCS.Name = "tabPageShopDrawingHCS";
            this.tabPageShopDrawingHCS.UseVisualStyleBackColor = true;
            // 
            // panelShopDrawingHCS
            // 
            this.panelShopDrawingHCS.Controls.Add(this.userControlHCSShopDrawing);
            resources.ApplyResources(this.panelShopDrawingHCS, "panelShopDrawingHCS");
            this.panelShopDrawingHCS.Name = "panelShopDrawingHCS";
            // 
            // tabPageSDSGeneral
            // 
            this.tabPageSDSGeneral.Controls.Add(this.panelSDSGeneral);
            resources.ApplyResources(this.tabPageSDSGeneral, "tabPageSDSGeneral");
            this.tabPageSDSGeneral.Name = "tabPageSDSGeneral";
            this.tabPageSDSGeneral.UseVisualStyleBackColor = true;
            // 
            // panelSDSGeneral
            // 
            this.panelSDSGeneral.Controls.Add(this.userControlSDSPositioningPT);
            resources.ApplyResources(this.panelSDSGeneral, "panelSDSGeneral");
            this.panelSDSGeneral.Name = "panelSDSGeneral";
            // 
            // tabPageSDSElement
            // 
            this.tabPageSDSElement.Controls.Add(this.panelSDSElement);
            resources.ApplyResources(this.tabPageSDSElement, "tabPageSDSElement");
            this.tabPageSDSElement.Name = "tabPageSDSElement";
            this.tabPageSDSElement.UseVisualStyleBackColor = true;
            // 
            // panelSDSElement
            // 
            this.panelSDSElement.Controls.Add(this.userControlLiftersSDS);
            resources.ApplyResources(this.panelSDSElement, "panelSDSElement");
            this.panelSDSElement.Name = "panelSDSElement";
            // 
            // tabPageSDSSplitting
            // 
            this.tabPageSDSSplitting.Controls.Add(this.panelSDSSplitting);
            resources.ApplyResources(this.tabPageSDSSplitting, "tabPageSDSSplitting");
            this.tabPageSDSSplitting.Name = "tabPageSDSSplitting";
            this.tabPageSDSSplitting.UseVisualStyleBackColor = true;
            // 
            // panelSDSSplitting
            // 
            this.panelSDSSplitting.Controls.Add(this.itUserControlSplittingSlabSD);
            resources.ApplyResources(this.panelSDSSplitting, "panelSDSSplitting");
            this.panelSDSSplitting.Name = "panelSDSSplitting";
            // 
            // tabPageSDSShopDrawing
            // 
            this.tabPageSDSShopDrawing.Controls.Add(this.panelSDSShopDrawing);
            resources.ApplyResources(this.tabPageSDSShopDrawing, "tabPageSDSShopDrawing");
            this.tabPageSDSShopDrawing.Name = "tabPageSDSShopDrawing";
            this.tabPageSDSShopDrawing.UseVisualStyleBackColor = true;
            // 
            // panelSDSShopDrawing
            // 
            this.panelSDSShopDrawing.Controls.Add(this.userControlSDSShopDrawing);
            resources.ApplyResources(this.panelSDSShopDrawing, "panelSDSShopDrawing");
            this.panelSDSShopDrawing.Name = "panelSDSShopDrawing";
            // 
            // tabPageSDSReinforcementTypes
            // 
            this.tabPageSDSReinforcementTypes.Controls.Add(this.panelSDSReinforcementTypes);
            resources.ApplyResources(this.tabPageSDSReinforcementTypes, "tabPageSDSReinforcementTypes");
            this.tabPageSDSReinforcementTypes.Name = "tabPageSDSReinforcementTypes";
            this.tabPageSDSReinforcementTypes.UseVisualStyleBackColor = true;
            // 
            // panelSDSReinforcementTypes
            // 
            this.panelSDSReinforcementTypes.Controls.Add(this.userControlReinfTypeAreaSDS);
            this.panelSDSReinforcementTypes.Controls.Add(this.lblAreaReinfSDS);
            resources.ApplyResources(this.panelSDSReinforcementTypes, "panelSDSReinforcementTypes");
            this.panelSDSReinforcementTypes.Name = "panelSDSReinforcementTypes";
            // 
            // lblAreaReinfSDS
            // 
            resources.ApplyResources(this.lblAreaReinfSDS, "lblAreaReinfSDS");
            this.lblAreaReinfSDS.Name = "lblAreaReinfSDS";
            // 
            // tabPageGDSGeneral
            // 
            this.tabPageGDSGeneral.Controls.Add(this.panelGDSGeneral);
            resources.ApplyResources(this.tabPageGDSGeneral, "tabPageGDSGeneral");
            this.tabPageGDSGeneral.Name = "tabPageGDSGeneral";
            this.tabPageGDSGeneral.UseVisualStyleBackColor = true;
            // 
            // panelGDSGeneral
            // 
            this.panelGDSGeneral.Controls.Add(this.userControlGDSPositioningPT);
            resources.ApplyResources(this.panelGDSGeneral, "panelGDSGeneral");
            this.panelGDSGeneral.Name = "panelGDSGeneral";
            // 
            // tabPageGDSElement
            // 
            this.tabPageGDSElement.Controls.Add(this.panelGDSElement);
            resources.ApplyResources(this.tabPageGDSElement, "tabPageGDSElement");
            this.tabPageGDSElement.Name = "tabPageGDSElement";
            this.tabPageGDSElement.UseVisualStyleBackColor = true;
            // 
            // panelGDSElement
            // 
            resources.ApplyResources(this.panelGDSElement, "panelGDSElement");
            this.panelGDSElement.Name = "panelGDSElement";
            // 
            // tabPageGDSSplitting
            // 
            this.tabPageGDSSplitting.Controls.Add(this.panelGDSSplitting);
            resources.ApplyResources(this.tabPageGDSSplitting, "tabPageGDSSplitting");
            this.tabPageGDSSplitting.Name = "tabPageGDSSplitting";
            this.tabPageGDSSplitting.UseVisualStyleBackColor = true;
            // 
            // panelGDSSplitting
            // 
            this.panelGDSSplitting.Controls.Add(this.itUserControlSplittingSlabGD);
            resources.ApplyResources(this.panelGDSSplitting, "panelGDSSplitting");
            this.panelGDSSplitting.Name = "panelGDSSplitting";
            // 
            // tabPageGDSReinforcementTypes
            // 
            this.tabPageGDSReinforcementTypes.Controls.Add(this.panelGDSReinforcementTypes);
            resources.ApplyResources(this.tabPageGDSReinforcementTypes, "tabPageGDSReinforcementTypes");
            this.tabPageGDSReinforcementTypes.Name = "tabPageGDSReinforcementTypes";
            this.tabPageGDSReinforcementTypes.UseVisualStyleBackColor = true;
            // 
            // panelGDSReinforcementTypes
            // 
            this.panelGDSReinforcementTypes.Controls.Add(this.userControlReinfTypesAreaGDS);
            this.panelGDSReinforcementTypes.Controls.Add(this.lblAreaReinfGDS);
            resources.ApplyResources(this.panelGDSReinforcementTypes, "panelGDSReinforcementTypes");
            this.panelGDSReinforcementTypes.Name = "panelGDSReinforcementTypes";
            // 
            // lblAreaReinfGDS
            // 
            resources.ApplyResources(this.lblAreaReinfGDS, "lblAreaReinfGDS");
            this.lblAreaReinfGDS.Name = "lblAreaReinfGDS";
            // 
            // tabPageGDSShopDrawing
            // 
            this.tabPageGDSShopDrawing.Controls.Add(this.panelGDSShopDrawing);
            resources.ApplyResources(this.tabPageGDSShopDrawing, "tabPageGDSShopDrawing");
            this.tabPageGDSShopDrawing.Name = "tabPageGDSShopDrawing";
            this.tabPageGDSShopDrawing.UseVisualStyleBackColor = true;
            // 
            // panelGDSShopDrawing
            // 
            this.panelGDSShopDrawing.Controls.Add(this.userControlGDSShopDrawing);
            resources.ApplyResources(this.panelGDSShopDrawing, "panelGDSShopDrawing");
            this.panelGDSShopDrawing.Name = "panelGDSShopDrawing";
            // 
            // tabPageGeneralWall
            // 
            this.tabPageGeneralWall.Controls.Add(this.panelGeneralWall);
            resources.ApplyResources(this.tabPageGeneralWall, "tabPageGeneralWall");
            this.tabPageGeneralWall.Name = "tabPageGeneralWall";
            this.tabPageGeneralWall.UseVisualStyleBackColor = true;
            // 
            // panelGeneralWall
            // 
            this.panelGeneralWall.Controls.Add(this.grpPositioningWall);
            resources.ApplyResources(this.panelGeneralWall, "panelGeneralWall");
            this.panelGeneralWall.Name = "panelGeneralWall";
            // 
            // grpPositioningWall
            // 
            this.grpPositioningWall.Controls.Add(this.userControlPositioningWall);
            resources.ApplyResources(this.grpPositioningWall, "grpPositioningWall");
            this.grpPositioningWall.Name = "grpPositioningWall";
            this.grpPositioningWall.TabStop = false;
            // 
            // tabPageSDWGeneral
            // 
            this.tabPageSDWGeneral.Controls.Add(this.panelSDWGeneral);
            resources.ApplyResources(this.tabPageSDWGeneral, "tabPageSDWGeneral");
            this.tabPageSDWGeneral.Name = "tabPageSDWGeneral";
            this.tabPageSDWGeneral.UseVisualStyleBackColor = true;
            // 
            // panelSDWGeneral
            // 
            this.panelSDWGeneral.Controls.Add(this.userControlSDWPositioningPT);
            resources.ApplyResources(this.panelSDWGeneral, "panelSDWGeneral");
            this.panelSDWGeneral.Name = "panelSDWGeneral";
            // 
            // tabPageElementSDW
            // 
            this.tabPageElementSDW.Controls.Add(this.panelSDWElement);
            resources.ApplyResources(this.tabPageElementSDW, "tabPageElementSDW");
            this.tabPageElementSDW.Name = "tabPageElementSDW";
            this.tabPageElementSDW.UseVisualStyleBackColor = true;
            // 
            // panelSDWElement
            // 
            this.panelSDWElement.Controls.Add(this.userControlConnectionsSDW);
            this.panelSDWElement.Controls.Add(this.userControlLiftersSDW);
            resources.ApplyResources(this.panelSDWElement, "panelSDWElement");
            this.panelSDWElement.Name = "panelSDWElement";
            // 
            // tabPageSplittingSDW
            // 
            this.tabPageSplittingSDW.Controls.Add(this.panelSDWSplitting);
            resources.ApplyResources(this.tabPageSplittingSDW, "tabPageSplittingSDW");
            this.tabPageSplittingSDW.Name = "tabPageSplittingSDW";
            this.tabPageSplittingSDW.UseVisualStyleBackColor = true;
            // 
            // panelSDWSplitting
            // 
            this.panelSDWSplitting.Controls.Add(this.itUserControlSplittingWallSD);
            resources.ApplyResources(this.panelSDWSplitting, "panelSDWSplitting");
            this.panelSDWSplitting.Name = "panelSDWSplitting";
            // 
            // tabPageShopDrawingSDW
            // 
            this.tabPageShopDrawingSDW.Controls.Add(this.panelShopDrawingSDW);
            resources.ApplyResources(this.tabPageShopDrawingSDW, "tabPageShopDrawingSDW");
            this.tabPageShopDrawingSDW.Name = "tabPageShopDrawingSDW";
            this.tabPageShopDrawingSDW.UseVisualStyleBackColor = true;
            // 
            // panelShopDrawingSDW
            // 
            this.panelShopDrawingSDW.Controls.Add(this.userControlSDWShopDrawing);
            resources.ApplyResources(this.panelShopDrawingSDW, "panelShopDrawingSDW");
            this.panelShopDrawingSDW.Name = "panelShopDrawingSDW";
            // 
            // tabPageSDWReinforcementTypes
            // 
            this.tabPageSDWReinforcementTypes.Controls.Add(this.panelSDWReinforcementTypes);
            resources.ApplyResources(this.tabPageSDWReinforcementTypes, "tabPageSDWReinforcementTypes");
            this.tabPageSDWReinforcementTypes.Name = "tabPageSDWReinforcementTypes";
            this.tabPageSDWReinforcementTypes.UseVisualStyleBackColor = true;
            // 
            // panelSDWReinforcementTypes
            // 
            this.panelSDWReinforcementTypes.Controls.Add(this.userControlReinfTypesSDW);
            resources.ApplyResources(this.panelSDWReinforcementTypes, "panelSDWReinforcementTypes");
            this.panelSDWReinforcementTypes.Name = "panelSDWReinforcementTypes";
            // 
            // tabPageReinfTypeDefaultSDW
            // 
            this.tabPageReinfTypeDefaultSDW.Controls.Add(this.panelReinfTypeDefaultSDW);
            resources.ApplyResources(this.tabPageReinfTypeDefaultSDW, "tabPageReinfTypeDefaultSDW");
            this.tabPageReinfTypeDefaultSDW.Name = "tabPageReinfTypeDefaultSDW";
            this.tabPageReinfTypeDefaultSDW.UseVisualStyleBackColor = true;
            // 
            // panelReinfTypeDefaultSDW
            // 
            this.panelReinfTypeDefaultSDW.Controls.Add(this.userControlDefaultReinfTypesSDW);
            resources.ApplyResources(this.panelReinfTypeDefaultSDW, "panelReinfTypeDefaultSDW");
            this.panelReinfTypeDefaultSDW.Name = "panelReinfTypeDefaultSDW";
            // 
            // tabPageSWWGeneral
            // 
            this.tabPageSWWGeneral.Controls.Add(this.panelSWWGeneral);
            resources.ApplyResources(this.tabPageSWWGeneral, "tabPageSWWGeneral");
            this.tabPageSWWGeneral.Name = "tabPageSWWGeneral";
            this.tabPageSWWGeneral.UseVisualStyleBackColor = true;
            // 
            // panelSWWGeneral
            // 
            this.panelSWWGeneral.Controls.Add(this.userControlSWWPositioningPT);
            resources.ApplyResources(this.panelSWWGeneral, "panelSWWGeneral");
            this.panelSWWGeneral.Name = "panelSWWGeneral";
            // 
            // tabPageElementSWW
            // 
            this.tabPageElementSWW.Controls.Add(this.panelSWWElement);
            resources.ApplyResources(this.tabPageElementSWW, "tabPageElementSWW");
            this.tabPageElementSWW.Name = "tabPageElementSWW";
            this.tabPageElementSWW.UseVisualStyleBackColor = true;
            // 
            // panelSWWElement
            // 
            this.panelSWWElement.Controls.Add(this.userControlConnectionsSWW);
            this.panelSWWElement.Controls.Add(this.userControlLiftersSWW);
            resources.ApplyResources(this.panelSWWElement, "panelSWWElement");
            this.panelSWWElement.Name = "panelSWWElement";
            // 
            // tabPageSWWSplitting
            // 
            this.tabPageSWWSplitting.Controls.Add(this.panelSWWSplitting);
            resources.ApplyResources(this.tabPageSWWSplitting, "tabPageSWWSplitting");
            this.tabPageSWWSplitting.Name = "tabPageSWWSplitting";
            this.tabPageSWWSplitting.UseVisualStyleBackColor = true;
            // 
            // panelSWWSplitting
            // 
            this.panelSWWSplitting.Controls.Add(this.itUserControlSplittingWallSW);
            resources.ApplyResources(this.panelSWWSplitting, "panelSWWSplitting");
            this.panelSWWSplitting.Name = "panelSWWSplitting";
            // 
            // tabPageSWWShopDrawing
            // 
            this.tabPageSWWShopDrawing.Controls.Add(this.panelSWWShopDrawing);
            resources.ApplyResources(this.tabPageSWWShopDrawing, "tabPageSWWShopDrawing");
            this.tabPageSWWShopDrawing.Name = "tabPageSWWShopDrawing";
            this.tabPageSWWShopDrawing.UseVisualStyleBackColor = true;
            // 
            // panelSWWShopDrawing
            // 
            this.panelSWWShopDrawing.Controls.Add(this.userControlSWWShopDrawing);
            resources.ApplyResources(this.panelSWWShopDrawing, "panelSWWShopDrawing");
            this.panelSWWShopDrawing.Name = "panelSWWShopDrawing";
            // 
            // tabPageSWWReinforcementTypes
            // 
            this.tabPageSWWReinforcementTypes.Controls.Add(this.panelSWWReinforcementTypes);
            resources.ApplyResources(this.tabPageSWWReinforcementTypes, "tabPageSWWReinforcementTypes");
            this.tabPageSWWReinforcementTypes.Name = "tabPageSWWReinforcementTypes";
            this.tabPageSWWReinforcementTypes.UseVisualStyleBackColor = true;
            // 
            // panelSWWReinforcementTypes
            // 
            this.panelSWWReinforcementTypes.Controls.Add(this.userControlReinfTypesSWW);
            resources.ApplyResources(this.panelSWWReinforcementTypes, "panelSWWReinforcementTypes");
            this.panelSWWReinforcementTypes.Name = "panelSWWReinforcementTypes";
            // 
            // tabPageReinfTypeDefaultSWW
            // 
            this.tabPageReinfTypeDefaultSWW.Controls.Add(this.panelReinfTypeDefaultSWW);
            resources.ApplyResources(this.tabPageReinfTypeDefaultSWW, "tabPageReinfTypeDefaultSWW");
            this.tabPageReinfTypeDefaultSWW.Name = "tabPageReinfTypeDefaultSWW";
            this.tabPageReinfTypeDefaultSWW.UseVisualStyleBackColor = true;
            // 
            // panelReinfTypeDefaultSWW
            // 
            this.panelReinfTypeDefaultSWW.Controls.Add(this.userControlDefaultReinfTypesSWW);
            resources.ApplyResources(this.panelReinfTypeDefaultSWW, "panelReinfTypeDefaultSWW");
            this.panelReinfTypeDefaultSWW.Name = "panelReinfTypeDefaultSWW";
            // 
            // tabPageDBWGeneral
            // 
            this.tabPageDBWGeneral.Controls.Add(this.panelDBWGeneral);
            resources.ApplyResources(this.tabPageDBWGeneral, "tabPageDBWGeneral");
            this.tabPageDBWGeneral.Name = "tabPageDBWGeneral";
            this.tabPageDBWGeneral.UseVisualStyleBackColor = true;
            // 
            // panelDBWGeneral
            // 
            this.panelDBWGeneral.Controls.Add(this.userControlDBWPositioningPT);
            resources.ApplyResources(this.panelDBWGeneral, "panelDBWGeneral");
            this.panelDBWGeneral.Name = "panelDBWGeneral";
            // 
            // tabPageElementDBW
            // 
            this.tabPageElementDBW.Controls.Add(this.panelDBWElement);
            resources.ApplyResources(this.tabPageElementDBW, "tabPageElementDBW");
            this.tabPageElementDBW.Name = "tabPageElementDBW";
            this.tabPageElementDBW.UseVisualStyleBackColor = true;
            // 
            // panelDBWElement
            // 
            this.panelDBWElement.Controls.Add(this.userControlLiftersDBW);
            resources.ApplyResources(this.panelDBWElement, "panelDBWElement");
            this.panelDBWElement.Name = "panelDBWElement";
            // 
            // tabPageDBWSplitting
            // 
            this.tabPageDBWSplitting.Controls.Add(this.panelDBWSplitting);
            resources.ApplyResources(this.tabPageDBWSplitting, "tabPageDBWSplitting");
            this.tabPageDBWSplitting.Name = "tabPageDBWSplitting";
            this.tabPageDBWSplitting.UseVisualStyleBackColor = true;
            // 
            // panelDBWSplitting
            // 
            this.panelDBWSplitting.Controls.Add(this.itUserControlSplittingWallDB);
            resources.ApplyResources(this.panelDBWSplitting, "panelDBWSplitting");
            this.panelDBWSplitting.Name = "panelDBWSplitting";
            // 
            // tabPageDBWShopDrawing
            // 
            this.tabPageDBWShopDrawing.Controls.Add(this.panelDBWShopDrawing);
            resources.ApplyResources(this.tabPageDBWShopDrawing, "tabPageDBWShopDrawing");
            this.tabPageDBWShopDrawing.Name = "tabPageDBWShopDrawing";
            this.tabPageDBWShopDrawing.UseVisualStyleBackColor = true;
            // 
            // panelDBWShopDrawing
            // 
            this.panelDBWShopDrawing.Controls.Add(this.userControlDBWShopDrawing);
            resources.ApplyResources(this.panelDBWShopDrawing, "panelDBWShopDrawing");
            this.panelDBWShopDrawing.Name = "panelDBWShopDrawing";
            // 
            // tabPageDBWReinforcementTypes
            // 
            this.tabPageDBWReinforcementTypes.Controls.Add(this.panelDBWReinforcementTypes);
            resources.ApplyResources(this.tabPageDBWReinforcementTypes, "tabPageDBWReinforcementTypes");
            this.tabPageDBWReinforcementTypes.Name = "tabPageDBWReinforcementTypes";
            this.tabPageDBWReinforcementTypes.UseVisualStyleBackColor = true;
            // 
            // panelDBWReinforcementTypes
            // 
            this.panelDBWReinforcementTypes.Controls.Add(this.userControlReinfTypesDBW);
            resources.ApplyResources(this.panelDBWReinforcementTypes, "panelDBWReinforcementTypes");
            this.panelDBWReinforcementTypes.Name = "panelDBWReinforcementTypes";
            // 
            // tabPageReinfTypeDefaultDBW
            // 
            this.tabPageReinfTypeDefaultDBW.Controls.Add(this.panelReinfTypeDefaultDBW);
            resources.ApplyResources(this.tabPageReinfTypeDefaultDBW, "tabPageReinfTypeDefaultDBW");
            this.tabPageReinfTypeDefaultDBW.Name = "tabPageReinfTypeDefaultDBW";
            this.tabPageReinfTypeDefaultDBW.UseVisualStyleBackColor = true;
            // 
            // panelReinfTypeDefaultDBW
            // 
            this.panelReinfTypeDefaultDBW.Controls.Add(this.userControlDefaultReinfTypesDBW);
            resources.ApplyResources(this.panelReinfTypeDefaultDBW, "panelReinfTypeDefaultDBW");
            this.panelReinfTypeDefaultDBW.Name = "panelReinfTypeDefaultDBW";
            // 
            // tabPageBuiltInPartsAnnotation
            // 
            this.tabPageBuiltInPartsAnnotation.Controls.Add(this.panelBuiltInPartsAnnotation);
            resources.ApplyResources(this.tabPageBuiltInPartsAnnotation, "tabPageBuiltInPartsAnnotation");
            this.tabPageBuiltInPartsAnnotation.Name = "tabPageBuiltInPartsAnnotation";
            this.tabPageBuiltInPartsAnnotation.UseVisualStyleBackColor = true;
            // 
            // panelBuiltInPartsAnnotation
            // 
            this.panelBuiltInPartsAnnotation.Controls.Add(this.grpBoxPositionSideParameter);
            this.panelBuiltInPartsAnnotation.Controls.Add(this.grpBoxShellParameter);
            this.panelBuiltInPartsAnnotation.Controls.Add(this.userControlBuiltInPartsAnnotations);
            resources.ApplyResources(this.panelBuiltInPartsAnnotation, "panelBuiltInPartsAnnotation");
            this.panelBuiltInPartsAnnotation.Name = "panelBuiltInPartsAnnotation";
            // 
            // grpBoxPositionSideParameter
            // 
            this.grpBoxPositionSideParameter.Controls.Add(this.lblParamTextFarFace);
            this.grpBoxPositionSideParameter.Controls.Add(this.lblParamTextNearFace);
            resources.ApplyResources(this.grpBoxPositionSideParameter, "grpBoxPositionSideParameter");
            this.grpBoxPositionSideParameter.Name = "grpBoxPositionSideParameter";
            this.grpBoxPositionSideParameter.TabStop = false;
            // 
            // grpBoxShellParameter
            // 
            this.grpBoxShellParameter.Controls.Add(this.lblParamTextSecondShell);
            this.grpBoxShellParameter.Controls.Add(this.lblParamTextFirstShell);
            resources.ApplyResources(this.grpBoxShellParameter, "grpBoxShellParameter");
            this.grpBoxShellParameter.Name = "grpBoxShellParameter";
            this.grpBoxShellParameter.TabStop = false;
            // 
            // tabPageGCPBeamShopDrawing
            // 
            this.tabPageGCPBeamShopDrawing.Controls.Add(this.panelGCPBeamShopDrawing);
            resources.ApplyResources(this.tabPageGCPBeamShopDrawing, "tabPageGCPBeamShopDrawing");
            this.tabPageGCPBeamShopDrawing.Name = "tabPageGCPBeamShopDrawing";
            this.tabPageGCPBeamShopDrawing.UseVisualStyleBackColor = true;
            // 
            // panelGCPBeamShopDrawing
            // 
            this.panelGCPBeamShopDrawing.Controls.Add(this.userControlGCPBeamShopDrawing);
            resources.ApplyResources(this.panelGCPBeamShopDrawing, "panelGCPBeamShopDrawing");
            this.panelGCPBeamShopDrawing.Name = "panelGCPBeamShopDrawing";
            // 
            // tabPafeGCPColumnShopDrawing
            // 
            this.tabPafeGCPColumnShopDrawing.Controls.Add(this.panelGCPColumnShopDrawing);
            resources.ApplyResources(this.tabPafeGCPColumnShopDrawing, "tabPafeGCPColumnShopDrawing");
            this.tabPafeGCPColumnShopDrawing.Name = "tabPafeGCPColumnShopDrawing";
            this.tabPafeGCPColumnShopDrawing.UseVisualStyleBackColor = true;
            // 
            // panelGCPColumnShopDrawing
            // 
            this.panelGCPColumnShopDrawing.Controls.Add(this.userControlGCPColumnShopDrawing);
            resources.ApplyResources(this.panelGCPColumnShopDrawing, "panelGCPColumnShopDrawing");
            this.panelGCPColumnShopDrawing.Name = "panelGCPColumnShopDrawing";
            // 
            // tabPageGCPOtherShopDrawing
            // 
            this.tabPageGCPOtherShopDrawing.Controls.Add(this.panelGCPOtherShopDrawing);
            resources.ApplyResources(this.tabPageGCPOtherShopDrawing, "tabPageGCPOtherShopDrawing");
            this.tabPageGCPOtherShopDrawing.Name = "tabPageGCPOtherShopDrawing";
            this.tabPageGCPOtherShopDrawing.UseVisualStyleBackColor = true;
            // 
            // panelGCPOtherShopDrawing
            // 
            this.panelGCPOtherShopDrawing.Controls.Add(this.userControlGCPOtherShopDrawing);
            resources.ApplyResources(this.panelGCPOtherShopDrawing, "panelGCPOtherShopDrawing");
            this.panelGCPOtherShopDrawing.Name = "panelGCPOtherShopDrawing";
            // 
            // tabPageBuiltInPartsDimensioning
            // 
            this.tabPageBuiltInPartsDimensioning.Controls.Add(this.panelBuiltInPartsDimensioning);
            resources.ApplyResources(this.tabPageBuiltInPartsDimensioning, "tabPageBuiltInPartsDimensioning");
            this.tabPageBuiltInPartsDimensioning.Name = "tabPageBuiltInPartsDimensioning";
            this.tabPageBuiltInPartsDimensioning.UseVisualStyleBackColor = true;
            // 
            // panelBuiltInPartsDimensioning
            // 
            this.panelBuiltInPartsDimensioning.Controls.Add(this.userControlBuiltInPartsDimensioning);
            resources.ApplyResources(this.panelBuiltInPartsDimensioning, "panelBuiltInPartsDimensioning");
            this.panelBuiltInPartsDimensioning.Name = "panelBuiltInPartsDimensioning";
            // 
            // tabPageUnitechnik52
            // 
            this.tabPageUnitechnik52.Controls.Add(this.panelUnitechnik52);
            resources.ApplyResources(this.tabPageUnitechnik52, "tabPageUnitechnik52");
            this.tabPageUnitechnik52.Name = "tabPageUnitechnik52";
            this.tabPageUnitechnik52.UseVisualStyleBackColor = true;
            // 
            // panelUnitechnik52
            // 
            this.panelUnitechnik52.Controls.Add(this.userControlUnitechnik52);
            resources.ApplyResources(this.panelUnitechnik52, "panelUnitechnik52");
            this.panelUnitechnik52.Name = "panelUnitechnik52";
            // 
            // tabPageUnitechnik60
            // 
            this.tabPageUnitechnik60.Controls.Add(this.panelUnitechnik60);
            resources.ApplyResources(this.tabPageUnitechnik60, "tabPageUnitechnik60");
            this.tabPageUnitechnik60.Name = "tabPageUnitechnik60";
            this.tabPageUnitechnik60.UseVisualStyleBackColor = true;
            // 
            // panelUnitechnik60
            // 
            this.panelUnitechnik60.Controls.Add(this.userControlUnitechnik60);
            resources.ApplyResources(this.panelUnitechnik60, "panelUnitechnik60");
            this.panelUnitechnik60.Name = "panelUnitechnik60";
            // 
            // tabPagePXML
            // 
            this.tabPagePXML.Controls.Add(this.panelPXML);
            resources.ApplyResources(this.tabPagePXML, "tabPagePXML");
            this.tabPagePXML.Name = "tabPagePXML";
            this.tabPagePXML.UseVisualStyleBackColor = true;
            // 
            // panelPXML
            // 
            this.panelPXML.Controls.Add(this.userControlPXML);
            resources.ApplyResources(this.panelPXML, "panelPXML");
            this.panelPXML.Name = "panelPXML";
            // 
            // tabPageUXML
            // 
            this.tabPageUXML.Controls.Add(this.panelUXML);
            resources.ApplyResources(this.tabPageUXML, "tabPageUXML");
            this.tabPageUXML.Name = "tabPageUXML";
            this.tabPageUXML.UseVisualStyleBackColor = true;
            // 
            // panelUXML
            // 
            this.panelUXML.Controls.Add(this.userControlUXML);
            resources.ApplyResources(this.panelUXML, "panelUXML");
            this.panelUXML.Name = "panelUXML";
            // 
            // toolStripMenuDelete
            // 
            this.toolStripMenuDelete.Name = "toolStripMenuDelete";
            resources.ApplyResources(this.toolStripMenuDelete, "toolStripMenuDelete");
            // 
            // toolStripMenuCopy
            // 
            this.toolStripMenuCopy.Name = "toolStripMenuCopy";
            resources.ApplyResources(this.toolStripMenuCopy, "toolStripMenuCopy");
            // 
            // userControlPositioningSlab
            // 
            resources.ApplyResources(this.userControlPositioningSlab, "userControlPositioningSlab");
            this.userControlPositioningSlab.myName = "Slab";
            this.userControlPositioningSlab.Name = "userControlPositioningSlab";
            this.userControlPositioningSlab.projektdatenAnzeige = false;
            // 
            // userControlHCSPositioningPT
            // 
            this.userControlHCSPositioningPT.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.userControlHCSPositioningPT.ErrorForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.userControlHCSPositioningPT, "userControlHCSPositioningPT");
            this.userControlHCSPositioningPT.Name = "userControlHCSPositioningPT";
            // 
            // userControlSplittingSlabHC
            // 
            this.userControlSplittingSlabHC.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.userControlSplittingSlabHC.ErrorForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.userControlSplittingSlabHC, "userControlSplittingSlabHC");
            this.userControlSplittingSlabHC.Name = "userControlSplittingSlabHC";
            // 
            // userControlHCSShopDrawing
            // 
            this.userControlHCSShopDrawing.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.userControlHCSShopDrawing.ErrorForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.userControlHCSShopDrawing, "userControlHCSShopDrawing");
            this.userControlHCSShopDrawing.Name = "userControlHCSShopDrawing";
            // 
            // userControlSDSPositioningPT
            // 
            this.userControlSDSPositioningPT.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.userControlSDSPositioningPT.ErrorForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.userControlSDSPositioningPT, "userControlSDSPositioningPT");
            this.userControlSDSPositioningPT.Name = "userControlSDSPositioningPT";
            // 
            // userControlLiftersSDS
            // 
            this.userControlLiftersSDS.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.userControlLiftersSDS.ErrorForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.userControlLiftersSDS, "userControlLiftersSDS");
            this.userControlLiftersSDS.Name = "userControlLiftersSDS";
            // 
            // itUserControlSplittingSlabSD
            // 
            this.itUserControlSplittingSlabSD.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.itUserControlSplittingSlabSD.ErrorForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.itUserControlSplittingSlabSD, "itUserControlSplittingSlabSD");
            this.itUserControlSplittingSlabSD.Name = "itUserControlSplittingSlabSD";
            // 
            // userControlSDSShopDrawing
            // 
            this.userControlSDSShopDrawing.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.userControlSDSShopDrawing.ErrorForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.userControlSDSShopDrawing, "userControlSDSShopDrawing");
            this.userControlSDSShopDrawing.Name = "userControlSDSShopDrawing";
            // 
            // userControlReinfTypeAreaSDS
            // 
            this.userControlReinfTypeAreaSDS.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.userControlReinfTypeAreaSDS.ErrorForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.userControlReinfTypeAreaSDS, "userControlReinfTypeAreaSDS");
            this.userControlReinfTypeAreaSDS.Name = "userControlReinfTypeAreaSDS";
            // 
            // userControlGDSPositioningPT
            // 
            this.userControlGDSPositioningPT.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.userControlGDSPositioningPT.ErrorForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.userControlGDSPositioningPT, "userControlGDSPositioningPT");
            this.userControlGDSPositioningPT.Name = "userControlGDSPositioningPT";
            // 
            // itUserControlSplittingSlabGD
            // 
            this.itUserControlSplittingSlabGD.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.itUserControlSplittingSlabGD.ErrorForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.itUserControlSplittingSlabGD, "itUserControlSplittingSlabGD");
            this.itUserControlSplittingSlabGD.Name = "itUserControlSplittingSlabGD";
            // 
            // userControlReinfTypesAreaGDS
            // 
            this.userControlReinfTypesAreaGDS.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.userControlReinfTypesAreaGDS.ErrorForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.userControlReinfTypesAreaGDS, "userControlReinfTypesAreaGDS");
            this.userControlReinfTypesAreaGDS.Name = "userControlReinfTypesAreaGDS";
            // 
            // userControlGDSShopDrawing
            // 
            this.userControlGDSShopDrawing.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.userControlGDSShopDrawing.ErrorForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.userControlGDSShopDrawing, "userControlGDSShopDrawing");
            this.userControlGDSShopDrawing.Name = "userControlGDSShopDrawing";
            // 
            // userControlPositioningWall
            // 
            resources.ApplyResources(this.userControlPositioningWall, "userControlPositioningWall");
            this.userControlPositioningWall.myName = "Wall";
            this.userControlPositioningWall.Name = "userControlPositioningWall";
            this.userControlPositioningWall.projektdatenAnzeige = false;
            // 
            // userControlSDWPositioningPT
            // 
            this.userControlSDWPositioningPT.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.userControlSDWPositioningPT.ErrorForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.userControlSDWPositioningPT, "userControlSDWPositioningPT");
            this.userControlSDWPositioningPT.Name = "userControlSDWPositioningPT";
            // 
            // userControlConnectionsSDW
            // 
            resources.ApplyResources(this.userControlConnectionsSDW, "userControlConnectionsSDW");
            this.userControlConnectionsSDW.Name = "userControlConnectionsSDW";
            // 
            // userControlLiftersSDW
            // 
            this.userControlLiftersSDW.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.userControlLiftersSDW.ErrorForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.userControlLiftersSDW, "userControlLiftersSDW");
            this.userControlLiftersSDW.Name = "userControlLiftersSDW";
            // 
            // itUserControlSplittingWallSD
            // 
            this.itUserControlSplittingWallSD.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.itUserControlSplittingWallSD.ErrorForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.itUserControlSplittingWallSD, "itUserControlSplittingWallSD");
            this.itUserControlSplittingWallSD.Name = "itUserControlSplittingWallSD";
            // 
            // userControlSDWShopDrawing
            // 
            this.userControlSDWShopDrawing.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.userControlSDWShopDrawing.ErrorForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.userControlSDWShopDrawing, "userControlSDWShopDrawing");
            this.userControlSDWShopDrawing.Name = "userControlSDWShopDrawing";
            // 
            // userControlReinfTypesSDW
            // 
            resources.ApplyResources(this.userControlReinfTypesSDW, "userControlReinfTypesSDW");
            this.userControlReinfTypesSDW.Name = "userControlReinfTypesSDW";
            // 
            // userControlDefaultReinfTypesSDW
            // 
            this.userControlDefaultReinfTypesSDW.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.userControlDefaultReinfTypesSDW.ErrorForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.userControlDefaultReinfTypesSDW, "userControlDefaultReinfTypesSDW");
            this.userControlDefaultReinfTypesSDW.Name = "userControlDefaultReinfTypesSDW";
            // 
            // userControlSWWPositioningPT
            // 
            this.userControlSWWPositioningPT.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.userControlSWWPositioningPT.ErrorForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.userControlSWWPositioningPT, "userControlSWWPositioningPT");
            this.userControlSWWPositioningPT.Name = "userControlSWWPositioningPT";
            // 
            // userControlConnectionsSWW
            // 
            resources.ApplyResources(this.userControlConnectionsSWW, "userControlConnectionsSWW");
            this.userControlConnectionsSWW.Name = "userControlConnectionsSWW";
            // 
            // userControlLiftersSWW
            // 
            this.userControlLiftersSWW.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.userControlLiftersSWW.ErrorForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.userControlLiftersSWW, "userControlLiftersSWW");
            this.userControlLiftersSWW.Name = "userControlLiftersSWW";
            // 
            // itUserControlSplittingWallSW
            // 
            this.itUserControlSplittingWallSW.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.itUserControlSplittingWallSW.ErrorForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.itUserControlSplittingWallSW, "itUserControlSplittingWallSW");
            this.itUserControlSplittingWallSW.Name = "itUserControlSplittingWallSW";
            // 
            // userControlSWWShopDrawing
            // 
            this.userControlSWWShopDrawing.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.userControlSWWShopDrawing.ErrorForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.userControlSWWShopDrawing, "userControlSWWShopDrawing");
            this.userControlSWWShopDrawing.Name = "userControlSWWShopDrawing";
            // 
            // userControlReinfTypesSWW
            // 
            resources.ApplyResources(this.userControlReinfTypesSWW, "userControlReinfTypesSWW");
            this.userControlReinfTypesSWW.Name = "userControlReinfTypesSWW";
            // 
            // userControlDefaultReinfTypesSWW
            // 
            this.userControlDefaultReinfTypesSWW.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.userControlDefaultReinfTypesSWW.ErrorForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.userControlDefaultReinfTypesSWW, "userControlDefaultReinfTypesSWW");
            this.userControlDefaultReinfTypesSWW.Name = "userControlDefaultReinfTypesSWW";
            // 
            // userControlDBWPositioningPT
            // 
            this.userControlDBWPositioningPT.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.userControlDBWPositioningPT.ErrorForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.userControlDBWPositioningPT, "userControlDBWPositioningPT");
            this.userControlDBWPositioningPT.Name = "userControlDBWPositioningPT";
            // 
            // userControlLiftersDBW
            // 
            this.userControlLiftersDBW.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.userControlLiftersDBW.ErrorForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.userControlLiftersDBW, "userControlLiftersDBW");
            this.userControlLiftersDBW.Name = "userControlLiftersDBW";
            this.userControlLiftersDBW.showMinDistanceBracingGirder = true;
            // 
            // itUserControlSplittingWallDB
            // 
            this.itUserControlSplittingWallDB.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.itUserControlSplittingWallDB.ErrorForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.itUserControlSplittingWallDB, "itUserControlSplittingWallDB");
            this.itUserControlSplittingWallDB.Name = "itUserControlSplittingWallDB";
            // 
            // userControlDBWShopDrawing
            // 
            this.userControlDBWShopDrawing.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.userControlDBWShopDrawing.ErrorForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.userControlDBWShopDrawing, "userControlDBWShopDrawing");
            this.userControlDBWShopDrawing.Name = "userControlDBWShopDrawing";
            // 
            // userControlReinfTypesDBW
            // 
            resources.ApplyResources(this.userControlReinfTypesDBW, "userControlReinfTypesDBW");
            this.userControlReinfTypesDBW.Name = "userControlReinfTypesDBW";
            // 
            // userControlDefaultReinfTypesDBW
            // 
            this.userControlDefaultReinfTypesDBW.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.userControlDefaultReinfTypesDBW.ErrorForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.userControlDefaultReinfTypesDBW, "userControlDefaultReinfTypesDBW");
            this.userControlDefaultReinfTypesDBW.Name = "userControlDefaultReinfTypesDBW";
            // 
            // lblParamTextFarFace
            // 
            resources.ApplyResources(this.lblParamTextFarFace, "lblParamTextFarFace");
            this.lblParamTextFarFace._ValueUnitType = UiValidator.UiUnitType.UT_Length;
            this.lblParamTextFarFace.EnabledTextBox = true;
            this.lblParamTextFarFace.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.lblParamTextFarFace.ErrorForeColor = System.Drawing.Color.Black;
            this.lblParamTextFarFace.Label = "FarFace";
            this.lblParamTextFarFace.MaxLength = 32767;
            this.lblParamTextFarFace.Name = "lblParamTextFarFace";
            this.lblParamTextFarFace.NameTextBox = "textBoxToValidate";
            this.lblParamTextFarFace.TextBoxSize = 27;
            this.lblParamTextFarFace.VisibleTextBox = false;
            // 
            // lblParamTextNearFace
            // 
            resources.ApplyResources(this.lblParamTextNearFace, "lblParamTextNearFace");
            this.lblParamTextNearFace._ValueUnitType = UiValidator.UiUnitType.UT_Length;
            this.lblParamTextNearFace.EnabledTextBox = true;
            this.lblParamTextNearFace.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.lblParamTextNearFace.ErrorForeColor = System.Drawing.Color.Black;
            this.lblParamTextNearFace.Label = "Near Face";
            this.lblParamTextNearFace.MaxLength = 32767;
            this.lblParamTextNearFace.Name = "lblParamTextNearFace";
            this.lblParamTextNearFace.NameTextBox = "textBoxToValidate";
            this.lblParamTextNearFace.TextBoxSize = 27;
            this.lblParamTextNearFace.VisibleTextBox = false;
            // 
            // lblParamTextSecondShell
            // 
            resources.ApplyResources(this.lblParamTextSecondShell, "lblParamTextSecondShell");
            this.lblParamTextSecondShell._ValueUnitType = UiValidator.UiUnitType.UT_Length;
            this.lblParamTextSecondShell.EnabledTextBox = true;
            this.lblParamTextSecondShell.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.lblParamTextSecondShell.ErrorForeColor = System.Drawing.Color.Black;
            this.lblParamTextSecondShell.Label = "2nd Shell";
            this.lblParamTextSecondShell.MaxLength = 32767;
            this.lblParamTextSecondShell.Name = "lblParamTextSecondShell";
            this.lblParamTextSecondShell.NameTextBox = "textBoxToValidate";
            this.lblParamTextSecondShell.TextBoxSize = 27;
            this.lblParamTextSecondShell.VisibleTextBox = false;
            // 
            // lblParamTextFirstShell
            // 
            resources.ApplyResources(this.lblParamTextFirstShell, "lblParamTextFirstShell");
            this.lblParamTextFirstShell._ValueUnitType = UiValidator.UiUnitType.UT_Length;
            this.lblParamTextFirstShell.EnabledTextBox = true;
            this.lblParamTextFirstShell.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.lblParamTextFirstShell.ErrorForeColor = System.Drawing.Color.Black;
            this.lblParamTextFirstShell.Label = "1st Shell";
            this.lblParamTextFirstShell.MaxLength = 32767;
            this.lblParamTextFirstShell.Name = "lblParamTextFirstShell";
            this.lblParamTextFirstShell.NameTextBox = "textBoxToValidate";
            this.lblParamTextFirstShell.TextBoxSize = 27;
            this.lblParamTextFirstShell.VisibleTextBox = false;
            // 
            // userControlBuiltInPartsAnnotations
            // 
            resources.ApplyResources(this.userControlBuiltInPartsAnnotations, "userControlBuiltInPartsAnnotations");
            this.userControlBuiltInPartsAnnotations.Name = "userControlBuiltInPartsAnnotations";
            // 
            // userControlGCPBeamShopDrawing
            // 
            this.userControlGCPBeamShopDrawing.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.userControlGCPBeamShopDrawing.ErrorForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.userControlGCPBeamShopDrawing, "userControlGCPBeamShopDrawing");
            this.userControlGCPBeamShopDrawing.Name = "userControlGCPBeamShopDrawing";
            // 
            // userControlGCPColumnShopDrawing
            // 
            this.userControlGCPColumnShopDrawing.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.userControlGCPColumnShopDrawing.ErrorForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.userControlGCPColumnShopDrawing, "userControlGCPColumnShopDrawing");
            this.userControlGCPColumnShopDrawing.Name = "userControlGCPColumnShopDrawing";
            // 
            // userControlGCPOtherShopDrawing
            // 
            this.userControlGCPOtherShopDrawing.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.userControlGCPOtherShopDrawing.ErrorForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.userControlGCPOtherShopDrawing, "userControlGCPOtherShopDrawing");
            this.userControlGCPOtherShopDrawing.Name = "userControlGCPOtherShopDrawing";
            // 
            // userControlBuiltInPartsDimensioning
            // 
            resources.ApplyResources(this.userControlBuiltInPartsDimensioning, "userControlBuiltInPartsDimensioning");
            this.userControlBuiltInPartsDimensioning.Name = "userControlBuiltInPartsDimensioning";
            // 
            // userControlUnitechnik52
            // 
            this.userControlUnitechnik52.IsUnitechnik6 = false;
            resources.ApplyResources(this.userControlUnitechnik52, "userControlUnitechnik52");
            this.userControlUnitechnik52.Name = "userControlUnitechnik52";
            // 
            // userControlUnitechnik60
            // 
            this.userControlUnitechnik60.IsUnitechnik6 = true;
            resources.ApplyResources(this.userControlUnitechnik60, "userControlUnitechnik60");
            this.userControlUnitechnik60.Name = "userControlUnitechnik60";
            // 
            // userControlPXML
            // 
            resources.ApplyResources(this.userControlPXML, "userControlPXML");
            this.userControlPXML.Name = "userControlPXML";
            // 
            // userControlUXML
            // 
            this.userControlUXML.IsUnitechnik6 = true;
            resources.ApplyResources(this.userControlUXML, "userControlUXML");
            this.userControlUXML.Name = "userControlUXML";
            // 
            // ItDlgConfig
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cmdCancel;
            this.Controls.Add(this.splitVertical);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ItDlgConfig";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ItDlgConfig_FormClosed);
            this.Load += new System.EventHandler(this.ItDlgConfig_Load);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.ItDlgConfig_HelpRequested);
            this.splitVertical.Panel1.ResumeLayout(false);
            this.splitVertical.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitVertical)).EndInit();
            this.splitVertical.ResumeLayout(false);
            this.panelTreeView.ResumeLayout(false);
            this.panelButtonsLeft.ResumeLayout(false);
            this.panelButtonsLeft.PerformLayout();
            this.panelButtons.ResumeLayout(false);
            this.panelButtons.PerformLayout();
            this.panelMain.ResumeLayout(false);
            this.tabConcrete.ResumeLayout(false);
            this.tabPageGeneralSlab.ResumeLayout(false);
            this.panelGeneralSlab.ResumeLayout(false);
            this.grpPositioningSlab.ResumeLayout(false);
            this.tabPageHCSGeneral.ResumeLayout(false);
            this.panelHCSGeneral.ResumeLayout(false);
            this.tabPageElementHCS.ResumeLayout(false);
            this.tabPageSplittingHCS.ResumeLayout(false);
            this.panelHCSSplitting.ResumeLayout(false);
            this.panelHCSSplitting.PerformLayout();
            this.tabPageShopDrawingHCS.ResumeLayout(false);
            this.panelShopDrawingHCS.ResumeLayout(false);
            this.panelShopDrawingHCS.PerformLayout();
            this.tabPageSDSGeneral.ResumeLayout(false);
            this.panelSDSGeneral.ResumeLayout(false);
            this.tabPageSDSElement.ResumeLayout(false);
            this.panelSDSElement.ResumeLayout(false);
            this.panelSDSElement.PerformLayout();
            this.tabPageSDSSplitting.ResumeLayout(false);
            this.panelSDSSplitting.ResumeLayout(false);
            this.tabPageSDSShopDrawing.ResumeLayout(false);
            this.panelSDSShopDrawing.ResumeLayout(false);
            this.panelSDSShopDrawing.PerformLayout();
            this.tabPageSDSReinforcementTypes.ResumeLayout(false);
            this.panelSDSReinforcementTypes.ResumeLayout(false);
            this.panelSDSReinforcementTypes.PerformLayout();
            this.tabPageGDSGeneral.ResumeLayout(false);
            this.panelGDSGeneral.ResumeLayout(false);
            this.tabPageGDSElement.ResumeLayout(false);
            this.tabPageGDSSplitting.ResumeLayout(false);
            this.panelGDSSplitting.ResumeLayout(false);
            this.tabPageGDSReinforcementTypes.ResumeLayout(false);
            this.panelGDSReinforcementTypes.ResumeLayout(false);
            this.panelGDSReinforcementTypes.PerformLayout();
            this.tabPageGDSShopDrawing.ResumeLayout(false);
            this.panelGDSShopDrawing.ResumeLayout(false);
            this.panelGDSShopDrawing.PerformLayout();
            this.tabPageGeneralWall.ResumeLayout(false);
            this.panelGeneralWall.ResumeLayout(false);
            this.grpPositioningWall.ResumeLayout(false);
            this.tabPageSDWGeneral.ResumeLayout(false);
            this.panelSDWGeneral.ResumeLayout(false);
            this.tabPageElementSDW.ResumeLayout(false);
            this.panelSDWElement.ResumeLayout(false);
            this.panelSDWElement.PerformLayout();
            this.tabPageSplittingSDW.ResumeLayout(false);
            this.panelSDWSplitting.ResumeLayout(false);
            this.tabPageShopDrawingSDW.ResumeLayout(false);
            this.panelShopDrawingSDW.ResumeLayout(false);
            this.panelShopDrawingSDW.PerformLayout();
            this.tabPageSDWReinforcementTypes.ResumeLayout(false);
            this.panelSDWReinforcementTypes.ResumeLayout(false);
            this.tabPageReinfTypeDefaultSDW.ResumeLayout(false);
            this.panelReinfTypeDefaultSDW.ResumeLayout(false);
            this.tabPageSWWGeneral.ResumeLayout(false);
            this.panelSWWGeneral.ResumeLayout(false);
            this.tabPageElementSWW.ResumeLayout(false);
            this.panelSWWElement.ResumeLayout(false);
            this.panelSWWElement.PerformLayout();
            this.tabPageSWWSplitting.ResumeLayout(false);
            this.panelSWWSplitting.ResumeLayout(false);
            this.tabPageSWWShopDrawing.ResumeLayout(false);
            this.panelSWWShopDrawing.ResumeLayout(false);
            this.panelSWWShopDrawing.PerformLayout();
            this.tabPageSWWReinforcementTypes.ResumeLayout(false);
            this.panelSWWReinforcementTypes.ResumeLayout(false);
            this.tabPageReinfTypeDefaultSWW.ResumeLayout(false);
            this.panelReinfTypeDefaultSWW.ResumeLayout(false);
            this.tabPageDBWGeneral.ResumeLayout(false);
            this.panelDBWGeneral.ResumeLayout(false);
            this.tabPageElementDBW.ResumeLayout(false);
            this.panelDBWElement.ResumeLayout(false);
            this.panelDBWElement.PerformLayout();
            this.tabPageDBWSplitting.ResumeLayout(false);
            this.panelDBWSplitting.ResumeLayout(false);
            this.tabPageDBWShopDrawing.ResumeLayout(false);
            this.panelDBWShopDrawing.ResumeLayout(false);
            this.panelDBWShopDrawing.PerformLayout();
            this.tabPageDBWReinforcementTypes.ResumeLayout(false);
            this.panelDBWReinforcementTypes.ResumeLayout(false);
            this.tabPageReinfTypeDefaultDBW.ResumeLayout(false);
            this.panelReinfTypeDefaultDBW.ResumeLayout(false);
            this.tabPageBuiltInPartsAnnotation.ResumeLayout(false);
            this.panelBuiltInPartsAnnotation.ResumeLayout(false);
            this.grpBoxPositionSideParameter.ResumeLayout(false);
            this.grpBoxShellParameter.ResumeLayout(false);
            this.tabPageGCPBeamShopDrawing.ResumeLayout(false);
            this.panelGCPBeamShopDrawing.ResumeLayout(false);
            this.tabPafeGCPColumnShopDrawing.ResumeLayout(false);
            this.panelGCPColumnShopDrawing.ResumeLayout(false);
            this.tabPageGCPOtherShopDrawing.ResumeLayout(false);
            this.panelGCPOtherShopDrawing.ResumeLayout(false);
            this.tabPageBuiltInPartsDimensioning.ResumeLayout(false);
            this.panelBuiltInPartsDimensioning.ResumeLayout(false);
            this.tabPageUnitechnik52.ResumeLayout(false);
            this.panelUnitechnik52.ResumeLayout(false);
            this.tabPageUnitechnik60.ResumeLayout(false);
            this.panelUnitechnik60.ResumeLayout(false);
            this.tabPagePXML.ResumeLayout(false);
            this.panelPXML.ResumeLayout(false);
            this.tabPageUXML.ResumeLayout(false);
            this.panelUXML.ResumeLayout(false);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
        private System.Windows.Forms.Panel panelMain;
        private System.Windows.Forms.TabControl tabConcrete;
        private System.Windows.Forms.TabPage tabPageElementHCS;
        private System.Windows.Forms.Panel panelHCS;
        private System.Windows.Forms.TabPage tabPageElementSDW;
        private System.Windows.Forms.Panel panelSDWElement;
        private System.Windows.Forms.TabPage tabPageShopDrawingHCS;
        private System.Windows.Forms.Panel panelShopDrawingHCS;
        private System.Windows.Forms.TabPage tabPageSplittingHCS;
        private System.Windows.Forms.TabPage tabPageSplittingSDW;
        private System.Windows.Forms.Panel panelHCSSplitting;
        private System.Windows.Forms.TabPage tabPageShopDrawingSDW;
        private System.Windows.Forms.Panel panelShopDrawingSDW;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuDelete;
        private System.Windows.Forms.TabPage tabPageSDWReinforcementTypes;
        private System.Windows.Forms.Panel panelSDWReinforcementTypes;
        private System.Windows.Forms.TabPage tabPageReinfTypeDefaultSDW;
        private System.Windows.Forms.Panel panelReinfTypeDefaultSDW;
        private ItUserControlDefaultReinfTypes userControlDefaultReinfTypesSDW;
        private System.Windows.Forms.SplitContainer splitVertical;
        private System.Windows.Forms.Panel panelSDWSplitting;
        private System.Windows.Forms.TabPage tabPageSWWReinforcementTypes;
        private System.Windows.Forms.Panel panelSWWReinforcementTypes;
        private ItUserControlReinfTypes userControlReinfTypesSWW;
        private ItUserControlReinfTypes userControlReinfTypesSDW;
        private System.Windows.Forms.TabPage tabPageReinfTypeDefaultSWW;
        private System.Windows.Forms.Panel panelReinfTypeDefaultSWW;
        private ItUserControlDefaultReinfTypes userControlDefaultReinfTypesSWW;
        private System.Windows.Forms.TabPage tabPageSWWShopDrawing;
        private System.Windows.Forms.Panel panelSWWShopDrawing;
        private System.Windows.Forms.TabPage tabPageElementSWW;
        private System.Windows.Forms.TabPage tabPageSWWSplitting;
        private System.Windows.Forms.Panel panelSWWSplitting;
        private System.Windows.Forms.Panel panelSWWElement;
        private ItUserControlLifters userControlLiftersSDW;
        private ItUserControlLifters userControlLiftersSWW;
        private ItUserControlConnections userControlConnectionsSDW;
        private ItUserControlConnections userControlConnectionsSWW;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuCopy;
        private System.Windows.Forms.TabPage tabPageSDSElement;
        private System.Windows.Forms.TabPage tabPageSDSSplitting;
        private System.Windows.Forms.TabPage tabPageSDSShopDrawing;
        private System.Windows.Forms.Panel panelSDSElement;
        private System.Windows.Forms.Panel panelSDSSplitting;
        private System.Windows.Forms.Panel panelSDSShopDrawing;
        private System.Windows.Forms.TabPage tabPageSDSReinforcementTypes;
        private System.Windows.Forms.Panel panelSDSReinforcementTypes;
        private ItUserControlReinfType userControlReinfTypeAreaSDS;
        private System.Windows.Forms.Label lblAreaReinfSDS;
        private ItUserControlShopDrawing userControlSDSShopDrawing;
        private ItUserControlShopDrawing userControlHCSShopDrawing;
        private System.Windows.Forms.TabPage tabPageBuiltInPartsAnnotation;
        private System.Windows.Forms.Panel panelBuiltInPartsAnnotation;
        private System.Windows.Forms.Panel panelButtons;
        private System.Windows.Forms.Button cmdCancel;
        private System.Windows.Forms.Button cmdOk;
        private System.Windows.Forms.Panel panelButtonsLeft;
        private System.Windows.Forms.Button cmdSearchNext;
        private System.Windows.Forms.TextBox txtSearch;
        private System.Windows.Forms.CheckBox chkExpandAllNodes;
        private System.Windows.Forms.Panel panelTreeView;
        private System.Windows.Forms.TreeView TreeViewConfig;
        private ItUserControlBuiltInPartsAnnotation userControlBuiltInPartsAnnotations;
        private ItUserControlShopDrawing userControlSDWShopDrawing;
        private ItUserControlShopDrawing userControlSWWShopDrawing;
        private System.Windows.Forms.TabPage tabPageGCPBeamShopDrawing;
        private System.Windows.Forms.TabPage tabPafeGCPColumnShopDrawing;
        private System.Windows.Forms.TabPage tabPageGCPOtherShopDrawing;
        private System.Windows.Forms.Panel panelGCPBeamShopDrawing;
        private System.Windows.Forms.Panel panelGCPColumnShopDrawing;
        private System.Windows.Forms.Panel panelGCPOtherShopDrawing;
        private ItUserControlShopDrawing userControlGCPBeamShopDrawing;
        private ItUserControlShopDrawing userControlGCPColumnShopDrawing;
        private ItUserControlShopDrawing userControlGCPOtherShopDrawing;
        private System.Windows.Forms.TabPage tabPageGDSElement;
        private System.Windows.Forms.TabPage tabPageGDSSplitting;
        private System.Windows.Forms.TabPage tabPageGDSReinforcementTypes;
        private System.Windows.Forms.TabPage tabPageGDSShopDrawing;
        private System.Windows.Forms.Panel panelGDSElement;
        private System.Windows.Forms.Panel panelGDSSplitting;
        private System.Windows.Forms.Panel panelGDSShopDrawing;
        private ItUserControlShopDrawing userControlGDSShopDrawing;
        private System.Windows.Forms.Panel panelGDSReinforcementTypes;
        private ItUserControlReinfType userControlReinfTypesAreaGDS;
        private System.Windows.Forms.Label lblAreaReinfGDS;
        private ItUserControlLiftersSlab userControlLiftersSDS;
        private System.Windows.Forms.TabPage tabPageGeneralWall;
        private System.Windows.Forms.Panel panelGeneralWall;
        private System.Windows.Forms.GroupBox grpPositioningWall;
        private ItUserControlPositioning userControlPositioningWall;
        private System.Windows.Forms.TabPage tabPageGeneralSlab;
        private System.Windows.Forms.GroupBox grpPositioningSlab;
        private ItUserControlPositioning userControlPositioningSlab;
        private System.Windows.Forms.Panel panelGeneralSlab;
        private System.Windows.Forms.TabPage tabPageBuiltInPartsDimensioning;
        private System.Windows.Forms.Panel panelBuiltInPartsDimensioning;
        private ItUserControlBuiltInPartsDimensioning userControlBuiltInPartsDimensioning;
        private System.Windows.Forms.TabPage tabPageHCSGeneral;
        private System.Windows.Forms.Panel panelHCSGeneral;
        private System.Windows.Forms.TabPage tabPageSDSGeneral;
        private System.Windows.Forms.Panel panelSDSGeneral;
        private System.Windows.Forms.TabPage tabPageGDSGeneral;
        private System.Windows.Forms.Panel panelGDSGeneral;
        private System.Windows.Forms.TabPage tabPageSDWGeneral;
        private System.Windows.Forms.Panel panelSDWGeneral;
        private System.Windows.Forms.TabPage tabPageSWWGeneral;
        private System.Windows.Forms.Panel panelSWWGeneral;
        private ItUserControlPositioningPT userControlHCSPositioningPT;
        private ItUserControlPositioningPT userControlSDSPositioningPT;
        private ItUserControlPositioningPT userControlGDSPositioningPT;
        private ItUserControlPositioningPT userControlSDWPositioningPT;
        private ItUserControlPositioningPT userControlSWWPositioningPT;
        private ItUserControlPositioningPT userControlDBWPositioningPT;
        private ItUserControlSplittingWall itUserControlSplittingWallSD;
        private ItUserControlSplittingWall itUserControlSplittingWallSW;
        private ItUserControlSplittingSlab itUserControlSplittingSlabSD;
        private ItUserControlSplittingSlab itUserControlSplittingSlabGD;
        private System.Windows.Forms.TabPage tabPageDBWGeneral;
        private System.Windows.Forms.Panel panelDBWGeneral;
        private System.Windows.Forms.TabPage tabPageElementDBW;
        private System.Windows.Forms.Panel panelDBWElement;
        private ItUserControlLifters userControlLiftersDBW;
        private System.Windows.Forms.TabPage tabPageDBWSplitting;
        private System.Windows.Forms.Panel panelDBWSplitting;
        private ItUserControlSplittingWall itUserControlSplittingWallDB;
        private System.Windows.Forms.TabPage tabPageDBWShopDrawing;
        private System.Windows.Forms.Panel panelDBWShopDrawing;
        private ItUserControlShopDrawing userControlDBWShopDrawing;
        private System.Windows.Forms.TabPage tabPageDBWReinforcementTypes;
        private System.Windows.Forms.TabPage tabPageReinfTypeDefaultDBW;
        private System.Windows.Forms.Panel panelDBWReinforcementTypes;
        private ItUserControlReinfTypes userControlReinfTypesDBW;
        private System.Windows.Forms.Panel panelReinfTypeDefaultDBW;
        private ItUserControlDefaultReinfTypes userControlDefaultReinfTypesDBW;
      private System.Windows.Forms.GroupBox grpBoxPositionSideParameter;
      private ItUserControlLabelTextBox lblParamTextFarFace;
      private ItUserControlLabelTextBox lblParamTextNearFace;
      private System.Windows.Forms.GroupBox grpBoxShellParameter;
      private ItUserControlLabelTextBox lblParamTextSecondShell;
      private ItUserControlLabelTextBox lblParamTextFirstShell;
      private UserControlHCSlabSplit userControlSplittingSlabHC;
      private System.Windows.Forms.TabPage tabPageUnitechnik52;
      private System.Windows.Forms.Panel panelUnitechnik52;
      private UserControlUnitechnik userControlUnitechnik52;
      private System.Windows.Forms.TabPage tabPageUnitechnik60;
      private System.Windows.Forms.Panel panelUnitechnik60;
      private UserControlUnitechnik userControlUnitechnik60;
      private System.Windows.Forms.TabPage tabPagePXML;
      private System.Windows.Forms.Panel panelPXML;
      private UserControlPXML userControlPXML;
      private System.Windows.Forms.Label lblDataLocationTip;
      private System.Windows.Forms.Label lblDataFolder;
      private System.Windows.Forms.Button btnChangeFamiliesPath;
      private System.Windows.Forms.TabPage tabPageUXML;
      private System.Windows.Forms.Panel panelUXML;
      private UserControlUnitechnik userControlUXML;
   }
}
