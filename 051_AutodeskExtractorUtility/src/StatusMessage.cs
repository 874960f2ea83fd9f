/*
 * Declares the delegate signatures for progress text, completed parts and status changes. Also
 * holds the status strings that StatusReportMsg.Code carries.
 */
using System.Collections.Generic;
using Autodesk.ExtractorUtility.Progress;

namespace Autodesk.ExtractorUtility
{
    #region delegate

    public delegate void ReportProgressDelegate(string message);
    public delegate void PartCompleteDelegate(string path, Dictionary<string, string> fileProps);
    public delegate void PartStatusChanged(StatusReportMsg msg);

    #endregion

    #region StatusMessage

    /// <summary>
    /// MessageFactory puts these strings in both Code and Message; for example, Completed() sets
    /// both to COMPLETED.
    /// </summary>
    public static class ConvertorStatus
    {
        public const string READY = "READY";
        public const string STARTED = "STARTED";
        public const string WORKING = "WORKING";
        public const string CLOSING_RVT = "CLOSING_RVT";
        public const string COMPLETED = "COMPLETED";
        public const string ERROR = "ERROR";
        public const string PART_COMPLETE = "PART_COMPLETE";
        public const string TIMEOUT = "TIMEOUT";
    }

    #endregion
}
