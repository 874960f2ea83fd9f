/*
 * Handler signature for a descriptor change event, carrying ResultsDescriptorsChangedEventArgs.
 */
namespace Autodesk.Revit.DB.ResultsBuilder.RemoteResults
{
    public delegate void ResultsDescriptorsChanged(object sender, ResultsDescriptorsChangedEventArgs e);
}
