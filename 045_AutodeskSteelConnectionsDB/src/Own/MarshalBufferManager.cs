namespace Autodesk.SteelConnectionsDB
{
    internal class MarshalBufferManager
    {
    }
}
