namespace Autodesk.SteelConnectionsDB
{
    internal class AsyncRvtDataSerializer
    {
    }
}
