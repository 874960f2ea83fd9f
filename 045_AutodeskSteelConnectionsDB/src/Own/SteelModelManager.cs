namespace Autodesk.SteelConnectionsDB
{
    internal class SteelModelManager
    {
    }
}
