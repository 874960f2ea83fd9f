using System.ComponentModel;
using System.Windows.Forms;

namespace Autodesk.Precast.UI.Config
{
    partial class ItDlgReinfTypeLintelGirder
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ItDlgReinfTypeLintelGirder));
            this.cmdCancel = new System.Windows.Forms.Button();
            this.cmdOk = new System.Windows.Forms.Button();
            this.groupBoxGirderType = new System.Windows.Forms.GroupBox();
            this.cboGirderType = new Autodesk.Precast.UI.Config.CustomComboBox();
            this.lblGdsFamilyType = new System.Windows.Forms.Label();
            this.lblFamilyName = new System.Windows.Forms.Label();
            this.cboGirder = new Autodesk.Precast.UI.Config.CustomComboBox();
            this.picRebarShape = new System.Windows.Forms.PictureBox();
            this.itUserControlDistToOpen = new Autodesk.Precast.UI.Config.ItUserControlLabelTextBox();
            this.groupBoxGirderType.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picRebarShape)).BeginInit();
            this.SuspendLayout();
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
            // groupBoxGirderType
            // 
            this.groupBoxGirderType.Controls.Add(this.cboGirderType);
            this.groupBoxGirderType.Controls.Add(this.lblGdsFamilyType);
            this.groupBoxGirderType.Controls.Add(this.lblFamilyName);
            this.groupBoxGirderType.Controls.Add(this.cboGirder);
            resources.ApplyResources(this.groupBoxGirderType, "groupBoxGirderType");
            this.groupBoxGirderType.Name = "groupBoxGirderType";
            this.groupBoxGirderType.TabStop = false;
            // 
            // cboGirderType
            // 
            this.cboGirderType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboGirderType.FormattingEnabled = true;
            resources.ApplyResources(this.cboGirderType, "cboGirderType");
            this.cboGirderType.Name = "cboGirderType";
            // 
            // lblGdsFamilyType
            // 
            resources.ApplyResources(this.lblGdsFamilyType, "lblGdsFamilyType");
            this.lblGdsFamilyType.Name = "lblGdsFamilyType";
            // 
            // lblFamilyName
            // 
            resources.ApplyResources(this.lblFamilyName, "lblFamilyName");
            this.lblFamilyName.Name = "lblFamilyName";
            // 
            // cboGirder
            // 
            this.cboGirder.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboGirder.FormattingEnabled = true;
            resources.ApplyResources(this.cboGirder, "cboGirder");
            this.cboGirder.Name = "cboGirder";
            this.cboGirder.SelectedIndexChanged += new System.EventHandler(this.GirderFamily_OnSelectedIndexChanged);
            // 
            // picRebarShape
            // 
            this.picRebarShape.Image = global::Autodesk.Precast.UI.Resources.ResGui.LintelDistance;
            resources.ApplyResources(this.picRebarShape, "picRebarShape");
            this.picRebarShape.Name = "picRebarShape";
            this.picRebarShape.TabStop = false;
            // 
            // itUserControlDistToOpen
            // 
            resources.ApplyResources(this.itUserControlDistToOpen, "itUserControlDistToOpen");
            this.itUserControlDistToOpen._ValueUnitType = UiValidator.UiUnitType.UT_Length;
            this.itUserControlDistToOpen.DoubleValue = 0D;
            this.itUserControlDistToOpen.EnabledTextBox = true;
            this.itUserControlDistToOpen.IntegerValue = ((int)(0));
            this.itUserControlDistToOpen.Label = "Distance to opening (d)";
            this.itUserControlDistToOpen.Name = "itUserControlDistToOpen";
            this.itUserControlDistToOpen.StringValue = "";
            this.itUserControlDistToOpen.VisibleTextBox = true;
            // 
            // ItDlgReinfTypeLintelGirder
            // 
            this.AcceptButton = this.cmdOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cmdCancel;
            this.Controls.Add(this.picRebarShape);
            this.Controls.Add(this.itUserControlDistToOpen);
            this.Controls.Add(this.groupBoxGirderType);
            this.Controls.Add(this.cmdCancel);
            this.Controls.Add(this.cmdOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ItDlgReinfTypeLintelGirder";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ItDlgReinfTypeLintelGirder_FormClosed);
            this.Load += new System.EventHandler(this.ItDlgReinfTypeLintelGirder_Load);
            this.groupBoxGirderType.ResumeLayout(false);
            this.groupBoxGirderType.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picRebarShape)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
        private Button cmdCancel;
        private Button cmdOk;
        private GroupBox groupBoxGirderType;
        private CustomComboBox cboGirderType;
        private Label lblFamilyName;
        private CustomComboBox cboGirder;
        private Label lblGdsFamilyType;
        private Autodesk.Precast.UI.Config.ItUserControlLabelTextBox itUserControlDistToOpen;
        private PictureBox picRebarShape;
    }
}
