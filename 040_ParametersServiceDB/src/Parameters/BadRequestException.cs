/*
 * Bad-request exception that passes each constructor to ParametersException. Download.GetSchema
 * reports it as BadRequest, while Download.GetBindings reports it as NotFound.
 */
using System.Net;

namespace ParametersServiceDB.Parameters
{
    [System.Serializable()]
    public class BadRequestException : ParametersException
    {
        public BadRequestException() { }
        public BadRequestException(string message) : base(message) { }
        public BadRequestException(string message, System.Exception innerException) : base(message, innerException) { }
        public BadRequestException(HttpStatusCode statusCode, string message, System.Exception innerException = null) : base(statusCode, message, innerException) { }
    }
}
