// Stand-in for the internal REST library's response base (Autodesk.Http.RestResponse): the status
// of the answer.
using System.Net;

namespace Autodesk.Http
{
    public class RestResponse
    {
        public HttpStatusCode StatusCode { get; set; } = HttpStatusCode.OK;
        public string ReasonPhrase { get; set; }
        public bool IsSuccessStatusCode => (int)StatusCode >= 200 && (int)StatusCode <= 299;
    }
}
