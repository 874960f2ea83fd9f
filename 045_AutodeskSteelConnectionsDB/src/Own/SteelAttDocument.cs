namespace Autodesk.SteelConnectionsDB
{
    internal class SteelAttDocument
    {
    }
}
