namespace Autodesk.Revit.CloudWorksharing.UI.Activities
{
    /// <summary>
    /// Shows the worksharing activity of the active model once monitoring has started.
    /// </summary>
    public class WorksharingActivityIndicator
    {
        private static WorksharingActivityIndicator s_instance;

        public static WorksharingActivityIndicator GetInstance()
        {
            return s_instance ?? (s_instance = new WorksharingActivityIndicator());
        }

        public bool IsMonitoringActiveModel { get; private set; }

        public void StartMonitoringActiveModel()
        {
            IsMonitoringActiveModel = true;
        }
    }
}
