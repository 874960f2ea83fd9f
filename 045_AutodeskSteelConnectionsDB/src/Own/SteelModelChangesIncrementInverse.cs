namespace Autodesk.SteelConnectionsDB
{
    internal class SteelModelChangesIncrementInverse
    {
    }
}
