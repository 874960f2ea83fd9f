/*
 * Identifies a job lookup by lineage urn and project id; JobId is optional and starts null.
 */
using Autodesk.Http;
using Autodesk.Http.Reflection;
using Newtonsoft.Json;
using JsonApiSerializer.JsonApi;

namespace Autodesk.Gateway.Client.Entities
{
    public class GetJobRequest : RestRequest
    {
        public string LineageUrn { get; set; }
        public string ProjectId { get; set; }
        public string JobId { get; set; } = null;
    }
}
