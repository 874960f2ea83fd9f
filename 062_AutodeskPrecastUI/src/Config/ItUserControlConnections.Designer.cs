namespace Autodesk.Precast.UI.Config
{
    partial class ItUserControlConnections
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

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ItUserControlConnections));
            this.groupBoxConnections = new System.Windows.Forms.GroupBox();
            this.cboCastInPlateType = new CustomComboBox();
            this.cboNoosesType = new CustomComboBox();
            this.cboProfileHorizontalType = new CustomComboBox();
            this.cboProfileTConnectionType = new CustomComboBox();
            this.cboProfileSideConnectionType = new CustomComboBox();
            this.cboProfileFrontalConnectionType = new CustomComboBox();
            this.cboProfileHorizontal = new CustomComboBox();
            this.lblConnectionsHorizontalProfile = new System.Windows.Forms.Label();
            this.cboProfileTConnection = new CustomComboBox();
            this.cboProfileSideConnection = new CustomComboBox();
            this.cboProfileFrontalConnection = new CustomComboBox();
            this.cboCastInPlate = new CustomComboBox();
            this.cboNooses = new CustomComboBox();
            this.lblConnectionsAnchorPlate = new System.Windows.Forms.Label();
            this.lblWallConnectionNooses = new System.Windows.Forms.Label();
            this.lblConnectionProfileT = new System.Windows.Forms.Label();
            this.lblProfileFrontalWallConnection = new System.Windows.Forms.Label();
            this.lblConnectionsProfileSide = new System.Windows.Forms.Label();
            this.groupBoxConnections.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxConnections
            // 
            this.groupBoxConnections.Controls.Add(this.cboCastInPlateType);
            this.groupBoxConnections.Controls.Add(this.cboNoosesType);
            this.groupBoxConnections.Controls.Add(this.cboProfileHorizontalType);
            this.groupBoxConnections.Controls.Add(this.cboProfileTConnectionType);
            this.groupBoxConnections.Controls.Add(this.cboProfileSideConnectionType);
            this.groupBoxConnections.Controls.Add(this.cboProfileFrontalConnectionType);
            this.groupBoxConnections.Controls.Add(this.cboProfileHorizontal);
            this.groupBoxConnections.Controls.Add(this.lblConnectionsHorizontalProfile);
            this.groupBoxConnections.Controls.Add(this.cboProfileTConnection);
            this.groupBoxConnections.Controls.Add(this.cboProfileSideConnection);
            this.groupBoxConnections.Controls.Add(this.cboProfileFrontalConnection);
            this.groupBoxConnections.Controls.Add(this.cboCastInPlate);
            this.groupBoxConnections.Controls.Add(this.cboNooses);
            this.groupBoxConnections.Controls.Add(this.lblConnectionsAnchorPlate);
            this.groupBoxConnections.Controls.Add(this.lblWallConnectionNooses);
            this.groupBoxConnections.Controls.Add(this.lblConnectionProfileT);
            this.groupBoxConnections.Controls.Add(this.lblProfileFrontalWallConnection);
            this.groupBoxConnections.Controls.Add(this.lblConnectionsProfileSide);
            resources.ApplyResources(this.groupBoxConnections, "groupBoxConnections");
            this.groupBoxConnections.Name = "groupBoxConnections";
            this.groupBoxConnections.TabStop = false;
            // 
            // cboCastInPlateType
            // 
            this.cboCastInPlateType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboCastInPlateType.FormattingEnabled = true;
            resources.ApplyResources(this.cboCastInPlateType, "cboCastInPlateType");
            this.cboCastInPlateType.Name = "cboCastInPlateType";
            // 
            // cboNoosesType
            // 
            this.cboNoosesType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboNoosesType.FormattingEnabled = true;
            resources.ApplyResources(this.cboNoosesType, "cboNoosesType");
            this.cboNoosesType.Name = "cboNoosesType";
            // 
            // cboProfileHorizontalType
            // 
            this.cboProfileHorizontalType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboProfileHorizontalType.FormattingEnabled = true;
            resources.ApplyResources(this.cboProfileHorizontalType, "cboProfileHorizontalType");
            this.cboProfileHorizontalType.Name = "cboProfileHorizontalType";
            // 
            // cboProfileTConnectionType
            // 
            this.cboProfileTConnectionType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboProfileTConnectionType.FormattingEnabled = true;
            resources.ApplyResources(this.cboProfileTConnectionType, "cboProfileTConnectionType");
            this.cboProfileTConnectionType.Name = "cboProfileTConnectionType";
            // 
            // cboProfileSideConnectionType
            // 
            this.cboProfileSideConnectionType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboProfileSideConnectionType.FormattingEnabled = true;
            resources.ApplyResources(this.cboProfileSideConnectionType, "cboProfileSideConnectionType");
            this.cboProfileSideConnectionType.Name = "cboProfileSideConnectionType";
            // 
            // cboProfileFrontalConnectionType
            // 
            this.cboProfileFrontalConnectionType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboProfileFrontalConnectionType.FormattingEnabled = true;
            resources.ApplyResources(this.cboProfileFrontalConnectionType, "cboProfileFrontalConnectionType");
            this.cboProfileFrontalConnectionType.Name = "cboProfileFrontalConnectionType";
            // 
            // cboProfileHorizontal
            // 
            this.cboProfileHorizontal.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboProfileHorizontal.FormattingEnabled = true;
            resources.ApplyResources(this.cboProfileHorizontal, "cboProfileHorizontal");
            this.cboProfileHorizontal.Name = "cboProfileHorizontal";
            this.cboProfileHorizontal.SelectedValueChanged += new System.EventHandler(this.cboProfileHorizontal_SelectedValueChanged);
            // 
            // lblConnectionsHorizontalProfile
            // 
            resources.ApplyResources(this.lblConnectionsHorizontalProfile, "lblConnectionsHorizontalProfile");
            this.lblConnectionsHorizontalProfile.Name = "lblConnectionsHorizontalProfile";
            // 
            // cboProfileTConnection
            // 
            this.cboProfileTConnection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboProfileTConnection.FormattingEnabled = true;
            resources.ApplyResources(this.cboProfileTConnection, "cboProfileTConnection");
            this.cboProfileTConnection.Name = "cboProfileTConnection";
            this.cboProfileTConnection.SelectedValueChanged += new System.EventHandler(this.cboProfileTConnection_SelectedValueChanged);
            // 
            // cboProfileSideConnection
            // 
            this.cboProfileSideConnection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboProfileSideConnection.FormattingEnabled = true;
            resources.ApplyResources(this.cboProfileSideConnection, "cboProfileSideConnection");
            this.cboProfileSideConnection.Name = "cboProfileSideConnection";
            this.cboProfileSideConnection.SelectedValueChanged += new System.EventHandler(this.cboProfileSideConnection_SelectedValueChanged);
            // 
            // cboProfileFrontalConnection
            // 
            this.cboProfileFrontalConnection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboProfileFrontalConnection.FormattingEnabled = true;
            resources.ApplyResources(this.cboProfileFrontalConnection, "cboProfileFrontalConnection");
            this.cboProfileFrontalConnection.Name = "cboProfileFrontalConnection";
            this.cboProfileFrontalConnection.SelectedValueChanged += new System.EventHandler(this.cboProfileFrontalConnection_SelectedValueChanged);
            // 
            // cboCastInPlate
            // 
            this.cboCastInPlate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboCastInPlate.FormattingEnabled = true;
            resources.ApplyResources(this.cboCastInPlate, "cboCastInPlate");
            this.cboCastInPlate.Name = "cboCastInPlate";
            this.cboCastInPlate.SelectedValueChanged += new System.EventHandler(this.cboCastInPlate_SelectedValueChanged);
            // 
            // cboNooses
            // 
            this.cboNooses.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboNooses.FormattingEnabled = true;
            resources.ApplyResources(this.cboNooses, "cboNooses");
            this.cboNooses.Name = "cboNooses";
            this.cboNooses.SelectedValueChanged += new System.EventHandler(this.cboNooses_SelectedValueChanged);
            // 
            // lblConnectionsAnchorPlate
            // 
            resources.ApplyResources(this.lblConnectionsAnchorPlate, "lblConnectionsAnchorPlate");
            this.lblConnectionsAnchorPlate.Name = "lblConnectionsAnchorPlate";
            // 
            // lblWallConnectionNooses
            // 
            resources.ApplyResources(this.lblWallConnectionNooses, "lblWallConnectionNooses");
            this.lblWallConnectionNooses.Name = "lblWallConnectionNooses";
            // 
            // lblConnectionProfileT
            // 
            resources.ApplyResources(this.lblConnectionProfileT, "lblConnectionProfileT");
            this.lblConnectionProfileT.Name = "lblConnectionProfileT";
            // 
            // lblProfileFrontalWallConnection
            // 
            resources.ApplyResources(this.lblProfileFrontalWallConnection, "lblProfileFrontalWallConnection");
            this.lblProfileFrontalWallConnection.Name = "lblProfileFrontalWallConnection";
            // 
            // lblConnectionsProfileSide
            // 
            resources.ApplyResources(this.lblConnectionsProfileSide, "lblConnectionsProfileSide");
            this.lblConnectionsProfileSide.Name = "lblConnectionsProfileSide";
            // 
            // ItUserControlConnections
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxConnections);
            this.Name = "ItUserControlConnections";
            this.groupBoxConnections.ResumeLayout(false);
            this.groupBoxConnections.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBoxConnections;
        private CustomComboBox cboCastInPlateType;
        private CustomComboBox cboNoosesType;
        private CustomComboBox cboProfileHorizontalType;
        private CustomComboBox cboProfileTConnectionType;
        private CustomComboBox cboProfileSideConnectionType;
        private CustomComboBox cboProfileFrontalConnectionType;
        private CustomComboBox cboProfileHorizontal;
        private System.Windows.Forms.Label lblConnectionsHorizontalProfile;
        private CustomComboBox cboProfileTConnection;
        private CustomComboBox cboProfileSideConnection;
        private CustomComboBox cboProfileFrontalConnection;
        private CustomComboBox cboCastInPlate;
        private CustomComboBox cboNooses;
        private System.Windows.Forms.Label lblConnectionsAnchorPlate;
        private System.Windows.Forms.Label lblWallConnectionNooses;
        private System.Windows.Forms.Label lblConnectionProfileT;
        private System.Windows.Forms.Label lblProfileFrontalWallConnection;
        private System.Windows.Forms.Label lblConnectionsProfileSide;
    }
}
