/*
 * Exception for failed administration calls, derived from FluentRestException. Constructors
 * without a status code report BadRequest, while the last constructor takes the real HTTP status,
 * as GetAccount's failure mapping uses it.
 */
using Autodesk.Http.Fluent.Implementation;
using System;
using System.Net;

namespace ParametersServiceDB.Administration
{
	[Serializable]
	public class AdministrationException : FluentRestException
    {
		public AdministrationException() : base(HttpStatusCode.BadRequest)
		{
		}

		public AdministrationException(string message) : base(HttpStatusCode.BadRequest, message)
		{
		}

		public AdministrationException(string message, Exception innerException) : base(HttpStatusCode.BadRequest, message, innerException)
		{
		}

		public AdministrationException(HttpStatusCode statusCode, string message, Exception innerException = null) : base(statusCode, message, innerException)
		{
		}
	}
}
