/*
 * Receives the matching jobs as a JSON:API document, with MarshalTarget marking Jobs as the body
 * target.
 */
using System.Collections.Generic;
using Autodesk.Http;
using Autodesk.Http.Reflection;
using Newtonsoft.Json;
using JsonApiSerializer.JsonApi;

namespace Autodesk.Gateway.Client.Entities
{
    public class GetJobResponse : RestResponse
    {
        [MarshalTarget]
        public DocumentRoot<IEnumerable<Job>> Jobs { get; set; }
    }
}
