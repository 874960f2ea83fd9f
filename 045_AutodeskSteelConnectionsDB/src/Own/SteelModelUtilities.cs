namespace Autodesk.SteelConnectionsDB
{
    internal class SteelModelUtilities
    {
    }
}
