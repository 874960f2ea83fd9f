namespace Autodesk.ExtractorUtility
{
    /// <summary>
    /// A task that reports completed parts and status changes
    /// </summary>
    public interface ITask
    {
        string Description { get; }

        bool IsEnabled();

        void Run();

        /// <summary>
        /// OnPartComplete carries a path and file properties, the same arguments
        /// MessageFactory.PartComplete takes.
        /// </summary>
        event PartCompleteDelegate OnPartComplete;

        event PartStatusChanged OnPartStatusChanged;
    }
}
