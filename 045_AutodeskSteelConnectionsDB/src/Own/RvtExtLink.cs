namespace Autodesk.SteelConnectionsDB
{
    internal class RvtExtLink
    {
    }
}
