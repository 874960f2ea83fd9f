namespace Autodesk.SteelConnectionsDB
{
    internal enum SyncObjectType
    {
    }
}
