/*
 * Offers blocking versions of ManagementClientWrapper's operations for callers that cannot await.
 * Each method starts an async call and reads Task.Result, which blocks the calling thread until
 * the service replies. A failure from the login step, the random debug check or the service call
 * therefore surfaces from Result as an AggregateException. Several methods reduce the answer to a
 * single value, such as a name, a version number or a model id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using Autodesk.Management.Client;
using Autodesk.Revit.CloudConfiguration;
using Autodesk.Revit.CloudWorksharing.Shared;
using Autodesk.Revit.DB.Collaborate;
using ModelsDataClient = Autodesk.C4R.Model.Client;

using IModelsDataClient = Autodesk.C4R.Model.Client.IModelsDataClient;

namespace Autodesk.Revit.CloudWorksharing.DocumentManagement.ManagementClientWrappers
{
    public class SynchronousManagementClientAccess : ISynchronousManagementClientAccess
    {
        private readonly ManagementClientWrapper _managementClientWrapper;

        public SynchronousManagementClientAccess(Revit.ApplicationServices.ControlledApplication application, ICloudWorksharingClientProvider<IManagementClient> managementClientProvider,
            ICloudWorksharingClientProvider<IModelsDataClient> modelsDataClientProvider, ICloudConfigurationProvider cloudConfigurationProvider)
        {
            _managementClientWrapper = new ManagementClientWrapper(application, cloudConfigurationProvider, managementClientProvider, modelsDataClientProvider);
        }

        /// <summary>
        /// Reports only whether any network interface is up, not whether the service can be
        /// reached.
        /// </summary>
        public bool IsNetworkAvailable()
        {
            return NetworkInterface.GetIsNetworkAvailable();
        }

        public bool HasModelAccess(string region, Guid projectId, Guid modelId)
        {
            // An empty project or model GUID returns false without sending any request.
            if (Guid.Empty == projectId || Guid.Empty == modelId)
            {
                return false;
            }

            var getModelTask = _managementClientWrapper.GetModelAsync(region, projectId, modelId);
            var model = getModelTask.Result;
            // GetModelAsync yields null for a NotFound response, and that null becomes false here.
            return model != null;
        }

        public IProject AddProject(string region, IProject project)
        {
            var addProjectTask = _managementClientWrapper.AddProjectAsync(region, project);
            return addProjectTask.Result;
        }

        public IEnumerable<IProject> GetProjects(string region)
        {
            var getProjectsTask = _managementClientWrapper.GetProjectsAsync(region);
            var result = getProjectsTask.Result;
            return result;
        }

        public IProject GetProject(string region, Guid projectId)
        {
            var getProjectTask = _managementClientWrapper.GetProjectAsync(region, projectId);
            var project = getProjectTask.Result;
            return project;
        }

        public int GetProjectVersion(string region, Guid projectId)
        {
            var getProjectTask = _managementClientWrapper.GetProjectAsync(region, projectId);
            var project = getProjectTask.Result;
            // Returns the integer form of ProjectVersion; GetStringFromProjectVersion turns it
            // back into a year string.
            return project.Version;
        }

        public Guid GetModelId(string region, Guid projectId, string modelName)
        {
            var getModelsTask = _managementClientWrapper.GetModelsAsync(region, projectId);
            var models = getModelsTask.Result;

            // The name comparison is exact and case-sensitive. The first match wins, and no match
            // returns Guid.Empty, the default Guid.
            var modelId = models.Where(m => m.Name == modelName)
                .Select(m => m.Id)
                .FirstOrDefault();
            return modelId;
        }

        public void GetHubIdAndProjectId(string region, Guid projectGUID, out string hubId, out string projectId)
        {
            hubId = "";
            projectId = "";
            var getProjectTask = _managementClientWrapper.GetProjectAsync(region, projectGUID);

            var project = getProjectTask.Result;

            // Only the first external service is used. If the project is null, both outputs end up
            // null rather than the empty strings set above, and a missing "hubId" key makes the
            // dictionary indexer throw KeyNotFoundException.
            projectId = project?.ExternalServices.FirstOrDefault()?.Id;
            hubId = project?.ExternalServices.FirstOrDefault()?.Data["hubId"]?.ToString();
        }

        public void GetProjectAndModelName(string region, Guid projectId, Guid modelId, out string projectName, out string modelName)
        {
            projectName = "";
            modelName = "";
            // Both requests start before either result is read, so they can run at the same time.
            // An unknown model leaves modelName empty.
            var getProjectTask = _managementClientWrapper.GetProjectAsync(region, projectId);
            var getModelTask = _managementClientWrapper.GetModelAsync(region, projectId, modelId);

            var project = getProjectTask.Result;
            projectName = project.Name;
            var model = getModelTask.Result;
            modelName = model?.Name ?? "";
        }

        public IEnumerable<IModel> GetModels(string region, Guid projectId)
        {
            var getModelsTask = _managementClientWrapper.GetModelsAsync(region, projectId);
            var models = getModelsTask.Result;

            return models;
        }

        public string GetProjectName(string region, Guid projectId)
        {
            var getProjectTask = _managementClientWrapper.GetProjectAsync(region, projectId);
            var project = getProjectTask.Result;
            return project.Name;
        }

        public string GetStringFromProjectVersion(int version)
        {
            return ManagementClientInterface.GetStringFromProjectVersion(version);
        }
    }
}
