namespace Autodesk.SteelConnectionsDB
{
    internal class RegenInfo
    {
    }
}
