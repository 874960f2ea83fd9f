namespace Autodesk.SteelConnectionsDB
{
    internal class VisitorBase
    {
    }
}
