using System.Windows.Forms;

namespace Autodesk.Precast.UI.Config
{
    public partial class ItUserControlRebarArea
    {
        private System.ComponentModel.IContainer components;
        public GroupBox groupBoxRebarArea;
        private Label lblIronBarLayer1Area1IronDirection;
        private CustomComboBox cboIronDirection;
        private Label lblIronBarType;
        public CustomComboBox cboIronType;
        private ItUserControlLabelTextBox itUserControlStart;
        private ItUserControlLabelTextBox itUserControlEnd;
        private ItUserControlLabelTextBox itUserControlBottom;
        private ItUserControlLabelTextBox itUserControlTop;
        private ItUserControlReinfCountDistance itUserControlReinfCountDistance;
        private Label lblBarLengthDirection;
        private Label lblBarDistributionDirection;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ItUserControlRebarArea));
            this.groupBoxRebarArea = new GroupBox();
            this.lblBarLengthDirection = new Label();
            this.lblBarDistributionDirection = new Label();
            this.itUserControlReinfCountDistance = new ItUserControlReinfCountDistance();
            this.lblIronBarLayer1Area1IronDirection = new Label();
            this.cboIronDirection = new CustomComboBox();
            this.itUserControlTop = new ItUserControlLabelTextBox();
            this.itUserControlEnd = new ItUserControlLabelTextBox();
            this.itUserControlBottom = new ItUserControlLabelTextBox();
            this.itUserControlStart = new ItUserControlLabelTextBox();
            this.lblIronBarType = new Label();
            this.cboIronType = new CustomComboBox();
            this.groupBoxRebarArea.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxRebarArea
            // 
            this.groupBoxRebarArea.Controls.Add(this.lblBarLengthDirection);
            this.groupBoxRebarArea.Controls.Add(this.lblBarDistributionDirection);
            this.groupBoxRebarArea.Controls.Add(this.itUserControlReinfCountDistance);
            this.groupBoxRebarArea.Controls.Add(this.lblIronBarLayer1Area1IronDirection);
            this.groupBoxRebarArea.Controls.Add(this.cboIronDirection);
            this.groupBoxRebarArea.Controls.Add(this.lblIronBarType);
            this.groupBoxRebarArea.Controls.Add(this.cboIronType);
            this.groupBoxRebarArea.Controls.Add(this.itUserControlTop);
            this.groupBoxRebarArea.Controls.Add(this.itUserControlEnd);
            this.groupBoxRebarArea.Controls.Add(this.itUserControlBottom);
            this.groupBoxRebarArea.Controls.Add(this.itUserControlStart);
            resources.ApplyResources(this.groupBoxRebarArea, "groupBoxRebarArea");
            this.groupBoxRebarArea.Name = "groupBoxRebarArea";
            this.groupBoxRebarArea.TabStop = false;
            // 
            // lblBarLengthDirection
            // 
            resources.ApplyResources(this.lblBarLengthDirection, "lblBarLengthDirection");
            this.lblBarLengthDirection.Name = "lblBarLengthDirection";
            // 
            // lblBarDistributionDirection
            // 
            resources.ApplyResources(this.lblBarDistributionDirection, "lblBarDistributionDirection");
            this.lblBarDistributionDirection.Name = "lblBarDistributionDirection";
            // 
            // itUserControlReinfCountDistance
            // 
            resources.ApplyResources(this.itUserControlReinfCountDistance, "itUserControlReinfCountDistance");
            this.itUserControlReinfCountDistance.Name = "itUserControlReinfCountDistance";
            // 
            // lblIronBarLayer1Area1IronDirection
            // 
            resources.ApplyResources(this.lblIronBarLayer1Area1IronDirection, "lblIronBarLayer1Area1IronDirection");
            this.lblIronBarLayer1Area1IronDirection.Name = "lblIronBarLayer1Area1IronDirection";
            // 
            // cboIronDirection
            // 
            this.cboIronDirection.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboIronDirection.FormattingEnabled = true;
            resources.ApplyResources(this.cboIronDirection, "cboIronDirection");
            this.cboIronDirection.Name = "cboIronDirection";
            // 
            // itUserControlTop
            // 
            resources.ApplyResources(this.itUserControlTop, "itUserControlTop");
            this.itUserControlTop._ValueUnitType = UiValidator.UiUnitType.UT_Reinforcement_Spacing;
            this.itUserControlTop.DoubleValue = 0D;
            this.itUserControlTop.EnabledTextBox = true;
            this.itUserControlTop.IntegerValue = 0;
            this.itUserControlTop.Label = "labelText";
            this.itUserControlTop.Name = "itUserControlTop";
            this.itUserControlTop.StringValue = string.Empty;
            this.itUserControlTop.VisibleTextBox = true;
            // 
            // itUserControlEnd
            // 
            resources.ApplyResources(this.itUserControlEnd, "itUserControlEnd");
            this.itUserControlEnd._ValueUnitType = UiValidator.UiUnitType.UT_Reinforcement_Spacing;
            this.itUserControlEnd.DoubleValue = 0D;
            this.itUserControlEnd.EnabledTextBox = true;
            this.itUserControlEnd.IntegerValue = 0;
            this.itUserControlEnd.Label = "labelText";
            this.itUserControlEnd.Name = "itUserControlEnd";
            this.itUserControlEnd.StringValue = string.Empty;
            this.itUserControlEnd.VisibleTextBox = true;
            // 
            // itUserControlBottom
            // 
            resources.ApplyResources(this.itUserControlBottom, "itUserControlBottom");
            this.itUserControlBottom._ValueUnitType = UiValidator.UiUnitType.UT_Reinforcement_Spacing;
            this.itUserControlBottom.DoubleValue = 0D;
            this.itUserControlBottom.EnabledTextBox = true;
            this.itUserControlBottom.IntegerValue = 0;
            this.itUserControlBottom.Label = "labelText";
            this.itUserControlBottom.Name = "itUserControlBottom";
            this.itUserControlBottom.StringValue = string.Empty;
            this.itUserControlBottom.VisibleTextBox = true;
            // 
            // itUserControlStart
            // 
            resources.ApplyResources(this.itUserControlStart, "itUserControlStart");
            this.itUserControlStart._ValueUnitType = UiValidator.UiUnitType.UT_Reinforcement_Spacing;
            this.itUserControlStart.DoubleValue = 0D;
            this.itUserControlStart.EnabledTextBox = true;
            this.itUserControlStart.IntegerValue = 0;
            this.itUserControlStart.Label = "labelText";
            this.itUserControlStart.Name = "itUserControlStart";
            this.itUserControlStart.StringValue = string.Empty;
            this.itUserControlStart.VisibleTextBox = true;
            // 
            // lblIronBarType
            // 
            resources.ApplyResources(this.lblIronBarType, "lblIronBarType");
            this.lblIronBarType.Name = "lblIronBarType";
            // 
            // cboIronType
            // 
            this.cboIronType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboIronType.FormattingEnabled = true;
            resources.ApplyResources(this.cboIronType, "cboIronType");
            this.cboIronType.Name = "cboIronType";
            this.cboIronType.SelectedIndexChanged += new System.EventHandler(this.cboIronType_SelectedIndexChanged);
            // 
            // ItUserControlRebarArea
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxRebarArea);
            this.Name = "ItUserControlRebarArea";
            this.groupBoxRebarArea.ResumeLayout(false);
            this.groupBoxRebarArea.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
