using System;
using System.Collections.Generic;

namespace Autodesk.ExtractorUtility.Progress
{
    /// <summary>
    /// This class is used to send a ProgressUpdateMessage
    /// as a user facing message
    /// </summary>
    public class ProgressUpdateMessage : IProgressMessage
    {
        public Dictionary<string, string> GuidProgressMap { get; set; }

        /// <summary>
        /// Construct ProgressUpdateMessage object, callers will need to setup the GuidProgressMap
        /// </summary>
        public ProgressUpdateMessage()
        {
            GuidProgressMap = new Dictionary<string, string>();
        }

        /// <summary>
        /// Convert ProgressUpdateMessage to a single progress report file and
        /// serialize it to a string format.
        /// </summary>
        /// <returns>converted string</returns>
        public string GetMessage()
        {
            var message = "{";
            // counter reaches Count - 1 on the last entry, so no comma follows it. An empty map
            // gives {}.
            int numberOfEntries = GuidProgressMap.Count - 1;
            int counter = -1;
            foreach (var kvp in GuidProgressMap) {
                // Values are quoted as strings, e.g. a=50, b=100 gives {"a": "50", "b": "100"}.
                message += "\"" + kvp.Key + "\": \"" + kvp.Value + "\"";
                ++counter;
                if (counter != numberOfEntries) {
                    message += ", ";
                }
            }
            message += "}";

            return message;
        }

        /// <summary>
        /// Gets the title to be used for this progress update message
        /// </summary>
        /// <returns>The text to use as the title for the message</returns>
        public string GetTitle()
        {
            return "[[progress]]:";
        }

    }

}
