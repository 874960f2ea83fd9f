using System;


namespace Autodesk.ExtractorUtility.Progress
{
    /// <summary>
    /// This class is used to hold a message of a folder ready
    /// </summary>
    public class FolderReadyMessage : IProgressMessage
    {
        public string Path { get; set; }
        public bool SubFoldersReady { get; set; }

        /// <summary>
        /// Convert FolderReadyMessage to a progress report file and
        /// serialize it to a string format.
        /// </summary>
        /// <returns>converted string</returns>
        public string GetMessage()
        {
            // subfolders-ready is written as the quoted string "true" or "false", not as a JSON
            // boolean.
            var subfoldersReady = "false";
            if (SubFoldersReady) {
                subfoldersReady = "true";
            }
            var message = "{\"path\": \"" + Path + "\", \"subfolders-ready\": \"" + subfoldersReady + "\"}";

            // Path C:\a with SubFoldersReady true gives {"path": "C:\\a", "subfolders-ready":
            // "true"}.
            return message.Replace(@"\", @"\\");
        }

        /// <summary>
        /// Gets the title to be used for this message
        /// </summary>
        /// <returns>The text to use as the title for the message</returns>
        public string GetTitle()
        {
            return "[[new-folder-available]]:";
        }
    }

}
