/*
 * Requests a project's top folders, optionally only project files.
 */
using Autodesk.Gateway.Client.Entities.Generic;

namespace Autodesk.Gateway.Client.Entities
{
    public class GetTopFoldersRequest : HubProjectBasedRequest
    {
        public bool? ProjectFilesOnly { get; set; }
    }
}
