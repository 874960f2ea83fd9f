/*
 * Receives the list of hubs as a JSON:API document; MarshalTarget marks Hubs as the target of the
 * marshalled body.
 */
using System.Collections.Generic;
using Autodesk.Gateway.Client.Entities.Generic;
using Autodesk.Http;
using MarshalTarget = Autodesk.Http.Reflection.MarshalTargetAttribute;

namespace Autodesk.Gateway.Client.Entities
{
    public class GetHubsResponse : RestResponse
    {
        [MarshalTarget]
        public JsonApiSerializer.JsonApi.DocumentRoot<IEnumerable<Hub>> Hubs { get; set; }
    }
}
