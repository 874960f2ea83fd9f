namespace Autodesk.SteelConnectionsDB
{
    internal class GraphicalDataSerializer
    {
    }
}
