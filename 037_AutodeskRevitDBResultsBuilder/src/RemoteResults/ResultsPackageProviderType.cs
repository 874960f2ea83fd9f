/*
 * Package provider kinds: Static (0) or Queryable (1).
 */
namespace Autodesk.Revit.DB.ResultsBuilder.RemoteResults
{
    public enum ResultsPackageProviderType : int
    {
        Static = 0,
        Queryable
    }
}
