/*
 * Keeps one process-wide debug switch for the client, off by default.
 */
namespace Autodesk.ExtractorUtility
{
    public static class DebugConfig
    {
        static DebugConfig()
        {
            DebugClient = false;
        }

        public static bool DebugClient { get; set; }
    }
}
