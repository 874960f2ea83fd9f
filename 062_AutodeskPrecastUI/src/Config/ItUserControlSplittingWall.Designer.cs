namespace Autodesk.Precast.UI.Config
{
    partial class ItUserControlSplittingWall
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
            this.itUserControlOverlappingHeightProfile = new Autodesk.Precast.UI.Config.ItUserControlLabelTextBox();
            this.itUserControlMinDistanceToOpening = new Autodesk.Precast.UI.Config.ItUserControlLabelTextBox();
            this.itUserControlSplitting = new Autodesk.Precast.UI.Config.ItUserControlSplitting();
            this.SuspendLayout();
            // 
            // itUserControlOverlappingHeightProfile
            // 
            this.itUserControlOverlappingHeightProfile._LabelName = "Profile Overlap Height";
            this.itUserControlOverlappingHeightProfile._ValueUnitType = UiValidator.UiUnitType.UT_Length;
            this.itUserControlOverlappingHeightProfile.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowOnly;
            this.itUserControlOverlappingHeightProfile.EnabledTextBox = true;
            this.itUserControlOverlappingHeightProfile.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.itUserControlOverlappingHeightProfile.ErrorForeColor = System.Drawing.Color.Black;
            this.itUserControlOverlappingHeightProfile.Label = "labelText";
            this.itUserControlOverlappingHeightProfile.Location = new System.Drawing.Point(16, 223);
            this.itUserControlOverlappingHeightProfile.MaxLength = 32767;
            this.itUserControlOverlappingHeightProfile.Name = "itUserControlOverlappingHeightProfile";
            this.itUserControlOverlappingHeightProfile.NameTextBox = "textBoxToValidate";
            this.itUserControlOverlappingHeightProfile.Size = new System.Drawing.Size(300, 27);
            this.itUserControlOverlappingHeightProfile.TabIndex = 2;
            this.itUserControlOverlappingHeightProfile.TextBoxSize = 114;
            this.itUserControlOverlappingHeightProfile.VisibleTextBox = true;
            // 
            // itUserControlMinDistanceToOpening
            // 
            this.itUserControlMinDistanceToOpening._LabelName = "Min. Distance to Openings";
            this.itUserControlMinDistanceToOpening._ValueUnitType = UiValidator.UiUnitType.UT_Length;
            this.itUserControlMinDistanceToOpening.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowOnly;
            this.itUserControlMinDistanceToOpening.EnabledTextBox = true;
            this.itUserControlMinDistanceToOpening.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.itUserControlMinDistanceToOpening.ErrorForeColor = System.Drawing.Color.Black;
            this.itUserControlMinDistanceToOpening.Label = "labelText";
            this.itUserControlMinDistanceToOpening.Location = new System.Drawing.Point(16, 196);
            this.itUserControlMinDistanceToOpening.MaxLength = 32767;
            this.itUserControlMinDistanceToOpening.Name = "itUserControlMinDistanceToOpening";
            this.itUserControlMinDistanceToOpening.NameTextBox = "textBoxToValidate";
            this.itUserControlMinDistanceToOpening.Size = new System.Drawing.Size(300, 27);
            this.itUserControlMinDistanceToOpening.TabIndex = 1;
            this.itUserControlMinDistanceToOpening.TextBoxSize = 114;
            this.itUserControlMinDistanceToOpening.VisibleTextBox = true;
            // 
            // itUserControlSplitting
            // 
            this.itUserControlSplitting.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.itUserControlSplitting.ErrorForeColor = System.Drawing.Color.Black;
            this.itUserControlSplitting.Location = new System.Drawing.Point(13, 3);
            this.itUserControlSplitting.Name = "itUserControlSplitting";
            this.itUserControlSplitting.Size = new System.Drawing.Size(302, 200);
            this.itUserControlSplitting.TabIndex = 0;
            // 
            // ItUserControlSplittingWall
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.itUserControlOverlappingHeightProfile);
            this.Controls.Add(this.itUserControlMinDistanceToOpening);
            this.Controls.Add(this.itUserControlSplitting);
            this.Name = "ItUserControlSplittingWall";
            this.Size = new System.Drawing.Size(327, 265);
            this.ResumeLayout(false);

        }

        #endregion

        public Autodesk.Precast.UI.Config.ItUserControlSplitting itUserControlSplitting;
        private ItUserControlLabelTextBox itUserControlMinDistanceToOpening;
        private ItUserControlLabelTextBox itUserControlOverlappingHeightProfile;

    }
}
