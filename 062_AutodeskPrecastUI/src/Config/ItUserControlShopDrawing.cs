/*
 * Edits the shop-drawing part of a configuration tree inside a Revit document. load fills two
 * family/type combo pairs (template sheet and centre of gravity), passes the node on to two nested
 * dim-line controls, and lists the document's linear dimension types. btnOk_Click writes every
 * selection back into the same node and stores the chosen dimension type as recently used data.
 * The two SelectedIndexChanged handlers refill a type combo from NodeShopDrawing and
 * ActiveDocument, so load has to have stored both before a family combo changes.
 */
namespace Autodesk.Precast.UI.Config
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using Jalranix.ZALRERIO;
	using Jalranix.ZALRERIO.Config;
	using Jalranix.ZALRERIO.UserInterface;
	using Autodesk.Precast.UI.General;

	/// <summary>Summary description for ItUserControlShopDrawing.</summary>
	public class ItUserControlShopDrawing : ValidatableUserControl
	{
		const string _NodeConfiguration = "configuration";
		const string _NodeDimensionType = "ShopDrawingDimensionType";

		/// <summary>Required designer variable.</summary>
		private IContainer components = null;

		/// <summary>
		/// Localised text shown as the first entry of the dimension-type combo; it also stands for
		/// an empty DimensionType value in the config.
		/// </summary>
		private readonly string _cfgNoSelection = RalraNia.Localisation.Localise("cfgNoSelection");

		/// <summary>Nodeshopdrawing.</summary>
		ItCfgNode NodeShopDrawing { get; set; }
		public Autodesk.Revit.DB.Document ActiveDocument { get; set; }

		private Label lblCenterofGravity;
		private CustomComboBox cboCenterOfGravity;
		private ItUserControlDimLineDescription itUserControlDimLineDescription;
		private ItUserControlDimLinesDistances itUserControlDimLinesDistances;
		private Label lblTemplate;
		private CustomComboBox cboTemplateSheet;
		private CustomComboBox cboDimensionTypes;
		private System.Windows.Forms.Label lblDimensionType;
		private CustomComboBox cboTemplateSheetType;
		private CustomComboBox cboCenterOfGravityType;

		/// <summary>Initializes a new instance of the <see cref="ItUserControlShopDrawing"/> class.</summary>
		public ItUserControlShopDrawing()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			RalraNia.Localisation.Localise(this);

			RegisterValidatingEvent();
		}

		#region public interface

		/// <summary>Loads the specified doc.</summary>
		///<param name="doc">The document.</param>
		///<param name="nodeShopDrawing">Nodeshopdrawing.</param>
		///<param name="productType"></param>
		public void load(
			Autodesk.Revit.DB.Document doc,
			ItCfgNode nodeShopDrawing, ProductType productType)
		{

			// If either argument is null, nothing is stored and every combo stays empty.
			if (nodeShopDrawing.isNull() || doc.isNull()) return;

			// These are assigned before any combo is filled, so the selection-change handlers find
			// them set if filling the combos changes a selection.
			NodeShopDrawing = nodeShopDrawing;
			ActiveDocument = doc;

			// families
			List<string> srcFamilyNames;
			ItCfgNode nodeTarget;

			// Template
			string fileExtns;
			nodeTarget = nodeShopDrawing["Template"];
			// Template families are looked up for the given product type.
			srcFamilyNames = FamiliesProvider.GetFamilyNames(productType, FamilyGroup.TempleteSheet, out fileExtns, false);
			ItDlgConfig.setComboBoxFamily(doc, cboTemplateSheet, cboTemplateSheetType, srcFamilyNames, nodeTarget, productType, true, false, fileExtns, true);

			// Center Of Gravity
			nodeTarget = nodeShopDrawing["CenterOfGravityDisplayFamily"];
			// Centre-of-gravity families always come from ProductType.Common, but
			// setComboBoxFamily still receives the caller's productType.
			srcFamilyNames = FamiliesProvider.GetFamilyNames(ProductType.Common, FamilyGroup.CenterOfGravity, out fileExtns, false);
			ItDlgConfig.setComboBoxFamily(doc, cboCenterOfGravity, cboCenterOfGravityType, srcFamilyNames, nodeTarget, productType, true, false, fileExtns, true);

			// Dim lines
			itUserControlDimLinesDistances.initDialog(doc, nodeShopDrawing);
			itUserControlDimLineDescription.initDialog(nodeShopDrawing);

			// Dimension types
			cboDimensionTypes.Items.Add(_cfgNoSelection);

			var dimensionTypes = new Autodesk.Revit.DB.FilteredElementCollector(doc).OfClass(typeof(Autodesk.Revit.DB.DimensionType));
            foreach (Autodesk.Revit.DB.DimensionType item in dimensionTypes)
			{
				// Only dimension types with the Linear style are offered; all other styles are
				// skipped.
				if (item.StyleType == Autodesk.Revit.DB.DimensionStyleType.Linear)
				{
					var name = item.Name;
					cboDimensionTypes.Items.Add(name);
				}
			}

			cboDimensionTypes.adjustComboDropDownWidth();

			// The value used last time is read from the "configuration" dictionary and is null
			// when the key is absent.
			var data = ItRecentlyUsed.getRecentlyUsedData();
			var dictRecentlyUsed = data.getLiveDict(_NodeConfiguration);
			var selectedValue = dictRecentlyUsed.TryGetValue(_NodeDimensionType, out var val) ? val : null;

			// override data from last use by config from project
			ItCfgNode nodeDimensionType = nodeShopDrawing["DimensionType"];
			// Project config overrides the recent value: an empty config value forces the
			// no-selection entry, and a non-empty value is used only if it names a listed type.
			if (nodeDimensionType.isNotNull())
			{
				if (string.IsNullOrEmpty(nodeDimensionType.value)) selectedValue = _cfgNoSelection;
				else if (cboDimensionTypes.Items.Contains(nodeDimensionType.value)) selectedValue = nodeDimensionType.value;
			}

			// For example, with no DimensionType node and a recent value that is still listed,
			// that value is shown; if the value is no longer listed, index 0 (no selection) is
			// used.
			if (selectedValue.isNotNull() && cboDimensionTypes.Items.Contains(selectedValue))
			{
				cboDimensionTypes.Text = selectedValue;
			}
			else
			{
				cboDimensionTypes.SelectedIndex = 0;
			}
		}
		#endregion

		#region event handler
		/// <summary>Buttons the ok_ click.</summary>
		///<param name="doc">The document.</param>
		///<param name="nodeShopDrawing">Nodeshopdrawing.</param>
		///<param name="productType"></param>
		public void btnOk_Click(Autodesk.Revit.DB.Document doc, ItCfgNode nodeShopDrawing, ProductType productType)
		{

			// Both child nodes must exist; if either is missing, an assert fires and nothing at
			// all is written back.
			ItCfgNode nodeTarget = nodeShopDrawing.isNotNull() ? nodeShopDrawing["Template"] : null;
			ItCfgNode nodeOut = nodeShopDrawing.isNotNull() ? nodeShopDrawing["CenterOfGravityDisplayFamily"] : null;

			if (nodeShopDrawing.isNull() || nodeTarget.isNull() || nodeOut.isNull())
			{
				ItDebug.assert(false, "Cfg node is null");
				return;
			}

			ItDlgConfig.getComboBoxFamily(nodeTarget, cboTemplateSheet, cboTemplateSheetType);
			ItDlgConfig.getComboBoxFamily(nodeOut, cboCenterOfGravity, cboCenterOfGravityType);
			itUserControlDimLinesDistances.getDataFromControl(doc, nodeShopDrawing);
			itUserControlDimLineDescription.getDataFromControl(nodeShopDrawing);

			// Only when this node exists is the dimension type written and remembered.
			ItCfgNode nodeDimensionType = nodeShopDrawing["DimensionType"];

			if (nodeDimensionType.isNotNull())
			{

				// The helper writes the combo choice into the node, and the node's value, not the
				// combo text, is then remembered.
				ItDlgConfig.getValueWithRespect2NoSelection(nodeDimensionType, cboDimensionTypes);

				var data = ItRecentlyUsed.getRecentlyUsedData();
				var dictRecentlyUsed = data.getLiveDict(_NodeConfiguration);
				// Saving it here lets the next load preselect this type when the project config
				// does not give one.
				dictRecentlyUsed[_NodeDimensionType] = nodeDimensionType.value;
				data.saveRecentlyUsedData(true);

			}

		}
		#endregion

		#region Helper Method
		private void OnTemplateSelectedIndexChanged(object sender, EventArgs e)
		{
			// The type combo is refilled for the family now shown, using the FamilyType child node
			// under Template.
			ItCfgNode nodeTarget = NodeShopDrawing[ItConfig.formatConfigNodePath("Template", "FamilyType")];
			ItDlgConfig.resetComboBox(ActiveDocument, cboTemplateSheetType, cboTemplateSheet.Text, nodeTarget, false);

			DisableTypeCombos();
		}

		private void OnCoGSelectedIndexChanged(object sender, EventArgs e)
		{
			ItCfgNode nodeOutOrientation = NodeShopDrawing[ItConfig.formatConfigNodePath("CenterOfGravityDisplayFamily", "FamilyType")];
			ItDlgConfig.resetComboBox(ActiveDocument, cboCenterOfGravityType, cboCenterOfGravity.Text, nodeOutOrientation, false);

			DisableTypeCombos();
		}

		private void DisableTypeCombos()
		{
			// A type combo is disabled while its family combo shows its first entry.
			cboTemplateSheetType.Enabled = cboTemplateSheet.SelectedIndex != 0;
			cboCenterOfGravityType.Enabled = cboCenterOfGravity.SelectedIndex != 0;
		}
		#endregion

		#region Component Designer generated code
		/// <summary>Releases the unmanaged resources used by the <see cref="ItUserControlShopDrawing"/> and optionally
		/// releases the managed resources.</summary>
		/// <param name="disposing">True to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// components starts as null and is disposed only if something assigned it.
				if (components.isNotNull())
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>Required method for Designer support - do not modify the contents of this method with the code
		/// editor.</summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ItUserControlShopDrawing));
			this.lblCenterofGravity = new System.Windows.Forms.Label();
			this.cboCenterOfGravity = new Autodesk.Precast.UI.Config.CustomComboBox();
			this.lblTemplate = new System.Windows.Forms.Label();
			this.cboTemplateSheet = new Autodesk.Precast.UI.Config.CustomComboBox();
			this.cboDimensionTypes = new Autodesk.Precast.UI.Config.CustomComboBox();
			this.lblDimensionType = new System.Windows.Forms.Label();
			this.itUserControlDimLineDescription = new Autodesk.Precast.UI.Config.ItUserControlDimLineDescription();
			this.itUserControlDimLinesDistances = new Autodesk.Precast.UI.Config.ItUserControlDimLinesDistances();
			this.cboTemplateSheetType = new Autodesk.Precast.UI.Config.CustomComboBox();
			this.cboCenterOfGravityType = new Autodesk.Precast.UI.Config.CustomComboBox();
			this.SuspendLayout();
			// 
			// lblCenterofGravity
			// 
			resources.ApplyResources(this.lblCenterofGravity, "lblCenterofGravity");
			this.lblCenterofGravity.Name = "lblCenterofGravity";
			// 
			// cboCenterOfGravity
			// 
			this.cboCenterOfGravity.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
			this.cboCenterOfGravity.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
			this.cboCenterOfGravity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboCenterOfGravity.FormattingEnabled = true;
			resources.ApplyResources(this.cboCenterOfGravity, "cboCenterOfGravity");
			this.cboCenterOfGravity.Name = "cboCenterOfGravity";
			this.cboCenterOfGravity.SelectedIndexChanged += OnCoGSelectedIndexChanged;
			// 
			// lblTemplate
			// 
			resources.ApplyResources(this.lblTemplate, "lblTemplate");
			this.lblTemplate.Name = "lblTemplate";
			// 
			// cboTemplateSheet
			// 
			this.cboTemplateSheet.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
			this.cboTemplateSheet.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
			this.cboTemplateSheet.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboTemplateSheet.FormattingEnabled = true;
			resources.ApplyResources(this.cboTemplateSheet, "cboTemplateSheet");
			this.cboTemplateSheet.Name = "cboTemplateSheet";
			this.cboTemplateSheet.SelectedIndexChanged += OnTemplateSelectedIndexChanged;
			// 
			// cboDimensionTypes
			// 
			this.cboDimensionTypes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboDimensionTypes.FormattingEnabled = true;
			resources.ApplyResources(this.cboDimensionTypes, "cboDimensionTypes");
			this.cboDimensionTypes.Name = "cboDimensionTypes";
			// 
			// lblDimensionType
			// 
			resources.ApplyResources(this.lblDimensionType, "lblDimensionType");
			this.lblDimensionType.Name = "lblDimensionType";
			// 
			// itUserControlDimLineDescription
			// 
			resources.ApplyResources(this.itUserControlDimLineDescription, "itUserControlDimLineDescription");
			this.itUserControlDimLineDescription.Name = "itUserControlDimLineDescription";
			// 
			// itUserControlDimLinesDistances
			// 
			this.itUserControlDimLinesDistances.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
			this.itUserControlDimLinesDistances.ErrorForeColor = System.Drawing.Color.Black;
			resources.ApplyResources(this.itUserControlDimLinesDistances, "itUserControlDimLinesDistances");
			this.itUserControlDimLinesDistances.Name = "itUserControlDimLinesDistances";
			// 
			// cboTemplateSheetType
			// 
			this.cboTemplateSheetType.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
			this.cboTemplateSheetType.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
			this.cboTemplateSheetType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboTemplateSheetType.FormattingEnabled = true;
			resources.ApplyResources(this.cboTemplateSheetType, "cboTemplateSheetType");
			this.cboTemplateSheetType.Name = "cboTemplateSheetType";
			// 
			// cboCenterOfGravityType
			// 
			this.cboCenterOfGravityType.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
			this.cboCenterOfGravityType.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
			this.cboCenterOfGravityType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboCenterOfGravityType.FormattingEnabled = true;
			resources.ApplyResources(this.cboCenterOfGravityType, "cboCenterOfGravityType");
			this.cboCenterOfGravityType.Name = "cboCenterOfGravityType";
			// 
			// $this
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.cboCenterOfGravityType);
			this.Controls.Add(this.cboTemplateSheetType);
			this.Controls.Add(this.cboDimensionTypes);
			this.Controls.Add(this.lblDimensionType);
			this.Controls.Add(this.lblCenterofGravity);
			this.Controls.Add(this.cboCenterOfGravity);
			this.Controls.Add(this.itUserControlDimLineDescription);
			this.Controls.Add(this.itUserControlDimLinesDistances);
			this.Controls.Add(this.lblTemplate);
			this.Controls.Add(this.cboTemplateSheet);
			this.Name = "ItUserControlShopDrawing";
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion
	}
}
