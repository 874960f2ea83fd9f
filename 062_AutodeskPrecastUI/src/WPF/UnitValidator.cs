using Autodesk.Precast.UI.Config;
using Jalranix.ZALRERIO;

namespace Autodesk.Precast.UI.WPF
{
    /// <summary>
    /// A limit check on a value entered in a WPF window: the value passes when it compares to
    /// LimitValue as the validator's type says.
    /// </summary>
    public class UnitValidator : IValidator
    {
        public enum ValidatorType
        {
            GreaterThan,
            GreaterThanOrEqual,
            LessThan,
            LessThanOrEqual
        }

        private readonly ValidatorType type;

        public UnitValidator(ValidatorType type, double limitValue)
        {
            this.type = type;
            LimitValue = limitValue;
        }

        /// <summary>
        /// Settable, so both the check and the message use the limit in force when they are called.
        /// </summary>
        public double LimitValue { get; set; }

        public ValidatorType GetValidatorType() => type;

        public string GetErrorMessage()
        {
            // The default arm covers LessThanOrEqual; this switch and the one in Validate must
            // stay in step.
            string format = type switch
            {
                ValidatorType.GreaterThan => UiValidator.msgMustBeGreaterThan,
                ValidatorType.GreaterThanOrEqual => UiValidator.msgMustBeGreaterThenOrEqual,
                ValidatorType.LessThan => UiValidator.msgMustBeLessThan,
                _ => UiValidator.msgMustBeLessThenOrEqual
            };
            // string.Format without a provider formats the limit in the current culture.
            return string.Format(format, LimitValue);
        }

        public bool Validate(double value)
        {
            return type switch
            {
                ValidatorType.GreaterThan => value.Gt(LimitValue),
                ValidatorType.GreaterThanOrEqual => value.Ge(LimitValue),
                ValidatorType.LessThan => value.Lt(LimitValue),
                _ => value.Le(LimitValue)
            };
        }
    }
}
