using Newtonsoft.Json.Linq;

namespace Autodesk.ExtractorUtility.Progress
{
    /// <summary>
    /// This class contains the data used to send and receive progress messages.  It will be serialized
    /// to JSON.
    /// </summary>
    public class ProgressReportMessage
    {
        public string Message { get; set; }
        public string Title { get; set; }
	};

    /// <summary>
    /// This class is used to report the progress.  
    /// </summary>
    public static class ProgressReporter
    {
        /// <summary>
        /// Delegate for handling progress messages.
        /// </summary>
        /// <param name="statusMessage"></param>
        public delegate void ProcessReportedDelegate(string statusMessage);

        /// <summary>
        /// Raised with the serialized progress report message
        /// </summary>
        public static event ProcessReportedDelegate ProgressReported;

        /// <summary>
        /// IProgressMessage titles already carry the brackets and colon, so they are passed with
        /// formatTitle false.
        /// </summary>
        public static void ReportMessage(IProgressMessage progressMessage)
        {
            if (progressMessage == null)
            {
                throw new System.ArgumentNullException(nameof(progressMessage));
            }
            ReportMessage(progressMessage.GetTitle(), progressMessage.GetMessage(), false);
        }
        public static void ReportMessage(string title, JToken message)
        {
            // A bare string or number is wrapped in a one-element array, e.g. "done" becomes
            // ["done"]; objects and arrays pass unchanged.
            var jMessageString = message as JValue;
            if (jMessageString != null)
            {
                message = new JArray { jMessageString };
            }

            // Compact JSON; the title is wrapped, so "progress" becomes "[[progress]]:".
            ReportMessage(title, message.ToString(Newtonsoft.Json.Formatting.None), true);
        }

        private static void ReportMessage(string title, string message, bool formatTitle)
        {
            var progressMessage = new ProgressReportMessage
            {
                Title = formatTitle ? FormatTitle(title) : title,
                Message = message,
            };
            // Message holds JSON text as a plain string, so it is escaped again inside this
            // envelope.
            string jsonMessage = JsonSerializer.Stringify(progressMessage);
            // With no subscribers the report is dropped.
            ProgressReported?.Invoke(jsonMessage);
        }

        private static string FormatTitle(string title)
        {
            return "[[" + title + "]]:";
        }

    }


}
