/*
 * Parses and checks the numbers users type into WinForms text boxes, using the Revit document's
 * unit settings, and writes stored values back as formatted text. Each validator is bound to one
 * TextBox and to a function that returns the value's spec type; that function is called on every
 * use, so the spec can change after construction. Validate sends Number specs to an integer path
 * and Custom specs nowhere; every other spec goes to a double path. Each path parses the text,
 * then runs the range checks added earlier through AddIntValidityCheck or AddDoubleValidityCheck.
 * The outcome is left in IsValid, Message and IntegerValue or DoubleValue. Units come from the
 * document passed in, the active document, or a search up the control's parent chain, with
 * Imperial units as the fallback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Jalranix.ZALRERIO;
using Jalranix.ZALRERIO.Config;
using RalraNia;
using Autodesk.Revit.DB;
using static Jalranix.ZALRERIO.ItBaseExtensions;
using Control = System.Windows.Forms.Control;
using ListViewItem = System.Windows.Forms.ListViewItem;
using TextBox = System.Windows.Forms.TextBox;
using TreeNode = System.Windows.Forms.TreeNode;
using static Jalranix.ZALRERIO.ItDebug;
using Autodesk.Revit.DB.Structure;

namespace Autodesk.Precast.UI.Config
{
    /// <summary>
    /// Holds parse state for a single text box; create one per box, because the last value,
    /// validity and message are kept as instance fields.
    /// </summary>
    public class UiValidator
    {
        #region Static fields

        /// <summary>
        /// Localised texts used as string.Format templates by the validity predicates, where {0}
        /// receives the limit; _lclWrongValue is the default when a check is added without a
        /// message.
        /// </summary>
        public static readonly string _lclWrongValue = Localisation.Localise("messageWrongValue");
        public static readonly string msgMustBeGreaterThan = Localisation.Localise("messageValueMustBeGreaterThan");
        public static readonly string msgMustBeGreaterThenOrEqual = Localisation.Localise("messageValueMustBeGreaterThenOrEqual");
        public static readonly string msgMustBeLessThan = Localisation.Localise("messageValueMustBeLessThan");
        public static readonly string msgMustBeLessThenOrEqual = Localisation.Localise("messageValueMustBeLessThenOrEqual");
        public static readonly string msgMinLengthLessThanMaxLength = Localisation.Localise("msgMinLengthLessThanMaxLength");

        //Map enum to ForgeTypeId
        public static readonly Dictionary<UiUnitType, ForgeTypeId> PairEnumToForgeUnits = new Dictionary<UiUnitType, ForgeTypeId>()
        {
            { UiUnitType.UT_Custom,  SpecTypeId.Custom },
            { UiUnitType.UT_Length, SpecTypeId.Length },
            { UiUnitType.UT_Number, SpecTypeId.Number },
            { UiUnitType.UT_Reinforcement_Length, SpecTypeId.ReinforcementLength },
            { UiUnitType.UT_Mass, SpecTypeId.Mass },
            { UiUnitType.UT_Reinforcement_Cover, SpecTypeId.ReinforcementCover },
            { UiUnitType.UT_Reinforcement_Spacing, SpecTypeId.ReinforcementSpacing },
            { UiUnitType.UT_Weight, SpecTypeId.Weight },
            { UiUnitType.UT_MassDensity, SpecTypeId.MassDensity }
        };

        #endregion //Static members

        /// <summary>
        /// Unit kinds that designer code can assign; PairEnumToForgeUnits pairs each member with
        /// its Revit spec.
        /// </summary>
        public enum UiUnitType
        {
            UT_Custom = -1,
            UT_Length = 0,
            UT_Number = 4,
            UT_Reinforcement_Length = 85,
            UT_Mass = 98,
            UT_Reinforcement_Cover = 106,
            UT_Reinforcement_Spacing = 107,
            UT_Weight = 115,
            UT_MassDensity = 122
        };


        /// <summary>
        /// Document whose Units drive parsing and formatting; stays null only when neither the
        /// constructor argument nor ItGlobals.ActiveDocument provided one.
        /// </summary>
        protected Document _doc;
        private TextBox _control;
        private int _integerValue;
        private double _doubleValue;

        /// <summary>
        /// The unit type is taken as a delegate and read lazily, so parsing and formatting always
        /// use its current result. IsValid starts true, so an unvalidated box counts as valid.
        /// </summary>
        public UiValidator(Func<ForgeTypeId> unitType, TextBox textBox, Document doc = null)
        {

            _control = textBox;
            _doc = doc ?? ItGlobals.ActiveDocument;

            ValueUnitType = unitType;
            integerValidityFuncs = new List<Func<int, string>>();
            doubleValidityFuncs = new List<Func<double, string>>();
            IsValid = true;
        }
        /// <summary>
        /// Finds a document by walking from the text box up through its parents and reading any
        /// public property named "Doc" by reflection; it stops at the first non-null Document. It
        /// does nothing until the text box has a window handle, so a call made before the form is
        /// shown leaves _doc null and GetUnits falls back to Imperial.
        /// </summary>
        private void SetDocument()
        {
            //set _doc from _control or Parent
            if (_doc is not null) return;

            _doc = null;

            Control ctl = _control.isNotNull() ? _control : null;
            if (ctl.isNull() || !ctl.IsHandleCreated) return;
            while (ctl is not null)
            {
                var type = ctl.GetType();
                var propertyInfo = type.GetProperty("Doc");
                if (propertyInfo != null)
                {
                    _doc = propertyInfo.GetValue(ctl, null) as Document;
                    if (_doc is not null) break;
                }
                ctl = ctl.Parent;
            }
            // Reaching here with _doc still null means no control in the chain exposed a Document.
            assert(_doc != null, "Document property could not be found, needed for the Units settings");
        }

        /// <summary>
        /// Always returns usable Units: the document's when one can be found, otherwise a fresh
        /// Imperial set. A lookup is retried on each call while _doc is null.
        /// </summary>
        public Units GetUnits()
        {
            var units = new Units(UnitSystem.Imperial); // default
            if (_doc is null)
                SetDocument();
            if (_doc != null)
                units = _doc.GetUnits();

            return units;
        }
        /// <summary>
        /// Invoked on every Validate, check registration and format call, not cached.
        /// </summary>
        public Func<ForgeTypeId> ValueUnitType { get; set; }
        public int IntegerValue
        {
            get { return _integerValue; }
            set { _integerValue = value; }
        }
        public double DoubleValue
        {
            get { return _doubleValue; }
            set { _doubleValue = value; }
        }
        public List<Func<int, string>> integerValidityFuncs { get; set; }
        public List<Func<double, string>> doubleValidityFuncs { get; set; }
        /// <summary>
        /// IsValid and Message describe the latest Validate call; Message holds the parse error or
        /// the first failing check's text.
        /// </summary>
        public bool IsValid { get; set; }
        public string Message { get; set; }

        /// <summary>
        /// Builds an integer check closure that returns an empty string on success or the message
        /// with the limit inserted. Example: predicate Gt, limit 0, value -3 gives Gt(-3, 0) false,
        /// so the result is the message formatted with "0".
        /// </summary>
        public static Func<int, string> GetValidityPredicate(int limit, string message,
                                                             Func<int, int, bool> predicate)
        {
            return value =>
            {
                var isNotValidCheck = !predicate(value, limit);
                var returnedMessage = string.Empty;
                if (isNotValidCheck)
                    returnedMessage = string.Format(message, limit.ToString());
                return returnedMessage;
            };
        }

        /// <summary>
        /// Double check whose failure message shows the limit in document units. Accuracy is raised
        /// to ItGlobals.GetMaxAccuracy for the unit so the limit is not rounded in the text. The
        /// Units object is the one captured when the check was added.
        /// </summary>
        public static Func<double, string> GetValidityPredicate(double limit, string message,
                                                                Func<double, double, double, bool> predicate,
                                                                Units unit, ForgeTypeId valueUnitType)
        {
            return value =>
            {
                // The third argument passed to the comparison is fixed at -1.0 for every check.
                var isNotValidCheck = !predicate(value, limit, -1.0);
                var returnedMessage = string.Empty;
                if (isNotValidCheck)
                {
                    var formatValueOptions = new FormatValueOptions();
                    var fordatOptions = unit.GetFormatOptions(valueUnitType);
                    fordatOptions.Accuracy = ItGlobals.GetMaxAccuracy(fordatOptions.GetUnitTypeId());
                    formatValueOptions.SetFormatOptions(fordatOptions);

                    var content = UnitFormatUtils.Format(unit, valueUnitType, limit, true, formatValueOptions);
                    returnedMessage = string.Format(message, content);
                }
                return returnedMessage;
            };
        }
        /// <summary>
        /// Same as the unit-aware overload, but the limit is shown by double.ToString, i.e. as the
        /// raw stored value with no unit conversion.
        /// </summary>
        public static Func<double, string> GetValidityPredicate(double limit, string message,
                                                       Func<double, double, double, bool> predicate)
        {
            return value =>
            {
                var isNotValidCheck = !predicate(value, limit, -1.0);
                var returnedMessage = string.Empty;
                if (isNotValidCheck)
                    returnedMessage = string.Format(message, limit.ToString());
                return returnedMessage;
            };
        }
        /// <summary>
        /// Text starting with "=" is parsed through Revit's unit parser and rounded by
        /// Convert.ToInt32, which rounds halves to even (2.5 gives 2, 3.5 gives 4). Other text goes
        /// through int.Parse, so "12.5" or a value beyond Int32 range fails with the exception text
        /// as Message.
        /// </summary>
        private bool ValidateIntegerValue(string textBoxText)
        {
            var validityMsg = string.Empty;
            if (textBoxText.IndexOf("=", StringComparison.CurrentCultureIgnoreCase) == 0)
            {
                double result = 0;
                var units = GetUnits();

                if (UnitFormatUtils.TryParse(units, ValueUnitType(), textBoxText, out result, out validityMsg))
                {
                    IntegerValue = Convert.ToInt32(result);
                    IsValid = true;
                }
                else
                {
                    IsValid = false;
                    Message = validityMsg;
                }
            }
            else
            {
                try
                {
                    IntegerValue = int.Parse(textBoxText);
                    IsValid = true;
                }
                catch (Exception ex)
                {
                    IsValid = false;
                    Message = new string(ex.Message.ToArray());
                }
            }

            if (IsValid)
            {
                // All stops at the first check that returns text, leaving that text in
                // validityMsg. With no checks registered, All returns true.
                IsValid = integerValidityFuncs.All(func =>
                       {
                           validityMsg = func(IntegerValue);
                           return string.IsNullOrEmpty(validityMsg);
                       });
                Message = validityMsg;
            }

            return IsValid;
        }

         /// <summary>
         /// TryParse writes straight into _doubleValue, so a failed parse also overwrites the
         /// stored value. Message is updated on both success and failure.
         /// </summary>
         private bool ValidateDoubleValue(string textBoxText)
        {
            var validityMsg = string.Empty;
            var units = GetUnits();
            IsValid = UnitFormatUtils.TryParse(units, ValueUnitType(), textBoxText,
                                               out _doubleValue, out validityMsg);

            if (IsValid)
            {
                IsValid = doubleValidityFuncs.All(func=>
                       {
                           validityMsg = func(DoubleValue);
                           return string.IsNullOrEmpty(validityMsg);
                       });
            }
            Message = validityMsg;

            return IsValid;
        }
        /// <summary>
        /// Custom specs skip all parsing and always return true; any spec other than Number and
        /// Custom takes the double path, including specs that IsDoubleValue does not list.
        /// </summary>
        public bool Validate(string textBoxText)
        {
            var isValid = true;

            if (SpecTypeId.Number.StrictlyEquals(ValueUnitType()))
                isValid = ValidateIntegerValue(textBoxText);
            else if (!SpecTypeId.Custom.StrictlyEquals(ValueUnitType()))
                isValid = ValidateDoubleValue(textBoxText);

            return isValid;
        }

        /// <summary>
        /// Captures the document units when the check is added, so the limit in any later message
        /// uses the unit settings in force at that moment.
        /// </summary>
        public void AddDoubleValidityCheck(Func<double, double, double, bool> func, double limit,
                                     string message = null)
        {
            var isDoubleValue = IsDoubleValue(ValueUnitType()); 
            assert(isDoubleValue, "Wrong validity check for this control! Should this edit a double? The check the 'bIsDoubleValue' value");

            if (message == null) message = _lclWrongValue;

            var units = GetUnits();
            var predicateFunc = GetValidityPredicate(limit, message, func, units, ValueUnitType());
            doubleValidityFuncs.Add(predicateFunc);
        }
        /// <summary>
        /// Integer checks are only meant for Number specs; the limit in their message is shown with
        /// int.ToString.
        /// </summary>
        public void AddIntValidityCheck(Func<int, int, bool> func, int limit, string message = null)
        {
            assert(ValueUnitType().StrictlyEquals(SpecTypeId.Number), "Wrong validity check for this control! Should this edit an integer?");

            if (message == null) message = _lclWrongValue;

            var predicateFunc = GetValidityPredicate(limit, message, func);
            integerValidityFuncs.Add(predicateFunc);
        }

        /// <summary>
        /// True for exactly seven length, mass, density and reinforcement specs; Number and Custom
        /// return false.
        /// </summary>
        public static bool IsDoubleValue(ForgeTypeId valueUnitType)
        {
            return valueUnitType.StrictlyEquals(SpecTypeId.Length)
                || valueUnitType.StrictlyEquals(SpecTypeId.Mass)
                || valueUnitType.StrictlyEquals(SpecTypeId.MassDensity)
                || valueUnitType.StrictlyEquals(SpecTypeId.ReinforcementSpacing)
                || valueUnitType.StrictlyEquals(SpecTypeId.Weight)
                || valueUnitType.StrictlyEquals(SpecTypeId.ReinforcementLength)
                || valueUnitType.StrictlyEquals(SpecTypeId.ReinforcementCover);
        }
        /// <summary>
        /// Writes the stored value back to the text box in document units; Custom leaves the text
        /// untouched.
        /// </summary>
        public void SetTextBoxContent()
        {
            if (ValueUnitType().StrictlyEquals(SpecTypeId.Custom))
                return;

            // Both branches of this conditional are typed double, so the integer is widened before
            // formatting.
            var value = IsDoubleValue(ValueUnitType()) ? _doubleValue : _integerValue;
            Units units = GetUnits();

            if (IsDoubleValue(ValueUnitType()))
            {
                var formatValueOptions = new FormatValueOptions();
                var fordatOptions = units.GetFormatOptions(ValueUnitType());

                var max = ItGlobals.GetMaxAccuracy(fordatOptions.GetUnitTypeId());
                var current = fordatOptions.Accuracy;
                // Chooses between the unit's maximum accuracy and the document's current accuracy
                // using Le with the same -1.0 third argument the checks use.
                fordatOptions.Accuracy = ItBaseExtensions.Le(max, current, -1.0) ? max : current;
                formatValueOptions.SetFormatOptions(fordatOptions);

                _control.Text = UnitFormatUtils.Format(units,
                                                       ValueUnitType(),
                                                       value,
                                                       true,
                                                       formatValueOptions);
            }
            else
            {
                // Integer values are formatted with the document's own format options, with no
                // accuracy change.
                _control.Text = UnitFormatUtils.Format(units,
                                                       ValueUnitType(),
                                                       value,
                                                       true);
            }
        }
    }
}
