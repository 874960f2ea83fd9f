namespace Autodesk.Precast.UI.Config
{
    partial class ItUserControlReinfCountDistance
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The control is verified for ItReinfLayerGirder and ItRebarArea.
        /// It uses dynamic to call properties, so make sure that the used class has identical properties with the ones mentioned
        /// </summary>
        private const string _exceptionMessageBody = "The control is verified for ItReinfLayerGirder and ItRebarArea. " +
            "It uses dynamic to call properties, so make sure that the used class has identical properties with the ones mentioned";
        private object _styleRebar;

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
            this.chkDistance = new System.Windows.Forms.RadioButton();
            this.chkMaxDistance = new System.Windows.Forms.RadioButton();
            this.chkCount = new System.Windows.Forms.RadioButton();
            this.itUserControlMaxDistance = new ItUserControlLabelTextBox();
            this.itUserControlNumber = new ItUserControlLabelTextBox();
            this.itUserControlDistance = new ItUserControlLabelTextBox();
            this.SuspendLayout();
            // 
            // chkDistance
            // 
            this.chkDistance.AutoSize = true;
            this.chkDistance.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.chkDistance.Location = new System.Drawing.Point(3, 35);
            this.chkDistance.Margin = new System.Windows.Forms.Padding(2);
            this.chkDistance.Name = "chkDistance";
            this.chkDistance.Size = new System.Drawing.Size(14, 13);
            this.chkDistance.TabIndex = 50;
            this.chkDistance.UseVisualStyleBackColor = true;
            this.chkDistance.CheckedChanged += new System.EventHandler(this.chkDistance_CheckedChanged);
            // 
            // chkMaxDistance
            // 
            this.chkMaxDistance.AutoSize = true;
            this.chkMaxDistance.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.chkMaxDistance.Location = new System.Drawing.Point(3, 62);
            this.chkMaxDistance.Margin = new System.Windows.Forms.Padding(2);
            this.chkMaxDistance.Name = "chkMaxDistance";
            this.chkMaxDistance.Size = new System.Drawing.Size(14, 13);
            this.chkMaxDistance.TabIndex = 51;
            this.chkMaxDistance.UseVisualStyleBackColor = true;
            this.chkMaxDistance.CheckedChanged += new System.EventHandler(this.chkMaxDistance_CheckedChanged);
            // 
            // chkCount
            // 
            this.chkCount.AutoSize = true;
            this.chkCount.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.chkCount.Location = new System.Drawing.Point(3, 7);
            this.chkCount.Margin = new System.Windows.Forms.Padding(2);
            this.chkCount.Name = "chkCount";
            this.chkCount.Size = new System.Drawing.Size(14, 13);
            this.chkCount.TabIndex = 49;
            this.chkCount.UseVisualStyleBackColor = true;
            this.chkCount.CheckedChanged += new System.EventHandler(this.chkCount_CheckedChanged);
            // 
            // itUserControlMaxDistance
            // 
            this.itUserControlMaxDistance._LabelName = "Max. Distance";
            this.itUserControlMaxDistance._ValueUnitType = UiValidator.UiUnitType.UT_Reinforcement_Spacing;
            this.itUserControlMaxDistance.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.itUserControlMaxDistance.DoubleValue = 0D;
            this.itUserControlMaxDistance.EnabledTextBox = true;
            this.itUserControlMaxDistance.IntegerValue = 0;
            this.itUserControlMaxDistance.Label = "Max. Distance";
            this.itUserControlMaxDistance.Location = new System.Drawing.Point(23, 55);
            this.itUserControlMaxDistance.Name = "itUserControlMaxDistance";
            this.itUserControlMaxDistance.Size = new System.Drawing.Size(185, 29);
            this.itUserControlMaxDistance.StringValue = "";
            this.itUserControlMaxDistance.TabIndex = 54;
            this.itUserControlMaxDistance.VisibleTextBox = true;
            this.itUserControlMaxDistance.ClickOnLabel += new System.EventHandler(this.itUserControlMaxDistance_ClickOnLabel);
            // 
            // itUserControlNumber
            // 
            this.itUserControlNumber._LabelName = "Number";
            this.itUserControlNumber._ValueUnitType = UiValidator.UiUnitType.UT_Number;
            this.itUserControlNumber.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.itUserControlNumber.DoubleValue = 0D;
            this.itUserControlNumber.EnabledTextBox = true;
            this.itUserControlNumber.IntegerValue = 0;
            this.itUserControlNumber.Label = "Number";
            this.itUserControlNumber.Location = new System.Drawing.Point(23, 0);
            this.itUserControlNumber.Name = "itUserControlNumber";
            this.itUserControlNumber.Size = new System.Drawing.Size(185, 29);
            this.itUserControlNumber.StringValue = "";
            this.itUserControlNumber.TabIndex = 52;
            this.itUserControlNumber.VisibleTextBox = true;
            this.itUserControlNumber.ClickOnLabel += new System.EventHandler(this.itUserControlNumber_ClickOnLabel);
            // 
            // itUserControlDistance
            // 
            this.itUserControlDistance._LabelName = "Distance";
            this.itUserControlDistance._ValueUnitType = UiValidator.UiUnitType.UT_Reinforcement_Spacing;
            this.itUserControlDistance.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.itUserControlDistance.DoubleValue = 0D;
            this.itUserControlDistance.EnabledTextBox = true;
            this.itUserControlDistance.IntegerValue = 0;
            this.itUserControlDistance.Label = "Distance";
            this.itUserControlDistance.Location = new System.Drawing.Point(23, 28);
            this.itUserControlDistance.Name = "itUserControlDistance";
            this.itUserControlDistance.Size = new System.Drawing.Size(185, 29);
            this.itUserControlDistance.StringValue = "";
            this.itUserControlDistance.TabIndex = 53;
            this.itUserControlDistance.VisibleTextBox = true;
            this.itUserControlDistance.ClickOnLabel += new System.EventHandler(this.itUserControlDistance_ClickOnLabel);
            // 
            // ItUserControlReinfCountDistance
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.itUserControlMaxDistance);
            this.Controls.Add(this.itUserControlNumber);
            this.Controls.Add(this.itUserControlDistance);
            this.Controls.Add(this.chkDistance);
            this.Controls.Add(this.chkMaxDistance);
            this.Controls.Add(this.chkCount);
            this.Name = "ItUserControlReinfCountDistance";
            this.Size = new System.Drawing.Size(210, 107);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        public ItUserControlLabelTextBox itUserControlMaxDistance;
        public ItUserControlLabelTextBox itUserControlNumber;
        public ItUserControlLabelTextBox itUserControlDistance;
        public System.Windows.Forms.RadioButton chkDistance;
        public System.Windows.Forms.RadioButton chkMaxDistance;
        public System.Windows.Forms.RadioButton chkCount;
    }
}
