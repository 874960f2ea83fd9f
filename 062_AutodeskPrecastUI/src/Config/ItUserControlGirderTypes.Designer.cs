namespace Autodesk.Precast.UI.Config
{
	partial class ItUserControlGirderTypes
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
			this.girderTypesGridView = new System.Windows.Forms.DataGridView();
			((System.ComponentModel.ISupportInitialize)(this.girderTypesGridView)).BeginInit();
			this.SuspendLayout();
			// 
			// girderTypesGridView
			// 
			this.girderTypesGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
			this.girderTypesGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.girderTypesGridView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.girderTypesGridView.Location = new System.Drawing.Point(0, 0);
			this.girderTypesGridView.Name = "girderTypesGridView";
			this.girderTypesGridView.Size = new System.Drawing.Size(899, 470);
			this.girderTypesGridView.TabIndex = 0;
			this.girderTypesGridView.CellMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.GirderTypesGridView_CellMouseClick);
			this.girderTypesGridView.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.girderTypesGridView_DataError);
			this.girderTypesGridView.KeyUp += new System.Windows.Forms.KeyEventHandler(this.girderTypesGridView_KeyUp);
			this.girderTypesGridView.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dataGridDescriptionObjects_EditingControlShowing);
			// 
			// ItUserControlGirderTypes
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.girderTypesGridView);
			this.Name = "ItUserControlGirderTypes";
			this.Size = new System.Drawing.Size(899, 470);
			((System.ComponentModel.ISupportInitialize)(this.girderTypesGridView)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		private System.Windows.Forms.DataGridView girderTypesGridView;
	}
}
