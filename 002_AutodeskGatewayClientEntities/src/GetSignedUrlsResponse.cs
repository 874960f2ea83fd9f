/*
 * Holds the host file's signed URL details, omitted from JSON when null, and the paged list of
 * linked files.
 */
using Autodesk.Http;
using Newtonsoft.Json;
using MarshalTarget = Autodesk.Http.Reflection.MarshalTargetAttribute;

namespace Autodesk.Gateway.Client.Entities
{
    public class GetSignedUrlsResponse : RestResponse
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public FileInfo HostFile { get; set; }

        public LinkedFilesInfo LinkedFiles { get; set; }
    }
}
