/*
 * Subtype of ParametersException that ParametersClient returns for a 404 failure. Constructors
 * without a status code fall through to the base's BadRequest default.
 */
using System;
using System.Net;

namespace ParametersServiceDB.Parameters
{
	[Serializable]
	public class ResourceNotFoundException : ParametersException
	{
		public ResourceNotFoundException()
		{
		}

		public ResourceNotFoundException(string message) : base(message)
		{
		}

		public ResourceNotFoundException(string message, Exception innerException) : base(message, innerException)
		{
		}

		public ResourceNotFoundException(HttpStatusCode statusCode, string message, Exception innerException = null) :
			base(statusCode, message, innerException)
		{
		}
	}
}
