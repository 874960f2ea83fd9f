namespace Autodesk.SteelConnectionsDB
{
    internal class DependenciesUtils
    {
    }
}
