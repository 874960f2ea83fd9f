namespace Autodesk.Precast.UI.Slab
{
    partial class DlgReinforcementSlab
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
            this.cmdCancel = new System.Windows.Forms.Button();
            this.cmdOk = new System.Windows.Forms.Button();
            this.userControlReinfType1 = new Jalranix.ZALRERIO.UserControlReinfType();
            this.SuspendLayout();
            // 
            // cmdCancel
            // 
            this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cmdCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.cmdCancel.Location = new System.Drawing.Point(266, 54);
            this.cmdCancel.Margin = new System.Windows.Forms.Padding(2);
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.Size = new System.Drawing.Size(75, 23);
            this.cmdCancel.TabIndex = 14;
            this.cmdCancel.Text = "Cancel";
            this.cmdCancel.UseVisualStyleBackColor = true;
            this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
            // 
            // cmdOk
            // 
            this.cmdOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.cmdOk.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.cmdOk.Location = new System.Drawing.Point(187, 54);
            this.cmdOk.Margin = new System.Windows.Forms.Padding(2);
            this.cmdOk.Name = "cmdOk";
            this.cmdOk.Size = new System.Drawing.Size(75, 23);
            this.cmdOk.TabIndex = 13;
            this.cmdOk.Text = "OK";
            this.cmdOk.UseVisualStyleBackColor = true;
            this.cmdOk.Click += new System.EventHandler(this.cmdOk_Click);
            // 
            // userControlReinfType1
            // 
            this.userControlReinfType1.Enable = true;
            this.userControlReinfType1.IndexSelected = -1;
            this.userControlReinfType1.Location = new System.Drawing.Point(0, 0);
            this.userControlReinfType1.Name = "userControlReinfType1";
            this.userControlReinfType1.Size = new System.Drawing.Size(350, 47);
            this.userControlReinfType1.TabIndex = 15;
            // 
            // DlgReinforcementSlab
            // 
            this.AcceptButton = this.cmdOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cmdCancel;
            this.ClientSize = new System.Drawing.Size(346, 83);
            this.Controls.Add(this.userControlReinfType1);
            this.Controls.Add(this.cmdCancel);
            this.Controls.Add(this.cmdOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgReinforcementSlab";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "DlgReinforcementSlab";
            this.Load += new System.EventHandler(this.DlgReinforcementSlab_Load);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.DlgReinforcementSlab_HelpRequested);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Button cmdCancel;
        private System.Windows.Forms.Button cmdOk;
        private Jalranix.ZALRERIO.UserControlReinfType userControlReinfType1;
    }
}
