namespace Autodesk.SteelConnectionsDB
{
    internal enum eAuditCheckResult
    {
    }
}
