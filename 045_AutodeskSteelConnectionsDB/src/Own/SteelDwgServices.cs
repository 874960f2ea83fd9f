namespace Autodesk.SteelConnectionsDB
{
    internal class SteelDwgServices
    {
    }
}
