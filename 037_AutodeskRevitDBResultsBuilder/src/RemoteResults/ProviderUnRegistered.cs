/*
 * Handler signature for a provider unregistration event, carrying ProvidersManagerEventArgs.
 */
namespace Autodesk.Revit.DB.ResultsBuilder.RemoteResults
{
    public delegate void ProviderUnRegistered(object sender, ProvidersManagerEventArgs e);
}
