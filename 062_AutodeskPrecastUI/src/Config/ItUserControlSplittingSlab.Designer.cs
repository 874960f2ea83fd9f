namespace Autodesk.Precast.UI.Config
{
    partial class ItUserControlSplittingSlab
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
            this.itUserControlMaxSlabElementWeight = new Autodesk.Precast.UI.Config.ItUserControlLabelTextBox();
            this.itUserControlWidthShutter = new Autodesk.Precast.UI.Config.ItUserControlLabelTextBox();
            this.itUserControlSlabElementGap = new Autodesk.Precast.UI.Config.ItUserControlLabelTextBox();
            this.itUserControlMaxSlabElementWidth = new Autodesk.Precast.UI.Config.ItUserControlLabelTextBox();
            this.itUserControlMinSlabElementWidth = new Autodesk.Precast.UI.Config.ItUserControlLabelTextBox();
            this.itUserControlMaxSlabElementLength = new Autodesk.Precast.UI.Config.ItUserControlLabelTextBox();
            this.itUserControlMinSlabElementLength = new Autodesk.Precast.UI.Config.ItUserControlLabelTextBox();
            this.itUserControlMinDistanceToOpenings = new Autodesk.Precast.UI.Config.ItUserControlLabelTextBox();
            this.SuspendLayout();
            // 
            // itUserControlMaxSlabElementWeight
            // 
            this.itUserControlMaxSlabElementWeight._LabelName = "Max. Weight";
            this.itUserControlMaxSlabElementWeight._ValueUnitType = UiValidator.UiUnitType.UT_Mass;
            this.itUserControlMaxSlabElementWeight.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowOnly;
            this.itUserControlMaxSlabElementWeight.DoubleValue = 0D;
            this.itUserControlMaxSlabElementWeight.EnabledTextBox = true;
            this.itUserControlMaxSlabElementWeight.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.itUserControlMaxSlabElementWeight.ErrorForeColor = System.Drawing.Color.Black;
            this.itUserControlMaxSlabElementWeight.IntegerValue = 0;
            this.itUserControlMaxSlabElementWeight.Label = "labelText";
            this.itUserControlMaxSlabElementWeight.Location = new System.Drawing.Point(10, 69);
            this.itUserControlMaxSlabElementWeight.Name = "itUserControlMaxSlabElementWeight";
            this.itUserControlMaxSlabElementWeight.Size = new System.Drawing.Size(280, 27);
            this.itUserControlMaxSlabElementWeight.StringValue = "";
            this.itUserControlMaxSlabElementWeight.TabIndex = 48;
            this.itUserControlMaxSlabElementWeight.VisibleTextBox = true;
            // 
            // itUserControlWidthShutter
            // 
            this.itUserControlWidthShutter._LabelName = "Width Shutter";
            this.itUserControlWidthShutter._ValueUnitType = UiValidator.UiUnitType.UT_Length;
            this.itUserControlWidthShutter.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowOnly;
            this.itUserControlWidthShutter.DoubleValue = 0D;
            this.itUserControlWidthShutter.EnabledTextBox = true;
            this.itUserControlWidthShutter.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.itUserControlWidthShutter.ErrorForeColor = System.Drawing.Color.Black;
            this.itUserControlWidthShutter.IntegerValue = 0;
            this.itUserControlWidthShutter.Label = "labelText";
            this.itUserControlWidthShutter.Location = new System.Drawing.Point(10, 135);
            this.itUserControlWidthShutter.Name = "itUserControlWidthShutter";
            this.itUserControlWidthShutter.Size = new System.Drawing.Size(280, 27);
            this.itUserControlWidthShutter.StringValue = "";
            this.itUserControlWidthShutter.TabIndex = 50;
            this.itUserControlWidthShutter.Visible = false;
            this.itUserControlWidthShutter.VisibleTextBox = true;
            // 
            // itUserControlSlabElementGap
            // 
            this.itUserControlSlabElementGap._LabelName = "Gap";
            this.itUserControlSlabElementGap._ValueUnitType = UiValidator.UiUnitType.UT_Length;
            this.itUserControlSlabElementGap.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowOnly;
            this.itUserControlSlabElementGap.DoubleValue = 0D;
            this.itUserControlSlabElementGap.EnabledTextBox = true;
            this.itUserControlSlabElementGap.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.itUserControlSlabElementGap.ErrorForeColor = System.Drawing.Color.Black;
            this.itUserControlSlabElementGap.IntegerValue = 0;
            this.itUserControlSlabElementGap.Label = "labelText";
            this.itUserControlSlabElementGap.Location = new System.Drawing.Point(10, 102);
            this.itUserControlSlabElementGap.Name = "itUserControlSlabElementGap";
            this.itUserControlSlabElementGap.Size = new System.Drawing.Size(280, 27);
            this.itUserControlSlabElementGap.StringValue = "";
            this.itUserControlSlabElementGap.TabIndex = 49;
            this.itUserControlSlabElementGap.VisibleTextBox = true;
            // 
            // itUserControlMaxSlabElementWidth
            // 
            this.itUserControlMaxSlabElementWidth._LabelName = "Max. Slab Width";
            this.itUserControlMaxSlabElementWidth._ValueUnitType = UiValidator.UiUnitType.UT_Length;
            this.itUserControlMaxSlabElementWidth.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowOnly;
            this.itUserControlMaxSlabElementWidth.DoubleValue = 0D;
            this.itUserControlMaxSlabElementWidth.EnabledTextBox = true;
            this.itUserControlMaxSlabElementWidth.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.itUserControlMaxSlabElementWidth.ErrorForeColor = System.Drawing.Color.Black;
            this.itUserControlMaxSlabElementWidth.IntegerValue = 0;
            this.itUserControlMaxSlabElementWidth.Label = "labelText";
            this.itUserControlMaxSlabElementWidth.Location = new System.Drawing.Point(10, 36);
            this.itUserControlMaxSlabElementWidth.Name = "itUserControlMaxSlabElementWidth";
            this.itUserControlMaxSlabElementWidth.Size = new System.Drawing.Size(280, 27);
            this.itUserControlMaxSlabElementWidth.StringValue = "";
            this.itUserControlMaxSlabElementWidth.TabIndex = 47;
            this.itUserControlMaxSlabElementWidth.VisibleTextBox = true;
            // 
            // itUserControlMinSlabElementWidth
            // 
            this.itUserControlMinSlabElementWidth._LabelName = "Min. Slab Width";
            this.itUserControlMinSlabElementWidth._ValueUnitType = UiValidator.UiUnitType.UT_Length;
            this.itUserControlMinSlabElementWidth.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowOnly;
            this.itUserControlMinSlabElementWidth.DoubleValue = 0D;
            this.itUserControlMinSlabElementWidth.EnabledTextBox = true;
            this.itUserControlMinSlabElementWidth.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.itUserControlMinSlabElementWidth.ErrorForeColor = System.Drawing.Color.Black;
            this.itUserControlMinSlabElementWidth.IntegerValue = 0;
            this.itUserControlMinSlabElementWidth.Label = "labelText";
            this.itUserControlMinSlabElementWidth.Location = new System.Drawing.Point(10, 3);
            this.itUserControlMinSlabElementWidth.Name = "itUserControlMinSlabElementWidth";
            this.itUserControlMinSlabElementWidth.Size = new System.Drawing.Size(280, 27);
            this.itUserControlMinSlabElementWidth.StringValue = "";
            this.itUserControlMinSlabElementWidth.TabIndex = 46;
            this.itUserControlMinSlabElementWidth.VisibleTextBox = true;
            // 
            // itUserControlMaxSlabElementLength
            // 
            this.itUserControlMaxSlabElementLength._LabelName = "Max. Slab Length";
            this.itUserControlMaxSlabElementLength._ValueUnitType = UiValidator.UiUnitType.UT_Length;
            this.itUserControlMaxSlabElementLength.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowOnly;
            this.itUserControlMaxSlabElementLength.DoubleValue = 0D;
            this.itUserControlMaxSlabElementLength.EnabledTextBox = true;
            this.itUserControlMaxSlabElementLength.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.itUserControlMaxSlabElementLength.ErrorForeColor = System.Drawing.Color.Black;
            this.itUserControlMaxSlabElementLength.IntegerValue = 0;
            this.itUserControlMaxSlabElementLength.Label = "labelText";
            this.itUserControlMaxSlabElementLength.Location = new System.Drawing.Point(10, 234);
            this.itUserControlMaxSlabElementLength.Name = "itUserControlMaxSlabElementLength";
            this.itUserControlMaxSlabElementLength.Size = new System.Drawing.Size(280, 27);
            this.itUserControlMaxSlabElementLength.StringValue = "";
            this.itUserControlMaxSlabElementLength.TabIndex = 45;
            this.itUserControlMaxSlabElementLength.Visible = false;
            this.itUserControlMaxSlabElementLength.VisibleTextBox = true;
            // 
            // itUserControlMinSlabElementLength
            // 
            this.itUserControlMinSlabElementLength._LabelName = "Min. Slab Length";
            this.itUserControlMinSlabElementLength._ValueUnitType = UiValidator.UiUnitType.UT_Length;
            this.itUserControlMinSlabElementLength.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowOnly;
            this.itUserControlMinSlabElementLength.DoubleValue = 0D;
            this.itUserControlMinSlabElementLength.EnabledTextBox = true;
            this.itUserControlMinSlabElementLength.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.itUserControlMinSlabElementLength.ErrorForeColor = System.Drawing.Color.Black;
            this.itUserControlMinSlabElementLength.IntegerValue = 0;
            this.itUserControlMinSlabElementLength.Label = "labelText";
            this.itUserControlMinSlabElementLength.Location = new System.Drawing.Point(10, 201);
            this.itUserControlMinSlabElementLength.Name = "itUserControlMinSlabElementLength";
            this.itUserControlMinSlabElementLength.Size = new System.Drawing.Size(280, 27);
            this.itUserControlMinSlabElementLength.StringValue = "";
            this.itUserControlMinSlabElementLength.TabIndex = 44;
            this.itUserControlMinSlabElementLength.Visible = false;
            this.itUserControlMinSlabElementLength.VisibleTextBox = true;
            // 
            // itUserControlMinDistanceToOpenings
            // 
            this.itUserControlMinDistanceToOpenings._LabelName = "Min. Distance to Openings";
            this.itUserControlMinDistanceToOpenings._ValueUnitType = UiValidator.UiUnitType.UT_Length;
            this.itUserControlMinDistanceToOpenings.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowOnly;
            this.itUserControlMinDistanceToOpenings.DoubleValue = 0D;
            this.itUserControlMinDistanceToOpenings.EnabledTextBox = true;
            this.itUserControlMinDistanceToOpenings.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.itUserControlMinDistanceToOpenings.ErrorForeColor = System.Drawing.Color.Black;
            this.itUserControlMinDistanceToOpenings.IntegerValue = 0;
            this.itUserControlMinDistanceToOpenings.Label = "labelText";
            this.itUserControlMinDistanceToOpenings.Location = new System.Drawing.Point(10, 168);
            this.itUserControlMinDistanceToOpenings.Name = "itUserControlMinDistanceToOpenings";
            this.itUserControlMinDistanceToOpenings.Size = new System.Drawing.Size(280, 27);
            this.itUserControlMinDistanceToOpenings.StringValue = "";
            this.itUserControlMinDistanceToOpenings.TabIndex = 51;
            this.itUserControlMinDistanceToOpenings.Visible = false;
            this.itUserControlMinDistanceToOpenings.VisibleTextBox = true;
            // 
            // ItUserControlSplittingSlab
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.itUserControlMaxSlabElementWeight);
            this.Controls.Add(this.itUserControlMinDistanceToOpenings);
            this.Controls.Add(this.itUserControlWidthShutter);
            this.Controls.Add(this.itUserControlSlabElementGap);
            this.Controls.Add(this.itUserControlMaxSlabElementWidth);
            this.Controls.Add(this.itUserControlMinSlabElementWidth);
            this.Controls.Add(this.itUserControlMaxSlabElementLength);
            this.Controls.Add(this.itUserControlMinSlabElementLength);
            this.Name = "ItUserControlSplittingSlab";
            this.Size = new System.Drawing.Size(300, 266);
            this.ResumeLayout(false);

        }

        #endregion
        private ItUserControlLabelTextBox itUserControlMaxSlabElementWeight;
        private ItUserControlLabelTextBox itUserControlWidthShutter;
        private ItUserControlLabelTextBox itUserControlSlabElementGap;
        private ItUserControlLabelTextBox itUserControlMaxSlabElementWidth;
        private ItUserControlLabelTextBox itUserControlMinSlabElementWidth;
        private ItUserControlLabelTextBox itUserControlMaxSlabElementLength;
        private ItUserControlLabelTextBox itUserControlMinSlabElementLength;
        private ItUserControlLabelTextBox itUserControlMinDistanceToOpenings;
    }
}
