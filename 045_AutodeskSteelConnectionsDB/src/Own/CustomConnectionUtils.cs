namespace Autodesk.SteelConnectionsDB
{
    internal class CustomConnectionUtils
    {
    }
}
