#pragma warning disable 1573, 1591

namespace Autodesk.Precast.UI.Config {
    partial class ItUserControlReinfType {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent() {
            this.dataGridViewReinfTypes = new System.Windows.Forms.DataGridView();
            this.txtcolReinfType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column1 = new System.Windows.Forms.DataGridViewButtonColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewReinfTypes)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridViewReinfTypes
            // 
            this.dataGridViewReinfTypes.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewReinfTypes.ColumnHeadersVisible = false;
            this.dataGridViewReinfTypes.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.txtcolReinfType,
            this.Column1});
            this.dataGridViewReinfTypes.Location = new System.Drawing.Point(0, 2);
            this.dataGridViewReinfTypes.Margin = new System.Windows.Forms.Padding(2);
            this.dataGridViewReinfTypes.Name = "dataGridViewReinfTypes";
            this.dataGridViewReinfTypes.RowHeadersWidth = 25;
            this.dataGridViewReinfTypes.RowTemplate.Height = 24;
            this.dataGridViewReinfTypes.Size = new System.Drawing.Size(395, 116);
            this.dataGridViewReinfTypes.TabIndex = 1;
            this.dataGridViewReinfTypes.CellMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridViewReinfTypes_CellMouseClick);
            this.dataGridViewReinfTypes.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewReinfTypes_CellValueChanged);
            this.dataGridViewReinfTypes.UserDeletingRow += new System.Windows.Forms.DataGridViewRowCancelEventHandler(this.dataGridViewBewTypen_UserDeletingRow);
            // 
            // txtcolReinfType
            // 
            this.txtcolReinfType.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.txtcolReinfType.HeaderText = "txtcolReinfType";
            this.txtcolReinfType.Name = "txtcolReinfType";
            this.txtcolReinfType.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.txtcolReinfType.ToolTipText = "Bezeichnung des Bewehrungstyps";
            // 
            // Column1
            // 
            this.Column1.HeaderText = "cmdcolEdit";
            this.Column1.Name = "Column1";
            this.Column1.Text = "Edit";
            this.Column1.ToolTipText = "txtcolReinfType bearbeiten";
            this.Column1.UseColumnTextForButtonValue = true;
            // 
            // ItUserControlReinfType
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dataGridViewReinfTypes);
            this.Name = "ItUserControlReinfType";
            this.Size = new System.Drawing.Size(397, 121);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewReinfTypes)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
        private System.Windows.Forms.DataGridView dataGridViewReinfTypes;
        private System.Windows.Forms.DataGridViewTextBoxColumn txtcolReinfType;
        private System.Windows.Forms.DataGridViewButtonColumn Column1;
    }
}

#pragma warning restore 1573, 1591
