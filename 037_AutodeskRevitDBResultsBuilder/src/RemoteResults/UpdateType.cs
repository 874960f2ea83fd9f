/*
 * Update scope: everything (0) or the results status only (1).
 */
namespace Autodesk.Revit.DB.ResultsBuilder.RemoteResults
{
    public enum UpdateType : int
    {
        All = 0,
        ResultsStatus
    }
}
