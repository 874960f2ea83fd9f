namespace Autodesk.SteelConnectionsDB
{
    internal class PasteDbUtl
    {
    }
}
