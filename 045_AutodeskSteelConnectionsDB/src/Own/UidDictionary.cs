namespace Autodesk.SteelConnectionsDB
{
    internal class UidDictionary
    {
    }
}
