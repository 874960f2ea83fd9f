/*
 * Holds string constants that name message types, such as the prefix for extractor metrics.
 */
namespace Autodesk.ExtractorUtility
{
    public static class MessageType
    {
        public const string None = "";
        public const string EXTRACTORMETRIC = "[[extractor-metrics]]:";
        public const string VIEWABLEID = "viewable id";
    }
}
