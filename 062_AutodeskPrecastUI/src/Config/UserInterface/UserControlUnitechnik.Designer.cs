namespace Autodesk.Precast.UI.Config.UserInterface
{
    partial class UserControlUnitechnik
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
            this.grpCAMGeneral = new System.Windows.Forms.GroupBox();
            this.txtDrawingNumber = new Autodesk.Precast.UI.Config.ItUserControlLabelTextBox();
            this.txtComponent = new Autodesk.Precast.UI.Config.ItUserControlLabelTextBox();
            this.txtStorey = new Autodesk.Precast.UI.Config.ItUserControlLabelTextBox();
            this.txtOrderNumber = new Autodesk.Precast.UI.Config.ItUserControlLabelTextBox();
            this.grpCAMProjectDescription = new System.Windows.Forms.GroupBox();
            this.txtProjectLine4 = new Autodesk.Precast.UI.Config.ItUserControlLabelTextBox();
            this.txtProjectLine2 = new Autodesk.Precast.UI.Config.ItUserControlLabelTextBox();
            this.txtProjectLine3 = new Autodesk.Precast.UI.Config.ItUserControlLabelTextBox();
            this.txtProjectLine1 = new Autodesk.Precast.UI.Config.ItUserControlLabelTextBox();
            this.grpCAMDrawing = new System.Windows.Forms.GroupBox();
            this.lblDrawingDate = new System.Windows.Forms.Label();
            this.dateTimePickerDrawingDate = new System.Windows.Forms.DateTimePicker();
            this.txtDrawingRevision = new Autodesk.Precast.UI.Config.ItUserControlLabelTextBox();
            this.txtDrawingAuthor = new Autodesk.Precast.UI.Config.ItUserControlLabelTextBox();
            this.grpCAMOutputFilename = new System.Windows.Forms.GroupBox();
            this.txtFilenamePreview = new System.Windows.Forms.TextBox();
            this.lblFilenamePreview = new System.Windows.Forms.Label();
            this.txtFilenameRule = new Autodesk.Precast.UI.Config.ItUserControlLabelTextBox();
            this.btnFilenameSettings = new System.Windows.Forms.Button();
            this.userControlBuildingOwner = new Autodesk.Precast.UI.Config.UserInterface.UserControlCAMAddress();
            this.userControlBuildingSite = new Autodesk.Precast.UI.Config.UserInterface.UserControlCAMAddress();
            this.grpCAMGeneral.SuspendLayout();
            this.grpCAMProjectDescription.SuspendLayout();
            this.grpCAMDrawing.SuspendLayout();
            this.grpCAMOutputFilename.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpCAMGeneral
            // 
            this.grpCAMGeneral.Controls.Add(this.txtDrawingNumber);
            this.grpCAMGeneral.Controls.Add(this.txtComponent);
            this.grpCAMGeneral.Controls.Add(this.txtStorey);
            this.grpCAMGeneral.Controls.Add(this.txtOrderNumber);
            this.grpCAMGeneral.Location = new System.Drawing.Point(3, 3);
            this.grpCAMGeneral.Name = "grpCAMGeneral";
            this.grpCAMGeneral.Size = new System.Drawing.Size(804, 78);
            this.grpCAMGeneral.TabIndex = 1;
            this.grpCAMGeneral.TabStop = false;
            this.grpCAMGeneral.Text = "General";
            // 
            // txtDrawingNumber
            // 
            this.txtDrawingNumber._LabelName = "lblCAMDrawingNumber";
            this.txtDrawingNumber._ValueUnitType = UiValidator.UiUnitType.UT_Custom;
            this.txtDrawingNumber.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.txtDrawingNumber.EnabledTextBox = true;
            this.txtDrawingNumber.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.txtDrawingNumber.ErrorForeColor = System.Drawing.Color.Black;
            this.txtDrawingNumber.Label = "Drawing Number";
            this.txtDrawingNumber.Location = new System.Drawing.Point(406, 40);
            this.txtDrawingNumber.MaxLength = 8;
            this.txtDrawingNumber.Name = "txtDrawingNumber";
            this.txtDrawingNumber.NameTextBox = "textBoxToValidate";
            this.txtDrawingNumber.Size = new System.Drawing.Size(392, 27);
            this.txtDrawingNumber.TabIndex = 4;
            this.txtDrawingNumber.TextBoxSize = 200;
            this.txtDrawingNumber.VisibleTextBox = true;
            this.txtDrawingNumber.Leave += new System.EventHandler(this.txtFilenameRule_Leave);
            // 
            // txtComponent
            // 
            this.txtComponent._LabelName = "lblCAMComponent";
            this.txtComponent._ValueUnitType = UiValidator.UiUnitType.UT_Custom;
            this.txtComponent.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.txtComponent.EnabledTextBox = true;
            this.txtComponent.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.txtComponent.ErrorForeColor = System.Drawing.Color.Black;
            this.txtComponent.Label = "Component";
            this.txtComponent.Location = new System.Drawing.Point(406, 13);
            this.txtComponent.MaxLength = 5;
            this.txtComponent.Name = "txtComponent";
            this.txtComponent.NameTextBox = "textBoxToValidate";
            this.txtComponent.Size = new System.Drawing.Size(392, 27);
            this.txtComponent.TabIndex = 2;
            this.txtComponent.TextBoxSize = 200;
            this.txtComponent.VisibleTextBox = true;
            this.txtComponent.Leave += new System.EventHandler(this.txtFilenameRule_Leave);
            // 
            // txtStorey
            // 
            this.txtStorey._LabelName = "lblCAMStorey";
            this.txtStorey._ValueUnitType = UiValidator.UiUnitType.UT_Custom;
            this.txtStorey.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.txtStorey.EnabledTextBox = true;
            this.txtStorey.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.txtStorey.ErrorForeColor = System.Drawing.Color.Black;
            this.txtStorey.Label = "Storey";
            this.txtStorey.Location = new System.Drawing.Point(4, 40);
            this.txtStorey.MaxLength = 4;
            this.txtStorey.Name = "txtStorey";
            this.txtStorey.NameTextBox = "textBoxToValidate";
            this.txtStorey.Size = new System.Drawing.Size(380, 27);
            this.txtStorey.TabIndex = 3;
            this.txtStorey.TextBoxSize = 200;
            this.txtStorey.VisibleTextBox = true;
            this.txtStorey.Leave += new System.EventHandler(this.txtFilenameRule_Leave);
            // 
            // txtOrderNumber
            // 
            this.txtOrderNumber._LabelName = "lblCAMOrderNumber";
            this.txtOrderNumber._ValueUnitType = UiValidator.UiUnitType.UT_Custom;
            this.txtOrderNumber.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.txtOrderNumber.EnabledTextBox = true;
            this.txtOrderNumber.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.txtOrderNumber.ErrorForeColor = System.Drawing.Color.Black;
            this.txtOrderNumber.Label = "Order Number";
            this.txtOrderNumber.Location = new System.Drawing.Point(4, 13);
            this.txtOrderNumber.MaxLength = 20;
            this.txtOrderNumber.Name = "txtOrderNumber";
            this.txtOrderNumber.NameTextBox = "textBoxToValidate";
            this.txtOrderNumber.Size = new System.Drawing.Size(380, 27);
            this.txtOrderNumber.TabIndex = 1;
            this.txtOrderNumber.TextBoxSize = 200;
            this.txtOrderNumber.VisibleTextBox = true;
            this.txtOrderNumber.Leave += new System.EventHandler(this.txtFilenameRule_Leave);
            // 
            // grpCAMProjectDescription
            // 
            this.grpCAMProjectDescription.Controls.Add(this.txtProjectLine4);
            this.grpCAMProjectDescription.Controls.Add(this.txtProjectLine2);
            this.grpCAMProjectDescription.Controls.Add(this.txtProjectLine3);
            this.grpCAMProjectDescription.Controls.Add(this.txtProjectLine1);
            this.grpCAMProjectDescription.Location = new System.Drawing.Point(3, 85);
            this.grpCAMProjectDescription.Name = "grpCAMProjectDescription";
            this.grpCAMProjectDescription.Size = new System.Drawing.Size(804, 78);
            this.grpCAMProjectDescription.TabIndex = 2;
            this.grpCAMProjectDescription.TabStop = false;
            this.grpCAMProjectDescription.Text = "Project Description";
            // 
            // txtProjectLine4
            // 
            this.txtProjectLine4._LabelName = "lblCAMProjectDescriptionLine4";
            this.txtProjectLine4._ValueUnitType = UiValidator.UiUnitType.UT_Custom;
            this.txtProjectLine4.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.txtProjectLine4.EnabledTextBox = true;
            this.txtProjectLine4.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.txtProjectLine4.ErrorForeColor = System.Drawing.Color.Black;
            this.txtProjectLine4.Label = "Line 4";
            this.txtProjectLine4.Location = new System.Drawing.Point(406, 40);
            this.txtProjectLine4.MaxLength = 20;
            this.txtProjectLine4.Name = "txtProjectLine4";
            this.txtProjectLine4.NameTextBox = "textBoxToValidate";
            this.txtProjectLine4.Size = new System.Drawing.Size(392, 27);
            this.txtProjectLine4.TabIndex = 8;
            this.txtProjectLine4.TextBoxSize = 200;
            this.txtProjectLine4.VisibleTextBox = true;
            this.txtProjectLine4.Leave += new System.EventHandler(this.txtFilenameRule_Leave);
            // 
            // txtProjectLine2
            // 
            this.txtProjectLine2._LabelName = "lblCAMProjectDescriptionLine2";
            this.txtProjectLine2._ValueUnitType = UiValidator.UiUnitType.UT_Custom;
            this.txtProjectLine2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.txtProjectLine2.EnabledTextBox = true;
            this.txtProjectLine2.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.txtProjectLine2.ErrorForeColor = System.Drawing.Color.Black;
            this.txtProjectLine2.Label = "Line 2";
            this.txtProjectLine2.Location = new System.Drawing.Point(406, 13);
            this.txtProjectLine2.MaxLength = 20;
            this.txtProjectLine2.Name = "txtProjectLine2";
            this.txtProjectLine2.NameTextBox = "textBoxToValidate";
            this.txtProjectLine2.Size = new System.Drawing.Size(392, 27);
            this.txtProjectLine2.TabIndex = 6;
            this.txtProjectLine2.TextBoxSize = 200;
            this.txtProjectLine2.VisibleTextBox = true;
            this.txtProjectLine2.Leave += new System.EventHandler(this.txtFilenameRule_Leave);
            // 
            // txtProjectLine3
            // 
            this.txtProjectLine3._LabelName = "lblCAMProjectDescriptionLine3";
            this.txtProjectLine3._ValueUnitType = UiValidator.UiUnitType.UT_Custom;
            this.txtProjectLine3.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.txtProjectLine3.EnabledTextBox = true;
            this.txtProjectLine3.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.txtProjectLine3.ErrorForeColor = System.Drawing.Color.Black;
            this.txtProjectLine3.Label = "Line 3";
            this.txtProjectLine3.Location = new System.Drawing.Point(4, 40);
            this.txtProjectLine3.MaxLength = 20;
            this.txtProjectLine3.Name = "txtProjectLine3";
            this.txtProjectLine3.NameTextBox = "textBoxToValidate";
            this.txtProjectLine3.Size = new System.Drawing.Size(380, 27);
            this.txtProjectLine3.TabIndex = 7;
            this.txtProjectLine3.TextBoxSize = 200;
            this.txtProjectLine3.VisibleTextBox = true;
            this.txtProjectLine3.Leave += new System.EventHandler(this.txtFilenameRule_Leave);
            // 
            // txtProjectLine1
            // 
            this.txtProjectLine1._LabelName = "lblCAMProjectDescriptionLine1";
            this.txtProjectLine1._ValueUnitType = UiValidator.UiUnitType.UT_Custom;
            this.txtProjectLine1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.txtProjectLine1.EnabledTextBox = true;
            this.txtProjectLine1.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.txtProjectLine1.ErrorForeColor = System.Drawing.Color.Black;
            this.txtProjectLine1.Label = "Line 1";
            this.txtProjectLine1.Location = new System.Drawing.Point(4, 13);
            this.txtProjectLine1.MaxLength = 20;
            this.txtProjectLine1.Name = "txtProjectLine1";
            this.txtProjectLine1.NameTextBox = "textBoxToValidate";
            this.txtProjectLine1.Size = new System.Drawing.Size(380, 27);
            this.txtProjectLine1.TabIndex = 5;
            this.txtProjectLine1.TextBoxSize = 200;
            this.txtProjectLine1.VisibleTextBox = true;
            this.txtProjectLine1.Leave += new System.EventHandler(this.txtFilenameRule_Leave);
            // 
            // grpCAMDrawing
            // 
            this.grpCAMDrawing.Controls.Add(this.lblDrawingDate);
            this.grpCAMDrawing.Controls.Add(this.dateTimePickerDrawingDate);
            this.grpCAMDrawing.Controls.Add(this.txtDrawingRevision);
            this.grpCAMDrawing.Controls.Add(this.txtDrawingAuthor);
            this.grpCAMDrawing.Location = new System.Drawing.Point(3, 331);
            this.grpCAMDrawing.Name = "grpCAMDrawing";
            this.grpCAMDrawing.Size = new System.Drawing.Size(804, 78);
            this.grpCAMDrawing.TabIndex = 19;
            this.grpCAMDrawing.TabStop = false;
            this.grpCAMDrawing.Text = "Drawing";
            // 
            // lblDrawingDate
            // 
            this.lblDrawingDate.AutoSize = true;
            this.lblDrawingDate.Location = new System.Drawing.Point(6, 21);
            this.lblDrawingDate.Name = "lblDrawingDate";
            this.lblDrawingDate.Size = new System.Drawing.Size(72, 13);
            this.lblDrawingDate.TabIndex = 7;
            this.lblDrawingDate.Text = "Drawing Date";
            // 
            // dateTimePickerDrawingDate
            // 
            this.dateTimePickerDrawingDate.Location = new System.Drawing.Point(188, 18);
            this.dateTimePickerDrawingDate.Name = "dateTimePickerDrawingDate";
            this.dateTimePickerDrawingDate.Size = new System.Drawing.Size(196, 20);
            this.dateTimePickerDrawingDate.TabIndex = 19;
            this.dateTimePickerDrawingDate.Value = new System.DateTime(2017, 5, 22, 0, 0, 0, 0);
            this.dateTimePickerDrawingDate.Leave += new System.EventHandler(this.txtFilenameRule_Leave);
            // 
            // txtDrawingRevision
            // 
            this.txtDrawingRevision._LabelName = "lblCAMDrawingRevision";
            this.txtDrawingRevision._ValueUnitType = UiValidator.UiUnitType.UT_Custom;
            this.txtDrawingRevision.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.txtDrawingRevision.EnabledTextBox = true;
            this.txtDrawingRevision.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.txtDrawingRevision.ErrorForeColor = System.Drawing.Color.Black;
            this.txtDrawingRevision.Label = "Drawing Revision";
            this.txtDrawingRevision.Location = new System.Drawing.Point(406, 13);
            this.txtDrawingRevision.MaxLength = 2;
            this.txtDrawingRevision.Name = "txtDrawingRevision";
            this.txtDrawingRevision.NameTextBox = "textBoxToValidate";
            this.txtDrawingRevision.Size = new System.Drawing.Size(392, 27);
            this.txtDrawingRevision.TabIndex = 20;
            this.txtDrawingRevision.TextBoxSize = 200;
            this.txtDrawingRevision.VisibleTextBox = true;
            this.txtDrawingRevision.Leave += new System.EventHandler(this.txtFilenameRule_Leave);
            // 
            // txtDrawingAuthor
            // 
            this.txtDrawingAuthor._LabelName = "lblCAMDrawingAuthor";
            this.txtDrawingAuthor._ValueUnitType = UiValidator.UiUnitType.UT_Custom;
            this.txtDrawingAuthor.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.txtDrawingAuthor.EnabledTextBox = true;
            this.txtDrawingAuthor.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.txtDrawingAuthor.ErrorForeColor = System.Drawing.Color.Black;
            this.txtDrawingAuthor.Label = "Drawing Author";
            this.txtDrawingAuthor.Location = new System.Drawing.Point(4, 40);
            this.txtDrawingAuthor.MaxLength = 40;
            this.txtDrawingAuthor.Name = "txtDrawingAuthor";
            this.txtDrawingAuthor.NameTextBox = "textBoxToValidate";
            this.txtDrawingAuthor.Size = new System.Drawing.Size(794, 27);
            this.txtDrawingAuthor.TabIndex = 21;
            this.txtDrawingAuthor.TextBoxSize = 612;
            this.txtDrawingAuthor.VisibleTextBox = true;
            this.txtDrawingAuthor.Leave += new System.EventHandler(this.txtFilenameRule_Leave);
            // 
            // grpCAMOutputFilename
            // 
            this.grpCAMOutputFilename.Controls.Add(this.txtFilenamePreview);
            this.grpCAMOutputFilename.Controls.Add(this.lblFilenamePreview);
            this.grpCAMOutputFilename.Controls.Add(this.txtFilenameRule);
            this.grpCAMOutputFilename.Controls.Add(this.btnFilenameSettings);
            this.grpCAMOutputFilename.Location = new System.Drawing.Point(3, 413);
            this.grpCAMOutputFilename.Name = "grpCAMOutputFilename";
            this.grpCAMOutputFilename.Size = new System.Drawing.Size(804, 78);
            this.grpCAMOutputFilename.TabIndex = 22;
            this.grpCAMOutputFilename.TabStop = false;
            this.grpCAMOutputFilename.Text = "General";
            // 
            // txtFilenamePreview
            // 
            this.txtFilenamePreview.Location = new System.Drawing.Point(188, 45);
            this.txtFilenamePreview.Name = "txtFilenamePreview";
            this.txtFilenamePreview.ReadOnly = true;
            this.txtFilenamePreview.Size = new System.Drawing.Size(610, 20);
            this.txtFilenamePreview.TabIndex = 25;
            // 
            // lblFilenamePreview
            // 
            this.lblFilenamePreview.AutoSize = true;
            this.lblFilenamePreview.Location = new System.Drawing.Point(6, 48);
            this.lblFilenamePreview.Name = "lblFilenamePreview";
            this.lblFilenamePreview.Size = new System.Drawing.Size(90, 13);
            this.lblFilenamePreview.TabIndex = 24;
            this.lblFilenamePreview.Text = "Filename Preview";
            // 
            // txtFilenameRule
            // 
            this.txtFilenameRule._LabelName = "lblCAMExampleFilename";
            this.txtFilenameRule._ValueUnitType = UiValidator.UiUnitType.UT_Custom;
            this.txtFilenameRule.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.txtFilenameRule.EnabledTextBox = true;
            this.txtFilenameRule.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.txtFilenameRule.ErrorForeColor = System.Drawing.Color.Black;
            this.txtFilenameRule.Label = "Filename Rule";
            this.txtFilenameRule.Location = new System.Drawing.Point(4, 13);
            this.txtFilenameRule.MaxLength = 32767;
            this.txtFilenameRule.Name = "txtFilenameRule";
            this.txtFilenameRule.NameTextBox = "textBoxToValidate";
            this.txtFilenameRule.Size = new System.Drawing.Size(794, 27);
            this.txtFilenameRule.TabIndex = 22;
            this.txtFilenameRule.TextBoxSize = 612;
            this.txtFilenameRule.VisibleTextBox = true;
            this.txtFilenameRule.Leave += new System.EventHandler(this.txtFilenameRule_Leave);
            // 
            // btnFilenameSettings
            // 
            this.btnFilenameSettings.Location = new System.Drawing.Point(340, 17);
            this.btnFilenameSettings.Name = "btnFilenameSettings";
            this.btnFilenameSettings.Size = new System.Drawing.Size(135, 23);
            this.btnFilenameSettings.TabIndex = 23;
            this.btnFilenameSettings.Text = "Filename Settings";
            this.btnFilenameSettings.UseVisualStyleBackColor = true;
            this.btnFilenameSettings.Visible = false;
            // 
            // userControlBuildingOwner
            // 
            this.userControlBuildingOwner.AddressName = "";
            this.userControlBuildingOwner.GroupBoxLabel = "Building Owner";
            this.userControlBuildingOwner.GroupBoxName = "grpBuildingOwnerAddress";
            this.userControlBuildingOwner.Location = new System.Drawing.Point(1, 248);
            this.userControlBuildingOwner.Name = "userControlBuildingOwner";
            this.userControlBuildingOwner.Place = "";
            this.userControlBuildingOwner.PostCode = "";
            this.userControlBuildingOwner.Size = new System.Drawing.Size(806, 90);
            this.userControlBuildingOwner.Street = "";
            this.userControlBuildingOwner.TabIndex = 14;
            this.userControlBuildingOwner.LeaveTextbox += new System.EventHandler<System.EventArgs>(this.txtFilenameRule_Leave);
            // 
            // userControlBuildingSite
            // 
            this.userControlBuildingSite.AddressName = "";
            this.userControlBuildingSite.GroupBoxLabel = "Building Site";
            this.userControlBuildingSite.GroupBoxName = "grpBuildingSiteAddress";
            this.userControlBuildingSite.Location = new System.Drawing.Point(1, 166);
            this.userControlBuildingSite.Name = "userControlBuildingSite";
            this.userControlBuildingSite.Place = "";
            this.userControlBuildingSite.PostCode = "";
            this.userControlBuildingSite.Size = new System.Drawing.Size(806, 90);
            this.userControlBuildingSite.Street = "";
            this.userControlBuildingSite.TabIndex = 9;
            this.userControlBuildingSite.LeaveTextbox += new System.EventHandler<System.EventArgs>(this.txtFilenameRule_Leave);
            // 
            // UserControlUnitechnik
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grpCAMOutputFilename);
            this.Controls.Add(this.grpCAMDrawing);
            this.Controls.Add(this.userControlBuildingOwner);
            this.Controls.Add(this.userControlBuildingSite);
            this.Controls.Add(this.grpCAMProjectDescription);
            this.Controls.Add(this.grpCAMGeneral);
            this.Name = "UserControlUnitechnik";
            this.Size = new System.Drawing.Size(810, 550);
            this.grpCAMGeneral.ResumeLayout(false);
            this.grpCAMProjectDescription.ResumeLayout(false);
            this.grpCAMDrawing.ResumeLayout(false);
            this.grpCAMDrawing.PerformLayout();
            this.grpCAMOutputFilename.ResumeLayout(false);
            this.grpCAMOutputFilename.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox grpCAMGeneral;
        private ItUserControlLabelTextBox txtOrderNumber;
        private ItUserControlLabelTextBox txtDrawingNumber;
        private ItUserControlLabelTextBox txtComponent;
        private ItUserControlLabelTextBox txtStorey;
        private System.Windows.Forms.GroupBox grpCAMProjectDescription;
        private ItUserControlLabelTextBox txtProjectLine4;
        private ItUserControlLabelTextBox txtProjectLine2;
        private ItUserControlLabelTextBox txtProjectLine3;
        private ItUserControlLabelTextBox txtProjectLine1;
        private UserControlCAMAddress userControlBuildingSite;
        private UserControlCAMAddress userControlBuildingOwner;
        private System.Windows.Forms.GroupBox grpCAMDrawing;
        private System.Windows.Forms.Label lblDrawingDate;
        private System.Windows.Forms.DateTimePicker dateTimePickerDrawingDate;
        private ItUserControlLabelTextBox txtDrawingRevision;
        private ItUserControlLabelTextBox txtDrawingAuthor;
        private System.Windows.Forms.GroupBox grpCAMOutputFilename;
        private System.Windows.Forms.Button btnFilenameSettings;
        private ItUserControlLabelTextBox txtFilenameRule;
        private System.Windows.Forms.Label lblFilenamePreview;
        private System.Windows.Forms.TextBox txtFilenamePreview;
    }
}
