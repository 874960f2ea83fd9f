using System;
using System.Collections.Generic;

namespace Autodesk.ExtractorUtility
{
    /// <summary>
    /// An input file of a job with its parameters.
    /// </summary>
    public class InputFile
    {
        public InputFile()
        {
            // Parameters starts empty so callers can add entries without a null check.
            Parameters = new Dictionary<string, object>();
        }

        public string Path { get; set; }

        public Dictionary<string, object> Parameters { get; set; }
    }

    /// <summary>
    /// Base class of all the messages.
    /// </summary>
    public class Message
    {
        /// <summary>
        /// Null means not set; MessageFactory.ToJson fills it from MessageFactory.ClientType before
        /// sending.
        /// </summary>
        public int? ClientType { get; set; }
    }

    /// <summary>
    /// Message to submit a job.
    /// </summary>
    public class SubmitJobMsg : Message
    {
        public SubmitJobMsg()
        {
            // Both collections start empty so a job built in code can be filled without null
            // checks.
            Parameters = new Dictionary<string, object>();
            Inputs = new List<InputFile>();
        }

        public Dictionary<string, object> Parameters { get; set; }

        public List<InputFile> Inputs { get; set; }

        public string Output { get; set; }

        public string OutputRoot { get; set; }

        public string IndexJsonFile { get; set; }

        public string RCEPath { get; set; }

        public string LogPath { get; set; }
    }

    /// <summary>
    /// Message that maps view unique ids to element unique ids.
    /// </summary>
    public class ViewableIdMsg : Message
    {
        private Dictionary<string, List<string>> viewUniqueIdElemUniqueIdsMap = new Dictionary<string, List<string>>();

        public Dictionary<string, List<string>> ViewUniqueIdElemUniqueIdsMap
        {
            get
            {
                return viewUniqueIdElemUniqueIdsMap;
            }
            set
            {
                // The setter rejects null, so the map is never null.
                viewUniqueIdElemUniqueIdsMap = value ?? throw new ArgumentNullException(nameof(value));
            }
        }
    }

    /// <summary>
    /// Carries no data beyond ClientType; the class name, written as the JSON key, is the whole
    /// notification.
    /// </summary>
    public class Export2DTimeoutNotification : Message
    {
    }

    public class Export2DFailedNotification : Message
    {
    }

    public class DBTaskObjectIDsMsg : Message
    {
        public DBTaskObjectIDsMsg()
        {
            ready = false;
        }

        public DBTaskObjectIDsMsg(bool ready)
        {
            this.ready = ready;
        }

        /// <summary>
        /// The lower-case name is the JSON property name, so renaming it changes the wire format.
        /// </summary>
        public bool ready { get; set; }
    }

    public class StatusRequestMsg : Message
    {
    }

    /// <summary>
    /// Message to report the status of a job.
    /// </summary>
    public class StatusReportMsg : Message
    {
        /// <summary>
        /// Defaults are Progress -1, ErrorCode OK, IsCollecToBDP false and an empty BDPMessageType.
        /// FileProps has no default and may be null.
        /// </summary>
        public StatusReportMsg()
        {
            this.Progress = -1;
            ErrorCode = ErrorCodes.OK;
            IsCollecToBDP = false;
            BDPMessageType = "";
        }

        public string Code { get; set; }

        public ErrorCodes ErrorCode { get; set; }

        public string Message { get; set; }

        public string StackTrace { get; set; }

        /// <summary>
        /// -1 is the value set by the constructor and by every MessageFactory method.
        /// </summary>
        public int Progress { get; set; }

        public string FilePath { get; set; }

        public Dictionary<string, string> FileProps { get; set; }

        /// <summary>
        /// Returns null for an absent key. FileProps must be non-null, because ContainsKey is
        /// called on it.
        /// </summary>
        public string this[string property]
        {
            get
            {
                if (FileProps.ContainsKey(property))
                {
                    return FileProps[property];
                }
                return null;
            }
        }

        public bool IsCollecToBDP { get; set; }

        /// <summary>
        /// TranslationWorkerLogger.WriteLog prints this value directly before the fields JSON; an
        /// empty value prints the JSON alone.
        /// </summary>
        public string BDPMessageType { get; set; }

        /// <summary>
        /// Serialize the file properties to a json string
        /// </summary>
        /// <returns>the json string, or an empty string if there are no file properties</returns>
        public string GetFieldsMessage()
        {
            // An empty dictionary still yields "{}".
            if (FileProps != null)
            {
                return JsonSerializer.Stringify(FileProps);
            }
            return string.Empty;
        }
    }

    public class StackTraceHashCodeStatusReportMsg : StatusReportMsg
    {
        /// <summary>
        /// Stays -1 unless set; ErrorWithStackTraceHashCode always sets it.
        /// </summary>
        public int StackTraceHashCode { get; set; } = -1;
    }

    public class ComplexFieldsStatusReportMsg : StatusReportMsg
    {
        public Dictionary<string, object> ComplexFieldProps { get; set; }

        /// <summary>
        /// Serialize the complex field properties to a json string
        /// </summary>
        /// <returns>the json string, or an empty string if there are no complex field properties</returns>
        public string GetComplexFieldsMessage()
        {
            if (ComplexFieldProps != null)
            {
                return JsonSerializer.Stringify(ComplexFieldProps);
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Not a StatusReportMsg: it has its own Message and LogLevel and no Code or Progress, so
    /// WriteLog(StatusReportMsg) does not accept it.
    /// </summary>
    public class AECDMStatusReportMsg : Message
    {
        public string Message { get; set; }

        public AECDMLogLevel LogLevel { get; set; }
    }

    /// <summary>
    /// Newtonsoft.Json writes enums as these numbers by default, so keep the values when
    /// reordering.
    /// </summary>
    public enum AECDMLogLevel
    {
        Trace = 0,
        Debug = 1,
        Info = 2,
        Warn = 3,
        Error = 4,
        Fatal = 5,
        System = 6,
    }
}//namespace Autodesk.ExtractorUtility
