namespace Autodesk.Precast.UI.Config
{
	partial class ItUserControlLabelTextBox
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

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.labelForTextBox = new System.Windows.Forms.Label();
			this.textBoxToValidate = new System.Windows.Forms.TextBox();
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.SuspendLayout();
			// 
			// labelForTextBox
			// 
			this.labelForTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.labelForTextBox.Location = new System.Drawing.Point(2, 2);
			this.labelForTextBox.Name = "labelForTextBox";
			this.labelForTextBox.Padding = new System.Windows.Forms.Padding(0, 2, 0, 0);
			this.labelForTextBox.Size = new System.Drawing.Size(130, 23);
			this.labelForTextBox.TabIndex = 0;
			this.labelForTextBox.Text = "labelText";
			this.labelForTextBox.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.labelForTextBox.Click += new System.EventHandler(this.labelForTextBox_Click);
			// 
			// textBoxToValidate
			// 
			this.textBoxToValidate.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textBoxToValidate.Location = new System.Drawing.Point(1, 5);
			this.textBoxToValidate.Margin = new System.Windows.Forms.Padding(2);
			this.textBoxToValidate.Name = "textBoxToValidate";
			this.textBoxToValidate.Size = new System.Drawing.Size(78, 20);
			this.textBoxToValidate.TabIndex = 1;
			this.textBoxToValidate.TextChanged += new System.EventHandler(this.EventHandlerFunc_TextChanged);
			this.textBoxToValidate.GotFocus += new System.EventHandler(this.EventHandlerFunc_GotFocus);
			this.textBoxToValidate.Validating += new System.ComponentModel.CancelEventHandler(this.EventHandlerFunc_Validating);
			// 
			// splitContainer1
			// 
			this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer1.IsSplitterFixed = true;
			this.splitContainer1.Location = new System.Drawing.Point(0, 0);
			this.splitContainer1.Name = "splitContainer1";
			// 
			// splitContainer1.Panel1
			// 
			this.splitContainer1.Panel1.Controls.Add(this.labelForTextBox);
			this.splitContainer1.Panel1.Padding = new System.Windows.Forms.Padding(2);
			// 
			// splitContainer1.Panel2
			// 
			this.splitContainer1.Panel2.Controls.Add(this.textBoxToValidate);
			this.splitContainer1.Panel2.Padding = new System.Windows.Forms.Padding(1, 5, 1, 1);
			this.splitContainer1.Size = new System.Drawing.Size(215, 27);
			this.splitContainer1.SplitterDistance = 134;
			this.splitContainer1.SplitterWidth = 1;
			this.splitContainer1.TabIndex = 2;
			this.splitContainer1.TabStop = false;
			// 
			// ItUserControlLabelTextBox
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Controls.Add(this.splitContainer1);
			this.Name = "ItUserControlLabelTextBox";
			this.Size = new System.Drawing.Size(215, 27);
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			this.splitContainer1.Panel2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
			this.splitContainer1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		private System.Windows.Forms.Label labelForTextBox;
		private System.Windows.Forms.TextBox textBoxToValidate;
		private System.Windows.Forms.SplitContainer splitContainer1;
	}
}
