using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace Revit.PrintHarness.PHUtility
{
    /// <summary>
    /// Print spooler and process helpers shared by the picker, the core and the controller.
    /// </summary>
    public static class PrintUtility
    {
        public enum JobStatus
        {
            /// <summary>No spooler job is known for the view.</summary>
            JOB_UNKOWN = -1
        }

        /// <summary>The system's default printer, or null when there is none.</summary>
        public static string GetDefaultPrinterName()
        {
            return WindowsStandIn.Spooler.GetDefaultPrinter();
        }

        /// <summary>The id of the process that started the given one; throws when the process is gone.</summary>
        public static int GetParentProcessId(int processId)
        {
            return WindowsStandIn.Processes.GetParentProcessId(processId);
        }

        /// <summary>The process's name as the system gives it: its program's file name without extension.</summary>
        public static string GetProcessName(Process process)
        {
            return WindowsStandIn.Processes.GetProcessName(process.Id);
        }

        /// <summary>
        /// The name shortened with an ellipsis so that it fits the width of the size given.
        /// </summary>
        public static string CompactNameWithEllipsis(string name, Size size, Font font, TextFormatFlags flags)
        {
            if (string.IsNullOrEmpty(name) || TextRenderer.MeasureText(name, font, Size.Empty, flags).Width <= size.Width)
            {
                return name;
            }
            const string ellipsis = "...";
            for (int length = name.Length - 1; length > 0; length--)
            {
                string compact = name.Substring(0, length) + ellipsis;
                if (TextRenderer.MeasureText(compact, font, Size.Empty, flags).Width <= size.Width)
                {
                    return compact;
                }
            }
            return ellipsis;
        }

        /// <summary>The jobs in the printer's queue.</summary>
        public static List<JOB_INFO_1> EnumJobsFromPrinter(string printerName)
        {
            List<JOB_INFO_1> jobs = new List<JOB_INFO_1>();
            foreach (WindowsStandIn.Spooler.Job job in WindowsStandIn.Spooler.EnumJobs(printerName))
            {
                jobs.Add(new JOB_INFO_1
                {
                    JobId = job.Id,
                    PrinterName = printerName,
                    MachineName = Environment.MachineName,
                    UserName = job.User,
                    Document = job.Document,
                    Status = job.Status,
                    TotalPages = job.Pages,
                    PagesPrinted = job.PagesPrinted,
                    Submitted = job.Submitted
                });
            }
            return jobs;
        }

        /// <summary>
        /// Finds the newest job of the user whose document name holds docName and that was
        /// submitted after the time given.
        /// </summary>
        public static bool GetJobsFromPrinter(string printerName, string docName, string userName, DateTime submittedAfter, out JOB_INFO_1 jobInfo)
        {
            jobInfo = new JOB_INFO_1();
            bool found = false;
            foreach (JOB_INFO_1 job in EnumJobsFromPrinter(printerName))
            {
                if (job.Submitted > submittedAfter
                    && string.Equals(job.UserName, userName, StringComparison.OrdinalIgnoreCase)
                    && job.Document != null && job.Document.IndexOf(docName, StringComparison.OrdinalIgnoreCase) >= 0
                    && (!found || job.Submitted >= jobInfo.Submitted))
                {
                    jobInfo = job;
                    found = true;
                }
            }
            return found;
        }

        /// <summary>The submit time of the printer's newest job, DateTime.MinValue when the queue is empty.</summary>
        public static DateTime FindMaximalSubmitTime(string printerName)
        {
            DateTime latest = DateTime.MinValue;
            foreach (JOB_INFO_1 job in EnumJobsFromPrinter(printerName))
            {
                if (job.Submitted > latest)
                {
                    latest = job.Submitted;
                }
            }
            return latest;
        }

        public static bool CancelPrintJob(string printerName, uint jobId)
        {
            return WindowsStandIn.Spooler.CancelJob(printerName, jobId);
        }
    }
}
