/*
 * Ways a package size can be expressed, from Unknown (0) to Estimated (5).
 */
namespace Autodesk.Revit.DB.ResultsBuilder.RemoteResults
{
    public enum PackageSizeType : int
    {
        Unknown = 0,
        Real = 1,
        Compressed = 2,
        RealForDownload = 3,
        CompressedForDownload = 4,
        Estimated = 5
    }
}
