using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Autodesk.Precast.UI.Resources;
using RalraNia;
using Autodesk.Precast.UI.Config;

namespace Autodesk.Precast.UI.Openings
{
    partial class ItDlgReinfTypeDoor
    {
        /// Required designer variable.
        private System.ComponentModel.IContainer components = null;

        /// Clean up any resources being used.
        /// true if managed resources should be disposed; otherwise, false.
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ItDlgReinfTypeDoor));
            this.groupBoxSlantedIrons = new GroupBox();
            this.picSlantedIrons = new PictureBox();
            this.groupBoxEdgeIrons = new GroupBox();
            this.picEdgeIrons = new PictureBox();
            this.cmdCancel = new System.Windows.Forms.Button();
            this.cmdOk = new System.Windows.Forms.Button();
            this.groupBoxTransportIrons = new System.Windows.Forms.GroupBox();
            this.picTransportIrons = new System.Windows.Forms.PictureBox();
            ItUserControlOpeningIronsTransportIrons = new ItUserControlOpeningIrons();
            itUserControlOpeningIronsSlantedIrons = new ItUserControlOpeningIrons();
            ItUserControlOpeningIronsParallelIrons = new ItUserControlOpeningIrons();
            groupBoxSlantedIrons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picSlantedIrons)).BeginInit();
            groupBoxEdgeIrons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picEdgeIrons)).BeginInit();
            this.groupBoxTransportIrons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picTransportIrons)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBoxSlantedIrons
            // 
            this.groupBoxSlantedIrons.Controls.Add(this.itUserControlOpeningIronsSlantedIrons);
            this.groupBoxSlantedIrons.Controls.Add(this.picSlantedIrons);
            resources.ApplyResources(this.groupBoxSlantedIrons, "groupBoxSlantedIrons");
            this.groupBoxSlantedIrons.Name = "groupBoxSlantedIrons";
            this.groupBoxSlantedIrons.TabStop = false;
            // 
            // picSlantedIrons
            // 
            this.picSlantedIrons.Image = ResGui.PerimeterBarDoorSlanted;
            resources.ApplyResources(this.picSlantedIrons, "picSlantedIrons");
            this.picSlantedIrons.Name = "picSlantedIrons";
            this.picSlantedIrons.TabStop = false;
            // 
            // groupBoxEdgeIrons
            // 
            this.groupBoxEdgeIrons.Controls.Add(this.ItUserControlOpeningIronsParallelIrons);
            this.groupBoxEdgeIrons.Controls.Add(this.picEdgeIrons);
            resources.ApplyResources(this.groupBoxEdgeIrons, "groupBoxEdgeIrons");
            this.groupBoxEdgeIrons.Name = "groupBoxEdgeIrons";
            this.groupBoxEdgeIrons.TabStop = false;
            // 
            // picEdgeIrons
            // 
            this.picEdgeIrons.Image = ResGui.PerimeterBarDoor;
            resources.ApplyResources(this.picEdgeIrons, "picEdgeIrons");
            this.picEdgeIrons.Name = "picEdgeIrons";
            this.picEdgeIrons.TabStop = false;
            // 
            // cmdCancel
            // 
            this.cmdCancel.DialogResult = DialogResult.Cancel;
            resources.ApplyResources(this.cmdCancel, "cmdCancel");
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.UseVisualStyleBackColor = true;
            this.cmdCancel.Click += new EventHandler(this.cmdCancel_Click);
            // 
            // cmdOk
            // 
            this.cmdOk.DialogResult = DialogResult.OK;
            resources.ApplyResources(this.cmdOk, "cmdOk");
            this.cmdOk.Name = "cmdOk";
            this.cmdOk.UseVisualStyleBackColor = true;
            this.cmdOk.Click += new System.EventHandler(this.cmdOk_Click);
            // 
            // groupBoxTransportIrons
            // 
            this.groupBoxTransportIrons.Controls.Add(ItUserControlOpeningIronsTransportIrons);
            this.groupBoxTransportIrons.Controls.Add(this.picTransportIrons);
            resources.ApplyResources(this.groupBoxTransportIrons, "groupBoxTransportIrons");
            this.groupBoxTransportIrons.Name = "groupBoxTransportIrons";
            this.groupBoxTransportIrons.TabStop = false;
            // 
            // picTransportIrons
            // 
            this.picTransportIrons.Image = ResGui.TransportReinforcementDoor;
            resources.ApplyResources(this.picTransportIrons, "picTransportIrons");
            this.picTransportIrons.Name = "picTransportIrons";
            this.picTransportIrons.TabStop = false;
            // 
            // ItUserControlOpeningIronsTransportIrons
            // 
            this.ItUserControlOpeningIronsTransportIrons.controlLoaded = false;
            this.ItUserControlOpeningIronsTransportIrons.ErrorBackColor = Color.FromArgb(247, 130, 132);
            this.ItUserControlOpeningIronsTransportIrons.ErrorForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.ItUserControlOpeningIronsTransportIrons, "ItUserControlOpeningIronsTransportIrons");
            this.ItUserControlOpeningIronsTransportIrons.Name = "ItUserControlOpeningIronsTransportIrons";
            // 
            // itUserControlOpeningIronsSlantedIrons
            // 
            this.itUserControlOpeningIronsSlantedIrons.controlLoaded = false;
            this.itUserControlOpeningIronsSlantedIrons.ErrorBackColor = Color.FromArgb(247, 130, 132);
            this.itUserControlOpeningIronsSlantedIrons.ErrorForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.itUserControlOpeningIronsSlantedIrons, "itUserControlOpeningIronsSlantedIrons");
            this.itUserControlOpeningIronsSlantedIrons.Name = "itUserControlOpeningIronsSlantedIrons";
            // 
            // ItUserControlOpeningIronsParallelIrons
            // 
            this.ItUserControlOpeningIronsParallelIrons.controlLoaded = false;
            this.ItUserControlOpeningIronsParallelIrons.ErrorBackColor = Color.FromArgb(247, 130, 132);
            this.ItUserControlOpeningIronsParallelIrons.ErrorForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.ItUserControlOpeningIronsParallelIrons, "ItUserControlOpeningIronsParallelIrons");
            this.ItUserControlOpeningIronsParallelIrons.Name = "ItUserControlOpeningIronsParallelIrons";
            // 
            // ItDlgReinfTypeDoor
            // 
            resources.ApplyResources(this, "$this");
            this.AcceptButton = this.cmdOk;
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.cmdCancel;
            this.Controls.Add(this.groupBoxTransportIrons);
            this.Controls.Add(this.cmdCancel);
            this.Controls.Add(this.cmdOk);
            this.Controls.Add(this.groupBoxSlantedIrons);
            this.Controls.Add(this.groupBoxEdgeIrons);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ItDlgReinfTypeDoor";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.FormClosed += new FormClosedEventHandler(this.ItDlgReinfTypeDoor_FormClosed);
            this.Load += new EventHandler(this.ItDlgReinfTypeDoor_Load);
            this.groupBoxSlantedIrons.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picSlantedIrons)).EndInit();
            this.groupBoxEdgeIrons.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picEdgeIrons)).EndInit();
            this.groupBoxTransportIrons.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picTransportIrons)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        public GroupBox groupBoxSlantedIrons;
        public GroupBox groupBoxEdgeIrons;
        private PictureBox picEdgeIrons;
        private PictureBox picSlantedIrons;
        private Button cmdCancel;
        private Button cmdOk;
        private ItUserControlOpeningIrons ItUserControlOpeningIronsParallelIrons;
        private ItUserControlOpeningIrons itUserControlOpeningIronsSlantedIrons;
        public GroupBox groupBoxTransportIrons;
        private ItUserControlOpeningIrons ItUserControlOpeningIronsTransportIrons;
        private PictureBox picTransportIrons;
    }
}
