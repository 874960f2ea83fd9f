namespace Autodesk.SteelConnectionsDB
{
    internal class SteelDwgSettingsManager
    {
    }
}
