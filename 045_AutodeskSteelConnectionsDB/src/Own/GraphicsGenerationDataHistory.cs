namespace Autodesk.SteelConnectionsDB
{
    internal class GraphicsGenerationDataHistory
    {
    }
}
