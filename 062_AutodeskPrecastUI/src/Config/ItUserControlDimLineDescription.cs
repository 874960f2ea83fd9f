/*
 * Shows two text fields inside a group box and copies two string entries of the shop drawing
 * configuration into them and back. initDialog reads the DimensionLabelOutline and
 * DimensionLabelExtents child nodes into the outline and extents fields, and getDataFromControl
 * writes the field text back into the same nodes. Both methods return at once on a null root and
 * skip any child node that is absent, so a missing key is neither created nor reported. Only the
 * configuration node tree changes here.
 */
using Autodesk.Revit.DB;
using System.ComponentModel;
using System.Windows.Forms;
using Jalranix.ZALRERIO;
using Jalranix.ZALRERIO.Config;
using RalraNia;

namespace Autodesk.Precast.UI.Config
{
    #region ZALRERIO Dimension Objects
    /// <summary>
    /// Page 2 of Dimensions
    /// </summary>
    public class ItUserControlDimLineDescription : UserControl
    {
        #region VS Components
        private IContainer components;
        #endregion
        #region VS Controls Statements
        private GroupBox groupBoxDimLineDescription;
        private ItUserControlLabelTextBox itUserControlExtents;
        private ItUserControlLabelTextBox itUserControlOutline;
        #endregion
        public ItUserControlDimLineDescription()
        {
            InitializeComponent();
            // Runs after InitializeComponent, so the child controls passed along with this control
            // already exist when it is called.
            Localisation.Localise(this);
        }

        /// <summary>
        /// Init the LabelTextBox control with the data from the config file .
        /// </summary>
        /// <param name="nodeShopDrawing">XML root node for Shopdrawing Settings</param>
        public void initDialog(ItCfgNode nodeShopDrawing)
        {
            if (nodeShopDrawing == null)
            {
                return;
            }

            // Each key is looked up and null-checked on its own, so a root that holds only one of
            // the two keys still fills that one field.
            ItCfgNode node = nodeShopDrawing["DimensionLabelOutline"];

            if (node != null)
            {
                itUserControlOutline.StringValue = node.value;
            }

            node = nodeShopDrawing["DimensionLabelExtents"];

            if (node != null)
            {
                itUserControlExtents.StringValue = node.value;
            }
        }

        /// <summary>
        /// Update the XML root node with the data from LabelTextBoxes.
        /// The get not update the revit model. Just the configfile
        /// </summary>
        /// <param name="nodeShopDrawing">XML root node for Shopdrawing Settings</param>
        public void getDataFromControl(ItCfgNode nodeShopDrawing)
        {
            if (nodeShopDrawing == null)
            {
                return;
            }

            ItCfgNode node = nodeShopDrawing["DimensionLabelOutline"];

            if (node != null)
            {
                // Stores the text exactly as it stands in the field; a node is only updated, never
                // added, so absent keys stay absent in the file.
                node.value = itUserControlOutline.StringValue;
            }

            node = nodeShopDrawing["DimensionLabelExtents"];

            if (node != null)
            {
                node.value = itUserControlExtents.StringValue;
            }
        }

        #region VS Methods
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The components container is released only on the managed path, while the base call
            // must run in both cases to free the control itself.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ItUserControlDimLineDescription));
            this.groupBoxDimLineDescription = new System.Windows.Forms.GroupBox();
            this.itUserControlOutline = new ItUserControlLabelTextBox();
            this.itUserControlExtents = new ItUserControlLabelTextBox();
            this.groupBoxDimLineDescription.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxDimLineDescription
            // 
            this.groupBoxDimLineDescription.Controls.Add(this.itUserControlOutline);
            this.groupBoxDimLineDescription.Controls.Add(this.itUserControlExtents);
            resources.ApplyResources(this.groupBoxDimLineDescription, "groupBoxDimLineDescription");
            this.groupBoxDimLineDescription.Name = "groupBoxDimLineDescription";
            this.groupBoxDimLineDescription.TabStop = false;
            // 
            // itUserControlOutline
            // 
            resources.ApplyResources(this.itUserControlOutline, "itUserControlOutline");
            this.itUserControlOutline._ValueUnitType = UiValidator.UiUnitType.UT_Custom;
            this.itUserControlOutline.EnabledTextBox = true;
            this.itUserControlOutline.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.itUserControlOutline.ErrorForeColor = System.Drawing.Color.Black;
            this.itUserControlOutline.Label = "labelText";
            this.itUserControlOutline.MaxLength = 32767;
            this.itUserControlOutline.Name = "itUserControlOutline";
            this.itUserControlOutline.NameTextBox = "textBoxToValidate";
            this.itUserControlOutline.TextBoxSize = 100;
            this.itUserControlOutline.VisibleTextBox = true;
            // 
            // itUserControlExtents
            // 
            resources.ApplyResources(this.itUserControlExtents, "itUserControlExtents");
            this.itUserControlExtents._ValueUnitType = UiValidator.UiUnitType.UT_Custom;
            this.itUserControlExtents.EnabledTextBox = true;
            this.itUserControlExtents.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.itUserControlExtents.ErrorForeColor = System.Drawing.Color.Black;
            this.itUserControlExtents.Label = "labelText";
            this.itUserControlExtents.MaxLength = 32767;
            this.itUserControlExtents.Name = "itUserControlExtents";
            this.itUserControlExtents.NameTextBox = "textBoxToValidate";
            this.itUserControlExtents.TextBoxSize = 100;
            this.itUserControlExtents.VisibleTextBox = true;
            // 
            // ItUserControlDimLineDescription
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxDimLineDescription);
            this.Name = "ItUserControlDimLineDescription";
            this.groupBoxDimLineDescription.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
        #endregion 
    }
    #endregion
}
