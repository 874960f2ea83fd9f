// Stand-in for the host API's external event interface and request result (Autodesk.Revit.UI).
namespace Autodesk.Revit.UI
{
    public enum ExternalEventRequest { Accepted = 0, Pending = 1, Denied = 2, TimedOut = 3 }

    public interface IExternalEventHandler
    {
        void Execute(UIApplication app);
        string GetName();
    }
}
