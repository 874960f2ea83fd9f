namespace Autodesk.SteelConnectionsDB
{
    internal class SteelModelChanges
    {
    }
}
