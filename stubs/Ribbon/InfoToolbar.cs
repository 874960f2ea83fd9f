// Stand-in for the ribbon library's info-centre toolbar (Autodesk.Internal.InfoCenter.InfoToolbar):
// the search and notification bar at the top of the main window; the stand-in shows none.
namespace Autodesk.Internal.InfoCenter
{
    public class InfoToolbar
    {
    }
}
