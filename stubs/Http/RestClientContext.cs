// Stand-in for the internal REST library's call context (Autodesk.Http.RestClientContext): the request
// a REST call is made with.
namespace Autodesk.Http
{
    public class RestClientContext
    {
        public RestClientContext(RestRequest request) { RequestContext = new RequestContext { Request = request }; }
        public RequestContext RequestContext { get; }
    }

    public class RequestContext
    {
        public RestRequest Request { get; set; }
    }
}
