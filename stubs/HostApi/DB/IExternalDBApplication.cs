// Stand-in for the host API's interface of database-level add-in applications.
using Autodesk.Revit.ApplicationServices;

namespace Autodesk.Revit.DB
{
    public enum ExternalDBApplicationResult { Succeeded, Failed, Cancelled }

    public interface IExternalDBApplication
    {
        ExternalDBApplicationResult OnStartup(ControlledApplication application);
        ExternalDBApplicationResult OnShutdown(ControlledApplication application);
    }
}
