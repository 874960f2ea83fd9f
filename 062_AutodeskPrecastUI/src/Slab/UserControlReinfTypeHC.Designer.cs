namespace Autodesk.Precast.UI.Slab
{
	partial class UserControlReinfTypeHC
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
			this.lblRevitSlabType = new System.Windows.Forms.Label();
			this.cboHCType = new System.Windows.Forms.ComboBox();
			this.lblStrandsType = new System.Windows.Forms.Label();
			this.cboStrandsType = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// 
			// lblRevitSlabType
			// 
			this.lblRevitSlabType.AutoSize = true;
			this.lblRevitSlabType.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblRevitSlabType.Location = new System.Drawing.Point(7, 7);
			this.lblRevitSlabType.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.lblRevitSlabType.Name = "lblRevitSlabType";
			this.lblRevitSlabType.Size = new System.Drawing.Size(91, 13);
			this.lblRevitSlabType.TabIndex = 10;
			this.lblRevitSlabType.Text = "Hollow Core Type";
			// 
			// cboHCType
			// 
			this.cboHCType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboHCType.Enabled = false;
			this.cboHCType.FormattingEnabled = true;
			this.cboHCType.Location = new System.Drawing.Point(140, 4);
			this.cboHCType.Margin = new System.Windows.Forms.Padding(2);
			this.cboHCType.Name = "cboHCType";
			this.cboHCType.Size = new System.Drawing.Size(214, 21);
			this.cboHCType.TabIndex = 11;
			this.cboHCType.SelectedIndexChanged += new System.EventHandler(this.cboHCType_SelectedIndexChanged);
			// 
			// lblStrandsType
			// 
			this.lblStrandsType.AutoSize = true;
			this.lblStrandsType.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblStrandsType.Location = new System.Drawing.Point(7, 32);
			this.lblStrandsType.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.lblStrandsType.Name = "lblStrandsType";
			this.lblStrandsType.Size = new System.Drawing.Size(70, 13);
			this.lblStrandsType.TabIndex = 12;
			this.lblStrandsType.Text = "Strands Type";
			// 
			// cboStrandsType
			// 
			this.cboStrandsType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboStrandsType.FormattingEnabled = true;
			this.cboStrandsType.Location = new System.Drawing.Point(140, 29);
			this.cboStrandsType.Margin = new System.Windows.Forms.Padding(2);
			this.cboStrandsType.Name = "cboStrandsType";
			this.cboStrandsType.Size = new System.Drawing.Size(214, 21);
			this.cboStrandsType.TabIndex = 13;
			this.cboStrandsType.SelectedIndexChanged += new System.EventHandler(this.cboStrandsType_SelectedIndexChanged);
			// 
			// UserControlReinfTypeHC
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.cboStrandsType);
			this.Controls.Add(this.lblStrandsType);
			this.Controls.Add(this.cboHCType);
			this.Controls.Add(this.lblRevitSlabType);
			this.Name = "UserControlReinfTypeHC";
			this.Size = new System.Drawing.Size(360, 58);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.Label lblRevitSlabType;
		private System.Windows.Forms.ComboBox cboHCType;
		private System.Windows.Forms.Label lblStrandsType;
		private System.Windows.Forms.ComboBox cboStrandsType;
	}
}
