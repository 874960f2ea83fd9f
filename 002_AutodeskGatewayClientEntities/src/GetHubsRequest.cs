/*
 * Hub listing request that adds no parameters beyond RestRequest.
 */
using Autodesk.Gateway.Client.Entities.Generic;

namespace Autodesk.Gateway.Client.Entities
{
    public class GetHubsRequest : Http.RestRequest
    {
    }
}
