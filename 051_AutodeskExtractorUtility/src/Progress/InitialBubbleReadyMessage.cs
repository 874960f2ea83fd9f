using System;

namespace Autodesk.ExtractorUtility.Progress
{
    /// <summary>
    /// This class is used to trigger the folder navigation tile generation.
    /// </summary>
    public class InitialBubbleReadyMessage : IProgressMessage
    {
        /// <summary>
        /// The lower-case name is the JSON key GetMessage writes, so renaming it changes the
        /// output.
        /// </summary>
        public string path { get; set; }

        /// <summary>
        /// Serialize this message to a json string.
        /// </summary>
        /// <returns>converted string</returns>
        public string GetMessage()
        {

            // Unlike the hand-built messages, escaping here is done by Newtonsoft.Json.
            return JsonSerializer.Stringify(this);
        }

        /// <summary>
        /// Gets the title to be used for this message
        /// </summary>
        /// <returns>The text to use as the title for the message</returns>
        public string GetTitle()
        {
            return "[[initial-bubble-ready]]:";
        }
    }

}
