/*
 * Requests one project item by Urn, optionally with its path in the project.
 */
using Autodesk.Gateway.Client.Entities.Generic;
using Autodesk.Extensions;

namespace Autodesk.Gateway.Client.Entities
{
    public class GetItemRequest : ProjectBasedRequest
    {
        public Urn ItemId { get; set; }
        public bool? IncludePathInProject { get; set; }
    }
}
