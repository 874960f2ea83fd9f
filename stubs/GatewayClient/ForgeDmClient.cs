// Stand-in for the data-management gateway client (Autodesk.Gateway.Client.Forge.IForgeDmClient):
// hubs, projects, folders, items and folder permissions. ForgeDmClient asks the local replacement of
// the services and reads its JSON:API answers into the response objects as the REST library does.
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Gateway.Client.Entities;
using Autodesk.Http;
using Autodesk.Revit.CloudServices;
using JsonApiSerializer.JsonApi;

namespace Autodesk.Gateway.Client
{
    public class CheckPermissionRequest : RestRequest
    {
        public string ProjectId { get; set; }
        public DocumentRoot<CheckPermissionAttributes> Document { get; set; }
    }

    public class CheckPermissionAttributes
    {
        public CheckPermissionExtension Extension { get; set; }
        public IEnumerable<Resource> Resources { get; set; }
    }

    public class CheckPermissionExtension
    {
        public PermissionCommandData ActionData { get; set; }
    }

    public class PermissionCommandData
    {
        public IEnumerable<string> RequiredActions { get; set; }
    }

    public class Resource
    {
        public string Id { get; set; }
        public string Type { get; set; }
    }
}

namespace Autodesk.Gateway.Client.Forge
{
    public interface IForgeDmClient
    {
        Task<GetHubsResponse> GetHubsAsync(GetHubsRequest request, CancellationToken cancellationToken);
        Task<GetProjectsResponse> GetProjectsAsync(GetProjectsRequest request, CancellationToken cancellationToken);
        Task<GetTopFoldersResponse> GetTopFoldersAsync(GetTopFoldersRequest request, CancellationToken cancellationToken);
        Task<GetFolderContentsResponse> GetFolderContentsAsync(GetFolderContentsRequest request, CancellationToken cancellationToken);
        Task<GetItemResponse> GetItemAsync(GetItemRequest request, CancellationToken cancellationToken);
        Task<CheckPermissionResponse> CheckPermissionsAsync(CheckPermissionRequest request, CancellationToken cancellationToken);
    }

    public class ForgeDmClient : IForgeDmClient
    {
        private readonly LocalCloudService m_service;

        public ForgeDmClient(LocalCloudService service) { m_service = service; }

        private Task<T> Ask<T>(string path, int? pageSize, string pageCursor, CancellationToken cancellationToken) where T : RestResponse, new() =>
            Task.Run(() =>
            {
                string body = m_service.Gateway(path, pageSize, pageCursor, out System.Net.HttpStatusCode status);
                return RestMarshaller.Read<T>(body, status);
            }, cancellationToken);

        public Task<GetHubsResponse> GetHubsAsync(GetHubsRequest request, CancellationToken cancellationToken) =>
            Ask<GetHubsResponse>("hubs", null, null, cancellationToken);

        public Task<GetProjectsResponse> GetProjectsAsync(GetProjectsRequest request, CancellationToken cancellationToken) =>
            Ask<GetProjectsResponse>($"hubs/{request.HubId}/projects", request.PageSize, request.PageCursor, cancellationToken);

        public Task<GetTopFoldersResponse> GetTopFoldersAsync(GetTopFoldersRequest request, CancellationToken cancellationToken) =>
            Ask<GetTopFoldersResponse>($"hubs/{request.HubId}/projects/{request.ProjectId}/topFolders", null, null, cancellationToken);

        public Task<GetFolderContentsResponse> GetFolderContentsAsync(GetFolderContentsRequest request, CancellationToken cancellationToken) =>
            Ask<GetFolderContentsResponse>($"projects/{request.ProjectId}/folders/{request.FolderUrn}/contents", request.PageSize, request.PageCursor, cancellationToken);

        public Task<GetItemResponse> GetItemAsync(GetItemRequest request, CancellationToken cancellationToken) =>
            Ask<GetItemResponse>($"projects/{request.ProjectId}/items/{request.ItemId}", null, null, cancellationToken);

        public Task<CheckPermissionResponse> CheckPermissionsAsync(CheckPermissionRequest request, CancellationToken cancellationToken) =>
            Task.Run(() =>
            {
                CheckPermissionAttributes attributes = request.Document.Data;
                string body = m_service.CheckPermission(request.ProjectId, attributes.Resources.Select(r => r.Id).ToList(), attributes.Extension.ActionData.RequiredActions.ToList());
                return RestMarshaller.Read<CheckPermissionResponse>(body, System.Net.HttpStatusCode.OK);
            }, cancellationToken);
    }
}
