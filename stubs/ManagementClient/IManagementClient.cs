// Stand-in for the cloud management client (Autodesk.Management.Client.IManagementClient): projects
// and users. ManagementClient answers from the local replacement of the services; its user
// (entitlement) answer always refuses.
using System.Threading.Tasks;
using Autodesk.Management.Client.Entities.Projects;
using Autodesk.Management.Client.Entities.Users;
using Autodesk.Revit.CloudServices;

namespace Autodesk.Management.Client
{
    public interface IManagementClient
    {
        Task<GetAllProjectsResponse> GetAllProjectsAsync(GetAllProjectsRequest request);
        Task<GetProjectResponse> GetProjectAsync(GetProjectRequest request);
        Task<CreateProjectResponse> CreateProjectAsync(CreateProjectRequest request);
        Task<GetUserResponse> GetUserAsync(GetUserRequest request);
    }

    public class ManagementClient : IManagementClient
    {
        private readonly LocalCloudService m_service;

        public ManagementClient(LocalCloudService service) { m_service = service; }

        public Task<GetAllProjectsResponse> GetAllProjectsAsync(GetAllProjectsRequest request) =>
            Task.Run(() => new GetAllProjectsResponse { Projects = m_service.ManagementProjects() });

        public Task<GetProjectResponse> GetProjectAsync(GetProjectRequest request) =>
            Task.Run(() =>
            {
                Project project = m_service.ManagementProject(request.Id);
                return new GetProjectResponse { Project = project, StatusCode = project == null ? System.Net.HttpStatusCode.NotFound : System.Net.HttpStatusCode.OK };
            });

        public Task<CreateProjectResponse> CreateProjectAsync(CreateProjectRequest request) =>
            Task.Run(() => new CreateProjectResponse { Project = m_service.AddManagementProject(request.Project), StatusCode = System.Net.HttpStatusCode.Created });

        /// <summary>The entitlement stand-in: no user is ever entitled.</summary>
        public Task<GetUserResponse> GetUserAsync(GetUserRequest request) =>
            Task.FromResult(new GetUserResponse { IsAuthorized = false, IsAuthorizedWithSingleUserCloudModels = false });
    }
}
