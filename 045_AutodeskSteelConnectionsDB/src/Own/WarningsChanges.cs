namespace Autodesk.SteelConnectionsDB
{
    internal class WarningsChanges
    {
    }
}
