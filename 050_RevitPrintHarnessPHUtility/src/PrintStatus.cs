using System;

namespace Revit.PrintHarness.PHUtility
{
    /// <summary>
    /// State of one view in the batch, as flags that can combine (e.g. Paused | Printing). The
    /// controller's spooler check names some states differently: Done is Printed, Preparing is
    /// Spooling, PaperOut is Paperout, Failed and Cancelled are Error. A view starts Skipped
    /// (not yet handed out), which the spooler check leaves alone under its name RvtCrashed.
    /// </summary>
    [Flags]
    public enum ItemStatus
    {
        None = 0,
        Skipped = 0x1,
        Spooling = 0x2,
        Queue = 0x4,
        Processing = 0x8,
        Printing = 0x10,
        Printed = 0x20,
        Paused = 0x40,
        Paperout = 0x80,
        Offline = 0x100,
        Deleting = 0x200,
        Deleted = 0x400,
        Error = 0x800,

        Done = Printed,
        Preparing = Spooling,
        PaperOut = Paperout,
        Failed = Error,
        Cancelled = Error,
        RvtCrashed = Skipped
    }

    /// <summary>
    /// Why a view ended in Error.
    /// </summary>
    public enum ExtraErrorInfo
    {
        NoError = 0,
        PrintStatus_INTERNAL_ERROR,
        PrintStatus_EXCEPTION,
        PrintStatus_LOW_RESOURCES,
        PrintStatus_PRINTER_ERROR,
        PrintStatus_BAD_VIEW,
        ViewIDInvalid,
        SkipFrequentlyCrashViewAutomatically,
        ErrorWhenCommunicationWithCoreUnkown,
        ErrorWhenCommunicationWithCoreCrashed
    }

    /// <summary>
    /// The spooler's job status bits (JOB_INFO_1.Status).
    /// </summary>
    [Flags]
    public enum PrintJobStatus
    {
        JOB_STATUS_PAUSED = 0x1,
        JOB_STATUS_ERROR = 0x2,
        JOB_STATUS_DELETING = 0x4,
        JOB_STATUS_SPOOLING = 0x8,
        JOB_STATUS_PRINTING = 0x10,
        JOB_STATUS_OFFLINE = 0x20,
        JOB_STATUS_PAPEROUT = 0x40,
        JOB_STATUS_PRINTED = 0x80,
        JOB_STATUS_DELETED = 0x100
    }

    /// <summary>
    /// One job of a printer's queue, as the spooler lists it.
    /// </summary>
    public struct JOB_INFO_1
    {
        public uint JobId;
        public string PrinterName;
        public string MachineName;
        public string UserName;
        public string Document;
        public string Datatype;
        public string StatusText;
        public uint Status;
        public uint Priority;
        public uint Position;
        public uint TotalPages;
        public uint PagesPrinted;
        public DateTime Submitted;
    }

    /// <summary>
    /// Categories of the lines written to the batch-print log (Trace.WriteLine(text, category)).
    /// </summary>
    public static class LogCategory
    {
        public const string Info = "Info";
        public const string Warning = "Warning";
        public const string Error = "Error";
    }
}
