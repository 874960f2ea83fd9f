/*
 * Handler signature for a results change event, carrying ResultsChangedEventArgs.
 */
namespace Autodesk.Revit.DB.ResultsBuilder.RemoteResults
{
    public delegate void ResultsChanged(object sender, ResultsChangedEventArgs e);
}
