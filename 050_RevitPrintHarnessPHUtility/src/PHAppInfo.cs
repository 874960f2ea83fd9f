/*
 * Holds the fixed file names, core class name, launch argument and window message used by the
 * batch print controller and core, and builds per-user data paths from a version number set by the
 * caller. LogFileDirectory is resolved once and cached, and the historical data paths are built on
 * top of it, so VersionNumber must be assigned before any of them is first read.
 */
using System;
using System.Windows.Forms;
using System.IO;

namespace Revit.PrintHarness.PHUtility
{
    public static class PHAppInfo
    {
        private const string m_LaunchArgument = "684C29D0-60EA-459d-8829-88A312731A5A";
        private const string m_coreClassName =  "Revit.PrintHarness.PrintHarnessAPI";
        private const string m_logFileName = "BatchPrintLog.txt";
        private const string m_debugCoreLogFileName = "BatchPrintClientLog.txt";

        private const string m_controllerName = "BatchPrint";
        private const string m_controllerFileName = "BatchPrint.exe";
        private const string m_coreDllFileName = "BatchPrint.dll";
        private const string m_XMLFileName = "BatchPrint.xml";

        /// <summary>
        /// Null until LogFileDirectory is first read; after that the cached folder is returned even
        /// if VersionNumber changes.
        /// </summary>
        private static string m_logFileDirectory;

        private const string m_histSelectionData = "HistoricalSelection.dat";
        private const string m_histFailureData = "HistoricalFailureData.dat";
        private const string m_initialFileName = "BatchPrintInitial.rvt";

        private const string m_popDialogRuleFileName = "PopDialog.xml";

        /// <summary>
        /// The window message that runs a menu command; the controller posts it to start the core.
        /// </summary>
        public const int WM_COMMAND = 0x0111;

        public static string LaunchArgument
        {
            get { return m_LaunchArgument; }
        }

        public static string CoreClassName
        {
            get { return m_coreClassName; }
        }

        public static string  LogFileName
        {
            get { return m_logFileName; }
        }
        
        public static string DebugCoreLogFileName
        {
            get { return m_debugCoreLogFileName;}
        }
     
        public static string ControllerName
        {
            get { return m_controllerName; }
        }

        public static string ControllerFileName
        {
            get { return m_controllerFileName; }
        }

        public static string CoreDllFileName
        {
            get { return m_coreDllFileName; }
        }

        public static string XMLFileName
        {
            get { return m_XMLFileName; }
        }

        /// <summary>
        /// Log File Directory, for core & print harness, use same directory.
        /// </summary>
        public static string LogFileDirectory
        {
            get
            {
                if (null == m_logFileDirectory)
                {
                    // The folder sits under the roaming application-data folder; e.g. with
                    // VersionNumber "X" its name ends in "Batch Print for Revit X", and if
                    // VersionNumber is still null the name ends in a trailing space instead.
                    string folder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData)
                        + "\\Autodesk\\Batch Print for Revit " + VersionNumber;

                    if (!Directory.Exists(folder))
                    {
                        try
                        {
                            // CreateDirectory also creates missing parent folders; if it fails,
                            // the Windows Forms per-user application data path is used so log and
                            // data files still have a location.
                            Directory.CreateDirectory(folder);
                            m_logFileDirectory = folder;
                        }
                        catch (System.Exception)
                        {
                            m_logFileDirectory = Application.UserAppDataPath;
                        }
                    }
                    else
                    {
                        m_logFileDirectory = folder;
                    }
                }
                return m_logFileDirectory;
            }
        }

        public static string HistSelectionDataFullName
        {
            // The directory comes from LogFileDirectory, so reading this path may create that
            // folder on first use.
            get { return LogFileDirectory + "\\" + m_histSelectionData; }
        }

        public static string HistFailureDataFullName
        {
            get { return LogFileDirectory + "\\" + m_histFailureData; }
        }

        public static string InitialFileName
        {
            get { return m_initialFileName; }
        }

        /// <summary>
        /// Returns only the bare file name, not a full path; callers must combine it with a folder
        /// themselves.
        /// </summary>
        public static string PopDialogRulePath
        {
            get { return m_popDialogRuleFileName; }
        }

        /// <summary>
        /// Any caller can set it, but LogFileDirectory reads it only on its first evaluation.
        /// </summary>
        public static string VersionNumber { get; set; }
    }
}
