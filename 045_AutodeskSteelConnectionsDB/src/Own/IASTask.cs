namespace Autodesk.SteelConnectionsDB
{
    internal interface IASTask
    {
    }
}
