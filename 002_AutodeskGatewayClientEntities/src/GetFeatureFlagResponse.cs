/*
 * Carries a single result: whether the requested feature flag is enabled.
 */
using Autodesk.Http;
using Autodesk.Http.Reflection;
using Newtonsoft.Json;
using JsonApiSerializer.JsonApi;

namespace Autodesk.Gateway.Client.Entities
{
    public class GetFeatureFlagResponse : RestResponse
    {
        public bool IsEnabled { get; set; }
    }
}
