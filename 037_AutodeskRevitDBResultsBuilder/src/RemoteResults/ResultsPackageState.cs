/*
 * Package states New 0, Loaded 1, Loading 2; Remote, Downloading and Downloaded are aliases of
 * these.
 */
namespace Autodesk.Revit.DB.ResultsBuilder.RemoteResults
{
    public enum ResultsPackageState : int
    {
        New = 0,
        Loaded,
        Loading,
        Remote = New,
        Downloading = Loading,
        Downloaded = Loaded
    }
}
