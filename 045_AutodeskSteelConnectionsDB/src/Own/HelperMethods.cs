namespace Autodesk.SteelConnectionsDB
{
    internal class HelperMethods
    {
    }
}
