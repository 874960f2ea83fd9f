/*
 * Base exception for failed parameters calls and their more specific subtypes. Constructors
 * without a status code report BadRequest; ParametersClient's failure translator uses the one that
 * takes the real status.
 */
using Autodesk.Http.Fluent.Implementation;
using System;
using System.Net;

namespace ParametersServiceDB.Parameters
{
	[Serializable]
	public class ParametersException : FluentRestException
	{
		public ParametersException() : base(HttpStatusCode.BadRequest)
		{
		}

		public ParametersException(string message) : base(HttpStatusCode.BadRequest, message)
		{
		}

		public ParametersException(string message, Exception innerException) : base(
			HttpStatusCode.BadRequest, message, innerException)
		{
		}

		public ParametersException(HttpStatusCode statusCode, string message, Exception innerException = null) : base(
			statusCode, message, innerException)
		{
		}
	}
}
