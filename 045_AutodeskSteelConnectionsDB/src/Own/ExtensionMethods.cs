namespace Autodesk.SteelConnectionsDB
{
    internal class ExtensionMethods
    {
    }
}
