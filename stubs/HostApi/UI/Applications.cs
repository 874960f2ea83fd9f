// Stand-in for the host API's user-interface application objects and add-in interfaces
// (Autodesk.Revit.UI): UIControlledApplication (what an add-in application sees at start-up),
// UIApplication (the running session), IExternalApplication, IExternalCommand and Result.
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI
{
    public enum Result { Failed = -1, Succeeded = 0, Cancelled = 1 }

    public interface IExternalApplication
    {
        Result OnStartup(UIControlledApplication application);
        Result OnShutdown(UIControlledApplication application);
    }

    public interface IExternalCommand
    {
        Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
    }

    public partial class UIControlledApplication
    {
        internal UIControlledApplication(ControlledApplication application)
        {
            ControlledApplication = application;
            // The session's main-window ribbon exists (and is the ribbon library's current one)
            // before the add-ins start.
            SessionRibbon.Of(application.Application);
        }

        public ControlledApplication ControlledApplication { get; }
    }

    public partial class UIApplication
    {
        public UIApplication(Application application) { Application = application; }

        public Application Application { get; private set; }
    }
}
