// Stand-in for the internal REST library's exception for a failed answer
// (Autodesk.Http.HttpResponseException): carries the response with its status code.
using System;
using System.Net;
using System.Net.Http;

namespace Autodesk.Http
{
    public class HttpResponseException : Exception
    {
        public HttpResponseException(HttpStatusCode statusCode)
            : this(new HttpResponseMessage(statusCode))
        {
        }

        public HttpResponseException(HttpResponseMessage response)
            : base("The request failed with status " + (int)response.StatusCode + " (" + response.StatusCode + ").")
        {
            Response = response;
        }

        public HttpResponseMessage Response { get; }
    }
}
