namespace Autodesk.SteelConnectionsDB
{
    internal class RevitUpdater
    {
    }
}
