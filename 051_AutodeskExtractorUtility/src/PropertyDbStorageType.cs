/*
 * Storage choices for the property database, with None as the zero default.
 */
namespace Autodesk.ExtractorUtility
{
    public enum PropertyDbStorageType
    {
        None = 0,
        Sqlite = 1,
        AIM = 2,
    }
}
