/*
 * Defines the exception types for extraction failures, each carrying an ErrorCodes value in Code.
 * AbstractException supplies InternalError by default. Most subclasses override Code with a fixed
 * value, while ConversionException stores the code passed to its constructor.
 * RequiredServiceNotAvailableException can also be rebuilt from its message text alone, recovering
 * the service name.
 */
using System;

namespace Autodesk.ExtractorUtility
{
    public abstract class AbstractException : Exception
    {
        protected AbstractException(string message) : base(message)
        {
        }
        protected AbstractException(string message, Exception innerException) : base(message, innerException)
        {
        }

        public virtual ErrorCodes Code => ErrorCodes.InternalError;
    }

    public class ConversionException : AbstractException
    {
        public ConversionException(string message) : base(message)
        {
            Code = ErrorCodes.InternalError;
        }

        public ConversionException(string message, ErrorCodes errorCode) : base(message)
        {
            Code = errorCode;
        }

        public ConversionException(string message, Exception innerException) : base(message, innerException)
        {
            Code = ErrorCodes.InternalError;
        }

        public ConversionException(string message, Exception innerException, ErrorCodes errorCode) : base(message, innerException)
        {
            Code = errorCode;
        }

        /// <summary>
        /// Getter-only auto-property, so it can be assigned only in the constructors. Constructors
        /// that take no errorCode set InternalError.
        /// </summary>
        public override ErrorCodes Code { get; }
    }

    public class InvalidArgumentException : AbstractException
    {
        public InvalidArgumentException(string message) : base(message)
        {
        }

        public override ErrorCodes Code => ErrorCodes.InvalidArgument;
    }

    public class MissingRevitCoreEngineException : AbstractException
    {
        /// <summary>
        /// Set only by the DirectoryInfo constructor; the string constructor leaves it null.
        /// </summary>
        public System.IO.DirectoryInfo Path { get; private set; }

        public MissingRevitCoreEngineException(string message) : base(message)
        {
        }

        public MissingRevitCoreEngineException(System.IO.DirectoryInfo path) : base(
            "The specified RCE installation path doesn't exist" + (path == null ? "." : ": " + path.FullName))
        {
            Path = path;
        }

        public override ErrorCodes Code => ErrorCodes.MissingRevitCoreEngineError;
    }

    public class MissingSeedRVTFileException : AbstractException
    {
        public MissingSeedRVTFileException(string message) : base(message)
        {
        }

        /// <summary>
        /// The path appears only in the message; this class keeps no Path property.
        /// </summary>
        public MissingSeedRVTFileException(System.IO.FileInfo path) : base(
            "Seed RVT file cannot be found" + (path == null ? "." : ": " + path.FullName))
        {
        }

        public override ErrorCodes Code => ErrorCodes.MissingSeedRVTFileError;
    }

    public class RequiredServiceNotAvailableException : AbstractException
    {
        // IMPORTANT: This message CANNOT BE CHANGED, because it is being parsed!!
        private static string MessageTemplate =
            "The required service {0} is not available in this instance.";

        private static string UnknownService = "(unknown)";

        public RequiredServiceNotAvailableException(string serviceName)
            : base(string.Format(MessageTemplate, serviceName))
        {
            ServiceName = serviceName;
        }

        public string ServiceName { get; private set; }

        public override ErrorCodes Code => ErrorCodes.RequiredServiceNotAvailable;

        /// <summary>
        /// Turns the template into a pattern by putting (.*) in place of {0}. The match is not
        /// anchored, so surrounding text is allowed. For example, "The required service Storage is
        /// not available in this instance." yields ServiceName Storage, and text that does not
        /// match yields (unknown).
        /// </summary>
        public static RequiredServiceNotAvailableException FromMessage(string message)
        {
            var matches = System.Text.RegularExpressions.Regex.Match(message,
                MessageTemplate.Replace("{0}", "(.*)"), System.Text.RegularExpressions.RegexOptions.None, TimeSpan.FromMinutes(1));
            if (matches.Success && matches.Groups.Count > 1)
                return new RequiredServiceNotAvailableException(matches.Groups[1].Value);
            return new RequiredServiceNotAvailableException(UnknownService);
        }
    }
}
