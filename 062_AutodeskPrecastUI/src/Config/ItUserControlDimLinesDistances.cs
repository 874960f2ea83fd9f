/*
 * Edits two length values of the shop drawing configuration: the distance between dimension lines
 * and the distance from a dimension line to the element. initDialog parses the
 * DistanceDimensioningElement and DistanceDimensioningDimensioning nodes as doubles into the two
 * fields. getDataFromControl formats the field values back with toStringCfg into the same nodes.
 * The Element key pairs with the Dim2Ref field and the Dimensioning key with the Dim2Dim field,
 * and a null root or an absent key is skipped without error.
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
    /// Page 3 of Dimensions
    /// </summary>
    public class ItUserControlDimLinesDistances : ValidatableUserControl
    {

        /// <summary>
        /// Label identifiers that the constructor assigns to the two fields' _LabelName once the
        /// designer has built them.
        /// </summary>
        private const string _lclIdLblDim2Dim = "lblDim2Dim";
        private const string _lclIdLblDim2Ref = "lblDim2Ref";

        #region VS Components
        private IContainer components;
        #endregion

        #region VS Controls Statements
        private GroupBox grpDimLinesDist;
        private ItUserControlLabelTextBox lblTextBoxDim2Dim;
        private ItUserControlLabelTextBox lblTextBoxDim2Ref;
        #endregion

        public ItUserControlDimLinesDistances()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because the fields are null until it creates them.
            this.lblTextBoxDim2Dim._LabelName = _lclIdLblDim2Dim;
            // Needs to be done for uid consistency
            this.lblTextBoxDim2Ref._LabelName = _lclIdLblDim2Ref;
            // Called last, after both fields have been created and named.
            this.RegisterValidatingEvent();
        }

        /// <summary>
        /// Init the LabelTextBox control with the data from the config file
        /// and Model.
        /// </summary>
        /// <param name="doc">Currently loaded Revit model</param>
        /// <param name="nodeShopDrawing">XML root node for Shopdrawing Settings</param>
        public void initDialog(Document doc, ItCfgNode nodeShopDrawing)
        {
            if (nodeShopDrawing == null)
            {
                return;
            }

            ItCfgNode node = nodeShopDrawing["DistanceDimensioningElement"];

            if (node != null)
            {
                // The Element key fills the Dim2Ref field, not Dim2Dim; getDataFromControl uses
                // the same pairing, so both methods must change together.
                lblTextBoxDim2Ref.DoubleValue = node.valueAsDouble;
            }

            node = nodeShopDrawing["DistanceDimensioningDimensioning"];

            if (node != null)
            {
                lblTextBoxDim2Dim.DoubleValue = node.valueAsDouble;
            }
        }

        /// <summary>
        /// Update the XML root node with the data from LabelTextBoxes.
        /// The get not update the revit model. Just the configfile
        /// </summary>
        /// <param name="doc">Currently loaded Revit model</param>
        /// <param name="nodeShopDrawing">XML root node for Shopdrawing Settings</param>
        public void getDataFromControl(Document doc, ItCfgNode nodeShopDrawing)
        {
            if (nodeShopDrawing == null)
            {
                return;
            }

            ItCfgNode node = nodeShopDrawing["DistanceDimensioningElement"];

            if (node != null)
            {
                // toStringCfg turns the double back into the text held by the node, the
                // counterpart of valueAsDouble in initDialog.
                node.value = lblTextBoxDim2Ref.DoubleValue.toStringCfg();
            }

            node = nodeShopDrawing["DistanceDimensioningDimensioning"];

            if (node != null)
            {
                node.value = lblTextBoxDim2Dim.DoubleValue.toStringCfg();
            }
        }

        #region VS Methods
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

        #region Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ItUserControlDimLinesDistances));
            this.grpDimLinesDist = new System.Windows.Forms.GroupBox();
            this.lblTextBoxDim2Dim = new ItUserControlLabelTextBox();
            this.lblTextBoxDim2Ref = new ItUserControlLabelTextBox();
            this.grpDimLinesDist.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpDimLinesDist
            // 
            this.grpDimLinesDist.Controls.Add(this.lblTextBoxDim2Dim);
            this.grpDimLinesDist.Controls.Add(this.lblTextBoxDim2Ref);
            resources.ApplyResources(this.grpDimLinesDist, "grpDimLinesDist");
            this.grpDimLinesDist.Name = "grpDimLinesDist";
            this.grpDimLinesDist.TabStop = false;
            // 
            // lblTextBoxDim2Dim
            // 
            resources.ApplyResources(this.lblTextBoxDim2Dim, "lblTextBoxDim2Dim");
            this.lblTextBoxDim2Dim._ValueUnitType = UiValidator.UiUnitType.UT_Length;
            this.lblTextBoxDim2Dim.EnabledTextBox = true;
            this.lblTextBoxDim2Dim.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.lblTextBoxDim2Dim.ErrorForeColor = System.Drawing.Color.Black;
            this.lblTextBoxDim2Dim.Label = "labelText";
            this.lblTextBoxDim2Dim.MaxLength = 32767;
            this.lblTextBoxDim2Dim.Name = "lblTextBoxDim2Dim";
            this.lblTextBoxDim2Dim.NameTextBox = "textBoxToValidate";
            this.lblTextBoxDim2Dim.StringValue = "textBox2Validate";
            this.lblTextBoxDim2Dim.TextBoxSize = 100;
            this.lblTextBoxDim2Dim.VisibleTextBox = true;
            // 
            // lblTextBoxDim2Ref
            // 
            resources.ApplyResources(this.lblTextBoxDim2Ref, "lblTextBoxDim2Ref");
            this.lblTextBoxDim2Ref._ValueUnitType = UiValidator.UiUnitType.UT_Length;
            this.lblTextBoxDim2Ref.EnabledTextBox = true;
            this.lblTextBoxDim2Ref.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.lblTextBoxDim2Ref.ErrorForeColor = System.Drawing.Color.Black;
            this.lblTextBoxDim2Ref.Label = "labelText";
            this.lblTextBoxDim2Ref.MaxLength = 32767;
            this.lblTextBoxDim2Ref.Name = "lblTextBoxDim2Ref";
            this.lblTextBoxDim2Ref.NameTextBox = "textBoxToValidate";
            this.lblTextBoxDim2Ref.StringValue = "textBox2Validate";
            this.lblTextBoxDim2Ref.TextBoxSize = 100;
            this.lblTextBoxDim2Ref.VisibleTextBox = true;
            // 
            // ItUserControlDimLinesDistances
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.grpDimLinesDist);
            this.Name = "ItUserControlDimLinesDistances";
            this.grpDimLinesDist.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
        #endregion 
    }
    #endregion
}
