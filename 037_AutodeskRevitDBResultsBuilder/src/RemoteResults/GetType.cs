/*
 * Selects whether to get all descriptors (0) or new ones (1).
 */
namespace Autodesk.Revit.DB.ResultsBuilder.RemoteResults
{
    public enum GetType : int
    {
        All = 0,
        New = 1
    }
}
