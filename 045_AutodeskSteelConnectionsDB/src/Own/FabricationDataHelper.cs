namespace Autodesk.SteelConnectionsDB
{
    internal class FabricationDataHelper
    {
    }
}
