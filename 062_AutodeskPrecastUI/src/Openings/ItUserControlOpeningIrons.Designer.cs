namespace Autodesk.Precast.UI.Openings
{
    partial class ItUserControlOpeningIrons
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ItUserControlOpeningIrons));
            this.cboNumberLayers = new System.Windows.Forms.ComboBox();
            this.lblIronBarType = new System.Windows.Forms.Label();
            this.lblNumberLayers = new System.Windows.Forms.Label();
            this.cboIronType = new System.Windows.Forms.ComboBox();
            this.itUserControlDistanceToOpening = new Autodesk.Precast.UI.Config.ItUserControlLabelTextBox();
            this.itUserControlOverlap = new Autodesk.Precast.UI.Config.ItUserControlLabelTextBox();
            this.SuspendLayout();
            // 
            // cboNumberLayers
            // 
            this.cboNumberLayers.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboNumberLayers.FormattingEnabled = true;
            this.cboNumberLayers.Items.AddRange(new object[] {
            resources.GetString("cboNumberLayers.Items"),
            resources.GetString("cboNumberLayers.Items1")});
            resources.ApplyResources(this.cboNumberLayers, "cboNumberLayers");
            this.cboNumberLayers.Name = "cboNumberLayers";
            // 
            // lblIronBarType
            // 
            resources.ApplyResources(this.lblIronBarType, "lblIronBarType");
            this.lblIronBarType.Name = "lblIronBarType";
            // 
            // lblNumberLayers
            // 
            resources.ApplyResources(this.lblNumberLayers, "lblNumberLayers");
            this.lblNumberLayers.Name = "lblNumberLayers";
            // 
            // cboIronType
            // 
            this.cboIronType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboIronType.FormattingEnabled = true;
            resources.ApplyResources(this.cboIronType, "cboIronType");
            this.cboIronType.Name = "cboIronType";
            this.cboIronType.SelectedIndexChanged += new System.EventHandler(this.cboIronType_SelectedIndexChanged);
            this.cboIronType.TextChanged += new System.EventHandler(this.cboIronType_TextChanged);
            // 
            // itUserControlDistanceToOpening
            // 
            resources.ApplyResources(this.itUserControlDistanceToOpening, "itUserControlDistanceToOpening");
            this.itUserControlDistanceToOpening._ValueUnitType = Autodesk.Precast.UI.Config.UiValidator.UiUnitType.UT_Length;
            this.itUserControlDistanceToOpening.DoubleValue = 0D;
            this.itUserControlDistanceToOpening.EnabledTextBox = true;
            this.itUserControlDistanceToOpening.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.itUserControlDistanceToOpening.ErrorForeColor = System.Drawing.Color.Black;
            this.itUserControlDistanceToOpening.IntegerValue = 0;
            this.itUserControlDistanceToOpening.Label = "labelText";
            this.itUserControlDistanceToOpening.Name = "itUserControlDistanceToOpening";
            this.itUserControlDistanceToOpening.NameTextBox = "textBoxToValidate";
            this.itUserControlDistanceToOpening.StringValue = "";
            this.itUserControlDistanceToOpening.VisibleTextBox = true;
            // 
            // itUserControlOverlap
            // 
            resources.ApplyResources(this.itUserControlOverlap, "itUserControlOverlap");
            this.itUserControlOverlap._ValueUnitType = Autodesk.Precast.UI.Config.UiValidator.UiUnitType.UT_Length;
            this.itUserControlOverlap.DoubleValue = 0D;
            this.itUserControlOverlap.EnabledTextBox = true;
            this.itUserControlOverlap.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.itUserControlOverlap.ErrorForeColor = System.Drawing.Color.Black;
            this.itUserControlOverlap.IntegerValue = 0;
            this.itUserControlOverlap.Label = "labelText";
            this.itUserControlOverlap.Name = "itUserControlOverlap";
            this.itUserControlOverlap.NameTextBox = "textBoxToValidate";
            this.itUserControlOverlap.StringValue = "";
            this.itUserControlOverlap.VisibleTextBox = true;
            // 
            // ItUserControlOpeningIrons
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cboNumberLayers);
            this.Controls.Add(this.lblIronBarType);
            this.Controls.Add(this.lblNumberLayers);
            this.Controls.Add(this.cboIronType);
            this.Controls.Add(this.itUserControlDistanceToOpening);
            this.Controls.Add(this.itUserControlOverlap);
            this.Name = "ItUserControlOpeningIrons";
            this.Load += new System.EventHandler(this.ItUserControlOpeningIrons_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ComboBox cboNumberLayers;
        private System.Windows.Forms.Label lblIronBarType;
        private System.Windows.Forms.Label lblNumberLayers;
        private System.Windows.Forms.ComboBox cboIronType;
        private Autodesk.Precast.UI.Config.ItUserControlLabelTextBox itUserControlDistanceToOpening;
        private Autodesk.Precast.UI.Config.ItUserControlLabelTextBox itUserControlOverlap;
    }
}
