using System;
using System.Diagnostics;
using Autodesk.Revit.DB;

namespace MivoVel
{
    /// <summary>
    /// The host's main window, as an owner for the add-in's own dialogs.
    /// </summary>
    public class RevitWndApplication
    {
        private RevitWndApplication(IntPtr mainWindowHandle)
        {
            MainWindowHandle = mainWindowHandle;
        }

        public IntPtr MainWindowHandle { get; }

        /// <summary>
        /// The main window of the host process that has the document open; null without a
        /// document.
        /// </summary>
        public static RevitWndApplication Get(Document document)
        {
            if (document == null)
                return null;
            using (Process process = Process.GetCurrentProcess())
                return new RevitWndApplication(process.MainWindowHandle);
        }
    }
}
