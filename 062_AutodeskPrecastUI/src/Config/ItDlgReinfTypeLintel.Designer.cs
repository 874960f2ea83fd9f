namespace Autodesk.Precast.UI.Config
{
    partial class ItDlgReinfTypeLintel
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

        #region Windows Form-Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ItDlgReinfTypeLintel));
            groupBoxRectStirrup = new System.Windows.Forms.GroupBox();
            picStirrups = new System.Windows.Forms.PictureBox();
            groupBoxShapeParameters = new System.Windows.Forms.GroupBox();
            lblFourthSegment = new System.Windows.Forms.Label();
            lblThirdSegment = new System.Windows.Forms.Label();
            lblSecondSegment = new System.Windows.Forms.Label();
            lblFirstSegment = new System.Windows.Forms.Label();
            cboShapeParam4 = new CustomComboBox();
            cboShapeParam3 = new CustomComboBox();
            cboShapeParam2 = new CustomComboBox();
            cboShapeParam1 = new CustomComboBox();
            cboRebarShape = new CustomComboBox();
            lblRebarTypeStirrup = new System.Windows.Forms.Label();
            lblRebarShape = new System.Windows.Forms.Label();
            cboRebarTypeStirrup = new CustomComboBox();
            itUserControlDistanceStirrups = new ItUserControlLabelTextBox();
            groupBoxLintelDimensions = new System.Windows.Forms.GroupBox();
            itUserControlLintelHeight = new ItUserControlLabelTextBox();
            itUserControlSupport = new ItUserControlLabelTextBox();
            chkToTopEdgeWall = new System.Windows.Forms.CheckBox();
            pictureBox1 = new System.Windows.Forms.PictureBox();
            groupBoxRebarBottom = new System.Windows.Forms.GroupBox();
            picIronBottom = new System.Windows.Forms.PictureBox();
            lblRebarTypeBottom = new System.Windows.Forms.Label();
            cboRebarTypeBottom = new CustomComboBox();
            itUserControlNumberIronBottom = new ItUserControlLabelTextBox();
            itUserControlIronExcessBottom = new ItUserControlLabelTextBox();
            groupBoxRebarTop = new System.Windows.Forms.GroupBox();
            picIronTop = new System.Windows.Forms.PictureBox();
            lblRebarTypeTop = new System.Windows.Forms.Label();
            cboRebarTypeTop = new CustomComboBox();
            itUserControlNumberIronTop = new ItUserControlLabelTextBox();
            itUserControlIronExcessTop = new ItUserControlLabelTextBox();
            cmdCancel = new System.Windows.Forms.Button();
            cmdOk = new System.Windows.Forms.Button();
            toolTip1 = new System.Windows.Forms.ToolTip(components);
            groupBoxRectStirrup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)picStirrups).BeginInit();
            groupBoxShapeParameters.SuspendLayout();
            groupBoxLintelDimensions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)pictureBox1).BeginInit();
            groupBoxRebarBottom.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)picIronBottom).BeginInit();
            groupBoxRebarTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)picIronTop).BeginInit();
            SuspendLayout();
            // 
            // groupBoxRectStirrup
            // 
            groupBoxRectStirrup.Controls.Add(picStirrups);
            groupBoxRectStirrup.Controls.Add(groupBoxShapeParameters);
            groupBoxRectStirrup.Controls.Add(cboRebarShape);
            groupBoxRectStirrup.Controls.Add(lblRebarTypeStirrup);
            groupBoxRectStirrup.Controls.Add(lblRebarShape);
            groupBoxRectStirrup.Controls.Add(cboRebarTypeStirrup);
            groupBoxRectStirrup.Controls.Add(itUserControlDistanceStirrups);
            resources.ApplyResources(groupBoxRectStirrup, "groupBoxRectStirrup");
            groupBoxRectStirrup.Name = "groupBoxRectStirrup";
            groupBoxRectStirrup.TabStop = false;
            // 
            // picStirrups
            // 
            picStirrups.Image = Autodesk.Precast.UI.Resources.ResGui.LintelStirrups;
            resources.ApplyResources(picStirrups, "picStirrups");
            picStirrups.Name = "picStirrups";
            picStirrups.TabStop = false;
            // 
            // groupBoxShapeParameters
            // 
            groupBoxShapeParameters.Controls.Add(lblFourthSegment);
            groupBoxShapeParameters.Controls.Add(lblThirdSegment);
            groupBoxShapeParameters.Controls.Add(lblSecondSegment);
            groupBoxShapeParameters.Controls.Add(lblFirstSegment);
            groupBoxShapeParameters.Controls.Add(cboShapeParam4);
            groupBoxShapeParameters.Controls.Add(cboShapeParam3);
            groupBoxShapeParameters.Controls.Add(cboShapeParam2);
            groupBoxShapeParameters.Controls.Add(cboShapeParam1);
            resources.ApplyResources(groupBoxShapeParameters, "groupBoxShapeParameters");
            groupBoxShapeParameters.Name = "groupBoxShapeParameters";
            groupBoxShapeParameters.TabStop = false;
            // 
            // lblFourthSegment
            // 
            resources.ApplyResources(lblFourthSegment, "lblFourthSegment");
            lblFourthSegment.Name = "lblFourthSegment";
            // 
            // lblThirdSegment
            // 
            resources.ApplyResources(lblThirdSegment, "lblThirdSegment");
            lblThirdSegment.Name = "lblThirdSegment";
            // 
            // lblSecondSegment
            // 
            resources.ApplyResources(lblSecondSegment, "lblSecondSegment");
            lblSecondSegment.Name = "lblSecondSegment";
            // 
            // lblFirstSegment
            // 
            resources.ApplyResources(lblFirstSegment, "lblFirstSegment");
            lblFirstSegment.Name = "lblFirstSegment";
            // 
            // cboShapeParam4
            // 
            cboShapeParam4.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            cboShapeParam4.FormattingEnabled = true;
            resources.ApplyResources(cboShapeParam4, "cboShapeParam4");
            cboShapeParam4.Name = "cboShapeParam4";
            // 
            // cboShapeParam3
            // 
            cboShapeParam3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            cboShapeParam3.FormattingEnabled = true;
            resources.ApplyResources(cboShapeParam3, "cboShapeParam3");
            cboShapeParam3.Name = "cboShapeParam3";
            // 
            // cboShapeParam2
            // 
            cboShapeParam2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            cboShapeParam2.FormattingEnabled = true;
            resources.ApplyResources(cboShapeParam2, "cboShapeParam2");
            cboShapeParam2.Name = "cboShapeParam2";
            // 
            // cboShapeParam1
            // 
            cboShapeParam1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            cboShapeParam1.FormattingEnabled = true;
            resources.ApplyResources(cboShapeParam1, "cboShapeParam1");
            cboShapeParam1.Name = "cboShapeParam1";
            // 
            // cboRebarShape
            // 
            cboRebarShape.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            cboRebarShape.FormattingEnabled = true;
            resources.ApplyResources(cboRebarShape, "cboRebarShape");
            cboRebarShape.Name = "cboRebarShape";
            cboRebarShape.SelectedIndexChanged += comboBox_Biegeform_SelectedIndexChanged;
            // 
            // lblRebarTypeStirrup
            // 
            resources.ApplyResources(lblRebarTypeStirrup, "lblRebarTypeStirrup");
            lblRebarTypeStirrup.Name = "lblRebarTypeStirrup";
            // 
            // lblRebarShape
            // 
            resources.ApplyResources(lblRebarShape, "lblRebarShape");
            lblRebarShape.Name = "lblRebarShape";
            // 
            // cboRebarTypeStirrup
            // 
            cboRebarTypeStirrup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            cboRebarTypeStirrup.FormattingEnabled = true;
            resources.ApplyResources(cboRebarTypeStirrup, "cboRebarTypeStirrup");
            cboRebarTypeStirrup.Name = "cboRebarTypeStirrup";
            // 
            // itUserControlDistanceStirrups
            // 
            resources.ApplyResources(itUserControlDistanceStirrups, "itUserControlDistanceStirrups");
            itUserControlDistanceStirrups._ValueUnitType = UiValidator.UiUnitType.UT_Length;
            itUserControlDistanceStirrups.DoubleValue = 0D;
            itUserControlDistanceStirrups.EnabledTextBox = true;
            itUserControlDistanceStirrups.ErrorBackColor = System.Drawing.Color.FromArgb(247, 130, 132);
            itUserControlDistanceStirrups.ErrorForeColor = System.Drawing.Color.Black;
            itUserControlDistanceStirrups.IntegerValue = 0;
            itUserControlDistanceStirrups.Label = "labelText";
            itUserControlDistanceStirrups.Name = "itUserControlDistanceStirrups";
            itUserControlDistanceStirrups.NameTextBox = "textBoxToValidate";
            itUserControlDistanceStirrups.StringValue = "";
            itUserControlDistanceStirrups.VisibleTextBox = true;
            // 
            // groupBoxLintelDimensions
            // 
            groupBoxLintelDimensions.Controls.Add(itUserControlLintelHeight);
            groupBoxLintelDimensions.Controls.Add(itUserControlSupport);
            groupBoxLintelDimensions.Controls.Add(chkToTopEdgeWall);
            resources.ApplyResources(groupBoxLintelDimensions, "groupBoxLintelDimensions");
            groupBoxLintelDimensions.Name = "groupBoxLintelDimensions";
            groupBoxLintelDimensions.TabStop = false;
            // 
            // itUserControlLintelHeight
            // 
            resources.ApplyResources(itUserControlLintelHeight, "itUserControlLintelHeight");
            itUserControlLintelHeight._ValueUnitType = UiValidator.UiUnitType.UT_Length;
            itUserControlLintelHeight.DoubleValue = 0D;
            itUserControlLintelHeight.EnabledTextBox = true;
            itUserControlLintelHeight.ErrorBackColor = System.Drawing.Color.FromArgb(247, 130, 132);
            itUserControlLintelHeight.ErrorForeColor = System.Drawing.Color.Black;
            itUserControlLintelHeight.IntegerValue = 0;
            itUserControlLintelHeight.Label = "labelText";
            itUserControlLintelHeight.Name = "itUserControlLintelHeight";
            itUserControlLintelHeight.NameTextBox = "textBoxToValidate";
            itUserControlLintelHeight.StringValue = "";
            itUserControlLintelHeight.VisibleTextBox = true;
            // 
            // itUserControlSupport
            // 
            resources.ApplyResources(itUserControlSupport, "itUserControlSupport");
            itUserControlSupport._ValueUnitType = UiValidator.UiUnitType.UT_Length;
            itUserControlSupport.DoubleValue = 0D;
            itUserControlSupport.EnabledTextBox = true;
            itUserControlSupport.ErrorBackColor = System.Drawing.Color.FromArgb(247, 130, 132);
            itUserControlSupport.ErrorForeColor = System.Drawing.Color.Black;
            itUserControlSupport.IntegerValue = 0;
            itUserControlSupport.Label = "labelText";
            itUserControlSupport.Name = "itUserControlSupport";
            itUserControlSupport.NameTextBox = "textBoxToValidate";
            itUserControlSupport.StringValue = "";
            itUserControlSupport.VisibleTextBox = true;
            // 
            // chkToTopEdgeWall
            // 
            resources.ApplyResources(chkToTopEdgeWall, "chkToTopEdgeWall");
            chkToTopEdgeWall.Name = "chkToTopEdgeWall";
            chkToTopEdgeWall.UseVisualStyleBackColor = true;
            chkToTopEdgeWall.CheckedChanged += checkBox_BisOberkanteWand_CheckedChanged;
            // 
            // pictureBox1
            // 
            pictureBox1.Image = Autodesk.Precast.UI.Resources.ResGui.Lintel;
            resources.ApplyResources(pictureBox1, "pictureBox1");
            pictureBox1.Name = "pictureBox1";
            pictureBox1.TabStop = false;
            // 
            // groupBoxRebarBottom
            // 
            groupBoxRebarBottom.Controls.Add(picIronBottom);
            groupBoxRebarBottom.Controls.Add(lblRebarTypeBottom);
            groupBoxRebarBottom.Controls.Add(cboRebarTypeBottom);
            groupBoxRebarBottom.Controls.Add(itUserControlNumberIronBottom);
            groupBoxRebarBottom.Controls.Add(itUserControlIronExcessBottom);
            resources.ApplyResources(groupBoxRebarBottom, "groupBoxRebarBottom");
            groupBoxRebarBottom.Name = "groupBoxRebarBottom";
            groupBoxRebarBottom.TabStop = false;
            // 
            // picIronBottom
            // 
            picIronBottom.Image = Autodesk.Precast.UI.Resources.ResGui.LintelBarBottom;
            resources.ApplyResources(picIronBottom, "picIronBottom");
            picIronBottom.Name = "picIronBottom";
            picIronBottom.TabStop = false;
            // 
            // lblRebarTypeBottom
            // 
            resources.ApplyResources(lblRebarTypeBottom, "lblRebarTypeBottom");
            lblRebarTypeBottom.Name = "lblRebarTypeBottom";
            // 
            // cboRebarTypeBottom
            // 
            cboRebarTypeBottom.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            cboRebarTypeBottom.FormattingEnabled = true;
            resources.ApplyResources(cboRebarTypeBottom, "cboRebarTypeBottom");
            cboRebarTypeBottom.Name = "cboRebarTypeBottom";
            // 
            // itUserControlNumberIronBottom
            // 
            resources.ApplyResources(itUserControlNumberIronBottom, "itUserControlNumberIronBottom");
            itUserControlNumberIronBottom._ValueUnitType = UiValidator.UiUnitType.UT_Length;
            itUserControlNumberIronBottom.DoubleValue = 0D;
            itUserControlNumberIronBottom.EnabledTextBox = true;
            itUserControlNumberIronBottom.ErrorBackColor = System.Drawing.Color.FromArgb(247, 130, 132);
            itUserControlNumberIronBottom.ErrorForeColor = System.Drawing.Color.Black;
            itUserControlNumberIronBottom.IntegerValue = 0;
            itUserControlNumberIronBottom.Label = "labelText";
            itUserControlNumberIronBottom.Name = "itUserControlNumberIronBottom";
            itUserControlNumberIronBottom.NameTextBox = "textBoxToValidate";
            itUserControlNumberIronBottom.StringValue = "";
            itUserControlNumberIronBottom.VisibleTextBox = true;
            // 
            // itUserControlIronExcessBottom
            // 
            resources.ApplyResources(itUserControlIronExcessBottom, "itUserControlIronExcessBottom");
            itUserControlIronExcessBottom._ValueUnitType = UiValidator.UiUnitType.UT_Length;
            itUserControlIronExcessBottom.DoubleValue = 0D;
            itUserControlIronExcessBottom.EnabledTextBox = true;
            itUserControlIronExcessBottom.ErrorBackColor = System.Drawing.Color.FromArgb(247, 130, 132);
            itUserControlIronExcessBottom.ErrorForeColor = System.Drawing.Color.Black;
            itUserControlIronExcessBottom.IntegerValue = 0;
            itUserControlIronExcessBottom.Label = "labelText";
            itUserControlIronExcessBottom.Name = "itUserControlIronExcessBottom";
            itUserControlIronExcessBottom.NameTextBox = "textBoxToValidate";
            itUserControlIronExcessBottom.StringValue = "";
            itUserControlIronExcessBottom.VisibleTextBox = true;
            // 
            // groupBoxRebarTop
            // 
            groupBoxRebarTop.Controls.Add(picIronTop);
            groupBoxRebarTop.Controls.Add(lblRebarTypeTop);
            groupBoxRebarTop.Controls.Add(cboRebarTypeTop);
            groupBoxRebarTop.Controls.Add(itUserControlNumberIronTop);
            groupBoxRebarTop.Controls.Add(itUserControlIronExcessTop);
            resources.ApplyResources(groupBoxRebarTop, "groupBoxRebarTop");
            groupBoxRebarTop.Name = "groupBoxRebarTop";
            groupBoxRebarTop.TabStop = false;
            // 
            // picIronTop
            // 
            picIronTop.Image = Autodesk.Precast.UI.Resources.ResGui.LintelBarTop;
            resources.ApplyResources(picIronTop, "picIronTop");
            picIronTop.Name = "picIronTop";
            picIronTop.TabStop = false;
            // 
            // lblRebarTypeTop
            // 
            resources.ApplyResources(lblRebarTypeTop, "lblRebarTypeTop");
            lblRebarTypeTop.Name = "lblRebarTypeTop";
            // 
            // cboRebarTypeTop
            // 
            cboRebarTypeTop.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            cboRebarTypeTop.FormattingEnabled = true;
            resources.ApplyResources(cboRebarTypeTop, "cboRebarTypeTop");
            cboRebarTypeTop.Name = "cboRebarTypeTop";
            // 
            // itUserControlNumberIronTop
            // 
            resources.ApplyResources(itUserControlNumberIronTop, "itUserControlNumberIronTop");
            itUserControlNumberIronTop._ValueUnitType = UiValidator.UiUnitType.UT_Length;
            itUserControlNumberIronTop.DoubleValue = 0D;
            itUserControlNumberIronTop.EnabledTextBox = true;
            itUserControlNumberIronTop.ErrorBackColor = System.Drawing.Color.FromArgb(247, 130, 132);
            itUserControlNumberIronTop.ErrorForeColor = System.Drawing.Color.Black;
            itUserControlNumberIronTop.IntegerValue = 0;
            itUserControlNumberIronTop.Label = "labelText";
            itUserControlNumberIronTop.Name = "itUserControlNumberIronTop";
            itUserControlNumberIronTop.NameTextBox = "textBoxToValidate";
            itUserControlNumberIronTop.StringValue = "";
            itUserControlNumberIronTop.VisibleTextBox = true;
            // 
            // itUserControlIronExcessTop
            // 
            resources.ApplyResources(itUserControlIronExcessTop, "itUserControlIronExcessTop");
            itUserControlIronExcessTop._ValueUnitType = UiValidator.UiUnitType.UT_Length;
            itUserControlIronExcessTop.DoubleValue = 0D;
            itUserControlIronExcessTop.EnabledTextBox = true;
            itUserControlIronExcessTop.ErrorBackColor = System.Drawing.Color.FromArgb(247, 130, 132);
            itUserControlIronExcessTop.ErrorForeColor = System.Drawing.Color.Black;
            itUserControlIronExcessTop.IntegerValue = 0;
            itUserControlIronExcessTop.Label = "labelText";
            itUserControlIronExcessTop.Name = "itUserControlIronExcessTop";
            itUserControlIronExcessTop.NameTextBox = "textBoxToValidate";
            itUserControlIronExcessTop.StringValue = "";
            itUserControlIronExcessTop.VisibleTextBox = true;
            // 
            // cmdCancel
            // 
            resources.ApplyResources(cmdCancel, "cmdCancel");
            cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            cmdCancel.Name = "cmdCancel";
            cmdCancel.UseVisualStyleBackColor = true;
            cmdCancel.Click += btnCancel_Click;
            // 
            // cmdOk
            // 
            resources.ApplyResources(cmdOk, "cmdOk");
            cmdOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            cmdOk.Name = "cmdOk";
            cmdOk.UseVisualStyleBackColor = true;
            cmdOk.Click += btnOk_Click;
            // 
            // ItDlgReinfTypeLintel
            // 
            AcceptButton = cmdOk;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            CancelButton = cmdCancel;
            Controls.Add(cmdCancel);
            Controls.Add(cmdOk);
            Controls.Add(groupBoxRebarTop);
            Controls.Add(groupBoxRebarBottom);
            Controls.Add(pictureBox1);
            Controls.Add(groupBoxLintelDimensions);
            Controls.Add(groupBoxRectStirrup);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ItDlgReinfTypeLintel";
            ShowIcon = false;
            ShowInTaskbar = false;
            FormClosed += ItDlgReinfTypeLintel_FormClosed;
            Load += ItDlgBewTypSturz_Load;
            groupBoxRectStirrup.ResumeLayout(false);
            groupBoxRectStirrup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)picStirrups).EndInit();
            groupBoxShapeParameters.ResumeLayout(false);
            groupBoxShapeParameters.PerformLayout();
            groupBoxLintelDimensions.ResumeLayout(false);
            groupBoxLintelDimensions.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)pictureBox1).EndInit();
            groupBoxRebarBottom.ResumeLayout(false);
            groupBoxRebarBottom.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)picIronBottom).EndInit();
            groupBoxRebarTop.ResumeLayout(false);
            groupBoxRebarTop.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)picIronTop).EndInit();
            ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.GroupBox groupBoxRectStirrup;
        private System.Windows.Forms.Label lblRebarShape;
        private Autodesk.Precast.UI.Config.CustomComboBox cboRebarShape;
        private System.Windows.Forms.Label lblRebarTypeStirrup;
        private Autodesk.Precast.UI.Config.CustomComboBox cboRebarTypeStirrup;
        private System.Windows.Forms.GroupBox groupBoxLintelDimensions;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.GroupBox groupBoxRebarBottom;
        private System.Windows.Forms.Label lblRebarTypeBottom;
        private Autodesk.Precast.UI.Config.CustomComboBox cboRebarTypeBottom;
        private System.Windows.Forms.GroupBox groupBoxRebarTop;
        private System.Windows.Forms.Label lblRebarTypeTop;
        private Autodesk.Precast.UI.Config.CustomComboBox cboRebarTypeTop;
        private System.Windows.Forms.Button cmdCancel;
        private System.Windows.Forms.Button cmdOk;
        private System.Windows.Forms.GroupBox groupBoxShapeParameters;
        private Autodesk.Precast.UI.Config.CustomComboBox cboShapeParam4;
        private Autodesk.Precast.UI.Config.CustomComboBox cboShapeParam3;
        private Autodesk.Precast.UI.Config.CustomComboBox cboShapeParam2;
        private Autodesk.Precast.UI.Config.CustomComboBox cboShapeParam1;
        private System.Windows.Forms.CheckBox chkToTopEdgeWall;
        private System.Windows.Forms.PictureBox picIronTop;
        private System.Windows.Forms.PictureBox picIronBottom;
        private System.Windows.Forms.PictureBox picStirrups;
        private System.Windows.Forms.Label lblFourthSegment;
        private System.Windows.Forms.Label lblThirdSegment;
        private System.Windows.Forms.Label lblSecondSegment;
        private System.Windows.Forms.Label lblFirstSegment;
        private System.Windows.Forms.ToolTip toolTip1;
        private ItUserControlLabelTextBox itUserControlSupport;
        private ItUserControlLabelTextBox itUserControlLintelHeight;
        private ItUserControlLabelTextBox itUserControlNumberIronTop;
        private ItUserControlLabelTextBox itUserControlIronExcessTop;
        private ItUserControlLabelTextBox itUserControlNumberIronBottom;
        private ItUserControlLabelTextBox itUserControlIronExcessBottom;
        private ItUserControlLabelTextBox itUserControlDistanceStirrups;
    }
}
