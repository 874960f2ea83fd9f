namespace Autodesk.SteelConnectionsDB
{
    internal class ElementSelection
    {
    }
}
