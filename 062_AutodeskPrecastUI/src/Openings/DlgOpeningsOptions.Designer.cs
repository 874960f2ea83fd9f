namespace Autodesk.Precast.UI.Openings
{
    partial class DlgOpeningsOptions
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.cmdCancel = new System.Windows.Forms.Button();
            this.cmdOk = new System.Windows.Forms.Button();
            this.userControlOpeningsReinf2 = new Jalranix.ZALRERIO.UserControlOpeningsReinf();
            this.userControlOpeningsReinf1 = new Jalranix.ZALRERIO.UserControlOpeningsReinf();
            this.SuspendLayout();
            // 
            // cmdCancel
            // 
            this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cmdCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.cmdCancel.Location = new System.Drawing.Point(287, 95);
            this.cmdCancel.Margin = new System.Windows.Forms.Padding(2);
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.Size = new System.Drawing.Size(85, 25);
            this.cmdCancel.TabIndex = 12;
            this.cmdCancel.Text = "Cancel";
            this.cmdCancel.UseVisualStyleBackColor = true;
            // 
            // cmdOk
            // 
            this.cmdOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.cmdOk.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.cmdOk.Location = new System.Drawing.Point(164, 95);
            this.cmdOk.Margin = new System.Windows.Forms.Padding(2);
            this.cmdOk.Name = "cmdOk";
            this.cmdOk.Size = new System.Drawing.Size(85, 25);
            this.cmdOk.TabIndex = 11;
            this.cmdOk.Text = "OK";
            this.cmdOk.UseVisualStyleBackColor = true;
            // 
            // userControlOpeningsReinf2
            // 
            this.userControlOpeningsReinf2.Location = new System.Drawing.Point(12, 46);
            this.userControlOpeningsReinf2.Name = "userControlOpeningsReinf2";
            this.userControlOpeningsReinf2.IndexSelected = -1;
            this.userControlOpeningsReinf2.Size = new System.Drawing.Size(509, 43);
            this.userControlOpeningsReinf2.TabIndex = 15;
            // 
            // userControlOpeningsReinf1
            // 
            this.userControlOpeningsReinf1.Location = new System.Drawing.Point(12, 8);
            this.userControlOpeningsReinf1.Name = "userControlOpeningsReinf1";
            this.userControlOpeningsReinf1.IndexSelected = -1;
            this.userControlOpeningsReinf1.Size = new System.Drawing.Size(509, 43);
            this.userControlOpeningsReinf1.TabIndex = 13;
            // 
            // DlgOpeningsOptions
            // 
            this.AcceptButton = this.cmdOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cmdCancel;
            this.ClientSize = new System.Drawing.Size(519, 129);
            this.Controls.Add(this.userControlOpeningsReinf2);
            this.Controls.Add(this.userControlOpeningsReinf1);
            this.Controls.Add(this.cmdCancel);
            this.Controls.Add(this.cmdOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgOpeningsOptions";
            this.ShowIcon = false;
            this.Text = "DlgOpeningsOptions";
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button cmdCancel;
        private System.Windows.Forms.Button cmdOk;
        private Jalranix.ZALRERIO.UserControlOpeningsReinf userControlOpeningsReinf1;
        private Jalranix.ZALRERIO.UserControlOpeningsReinf userControlOpeningsReinf2;
    }
}
