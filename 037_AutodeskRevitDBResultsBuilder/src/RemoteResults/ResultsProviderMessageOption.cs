/*
 * Option attached to a provider message: None (0) or Break (1).
 */
namespace Autodesk.Revit.DB.ResultsBuilder.RemoteResults
{
    public enum ResultsProviderMessageOption : int
    {
        None = 0,
        Break
    }
}
