// Stand-in for the internal REST library's request base (Autodesk.Http.RestRequest): the headers a
// request carries; each new request gets its own correlation id.
using System;
using System.Collections.Generic;

namespace Autodesk.Http
{
    public class RestRequest
    {
        public RestRequest()
        {
            Headers[HeaderNames.XAdsCorrelationId] = Guid.NewGuid().ToString();
        }

        public IDictionary<string, string> Headers { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
    }
}
