using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Jalranix.ZALRERIO;
using Jalranix.ZALRERIO.Config;
using Jalranix.ZALRERIO.UserInterface;

namespace Autodesk.Precast.UI.Config
{
    partial class ItUserControlBuiltInPartsDimensioning
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.dataGridDimensioning = new System.Windows.Forms.DataGridView();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridDimensioning)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridDimensioning
            // 
            this.dataGridDimensioning.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridDimensioning.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridDimensioning.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridDimensioning.Location = new System.Drawing.Point(0, 0);
            this.dataGridDimensioning.Name = "dataGridDimensioning";
            this.dataGridDimensioning.Size = new System.Drawing.Size(825, 550);
            this.dataGridDimensioning.TabIndex = 0;
            this.dataGridDimensioning.CellMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridDimensioning_CellMouseClick);
            this.dataGridDimensioning.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dataGridDimensioning_EditingControlShowing);
            this.dataGridDimensioning.UserDeletingRow += new System.Windows.Forms.DataGridViewRowCancelEventHandler(this.dataGridDimensioning_UserDeletingRow);
            this.dataGridDimensioning.KeyUp += new System.Windows.Forms.KeyEventHandler(this.dataGridDimensioning_KeyUp);
            //
            // ItUserControlBuiltInPartsDimensioning
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dataGridDimensioning);
            this.Name = "ItUserControlBuiltInPartsDimensioning";
            this.Size = new System.Drawing.Size(825, 550);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridDimensioning)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.DataGridView dataGridDimensioning;
    }
}
