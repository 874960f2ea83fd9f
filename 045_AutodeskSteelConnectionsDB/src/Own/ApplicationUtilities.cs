namespace Autodesk.SteelConnectionsDB
{
    internal class ApplicationUtilities
    {
    }
}
