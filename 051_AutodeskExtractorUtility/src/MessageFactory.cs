using System;
using System.Collections.Generic;

namespace Autodesk.ExtractorUtility
{
	/// <summary>
	/// The MessageFactory class is used to parse json string to
	/// Message object, vice versa.
	/// </summary>
	public static class MessageFactory
	{
	    /// <summary>
	    /// This property set the message sending role.
	    /// </summary>
	    public static int? ClientType { get; set; }

		/// <summary>
		/// Parse a json string to Message object
		/// </summary>
		/// <param name="json">the json string</param>
		/// <returns>the Message object</returns>
		public static Message FromJson(string json)
		{
			// json must be non-empty: Parse returns null for null or empty input, and the property
			// reads below would then throw. The wire form is a single-key object keyed by class
			// name, e.g. {"StatusReportMsg":{...}}.
			var command = JsonSerializer.Parse<Command>(json);
			// The checks run in this fixed order and the first non-null property wins, so any
			// later keys in the same object are ignored.
			if (command.SubmitJobMsg != null)
			{
				return command.SubmitJobMsg;
			}
			else if (command.StatusRequestMsg != null)
			{
				return command.StatusRequestMsg;
			}
			else if (command.StatusReportMsg != null)
			{
				return command.StatusReportMsg;
			}
			else if (command.StackTraceHashCodeStatusReportMsg != null)
			{
				return command.StackTraceHashCodeStatusReportMsg;
			}
			else if (command.ViewableIdMsg != null)
			{
				return command.ViewableIdMsg;
			}
            else if (command.Export2DTimeoutNotification != null)
            {
                return command.Export2DTimeoutNotification;
            }
            else if (command.Export2DFailedNotification != null)
            {
                return command.Export2DFailedNotification;
            }
            else if (command.DBTaskObjectIDsMsg != null)
            {
                return command.DBTaskObjectIDsMsg;
            }
			else if (command.ComplexFieldsStatusReportMsg != null)
			{
				return command.ComplexFieldsStatusReportMsg;
            }
            else if (command.AECDMStatusReportMsg != null)
            {
                return command.AECDMStatusReportMsg;
            }

            // An object with none of the known keys returns null.
            return null;
		}

		/// <summary>
		/// Stringify the Message object to a json string
		/// </summary>
		/// <param name="msg">the Message object</param>
		/// <returns>the key-value json string</returns>
		public static string ToJson(Message msg)
		{
			// A ClientType already on the message takes precedence; only a null one is filled from
			// the static default, and the message object is changed in place.
			if (msg.ClientType == null)
			{
				msg.ClientType = ClientType;
			}
			// The key is the runtime class name, so it must match a Command property name for
			// FromJson to read it back; renaming a message class breaks that round trip.
			var dict = new Dictionary<string, Message>
			{
				{ msg.GetType().Name, msg }
			};
			return JsonSerializer.Stringify(dict);
		}


        /// <summary>
        /// One property per message class, named exactly as the class, so the key written by ToJson
        /// fills the matching property and leaves the others null. A new message type needs a
        /// property here and a branch in FromJson.
        /// </summary>
        internal class Command
        {
            public SubmitJobMsg SubmitJobMsg { get; set; }
			public StatusRequestMsg StatusRequestMsg { get; set; }
			public StatusReportMsg StatusReportMsg { get; set; }
			public StackTraceHashCodeStatusReportMsg StackTraceHashCodeStatusReportMsg { get; set; }
			public ViewableIdMsg ViewableIdMsg { get; set; }
			public Export2DTimeoutNotification Export2DTimeoutNotification { get; set; }
            public Export2DFailedNotification Export2DFailedNotification { get; set; }
            public ComplexFieldsStatusReportMsg ComplexFieldsStatusReportMsg { get; set; }
            public DBTaskObjectIDsMsg DBTaskObjectIDsMsg { get; set; }
            public AECDMStatusReportMsg AECDMStatusReportMsg { get; set; }
        }

		/// <summary>
		/// Create an error StatusReportMsg
		/// </summary>
		/// <param name="message">the error message</param>
		/// <param name="errorCodes">the status code of the error</param>
		/// <returns>the error StatusReportMsg</returns>
		public static StatusReportMsg Error(string message, ErrorCodes errorCodes)
		{
			var props = new Dictionary<string, string>();

			// FileProps is an empty dictionary rather than null, so the string indexer works and
			// GetFieldsMessage returns "{}".
			return new StatusReportMsg{ErrorCode = errorCodes, Code = ConvertorStatus.ERROR, Message = message, Progress = -1, FileProps = props};
		}
		/// <summary>
		/// Create an error StatusReportMsg
		/// </summary>
		/// <param name="exception">the exception object</param>
		/// <param name="errorCodes">the status code of the exception</param>
		/// <returns>the error StatusReportMsg</returns>
		public static StatusReportMsg Error(Exception exception, ErrorCodes errorCodes)
		{
		    // StackTrace is null for an exception that was never thrown.
		    return new StatusReportMsg
		    {
		        ErrorCode = errorCodes, Code = ConvertorStatus.ERROR, Message = exception.Message, Progress = -1,
		        FileProps = new Dictionary<string, string>(), StackTrace = exception.StackTrace
		    };
		}
        /// <summary>
        /// Create an error StatusReportMsg with stack trace hashcode
        /// </summary>
        /// <param name="exception">the exception object</param>
        /// <param name="errorCodes">the status code of the exception</param>
        /// <returns>the error StatusReportMsg</returns>
        public static StackTraceHashCodeStatusReportMsg ErrorWithStackTraceHashCode(Exception exception, ErrorCodes errorCodes)
        {
            // Same fields as Error(Exception, ErrorCodes), plus StackTraceHashCode from
            // ExceptionExtensions.GetStackTraceHashCode.
            return new StackTraceHashCodeStatusReportMsg
            {
                ErrorCode = errorCodes,
                Code = ConvertorStatus.ERROR, Message = exception.Message, Progress = -1,
                FileProps = new Dictionary<string, string>(),
                StackTrace = exception.StackTrace,
                StackTraceHashCode = Autodesk.ExtractorUtility.ExceptionExtensions.GetStackTraceHashCode(exception)
            };
        }

		/// <summary>
		/// Create a StatusReportMsg with part complete status
		/// </summary>
		/// <param name="fileName">the completed part name</param>
		/// <param name="fileProperties">the file property of the completed part</param>
		/// <returns>the part complete StatusReportMsg</returns>
        public static StatusReportMsg PartComplete(string fileName, Dictionary<string, string> fileProperties)
        {
			// Code and Message both carry PART_COMPLETE. The caller's dictionary is stored by
			// reference, so later changes to it show up in this message.
			return new StatusReportMsg{Code = ConvertorStatus.PART_COMPLETE, Message = ConvertorStatus.PART_COMPLETE, Progress = -1, FilePath= fileName, FileProps = fileProperties};
        }

		/// <summary>
		/// Create a StatusReportMsg with complete status
		/// </summary>
		/// <returns>the complete StatusReportMsg</returns>
		public static StatusReportMsg Completed()
		{
			// FileProps is left null here, so GetFieldsMessage returns an empty string.
			return new StatusReportMsg{Code = ConvertorStatus.COMPLETED, Message = ConvertorStatus.COMPLETED, Progress = -1};
		}

		/// <summary>
		/// Create a StatusReportMsg with the closing model status
		/// </summary>
		/// <returns>the closing model StatusReportMsg</returns>
		public static StatusReportMsg ClosingModel()
		{
			return new StatusReportMsg{Code = ConvertorStatus.CLOSING_RVT, Message = ConvertorStatus.CLOSING_RVT, Progress = -1};
		}

    }//class MessageFactory

}//namespace Autodesk.ExtractorUtility
