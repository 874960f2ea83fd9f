/*
 * Gathers fixed strings shared across the extractor: output file names, the client application's
 * identifiers and executable name, path-root prefixes and a token scope list. Each is a get-only
 * static property returning a literal, except ExtractorClientFullName, which is built from
 * ExtractorClientName.
 */
namespace Autodesk.ExtractorUtility
{
   public static class ExtractorConstants
    {

        public static string ObjectIdsJsonGz
        {
            get
            {
                return "objects_ids.json.gz";
            }
        }

        public static string BubbleName
        {
            get
            {
                return "bubble.json";
            }
        }

        public static string ClientApplicationGUID
        {
            get
            {
                return "19B90023-F4C9-40E8-A28C-F3BBF175FCAA";
            }
        }
        public static string ClientApplicationName
        {
            get
            {
                return "RevitExtractor";
            }
        }
        public static string ExtractorClientName
        {
            get
            {
                return "RevitExtractor_Client";
            }
        }
        public static string ExtractorClientFullName
        {
            get
            {
                // This is ExtractorClientName plus .exe, so changing the client name changes the
                // executable name too.
                return ExtractorClientName + ".exe";
            }
        }

        public static string ClientApplicationVendorID
        {
            get
            {
                return "jalranix";
            }
        }

        public static  string Autodesk
        {
            get
            {
                return "Autodesk";
            }
        }

        // path root
        public static string A360Path
        {
            get
            {
                return "A360://";
            }
        }

        public static string BIM360Path
        {
            get
            {
                return "BIM 360://";
            }
        }

        public static string ACCPath
        {
            get
            {
                return "AUTODESK DOCS://";
            }
        }
        /// <summary>
        /// Unlike the three path roots above it, this value has no :// ending.
        /// </summary>
        public static string OtherPath
        {
            get
            {
                return "Others";
            }
        }

        public static string AimTokenScope
        {
            get
            {
                // Scopes are separated by single spaces, the OAuth scope format, so a new scope is
                // added by appending it after a space.
                return "bucket:create bucket:update bucket:read data:read data:write data:create";
            }
        }
    }
}
