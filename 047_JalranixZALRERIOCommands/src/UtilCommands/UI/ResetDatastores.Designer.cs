namespace Jalranix.ZALRERIO.Commands.UtilCommands.UI
{
    partial class ResetDatastores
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
            this.bnOk = new System.Windows.Forms.Button();
            this.bnCancel = new System.Windows.Forms.Button();
            this.ckAll = new System.Windows.Forms.CheckBox();
            this.ckConfig = new System.Windows.Forms.CheckBox();
            this.ckProject = new System.Windows.Forms.CheckBox();
            this.ckElement = new System.Windows.Forms.CheckBox();
            this.ckHC = new System.Windows.Forms.CheckBox();
            this.ckStrands = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // bnOk
            // 
            this.bnOk.Location = new System.Drawing.Point(13, 227);
            this.bnOk.Name = "bnOk";
            this.bnOk.Size = new System.Drawing.Size(75, 23);
            this.bnOk.TabIndex = 1;
            this.bnOk.Text = "OK";
            this.bnOk.UseVisualStyleBackColor = true;
            this.bnOk.Click += new System.EventHandler(this.bnOk_Click);
            // 
            // bnCancel
            // 
            this.bnCancel.Location = new System.Drawing.Point(197, 227);
            this.bnCancel.Name = "bnCancel";
            this.bnCancel.Size = new System.Drawing.Size(75, 23);
            this.bnCancel.TabIndex = 2;
            this.bnCancel.Text = "Cancel";
            this.bnCancel.UseVisualStyleBackColor = true;
            this.bnCancel.Click += new System.EventHandler(this.bnCancel_Click);
            // 
            // ckAll
            // 
            this.ckAll.AutoSize = true;
            this.ckAll.Location = new System.Drawing.Point(13, 13);
            this.ckAll.Name = "ckAll";
            this.ckAll.Size = new System.Drawing.Size(37, 17);
            this.ckAll.TabIndex = 3;
            this.ckAll.Text = "All";
            this.ckAll.UseVisualStyleBackColor = true;
            this.ckAll.CheckedChanged += new System.EventHandler(this.ckAll_Clicked);
            // 
            // ckConfig
            // 
            this.ckConfig.AutoSize = true;
            this.ckConfig.Location = new System.Drawing.Point(13, 36);
            this.ckConfig.Name = "ckConfig";
            this.ckConfig.Size = new System.Drawing.Size(56, 17);
            this.ckConfig.TabIndex = 4;
            this.ckConfig.Text = "Config";
            this.ckConfig.UseVisualStyleBackColor = true;
            // 
            // ckProject
            // 
            this.ckProject.AutoSize = true;
            this.ckProject.Location = new System.Drawing.Point(13, 59);
            this.ckProject.Name = "ckProject";
            this.ckProject.Size = new System.Drawing.Size(85, 17);
            this.ckProject.TabIndex = 5;
            this.ckProject.Text = "Project Data";
            this.ckProject.UseVisualStyleBackColor = true;
            // 
            // ckElement
            // 
            this.ckElement.AutoSize = true;
            this.ckElement.Location = new System.Drawing.Point(13, 82);
            this.ckElement.Name = "ckElement";
            this.ckElement.Size = new System.Drawing.Size(143, 17);
            this.ckElement.TabIndex = 6;
            this.ckElement.Text = "Elements Extended Data";
            this.ckElement.UseVisualStyleBackColor = true;
            // 
            // ckHC
            // 
            this.ckHC.AutoSize = true;
            this.ckHC.Location = new System.Drawing.Point(13, 105);
            this.ckHC.Name = "ckHC";
            this.ckHC.Size = new System.Drawing.Size(83, 17);
            this.ckHC.TabIndex = 7;
            this.ckHC.Text = "Hollow Core";
            this.ckHC.UseVisualStyleBackColor = true;
            // 
            // ckStrands
            // 
            this.ckStrands.AutoSize = true;
            this.ckStrands.Location = new System.Drawing.Point(13, 128);
            this.ckStrands.Name = "ckStrands";
            this.ckStrands.Size = new System.Drawing.Size(94, 17);
            this.ckStrands.TabIndex = 8;
            this.ckStrands.Text = "Strands Types";
            this.ckStrands.UseVisualStyleBackColor = true;
            // 
            // ResetDatastores
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 262);
            this.Controls.Add(this.ckStrands);
            this.Controls.Add(this.ckHC);
            this.Controls.Add(this.ckElement);
            this.Controls.Add(this.ckProject);
            this.Controls.Add(this.ckConfig);
            this.Controls.Add(this.ckAll);
            this.Controls.Add(this.bnCancel);
            this.Controls.Add(this.bnOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "ResetDatastores";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Reset Datastores";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button bnOk;
        private System.Windows.Forms.Button bnCancel;
        private System.Windows.Forms.CheckBox ckAll;
        private System.Windows.Forms.CheckBox ckConfig;
        private System.Windows.Forms.CheckBox ckProject;
        private System.Windows.Forms.CheckBox ckElement;
        private System.Windows.Forms.CheckBox ckHC;
        private System.Windows.Forms.CheckBox ckStrands;
    }
}
