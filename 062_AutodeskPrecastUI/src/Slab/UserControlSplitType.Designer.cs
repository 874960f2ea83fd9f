namespace Autodesk.Precast.UI.Slab
{
	partial class UserControlSplitType
	{
		/// <summary> 
		/// Variable requise par le Concepteur.
		/// </summary>
		private System.ComponentModel.IContainer? components;

		/// <summary> 
		/// Nettoyage des ressources utilisées.
		/// </summary>
		/// <param name="disposing">true si les ressources managées doivent être supprimées ; sinon, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Code généré par le Concepteur de composants

		/// <summary> 
		/// Méthode requise pour la prise en charge du concepteur - ne modifiez pas 
		/// le contenu de cette méthode avec l'éditeur de code.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblSlabType = new System.Windows.Forms.Label();
			this.cboSlabType = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// 
			// lblSlabType
			// 
			this.lblSlabType.AutoSize = true;
			this.lblSlabType.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblSlabType.Location = new System.Drawing.Point(7, 5);
			this.lblSlabType.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.lblSlabType.Name = "lblSlabType";
			this.lblSlabType.Size = new System.Drawing.Size(104, 13);
			this.lblSlabType.TabIndex = 11;
			this.lblSlabType.Text = "Floor Type";
			// 
			// cboSlabType
			// 
			this.cboSlabType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboSlabType.FormattingEnabled = true;
			this.cboSlabType.Items.AddRange(new object[] {
            "Hollow Core Slab",
            "Solid Slab",
            "Girder Slab"});
			this.cboSlabType.Location = new System.Drawing.Point(124, 2);
			this.cboSlabType.Name = "cboSlabType";
			this.cboSlabType.Size = new System.Drawing.Size(200, 21);
			this.cboSlabType.TabIndex = 12;
			this.cboSlabType.SelectedIndexChanged += new System.EventHandler(this.cboSlabType_SelectedIndexChanged);
			// 
			// UserControlSplitType
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.cboSlabType);
			this.Controls.Add(this.lblSlabType);
			this.Name = "UserControlSplitType";
			this.Size = new System.Drawing.Size(350, 28);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.Label lblSlabType;
		private System.Windows.Forms.ComboBox cboSlabType;
	}
}
