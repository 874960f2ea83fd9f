/*
 * Pairs a label with a text box whose text is checked by a UiValidator under a selectable unit
 * type. The validator reads _ValueUnitType each time it runs, so the unit type can be set after
 * construction. Typed text is validated only after the box first gets focus. From then on, each
 * change recolours the box, updates a warning tooltip and raises the validated event, and leaving
 * the box lets the validator rewrite valid non-string values. Values set through IntegerValue or
 * DoubleValue go to the validator first and are then formatted back into the box.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Jalranix.ZALRERIO;
using Jalranix.ZALRERIO.UserInterface;

using Autodesk.Revit.DB;

using UnitType = Autodesk.Precast.UI.Config.UiValidator.UiUnitType;

namespace Autodesk.Precast.UI.Config
{
	public partial class ItUserControlLabelTextBox : ValidatableUserControl
	{
		/// <summary>
		/// This flag stays false until the box first gets focus, so text set in code before then is
		/// neither validated nor reported.
		/// </summary>
		private bool _validatable = false;
		private UiValidator _validator;
		private ToolTip _toolTip;

		public delegate void ValidatorHandler();

		public ItUserControlLabelTextBox()
		{
			this.InitializeComponent();
			this.textBoxToValidate.Text = string.Empty;

			// InitValidator runs through the designer helper with the Revit API assembly name.
			// Several members below check _validator for null before using it.
			VSDesignerHelper.TryCallAssemblyDependendMethod(InitValidator, "revitapi");

			this._toolTip = new ToolTip
			{
				AutoPopDelay = 10000,
				ToolTipIcon = ToolTipIcon.Warning
			};
		}
		private void InitValidator()
		{
			// The lambda looks up _ValueUnitType on each call instead of capturing its current
			// value, so later changes to the property take effect.
			this._validator = new UiValidator(() => UiValidator.PairEnumToForgeUnits[this._ValueUnitType],
				textBox: this.textBoxToValidate, doc: null);
			RegisterValidatingEvent();
		}

		#region ReusableControl
		[Localizable(true), Category("_JALRANIX"), Description("Label Name, helps to differentiate between instances")]
		public string _LabelName { get => this.labelForTextBox.Name; set => this.labelForTextBox.Name = value; }

		/// <summary>
		/// Text reads and writes the label's Name, not its caption. LabelText and Label set the
		/// caption.
		/// </summary>
		[Bindable(true), Localizable(true)]
		public override string Text { get => this.labelForTextBox.Name; set => this.labelForTextBox.Name = value; }
		public string LabelText { set => this.labelForTextBox.Text = value; }

		[Category("_JALRANIX"), Description("UnitType UT_Custom=String, UT_Number=Integer, UT_Length & the rest = Double")]
		public UnitType _ValueUnitType { get; set; }

		/// <summary>
		/// Width of the text-box side of the split. Example: width 215, splitter distance 134 and
		/// splitter width 1 (1/2 is 0 in integer math) give 215 - 134 - 0 = 81. Setting 81 puts the
		/// splitter back at 134.
		/// </summary>
		[Category("_JALRANIX"), Description("The size of the TextBox, in pixels.")]
		public int TextBoxSize
		{
			get
			{
				var _size = this.splitContainer1.Width - this.splitContainer1.SplitterDistance - this.splitContainer1.SplitterWidth / 2;
				return _size;
			}
			set
			{
				var _distance = this.splitContainer1.Width - this.splitContainer1.SplitterWidth / 2 - value;
				this.splitContainer1.SplitterDistance = _distance;
			}
		}

		[Category("_JALRANIX")]
		[Description("The maximum count of characters that may be entered into this textbox.")]
		public int MaxLength { get => this.textBoxToValidate.MaxLength; set => this.textBoxToValidate.MaxLength = value; }

		/// <summary>
		/// Both methods forward the check to the validator and do nothing when it was not created.
		/// </summary>
		public void addDoubleValidityCheck(Func<double, double, double, bool> func, double limit,
			string message = null)
		{
			_validator?.AddDoubleValidityCheck(func, limit, message);
		}
		public void addIntValidityCheck(Func<int, int, bool> func, int limit,
			string message = null)
		{
			_validator?.AddIntValidityCheck(func, limit, message);
		}

		[Browsable(false), DefaultValue(0)]
		public int IntegerValue
		{
			get => this._validator?.IntegerValue ?? 0;
			// The value is stored in the validator first. It is then shown as text formatted for
			// its unit type, unless that type maps to the custom (string) spec.
			set
			{
				if (this._validator.isNotNull()) this._validator.IntegerValue = value;
				VSDesignerHelper.TryCallAssemblyDependendMethod(setIntegerValueText, "revitapi");
			}
		}
		private void setIntegerValueText()
		{
			if (this._validator.isNull()) return;

			if (!UiValidator.PairEnumToForgeUnits[this._ValueUnitType].StrictlyEquals(SpecTypeId.Custom))
			{
				Units units = this._validator.GetUnits();
				ItDebug.assert(!this._validator.ValueUnitType.Invoke().StrictlyEquals(SpecTypeId.Custom),
					"no validation/replacement of string values should be done, \nprobable bug: ValueUnitType is either set incorrect or an inappropriate validation is used");
				// The boolean asks the Revit formatter for text meant for editing.
				textBoxToValidate.Text = UnitFormatUtils.Format(
					units, this._validator.ValueUnitType.Invoke(),
					this._validator.IntegerValue, true);
			}
		}

		[Browsable(false), DefaultValue(0.0)]
		public double DoubleValue
		{
			get => this._validator?.DoubleValue ?? 0.0;
			set
			{
				if (this._validator.isNotNull()) this._validator.DoubleValue = value;
				VSDesignerHelper.TryCallAssemblyDependendMethod(setDoubleValueText, "revitapi");
			}
		}
		private void setDoubleValueText()
		{
			if (this._validator.isNull()) return;

			if (!this._validator.ValueUnitType.Invoke().StrictlyEquals(SpecTypeId.Custom))
			{
				Units units = this._validator.GetUnits();
				ItDebug.assert(!this._validator.ValueUnitType.Invoke().StrictlyEquals(SpecTypeId.Custom),
					"no validation/replacement of string values should be done, \nprobable bug: ValueUnitType is either set incorrect or an inappropriate validation is used");
				// Accuracy is raised to the maximum for the unit, so the box shows the full stored
				// value instead of the rounded project display.
				FormatValueOptions fovs = new FormatValueOptions();
				FormatOptions fos = units.GetFormatOptions(this._validator.ValueUnitType.Invoke());
				fos.Accuracy = ItGlobals.GetMaxAccuracy(fos.GetUnitTypeId());
				fovs.SetFormatOptions(fos);
				textBoxToValidate.Text = UnitFormatUtils.Format(
					units, this._validator.ValueUnitType.Invoke(),
					this._validator.DoubleValue, true, fovs);
			}
		}

		[Category("_JALRANIX"), Description("The text of the TextBox as plain string."), DefaultValue("")]
		public string StringValue { get => this.textBoxToValidate.Text; set => this.textBoxToValidate.Text = value; }

		#endregion

		#region Validation
		private void ControlValidation()
		{
			// Tag holds the result of the last check, and this flag is true only when that result
			// was false. Colours change when the text is now invalid, or when it was invalid
			// before and must return to the normal window colours.
			bool previouslyValid = this.textBoxToValidate.Tag.isNotNull() && !(bool)this.textBoxToValidate.Tag;
			bool isValid = this._validator.Validate(this.textBoxToValidate.Text);
			if (!isValid || previouslyValid)
			{
				this.textBoxToValidate.BackColor = isValid ? System.Drawing.SystemColors.Window : ErrorBackColor;
				this.textBoxToValidate.ForeColor = isValid ? System.Drawing.SystemColors.WindowText : ErrorForeColor;
			}

			// The tooltip always shows the validator's current message, and the result is kept in
			// Tag for the next check.
			this._toolTip.SetToolTip(this.textBoxToValidate, this._validator.Message);
			this.textBoxToValidate.Tag = isValid;
		}
		/// <summary>
		/// A missing validator counts as invalid.
		/// </summary>
		public override bool IsInvalid => this._validator.isNull() || !this._validator.IsValid;
		#endregion

		#region TextBox stuff
		[Category("_JALRANIX"), Description("Whether the textbox control is enabled.")]
		public bool EnabledTextBox { get => this.textBoxToValidate.Enabled; set => this.textBoxToValidate.Enabled = value; }

		[Category("_JALRANIX"), Description("Whether the textbox control is visible.")]
		public bool VisibleTextBox { get => this.textBoxToValidate.Visible; set => this.textBoxToValidate.Visible = value; }

		[Category("_JALRANIX"), Description("The name of the textbox control.")]
		public string NameTextBox { get => this.textBoxToValidate.Name; set => this.textBoxToValidate.Name = value; }

		[Category("_JALRANIX"), Description("The text to be shown on the label at design time.")]
		public string Label { get => this.labelForTextBox.Text; set => this.labelForTextBox.Text = value; }
		#endregion
		#region EventHandlers
		private void EventHandlerFunc_Validating(object sender, CancelEventArgs e)
		{
			// On leaving the box, valid non-string values let the validator rewrite the box's
			// content. String (custom) types and invalid text are left as typed.
			if (!this._validator.ValueUnitType.Invoke().StrictlyEquals(SpecTypeId.Custom)
				&& this._validator.IsValid)
			{
				this._validator.SetTextBoxContent();
			}
		}
		private void EventHandlerFunc_TextChanged(object sender, System.EventArgs e)
		{
			if (!this._validatable) { return; }
			this.ControlValidation();

			RaiseValidatedEvent(sender, e);
		}
		private void EventHandlerFunc_GotFocus(object sender, System.EventArgs e)
		{
			this._validatable = true;
		}
		private void labelForTextBox_Click(object sender, System.EventArgs e)
		{
			this.ClickOnLabel?.Invoke(sender, e);
		}
		/// <summary>
		/// Raised when the label is clicked, with the label as sender.
		/// </summary>
		public event EventHandler ClickOnLabel;
		#endregion
	}
}
