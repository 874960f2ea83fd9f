/*
 * Subtype of ParametersException that ParametersClient returns for a 401 whose error body has a
 * developer message but no detail. Constructors without a status code default to BadRequest.
 */
using System;
using System.Net;

namespace ParametersServiceDB.Parameters
{
	[Serializable]
	public class UnauthenticatedException : ParametersException
	{
		public UnauthenticatedException()
		{
		}

		public UnauthenticatedException(string message) : base(message)
		{
		}

		public UnauthenticatedException(string message, Exception innerException) : base(message, innerException)
		{
		}

		public UnauthenticatedException(HttpStatusCode statusCode, string message, Exception innerException = null) :
			base(statusCode, message, innerException)
		{
		}
	}
}
