namespace Autodesk.SteelConnectionsDB
{
    internal class ASModelProxy
    {
    }
}
