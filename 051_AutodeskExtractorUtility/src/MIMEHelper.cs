using System;
using System.Collections.Generic;


namespace Autodesk.ExtractorUtility
{
    /// <summary>
    /// Helper class for getting the MIME type of a file extension
    /// </summary>
    public static class MIMEHelper
    {
        /// <summary>
        /// Keys are lower-case and include the leading dot; GetMIME lower-cases its argument to
        /// match.
        /// </summary>
        private static Dictionary<string,string> mMIMEMap;
        static MIMEHelper()
        {
            mMIMEMap = new Dictionary<string, string>();

            mMIMEMap.Add(".png", "application/image");
            mMIMEMap.Add(".dwg", "application/vnd.autodesk.autocad.dwg");
            mMIMEMap.Add(".ifc", "application/vnd.autodesk.cad");
            mMIMEMap.Add(".jpg", "application/image");
        }

        /// <summary>
        /// Get the mime string for a file
        /// </summary>
        /// <param name="fileExtension">File extension</param>
        /// <returns></returns>
        public static string GetMIME(string fileExtension)
        {
            var fileext = string.Empty;
            // Null or empty becomes the empty string, which is not a key and falls through to the
            // default.
            if (!string.IsNullOrEmpty(fileExtension))
            {
                fileext = fileExtension.ToLower();
            }
            if (mMIMEMap.ContainsKey(fileext))
            {
                return mMIMEMap[fileext];
            }
            // Returned for any unmapped extension, including one given without its dot, e.g.
            // "png".
            return "application/others";

        }

    }//class MIMEHelper
}//namespace Autodesk.ExtractorUtility
