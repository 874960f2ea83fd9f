#pragma warning disable 1573, 1591

namespace Autodesk.Precast.UI.Config {
    partial class ItUserControlReinfTypes {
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ItUserControlReinfTypes));
            this.groupBoxReinfTypesForOpenings = new System.Windows.Forms.GroupBox();
            this.lblReinfTypesWindowOpening = new System.Windows.Forms.Label();
            this.userControlReinfTypesLintel = new Autodesk.Precast.UI.Config.ItUserControlReinfType();
            this.userControlReinfTypesOpening = new Autodesk.Precast.UI.Config.ItUserControlReinfType();
            this.userControlReinfTypesDoor = new Autodesk.Precast.UI.Config.ItUserControlReinfType();
            this.lblDoorReinforcementTypes = new System.Windows.Forms.Label();
            this.lblLintelReinforcementTypes = new System.Windows.Forms.Label();
            this.groupBoxReinfTypesForWallParts = new System.Windows.Forms.GroupBox();
            this.userControlReinfTypesWallPerimeter = new Autodesk.Precast.UI.Config.ItUserControlReinfType();
            this.userControlReinfTypesWallArea = new Autodesk.Precast.UI.Config.ItUserControlReinfType();
            this.lblPerimeterBars = new System.Windows.Forms.Label();
            this.lblAreaReinforcementType = new System.Windows.Forms.Label();
            this.groupBoxReinfTypesForOpenings.SuspendLayout();
            this.groupBoxReinfTypesForWallParts.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxReinfTypesForOpenings
            // 
            this.groupBoxReinfTypesForOpenings.Controls.Add(this.lblReinfTypesWindowOpening);
            this.groupBoxReinfTypesForOpenings.Controls.Add(this.userControlReinfTypesLintel);
            this.groupBoxReinfTypesForOpenings.Controls.Add(this.userControlReinfTypesOpening);
            this.groupBoxReinfTypesForOpenings.Controls.Add(this.userControlReinfTypesDoor);
            this.groupBoxReinfTypesForOpenings.Controls.Add(this.lblDoorReinforcementTypes);
            this.groupBoxReinfTypesForOpenings.Controls.Add(this.lblLintelReinforcementTypes);
            resources.ApplyResources(this.groupBoxReinfTypesForOpenings, "groupBoxReinfTypesForOpenings");
            this.groupBoxReinfTypesForOpenings.Name = "groupBoxReinfTypesForOpenings";
            this.groupBoxReinfTypesForOpenings.TabStop = false;
            // 
            // lblReinfTypesWindowOpening
            // 
            resources.ApplyResources(this.lblReinfTypesWindowOpening, "lblReinfTypesWindowOpening");
            this.lblReinfTypesWindowOpening.Name = "lblReinfTypesWindowOpening";
            // 
            // userControlReinfTypesLintel
            // 
            resources.ApplyResources(this.userControlReinfTypesLintel, "userControlReinfTypesLintel");
            this.userControlReinfTypesLintel.Name = "userControlReinfTypesLintel";
            // 
            // userControlReinfTypesOpening
            // 
            resources.ApplyResources(this.userControlReinfTypesOpening, "userControlReinfTypesOpening");
            this.userControlReinfTypesOpening.Name = "userControlReinfTypesOpening";
            // 
            // userControlReinfTypesDoor
            // 
            resources.ApplyResources(this.userControlReinfTypesDoor, "userControlReinfTypesDoor");
            this.userControlReinfTypesDoor.Name = "userControlReinfTypesDoor";
            // 
            // lblDoorReinforcementTypes
            // 
            resources.ApplyResources(this.lblDoorReinforcementTypes, "lblDoorReinforcementTypes");
            this.lblDoorReinforcementTypes.Name = "lblDoorReinforcementTypes";
            // 
            // lblLintelReinforcementTypes
            // 
            resources.ApplyResources(this.lblLintelReinforcementTypes, "lblLintelReinforcementTypes");
            this.lblLintelReinforcementTypes.Name = "lblLintelReinforcementTypes";
            // 
            // groupBoxReinfTypesForWallParts
            // 
            this.groupBoxReinfTypesForWallParts.Controls.Add(this.userControlReinfTypesWallPerimeter);
            this.groupBoxReinfTypesForWallParts.Controls.Add(this.userControlReinfTypesWallArea);
            this.groupBoxReinfTypesForWallParts.Controls.Add(this.lblPerimeterBars);
            this.groupBoxReinfTypesForWallParts.Controls.Add(this.lblAreaReinforcementType);
            resources.ApplyResources(this.groupBoxReinfTypesForWallParts, "groupBoxReinfTypesForWallParts");
            this.groupBoxReinfTypesForWallParts.Name = "groupBoxReinfTypesForWallParts";
            this.groupBoxReinfTypesForWallParts.TabStop = false;
            // 
            // userControlReinfTypesWallPerimeter
            // 
            resources.ApplyResources(this.userControlReinfTypesWallPerimeter, "userControlReinfTypesWallPerimeter");
            this.userControlReinfTypesWallPerimeter.Name = "userControlReinfTypesWallPerimeter";
            // 
            // userControlReinfTypesWallArea
            // 
            resources.ApplyResources(this.userControlReinfTypesWallArea, "userControlReinfTypesWallArea");
            this.userControlReinfTypesWallArea.Name = "userControlReinfTypesWallArea";
            // 
            // lblPerimeterBars
            // 
            resources.ApplyResources(this.lblPerimeterBars, "lblPerimeterBars");
            this.lblPerimeterBars.Name = "lblPerimeterBars";
            // 
            // lblAreaReinforcementType
            // 
            resources.ApplyResources(this.lblAreaReinforcementType, "lblAreaReinforcementType");
            this.lblAreaReinforcementType.Name = "lblAreaReinforcementType";
            // 
            // ItUserControlReinfTypes
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxReinfTypesForOpenings);
            this.Controls.Add(this.groupBoxReinfTypesForWallParts);
            this.Name = "ItUserControlReinfTypes";
            this.groupBoxReinfTypesForOpenings.ResumeLayout(false);
            this.groupBoxReinfTypesForOpenings.PerformLayout();
            this.groupBoxReinfTypesForWallParts.ResumeLayout(false);
            this.groupBoxReinfTypesForWallParts.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
        private System.Windows.Forms.GroupBox groupBoxReinfTypesForOpenings;
        private System.Windows.Forms.Label lblDoorReinforcementTypes;
        private System.Windows.Forms.Label lblLintelReinforcementTypes;
        private System.Windows.Forms.GroupBox groupBoxReinfTypesForWallParts;
        private System.Windows.Forms.Label lblPerimeterBars;
        private System.Windows.Forms.Label lblAreaReinforcementType;
        private ItUserControlReinfType userControlReinfTypesWallPerimeter;
        private ItUserControlReinfType userControlReinfTypesWallArea;
        private ItUserControlReinfType userControlReinfTypesOpening;
        private ItUserControlReinfType userControlReinfTypesDoor;
        private ItUserControlReinfType userControlReinfTypesLintel;
        private System.Windows.Forms.Label lblReinfTypesWindowOpening;
    }
}

#pragma warning restore 1573, 1591
