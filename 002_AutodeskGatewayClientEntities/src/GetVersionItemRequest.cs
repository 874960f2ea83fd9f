/*
 * Requests a project's version by Urn; EncodedVersionId URL-encodes the Urn's string form each
 * time it is read.
 */
using Autodesk.Gateway.Client.Entities.Generic;
using Autodesk.Extensions;
using System.Net;

namespace Autodesk.Gateway.Client.Entities
{
    public class GetVersionItemRequest : ProjectBasedRequest
    {
        public Urn VersionId { get; set; }

        public string EncodedVersionId => WebUtility.UrlEncode(VersionId.ToString());
    }
}
