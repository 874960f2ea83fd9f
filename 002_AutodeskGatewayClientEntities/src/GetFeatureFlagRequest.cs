/*
 * Asks for one named feature flag with an optional default; MarshalHeader sends the user id and
 * testing kind id as request headers.
 */
using Autodesk.Http;
using Autodesk.Http.Reflection;

namespace Autodesk.Gateway.Client.Entities
{
    public class GetFeatureFlagRequest : RestRequest
    {
        public string FeatureFlagName { get; set; }
        public bool? DefaultResult { get; set; }

        [MarshalHeader(HeaderName = "x-ads-ctx-user")]
        public string UserId { get; set; }

        [MarshalHeader(HeaderName = "x-ads-ctx-test-kind-id")]
        public string LdTestingKindId { get; set; }
    }
}
