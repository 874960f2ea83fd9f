/*
 * Declares delegate signatures for logging and for a Convertor's job-submission and status-request
 * events, plus internal thread states.
 */
namespace Autodesk.ExtractorUtility
{
    public delegate void LogTypeDelegate(string logInfo);
    public delegate void SubmitJobEvent(Convertor sender, SubmitJobMsg job);
    public delegate void StatusRequestEvent(Convertor sender, StatusRequestMsg request);

    internal enum ThreadStatus
    {
        /// <summary>
        /// Zero is the default, so an unassigned ThreadStatus field reads as Unstarted.
        /// </summary>
        Unstarted = 0,
        Running,
        StopByUser,
        StopByWatcher,
    }
}//namespace Autodesk.ExtractorUtility
