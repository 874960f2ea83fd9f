/*
 * Kinds of change a results event reports; New is an alias with the value of Added (0).
 */
namespace Autodesk.Revit.DB.ResultsBuilder.RemoteResults
{
    public enum ChangedAction
    {
        Added = 0,
        Removed = 1,
        Changed = 2,
        AsyncGetDone = 3,
        AsyncLoadDone = 4,
        AsyncQueryDone = 5,
        AsyncUpdateDone = 6,
        ProviderStatus = 7,
        New = Added
    }
}
