/*
 * Handler signature for a provider registration event, carrying ProvidersManagerEventArgs.
 */
namespace Autodesk.Revit.DB.ResultsBuilder.RemoteResults
{
    public delegate void ProviderRegistered(object sender, ProvidersManagerEventArgs e);
}
