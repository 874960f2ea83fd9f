/*
 * Reports a folder id and whether that folder is a plans folder or lies beneath one.
 */
using Autodesk.Http;
using Autodesk.Http.Reflection;

namespace Autodesk.Gateway.Client.Entities
{
    public class GetRelationToPlansFolderResponse : RestResponse
    {
        public string FolderId { get; set; }
        public bool IsPlansFolderOrDescendantOf { get; set; }
    }
}
