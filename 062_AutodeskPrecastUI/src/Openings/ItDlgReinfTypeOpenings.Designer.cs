using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Autodesk.Precast.UI.Resources;
using RalraNia;
using Autodesk.Precast.UI.Config;

namespace Autodesk.Precast.UI.Openings
{
    partial class ItDlgReinfTypeOpenings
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ItDlgReinfTypeOpenings));
            this.groupBoxEdgeIrons = new GroupBox();
            this.itUserControlOpeningIronsParallelIrons = new ItUserControlOpeningIrons();
            this.picEdgeIrons = new System.Windows.Forms.PictureBox();
            this.cmdCancel = new System.Windows.Forms.Button();
            this.cmdOk = new System.Windows.Forms.Button();
            this.itUserControlOpeningIronsSlantedIrons = new Autodesk.Precast.UI.Openings.ItUserControlOpeningIrons();
            this.groupBoxSlantedIrons = new System.Windows.Forms.GroupBox();
            this.picSlantedIrons = new System.Windows.Forms.PictureBox();
            this.groupBoxEdgeIrons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picEdgeIrons)).BeginInit();
            this.groupBoxSlantedIrons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picSlantedIrons)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBoxEdgeIrons
            // 
            this.groupBoxEdgeIrons.Controls.Add(this.itUserControlOpeningIronsParallelIrons);
            this.groupBoxEdgeIrons.Controls.Add(this.picEdgeIrons);
            resources.ApplyResources(this.groupBoxEdgeIrons, "groupBoxEdgeIrons");
            this.groupBoxEdgeIrons.Name = "groupBoxEdgeIrons";
            this.groupBoxEdgeIrons.TabStop = false;
            // 
            // itUserControlOpeningIronsParallelIrons
            // 
            this.itUserControlOpeningIronsParallelIrons.controlLoaded = false;
            resources.ApplyResources(this.itUserControlOpeningIronsParallelIrons, "itUserControlOpeningIronsParallelIrons");
            this.itUserControlOpeningIronsParallelIrons.Name = "itUserControlOpeningIronsParallelIrons";
            // 
            // picEdgeIrons
            // 
            this.picEdgeIrons.Image = ResGui.PerimeterBarOpening;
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
            this.cmdOk.Click += new EventHandler(this.cmdOk_Click);
            // 
            // itUserControlOpeningIronsSlantedIrons
            // 
            this.itUserControlOpeningIronsSlantedIrons.controlLoaded = false;
            resources.ApplyResources(this.itUserControlOpeningIronsSlantedIrons, "itUserControlOpeningIronsSlantedIrons");
            this.itUserControlOpeningIronsSlantedIrons.Name = "itUserControlOpeningIronsSlantedIrons";
            // 
            // groupBoxSlantedIrons
            // 
            this.groupBoxSlantedIrons.Controls.Add(this.picSlantedIrons);
            this.groupBoxSlantedIrons.Controls.Add(this.itUserControlOpeningIronsSlantedIrons);
            resources.ApplyResources(this.groupBoxSlantedIrons, "groupBoxSlantedIrons");
            this.groupBoxSlantedIrons.Name = "groupBoxSlantedIrons";
            this.groupBoxSlantedIrons.TabStop = false;
            // 
            // picSlantedIrons
            // 
            this.picSlantedIrons.Image = ResGui.PerimeterBarOpeningSlanted;
            resources.ApplyResources(this.picSlantedIrons, "picSlantedIrons");
            this.picSlantedIrons.Name = "picSlantedIrons";
            this.picSlantedIrons.TabStop = false;
            // 
            // ItDlgReinfTypeOpenings
            // 
            this.AcceptButton = this.cmdOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.cmdCancel;
            this.Controls.Add(this.groupBoxSlantedIrons);
            this.Controls.Add(this.cmdCancel);
            this.Controls.Add(this.cmdOk);
            this.Controls.Add(this.groupBoxEdgeIrons);
            this.Name = "ItDlgReinfTypeOpenings";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.FormClosed += new FormClosedEventHandler(this.ItDlgReinfTypeOpenings_FormClosed);
            this.groupBoxEdgeIrons.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picEdgeIrons)).EndInit();
            this.groupBoxSlantedIrons.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picSlantedIrons)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        public GroupBox groupBoxEdgeIrons;
        private PictureBox picEdgeIrons;
        private Button cmdCancel;
        private Button cmdOk;
        private ItUserControlOpeningIrons itUserControlOpeningIronsParallelIrons;
        private ItUserControlOpeningIrons itUserControlOpeningIronsSlantedIrons;
        private GroupBox groupBoxSlantedIrons;
        private PictureBox picSlantedIrons;
    }
}
