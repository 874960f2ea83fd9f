namespace Autodesk.SteelConnectionsDB
{
    internal class FabricationTransaction
    {
    }
}
