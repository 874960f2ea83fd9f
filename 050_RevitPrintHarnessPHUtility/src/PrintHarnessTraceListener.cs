using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace Revit.PrintHarness.PHUtility
{
    /// <summary>
    /// Writes the batch-print log (BatchPrintLog.txt in PHAppInfo.LogFileDirectory): each line
    /// stamped with the time and, when given, its LogCategory.
    /// </summary>
    public class PrintHarnessTraceListener : TraceListener
    {
        public const string StartLine = "==================== Batch Print started ====================";
        public const string EndLine = "==================== Batch Print ended ====================";

        private readonly string m_fileName;
        private StreamWriter m_writer;

        public PrintHarnessTraceListener(string fileName)
        {
            m_fileName = fileName;
        }

        public string FullLogFileName
        {
            // Resolved on each read, so a change to LogFileDirectory before Initialize changes
            // which file is opened.
            get { return Path.Combine(PHAppInfo.LogFileDirectory, m_fileName); }
        }

        /// <summary>Opens the log for appending; false when it cannot be opened.</summary>
        public bool Initialize()
        {
            try
            {
                // Opens in append mode, so earlier runs' lines are kept. AutoFlush writes each
                // line through to the file at once.
                m_writer = new StreamWriter(FullLogFileName, true) { AutoFlush = true };
                return true;
            }
            catch (Exception)
            {
                // On failure m_writer stays null, and every later Write and WriteLine is silently
                // dropped.
                return false;
            }
        }

        /// <summary>Logs the controller's version and the machine it runs on.</summary>
        public static void WriteEnviromentLog()
        {
            // GetEntryAssembly is null when the process was not started from a managed executable,
            // so this library's own assembly is used instead.
            Assembly entry = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
            Trace.WriteLine(string.Format("{0} {1}, version {2}", PHAppInfo.ControllerName, entry.GetName().Version, PHAppInfo.VersionNumber), LogCategory.Info);
            Trace.WriteLine(string.Format("OS: {0}, CLR: {1}, user: {2}", Environment.OSVersion, Environment.Version, Environment.UserName), LogCategory.Info);
        }

        /// <summary>Logs the job: design application, project, printer and the views in print order.</summary>
        public static void WriteRevitInfo(PrintHarnessList job)
        {
            Trace.WriteLine(string.Format("{0} ({1}, {2}): {3}", job.VersionName, job.VersionNumber, job.VersionBuild, job.RevitPath), LogCategory.Info);
            Trace.WriteLine("Project: " + job.ProjectName, LogCategory.Info);
            Trace.WriteLine("Printer: " + job.PrinterName, LogCategory.Info);
            foreach (ViewInfo view in job.Views)
            {
                Trace.WriteLine(string.Format("\t{0} ({1})", view.m_name, view.m_viewType), LogCategory.Info);
            }
        }

        public override void Write(string message)
        {
            if (m_writer != null)
            {
                m_writer.Write(message);
            }
        }

        public override void WriteLine(string message)
        {
            if (m_writer != null)
            {
                // Each line is prefixed with the local time as yyyy-MM-dd HH:mm:ss in 24-hour
                // form; Write adds no prefix.
                m_writer.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + message);
            }
        }

        public override void Write(string message, string category)
        {
            // The category goes first: a category "Info" and the message "Printing" give "Info:
            // Printing".
            Write(category + ": " + message);
        }

        public override void WriteLine(string message, string category)
        {
            WriteLine(category + ": " + message);
        }

        public override void Close()
        {
            if (m_writer != null)
            {
                m_writer.Dispose();
                // Nulling the writer makes later writes no-ops and makes a second Close harmless.
                m_writer = null;
            }
            base.Close();
        }
    }
}
