namespace Autodesk.SteelConnectionsDB
{
    internal class GeomDisposeHelper
    {
    }
}
