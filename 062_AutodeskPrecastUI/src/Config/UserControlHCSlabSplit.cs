/*
 * Edits the hollow-core slab splitting settings held in a configuration node: three length boxes
 * (gap, minimum element width, strand diameter) and two family/type combo pairs (slab family and
 * gap profile). load copies node values into the controls, fills the combos from the family
 * provider, and then registers the range checks. GetSplittingData writes the control values back
 * into the node. The combo selection handlers reuse the node and document stored by load, so load
 * must run before a user changes the combos.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Jalranix.ZALRERIO;
using Jalranix.ZALRERIO.Config;
using Jalranix.ZALRERIO.UserInterface;
using RalraNia;
using static Jalranix.ZALRERIO.ItBaseExtensions;

namespace Autodesk.Precast.UI.Config
{
    /// <summary>
    /// Combo pairs work as name then type: choosing a name refills the matching type list.
    /// </summary>
    public class UserControlHCSlabSplit : ValidatableUserControl
    {
        private ItCfgNode _nodeHCSlab;
        private DocumentWrapper _activeDoc;
        private IContainer components;

        private ItUserControlLabelTextBox userControlMinWidth;
        private ItUserControlLabelTextBox userControlGap;
        private ItUserControlLabelTextBox userControlStrandsDiameter;
        private Label lblHCSlabFamilyName;
        private Label lblHCSlabGapProfileName;
        private CustomComboBox cmbHCSlabFamilyName;
        private CustomComboBox cmbHCSlabFamilyType;
        private CustomComboBox cmbHCSlabProfileType;
        private CustomComboBox cmbHCSlabProfileName;

        /// <summary>
        /// Localise runs after InitializeComponent so the designer-created controls exist when
        /// their texts are replaced.
        /// </summary>
        public UserControlHCSlabSplit()
        {
            InitializeComponent();
            Localisation.Localise(this);

            RegisterValidatingEvent();
        }
        /// <summary>
        /// Gap must be at least 0, minimum width strictly above 0, and strand diameter between
        /// 0.005 and 0.02 converted with MeterToFeet. These limits are in the internal feet the
        /// text boxes hold.
        /// </summary>
        private void RegisterControlValidations()
        {
            userControlGap.addDoubleValidityCheck(ItBaseExtensions.Ge, 0.0, UiValidator.msgMustBeGreaterThan);
            userControlMinWidth.addDoubleValidityCheck(ItBaseExtensions.Gt, 0.0, UiValidator.msgMustBeGreaterThan);
            userControlStrandsDiameter.addDoubleValidityCheck(ItBaseExtensions.Ge, 0.005.MeterToFeet(), UiValidator.msgMustBeGreaterThan);
            userControlStrandsDiameter.addDoubleValidityCheck(ItBaseExtensions.Le, 0.02.MeterToFeet(), UiValidator.msgMustBeLessThenOrEqual);
        }

        /// <summary>
        /// Returns without changing anything when either argument is null, so earlier node and
        /// document fields stay in place.
        /// </summary>
        public void load(DocumentWrapper doc, ItCfgNode node)
        {
            if (node.isNotNull() && doc.isNotNull())
            {
                _nodeHCSlab = node;
                _activeDoc = doc;
            }
            else return;

            // A missing child node loads as 0.0 rather than failing.
            Func<ItCfgNode, double> item = (nodeDouble) =>
            {
                return nodeDouble.isNull() ? 0.0 : nodeDouble.valueAsDouble;
            };

            userControlGap.DoubleValue = item(node["GapWidth"]);
            userControlStrandsDiameter.DoubleValue = item(node["HCSlabStrandDiameter"]);
            userControlMinWidth.DoubleValue = item(node["MinElementWidth"]);

            string typeName;
            // typeName is an out value from the provider and is passed on with the list to fill
            // the combos; the second call below overwrites it for profiles.
            var listFoldedQString = Jalranix.ZALRERIO.FamiliesProvider.GetFamilyNames(ProductType.PTConcreteElement, FamilyGroup.Beam, out typeName, false);
            var HCSlabFamilyCfgNode = node["HCSlabFamily"];
            if (HCSlabFamilyCfgNode.isNotNull())
            {
                // Each combo pair is filled only when its configuration node exists; otherwise it
                // stays empty.
                ItDlgConfig.setComboBoxFamily(doc, cmbHCSlabFamilyName, cmbHCSlabFamilyType,listFoldedQString,
                     HCSlabFamilyCfgNode,
                     ProductType.PTConcreteElement, true, false , typeName, false);
            }
            listFoldedQString = Jalranix.ZALRERIO.FamiliesProvider.GetFamilyNames(ProductType.PTConcreteElement, FamilyGroup.Profile, out typeName, false);
            var HCSlabProfileCfgNode = node["HCSlabDivProfile"];
            if (HCSlabProfileCfgNode.isNotNull())
            {
                ItDlgConfig.setComboBoxFamily(doc, cmbHCSlabProfileName, cmbHCSlabProfileType,listFoldedQString,
                   HCSlabProfileCfgNode,
                   ProductType.PTConcreteElement, true, true, typeName, true);
            }
            RegisterControlValidations();
        }
        /// <summary>
        /// Writes back only to child nodes that already exist; missing paths are skipped silently.
        /// </summary>
        public void GetSplittingData(ItCfgNode node)
        {
            if (node.isNull()) return;

            Action<ItCfgNode, double> setDoubleValue = (nodeDouble, value) =>
            {
                if (nodeDouble.isNull()) return;
                nodeDouble.valueAsDouble = value;
            };
            setDoubleValue(node["GapWidth"], userControlGap.DoubleValue);
            setDoubleValue(node["HCSlabStrandDiameter"], userControlStrandsDiameter.DoubleValue);
            setDoubleValue(node["MinElementWidth"], userControlMinWidth.DoubleValue);

            Action<ItCfgNode, string> setStringValue = (nodeString, value) =>
            {
                if (nodeString.isNull()) return;
                nodeString.value = value;
            };
            string familyName = string.Empty;
            string familyType = string.Empty;
            string profileName = string.Empty;
            string profileType = string.Empty;

            // as string yields null when nothing is selected, and that null is stored in the node.
            familyName = cmbHCSlabFamilyName.SelectedItem as string;
            familyType = cmbHCSlabFamilyType.SelectedItem as string;
            // Index 0 of the profile list counts as no profile, so both profile fields are written
            // as empty strings in that case.
            if (cmbHCSlabProfileName.SelectedIndex > 0)
            {
                profileName = cmbHCSlabProfileName.SelectedItem as string;
                profileType = cmbHCSlabProfileType.SelectedItem as string;
            }

            setStringValue(node[ItConfig.formatConfigNodePath("HCSlabFamily", "FamilyName")], familyName);
            setStringValue(node[ItConfig.formatConfigNodePath("HCSlabFamily", "FamilyType")], familyType);
            setStringValue(node[ItConfig.formatConfigNodePath("HCSlabDivProfile", "FamilyName")], profileName);
            setStringValue(node[ItConfig.formatConfigNodePath("HCSlabDivProfile", "FamilyType")], profileType);
        }

        /// <summary>
        /// Both handlers rely on _nodeHCSlab and _activeDoc set by load and refill only the type
        /// combo for the chosen name.
        /// </summary>
        private void ProfileName_SelectionChanged(object sender, EventArgs e)
        {
            var HCSlabProfileCfgNode = _nodeHCSlab["HCSlabDivProfile"];
            ItDlgConfig.resetComboBox(_activeDoc, cmbHCSlabProfileType, cmbHCSlabProfileName.Text, HCSlabProfileCfgNode, true);
            DisableCombos();
        }

        private void FamilyName_SelectionChanged(object sender, EventArgs e)
        {
            var HCSlabFamilyCfgNode = _nodeHCSlab["HCSlabFamily"];
            ItDlgConfig.resetComboBox(_activeDoc, cmbHCSlabFamilyType, cmbHCSlabFamilyName.Text, HCSlabFamilyCfgNode, false);
            DisableCombos();
        }
        /// <summary>
        /// Disables the profile type combo when the first entry or nothing (-1) is selected; it
        /// never re-enables the combo itself.
        /// </summary>
        private void DisableCombos()
        {
            if (cmbHCSlabProfileName.SelectedIndex <= 0)
                cmbHCSlabProfileType.Enabled = false;
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Disposes designer components, then lets the base class release the control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: all three boxes use the Length unit type, and only the two name combos
        /// get selection handlers.
        /// </summary>
        private void InitializeComponent()
        {            
            cmbHCSlabProfileType = new CustomComboBox();
            cmbHCSlabProfileName = new CustomComboBox();
            cmbHCSlabFamilyType = new CustomComboBox();
            cmbHCSlabFamilyName = new CustomComboBox();
            lblHCSlabGapProfileName = new Label();
            lblHCSlabFamilyName = new Label();
            userControlStrandsDiameter = new ItUserControlLabelTextBox();
            userControlGap = new ItUserControlLabelTextBox();
            userControlMinWidth = new ItUserControlLabelTextBox();
            SuspendLayout();
            // 
            // cmbHCSlabProfileType
            // 
            cmbHCSlabProfileType.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbHCSlabProfileType.FormattingEnabled = true;
            cmbHCSlabProfileType.Location = new System.Drawing.Point(476, 30);
            cmbHCSlabProfileType.Name = "cmbHCSlabProfileType";
            cmbHCSlabProfileType.Size = new System.Drawing.Size(200, 21);
            cmbHCSlabProfileType.TabIndex = 10;
            // 
            // cmbHCSlabProfileName
            // 
            cmbHCSlabProfileName.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbHCSlabProfileName.FormattingEnabled = true;
            cmbHCSlabProfileName.Location = new System.Drawing.Point(270, 30);
            cmbHCSlabProfileName.Name = "cmbHCSlabProfileName";
            cmbHCSlabProfileName.Size = new System.Drawing.Size(200, 21);
            cmbHCSlabProfileName.TabIndex = 9;
            cmbHCSlabProfileName.SelectedIndexChanged += ProfileName_SelectionChanged;
            // 
            // cmbHCSlabFamilyType
            // 
            cmbHCSlabFamilyType.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbHCSlabFamilyType.FormattingEnabled = true;
            cmbHCSlabFamilyType.Location = new System.Drawing.Point(476, 3);
            cmbHCSlabFamilyType.Name = "cmbHCSlabFamilyType";
            cmbHCSlabFamilyType.Size = new System.Drawing.Size(200, 21);
            cmbHCSlabFamilyType.TabIndex = 8;
            // 
            // cmbHCSlabFamilyName
            // 
            cmbHCSlabFamilyName.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbHCSlabFamilyName.FormattingEnabled = true;
            cmbHCSlabFamilyName.Location = new System.Drawing.Point(270, 3);
            cmbHCSlabFamilyName.Name = "cmbHCSlabFamilyName";
            cmbHCSlabFamilyName.Size = new System.Drawing.Size(200, 21);
            cmbHCSlabFamilyName.TabIndex = 7;
            cmbHCSlabFamilyName.SelectedIndexChanged += FamilyName_SelectionChanged;
            // 
            // lblHCSlabGapProfileName
            // 
            lblHCSlabGapProfileName.AutoSize = true;
            lblHCSlabGapProfileName.Location = new System.Drawing.Point(3, 33);
            lblHCSlabGapProfileName.Name = "lblHCSlabGapProfileName";
            lblHCSlabGapProfileName.Size = new System.Drawing.Size(103, 13);
            lblHCSlabGapProfileName.TabIndex = 6;
            lblHCSlabGapProfileName.Text = "_Gap Profile Family_";
            // 
            // lblHCSlabFamilyName
            // 
            lblHCSlabFamilyName.AutoSize = true;
            lblHCSlabFamilyName.Location = new System.Drawing.Point(3, 6);
            lblHCSlabFamilyName.Name = "lblHCSlabFamilyName";
            lblHCSlabFamilyName.Size = new System.Drawing.Size(108, 13);
            lblHCSlabFamilyName.TabIndex = 4;
            lblHCSlabFamilyName.Text = "_Hollow Core Family_";
            // 
            // userControlStrandsDiameter
            // 
            userControlStrandsDiameter._LabelName = "labelForTextBox";
            userControlStrandsDiameter._ValueUnitType = UiValidator.UiUnitType.UT_Length;
            userControlStrandsDiameter.AutoSizeMode = AutoSizeMode.GrowOnly;
            userControlStrandsDiameter.DoubleValue = 0.0D;
            userControlStrandsDiameter.EnabledTextBox = true;
            userControlStrandsDiameter.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            userControlStrandsDiameter.ErrorForeColor = System.Drawing.Color.Black;
            userControlStrandsDiameter.IntegerValue = 0;
            userControlStrandsDiameter.Label = "_Strands Diameter Representation_";
            userControlStrandsDiameter.Location = new System.Drawing.Point(3, 123);
            userControlStrandsDiameter.Name = "userControlStrandsDiameter";
            userControlStrandsDiameter.NameTextBox = "userControlStrandsDiameter_TextBox";
            userControlStrandsDiameter.Size = new System.Drawing.Size(467, 27);
            userControlStrandsDiameter.StringValue = "";
            userControlStrandsDiameter.TabIndex = 2;
            userControlStrandsDiameter.VisibleTextBox = true;
            // 
            // userControlGap
            // 
            userControlGap._LabelName = "labelForTextBox";
            userControlGap._ValueUnitType = UiValidator.UiUnitType.UT_Length;
            userControlGap.AutoSizeMode = AutoSizeMode.GrowOnly;
            userControlGap.DoubleValue = 0.0D;
            userControlGap.EnabledTextBox = true;
            userControlGap.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            userControlGap.ErrorForeColor = System.Drawing.Color.Black;
            userControlGap.IntegerValue = 0;
            userControlGap.Label = "_Gap_";
            userControlGap.Location = new System.Drawing.Point(3, 90);
            userControlGap.Name = "userControlGap";
            userControlGap.NameTextBox = "userControlGap_TextBox";
            userControlGap.Size = new System.Drawing.Size(467, 27);
            userControlGap.StringValue = "";
            userControlGap.TabIndex = 1;
            userControlGap.VisibleTextBox = true;
            // 
            // userControlMinWidth
            // 
            userControlMinWidth._LabelName = "labelForTextBox";
            userControlMinWidth._ValueUnitType = UiValidator.UiUnitType.UT_Length;
            userControlMinWidth.AutoSizeMode = AutoSizeMode.GrowOnly;
            userControlMinWidth.DoubleValue = 0.0D;
            userControlMinWidth.EnabledTextBox = true;
            userControlMinWidth.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            userControlMinWidth.ErrorForeColor = System.Drawing.Color.Black;
            userControlMinWidth.IntegerValue = 0;
            userControlMinWidth.Label = "_Minimum Width_";
            userControlMinWidth.Location = new System.Drawing.Point(3, 57);
            userControlMinWidth.Name = "userControlMinWidth";
            userControlMinWidth.NameTextBox = "userControlMinWidth_TextBox";
            userControlMinWidth.Size = new System.Drawing.Size(467, 27);
            userControlMinWidth.StringValue = "";
            userControlMinWidth.TabIndex = 0;
            userControlMinWidth.VisibleTextBox = true;
            // 
            // UserControlHCSlabSplit
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(cmbHCSlabProfileType);
            Controls.Add(cmbHCSlabProfileName);
            Controls.Add(cmbHCSlabFamilyType);
            Controls.Add(cmbHCSlabFamilyName);
            Controls.Add(lblHCSlabGapProfileName);
            Controls.Add(lblHCSlabFamilyName);
            Controls.Add(userControlStrandsDiameter);
            Controls.Add(userControlGap);
            Controls.Add(userControlMinWidth);
            Name = "UserControlHCSlabSplit";
            Size = new System.Drawing.Size(680, 392);
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion
    }
}
