/*
 * Folder-based request that adds no fields of its own beyond FolderBasedRequest.
 */
using Autodesk.Gateway.Client.Entities.Generic;
using Autodesk.Http;
using Autodesk.Http.Reflection;

namespace Autodesk.Gateway.Client.Entities
{
    public class GetRelationToPlansFolderRequest : FolderBasedRequest
    {
    }
}
