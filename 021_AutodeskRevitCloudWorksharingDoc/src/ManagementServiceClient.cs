using System;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.C4R.Model.Client.DataContracts;
using Autodesk.Http;
using Autodesk.Management.Client;
using Autodesk.Management.Client.Entities.Projects;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.CloudWorksharing.ModelEditingPermissions;
using Autodesk.Revit.CloudWorksharing.Shared;
using IModelsDataClient = Autodesk.C4R.Model.Client.IModelsDataClient;

namespace Autodesk.Revit.CloudWorksharing.DocumentManagement
{
    /// <summary>
    /// Asks the management and models services for one project or model of a region. A failed
    /// answer throws HttpResponseException with its status.
    /// </summary>
    public class ManagementServiceClient
    {
        private readonly ControlledApplication _application;
        private readonly ICloudWorksharingClientProvider<IManagementClient> _managementClientProvider;
        private readonly ICloudWorksharingClientProvider<IModelsDataClient> _modelsDataClientProvider;
        private readonly IModelEditingPermissionsService _modelEditingPermissionsService;

        public ManagementServiceClient(ControlledApplication application,
            ICloudWorksharingClientProvider<IManagementClient> managementClientProvider,
            ICloudWorksharingClientProvider<IModelsDataClient> modelsDataClientProvider,
            IModelEditingPermissionsService modelEditingPermissionsService)
        {
            _application = application;
            _managementClientProvider = managementClientProvider;
            _modelsDataClientProvider = modelsDataClientProvider;
            _modelEditingPermissionsService = modelEditingPermissionsService;
        }

        public async Task<Project> getProjectAsync(string region, Guid projectGuid)
        {
            // ConfigureAwait(false) resumes on any pool thread, so a caller blocking on this task
            // from the UI thread does not deadlock.
            var response = await _managementClientProvider.GetClient(region).GetProjectAsync(new GetProjectRequest { Id = projectGuid }).ConfigureAwait(false);
            // A failed status throws with that status instead of returning null; callers get a
            // project only on success.
            if (!response.IsSuccessStatusCode)
            {
                throw new HttpResponseException(response.StatusCode);
            }

            return response.Project;
        }

        public async Task<Model> getModelAsync(string region, Guid projectGuid, Guid modelGuid)
        {
            var request = new GetModelRequest { ProjectId = projectGuid, ModelId = modelGuid };
            // No cancellation token: the request runs until the service answers or fails.
            var response = await _modelsDataClientProvider.GetClient(region).GetModelAsync(request, CancellationToken.None).ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
            {
                throw new HttpResponseException(response.StatusCode);
            }

            return response.Model;
        }
    }
}
