namespace Autodesk.Precast.UI.CNC
{
    public partial class UserControlConfigurationCNC : System.Windows.Forms.UserControl
    {
        //UserControl overrides dispose to clean up the component list.
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblCamOutputPath;
        internal System.Windows.Forms.TextBox textBoxPath;
        private System.Windows.Forms.Button cmdCamSelectOutputFolder;
        internal System.Windows.Forms.CheckBox chkCamMultipleElementsInOneFile;
        internal System.Windows.Forms.CheckBox checkBoxCNConShopDWG;
        internal System.Windows.Forms.CheckBox chkCamOverwriteWithoutPrompting;
        internal System.Windows.Forms.CheckBox chkCamOneFolderPerElementType;
        internal System.Windows.Forms.CheckBox chkGenCamOnly;

        private void InitializeComponent()
        {
            this.lblCamOutputPath = new System.Windows.Forms.Label();
            this.textBoxPath = new System.Windows.Forms.TextBox();
            this.cmdCamSelectOutputFolder = new System.Windows.Forms.Button();
            this.chkCamMultipleElementsInOneFile = new System.Windows.Forms.CheckBox();
            this.checkBoxCNConShopDWG = new System.Windows.Forms.CheckBox();
            this.chkCamOverwriteWithoutPrompting = new System.Windows.Forms.CheckBox();
            this.chkCamOneFolderPerElementType = new System.Windows.Forms.CheckBox();
            this.chkGenCamOnly = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // lblCamOutputPath
            // 
            this.lblCamOutputPath.AutoSize = true;
            this.lblCamOutputPath.Location = new System.Drawing.Point(1, 10);
            this.lblCamOutputPath.Name = "lblCamOutputPath";
            this.lblCamOutputPath.Size = new System.Drawing.Size(63, 13);
            this.lblCamOutputPath.TabIndex = 0;
            this.lblCamOutputPath.Text = "Output path";
            // 
            // textBoxPath
            // 
            this.textBoxPath.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxPath.Location = new System.Drawing.Point(141, 7);
            this.textBoxPath.Name = "textBoxPath";
            this.textBoxPath.Size = new System.Drawing.Size(247, 20);
            this.textBoxPath.TabIndex = 1;
            // 
            // cmdCamSelectOutputFolder
            // 
            this.cmdCamSelectOutputFolder.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.cmdCamSelectOutputFolder.Location = new System.Drawing.Point(393, 6);
            this.cmdCamSelectOutputFolder.Name = "cmdCamSelectOutputFolder";
            this.cmdCamSelectOutputFolder.Size = new System.Drawing.Size(29, 22);
            this.cmdCamSelectOutputFolder.TabIndex = 2;
            this.cmdCamSelectOutputFolder.Text = "...";
            this.cmdCamSelectOutputFolder.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.cmdCamSelectOutputFolder.UseVisualStyleBackColor = true;
            this.cmdCamSelectOutputFolder.Click += new System.EventHandler(this.buttonPath_Click);
            // 
            // chkCamMultipleElementsInOneFile
            // 
            this.chkCamMultipleElementsInOneFile.Location = new System.Drawing.Point(4, 31);
            this.chkCamMultipleElementsInOneFile.Name = "chkCamMultipleElementsInOneFile";
            this.chkCamMultipleElementsInOneFile.Size = new System.Drawing.Size(400, 24);
            this.chkCamMultipleElementsInOneFile.TabIndex = 3;
            this.chkCamMultipleElementsInOneFile.Text = "Multiple precast elements in one file";
            this.chkCamMultipleElementsInOneFile.UseVisualStyleBackColor = true;
            // 
            // checkBoxCNConShopDWG
            // 
            this.checkBoxCNConShopDWG.Location = new System.Drawing.Point(151, 39);
            this.checkBoxCNConShopDWG.Name = "checkBoxCNConShopDWG";
            this.checkBoxCNConShopDWG.Size = new System.Drawing.Size(270, 24);
            this.checkBoxCNConShopDWG.TabIndex = 6;
            this.checkBoxCNConShopDWG.Text = "Generate CNC file along with shop drawing";
            this.checkBoxCNConShopDWG.UseVisualStyleBackColor = true;
            this.checkBoxCNConShopDWG.Visible = false;
            // 
            // chkCamOverwriteWithoutPrompting
            // 
            this.chkCamOverwriteWithoutPrompting.Location = new System.Drawing.Point(4, 72);
            this.chkCamOverwriteWithoutPrompting.Name = "chkCamOverwriteWithoutPrompting";
            this.chkCamOverwriteWithoutPrompting.Size = new System.Drawing.Size(400, 24);
            this.chkCamOverwriteWithoutPrompting.TabIndex = 5;
            this.chkCamOverwriteWithoutPrompting.Text = "Overwrite files without prompting";
            this.chkCamOverwriteWithoutPrompting.UseVisualStyleBackColor = true;
            // 
            // chkCamOneFolderPerElementType
            // 
            this.chkCamOneFolderPerElementType.Location = new System.Drawing.Point(4, 51);
            this.chkCamOneFolderPerElementType.Name = "chkCamOneFolderPerElementType";
            this.chkCamOneFolderPerElementType.Size = new System.Drawing.Size(400, 24);
            this.chkCamOneFolderPerElementType.TabIndex = 4;
            this.chkCamOneFolderPerElementType.Text = "Create one subfolder for each element type";
            this.chkCamOneFolderPerElementType.UseVisualStyleBackColor = true;
            // 
            // chkGenCamOnly
            // 
            this.chkGenCamOnly.Location = new System.Drawing.Point(4, 93);
            this.chkGenCamOnly.Name = "chkGenCamOnly";
            this.chkGenCamOnly.Size = new System.Drawing.Size(400, 24);
            this.chkGenCamOnly.TabIndex = 7;
            this.chkGenCamOnly.Text = "Force GenCam Only";
            this.chkGenCamOnly.UseVisualStyleBackColor = true;
            // 
            // UserControlConfigurationCNC
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.textBoxPath);
            this.Controls.Add(this.chkCamOneFolderPerElementType);
            this.Controls.Add(this.chkCamOverwriteWithoutPrompting);
            this.Controls.Add(this.chkCamMultipleElementsInOneFile);
            this.Controls.Add(this.cmdCamSelectOutputFolder);
            this.Controls.Add(this.lblCamOutputPath);
            this.Controls.Add(this.checkBoxCNConShopDWG);
            this.Controls.Add(this.chkGenCamOnly);
            this.Name = "UserControlConfigurationCNC";
            this.Size = new System.Drawing.Size(424, 125);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
