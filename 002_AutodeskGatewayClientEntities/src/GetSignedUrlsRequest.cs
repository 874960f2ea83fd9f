/*
 * Requests signed URLs for a version's files by offset and limit, 600 by default. The host file is
 * included unless IncludeHost is cleared, and EncodedVersionId re-encodes VersionUrn on each read.
 */
using Autodesk.Http;
using System.Net;

namespace Autodesk.Gateway.Client.Entities
{
    public class GetSignedUrlsRequest : RestRequest
    {
        public string ProjectId { get; set; }
        public string VersionUrn { get; set; }

        public string EncodedVersionId => WebUtility.UrlEncode(VersionUrn);

        public int Offset { get; set; }

        public int Limit { get; set; } = 600;

        public bool IncludeHost { get; set; } = true;

        public PublishStatus PublishStatus { get; set; }
    }
}
