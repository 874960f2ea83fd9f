using Autodesk.Revit.CloudWorksharing.UI.Activities;
using Autodesk.Revit.UI;

namespace Autodesk.Revit.CloudWorksharing.UI
{
    // In Revit, only one thread can run API. This event is in queue.
    // Normally when registering a external event, a handler must be given. 
    // handler is in fact a ExternalEventHandler. It has an Execute function and a GetName function.
    // Execute is the function that really operates the event, it exposes a UIApplication argument, 
    // so function in this handle can access UIAPI.
    // GetName is the unique name for this handler. 
    internal class ExternalEventFinishInitNotificationHandler : IExternalEventHandler
    {
        /// <summary>
        /// Must be assigned before the event is raised, since Execute dereferences it.
        /// </summary>
        public CloudWorksharingUiApplication collabApp;

        public string GetName()
        {
            return "ExternalEventFinishInitNotification";
        }

        /// <summary>
        /// Notifications are set up before monitoring starts, so the active model is watched only
        /// after notification setup returns.
        /// </summary>
        public void Execute(UIApplication app)
        {
            collabApp.SetupNotification(app);
            WorksharingActivityIndicator.GetInstance().StartMonitoringActiveModel();
        }
    }
}
