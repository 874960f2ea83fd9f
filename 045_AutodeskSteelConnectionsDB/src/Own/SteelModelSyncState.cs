namespace Autodesk.SteelConnectionsDB
{
    internal class SteelModelSyncState
    {
    }
}
