/*
 * Exception for access-denied failures from the parameters client. It passes each constructor,
 * including the one taking an HTTP status code, to ParametersException, and Download.GetBindings
 * reports it as AccessDenied.
 */
using System.Net;

namespace ParametersServiceDB.Parameters
{
    [System.Serializable()]
    public class AccessDeniedException : ParametersException
    {
        public AccessDeniedException() { }
        public AccessDeniedException(string message) : base(message) { }
        public AccessDeniedException(string message, System.Exception innerException) : base(message, innerException) { }
        public AccessDeniedException(HttpStatusCode statusCode, string message, System.Exception innerException = null) : base(statusCode, message, innerException) { }
    }
}
