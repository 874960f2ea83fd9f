namespace Autodesk.Precast.UI.Config.UserInterface
{
    partial class UserControlPXML
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.grpCAMGeneral = new System.Windows.Forms.GroupBox();
            this.txtDrawingNumber = new Autodesk.Precast.UI.Config.ItUserControlLabelTextBox();
            this.txtComponent = new Autodesk.Precast.UI.Config.ItUserControlLabelTextBox();
            this.txtStorey = new Autodesk.Precast.UI.Config.ItUserControlLabelTextBox();
            this.txtOrderNumber = new Autodesk.Precast.UI.Config.ItUserControlLabelTextBox();
            this.grpCAMGenericOrderInfo = new System.Windows.Forms.GroupBox();
            this.txtGenericOrderInfo01 = new Autodesk.Precast.UI.Config.ItUserControlLabelTextBox();
            this.txtGenericOrderInfo02 = new Autodesk.Precast.UI.Config.ItUserControlLabelTextBox();
            this.txtGenericOrderInfo03 = new Autodesk.Precast.UI.Config.ItUserControlLabelTextBox();
            this.txtGenericOrderInfo04 = new Autodesk.Precast.UI.Config.ItUserControlLabelTextBox();
            this.txtGenericOrderInfo05 = new Autodesk.Precast.UI.Config.ItUserControlLabelTextBox();
            this.txtGenericOrderInfo06 = new Autodesk.Precast.UI.Config.ItUserControlLabelTextBox();
            this.txtGenericOrderInfo07 = new Autodesk.Precast.UI.Config.ItUserControlLabelTextBox();
            this.txtGenericOrderInfo08 = new Autodesk.Precast.UI.Config.ItUserControlLabelTextBox();
            this.txtGenericOrderInfo09 = new Autodesk.Precast.UI.Config.ItUserControlLabelTextBox();
            this.txtGenericOrderInfo10 = new Autodesk.Precast.UI.Config.ItUserControlLabelTextBox();
            this.txtGenericOrderInfo11 = new Autodesk.Precast.UI.Config.ItUserControlLabelTextBox();
            this.txtGenericOrderInfo12 = new Autodesk.Precast.UI.Config.ItUserControlLabelTextBox();
            this.txtGenericOrderInfo13 = new Autodesk.Precast.UI.Config.ItUserControlLabelTextBox();
            this.txtGenericOrderInfo14 = new Autodesk.Precast.UI.Config.ItUserControlLabelTextBox();
            this.txtGenericOrderInfo15 = new Autodesk.Precast.UI.Config.ItUserControlLabelTextBox();
            this.txtGenericOrderInfo16 = new Autodesk.Precast.UI.Config.ItUserControlLabelTextBox();
            this.txtGenericOrderInfo17 = new Autodesk.Precast.UI.Config.ItUserControlLabelTextBox();
            this.txtGenericOrderInfo18 = new Autodesk.Precast.UI.Config.ItUserControlLabelTextBox();
            this.txtGenericOrderInfo19 = new Autodesk.Precast.UI.Config.ItUserControlLabelTextBox();
            this.txtGenericOrderInfo20 = new Autodesk.Precast.UI.Config.ItUserControlLabelTextBox();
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
            this.grpCAMGeneral.SuspendLayout();
            this.grpCAMGenericOrderInfo.SuspendLayout();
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
            this.grpCAMGeneral.Size = new System.Drawing.Size(810, 78);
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
            this.txtDrawingNumber.MaxLength = 32767;
            this.txtDrawingNumber.Name = "txtDrawingNumber";
            this.txtDrawingNumber.NameTextBox = "textBoxToValidate";
            this.txtDrawingNumber.Size = new System.Drawing.Size(398, 27);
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
            this.txtComponent.MaxLength = 32767;
            this.txtComponent.Name = "txtComponent";
            this.txtComponent.NameTextBox = "textBoxToValidate";
            this.txtComponent.Size = new System.Drawing.Size(398, 27);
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
            this.txtStorey.Location = new System.Drawing.Point(5, 40);
            this.txtStorey.MaxLength = 32767;
            this.txtStorey.Name = "txtStorey";
            this.txtStorey.NameTextBox = "textBoxToValidate";
            this.txtStorey.Size = new System.Drawing.Size(398, 34);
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
            this.txtOrderNumber.Location = new System.Drawing.Point(5, 13);
            this.txtOrderNumber.MaxLength = 32767;
            this.txtOrderNumber.Name = "txtOrderNumber";
            this.txtOrderNumber.NameTextBox = "textBoxToValidate";
            this.txtOrderNumber.Size = new System.Drawing.Size(398, 34);
            this.txtOrderNumber.TabIndex = 1;
            this.txtOrderNumber.TextBoxSize = 200;
            this.txtOrderNumber.VisibleTextBox = true;
            this.txtOrderNumber.Leave += new System.EventHandler(this.txtFilenameRule_Leave);
            // 
            // grpCAMGenericOrderInfo
            // 
            this.grpCAMGenericOrderInfo.Controls.Add(this.txtGenericOrderInfo01);
            this.grpCAMGenericOrderInfo.Controls.Add(this.txtGenericOrderInfo02);
            this.grpCAMGenericOrderInfo.Controls.Add(this.txtGenericOrderInfo03);
            this.grpCAMGenericOrderInfo.Controls.Add(this.txtGenericOrderInfo04);
            this.grpCAMGenericOrderInfo.Controls.Add(this.txtGenericOrderInfo05);
            this.grpCAMGenericOrderInfo.Controls.Add(this.txtGenericOrderInfo06);
            this.grpCAMGenericOrderInfo.Controls.Add(this.txtGenericOrderInfo07);
            this.grpCAMGenericOrderInfo.Controls.Add(this.txtGenericOrderInfo08);
            this.grpCAMGenericOrderInfo.Controls.Add(this.txtGenericOrderInfo09);
            this.grpCAMGenericOrderInfo.Controls.Add(this.txtGenericOrderInfo10);
            this.grpCAMGenericOrderInfo.Controls.Add(this.txtGenericOrderInfo11);
            this.grpCAMGenericOrderInfo.Controls.Add(this.txtGenericOrderInfo12);
            this.grpCAMGenericOrderInfo.Controls.Add(this.txtGenericOrderInfo13);
            this.grpCAMGenericOrderInfo.Controls.Add(this.txtGenericOrderInfo14);
            this.grpCAMGenericOrderInfo.Controls.Add(this.txtGenericOrderInfo15);
            this.grpCAMGenericOrderInfo.Controls.Add(this.txtGenericOrderInfo16);
            this.grpCAMGenericOrderInfo.Controls.Add(this.txtGenericOrderInfo17);
            this.grpCAMGenericOrderInfo.Controls.Add(this.txtGenericOrderInfo18);
            this.grpCAMGenericOrderInfo.Controls.Add(this.txtGenericOrderInfo19);
            this.grpCAMGenericOrderInfo.Controls.Add(this.txtGenericOrderInfo20);
            this.grpCAMGenericOrderInfo.Location = new System.Drawing.Point(3, 85);
            this.grpCAMGenericOrderInfo.Name = "grpCAMGenericOrderInfo";
            this.grpCAMGenericOrderInfo.Size = new System.Drawing.Size(810, 310);
            this.grpCAMGenericOrderInfo.TabIndex = 5;
            this.grpCAMGenericOrderInfo.TabStop = false;
            this.grpCAMGenericOrderInfo.Text = "Generic Order Info";
            // 
            // txtGenericOrderInfo01
            // 
            this.txtGenericOrderInfo01._LabelName = "lblGenericOrderInfo1";
            this.txtGenericOrderInfo01._ValueUnitType = UiValidator.UiUnitType.UT_Custom;
            this.txtGenericOrderInfo01.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.txtGenericOrderInfo01.EnabledTextBox = true;
            this.txtGenericOrderInfo01.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.txtGenericOrderInfo01.ErrorForeColor = System.Drawing.Color.Black;
            this.txtGenericOrderInfo01.Label = "Line 1";
            this.txtGenericOrderInfo01.Location = new System.Drawing.Point(5, 14);
            this.txtGenericOrderInfo01.MaxLength = 32767;
            this.txtGenericOrderInfo01.Name = "txtGenericOrderInfo01";
            this.txtGenericOrderInfo01.NameTextBox = "textBoxToValidate";
            this.txtGenericOrderInfo01.Size = new System.Drawing.Size(398, 32);
            this.txtGenericOrderInfo01.TabIndex = 5;
            this.txtGenericOrderInfo01.TextBoxSize = 200;
            this.txtGenericOrderInfo01.VisibleTextBox = true;
            this.txtGenericOrderInfo01.Leave += new System.EventHandler(this.txtFilenameRule_Leave);
            // 
            // txtGenericOrderInfo02
            // 
            this.txtGenericOrderInfo02._LabelName = "lblGenericOrderInfo2";
            this.txtGenericOrderInfo02._ValueUnitType = UiValidator.UiUnitType.UT_Custom;
            this.txtGenericOrderInfo02.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.txtGenericOrderInfo02.EnabledTextBox = true;
            this.txtGenericOrderInfo02.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.txtGenericOrderInfo02.ErrorForeColor = System.Drawing.Color.Black;
            this.txtGenericOrderInfo02.Label = "Line 2";
            this.txtGenericOrderInfo02.Location = new System.Drawing.Point(406, 14);
            this.txtGenericOrderInfo02.MaxLength = 32767;
            this.txtGenericOrderInfo02.Name = "txtGenericOrderInfo02";
            this.txtGenericOrderInfo02.NameTextBox = "textBoxToValidate";
            this.txtGenericOrderInfo02.Size = new System.Drawing.Size(398, 32);
            this.txtGenericOrderInfo02.TabIndex = 6;
            this.txtGenericOrderInfo02.TextBoxSize = 200;
            this.txtGenericOrderInfo02.VisibleTextBox = true;
            this.txtGenericOrderInfo02.Leave += new System.EventHandler(this.txtFilenameRule_Leave);
            // 
            // txtGenericOrderInfo03
            // 
            this.txtGenericOrderInfo03._LabelName = "lblGenericOrderInfo3";
            this.txtGenericOrderInfo03._ValueUnitType = UiValidator.UiUnitType.UT_Custom;
            this.txtGenericOrderInfo03.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.txtGenericOrderInfo03.EnabledTextBox = true;
            this.txtGenericOrderInfo03.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.txtGenericOrderInfo03.ErrorForeColor = System.Drawing.Color.Black;
            this.txtGenericOrderInfo03.Label = "Line 3";
            this.txtGenericOrderInfo03.Location = new System.Drawing.Point(5, 43);
            this.txtGenericOrderInfo03.MaxLength = 32767;
            this.txtGenericOrderInfo03.Name = "txtGenericOrderInfo03";
            this.txtGenericOrderInfo03.NameTextBox = "textBoxToValidate";
            this.txtGenericOrderInfo03.Size = new System.Drawing.Size(398, 32);
            this.txtGenericOrderInfo03.TabIndex = 7;
            this.txtGenericOrderInfo03.TextBoxSize = 200;
            this.txtGenericOrderInfo03.VisibleTextBox = true;
            this.txtGenericOrderInfo03.Leave += new System.EventHandler(this.txtFilenameRule_Leave);
            // 
            // txtGenericOrderInfo04
            // 
            this.txtGenericOrderInfo04._LabelName = "lblGenericOrderInfo4";
            this.txtGenericOrderInfo04._ValueUnitType = UiValidator.UiUnitType.UT_Custom;
            this.txtGenericOrderInfo04.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.txtGenericOrderInfo04.EnabledTextBox = true;
            this.txtGenericOrderInfo04.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.txtGenericOrderInfo04.ErrorForeColor = System.Drawing.Color.Black;
            this.txtGenericOrderInfo04.Label = "Line 4";
            this.txtGenericOrderInfo04.Location = new System.Drawing.Point(406, 43);
            this.txtGenericOrderInfo04.MaxLength = 32767;
            this.txtGenericOrderInfo04.Name = "txtGenericOrderInfo04";
            this.txtGenericOrderInfo04.NameTextBox = "textBoxToValidate";
            this.txtGenericOrderInfo04.Size = new System.Drawing.Size(398, 32);
            this.txtGenericOrderInfo04.TabIndex = 8;
            this.txtGenericOrderInfo04.TextBoxSize = 200;
            this.txtGenericOrderInfo04.VisibleTextBox = true;
            this.txtGenericOrderInfo04.Leave += new System.EventHandler(this.txtFilenameRule_Leave);
            // 
            // txtGenericOrderInfo05
            // 
            this.txtGenericOrderInfo05._LabelName = "lblGenericOrderInfo5";
            this.txtGenericOrderInfo05._ValueUnitType = UiValidator.UiUnitType.UT_Custom;
            this.txtGenericOrderInfo05.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.txtGenericOrderInfo05.EnabledTextBox = true;
            this.txtGenericOrderInfo05.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.txtGenericOrderInfo05.ErrorForeColor = System.Drawing.Color.Black;
            this.txtGenericOrderInfo05.Label = "Line 1";
            this.txtGenericOrderInfo05.Location = new System.Drawing.Point(5, 72);
            this.txtGenericOrderInfo05.MaxLength = 32767;
            this.txtGenericOrderInfo05.Name = "txtGenericOrderInfo05";
            this.txtGenericOrderInfo05.NameTextBox = "textBoxToValidate";
            this.txtGenericOrderInfo05.Size = new System.Drawing.Size(398, 32);
            this.txtGenericOrderInfo05.TabIndex = 9;
            this.txtGenericOrderInfo05.TextBoxSize = 200;
            this.txtGenericOrderInfo05.VisibleTextBox = true;
            this.txtGenericOrderInfo05.Leave += new System.EventHandler(this.txtFilenameRule_Leave);
            // 
            // txtGenericOrderInfo06
            // 
            this.txtGenericOrderInfo06._LabelName = "lblGenericOrderInfo6";
            this.txtGenericOrderInfo06._ValueUnitType = UiValidator.UiUnitType.UT_Custom;
            this.txtGenericOrderInfo06.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.txtGenericOrderInfo06.EnabledTextBox = true;
            this.txtGenericOrderInfo06.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.txtGenericOrderInfo06.ErrorForeColor = System.Drawing.Color.Black;
            this.txtGenericOrderInfo06.Label = "Line 2";
            this.txtGenericOrderInfo06.Location = new System.Drawing.Point(406, 72);
            this.txtGenericOrderInfo06.MaxLength = 32767;
            this.txtGenericOrderInfo06.Name = "txtGenericOrderInfo06";
            this.txtGenericOrderInfo06.NameTextBox = "textBoxToValidate";
            this.txtGenericOrderInfo06.Size = new System.Drawing.Size(398, 32);
            this.txtGenericOrderInfo06.TabIndex = 10;
            this.txtGenericOrderInfo06.TextBoxSize = 200;
            this.txtGenericOrderInfo06.VisibleTextBox = true;
            this.txtGenericOrderInfo06.Leave += new System.EventHandler(this.txtFilenameRule_Leave);
            // 
            // txtGenericOrderInfo07
            // 
            this.txtGenericOrderInfo07._LabelName = "lblGenericOrderInfo7";
            this.txtGenericOrderInfo07._ValueUnitType = UiValidator.UiUnitType.UT_Custom;
            this.txtGenericOrderInfo07.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.txtGenericOrderInfo07.EnabledTextBox = true;
            this.txtGenericOrderInfo07.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.txtGenericOrderInfo07.ErrorForeColor = System.Drawing.Color.Black;
            this.txtGenericOrderInfo07.Label = "Line 3";
            this.txtGenericOrderInfo07.Location = new System.Drawing.Point(5, 101);
            this.txtGenericOrderInfo07.MaxLength = 32767;
            this.txtGenericOrderInfo07.Name = "txtGenericOrderInfo07";
            this.txtGenericOrderInfo07.NameTextBox = "textBoxToValidate";
            this.txtGenericOrderInfo07.Size = new System.Drawing.Size(398, 32);
            this.txtGenericOrderInfo07.TabIndex = 11;
            this.txtGenericOrderInfo07.TextBoxSize = 200;
            this.txtGenericOrderInfo07.VisibleTextBox = true;
            this.txtGenericOrderInfo07.Leave += new System.EventHandler(this.txtFilenameRule_Leave);
            // 
            // txtGenericOrderInfo08
            // 
            this.txtGenericOrderInfo08._LabelName = "lblGenericOrderInfo8";
            this.txtGenericOrderInfo08._ValueUnitType = UiValidator.UiUnitType.UT_Custom;
            this.txtGenericOrderInfo08.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.txtGenericOrderInfo08.EnabledTextBox = true;
            this.txtGenericOrderInfo08.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.txtGenericOrderInfo08.ErrorForeColor = System.Drawing.Color.Black;
            this.txtGenericOrderInfo08.Label = "Line 4";
            this.txtGenericOrderInfo08.Location = new System.Drawing.Point(406, 101);
            this.txtGenericOrderInfo08.MaxLength = 32767;
            this.txtGenericOrderInfo08.Name = "txtGenericOrderInfo08";
            this.txtGenericOrderInfo08.NameTextBox = "textBoxToValidate";
            this.txtGenericOrderInfo08.Size = new System.Drawing.Size(398, 32);
            this.txtGenericOrderInfo08.TabIndex = 12;
            this.txtGenericOrderInfo08.TextBoxSize = 200;
            this.txtGenericOrderInfo08.VisibleTextBox = true;
            this.txtGenericOrderInfo08.Leave += new System.EventHandler(this.txtFilenameRule_Leave);
            // 
            // txtGenericOrderInfo09
            // 
            this.txtGenericOrderInfo09._LabelName = "lblGenericOrderInfo9";
            this.txtGenericOrderInfo09._ValueUnitType = UiValidator.UiUnitType.UT_Custom;
            this.txtGenericOrderInfo09.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.txtGenericOrderInfo09.EnabledTextBox = true;
            this.txtGenericOrderInfo09.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.txtGenericOrderInfo09.ErrorForeColor = System.Drawing.Color.Black;
            this.txtGenericOrderInfo09.Label = "Line 1";
            this.txtGenericOrderInfo09.Location = new System.Drawing.Point(5, 130);
            this.txtGenericOrderInfo09.MaxLength = 32767;
            this.txtGenericOrderInfo09.Name = "txtGenericOrderInfo09";
            this.txtGenericOrderInfo09.NameTextBox = "textBoxToValidate";
            this.txtGenericOrderInfo09.Size = new System.Drawing.Size(398, 32);
            this.txtGenericOrderInfo09.TabIndex = 13;
            this.txtGenericOrderInfo09.TextBoxSize = 200;
            this.txtGenericOrderInfo09.VisibleTextBox = true;
            this.txtGenericOrderInfo09.Leave += new System.EventHandler(this.txtFilenameRule_Leave);
            // 
            // txtGenericOrderInfo10
            // 
            this.txtGenericOrderInfo10._LabelName = "lblGenericOrderInfo10";
            this.txtGenericOrderInfo10._ValueUnitType = UiValidator.UiUnitType.UT_Custom;
            this.txtGenericOrderInfo10.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.txtGenericOrderInfo10.EnabledTextBox = true;
            this.txtGenericOrderInfo10.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.txtGenericOrderInfo10.ErrorForeColor = System.Drawing.Color.Black;
            this.txtGenericOrderInfo10.Label = "Line 2";
            this.txtGenericOrderInfo10.Location = new System.Drawing.Point(406, 130);
            this.txtGenericOrderInfo10.MaxLength = 32767;
            this.txtGenericOrderInfo10.Name = "txtGenericOrderInfo10";
            this.txtGenericOrderInfo10.NameTextBox = "textBoxToValidate";
            this.txtGenericOrderInfo10.Size = new System.Drawing.Size(398, 32);
            this.txtGenericOrderInfo10.TabIndex = 14;
            this.txtGenericOrderInfo10.TextBoxSize = 200;
            this.txtGenericOrderInfo10.VisibleTextBox = true;
            this.txtGenericOrderInfo10.Leave += new System.EventHandler(this.txtFilenameRule_Leave);
            // 
            // txtGenericOrderInfo11
            // 
            this.txtGenericOrderInfo11._LabelName = "lblGenericOrderInfo11";
            this.txtGenericOrderInfo11._ValueUnitType = UiValidator.UiUnitType.UT_Custom;
            this.txtGenericOrderInfo11.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.txtGenericOrderInfo11.EnabledTextBox = true;
            this.txtGenericOrderInfo11.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.txtGenericOrderInfo11.ErrorForeColor = System.Drawing.Color.Black;
            this.txtGenericOrderInfo11.Label = "Line 3";
            this.txtGenericOrderInfo11.Location = new System.Drawing.Point(5, 159);
            this.txtGenericOrderInfo11.MaxLength = 32767;
            this.txtGenericOrderInfo11.Name = "txtGenericOrderInfo11";
            this.txtGenericOrderInfo11.NameTextBox = "textBoxToValidate";
            this.txtGenericOrderInfo11.Size = new System.Drawing.Size(398, 32);
            this.txtGenericOrderInfo11.TabIndex = 15;
            this.txtGenericOrderInfo11.TextBoxSize = 200;
            this.txtGenericOrderInfo11.VisibleTextBox = true;
            this.txtGenericOrderInfo11.Leave += new System.EventHandler(this.txtFilenameRule_Leave);
            // 
            // txtGenericOrderInfo12
            // 
            this.txtGenericOrderInfo12._LabelName = "lblGenericOrderInfo12";
            this.txtGenericOrderInfo12._ValueUnitType = UiValidator.UiUnitType.UT_Custom;
            this.txtGenericOrderInfo12.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.txtGenericOrderInfo12.EnabledTextBox = true;
            this.txtGenericOrderInfo12.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.txtGenericOrderInfo12.ErrorForeColor = System.Drawing.Color.Black;
            this.txtGenericOrderInfo12.Label = "Line 4";
            this.txtGenericOrderInfo12.Location = new System.Drawing.Point(406, 159);
            this.txtGenericOrderInfo12.MaxLength = 32767;
            this.txtGenericOrderInfo12.Name = "txtGenericOrderInfo12";
            this.txtGenericOrderInfo12.NameTextBox = "textBoxToValidate";
            this.txtGenericOrderInfo12.Size = new System.Drawing.Size(398, 32);
            this.txtGenericOrderInfo12.TabIndex = 16;
            this.txtGenericOrderInfo12.TextBoxSize = 200;
            this.txtGenericOrderInfo12.VisibleTextBox = true;
            this.txtGenericOrderInfo12.Leave += new System.EventHandler(this.txtFilenameRule_Leave);
            // 
            // txtGenericOrderInfo13
            // 
            this.txtGenericOrderInfo13._LabelName = "lblGenericOrderInfo13";
            this.txtGenericOrderInfo13._ValueUnitType = UiValidator.UiUnitType.UT_Custom;
            this.txtGenericOrderInfo13.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.txtGenericOrderInfo13.EnabledTextBox = true;
            this.txtGenericOrderInfo13.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.txtGenericOrderInfo13.ErrorForeColor = System.Drawing.Color.Black;
            this.txtGenericOrderInfo13.Label = "Line 1";
            this.txtGenericOrderInfo13.Location = new System.Drawing.Point(5, 188);
            this.txtGenericOrderInfo13.MaxLength = 32767;
            this.txtGenericOrderInfo13.Name = "txtGenericOrderInfo13";
            this.txtGenericOrderInfo13.NameTextBox = "textBoxToValidate";
            this.txtGenericOrderInfo13.Size = new System.Drawing.Size(398, 32);
            this.txtGenericOrderInfo13.TabIndex = 17;
            this.txtGenericOrderInfo13.TextBoxSize = 200;
            this.txtGenericOrderInfo13.VisibleTextBox = true;
            this.txtGenericOrderInfo13.Leave += new System.EventHandler(this.txtFilenameRule_Leave);
            // 
            // txtGenericOrderInfo14
            // 
            this.txtGenericOrderInfo14._LabelName = "lblGenericOrderInfo14";
            this.txtGenericOrderInfo14._ValueUnitType = UiValidator.UiUnitType.UT_Custom;
            this.txtGenericOrderInfo14.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.txtGenericOrderInfo14.EnabledTextBox = true;
            this.txtGenericOrderInfo14.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.txtGenericOrderInfo14.ErrorForeColor = System.Drawing.Color.Black;
            this.txtGenericOrderInfo14.Label = "Line 2";
            this.txtGenericOrderInfo14.Location = new System.Drawing.Point(406, 188);
            this.txtGenericOrderInfo14.MaxLength = 32767;
            this.txtGenericOrderInfo14.Name = "txtGenericOrderInfo14";
            this.txtGenericOrderInfo14.NameTextBox = "textBoxToValidate";
            this.txtGenericOrderInfo14.Size = new System.Drawing.Size(398, 32);
            this.txtGenericOrderInfo14.TabIndex = 18;
            this.txtGenericOrderInfo14.TextBoxSize = 200;
            this.txtGenericOrderInfo14.VisibleTextBox = true;
            this.txtGenericOrderInfo14.Leave += new System.EventHandler(this.txtFilenameRule_Leave);
            // 
            // txtGenericOrderInfo15
            // 
            this.txtGenericOrderInfo15._LabelName = "lblGenericOrderInfo15";
            this.txtGenericOrderInfo15._ValueUnitType = UiValidator.UiUnitType.UT_Custom;
            this.txtGenericOrderInfo15.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.txtGenericOrderInfo15.EnabledTextBox = true;
            this.txtGenericOrderInfo15.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.txtGenericOrderInfo15.ErrorForeColor = System.Drawing.Color.Black;
            this.txtGenericOrderInfo15.Label = "Line 3";
            this.txtGenericOrderInfo15.Location = new System.Drawing.Point(5, 217);
            this.txtGenericOrderInfo15.MaxLength = 32767;
            this.txtGenericOrderInfo15.Name = "txtGenericOrderInfo15";
            this.txtGenericOrderInfo15.NameTextBox = "textBoxToValidate";
            this.txtGenericOrderInfo15.Size = new System.Drawing.Size(398, 32);
            this.txtGenericOrderInfo15.TabIndex = 19;
            this.txtGenericOrderInfo15.TextBoxSize = 200;
            this.txtGenericOrderInfo15.VisibleTextBox = true;
            this.txtGenericOrderInfo15.Leave += new System.EventHandler(this.txtFilenameRule_Leave);
            // 
            // txtGenericOrderInfo16
            // 
            this.txtGenericOrderInfo16._LabelName = "lblGenericOrderInfo16";
            this.txtGenericOrderInfo16._ValueUnitType = UiValidator.UiUnitType.UT_Custom;
            this.txtGenericOrderInfo16.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.txtGenericOrderInfo16.EnabledTextBox = true;
            this.txtGenericOrderInfo16.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.txtGenericOrderInfo16.ErrorForeColor = System.Drawing.Color.Black;
            this.txtGenericOrderInfo16.Label = "Line 4";
            this.txtGenericOrderInfo16.Location = new System.Drawing.Point(406, 217);
            this.txtGenericOrderInfo16.MaxLength = 32767;
            this.txtGenericOrderInfo16.Name = "txtGenericOrderInfo16";
            this.txtGenericOrderInfo16.NameTextBox = "textBoxToValidate";
            this.txtGenericOrderInfo16.Size = new System.Drawing.Size(398, 32);
            this.txtGenericOrderInfo16.TabIndex = 20;
            this.txtGenericOrderInfo16.TextBoxSize = 200;
            this.txtGenericOrderInfo16.VisibleTextBox = true;
            this.txtGenericOrderInfo16.Leave += new System.EventHandler(this.txtFilenameRule_Leave);
            // 
            // txtGenericOrderInfo17
            // 
            this.txtGenericOrderInfo17._LabelName = "lblGenericOrderInfo17";
            this.txtGenericOrderInfo17._ValueUnitType = UiValidator.UiUnitType.UT_Custom;
            this.txtGenericOrderInfo17.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.txtGenericOrderInfo17.EnabledTextBox = true;
            this.txtGenericOrderInfo17.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.txtGenericOrderInfo17.ErrorForeColor = System.Drawing.Color.Black;
            this.txtGenericOrderInfo17.Label = "Line 1";
            this.txtGenericOrderInfo17.Location = new System.Drawing.Point(5, 246);
            this.txtGenericOrderInfo17.MaxLength = 32767;
            this.txtGenericOrderInfo17.Name = "txtGenericOrderInfo17";
            this.txtGenericOrderInfo17.NameTextBox = "textBoxToValidate";
            this.txtGenericOrderInfo17.Size = new System.Drawing.Size(398, 32);
            this.txtGenericOrderInfo17.TabIndex = 21;
            this.txtGenericOrderInfo17.TextBoxSize = 200;
            this.txtGenericOrderInfo17.VisibleTextBox = true;
            this.txtGenericOrderInfo17.Leave += new System.EventHandler(this.txtFilenameRule_Leave);
            // 
            // txtGenericOrderInfo18
            // 
            this.txtGenericOrderInfo18._LabelName = "lblGenericOrderInfo18";
            this.txtGenericOrderInfo18._ValueUnitType = UiValidator.UiUnitType.UT_Custom;
            this.txtGenericOrderInfo18.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.txtGenericOrderInfo18.EnabledTextBox = true;
            this.txtGenericOrderInfo18.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.txtGenericOrderInfo18.ErrorForeColor = System.Drawing.Color.Black;
            this.txtGenericOrderInfo18.Label = "Line 2";
            this.txtGenericOrderInfo18.Location = new System.Drawing.Point(406, 246);
            this.txtGenericOrderInfo18.MaxLength = 32767;
            this.txtGenericOrderInfo18.Name = "txtGenericOrderInfo18";
            this.txtGenericOrderInfo18.NameTextBox = "textBoxToValidate";
            this.txtGenericOrderInfo18.Size = new System.Drawing.Size(398, 32);
            this.txtGenericOrderInfo18.TabIndex = 22;
            this.txtGenericOrderInfo18.TextBoxSize = 200;
            this.txtGenericOrderInfo18.VisibleTextBox = true;
            this.txtGenericOrderInfo18.Leave += new System.EventHandler(this.txtFilenameRule_Leave);
            // 
            // txtGenericOrderInfo19
            // 
            this.txtGenericOrderInfo19._LabelName = "lblGenericOrderInfo19";
            this.txtGenericOrderInfo19._ValueUnitType = UiValidator.UiUnitType.UT_Custom;
            this.txtGenericOrderInfo19.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.txtGenericOrderInfo19.EnabledTextBox = true;
            this.txtGenericOrderInfo19.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.txtGenericOrderInfo19.ErrorForeColor = System.Drawing.Color.Black;
            this.txtGenericOrderInfo19.Label = "Line 3";
            this.txtGenericOrderInfo19.Location = new System.Drawing.Point(5, 275);
            this.txtGenericOrderInfo19.MaxLength = 32767;
            this.txtGenericOrderInfo19.Name = "txtGenericOrderInfo19";
            this.txtGenericOrderInfo19.NameTextBox = "textBoxToValidate";
            this.txtGenericOrderInfo19.Size = new System.Drawing.Size(398, 32);
            this.txtGenericOrderInfo19.TabIndex = 23;
            this.txtGenericOrderInfo19.TextBoxSize = 200;
            this.txtGenericOrderInfo19.VisibleTextBox = true;
            this.txtGenericOrderInfo19.Leave += new System.EventHandler(this.txtFilenameRule_Leave);
            // 
            // txtGenericOrderInfo20
            // 
            this.txtGenericOrderInfo20._LabelName = "lblGenericOrderInfo20";
            this.txtGenericOrderInfo20._ValueUnitType = UiValidator.UiUnitType.UT_Custom;
            this.txtGenericOrderInfo20.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.txtGenericOrderInfo20.EnabledTextBox = true;
            this.txtGenericOrderInfo20.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.txtGenericOrderInfo20.ErrorForeColor = System.Drawing.Color.Black;
            this.txtGenericOrderInfo20.Label = "Line 4";
            this.txtGenericOrderInfo20.Location = new System.Drawing.Point(406, 275);
            this.txtGenericOrderInfo20.MaxLength = 32767;
            this.txtGenericOrderInfo20.Name = "txtGenericOrderInfo20";
            this.txtGenericOrderInfo20.NameTextBox = "textBoxToValidate";
            this.txtGenericOrderInfo20.Size = new System.Drawing.Size(398, 32);
            this.txtGenericOrderInfo20.TabIndex = 24;
            this.txtGenericOrderInfo20.TextBoxSize = 200;
            this.txtGenericOrderInfo20.VisibleTextBox = true;
            this.txtGenericOrderInfo20.Leave += new System.EventHandler(this.txtFilenameRule_Leave);
            // 
            // grpCAMDrawing
            // 
            this.grpCAMDrawing.Controls.Add(this.lblDrawingDate);
            this.grpCAMDrawing.Controls.Add(this.dateTimePickerDrawingDate);
            this.grpCAMDrawing.Controls.Add(this.txtDrawingRevision);
            this.grpCAMDrawing.Controls.Add(this.txtDrawingAuthor);
            this.grpCAMDrawing.Location = new System.Drawing.Point(3, 398);
            this.grpCAMDrawing.Name = "grpCAMDrawing";
            this.grpCAMDrawing.Size = new System.Drawing.Size(810, 78);
            this.grpCAMDrawing.TabIndex = 25;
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
            this.dateTimePickerDrawingDate.Location = new System.Drawing.Point(204, 15);
            this.dateTimePickerDrawingDate.Name = "dateTimePickerDrawingDate";
            this.dateTimePickerDrawingDate.Size = new System.Drawing.Size(197, 20);
            this.dateTimePickerDrawingDate.TabIndex = 25;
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
            this.txtDrawingRevision.Location = new System.Drawing.Point(404, 11);
            this.txtDrawingRevision.MaxLength = 32767;
            this.txtDrawingRevision.Name = "txtDrawingRevision";
            this.txtDrawingRevision.NameTextBox = "textBoxToValidate";
            this.txtDrawingRevision.Size = new System.Drawing.Size(400, 27);
            this.txtDrawingRevision.TabIndex = 26;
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
            this.txtDrawingAuthor.Location = new System.Drawing.Point(5, 40);
            this.txtDrawingAuthor.MaxLength = 32767;
            this.txtDrawingAuthor.Name = "txtDrawingAuthor";
            this.txtDrawingAuthor.NameTextBox = "textBoxToValidate";
            this.txtDrawingAuthor.Size = new System.Drawing.Size(799, 27);
            this.txtDrawingAuthor.TabIndex = 27;
            this.txtDrawingAuthor.TextBoxSize = 602;
            this.txtDrawingAuthor.VisibleTextBox = true;
            this.txtDrawingAuthor.Leave += new System.EventHandler(this.txtFilenameRule_Leave);
            // 
            // grpCAMOutputFilename
            // 
            this.grpCAMOutputFilename.Controls.Add(this.txtFilenamePreview);
            this.grpCAMOutputFilename.Controls.Add(this.lblFilenamePreview);
            this.grpCAMOutputFilename.Controls.Add(this.txtFilenameRule);
            this.grpCAMOutputFilename.Controls.Add(this.btnFilenameSettings);
            this.grpCAMOutputFilename.Location = new System.Drawing.Point(3, 470);
            this.grpCAMOutputFilename.Name = "grpCAMOutputFilename";
            this.grpCAMOutputFilename.Size = new System.Drawing.Size(810, 78);
            this.grpCAMOutputFilename.TabIndex = 26;
            this.grpCAMOutputFilename.TabStop = false;
            this.grpCAMOutputFilename.Text = "General";
            // 
            // txtFilenamePreview
            // 
            this.txtFilenamePreview.Location = new System.Drawing.Point(204, 45);
            this.txtFilenamePreview.Name = "txtFilenamePreview";
            this.txtFilenamePreview.ReadOnly = true;
            this.txtFilenamePreview.Size = new System.Drawing.Size(599, 20);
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
            this.txtFilenameRule.Size = new System.Drawing.Size(800, 27);
            this.txtFilenameRule.TabIndex = 22;
            this.txtFilenameRule.TextBoxSize = 602;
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
            // UserControlPXML
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grpCAMOutputFilename);
            this.Controls.Add(this.grpCAMDrawing);
            this.Controls.Add(this.grpCAMGenericOrderInfo);
            this.Controls.Add(this.grpCAMGeneral);
            this.Name = "UserControlPXML";
            this.Size = new System.Drawing.Size(815, 550);
            this.grpCAMGeneral.ResumeLayout(false);
            this.grpCAMGenericOrderInfo.ResumeLayout(false);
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
        private System.Windows.Forms.GroupBox grpCAMGenericOrderInfo;
        private ItUserControlLabelTextBox txtGenericOrderInfo01;
        private ItUserControlLabelTextBox txtGenericOrderInfo02;
        private ItUserControlLabelTextBox txtGenericOrderInfo03;
        private ItUserControlLabelTextBox txtGenericOrderInfo04;
        private ItUserControlLabelTextBox txtGenericOrderInfo05;
        private ItUserControlLabelTextBox txtGenericOrderInfo06;
        private ItUserControlLabelTextBox txtGenericOrderInfo07;
        private ItUserControlLabelTextBox txtGenericOrderInfo08;
        private ItUserControlLabelTextBox txtGenericOrderInfo09;
        private ItUserControlLabelTextBox txtGenericOrderInfo10;
        private ItUserControlLabelTextBox txtGenericOrderInfo11;
        private ItUserControlLabelTextBox txtGenericOrderInfo12;
        private ItUserControlLabelTextBox txtGenericOrderInfo13;
        private ItUserControlLabelTextBox txtGenericOrderInfo14;
        private ItUserControlLabelTextBox txtGenericOrderInfo15;
        private ItUserControlLabelTextBox txtGenericOrderInfo16;
        private ItUserControlLabelTextBox txtGenericOrderInfo17;
        private ItUserControlLabelTextBox txtGenericOrderInfo18;
        private ItUserControlLabelTextBox txtGenericOrderInfo19;
        private ItUserControlLabelTextBox txtGenericOrderInfo20;
        private System.Windows.Forms.GroupBox grpCAMDrawing;
        private System.Windows.Forms.Label lblDrawingDate;
        private System.Windows.Forms.DateTimePicker dateTimePickerDrawingDate;
        private ItUserControlLabelTextBox txtDrawingRevision;
        private ItUserControlLabelTextBox txtDrawingAuthor;
        private System.Windows.Forms.GroupBox grpCAMOutputFilename;
        private System.Windows.Forms.TextBox txtFilenamePreview;
        private System.Windows.Forms.Label lblFilenamePreview;
        private ItUserControlLabelTextBox txtFilenameRule;
        private System.Windows.Forms.Button btnFilenameSettings;
    }
}
