/*
 * Provider actions, numbered implicitly from 0; Cancel is an alias of BreakAsyncLoad, value 3.
 */
namespace Autodesk.Revit.DB.ResultsBuilder.RemoteResults
{
    public enum ProviderAction
    {
        None,
        BreakAsyncAll,
        BreakAsyncGet,
        BreakAsyncLoad,
        BreakAsyncQuery,
        ProviderResultsInvalidation,
        Cancel = BreakAsyncLoad
    }
}
