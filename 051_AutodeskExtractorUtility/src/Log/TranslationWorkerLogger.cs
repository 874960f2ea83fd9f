using Autodesk.ExtractorUtility.Progress;
using System;

namespace Autodesk.ExtractorUtility.Log
{
    /// <summary>
    /// This class is a utility class that writes the data to console only. The data can be read
    /// at the StandardOutput of the corresponding process. To write the data to the log file,
    /// the log API must be used instead.
    /// </summary>
    public static class TranslationWorkerLogger
    {
        /// <summary>
        /// This method is used write some message to console.
        /// </summary>
        /// <param name="message">The message that need to be logged.</param>
        public static void WriteLog(string message)
        {
            // Null, empty or whitespace-only text throws ArgumentNullException.
            if (String.IsNullOrWhiteSpace(message))
            {
                throw new ArgumentNullException(nameof(message), "The message cannot be null, empty or contain only white-space characters");
            }

            Console.WriteLine(message);
        }


        /// <summary>
        /// This method is used to write ProgessMessage to console.
        /// </summary>
        /// <param name="message">The processmessage need to be logged the console</param>
        public static void WriteLog(IProgressMessage message)
        {
            if (message == null)
            {
                throw new ArgumentNullException(nameof(message), "The message must be set");
            }

            // Title and message are joined with no separator, e.g. [[progress]]:{"a": "50"}.
            Console.WriteLine( message.GetTitle() + message.GetMessage());

        }

        /// <summary>
        /// This method is used to write status report information to output.
        /// </summary>
        /// <param name="message">The process messge need to log to the console.</param>
        public static void WriteLog(StatusReportMsg message)
        {
            if (message == null)
            {
                throw new ArgumentNullException(nameof(message), "The message must be set");
            }

            var output = default(string);
            // This check must come before the base-class branch, because a
            // ComplexFieldsStatusReportMsg is also a StatusReportMsg; its ComplexFieldProps are
            // printed instead of FileProps.
            if (message is ComplexFieldsStatusReportMsg complexFieldsStatusReportMsg)
            {
                output = complexFieldsStatusReportMsg.BDPMessageType + complexFieldsStatusReportMsg.GetComplexFieldsMessage();
            }
            else
            {
                // A prefix of [[extractor-metrics]]: and FileProps {k: v} print
                // [[extractor-metrics]]:{"k":"v"}. With null FileProps only the prefix is printed,
                // which is an empty line when the prefix is empty.
                output = message.BDPMessageType + message.GetFieldsMessage();
            }

            Console.WriteLine(output);

        }

    }
}
