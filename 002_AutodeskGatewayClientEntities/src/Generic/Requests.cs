using Autodesk.Http;

namespace Autodesk.Gateway.Client.Entities.Generic
{
    public class HubBasedRequest : RestRequest
    {
        public string HubId { get; set; }
    }

    public class ProjectBasedRequest : RestRequest
    {
        public string ProjectId { get; set; }
    }

    public class HubProjectBasedRequest : RestRequest
    {
        public string HubId { get; set; }
        public string ProjectId { get; set; }
    }

    public class FolderBasedRequest : ProjectBasedRequest
    {
        public Urn FolderUrn { get; set; }
    }
}
