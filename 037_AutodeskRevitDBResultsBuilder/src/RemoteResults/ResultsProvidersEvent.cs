/*
 * Handler signature for provider events, carrying ResultsProviderEventArgs.
 */
namespace Autodesk.Revit.DB.ResultsBuilder.RemoteResults
{
    public delegate void ResultsProvidersEvent(object sender, ResultsProviderEventArgs e);
}
