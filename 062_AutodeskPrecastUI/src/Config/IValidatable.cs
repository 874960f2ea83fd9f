namespace Autodesk.Precast.UI.Config
{
    /// <summary>
    /// IsInvalid is true while the implementer holds input that failed validation.
    /// </summary>
    public interface IValidatable
    {
        /// <summary>
        /// Event that is raised when the control has been validated.
        /// </summary>
        event System.EventHandler ValidatedEventHandler;

        /// <summary>
        /// A property to provide a simplified way to check for any invalid controls.
        /// </summary>
        bool IsInvalid { get; }
    }
}
