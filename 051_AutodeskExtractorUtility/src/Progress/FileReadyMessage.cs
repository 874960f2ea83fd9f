using System;
using System.Collections.Generic;

namespace Autodesk.ExtractorUtility.Progress
{
    /// <summary>
    /// This class is used to hold a message of a files ready
    /// </summary>
    public class FileReadyMessage : IProgressMessage
    {
        /// <summary>
        /// Files that are ready for viewing
        /// </summary>
        public List<string> Files { get; set; }

        /// <summary>
        /// Construct FileReadyMessage object, callers will need to setup the files property
        /// </summary>
        public FileReadyMessage()
        {
            Files = new List<string>();
        }

        /// <summary>
        /// Convert FileReadyMessage to a number of progress report files and
        /// serialize them to a stirng format.
        /// </summary>
        /// <returns>converted string</returns>
        public string GetMessage()
        {
            // The array is built by hand: Files a and b give ["a", "b"], and an empty list gives
            // [].
            var message = "[";
            int numberOfFiles = Files.Count;
            for (int i = 0; i < numberOfFiles; ++i)
            {
                message += "\"" + Files[i] + "\"";
                if (i != numberOfFiles - 1)
                {
                    message += ", ";
                }
            }
            message += "]";

            // Backslashes are doubled after assembly, so C:\out\f.svf is written as
            // C:\\out\\f.svf.
            return message.Replace(@"\", @"\\");
        }

        /// <summary>
        /// Gets the title to be used for this message
        /// </summary>
        /// <returns>The text to use as the title for the message</returns>
        public string GetTitle()
        {
            // Fixed title; TranslationWorkerLogger writes it directly before the array text.
            return "[[new-files-available]]:";
        }
    }

}
