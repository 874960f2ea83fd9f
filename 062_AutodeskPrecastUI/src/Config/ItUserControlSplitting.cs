/*
 * Edits the wall-splitting limits through seven label/text-box controls: minimum and maximum wall
 * length and height, maximum weight, and the height and width gaps. Either load overload fills the
 * controls, from a config node or from wall project data, and then attaches validity checks.
 * btnOk_Click writes the values back only into a config node. InitializeComponent gives the weight
 * control a mass unit and every other control a length unit.
 */
namespace Autodesk.Precast.UI.Config
{
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;

	using Jalranix.ZALRERIO;
	using Jalranix.ZALRERIO.Config;
	using Jalranix.ZALRERIO.ProjectData;
	using Jalranix.ZALRERIO.UserInterface;

	/// <summary>Summary description for ItUserControlSplitting.</summary>
	public class ItUserControlSplitting : ValidatableUserControl
	{
		/// <summary>Required designer variable.</summary>
		private IContainer components = null;

        /// <summary>
        /// Each control holds its value as a double through DoubleValue, in the unit type set in
        /// InitializeComponent.
        /// </summary>
        private ItUserControlLabelTextBox itUserControlMinWallLength;
		private ItUserControlLabelTextBox itUserControlMaxWallLength;
		private ItUserControlLabelTextBox itUserControlMinWallHeight;
		private ItUserControlLabelTextBox itUserControlMaxWallHeight;
		private ItUserControlLabelTextBox itUserControlMaxWeight;
		private ItUserControlLabelTextBox itUserControlGapWidth;
		public ItUserControlLabelTextBox itUserControlGapHeight;

		/// <summary>Initializes a new instance of the <see cref="ItUserControlSplitting"/> class.</summary>
		public ItUserControlSplitting()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			RalraNia.Localisation.Localise(this);
            RegisterValidatingEvent();
        }

		#region public interface

		/// <summary>Loads the specified doc.</summary>
		///<param name="doc">The document.</param>
		///<param name="nodeSplitting">Nodesplitting.</param>
		public void load(Autodesk.Revit.DB.Document doc, ItCfgNode nodeSplitting)
		{

			if (nodeSplitting == null) return;

			// Each child node's stored string is converted to a double with asDoubleCfg.
			itUserControlMinWallLength.DoubleValue = nodeSplitting["MinWallLength"].value.asDoubleCfg();
			itUserControlMaxWallLength.DoubleValue = nodeSplitting["MaxWallLength"].value.asDoubleCfg();
			itUserControlMinWallHeight.DoubleValue = nodeSplitting["MinWallHeight"].value.asDoubleCfg();
			itUserControlMaxWallHeight.DoubleValue = nodeSplitting["MaxWallHeight"].value.asDoubleCfg();
			itUserControlMaxWeight.DoubleValue = nodeSplitting["MaxWeight"].value.asDoubleCfg();
			itUserControlGapHeight.DoubleValue = nodeSplitting["GapHeight"].value.asDoubleCfg();
			itUserControlGapWidth.DoubleValue = nodeSplitting["GapWidth"].value.asDoubleCfg();

			// The checks are attached after the values are set, for both load overloads.
			setValidityChecks();
		}

		/// <summary>
		/// Fills the same controls from wall project data: gapAtHeight goes to the gap-height
		/// control and gapAtWide to the gap-width control.
		/// </summary>
		public void load(Autodesk.Revit.DB.Document doc, ItProjDataWall projDat)
		{
			itUserControlMinWallLength.DoubleValue = projDat.minWallLength;
			itUserControlMaxWallLength.DoubleValue = projDat.maxWallLength;
			itUserControlMinWallHeight.DoubleValue = projDat.minWallHeight;
			itUserControlMaxWallHeight.DoubleValue = projDat.maxWallHeight;
			itUserControlMaxWeight.DoubleValue = projDat.maxWeight;
			itUserControlGapHeight.DoubleValue = projDat.gapAtHeight;
			itUserControlGapWidth.DoubleValue = projDat.gapAtWide;

			setValidityChecks();
		}

		/// <summary>
		/// Length, height and weight limits use Gt, so 0 is rejected. The two gaps use Ge, so a gap
		/// of 0 is accepted, while a minimum wall length of 0 is flagged.
		/// </summary>
		private void setValidityChecks()
		{
			// minimum shall be greater than zero
			itUserControlMinWallLength.addDoubleValidityCheck(ItBaseExtensions.Gt, 0.0, UiValidator.msgMustBeGreaterThan);
			itUserControlMaxWallLength.addDoubleValidityCheck(ItBaseExtensions.Gt, 0.0, UiValidator.msgMustBeGreaterThan);

			itUserControlMinWallHeight.addDoubleValidityCheck(ItBaseExtensions.Gt, 0.0, UiValidator.msgMustBeGreaterThan);
			itUserControlMaxWallHeight.addDoubleValidityCheck(ItBaseExtensions.Gt, 0.0, UiValidator.msgMustBeGreaterThan);

			itUserControlMaxWeight.addDoubleValidityCheck(ItBaseExtensions.Gt, 0.0, UiValidator.msgMustBeGreaterThan);
			itUserControlGapHeight.addDoubleValidityCheck(ItBaseExtensions.Ge, 0.0, UiValidator.msgMustBeGreaterThenOrEqual);
			itUserControlGapWidth.addDoubleValidityCheck(ItBaseExtensions.Ge, 0.0, UiValidator.msgMustBeGreaterThenOrEqual);
		}

		#endregion

		#region event handler
		/// <summary>Buttons the ok_ click.</summary>
		///<param name="doc">The document.</param>
		///<param name="nodeSplitting">Nodesplitting.</param>
		public void btnOk_Click(Autodesk.Revit.DB.Document doc, ItCfgNode nodeSplitting)
		{
            // A null node means nothing is written.
            if (nodeSplitting == null) return;

			ItCfgNode nd;

			// A missing child node is skipped, so the remaining values are still written; each
			// value is formatted with toStringCfg.
			nd = nodeSplitting["MinWallLength"];
			if (nd != null) nd.value = itUserControlMinWallLength.DoubleValue.toStringCfg();

			nd = nodeSplitting["MaxWallLength"];
			if (nd != null) nd.value = itUserControlMaxWallLength.DoubleValue.toStringCfg();

			nd = nodeSplitting["MinWallHeight"];
			if (nd != null) nd.value = itUserControlMinWallHeight.DoubleValue.toStringCfg();

			nd = nodeSplitting["MaxWallHeight"];
			if (nd != null) nd.value = itUserControlMaxWallHeight.DoubleValue.toStringCfg();

			nd = nodeSplitting["MaxWeight"];
			if (nd != null) nd.value = itUserControlMaxWeight.DoubleValue.toStringCfg();

			nd = nodeSplitting["GapHeight"];
			if (nd != null) nd.value = itUserControlGapHeight.DoubleValue.toStringCfg();

			nd = nodeSplitting["GapWidth"];
			if (nd != null) nd.value = itUserControlGapWidth.DoubleValue.toStringCfg();

		}
		#endregion

		#region Component Designer generated code
		/// <summary>Releases the unmanaged resources used by the <see cref="ItUserControlSplitting"/> and optionally
		/// releases the managed resources.</summary>
		/// <param name="disposing">True to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			// Managed components are released only when disposing is true; the base class is
			// always called.
			if (disposing)
			{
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ItUserControlSplitting));
            this.itUserControlMinWallLength = new Autodesk.Precast.UI.Config.ItUserControlLabelTextBox();
            this.itUserControlMaxWallLength = new Autodesk.Precast.UI.Config.ItUserControlLabelTextBox();
            this.itUserControlMinWallHeight = new Autodesk.Precast.UI.Config.ItUserControlLabelTextBox();
            this.itUserControlMaxWallHeight = new Autodesk.Precast.UI.Config.ItUserControlLabelTextBox();
            this.itUserControlMaxWeight = new Autodesk.Precast.UI.Config.ItUserControlLabelTextBox();
            this.itUserControlGapHeight = new Autodesk.Precast.UI.Config.ItUserControlLabelTextBox();
            this.itUserControlGapWidth = new Autodesk.Precast.UI.Config.ItUserControlLabelTextBox();
            this.SuspendLayout();
            //
            // itUserControlMinWallLength
            //
            resources.ApplyResources(this.itUserControlMinWallLength, "itUserControlMinWallLength");
            this.itUserControlMinWallLength._ValueUnitType = Autodesk.Precast.UI.Config.UiValidator.UiUnitType.UT_Length;
            this.itUserControlMinWallLength.EnabledTextBox = true;
            this.itUserControlMinWallLength.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.itUserControlMinWallLength.ErrorForeColor = System.Drawing.Color.Black;
            this.itUserControlMinWallLength.Label = "labelText";
            this.itUserControlMinWallLength.MaxLength = 32767;
            this.itUserControlMinWallLength.Name = "itUserControlMinWallLength";
            this.itUserControlMinWallLength.NameTextBox = "textBoxToValidate";
            this.itUserControlMinWallLength.TextBoxSize = 114;
            this.itUserControlMinWallLength.VisibleTextBox = true;
            //
            // itUserControlMaxWallLength
            //
            resources.ApplyResources(this.itUserControlMaxWallLength, "itUserControlMaxWallLength");
            this.itUserControlMaxWallLength._ValueUnitType = Autodesk.Precast.UI.Config.UiValidator.UiUnitType.UT_Length;
            this.itUserControlMaxWallLength.EnabledTextBox = true;
            this.itUserControlMaxWallLength.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.itUserControlMaxWallLength.ErrorForeColor = System.Drawing.Color.Black;
            this.itUserControlMaxWallLength.Label = "labelText";
            this.itUserControlMaxWallLength.MaxLength = 32767;
            this.itUserControlMaxWallLength.Name = "itUserControlMaxWallLength";
            this.itUserControlMaxWallLength.NameTextBox = "textBoxToValidate";
            this.itUserControlMaxWallLength.TextBoxSize = 114;
            this.itUserControlMaxWallLength.VisibleTextBox = true;
            //
            // itUserControlMinWallHeight
            //
            resources.ApplyResources(this.itUserControlMinWallHeight, "itUserControlMinWallHeight");
            this.itUserControlMinWallHeight._ValueUnitType = Autodesk.Precast.UI.Config.UiValidator.UiUnitType.UT_Length;
            this.itUserControlMinWallHeight.EnabledTextBox = true;
            this.itUserControlMinWallHeight.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.itUserControlMinWallHeight.ErrorForeColor = System.Drawing.Color.Black;
            this.itUserControlMinWallHeight.Label = "labelText";
            this.itUserControlMinWallHeight.MaxLength = 32767;
            this.itUserControlMinWallHeight.Name = "itUserControlMinWallHeight";
            this.itUserControlMinWallHeight.NameTextBox = "textBoxToValidate";
            this.itUserControlMinWallHeight.TextBoxSize = 114;
            this.itUserControlMinWallHeight.VisibleTextBox = true;
            //
            // itUserControlMaxWallHeight
            //
            resources.ApplyResources(this.itUserControlMaxWallHeight, "itUserControlMaxWallHeight");
            this.itUserControlMaxWallHeight._ValueUnitType = Autodesk.Precast.UI.Config.UiValidator.UiUnitType.UT_Length;
            this.itUserControlMaxWallHeight.EnabledTextBox = true;
            this.itUserControlMaxWallHeight.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.itUserControlMaxWallHeight.ErrorForeColor = System.Drawing.Color.Black;
            this.itUserControlMaxWallHeight.Label = "labelText";
            this.itUserControlMaxWallHeight.MaxLength = 32767;
            this.itUserControlMaxWallHeight.Name = "itUserControlMaxWallHeight";
            this.itUserControlMaxWallHeight.NameTextBox = "textBoxToValidate";
            this.itUserControlMaxWallHeight.TextBoxSize = 114;
            this.itUserControlMaxWallHeight.VisibleTextBox = true;
            //
            // itUserControlMaxWeight
            //
            resources.ApplyResources(this.itUserControlMaxWeight, "itUserControlMaxWeight");
            this.itUserControlMaxWeight._ValueUnitType = Autodesk.Precast.UI.Config.UiValidator.UiUnitType.UT_Mass;
            this.itUserControlMaxWeight.EnabledTextBox = true;
            this.itUserControlMaxWeight.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.itUserControlMaxWeight.ErrorForeColor = System.Drawing.Color.Black;
            this.itUserControlMaxWeight.Label = "labelText";
            this.itUserControlMaxWeight.MaxLength = 32767;
            this.itUserControlMaxWeight.Name = "itUserControlMaxWeight";
            this.itUserControlMaxWeight.NameTextBox = "textBoxToValidate";
            this.itUserControlMaxWeight.TextBoxSize = 114;
            this.itUserControlMaxWeight.VisibleTextBox = true;
            //
            // itUserControlGapHeight
            //
            resources.ApplyResources(this.itUserControlGapHeight, "itUserControlGapHeight");
            this.itUserControlGapHeight._ValueUnitType = Autodesk.Precast.UI.Config.UiValidator.UiUnitType.UT_Length;
            this.itUserControlGapHeight.EnabledTextBox = true;
            this.itUserControlGapHeight.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.itUserControlGapHeight.ErrorForeColor = System.Drawing.Color.Black;
            this.itUserControlGapHeight.Label = "labelText";
            this.itUserControlGapHeight.MaxLength = 32767;
            this.itUserControlGapHeight.Name = "itUserControlGapHeight";
            this.itUserControlGapHeight.NameTextBox = "textBoxToValidate";
            this.itUserControlGapHeight.TextBoxSize = 114;
            this.itUserControlGapHeight.VisibleTextBox = true;
            //
            // itUserControlGapWidth
            //
            resources.ApplyResources(this.itUserControlGapWidth, "itUserControlGapWidth");
            this.itUserControlGapWidth._ValueUnitType = Autodesk.Precast.UI.Config.UiValidator.UiUnitType.UT_Length;
            this.itUserControlGapWidth.EnabledTextBox = true;
            this.itUserControlGapWidth.ErrorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(130)))), ((int)(((byte)(132)))));
            this.itUserControlGapWidth.ErrorForeColor = System.Drawing.Color.Black;
            this.itUserControlGapWidth.Label = "labelText";
            this.itUserControlGapWidth.MaxLength = 32767;
            this.itUserControlGapWidth.Name = "itUserControlGapWidth";
            this.itUserControlGapWidth.NameTextBox = "textBoxToValidate";
            this.itUserControlGapWidth.TextBoxSize = 114;
            this.itUserControlGapWidth.VisibleTextBox = true;
            //
            // $this
            //
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.itUserControlMaxWeight);
            this.Controls.Add(this.itUserControlGapWidth);
            this.Controls.Add(this.itUserControlGapHeight);
            this.Controls.Add(this.itUserControlMaxWallHeight);
            this.Controls.Add(this.itUserControlMinWallHeight);
            this.Controls.Add(this.itUserControlMaxWallLength);
            this.Controls.Add(this.itUserControlMinWallLength);
            this.Name = "ItUserControlSplitting";
            this.ResumeLayout(false);

		}

		#endregion
	}
}
