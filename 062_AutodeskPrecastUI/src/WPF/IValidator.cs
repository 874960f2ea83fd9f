namespace Autodesk.Precast.UI.WPF
{
    /// <summary>
    /// An interface for all UnitValidator's to implement.
    /// </summary>
    public interface IValidator
    {
        double LimitValue { get; set; }

        UnitValidator.ValidatorType GetValidatorType();

        string GetErrorMessage();

        /// <summary>
        /// True means value passes; GetErrorMessage supplies the text when it fails.
        /// </summary>
        bool Validate(double value);
    }
}
