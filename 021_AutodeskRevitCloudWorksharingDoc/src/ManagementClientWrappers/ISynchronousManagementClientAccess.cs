using System;
using System.Collections.Generic;
using Autodesk.Revit.DB.Collaborate;

namespace Autodesk.Revit.CloudWorksharing.DocumentManagement
{
    /// <summary>
    /// Blocking access to the cloud management service: projects and models.
    /// </summary>
    public interface ISynchronousManagementClientAccess
    {
        /// <summary>
        /// Each call blocks until the service answers, so none should run on a thread that must
        /// stay responsive.
        /// </summary>
        bool IsNetworkAvailable();
        bool HasModelAccess(string region, Guid projectId, Guid modelId);
        IProject AddProject(string region, IProject project);
        IEnumerable<IProject> GetProjects(string region);
        IProject GetProject(string region, Guid projectId);
        int GetProjectVersion(string region, Guid projectId);
        Guid GetModelId(string region, Guid projectId, string modelName);
        /// <summary>
        /// Both ids come back as strings through out parameters, unlike the Guid inputs.
        /// </summary>
        void GetHubIdAndProjectId(string region, Guid projectGUID, out string hubId, out string projectId);
        void GetProjectAndModelName(string region, Guid projectId, Guid modelId, out string projectName, out string modelName);
        IEnumerable<IModel> GetModels(string region, Guid projectId);
        string GetProjectName(string region, Guid projectId);
        string GetStringFromProjectVersion(int version);
    }
}
