namespace Autodesk.Precast.UI.Config
{
    partial class ItUserControlRebarLayer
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ItUserControlRebarLayer));
            this.panelRebarLayer = new System.Windows.Forms.Panel();
            this.chkConvertReinfToCFS = new System.Windows.Forms.CheckBox();
            this.itUserControlOffsetSide = new Autodesk.Precast.UI.Config.ItUserControlLabelTextBox();
            this.userControlRebarArea_Outside = new Autodesk.Precast.UI.Config.ItUserControlRebarArea();
            this.userControlRebarArea_Inside = new Autodesk.Precast.UI.Config.ItUserControlRebarArea();
            this.lblShell = new System.Windows.Forms.Label();
            this.lblPosition = new System.Windows.Forms.Label();
            this.cboShell = new Autodesk.Precast.UI.Config.CustomComboBox();
            this.cboPosition = new Autodesk.Precast.UI.Config.CustomComboBox();
            this.panelRebarLayer.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelRebarLayer
            // 
            this.panelRebarLayer.Controls.Add(this.chkConvertReinfToCFS);
            this.panelRebarLayer.Controls.Add(this.itUserControlOffsetSide);
            this.panelRebarLayer.Controls.Add(this.userControlRebarArea_Outside);
            this.panelRebarLayer.Controls.Add(this.userControlRebarArea_Inside);
            this.panelRebarLayer.Controls.Add(this.lblShell);
            this.panelRebarLayer.Controls.Add(this.lblPosition);
            this.panelRebarLayer.Controls.Add(this.cboShell);
            this.panelRebarLayer.Controls.Add(this.cboPosition);
            resources.ApplyResources(this.panelRebarLayer, "panelRebarLayer");
            this.panelRebarLayer.Name = "panelRebarLayer";
            // 
            // chkConvertReinfToCFS
            // 
            resources.ApplyResources(this.chkConvertReinfToCFS, "chkConvertReinfToCFS");
            this.chkConvertReinfToCFS.Name = "chkConvertReinfToCFS";
            this.chkConvertReinfToCFS.UseVisualStyleBackColor = true;
            // 
            // itUserControlOffsetSide
            // 
            resources.ApplyResources(this.itUserControlOffsetSide, "itUserControlOffsetSide");
            this.itUserControlOffsetSide._ValueUnitType = Autodesk.Precast.UI.Config.UiValidator.UiUnitType.UT_Reinforcement_Cover;
            this.itUserControlOffsetSide.EnabledTextBox = true;
            this.itUserControlOffsetSide.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132))))); 
            this.itUserControlOffsetSide.ErrorForeColor = System.Drawing.Color.Black;
            this.itUserControlOffsetSide.Label = "Cover Offset";
            this.itUserControlOffsetSide.MaxLength = 32767;
            this.itUserControlOffsetSide.Name = "itUserControlOffsetSide";
            this.itUserControlOffsetSide.NameTextBox = "textBoxToValidate";
            this.itUserControlOffsetSide.TextBoxSize = 104;
            this.itUserControlOffsetSide.VisibleTextBox = true;
            // 
            // userControlRebarArea_Outside
            // 
            this.userControlRebarArea_Outside.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132))))); 
            this.userControlRebarArea_Outside.ErrorForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.userControlRebarArea_Outside, "userControlRebarArea_Outside");
            this.userControlRebarArea_Outside.Name = "userControlRebarArea_Outside";
            this.userControlRebarArea_Outside.rebarArea = null;
            // 
            // userControlRebarArea_Inside
            // 
            this.userControlRebarArea_Inside.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132))))); 
            this.userControlRebarArea_Inside.ErrorForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.userControlRebarArea_Inside, "userControlRebarArea_Inside");
            this.userControlRebarArea_Inside.Name = "userControlRebarArea_Inside";
            this.userControlRebarArea_Inside.rebarArea = null;
            // 
            // lblShell
            // 
            resources.ApplyResources(this.lblShell, "lblShell");
            this.lblShell.Name = "lblShell";
            // 
            // lblPosition
            // 
            resources.ApplyResources(this.lblPosition, "lblPosition");
            this.lblPosition.Name = "lblPosition";
            // 
            // cboShell
            // 
            this.cboShell.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboShell.FormattingEnabled = true;
            this.cboShell.Items.AddRange(new object[] {
            resources.GetString("cboShell.Items"),
            resources.GetString("cboShell.Items1"),
            resources.GetString("cboShell.Items2")});
            resources.ApplyResources(this.cboShell, "cboShell");
            this.cboShell.Name = "cboShell";
            // 
            // cboPosition
            // 
            this.cboPosition.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboPosition.FormattingEnabled = true;
            this.cboPosition.Items.AddRange(new object[] {
            resources.GetString("cboPosition.Items"),
            resources.GetString("cboPosition.Items1"),
            resources.GetString("cboPosition.Items2")});
            resources.ApplyResources(this.cboPosition, "cboPosition");
            this.cboPosition.Name = "cboPosition";
            // 
            // ItUserControlRebarLayer
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelRebarLayer);
            this.Name = "ItUserControlRebarLayer";
            this.panelRebarLayer.ResumeLayout(false);
            this.panelRebarLayer.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Panel panelRebarLayer;
        private ItUserControlRebarArea userControlRebarArea_Outside;
        private ItUserControlRebarArea userControlRebarArea_Inside;
        private System.Windows.Forms.Label lblPosition;
        private CustomComboBox cboPosition;
        private System.Windows.Forms.Label lblShell;
        private CustomComboBox cboShell;
        private ItUserControlLabelTextBox itUserControlOffsetSide;
        private System.Windows.Forms.CheckBox chkConvertReinfToCFS;
    }
}
