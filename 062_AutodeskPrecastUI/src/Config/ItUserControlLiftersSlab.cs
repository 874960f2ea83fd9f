/*
 * A slab lifter settings panel that moves values between a configuration node and WinForms
 * controls. initDialog stores the document, product type and node, then fills the controls: the
 * minimum lifter-to-edge distances (as percentages in up-down boxes or as lengths in text boxes),
 * the maximum weight per lifter, and the lifter family and type. getDataFromDlg writes the
 * controls back into the same node paths. initDialog must run before getDataFromDlg or the combo
 * event, because both read the stored node and document. The percent checkbox decides which
 * distance inputs are shown, and the family combo enables or disables the other lifter inputs.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Jalranix.ZALRERIO;
using Jalranix.ZALRERIO.Config;
using Jalranix.ZALRERIO.UserInterface;
using Autodesk.Revit.DB;

namespace Autodesk.Precast.UI.Config
{
    /// <summary>
    /// Represents the dialog to configure the slab lifters.
    /// </summary>
    public class ItUserControlLiftersSlab : ValidatableUserControl
    {
        /// <summary>
        /// initDialog sets these three fields, and the other methods read them, so they are null
        /// until it has run.
        /// </summary>
        Document m_doc;
        ItCfgNode m_node;
        ProductType m_productType;

        private System.ComponentModel.IContainer components;
        private GroupBox groupBoxLifters;
        private GroupBox groupBoxMinDistanceLifterEdge;
        private CheckBox chkDistanceInPercent;
        private CustomComboBox cboLiftersType;
        private CustomComboBox cboLifters;
        private Label lblType;
        private Label lblPercentL;
        private Label lblPercentC;
        private NumericUpDown updLifterEdgeAcross;
        private NumericUpDown updLifterEdgeLength;
        private ItUserControlLabelTextBox itUserControlMaxWeightPerLifter;
        private ItUserControlLabelTextBox itUserControlMinDistanceLifterEdgeLength;
        private ItUserControlLabelTextBox itUserControlMinDistanceLifterEdgeAcross;

        /// <summary>
        /// initialize dialog
        /// </summary>
        /// <param name="doc">document</param>
        /// <param name="productType">product type</param>
        /// <param name="node">node</param>
        /// <param name="bSetData">true to set ui from data, false to receive data</param>
        public void initDialog(Document doc, ProductType productType, ItCfgNode node, bool bSetData)
        {
            m_doc = doc;
            m_node = node;
            m_productType = productType;

            // A single pair of keys holds the edge distances, and the MinDistanceInPercent flag
            // decides whether they are read as percentages or as lengths.
            double MinDistanceLifterEdgeLength = node[ItConfig.formatConfigNodePath("Lifters", "MinDistanceLifterEdgeLength")].valueAsDouble;
            double MinDistanceLifterEdgeAcross = node[ItConfig.formatConfigNodePath("Lifters", "MinDistanceLifterEdgeAcross")].valueAsDouble;
            bool MinDistanceInPercent = node[ItConfig.formatConfigNodePath("Lifters", "MinDistanceInPercent")].valueAsBool;
            ItDlgConfig.setCheckBox(chkDistanceInPercent, node[ItConfig.formatConfigNodePath("Lifters", "MinDistanceInPercent")], bSetData);

            // This branch follows the stored flag read above. In percent mode the stored values go
            // into the up-downs and the length boxes get defaults; otherwise the reverse. Stored
            // percentages must lie within the up-downs' 1 to 49 range, because NumericUpDown
            // throws ArgumentOutOfRangeException for a value outside Minimum and Maximum.
            if (MinDistanceInPercent)
            {
                updLifterEdgeLength.Value = (decimal)MinDistanceLifterEdgeLength;
                updLifterEdgeAcross.Value = (decimal)MinDistanceLifterEdgeAcross;
                itUserControlMinDistanceLifterEdgeLength.DoubleValue = ItBaseExtensions.MeterToFeet(1.0);
                itUserControlMinDistanceLifterEdgeAcross.DoubleValue = ItBaseExtensions.MeterToFeet(0.5);
            }
            else
            {
                itUserControlMinDistanceLifterEdgeLength.DoubleValue = MinDistanceLifterEdgeLength;
                itUserControlMinDistanceLifterEdgeAcross.DoubleValue = MinDistanceLifterEdgeAcross;
                updLifterEdgeLength.Value = 25;
                updLifterEdgeAcross.Value = 7;
            }

            // Called directly because CheckedChanged fires only when the state changes, so a
            // checkbox that keeps its state would otherwise leave the visibility unsynced.
            updateDistancePercentageControls(chkDistanceInPercent);

            itUserControlMaxWeightPerLifter.DoubleValue = node[ItConfig.formatConfigNodePath("Lifters", "MaxWeightPerLifter")].valueAsDouble;

            string filePath;
            // The out filePath is the source the names come from, and it is shown as the family
            // combo's tooltip.
            List<string> nameList = FamiliesProvider.GetFamilyNames(productType, FamilyGroup.MiscFamilies, out filePath, false);

            ToolTip tt = new ToolTip();
            tt.SetToolTip(cboLifters, filePath);

            ItDlgConfig.setComboBoxFamily(m_doc, cboLifters, cboLiftersType,
                nameList, node[ItConfig.formatConfigNodePath("Lifters", "Lifters")],
                productType, bSetData, false, filePath, true);

            // Runs after the family combo is filled, so the enabled state matches the loaded
            // selection.
            enableControls();
        }

        /// <summary>
        /// Gets the data from the ui.
        /// </summary>
        public void getDataFromDlg()
        {
            // Each node is checked for null, so a missing path is skipped rather than written.
            ItCfgNode node = m_node[ItConfig.formatConfigNodePath("Lifters", "MinDistanceLifterEdgeLength")];
            // With the box checked, the up-down number is stored (for example 25 gives "25");
            // otherwise the text-box length is stored. The flag written below tells later reads
            // which one it is.
            if (node is not null)
                node.value = chkDistanceInPercent.Checked ? ItBaseExtensions.toStringCfg((double)updLifterEdgeLength.Value) : ItBaseExtensions.toStringCfg(itUserControlMinDistanceLifterEdgeLength.DoubleValue);

            node = m_node[ItConfig.formatConfigNodePath("Lifters", "MinDistanceLifterEdgeAcross")];
            if (node is not null)
                node.value = chkDistanceInPercent.Checked ? ItBaseExtensions.toStringCfg((double)updLifterEdgeAcross.Value) : ItBaseExtensions.toStringCfg(itUserControlMinDistanceLifterEdgeAcross.DoubleValue);

            node = m_node[ItConfig.formatConfigNodePath("Lifters", "MinDistanceInPercent")];
            if (node is not null)
                node.valueAsBool = chkDistanceInPercent.Checked;

            node = m_node[ItConfig.formatConfigNodePath("Lifters", "MaxWeightPerLifter")];
            if (node is not null)
                node.value = ItBaseExtensions.toStringCfg(itUserControlMaxWeightPerLifter.DoubleValue);

            // The lifter family and type selection is written back through the shared helper.
            ItDlgConfig.getComboBoxFamily(m_node[ItConfig.formatConfigNodePath("Lifters", "Lifters")], cboLifters, cboLiftersType);
        }

        /// <summary>
        /// Check the lifters.
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event argds</param>
        void cboLifters_SelectedValueChanged(object sender, EventArgs e)
        {
            // The type list is rebuilt for the family now named in cboLifters.Text, against the
            // FamilyType node beneath the lifter entry.
            ItCfgNode lifterTypeNode = m_node[ItConfig.formatConfigNodePath("Lifters", "Lifters", "FamilyType")];
            ItDlgConfig.resetComboBox(m_doc, cboLiftersType,
                cboLifters.Text, lifterTypeNode, false);

            // A new family may be the index 0 entry, so the enabled state is recomputed.
            enableControls();
        }

        /// <summary>
        /// Enable the combo boxes depending of the value
        /// </summary>
        void enableControls()
        {
            // Only index 0 disables the dependent inputs. With no selection (index -1) they stay
            // enabled.
            bool Lifters = cboLifters.SelectedIndex != 0;

            cboLiftersType.Enabled = Lifters;
            groupBoxMinDistanceLifterEdge.Enabled = Lifters;
            itUserControlMaxWeightPerLifter.Enabled = Lifters;
        }

        /// <summary>
        /// Shows the percentage or the distance controls depending on the checkbox.
        /// </summary>
        /// <param name="chk">checkbox</param>
        void updateDistancePercentageControls(CheckBox chk)
        {
            // One flag drives both sets of inputs, so exactly one of them is visible: percent
            // labels and up-downs when checked, length text boxes when not.
            lblPercentL.Visible = chk.Checked;
            lblPercentC.Visible = chk.Checked;
            updLifterEdgeLength.Visible = chk.Checked;
            updLifterEdgeAcross.Visible = chk.Checked;
            itUserControlMinDistanceLifterEdgeLength.VisibleTextBox = !chk.Checked;
            itUserControlMinDistanceLifterEdgeAcross.VisibleTextBox = !chk.Checked;
        }

        /// <summary>
        /// chkDistanceInPercent
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">EventArgs</param>
        private void chkDistanceInPercent_CheckedChanged(object sender, EventArgs e)
        {
            // The isNull check guards the case where the sender is not a CheckBox and the cast
            // gives nothing.
            CheckBox check = sender as CheckBox;
            if (check.isNull())
                return;

            updateDistancePercentageControls(check);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public ItUserControlLiftersSlab()
        {
            // The controls must exist before localisation and validation registration touch them.
            InitializeComponent();

            RalraNia.Localisation.Localise(this);

            RegisterValidatingEvent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Only managed designer components are released here, and only when called from
            // Dispose rather than a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: both up-downs span 1 to 49 and start at 1, the weight box validates in
        /// mass units, the distance boxes in length units, and the checkbox and family combo events
        /// are wired here.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ItUserControlLiftersSlab));
            groupBoxLifters = new GroupBox();
            itUserControlMaxWeightPerLifter = new ItUserControlLabelTextBox();
            groupBoxMinDistanceLifterEdge = new GroupBox();
            lblPercentC = new Label();
            updLifterEdgeAcross = new NumericUpDown();
            lblPercentL = new Label();
            updLifterEdgeLength = new NumericUpDown();
            chkDistanceInPercent = new CheckBox();
            itUserControlMinDistanceLifterEdgeLength = new ItUserControlLabelTextBox();
            itUserControlMinDistanceLifterEdgeAcross = new ItUserControlLabelTextBox();
            cboLiftersType = new CustomComboBox();
            cboLifters = new CustomComboBox();
            lblType = new Label();
            groupBoxLifters.SuspendLayout();
            groupBoxMinDistanceLifterEdge.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(updLifterEdgeAcross)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(updLifterEdgeLength)).BeginInit();
            SuspendLayout();
            // 
            // groupBoxLifters
            // 
            groupBoxLifters.Controls.Add(itUserControlMaxWeightPerLifter);
            groupBoxLifters.Controls.Add(groupBoxMinDistanceLifterEdge);
            groupBoxLifters.Controls.Add(cboLiftersType);
            groupBoxLifters.Controls.Add(cboLifters);
            groupBoxLifters.Controls.Add(lblType);
            resources.ApplyResources(groupBoxLifters, "groupBoxLifters");
            groupBoxLifters.Name = "groupBoxLifters";
            groupBoxLifters.TabStop = false;
            // 
            // itUserControlMaxWeightPerLifter
            // 
            resources.ApplyResources(itUserControlMaxWeightPerLifter, "itUserControlMaxWeightPerLifter");
            itUserControlMaxWeightPerLifter._ValueUnitType = UiValidator.UiUnitType.UT_Mass;
            itUserControlMaxWeightPerLifter.EnabledTextBox = true;
            itUserControlMaxWeightPerLifter.ErrorBackColor = System.Drawing.Color.FromArgb(247, 130, 132);
            itUserControlMaxWeightPerLifter.ErrorForeColor = System.Drawing.Color.Black;
            itUserControlMaxWeightPerLifter.Label = "labelText";
            itUserControlMaxWeightPerLifter.MaxLength = 32767;
            itUserControlMaxWeightPerLifter.Name = "itUserControlMaxWeightPerLifter";
            itUserControlMaxWeightPerLifter.NameTextBox = "textBoxToValidate";
            itUserControlMaxWeightPerLifter.TextBoxSize = 120;
            itUserControlMaxWeightPerLifter.VisibleTextBox = true;
            // 
            // groupBoxMinDistanceLifterEdge
            // 
            groupBoxMinDistanceLifterEdge.Controls.Add(lblPercentC);
            groupBoxMinDistanceLifterEdge.Controls.Add(updLifterEdgeAcross);
            groupBoxMinDistanceLifterEdge.Controls.Add(lblPercentL);
            groupBoxMinDistanceLifterEdge.Controls.Add(updLifterEdgeLength);
            groupBoxMinDistanceLifterEdge.Controls.Add(chkDistanceInPercent);
            groupBoxMinDistanceLifterEdge.Controls.Add(itUserControlMinDistanceLifterEdgeLength);
            groupBoxMinDistanceLifterEdge.Controls.Add(itUserControlMinDistanceLifterEdgeAcross);
            resources.ApplyResources(groupBoxMinDistanceLifterEdge, "groupBoxMinDistanceLifterEdge");
            groupBoxMinDistanceLifterEdge.Name = "groupBoxMinDistanceLifterEdge";
            groupBoxMinDistanceLifterEdge.TabStop = false;
            // 
            // lblPercentC
            // 
            resources.ApplyResources(lblPercentC, "lblPercentC");
            lblPercentC.Name = "lblPercentC";
            // 
            // updLifterEdgeAcross
            // 
            resources.ApplyResources(updLifterEdgeAcross, "updLifterEdgeAcross");
            updLifterEdgeAcross.Maximum = new decimal(new int[] { 49, 0, 0, 0 });
            updLifterEdgeAcross.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            updLifterEdgeAcross.Name = "updLifterEdgeAcross";
            updLifterEdgeAcross.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // lblPercentL
            // 
            resources.ApplyResources(lblPercentL, "lblPercentL");
            lblPercentL.Name = "lblPercentL";
            // 
            // updLifterEdgeLength
            // 
            resources.ApplyResources(updLifterEdgeLength, "updLifterEdgeLength");
            updLifterEdgeLength.Maximum = new decimal(new int[] { 49, 0, 0, 0 });
            updLifterEdgeLength.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            updLifterEdgeLength.Name = "updLifterEdgeLength";
            updLifterEdgeLength.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // chkDistanceInPercent
            // 
            resources.ApplyResources(chkDistanceInPercent, "chkDistanceInPercent");
            chkDistanceInPercent.Name = "chkDistanceInPercent";
            chkDistanceInPercent.UseVisualStyleBackColor = true;
            chkDistanceInPercent.CheckedChanged += new EventHandler(chkDistanceInPercent_CheckedChanged);
            // 
            // itUserControlMinDistanceLifterEdgeLength
            // 
            resources.ApplyResources(itUserControlMinDistanceLifterEdgeLength, "itUserControlMinDistanceLifterEdgeLength");
            itUserControlMinDistanceLifterEdgeLength._ValueUnitType = UiValidator.UiUnitType.UT_Length;
            itUserControlMinDistanceLifterEdgeLength.EnabledTextBox = true;
            itUserControlMinDistanceLifterEdgeLength.ErrorBackColor = System.Drawing.Color.FromArgb(247, 130, 132);
            itUserControlMinDistanceLifterEdgeLength.ErrorForeColor = System.Drawing.Color.Black;
            itUserControlMinDistanceLifterEdgeLength.Label = "labelText";
            itUserControlMinDistanceLifterEdgeLength.MaxLength = 32767;
            itUserControlMinDistanceLifterEdgeLength.Name = "itUserControlMinDistanceLifterEdgeLength";
            itUserControlMinDistanceLifterEdgeLength.NameTextBox = "textBoxToValidate";
            itUserControlMinDistanceLifterEdgeLength.TextBoxSize = 100;
            itUserControlMinDistanceLifterEdgeLength.VisibleTextBox = true;
            // 
            // itUserControlMinDistanceLifterEdgeAcross
            // 
            resources.ApplyResources(itUserControlMinDistanceLifterEdgeAcross, "itUserControlMinDistanceLifterEdgeAcross");
            itUserControlMinDistanceLifterEdgeAcross._ValueUnitType = UiValidator.UiUnitType.UT_Length;
            itUserControlMinDistanceLifterEdgeAcross.EnabledTextBox = true;
            itUserControlMinDistanceLifterEdgeAcross.ErrorBackColor = System.Drawing.Color.FromArgb(247, 130, 132);
            itUserControlMinDistanceLifterEdgeAcross.ErrorForeColor = System.Drawing.Color.Black;
            itUserControlMinDistanceLifterEdgeAcross.Label = "labelText";
            itUserControlMinDistanceLifterEdgeAcross.MaxLength = 32767;
            itUserControlMinDistanceLifterEdgeAcross.Name = "itUserControlMinDistanceLifterEdgeAcross";
            itUserControlMinDistanceLifterEdgeAcross.NameTextBox = "textBoxToValidate";
            itUserControlMinDistanceLifterEdgeAcross.TextBoxSize = 100;
            itUserControlMinDistanceLifterEdgeAcross.VisibleTextBox = true;
            // 
            // cboLiftersType
            // 
            cboLiftersType.DropDownStyle = ComboBoxStyle.DropDownList;
            cboLiftersType.FormattingEnabled = true;
            resources.ApplyResources(cboLiftersType, "cboLiftersType");
            cboLiftersType.Name = "cboLiftersType";
            // 
            // cboLifters
            // 
            cboLifters.DropDownStyle = ComboBoxStyle.DropDownList;
            cboLifters.FormattingEnabled = true;
            resources.ApplyResources(cboLifters, "cboLifters");
            cboLifters.Name = "cboLifters";
            cboLifters.SelectedValueChanged += new EventHandler(cboLifters_SelectedValueChanged);
            // 
            // lblType
            // 
            resources.ApplyResources(lblType, "lblType");
            lblType.Name = "lblType";
            // 
            // ItUserControlLiftersSlab
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(groupBoxLifters);
            Name = "ItUserControlLiftersSlab";
            groupBoxLifters.ResumeLayout(false);
            groupBoxLifters.PerformLayout();
            groupBoxMinDistanceLifterEdge.ResumeLayout(false);
            groupBoxMinDistanceLifterEdge.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(updLifterEdgeAcross)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(updLifterEdgeLength)).EndInit();
            ResumeLayout(false);
        }
    }
}
