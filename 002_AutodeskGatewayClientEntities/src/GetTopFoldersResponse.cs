/*
 * Receives the top folders directly as a Folder sequence, with no document wrapper; MarshalTarget
 * marks Folders as the body target.
 */
using System.Collections.Generic;
using Autodesk.Gateway.Client.Entities.Generic;
using Autodesk.Http;
using JsonApiSerializer.JsonApi;
using MarshalTarget = Autodesk.Http.Reflection.MarshalTargetAttribute;

namespace Autodesk.Gateway.Client.Entities
{
    public class GetTopFoldersResponse : RestResponse
    {
        [MarshalTarget]
        public IEnumerable<Folder> Folders { get; set; }
    }
}
