/*
 * Chooses whether a provider call runs synchronously (0) or asynchronously (1).
 */
namespace Autodesk.Revit.DB.ResultsBuilder.RemoteResults
{
    public enum ControlType : int
    {
        Sync = 0,
        Async = 1
    }
}
