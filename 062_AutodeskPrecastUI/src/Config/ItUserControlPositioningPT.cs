/*
 * A settings panel with one checkbox that mirrors the Positioning/UniquePositioning boolean of a
 * configuration node. initDialog must be called first: it remembers the node and copies the stored
 * value into the checkbox. getDataFromControl later writes the checkbox state back into that same
 * node. Both methods do nothing without a node. Both skip the value when the node has no
 * Positioning child.
 */
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Jalranix.ZALRERIO;
using Jalranix.ZALRERIO.Config;

using RalraNia;

namespace Autodesk.Precast.UI.Config
{
    public class ItUserControlPositioningPT : ValidatableUserControl
    {
        private ItCfgNode node;

        private System.ComponentModel.IContainer components;
        private GroupBox positioningGroup;
        private CheckBox chkUniquePositioning;

        public ItUserControlPositioningPT()
        {
            InitializeComponent();
            Localisation.Localise(this);
            this.RegisterValidatingEvent();
        }

        public void initDialog(Document doc, ItCfgNode node)
        {
            // With a null node the checkbox keeps its current state, and any node given earlier
            // stays in use.
            if (null == node)
                return;
            this.node = node;

            // Positioning: unique
            ItCfgNode nodePositioning = node["Positioning"];
            if (null != nodePositioning)
            {
                ItCfgNode nodeUniquePositioning = nodePositioning["UniquePositioning"];
                this.chkUniquePositioning.Checked = nodeUniquePositioning.valueAsBool; ;
            }
        }

        public void getDataFromControl()
        {
            // Store data
            if (null == node)
                return;

            // Positioning: unique
            ItCfgNode nodePositioning = node["Positioning"];
            if (null != nodePositioning)
            {
                ItCfgNode nodeUniquePositioning = nodePositioning["UniquePositioning"];
                nodeUniquePositioning.valueAsBool = this.chkUniquePositioning.Checked; ;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ItUserControlPositioningPT));
            this.positioningGroup = new GroupBox();
            this.chkUniquePositioning = new CheckBox();
            this.positioningGroup.SuspendLayout();
            this.SuspendLayout();
            // 
            // positioningGroup
            // 
            this.positioningGroup.Controls.Add(this.chkUniquePositioning);
            resources.ApplyResources(this.positioningGroup, "positioningGroup");
            this.positioningGroup.Name = "positioningGroup";
            this.positioningGroup.TabStop = false;
            // 
            // chkUniquePositioning
            // 
            resources.ApplyResources(this.chkUniquePositioning, "chkUniquePositioning");
            this.chkUniquePositioning.Name = "chkUniquePositioning";
            this.chkUniquePositioning.UseVisualStyleBackColor = true;
            // 
            // ItUserControlPositioningPT
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.positioningGroup);
            this.Name = "ItUserControlPositioningPT";
            this.positioningGroup.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
