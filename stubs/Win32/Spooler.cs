// Stand-in for the print spooler (winspool) as the host's print manager and the batch-print tool
// use it: the default printer is the system's (PRINTER, else LPDEST, as for lp), and each printer's
// queue is a folder of job files (HOST_SPOOL_DIR, else host-spool-<user> in the temp folder) that
// every process of the user sees. A job holds its document name, user, submit time and status.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace WindowsStandIn
{
    public static class Spooler
    {
        public const uint JOB_STATUS_PRINTED = 0x80;
        public const uint JOB_STATUS_DELETED = 0x100;

        public class Job
        {
            public uint Id;
            public string Document;
            public string User;
            public DateTime Submitted;
            public uint Status;
            public uint Pages;
            public uint PagesPrinted;
        }

        public static string GetDefaultPrinter()
        {
            string printer = Environment.GetEnvironmentVariable("PRINTER");
            if (string.IsNullOrEmpty(printer))
                printer = Environment.GetEnvironmentVariable("LPDEST");
            return string.IsNullOrEmpty(printer) ? null : printer;
        }

        private static string QueueOf(string printer)
        {
            string folder = Environment.GetEnvironmentVariable("HOST_SPOOL_DIR");
            if (string.IsNullOrEmpty(folder))
                folder = Path.Combine(Path.GetTempPath(), "host-spool-" + Environment.UserName);
            folder = Path.Combine(folder, string.Join("_", printer.Split(Path.GetInvalidFileNameChars())));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>Queues a printed document of the given pages; returns its job id.</summary>
        public static uint AddJob(string printer, string document, uint pages)
        {
            string queue = QueueOf(printer);
            for (uint id = (uint)Directory.GetFiles(queue, "*.job").Length + 1; ; id++)
            {
                string file = Path.Combine(queue, id.ToString(CultureInfo.InvariantCulture) + ".job");
                try
                {
                    using (var stream = new FileStream(file, FileMode.CreateNew))
                    using (var writer = new StreamWriter(stream))
                    {
                        writer.WriteLine(document);
                        writer.WriteLine(Environment.UserName);
                        writer.WriteLine(DateTime.Now.ToString("o", CultureInfo.InvariantCulture));
                        writer.WriteLine(JOB_STATUS_PRINTED.ToString(CultureInfo.InvariantCulture));
                        writer.WriteLine(pages.ToString(CultureInfo.InvariantCulture));
                    }
                    return id;
                }
                catch (IOException) when (File.Exists(file))
                {
                }
            }
        }

        /// <summary>The jobs of the printer's queue, in job id order.</summary>
        public static List<Job> EnumJobs(string printer)
        {
            var jobs = new List<Job>();
            if (string.IsNullOrEmpty(printer))
                return jobs;
            foreach (string file in Directory.GetFiles(QueueOf(printer), "*.job"))
            {
                string[] lines = File.ReadAllLines(file);
                if (lines.Length < 5)
                    continue;
                uint pages = uint.Parse(lines[4], CultureInfo.InvariantCulture);
                uint status = uint.Parse(lines[3], CultureInfo.InvariantCulture);
                jobs.Add(new Job
                {
                    Id = uint.Parse(Path.GetFileNameWithoutExtension(file), CultureInfo.InvariantCulture),
                    Document = lines[0],
                    User = lines[1],
                    Submitted = DateTime.Parse(lines[2], CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind),
                    Status = status,
                    Pages = pages,
                    PagesPrinted = (status & JOB_STATUS_PRINTED) != 0 ? pages : 0
                });
            }
            return jobs.OrderBy(j => j.Id).ToList();
        }

        /// <summary>Marks the job deleted; false when the printer has no such job.</summary>
        public static bool CancelJob(string printer, uint jobId)
        {
            string file = Path.Combine(QueueOf(printer), jobId.ToString(CultureInfo.InvariantCulture) + ".job");
            if (!File.Exists(file))
                return false;
            string[] lines = File.ReadAllLines(file);
            lines[3] = JOB_STATUS_DELETED.ToString(CultureInfo.InvariantCulture);
            File.WriteAllLines(file, lines);
            return true;
        }
    }
}
