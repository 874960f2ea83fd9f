/*
 * Translates between the management and models-data service clients and the IProject, IModel and
 * IExternalService types that callers use, getting a client for each region from the two injected
 * providers. Each async method starts a service call, attaches a continuation that first journals
 * a canceled or faulted task through CheckTaskResult and then maps the response, and awaits that
 * continuation. A static Version is set from a product name string by GetProjectVersion and is
 * stamped on each project request sent through AddProjectAsync. Two static tables convert between
 * year strings and ProjectVersion values in both directions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Autodesk.Management.Client;
using Autodesk.Management.Client.Entities.Projects;
using ModelsDataClient = Autodesk.C4R.Model.Client;

using ExternalService = Autodesk.Management.Client.Entities.Projects.ExternalService;
using IModelsDataClient = Autodesk.C4R.Model.Client.IModelsDataClient;
using Autodesk.Management.Client.Entities.Users;
using Autodesk.Revit.CloudWorksharing.Shared;
using Autodesk.Revit.DB.Collaborate;

namespace Autodesk.Revit.CloudWorksharing.DocumentManagement.ManagementClientWrappers
{
    public class ManagementClientInterface
    {
        /// <summary>
        /// Process-wide and shared by all instances. It starts at Version2015 and is overwritten
        /// whenever GetProjectVersion finds a matching year, including through
        /// AddProductInformation.
        /// </summary>
        public static ProjectVersion Version { get; set; } = ProjectVersion.Version2015;

        /// <summary>
        /// Both providers return a client for a region name. The client is requested again on every
        /// call rather than kept here.
        /// </summary>
        private readonly ICloudWorksharingClientProvider<IManagementClient> _managementClientProvider;
        private readonly ICloudWorksharingClientProvider<IModelsDataClient> _modelsDataClientProvider;

        public ManagementClientInterface(ICloudWorksharingClientProvider<IManagementClient> managementClientProvider, ICloudWorksharingClientProvider<IModelsDataClient> modelsDataClientProvider)
        {
            _managementClientProvider = managementClientProvider;
            _modelsDataClientProvider = modelsDataClientProvider;
        }

        /// <summary>
        /// The year is searched for in name. For a name such as "Revit 2024" the lookup finds
        /// "2024" and Version becomes Version2024; if no year matches, Version is assigned the
        /// Version2015 default.
        /// </summary>
        public static void AddProductInformation(string name, string version)
        {
            Version = GetProjectVersion(name);
        }

        /// <summary>
        /// Only journals; it never throws or changes the task. A canceled task is recorded as a
        /// status message and returns early, and a faulted one has its AggregateException
        /// journaled. Callers still read t.Result afterwards, which rethrows the failure wrapped in
        /// an AggregateException, so the awaited call fails only after the log entry is written.
        /// </summary>
        private static void CheckTaskResult(string taskName, Task serviceTask)
        {
            if (serviceTask.IsCanceled)
            {
                CollaborateUtils.JournalCollaborationStatus(taskName, $"{taskName} has been canceled.");
                return;
            }
            if (serviceTask.IsFaulted)
            {
                CollaborateUtils.JournalCollaborationException(taskName, "", serviceTask.Exception);
            }
        }

        public async Task<IEnumerable<IProject>> GetProjectsAsync(GetAllProjectsRequest request, string region)
        {
            var client = _managementClientProvider.GetClient(region);

            // The continuation runs whatever the outcome of GetAllProjectsAsync, so
            // CheckTaskResult can log a failure before t.Result rethrows it. Each service Project
            // goes through MapToIProject, so a null entry becomes a null element of the list.
            IEnumerable<IProject> result = await client.GetAllProjectsAsync(request)
                .ContinueWith<IEnumerable<IProject>>(t =>
                {
                    CheckTaskResult("ManagementClientInterface.GetProjectsAsync", t);
                    var iProjects = new List<IProject>();
                    var projectsResult = t.Result;
                    foreach (var p in projectsResult.Projects)
                    {
                        iProjects.Add(MapToIProject(p));
                    }
                    return iProjects;
                }).ConfigureAwait(false);

            return result;
        }

        public async Task<IProject> GetProjectAsync(GetProjectRequest request, string region)
        {
            var client = _managementClientProvider.GetClient(region);

            // A null Project in the response maps to a null IProject rather than to an exception.
            var result = await client.GetProjectAsync(request)
                .ContinueWith(t =>
                {
                    CheckTaskResult("ManagementClientInterface.GetProjectAsync", t);
                    var project = t.Result.Project;
                    return MapToIProject(project);
                }).ConfigureAwait(false);

            return result;
        }

        public async Task<IProject> AddProjectAsync(CreateProjectRequest request, string region)
        {
            var client = _managementClientProvider.GetClient(region);

            // Every created project is stamped with the static Version, which replaces whatever
            // the caller set on the request.
            request.Project.Version = Version;
            var result = await client.CreateProjectAsync(request)
                .ContinueWith<IProject>(t =>
                {
                    CheckTaskResult("ManagementClientInterface.AddProjectAsync", t);
                    var p = MapToIProject(t.Result.Project);
                    return p;
                }).ConfigureAwait(false);

            return result;
        }

        public async Task<IEnumerable<IModel>> GetModelsAsync(ModelsDataClient.DataContracts.GetAllModelsRequest request, string region)
        {
            var client = _modelsDataClientProvider.GetClient(region);
            Task<ModelsDataClient.DataContracts.GetAllModelsResponse> task = client.GetAllModelsAsync(request, System.Threading.CancellationToken.None);

            var result = await task
                .ContinueWith<IEnumerable<IModel>>(t =>
                {
                    CheckTaskResult("ManagementClientInterface.GetModelsAsync", t);
                    var modelsResult = t.Result;
                    var models = new List<IModel>();
                    // A NotFound status is treated as a project that has no models and yields an
                    // empty list. Any other status goes on to iterate Models.
                    if (modelsResult.IsSuccessStatusCode == false && modelsResult.StatusCode == System.Net.HttpStatusCode.NotFound)
                    {
                        // We can continue if the modelhub hasn't been created (which shouldn't happen) or an empty project has been loaded (project hasn't gotten any models).
                        return models;
                    }

                    foreach (var m in modelsResult.Models)
                    {
                        models.Add(MapToIModel(m));
                    }
                    return models;
                }).ConfigureAwait(false);

            return result;
        }

        public async Task<IModel> GetModelAsync(ModelsDataClient.DataContracts.GetModelRequest request, string region)
        {
            var client = _modelsDataClientProvider.GetClient(region);
            Task<ModelsDataClient.DataContracts.GetModelResponse> task = client.GetModelAsync(request, System.Threading.CancellationToken.None);

            var result = await task
                .ContinueWith<IModel>(t =>
                {
                    CheckTaskResult("ManagementClientInterface.GetModelAsync", t);
                    var model = t.Result;
                    // Unlike GetModelsAsync, NotFound here yields null rather than an empty
                    // result. SynchronousManagementClientAccess.HasModelAccess relies on that null
                    // to report no access.
                    if (model.IsSuccessStatusCode == false && model.StatusCode == System.Net.HttpStatusCode.NotFound)
                    {
                        // We can continue if the modelhub hasn't been created (which shouldn't happen) or an empty project has been loaded (project hasn't gotten any models).
                        return null;
                    }

                    return MapToIModel(model.Model);
                }).ConfigureAwait(false);

            return result;
        }

        public async Task<Entitlements> GetEntitlementsAsync(GetUserRequest request, string region)
        {
            IManagementClient managementClient = _managementClientProvider.GetClient(region);
            Entitlements entitlements = await managementClient.GetUserAsync(request)
                .ContinueWith<Entitlements>(t =>
                {
                    CheckTaskResult("ManagementClientInterface.GetUserAsync", t);
                    // Flags are OR-ed. IsAuthorized true with
                    // IsAuthorizedWithSingleUserCloudModels false gives CreateModels only; both
                    // false leaves None.
                    var result = Entitlements.None;
                    if (t.Result.IsAuthorized)
                        result |= Entitlements.CreateModels;

                    if (t.Result.IsAuthorizedWithSingleUserCloudModels)
                        result |= Entitlements.EditCloudModels;

                    return result;
                }).ConfigureAwait(false);

            return entitlements;
        }

        /// <summary>
        /// Returns the value of the first table key, in enumeration order, found anywhere in
        /// version, compared case-insensitively in the current culture, and also writes that value
        /// to the static Version. With no match it returns Version2015 and leaves Version
        /// untouched. Example: "Build 2026.1" contains "2026" and yields Version2026.
        /// </summary>
        public static ProjectVersion GetProjectVersion(string version)
        {
            ProjectVersion projectVersion = ProjectVersion.Version2015;
            foreach (var v in _versionMap)
            {
                if (version.IndexOf(v.Key, System.StringComparison.CurrentCultureIgnoreCase) != -1)
                {
                    projectVersion = v.Value;
                    Version = projectVersion;
                    break;
                }
            }
            return projectVersion;
        }

        /// <summary>
        /// Casts the integer to ProjectVersion and looks up its year string, so the integer value
        /// of Version2020 gives "2020". A value with no entry in the table throws
        /// KeyNotFoundException.
        /// </summary>
        public static string GetStringFromProjectVersion(int version)
        {
            return _versionStringMap[(ProjectVersion)version];
        }

        /// <summary>
        /// Null in gives null out. A null ExternalServices list stays null, and the enum version is
        /// stored as its integer value.
        /// </summary>
        internal static IProject MapToIProject(Project project)
        {
            if (project == null)
            {
                return null;
            }

            IProject rProject = new IProject
            {
                Id = project.Id,
                Name = project.Name,
                Version = (int)project.Version,
                ExternalServices = project.ExternalServices?.Select(MapToIExternalService).ToList(),
            };

            return rProject;
        }

        /// <summary>
        /// Inverse of MapToIProject. The integer version is cast back to ProjectVersion without any
        /// range check.
        /// </summary>
        internal static Project MapToProject(IProject project)
        {
            if (project == null)
            {
                return null;
            }

            Project eProject = new Project
            {
                Id = project.Id,
                Name = project.Name,
                Version = (ProjectVersion)project.Version,
                ExternalServices = project.ExternalServices?.Select(MapToExternalService).ToList(),
            };

            return eProject;
        }

        private static IExternalService MapToIExternalService(ExternalService externalService)
        {
            if (externalService == null)
            {
                return null;
            }

            // Data is copied into a new dictionary, so later edits to the returned object's Data
            // do not change the source dictionary, though the values themselves are shared.
            var rExternalService = new IExternalService
            {
                Id = externalService.Id,
                Name = externalService.Name,
                Data = externalService.Data != null ? new Dictionary<string, object>(externalService.Data) : null,
            };

            return rExternalService;
        }

        private static ExternalService MapToExternalService(IExternalService externalService)
        {
            if (externalService == null)
            {
                return null;
            }

            var eExternalService = new ExternalService
            {
                Id = externalService.Id,
                Name = externalService.Name,
                Data = externalService.Data != null ? new Dictionary<string, object>(externalService.Data) : null,
            };

            return eExternalService;
        }

        /// <summary>
        /// Only Id, LogicalPath and Name are carried over.
        /// </summary>
        private static IModel MapToIModel(ModelsDataClient.DataContracts.Model model)
        {
            if (model == null)
            {
                return null;
            }

            var rModel = new IModel
            {
                Id = model.Id,
                LogicalPath = model.LogicalPath,
                Name = model.Name,
            };

            return rModel;
        }

        /// <summary>
        /// GetProjectVersion searches for these keys as substrings. Each value appears only once,
        /// which lets the reverse table below be built with ToDictionary without a duplicate-key
        /// error.
        /// </summary>
        private static Dictionary<string, ProjectVersion> _versionMap = new Dictionary<string, ProjectVersion>
        {
            { "2015", ProjectVersion.Version2015 },
            { "2016", ProjectVersion.Version2016 },
            { "2017", ProjectVersion.Version2017 },
            { "2018", ProjectVersion.Version2018 },
            { "2019", ProjectVersion.Version2019 },
            { "2020", ProjectVersion.Version2020 },
            { "2021", ProjectVersion.Version2021 },
            { "2022", ProjectVersion.Version2022 },
            { "2023", ProjectVersion.Version2023 },
            { "2024", ProjectVersion.Version2024 },
            { "2025", ProjectVersion.Version2025 },
            { "2026", ProjectVersion.Version2026 },
            { "2027", ProjectVersion.Version2027 },
            { "2028", ProjectVersion.Version2028 },
            { "2029", ProjectVersion.Version2029 },
            { "2030", ProjectVersion.Version2030 },
        };

        /// <summary>
        /// Static initializers run in textual order, so _versionMap is already filled when this
        /// reverse table is built. Placing this field above _versionMap would make it read a null
        /// map.
        /// </summary>
        private static Dictionary<ProjectVersion, string> _versionStringMap = _versionMap.ToDictionary(kp => kp.Value, kp => kp.Key);
    }
}
