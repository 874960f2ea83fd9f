namespace Autodesk.SteelConnectionsDB
{
    internal class FamilyDescriptor
    {
    }
}
