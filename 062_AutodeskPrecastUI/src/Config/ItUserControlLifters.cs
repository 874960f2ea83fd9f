/*
 * Edits the lifter and bracing-insert settings held in a config node through a WinForms control.
 * initDialog must run first: it stores the document, product type and node in fields that the
 * event handlers and getDataFromDlg read later, loads the stored values into the controls, fills
 * the family combos, sets visibility and enablement, and registers validity checks. getDataFromDlg
 * writes the control values back into the same node, mostly skipping entries whose node is null. A
 * selection change in either family combo refills its type combo and recomputes enablement. The
 * percent checkbox switches between a percentage spinner and a length textbox.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Jalranix.ZALRERIO;
using Jalranix.ZALRERIO.Config;
using Jalranix.ZALRERIO.UserInterface;
using RalraNia;
using Autodesk.Precast.UI;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.Precast.UI.Config;

namespace Autodesk.Precast.UI.Config
{
   public class ItUserControlLifters : ValidatableUserControl
   {
      /// <summary>
      /// initDialog assigns these three before it fills any combo, so the SelectedValueChanged
      /// handlers that read m_doc and m_node find them set.
      /// </summary>
      Document m_doc;
      ItCfgNode m_node;
      ProductType m_productType;

      private System.ComponentModel.IContainer components = null;
      private System.Windows.Forms.GroupBox groupBoxBracingInserts;
      private CustomComboBox cboPositionBracingInserts;
      private System.Windows.Forms.Label lblPositionBracingInserts;
      private CustomComboBox cboDistanceBracingInsertsTo;
      private System.Windows.Forms.Label lblLiftersTo;
      private System.Windows.Forms.GroupBox groupBoxLifters;
      private CustomComboBox cboLiftersType;
      private CustomComboBox cboLifters;
      private System.Windows.Forms.Label lblLiftersType;
      private CustomComboBox cboBracingInsertsType;
      private CustomComboBox cboBracingInserts;
      private System.Windows.Forms.Label lblBracingType;
      private System.Windows.Forms.CheckBox chkBracingInsertDistanceInPercent;
      private System.Windows.Forms.Label lblPercentBracing;
      private System.Windows.Forms.NumericUpDown updDistanceBracingInserts;
      private ItUserControlLabelTextBox itUserControlMinDistanceLifterEdge;
      private ItUserControlLabelTextBox itUserControlMinDistanceLifterOpening;
      private ItUserControlLabelTextBox itUserControlMaximumWeightLifter;
      private ItUserControlLabelTextBox itUserControlSideLiftersMinHeight;
      private ItUserControlLabelTextBox itUserControlDistBracingInserts;
      private ItUserControlLabelTextBox itUserControlMinDistanceBracingGirder;
      private ItUserControlLabelTextBox itUserControlMinDistanceBracingToOpening;

      /// <summary>
      /// Read by both initDialog and getDataFromDlg, so it must be set before initDialog runs. When
      /// it is false, the girder row is hidden and its value is never written back to the node.
      /// </summary>
      [System.ComponentModel.Description("true, if the control should show the textbox for min distance to girder, otherwise false")]
      [System.ComponentModel.Category("_IDAT")]
      [System.ComponentModel.DefaultValue(false)]
      public bool showMinDistanceBracingGirder { get; set; } = false;

      /// <summary>
      /// Choices handed to ItDlgConfig.setComboBox for the combo that picks which edge the bracing
      /// distance is measured from. Their order is the item order in the combo.
      /// </summary>
      private List<string> listDistanceBracingInsertsTo = new List<string>()
      {
         "cfgDistanceBracingInsertToUpperEdge",
         "cfgDistanceBracingInsertToLowerEdge"
      };

      /// <summary>
      /// Choices for the bracing insert position combo, handed to ItDlgConfig.setComboBox with
      /// "cfgNone" as the first entry.
      /// </summary>
      private List<string> listPositionBracingInserts = new List<string>()
      {
         "cfgNone",
         "cfgBracingInsertPositionOnViewSide",
         "cfgBracingInsertPositionOnOppositeToViewSide",
         "cfgBracingInsertPositionOnBothSide"
      };

      public ItUserControlLifters() : base()
      {
         // Builds the child controls and hooks the combo and checkbox handlers before the
         // base-class localisation and validation setup are called.
         this.InitializeComponent();
         this.Localise();
         this.RegisterValidatingEvent();
      }

      /// <summary>
      /// init dialog box
      /// </summary>
      public void initDialog(Document doc, ProductType productType, ItCfgNode node, bool bSetData)
      {
         m_doc = doc;
         m_node = node;
         m_productType = productType;

         //If the "MinDistanceToGirder" is not relevant (columns), then remove the control from the window
         if(!showMinDistanceBracingGirder)
         {
            // The hidden row's height is subtracted from both the group box and the whole control
            // so the layout closes the gap. This happens on every initDialog call made with the
            // flag false.
            groupBoxBracingInserts.Height -= itUserControlMinDistanceBracingGirder.Height;
            this.Height -= itUserControlMinDistanceBracingGirder.Height;
            // It is hidden as well as disabled. DisableControls may set Enabled again later, but
            // Visible stays false.
            itUserControlMinDistanceBracingGirder.Enabled = false;
            itUserControlMinDistanceBracingGirder.Visible = false;
         }
         else
         {
            // The girder distance is loaded only when the row is shown.
            itUserControlMinDistanceBracingGirder.DoubleValue = node[ItConfig.formatConfigNodePath("BracingInserts", "MinDistanceToGirder")].valueAsDouble;
         }

         itUserControlMinDistanceLifterEdge.DoubleValue = node[ItConfig.formatConfigNodePath("Lifters", "MinDistanceLifterEdge")].valueAsDouble;
         itUserControlMinDistanceLifterOpening.DoubleValue = node[ItConfig.formatConfigNodePath("Lifters", "MinDistanceLifterOpening")].valueAsDouble;
         itUserControlMaximumWeightLifter.DoubleValue = node[ItConfig.formatConfigNodePath("Lifters", "MaxWeightPerLifter")].valueAsDouble;
         itUserControlSideLiftersMinHeight.DoubleValue = node[ItConfig.formatConfigNodePath("Lifters", "SideLiftersMinimumHeight")].valueAsDouble;
         itUserControlMinDistanceBracingToOpening.DoubleValue = node[ItConfig.formatConfigNodePath("BracingInserts", "MinDistanceBracingToOpening")].valueAsDouble;

         // Get insert family name list
         string tooltip;
         // A single Lifter family list, with its tooltip text, feeds both the lifter combo and the
         // bracing insert combo below.
         List<string> liste = FamiliesProvider.GetFamilyNames(productType, FamilyGroup.Lifter, out tooltip, false);

         // set tooltip for family name
         ToolTip toolTipFamilyNameBracingInserts = new ToolTip();
         // The tooltip is attached only to cboLifters. The same text is also passed into each
         // setComboBox and setComboBoxFamily call.
         toolTipFamilyNameBracingInserts.SetToolTip(cboLifters, tooltip);

         ItDlgConfig.setComboBoxFamily(doc, cboLifters, cboLiftersType, liste, node[ItConfig.formatConfigNodePath("Lifters", "Lifters")], productType, bSetData, false, tooltip);
         ItDlgConfig.setComboBoxFamily(doc, cboBracingInserts, cboBracingInsertsType, liste, node[ItConfig.formatConfigNodePath("BracingInserts", "BracingInserts")], productType, bSetData, false, tooltip);

         ItDlgConfig.setCheckBox(chkBracingInsertDistanceInPercent, node[ItConfig.formatConfigNodePath("BracingInserts", "MinDistanceInPercent")], bSetData);
         // Called directly because CheckedChanged fires only when Checked actually changes, so a
         // checkbox left in its default state would otherwise keep the visibility set at design
         // time.
         updateDistancePercentageControls(chkBracingInsertDistanceInPercent);

         ItCfgNode distance = node[ItConfig.formatConfigNodePath("BracingInserts", "DistanceBracingInserts")];
         // A missing distance becomes 0.0, which the greater-than-zero check from
         // setValidityChecks then rejects until the user enters a value.
         double distanceBracing = distance.isNull() ? 0.0 : distance.valueAsDouble;

         // New value for bracing insert type often - distance percentage
         ItCfgNode distancePercentage = node[ItConfig.formatConfigNodePath("BracingInserts", "PercentBracingInserts")];
         double distancePercentageBracing = distancePercentage.isNull() ? 10.0 : distancePercentage.valueAsDouble;
         // NumericUpDown throws ArgumentOutOfRangeException for values outside its Minimum and
         // Maximum of 1 to 99, so a stored percentage outside that range is reset to 25 first. A missing
         // percentage becomes 10.
         if (distancePercentageBracing < 1 || distancePercentageBracing > 99)
         {
            distancePercentageBracing = 25;
         }
         // Both the percentage and the length are loaded whatever the checkbox state.
         // updateDistancePercentageControls only decides which of the two is visible.
         updDistanceBracingInserts.Value = Convert.ToDecimal(distancePercentageBracing);
         itUserControlDistBracingInserts.DoubleValue = distanceBracing;

         ItDlgConfig.setComboBox(cboDistanceBracingInsertsTo, listDistanceBracingInsertsTo, node[ItConfig.formatConfigNodePath("BracingInserts", "DistanceBracingInsertsTo")], bSetData, tooltip, true);

         ItDlgConfig.setComboBox(cboPositionBracingInserts, listPositionBracingInserts, node[ItConfig.formatConfigNodePath("BracingInserts", "PositionBracingInserts")], bSetData, tooltip, true);

         // Runs after the family combos are filled, because enablement depends on their
         // SelectedIndex.
         DisableControls();

         setValidityChecks();
      }

      /// <summary>
      /// Each of the seven fields must be strictly greater than 0.0, so an entry of 0 is flagged
      /// with msgMustBeGreaterThan. This includes the girder field even when it is hidden.
      /// </summary>
      private void setValidityChecks()
      {
         itUserControlMinDistanceLifterEdge.addDoubleValidityCheck(ItBaseExtensions.Gt, 0.0, UiValidator.msgMustBeGreaterThan);
         itUserControlMinDistanceLifterOpening.addDoubleValidityCheck(ItBaseExtensions.Gt, 0.0, UiValidator.msgMustBeGreaterThan);
         itUserControlMaximumWeightLifter.addDoubleValidityCheck(ItBaseExtensions.Gt, 0.0, UiValidator.msgMustBeGreaterThan);
         itUserControlSideLiftersMinHeight.addDoubleValidityCheck(ItBaseExtensions.Gt, 0.0, UiValidator.msgMustBeGreaterThan);
         itUserControlMinDistanceBracingToOpening.addDoubleValidityCheck(ItBaseExtensions.Gt, 0.0, UiValidator.msgMustBeGreaterThan);
         itUserControlMinDistanceBracingGirder.addDoubleValidityCheck(ItBaseExtensions.Gt, 0.0, UiValidator.msgMustBeGreaterThan);
         itUserControlDistBracingInserts.addDoubleValidityCheck(ItBaseExtensions.Gt, 0.0, UiValidator.msgMustBeGreaterThan);
      }

      /// <summary>
      /// store dialog results into config node
      /// </summary>
      public void getDataFromDlg()
      {
         // Casting to object makes != a plain reference comparison, which skips any overloaded
         // operator on ItCfgNode.
         ItCfgNode nodeMinDistanceLifterEdge = m_node[ItConfig.formatConfigNodePath("Lifters", "MinDistanceLifterEdge")];
         if ((object)nodeMinDistanceLifterEdge != null)
         {
            nodeMinDistanceLifterEdge.value = itUserControlMinDistanceLifterEdge.DoubleValue.toStringCfg();
         }

         ItCfgNode nodeMinDistanceLifterOpening = m_node[ItConfig.formatConfigNodePath("Lifters", "MinDistanceLifterOpening")];
         if ((object)nodeMinDistanceLifterOpening != null)
         {
            nodeMinDistanceLifterOpening.value = itUserControlMinDistanceLifterOpening.DoubleValue.toStringCfg();
         }

         ItCfgNode nodeMaxWeightPerLifter = m_node[ItConfig.formatConfigNodePath("Lifters", "MaxWeightPerLifter")];
         if ((object)nodeMaxWeightPerLifter != null)
         {
            nodeMaxWeightPerLifter.value = itUserControlMaximumWeightLifter.DoubleValue.toStringCfg();
         }

         ItCfgNode nodeSideLiftersMinimumHeight = m_node[ItConfig.formatConfigNodePath("Lifters", "SideLiftersMinimumHeight")];
         if ((object)nodeSideLiftersMinimumHeight != null)
         {
            nodeSideLiftersMinimumHeight.value = itUserControlSideLiftersMinHeight.DoubleValue.toStringCfg();
         }

         // Unlike the numeric entries, the family nodes are passed to getComboBoxFamily without a
         // null check.
         ItDlgConfig.getComboBoxFamily(m_node[ItConfig.formatConfigNodePath("Lifters", "Lifters")], cboLifters, cboLiftersType);

         ItCfgNode nodeBracingInsertsDistanceInPercent = m_node[ItConfig.formatConfigNodePath("BracingInserts", "MinDistanceInPercent")];
         if ((object)nodeBracingInsertsDistanceInPercent != null)
         {
            nodeBracingInsertsDistanceInPercent.valueAsBool = chkBracingInsertDistanceInPercent.Checked;
         }

         ItCfgNode nodeBracingInsertsDistance = m_node[ItConfig.formatConfigNodePath("BracingInserts", "DistanceBracingInserts")];
         if ((object)nodeBracingInsertsDistance != null)
         {
            // The length and the percentage are both saved regardless of the checkbox. The
            // checkbox state itself is saved separately as MinDistanceInPercent.
            nodeBracingInsertsDistance.value = itUserControlDistBracingInserts.DoubleValue.toStringCfg();
         }

         ItCfgNode nodeBracingInsertsDistancePercent = m_node[ItConfig.formatConfigNodePath("BracingInserts", "PercentBracingInserts")];
         if ((object)nodeBracingInsertsDistancePercent != null)
         {
            // The spinner holds a decimal, so it is converted to double before formatting.
            nodeBracingInsertsDistancePercent.value = ((double)updDistanceBracingInserts.Value).toStringCfg();
         }

         ItCfgNode nodeBracingInsertsDistanceTo = m_node[ItConfig.formatConfigNodePath("BracingInserts", "DistanceBracingInsertsTo")];
         // The value is written only when the node exists and an item is selected. The selected
         // item's val() becomes the stored value.
         if (nodeBracingInsertsDistanceTo.isNotNull() && cboDistanceBracingInsertsTo.SelectedItem.isNotNull())
         {
            nodeBracingInsertsDistanceTo.value = (cboDistanceBracingInsertsTo.SelectedItem as ItComboboxItemCfg).val();
         }

         ItCfgNode nodeBracingInsertsPosition = m_node[ItConfig.formatConfigNodePath("BracingInserts", "PositionBracingInserts")];
         if (nodeBracingInsertsPosition.isNotNull() && cboPositionBracingInserts.SelectedItem.isNotNull())
         {
            nodeBracingInsertsPosition.value = (cboPositionBracingInserts.SelectedItem as ItComboboxItemCfg).val();
         }

         ItDlgConfig.getComboBoxFamily(m_node[ItConfig.formatConfigNodePath("BracingInserts", "BracingInserts")], cboBracingInserts, cboBracingInsertsType);

         // Mirrors initDialog: the girder distance is saved only when its row is shown.
         if(showMinDistanceBracingGirder)
         {
            ItCfgNode nodeMinDistanceBracingGirder = m_node[ItConfig.formatConfigNodePath("BracingInserts", "MinDistanceToGirder")];
            if ((object)nodeMinDistanceBracingGirder != null)
            {
               nodeMinDistanceBracingGirder.value = itUserControlMinDistanceBracingGirder.DoubleValue.toStringCfg();
            }
         }

         ItCfgNode nodeMinDistanceBracingToOpening = m_node[ItConfig.formatConfigNodePath("BracingInserts", "MinDistanceBracingToOpening")];
         if ((object)nodeMinDistanceBracingToOpening != null)
         {
            nodeMinDistanceBracingToOpening.value = itUserControlMinDistanceBracingToOpening.DoubleValue.toStringCfg();
         }
      }

      /// <summary>
      /// Refills the lifter type combo for the family named in cboLifters.Text, using the
      /// FamilyType node under Lifters/Lifters. It then recomputes enablement, since a change to or
      /// from index 0 toggles the dependent controls.
      /// </summary>
      private void comboBoxLifters_SelectedValueChanged(object sender, EventArgs e)
      {
         ItCfgNode typeNode = m_node[ItConfig.formatConfigNodePath("Lifters", "Lifters", "FamilyType")];
         ItDlgConfig.resetComboBox(m_doc, cboLiftersType, cboLifters.Text, typeNode, false);
         DisableControls();
      }

      /// <summary>
      /// Same flow as the lifter handler, but for the bracing insert family and its FamilyType
      /// node.
      /// </summary>
      private void comboBoxBracingInserts_SelectedValueChanged(object sender, EventArgs e)
      {
         ItCfgNode typeNode = m_node[ItConfig.formatConfigNodePath("BracingInserts", "BracingInserts", "FamilyType")];
         ItDlgConfig.resetComboBox(m_doc, cboBracingInsertsType, cboBracingInserts.Text, typeNode, false);
         DisableControls();
      }

      private void checkBoxBracingInsertsDistanceInPercent_CheckedChanged(object sender, EventArgs e)
      {
         // Returns without changes if the sender is not a CheckBox.
         CheckBox chk = sender as CheckBox;
         if (chk.isNull())
         {
            return;
         }
         updateDistancePercentageControls(chk);
      }

      /// <summary>
      /// When checked, the percent label and spinner are shown and the length textbox is hidden.
      /// When unchecked, the reverse applies.
      /// </summary>
      private void updateDistancePercentageControls(CheckBox chk)
      {
         lblPercentBracing.Visible = chk.Checked;
         updDistanceBracingInserts.Visible = chk.Checked;
         itUserControlDistBracingInserts.VisibleTextBox = !chk.Checked;

         if (updDistanceBracingInserts.Value < 1 || updDistanceBracingInserts.Value > 99)
         {
            updDistanceBracingInserts.Value = 25;
         }
      }

      private void DisableControls()
      {
         // Index 0 of a family combo counts as no family chosen. With the lifter at index 0, the
         // whole bracing group box is disabled, and WinForms then disables every child inside it
         // regardless of the bracing selection below.
         bool bLifterEnabled = cboLifters.SelectedIndex != 0;
         groupBoxBracingInserts.Enabled = bLifterEnabled;
         cboLiftersType.Enabled = bLifterEnabled;
         itUserControlMinDistanceLifterEdge.Enabled = bLifterEnabled;
         itUserControlMinDistanceLifterOpening.Enabled = bLifterEnabled;
         itUserControlMaximumWeightLifter.Enabled = bLifterEnabled;
         itUserControlSideLiftersMinHeight.Enabled = bLifterEnabled;

         // The bracing settings follow the bracing family combo, but they are only usable while
         // the lifter choice keeps their group box enabled.
         bool bBracingInsertsEnabled = cboBracingInserts.SelectedIndex != 0;
         itUserControlDistBracingInserts.Enabled = bBracingInsertsEnabled;
         lblLiftersTo.Enabled = bBracingInsertsEnabled;
         cboDistanceBracingInsertsTo.Enabled = bBracingInsertsEnabled;
         chkBracingInsertDistanceInPercent.Enabled = bBracingInsertsEnabled;
         lblPositionBracingInserts.Enabled = bBracingInsertsEnabled;
         cboPositionBracingInserts.Enabled = bBracingInsertsEnabled;
         cboBracingInsertsType.Enabled = bBracingInsertsEnabled;
         itUserControlMinDistanceBracingToOpening.Enabled = bBracingInsertsEnabled;
         itUserControlMinDistanceBracingGirder.Enabled = bBracingInsertsEnabled;
      }

      /// <summary>
      /// Clean up any resources being used.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         // components is only disposed when it was created and Dispose is called from code rather
         // than a finalizer.
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      /// <summary>
      /// Creates the controls, nests them in the two group boxes and applies localized layout from
      /// resources. The spinner gets a range of 1 to 99 with two decimals and starts at 1. The
      /// bracing distance textbox starts hidden. The handlers for both family combos and the
      /// percent checkbox are wired here.
      /// </summary>
      private void InitializeComponent()
      {
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ItUserControlLifters));
         this.groupBoxBracingInserts = new System.Windows.Forms.GroupBox();
         this.itUserControlMinDistanceBracingToOpening = new ItUserControlLabelTextBox();
         this.updDistanceBracingInserts = new System.Windows.Forms.NumericUpDown();
         this.lblPercentBracing = new System.Windows.Forms.Label();
         this.chkBracingInsertDistanceInPercent = new System.Windows.Forms.CheckBox();
         this.cboBracingInsertsType = new CustomComboBox();
         this.cboBracingInserts = new CustomComboBox();
         this.cboPositionBracingInserts = new CustomComboBox();
         this.lblBracingType = new System.Windows.Forms.Label();
         this.lblPositionBracingInserts = new System.Windows.Forms.Label();
         this.cboDistanceBracingInsertsTo = new CustomComboBox();
         this.lblLiftersTo = new System.Windows.Forms.Label();
         this.itUserControlDistBracingInserts = new ItUserControlLabelTextBox();
         this.itUserControlMinDistanceBracingGirder = new ItUserControlLabelTextBox();
         this.groupBoxLifters = new System.Windows.Forms.GroupBox();
         this.itUserControlSideLiftersMinHeight = new ItUserControlLabelTextBox();
         this.itUserControlMaximumWeightLifter = new ItUserControlLabelTextBox();
         this.itUserControlMinDistanceLifterOpening = new ItUserControlLabelTextBox();
         this.itUserControlMinDistanceLifterEdge = new ItUserControlLabelTextBox();
         this.cboLiftersType = new CustomComboBox();
         this.cboLifters = new CustomComboBox();
         this.lblLiftersType = new System.Windows.Forms.Label();
         this.groupBoxBracingInserts.SuspendLayout();
         ((System.ComponentModel.ISupportInitialize)(this.updDistanceBracingInserts)).BeginInit();
         this.groupBoxLifters.SuspendLayout();
         this.SuspendLayout();
         // 
         // groupBoxBracingInserts
         // 
         this.groupBoxBracingInserts.Controls.Add(this.itUserControlMinDistanceBracingToOpening);
         this.groupBoxBracingInserts.Controls.Add(this.updDistanceBracingInserts);
         this.groupBoxBracingInserts.Controls.Add(this.lblPercentBracing);
         this.groupBoxBracingInserts.Controls.Add(this.chkBracingInsertDistanceInPercent);
         this.groupBoxBracingInserts.Controls.Add(this.cboBracingInsertsType);
         this.groupBoxBracingInserts.Controls.Add(this.cboBracingInserts);
         this.groupBoxBracingInserts.Controls.Add(this.cboPositionBracingInserts);
         this.groupBoxBracingInserts.Controls.Add(this.lblBracingType);
         this.groupBoxBracingInserts.Controls.Add(this.lblPositionBracingInserts);
         this.groupBoxBracingInserts.Controls.Add(this.cboDistanceBracingInsertsTo);
         this.groupBoxBracingInserts.Controls.Add(this.lblLiftersTo);
         this.groupBoxBracingInserts.Controls.Add(this.itUserControlDistBracingInserts);
         this.groupBoxBracingInserts.Controls.Add(this.itUserControlMinDistanceBracingGirder);
         resources.ApplyResources(this.groupBoxBracingInserts, "groupBoxBracingInserts");
         this.groupBoxBracingInserts.Name = "groupBoxBracingInserts";
         this.groupBoxBracingInserts.TabStop = false;
         // 
         // itUserControlMinDistanceBracingToOpening
         // 
         resources.ApplyResources(this.itUserControlMinDistanceBracingToOpening, "itUserControlMinDistanceBracingToOpening");
         this.itUserControlMinDistanceBracingToOpening._ValueUnitType = UiValidator.UiUnitType.UT_Length;
         this.itUserControlMinDistanceBracingToOpening.EnabledTextBox = true;
         this.itUserControlMinDistanceBracingToOpening.ErrorBackColor = System.Drawing.Color.FromArgb(247, 130, 132);
         this.itUserControlMinDistanceBracingToOpening.ErrorForeColor = System.Drawing.Color.Black;
         this.itUserControlMinDistanceBracingToOpening.Label = "labelText";
         this.itUserControlMinDistanceBracingToOpening.MaxLength = 32767;
         this.itUserControlMinDistanceBracingToOpening.Name = "itUserControlMinDistanceBracingToOpening";
         this.itUserControlMinDistanceBracingToOpening.NameTextBox = "textBoxToValidate";
         this.itUserControlMinDistanceBracingToOpening.TextBoxSize = 188;
         this.itUserControlMinDistanceBracingToOpening.VisibleTextBox = true;
         // 
         // updDistanceBracingInserts
         // 
         this.updDistanceBracingInserts.DecimalPlaces = 2;
         resources.ApplyResources(this.updDistanceBracingInserts, "updDistanceBracingInserts");
         this.updDistanceBracingInserts.Maximum = new decimal(new int[] { 99, 0, 0, 0 });
         this.updDistanceBracingInserts.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
         this.updDistanceBracingInserts.Name = "updDistanceBracingInserts";
         this.updDistanceBracingInserts.Value = new decimal(new int[] { 1, 0, 0, 0 });
         // 
         // lblPercentBracing
         // 
         resources.ApplyResources(this.lblPercentBracing, "lblPercentBracing");
         this.lblPercentBracing.Name = "lblPercentBracing";
         // 
         // chkBracingInsertDistanceInPercent
         // 
         resources.ApplyResources(this.chkBracingInsertDistanceInPercent, "chkBracingInsertDistanceInPercent");
         this.chkBracingInsertDistanceInPercent.Name = "chkBracingInsertDistanceInPercent";
         this.chkBracingInsertDistanceInPercent.UseVisualStyleBackColor = true;
         this.chkBracingInsertDistanceInPercent.CheckedChanged += new System.EventHandler(this.checkBoxBracingInsertsDistanceInPercent_CheckedChanged);
         // 
         // cboBracingInsertsType
         // 
         this.cboBracingInsertsType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
         this.cboBracingInsertsType.FormattingEnabled = true;
         resources.ApplyResources(this.cboBracingInsertsType, "cboBracingInsertsType");
         this.cboBracingInsertsType.Name = "cboBracingInsertsType";
         // 
         // cboBracingInserts
         // 
         this.cboBracingInserts.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
         this.cboBracingInserts.FormattingEnabled = true;
         resources.ApplyResources(this.cboBracingInserts, "cboBracingInserts");
         this.cboBracingInserts.Name = "cboBracingInserts";
         this.cboBracingInserts.SelectedValueChanged += new System.EventHandler(this.comboBoxBracingInserts_SelectedValueChanged);
         // 
         // cboPositionBracingInserts
         // 
         this.cboPositionBracingInserts.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
         this.cboPositionBracingInserts.FormattingEnabled = true;
         resources.ApplyResources(this.cboPositionBracingInserts, "cboPositionBracingInserts");
         this.cboPositionBracingInserts.Name = "cboPositionBracingInserts";
         // 
         // lblBracingType
         // 
         resources.ApplyResources(this.lblBracingType, "lblBracingType");
         this.lblBracingType.Name = "lblBracingType";
         // 
         // lblPositionBracingInserts
         // 
         resources.ApplyResources(this.lblPositionBracingInserts, "lblPositionBracingInserts");
         this.lblPositionBracingInserts.Name = "lblPositionBracingInserts";
         // 
         // cboDistanceBracingInsertsTo
         // 
         this.cboDistanceBracingInsertsTo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
         this.cboDistanceBracingInsertsTo.FormattingEnabled = true;
         resources.ApplyResources(this.cboDistanceBracingInsertsTo, "cboDistanceBracingInsertsTo");
         this.cboDistanceBracingInsertsTo.Name = "cboDistanceBracingInsertsTo";
         // 
         // lblLiftersTo
         // 
         resources.ApplyResources(this.lblLiftersTo, "lblLiftersTo");
         this.lblLiftersTo.Name = "lblLiftersTo";
         // 
         // itUserControlDistBracingInserts
         // 
         resources.ApplyResources(this.itUserControlDistBracingInserts, "itUserControlDistBracingInserts");
         this.itUserControlDistBracingInserts._ValueUnitType = UiValidator.UiUnitType.UT_Length;
         this.itUserControlDistBracingInserts.EnabledTextBox = true;
         this.itUserControlDistBracingInserts.ErrorBackColor = System.Drawing.Color.FromArgb(247, 130, 132);
         this.itUserControlDistBracingInserts.ErrorForeColor = System.Drawing.Color.Black;
         this.itUserControlDistBracingInserts.Label = "labelText";
         this.itUserControlDistBracingInserts.MaxLength = 32767;
         this.itUserControlDistBracingInserts.Name = "itUserControlDistBracingInserts";
         this.itUserControlDistBracingInserts.NameTextBox = "textBoxToValidate";
         this.itUserControlDistBracingInserts.TextBoxSize = 149;
         this.itUserControlDistBracingInserts.VisibleTextBox = false;
         // 
         // itUserControlMinDistanceBracingGirder
         // 
         resources.ApplyResources(this.itUserControlMinDistanceBracingGirder, "itUserControlMinDistanceBracingGirder");
         this.itUserControlMinDistanceBracingGirder._ValueUnitType = UiValidator.UiUnitType.UT_Length;
         this.itUserControlMinDistanceBracingGirder.EnabledTextBox = true;
         this.itUserControlMinDistanceBracingGirder.ErrorBackColor = System.Drawing.Color.FromArgb(247, 130, 132);
         this.itUserControlMinDistanceBracingGirder.ErrorForeColor = System.Drawing.Color.Black;
         this.itUserControlMinDistanceBracingGirder.Label = "labelText";
         this.itUserControlMinDistanceBracingGirder.MaxLength = 32767;
         this.itUserControlMinDistanceBracingGirder.Name = "itUserControlMinDistanceBracingGirder";
         this.itUserControlMinDistanceBracingGirder.NameTextBox = "textBoxToValidate";
         this.itUserControlMinDistanceBracingGirder.TextBoxSize = 188;
         this.itUserControlMinDistanceBracingGirder.VisibleTextBox = true;
         // 
         // groupBoxLifters
         // 
         this.groupBoxLifters.Controls.Add(this.itUserControlSideLiftersMinHeight);
         this.groupBoxLifters.Controls.Add(this.itUserControlMaximumWeightLifter);
         this.groupBoxLifters.Controls.Add(this.itUserControlMinDistanceLifterOpening);
         this.groupBoxLifters.Controls.Add(this.itUserControlMinDistanceLifterEdge);
         this.groupBoxLifters.Controls.Add(this.cboLiftersType);
         this.groupBoxLifters.Controls.Add(this.cboLifters);
         this.groupBoxLifters.Controls.Add(this.lblLiftersType);
         resources.ApplyResources(this.groupBoxLifters, "groupBoxLifters");
         this.groupBoxLifters.Name = "groupBoxLifters";
         this.groupBoxLifters.TabStop = false;
         // 
         // itUserControlSideLiftersMinHeight
         // 
         resources.ApplyResources(this.itUserControlSideLiftersMinHeight, "itUserControlSideLiftersMinHeight");
         this.itUserControlSideLiftersMinHeight._ValueUnitType = UiValidator.UiUnitType.UT_Length;
         this.itUserControlSideLiftersMinHeight.EnabledTextBox = true;
         this.itUserControlSideLiftersMinHeight.ErrorBackColor = System.Drawing.Color.FromArgb(247, 130, 132);
         this.itUserControlSideLiftersMinHeight.ErrorForeColor = System.Drawing.Color.Black;
         this.itUserControlSideLiftersMinHeight.Label = "labelText";
         this.itUserControlSideLiftersMinHeight.MaxLength = 32767;
         this.itUserControlSideLiftersMinHeight.Name = "itUserControlSideLiftersMinHeight";
         this.itUserControlSideLiftersMinHeight.NameTextBox = "textBoxToValidate";
         this.itUserControlSideLiftersMinHeight.TextBoxSize = 187;
         this.itUserControlSideLiftersMinHeight.VisibleTextBox = true;
         // 
         // itUserControlMaximumWeightLifter
         // 
         resources.ApplyResources(this.itUserControlMaximumWeightLifter, "itUserControlMaximumWeightLifter");
         this.itUserControlMaximumWeightLifter._ValueUnitType = UiValidator.UiUnitType.UT_Mass;
         this.itUserControlMaximumWeightLifter.EnabledTextBox = true;
         this.itUserControlMaximumWeightLifter.ErrorBackColor = System.Drawing.Color.FromArgb(247, 130, 132);
         this.itUserControlMaximumWeightLifter.ErrorForeColor = System.Drawing.Color.Black;
         this.itUserControlMaximumWeightLifter.Label = "labelText";
         this.itUserControlMaximumWeightLifter.MaxLength = 32767;
         this.itUserControlMaximumWeightLifter.Name = "itUserControlMaximumWeightLifter";
         this.itUserControlMaximumWeightLifter.NameTextBox = "textBoxToValidate";
         this.itUserControlMaximumWeightLifter.TextBoxSize = 187;
         this.itUserControlMaximumWeightLifter.VisibleTextBox = true;
         // 
         // itUserControlMinDistanceLifterOpening
         // 
         resources.ApplyResources(this.itUserControlMinDistanceLifterOpening, "itUserControlMinDistanceLifterOpening");
         this.itUserControlMinDistanceLifterOpening._ValueUnitType = UiValidator.UiUnitType.UT_Length;
         this.itUserControlMinDistanceLifterOpening.EnabledTextBox = true;
         this.itUserControlMinDistanceLifterOpening.ErrorBackColor = System.Drawing.Color.FromArgb(247, 130, 132);
         this.itUserControlMinDistanceLifterOpening.ErrorForeColor = System.Drawing.Color.Black;
         this.itUserControlMinDistanceLifterOpening.Label = "labelText";
         this.itUserControlMinDistanceLifterOpening.MaxLength = 32767;
         this.itUserControlMinDistanceLifterOpening.Name = "itUserControlMinDistanceLifterOpening";
         this.itUserControlMinDistanceLifterOpening.NameTextBox = "textBoxToValidate";
         this.itUserControlMinDistanceLifterOpening.TextBoxSize = 187;
         this.itUserControlMinDistanceLifterOpening.VisibleTextBox = true;
         // 
         // itUserControlMinDistanceLifterEdge
         // 
         resources.ApplyResources(this.itUserControlMinDistanceLifterEdge, "itUserControlMinDistanceLifterEdge");
         this.itUserControlMinDistanceLifterEdge._ValueUnitType = UiValidator.UiUnitType.UT_Length;
         this.itUserControlMinDistanceLifterEdge.EnabledTextBox = true;
         this.itUserControlMinDistanceLifterEdge.ErrorBackColor = System.Drawing.Color.FromArgb(247, 130, 132);
         this.itUserControlMinDistanceLifterEdge.ErrorForeColor = System.Drawing.Color.Black;
         this.itUserControlMinDistanceLifterEdge.Label = "labelText";
         this.itUserControlMinDistanceLifterEdge.MaxLength = 32767;
         this.itUserControlMinDistanceLifterEdge.Name = "itUserControlMinDistanceLifterEdge";
         this.itUserControlMinDistanceLifterEdge.NameTextBox = "textBoxToValidate";
         this.itUserControlMinDistanceLifterEdge.TextBoxSize = 187;
         this.itUserControlMinDistanceLifterEdge.VisibleTextBox = true;
         // 
         // cboLiftersType
         // 
         this.cboLiftersType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
         this.cboLiftersType.FormattingEnabled = true;
         resources.ApplyResources(this.cboLiftersType, "cboLiftersType");
         this.cboLiftersType.Name = "cboLiftersType";
         // 
         // cboLifters
         // 
         this.cboLifters.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
         this.cboLifters.FormattingEnabled = true;
         resources.ApplyResources(this.cboLifters, "cboLifters");
         this.cboLifters.Name = "cboLifters";
         this.cboLifters.SelectedValueChanged += new System.EventHandler(this.comboBoxLifters_SelectedValueChanged);
         // 
         // lblLiftersType
         // 
         resources.ApplyResources(this.lblLiftersType, "lblLiftersType");
         this.lblLiftersType.Name = "lblLiftersType";
         // 
         // ItUserControlLifters
         // 
         resources.ApplyResources(this, "$this");
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.Controls.Add(this.groupBoxBracingInserts);
         this.Controls.Add(this.groupBoxLifters);
         this.Name = "ItUserControlLifters";
         this.groupBoxBracingInserts.ResumeLayout(false);
         this.groupBoxBracingInserts.PerformLayout();
         ((System.ComponentModel.ISupportInitialize)(this.updDistanceBracingInserts)).EndInit();
         this.groupBoxLifters.ResumeLayout(false);
         this.groupBoxLifters.PerformLayout();
         this.ResumeLayout(false);
      }
   }
}
