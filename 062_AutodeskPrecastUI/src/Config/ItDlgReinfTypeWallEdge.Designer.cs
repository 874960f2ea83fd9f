using System.ComponentModel;
using System.Windows.Forms;

namespace Autodesk.Precast.UI.Config
{
    partial class ItDlgReinfTypeWallEdge
    {

        private IContainer components;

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

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ItDlgReinfTypeWallEdge));
            this.cboEdgeIronType = new Autodesk.Precast.UI.Config.CustomComboBox();
            this.lblEdgeIronType = new System.Windows.Forms.Label();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.cmdCancel = new System.Windows.Forms.Button();
            this.cmdOk = new System.Windows.Forms.Button();
            this.cboNumberLayers = new Autodesk.Precast.UI.Config.CustomComboBox();
            this.lblNumberLayers = new System.Windows.Forms.Label();
            this.lblRebarTypeStirrup = new System.Windows.Forms.Label();
            this.cboIronType = new Autodesk.Precast.UI.Config.CustomComboBox();
            this.groupBoxWallEdgeReinf = new System.Windows.Forms.GroupBox();
            this.userControlCutOut = new Autodesk.Precast.UI.Config.ItUserControlLabelTextBox();
            this.itUserControOverlappingLength = new Autodesk.Precast.UI.Config.ItUserControlLabelTextBox();
            this.groupBoxWallEdgeReinf.SuspendLayout();
            this.SuspendLayout();
            // 
            // cboEdgeIronType
            // 
            this.cboEdgeIronType.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cboEdgeIronType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboEdgeIronType.FormattingEnabled = true;
            resources.ApplyResources(this.cboEdgeIronType, "cboEdgeIronType");
            this.cboEdgeIronType.Items.AddRange(new object[] {
            resources.GetString("cboEdgeIronType.Items"),
            resources.GetString("cboEdgeIronType.Items1"),
            resources.GetString("cboEdgeIronType.Items2"),
            resources.GetString("cboEdgeIronType.Items3")});
            this.cboEdgeIronType.Name = "cboEdgeIronType";
            this.cboEdgeIronType.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.cboEdgeIronType_DrawItem);
            // 
            // lblEdgeIronType
            // 
            resources.ApplyResources(this.lblEdgeIronType, "lblEdgeIronType");
            this.lblEdgeIronType.Name = "lblEdgeIronType";
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.ImageSize = global::Autodesk.Precast.UI.Resources.ResGui.EdgeReinforcement_1.Size;
            this.imageList1.Images.Add(global::Autodesk.Precast.UI.Resources.ResGui.EdgeReinforcement_1);
            this.imageList1.Images.Add(global::Autodesk.Precast.UI.Resources.ResGui.EdgeReinforcement_2);
            this.imageList1.Images.Add(global::Autodesk.Precast.UI.Resources.ResGui.EdgeReinforcement_3);
            this.imageList1.Images.Add(global::Autodesk.Precast.UI.Resources.ResGui.EdgeReinforcement_4);
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "EdgeReinforcement_1.png");
            this.imageList1.Images.SetKeyName(1, "EdgeReinforcement_2.png");
            this.imageList1.Images.SetKeyName(2, "EdgeReinforcement_3.png");
            this.imageList1.Images.SetKeyName(3, "EdgeReinforcement_4.png");
            // 
            // cmdCancel
            // 
            resources.ApplyResources(this.cmdCancel, "cmdCancel");
            this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.UseVisualStyleBackColor = true;
            this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
            // 
            // cmdOk
            // 
            resources.ApplyResources(this.cmdOk, "cmdOk");
            this.cmdOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.cmdOk.Name = "cmdOk";
            this.cmdOk.UseVisualStyleBackColor = true;
            this.cmdOk.Click += new System.EventHandler(this.cmdOk_Click);
            // 
            // cboNumberLayers
            // 
            this.cboNumberLayers.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboNumberLayers.FormattingEnabled = true;
            this.cboNumberLayers.Items.AddRange(new object[] {
            resources.GetString("cboNumberLayers.Items"),
            resources.GetString("cboNumberLayers.Items1"),
            resources.GetString("cboNumberLayers.Items2")});
            resources.ApplyResources(this.cboNumberLayers, "cboNumberLayers");
            this.cboNumberLayers.Name = "cboNumberLayers";
            // 
            // lblNumberLayers
            // 
            resources.ApplyResources(this.lblNumberLayers, "lblNumberLayers");
            this.lblNumberLayers.Name = "lblNumberLayers";
            // 
            // lblRebarTypeStirrup
            // 
            resources.ApplyResources(this.lblRebarTypeStirrup, "lblRebarTypeStirrup");
            this.lblRebarTypeStirrup.Name = "lblRebarTypeStirrup";
            // 
            // cboIronType
            // 
            this.cboIronType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboIronType.FormattingEnabled = true;
            resources.ApplyResources(this.cboIronType, "cboIronType");
            this.cboIronType.Name = "cboIronType";
            // 
            // groupBoxWallEdgeReinf
            // 
            this.groupBoxWallEdgeReinf.Controls.Add(this.userControlCutOut);
            this.groupBoxWallEdgeReinf.Controls.Add(this.itUserControOverlappingLength);
            this.groupBoxWallEdgeReinf.Controls.Add(this.cboNumberLayers);
            this.groupBoxWallEdgeReinf.Controls.Add(this.cboIronType);
            this.groupBoxWallEdgeReinf.Controls.Add(this.lblNumberLayers);
            this.groupBoxWallEdgeReinf.Controls.Add(this.lblRebarTypeStirrup);
            resources.ApplyResources(this.groupBoxWallEdgeReinf, "groupBoxWallEdgeReinf");
            this.groupBoxWallEdgeReinf.Name = "groupBoxWallEdgeReinf";
            this.groupBoxWallEdgeReinf.TabStop = false;
            // 
            // userControlCutOut
            // 
            resources.ApplyResources(this.userControlCutOut, "userControlCutOut");
            this.userControlCutOut._ValueUnitType = UiValidator.UiUnitType.UT_Length;
            this.userControlCutOut.EnabledTextBox = true;
            this.userControlCutOut.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.userControlCutOut.ErrorForeColor = System.Drawing.Color.Black;
            this.userControlCutOut.Label = "CutOut";
            this.userControlCutOut.MaxLength = 32767;
            this.userControlCutOut.Name = "userControlCutOut";
            this.userControlCutOut.NameTextBox = "textBoxToValidate";
            this.userControlCutOut.TextBoxSize = 103;
            this.userControlCutOut.VisibleTextBox = true;
            // 
            // itUserControOverlappingLength
            // 
            resources.ApplyResources(this.itUserControOverlappingLength, "itUserControOverlappingLength");
            this.itUserControOverlappingLength._ValueUnitType = UiValidator.UiUnitType.UT_Length;
            this.itUserControOverlappingLength.EnabledTextBox = true;
            this.itUserControOverlappingLength.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.itUserControOverlappingLength.ErrorForeColor = System.Drawing.Color.Black;
            this.itUserControOverlappingLength.Label = "OverlappingLength";
            this.itUserControOverlappingLength.MaxLength = 32767;
            this.itUserControOverlappingLength.Name = "itUserControOverlappingLength";
            this.itUserControOverlappingLength.NameTextBox = "textBoxToValidate";
            this.itUserControOverlappingLength.TextBoxSize = 103;
            this.itUserControOverlappingLength.VisibleTextBox = true;
            // 
            // ItDlgReinfTypeWallEdge
            // 
            this.AcceptButton = this.cmdOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cmdCancel;
            this.Controls.Add(this.cmdCancel);
            this.Controls.Add(this.cmdOk);
            this.Controls.Add(this.lblEdgeIronType);
            this.Controls.Add(this.cboEdgeIronType);
            this.Controls.Add(this.groupBoxWallEdgeReinf);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ItDlgReinfTypeWallEdge";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.ItDlgBewTypWandRand_Load);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.ItDlgReinfTypeWallEdge_HelpRequested);
            this.groupBoxWallEdgeReinf.ResumeLayout(false);
            this.groupBoxWallEdgeReinf.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private CustomComboBox cboEdgeIronType;
        private Label lblEdgeIronType;
        private ImageList imageList1;
        private Button cmdCancel;
        private Button cmdOk;
        private CustomComboBox cboNumberLayers;
        private Label lblNumberLayers;
        private Label lblRebarTypeStirrup;
        private CustomComboBox cboIronType;
        private GroupBox groupBoxWallEdgeReinf;
        private Autodesk.Precast.UI.Config.ItUserControlLabelTextBox itUserControOverlappingLength;
        private ItUserControlLabelTextBox userControlCutOut;
    }
}
