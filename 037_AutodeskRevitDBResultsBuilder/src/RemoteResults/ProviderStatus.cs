/*
 * Provider reachability: Inaccessible is 1, and Active is an alias of Accessible (0).
 */
namespace Autodesk.Revit.DB.ResultsBuilder.RemoteResults
{
    public enum ProviderStatus : int
    {
        Accessible = 0,
        Inaccessible,
        Active = Accessible
    }
}
