namespace Autodesk.Precast.UI.ShopDrawing
{
    partial class DlgUserDefinedAssemblies
    {
        private System.ComponentModel.IContainer components = null;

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
            this.lblTemplate = new System.Windows.Forms.Label();
            this.cboTemplateSheet = new System.Windows.Forms.ComboBox();
            this.lblMessageUserAssemblies = new System.Windows.Forms.Label();
            this.lblProductType = new System.Windows.Forms.Label();
            this.cboProductType = new System.Windows.Forms.ComboBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.lstAssemblies = new System.Windows.Forms.ListBox();
            this.btnShowHide = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblTemplate
            // 
            this.lblTemplate.AutoSize = true;
            this.lblTemplate.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblTemplate.Location = new System.Drawing.Point(29, 60);
            this.lblTemplate.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblTemplate.Name = "lblTemplate";
            this.lblTemplate.Size = new System.Drawing.Size(121, 13);
            this.lblTemplate.TabIndex = 2;
            this.lblTemplate.Text = "Shop Drawing Template";
            // 
            // cboTemplateSheet
            // 
            this.cboTemplateSheet.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.cboTemplateSheet.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cboTemplateSheet.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboTemplateSheet.FormattingEnabled = true;
            this.cboTemplateSheet.Location = new System.Drawing.Point(180, 56);
            this.cboTemplateSheet.Margin = new System.Windows.Forms.Padding(2);
            this.cboTemplateSheet.Name = "cboTemplateSheet";
            this.cboTemplateSheet.Size = new System.Drawing.Size(275, 21);
            this.cboTemplateSheet.TabIndex = 3;
            // 
            // lblMessageUserAssemblies
            // 
            this.lblMessageUserAssemblies.AutoSize = true;
            this.lblMessageUserAssemblies.Location = new System.Drawing.Point(25, 15);
            this.lblMessageUserAssemblies.MaximumSize = new System.Drawing.Size(470, 0);
            this.lblMessageUserAssemblies.Name = "lblMessageUserAssemblies";
            this.lblMessageUserAssemblies.Size = new System.Drawing.Size(439, 26);
            this.lblMessageUserAssemblies.TabIndex = 4;
            this.lblMessageUserAssemblies.Text = "User defined Assemblies selected. \r\nPlease choose the shop drawing template and the product type to use for the shop drawing.";
            // 
            // lblProductType
            // 
            this.lblProductType.AutoSize = true;
            this.lblProductType.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblProductType.Location = new System.Drawing.Point(29, 89);
            this.lblProductType.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblProductType.Name = "lblProductType";
            this.lblProductType.Size = new System.Drawing.Size(71, 13);
            this.lblProductType.TabIndex = 5;
            this.lblProductType.Text = "Product Type";
            // 
            // cboProductType
            // 
            this.cboProductType.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.cboProductType.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cboProductType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboProductType.FormattingEnabled = true;
            this.cboProductType.Location = new System.Drawing.Point(180, 86);
            this.cboProductType.Margin = new System.Windows.Forms.Padding(2);
            this.cboProductType.Name = "cboProductType";
            this.cboProductType.Size = new System.Drawing.Size(159, 21);
            this.cboProductType.TabIndex = 6;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(163, 151);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 7;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(244, 151);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 8;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // lstAssemblies
            // 
            this.lstAssemblies.FormattingEnabled = true;
            this.lstAssemblies.Location = new System.Drawing.Point(480, 12);
            this.lstAssemblies.Name = "lstAssemblies";
            this.lstAssemblies.Size = new System.Drawing.Size(172, 160);
            this.lstAssemblies.TabIndex = 9;
            this.lstAssemblies.Visible = false;
            this.lstAssemblies.SelectedIndexChanged += new System.EventHandler(this.lstAssemblies_SelectedIndexChanged);
            // 
            // btnShowHide
            // 
            this.btnShowHide.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnShowHide.Location = new System.Drawing.Point(482, 0);
            this.btnShowHide.Name = "btnShowHide";
            this.btnShowHide.Size = new System.Drawing.Size(20, 186);
            this.btnShowHide.TabIndex = 10;
            this.btnShowHide.Text = ">";
            this.btnShowHide.UseVisualStyleBackColor = true;
            this.btnShowHide.Click += new System.EventHandler(this.btnShowHide_Click);
            // 
            // DlgUserDefinedAssemblies
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(502, 186);
            this.Controls.Add(this.btnShowHide);
            this.Controls.Add(this.lstAssemblies);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.cboProductType);
            this.Controls.Add(this.lblProductType);
            this.Controls.Add(this.lblMessageUserAssemblies);
            this.Controls.Add(this.lblTemplate);
            this.Controls.Add(this.cboTemplateSheet);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgUserDefinedAssemblies";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "DlgUserDefinedAssemblies";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lblTemplate;
        private System.Windows.Forms.ComboBox cboTemplateSheet;
        private System.Windows.Forms.Label lblMessageUserAssemblies;
        private System.Windows.Forms.Label lblProductType;
        private System.Windows.Forms.ComboBox cboProductType;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.ListBox lstAssemblies;
        private System.Windows.Forms.Button btnShowHide;
    }
}
