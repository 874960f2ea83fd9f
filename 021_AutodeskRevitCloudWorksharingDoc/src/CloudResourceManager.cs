using Autodesk.Extensions;
using Autodesk.Gateway.Client;
using Autodesk.Gateway.Client.Entities;
using Autodesk.Gateway.Client.Entities.Generic;
using Autodesk.Gateway.Client.Forge;
using Autodesk.Management.Client;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.CloudConfiguration;
using Autodesk.Revit.CloudWorksharing.ModelEditingPermissions;
using Autodesk.Revit.CloudWorksharing.Shared;
using Autodesk.Revit.DB.Collaborate;
using JsonApiSerializer.JsonApi;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
namespace Autodesk.Revit.CloudWorksharing.DocumentManagement
{
    /// <summary>
    /// This class wraps the Forge APIs call used by the cloud workshare
    /// implementation in the Forge Gateway Client library.
    /// </summary>
    public class CloudResourceManager
    {
        private readonly ICloudConfigurationProvider _cloudConfigurationProvider;
        private readonly ICloudWorksharingClientProvider<IForgeDmClient> _forgeDmClientProvider;
        private readonly ManagementServiceClient _smRCMMgmtServiceClient;
        private bool m_isGatewayClientInitialized;


        /// <summary>
        /// Constructs an instance of CloudResourceManager.
        /// </summary>
        public CloudResourceManager(ControlledApplication application,
            ICloudConfigurationProvider cloudConfigurationProvider,
            ICloudWorksharingClientProvider<IForgeDmClient> forgeDmClientProvider,
            ICloudWorksharingClientProvider<IManagementClient> managementClientProvider,
            ICloudWorksharingClientProvider<Autodesk.C4R.Model.Client.IModelsDataClient> modelsDataClientProvider,
            IModelEditingPermissionsService modelEditingPermissionsService)
        {
            Check.IsNotNull(cloudConfigurationProvider, "cloudConfigurationProvider");
            Check.IsNotNull(forgeDmClientProvider, "forgeDmClientProvider");

            _cloudConfigurationProvider = cloudConfigurationProvider;
            _forgeDmClientProvider = forgeDmClientProvider;
            _smRCMMgmtServiceClient = new ManagementServiceClient(application, managementClientProvider, modelsDataClientProvider, modelEditingPermissionsService);
        }

        internal bool IsTeamHub(string hubId)
        {
            // Team hubs and projects are recognised only by the "a." prefix on their ID. A null ID
            // throws here rather than returning false.
            return (hubId.StartsWith("a."));
        }

        internal bool IsTeamProject(string projectId)
        {
            return (projectId.StartsWith("a."));
        }

        /// <summary>
        /// At this moment, ForgeDmClient doesn't need to be initialized before using. Keep this function calling to check whether connection to cloud is available.
        /// </summary>
        public async Task<bool> EnsureGatewayClientInitializedAsync()
        {
            if (m_isGatewayClientInitialized)
            {
                return true;
            }

            try
            {
                // The flag is set on the first call and never cleared, so every later call returns
                // true at once. Nothing in this try block can throw today, so the catch branch
                // only matters if real initialisation work is added.
                m_isGatewayClientInitialized = true;

                return await Task.FromResult<bool>(true);
            }
            catch (Exception ex)
            {
                CollaborateUtils.JournalCollaborationStatus("EnsureGatewayClientInitialized", "Failed to initialize gateway client due to " + ex.Message);

                return false;
            }
        }

        /// <summary>
        /// Get all hubs for the current user.
        /// </summary>
        /// <param name="region">Forge region</param>
        internal List<Hub> GetHubs(string region = null)
        {
            // This blocks the caller until the async call finishes. GetHubsAsync uses
            // ConfigureAwait(false) on its await, so it does not need the caller's context to
            // complete.
            return GetHubsAsync(region).Result;
        }

        /// <summary>
        /// Asynchronously get all hubs for the current user.
        /// </summary>
        /// <param name="region">Forge region</param>
        internal async Task<List<Hub>> GetHubsAsync(string region = null)
        {
            CollaborateUtils.JournalCollaborationStatus("CloudResourceManager.GetHubs", "starting to get hubs.");
            List<Hub> hubs = new List<Hub>();
            try
            {
                // The client is taken for the configured default region. If no client is
                // available, the result is an empty list and not an exception.
                var client = this._forgeDmClientProvider.GetClient(_cloudConfigurationProvider.DefaultRegion);

                if (null == client)
                {
                    return hubs;
                }

                var request = new GetHubsRequest();
                GetHubsResponse response = await client.GetHubsAsync(request, CancellationToken.None).ConfigureAwait(false);
                // A failed request returns the empty list created above, while an exception is
                // logged and rethrown. Callers therefore see "no hubs" for a rejected request but
                // an exception for a transport failure.
                if (CollaborateUtils.CheckRequestSuccess("CloudResourceManager.GetHubs", "get hubs", response))
                {
                    CollaborateUtils.JournalCollaborationStatus("CloudResourceManager.GetHubs", "processing successful response.");

                    hubs = response.Hubs.Data.ToList();
                    hubs.Sort((x, y) =>
                    {
                        // Hubs are ordered by name, ignoring case and culture, so "abc" and "ABC"
                        // sort together.
                        return string.Compare(x.Name, y.Name, StringComparison.InvariantCultureIgnoreCase);
                    });

                    return hubs;
                }

                CollaborateUtils.JournalCollaborationStatus("CloudResourceManager.GetHubs", "finished getting hubs.");
            }
            catch (Exception ex)
            {
                CollaborateUtils.JournalCollaborationStatus("CloudResourceManager.GetHubs", "exception getting hubs. Exception: " + ex.Message);
                throw;
            }

            return hubs;
        }

        /// <summary>
        /// Get all projects to which user has access under the given hub.
        /// </summary>
        /// <param name="hubId">Hub ID</param>
        /// <param name="region">Region the hub is in.</param>
        internal List<Project> GetProjects(string hubId, string region)
        {
            List<Project> projects = new List<Project>();
            CollaborateUtils.JournalCollaborationStatus("CloudResourceManager.GetProjects", "starting to get projects for hub '" + hubId + "'.");
            try
            {
                var client = _forgeDmClientProvider.GetClient(region);

                if (null == client)
                {
                    return projects;
                }

                // Paging starts at 200 entries per page. The loop keeps requesting until the
                // response carries no next page, so a hub with 450 projects takes three requests
                // (200, 200, 50).
                Maybe<PageParams> pageParams = PageParams.CreateFirstPage(200); // maximal page size is 200
                int currentPageNumber = 0;
                while (pageParams.HasValue)
                {
                    var request = new GetProjectsRequest()
                    {
                        HubId = hubId,
                        PageParams = pageParams.Value,
                    };

                    Task<GetProjectsResponse> requestTask = client.GetProjectsAsync(request, CancellationToken.None);
                    // WhenAny never throws, even for a faulted task. This only waits for
                    // completion, and any failure is reported through CheckRequestSuccess on the
                    // task itself.
                    Task.WhenAny(requestTask).Wait();

                    if (!CollaborateUtils.CheckRequestSuccess("CloudResourceManager.GetProjects",
                        $"GetProjectsAsync(page#={currentPageNumber}, correlationId={request.Headers[Http.HeaderNames.XAdsCorrelationId]})", requestTask))
                    {
                        // If any page fails, the projects already collected from earlier pages are
                        // dropped and an empty list is returned. Partial results are never
                        // returned.
                        return new List<Project>();
                    }

                    // Reading Result is safe here because the task has completed and
                    // CheckRequestSuccess accepted it.
                    GetProjectsResponse response = requestTask.Result;

                    foreach (Project project in response.Projects)
                    {
                        projects.Add(project);
                    }

                    pageParams = response.NextPage;
                    currentPageNumber++;
                }

                CollaborateUtils.JournalCollaborationStatus("CloudResourceManager.GetProjects", "finished getting projects for hub '" + hubId + "'.");
            }
            catch (Exception ex)
            {
                CollaborateUtils.JournalCollaborationStatus("CloudResourceManager.GetProjects", "exception getting projects for hub '" + hubId + "'. Exception: " + ex.Message);
                throw;
            }

            // Sorting happens only after every page has been gathered. string.CompareTo is
            // culture-sensitive and case-sensitive, and a project with a null Name makes this
            // throw.
            projects.Sort((x, y) =>
            {
                return x.Name.CompareTo(y.Name);
            });

            return projects;
        }

        /// <summary>
        /// Gets top level folder contents for the given project.
        /// </summary>
        /// <param name="hubId">Hub for the project</param>
        /// <param name="region">Region for the hub</param>
        /// <param name="projectId">Project ID</param>
        /// <param name="rootFolderUrn">The URN of project root folder. This parameter is only needed for team hubs.</param>
        /// <returns>Returns top level folder contents</returns>
        internal List<FolderContents> GetTopFolderContents(string hubId, string region, string projectId, Urn rootFolderUrn)
        {
            List<FolderContents> topFolderContents = new List<FolderContents>();

            // For team hubs, the top level is the content of the supplied root folder, single-user
            // models excluded. For other hubs, the top folders are fetched and wrapped as folder
            // entries with no item. In that case rootFolderUrn is not read.
            if (IsTeamHub(hubId))
            {
                topFolderContents = GetFolderContents(region, projectId, rootFolderUrn, false);
            }
            else
            {
                var topFolders = GetTopFolders(hubId, region, projectId, false);
                foreach (Folder topFolder in topFolders)
                {
                    var folderContents = new FolderContents()
                    {
                        Type = FolderContentsType.Folder,
                        Folder = topFolder,
                        Item = null,
                    };

                    topFolderContents.Add(folderContents);
                }
            }

            return topFolderContents;
        }

        /// <summary>
        /// Get all top folders of the given Hub and Project.
        /// </summary>
        /// <param name="hubId">Hub ID</param>
        /// <param name="region">The region of project</param>
        /// <param name="projectId">Project ID</param>
        /// <param name="projectFileOnly">Whether or not to include only Project Files</param>
        /// <returns>A list of top folders</returns>
        internal List<Folder> GetTopFolders(string hubId, string region, string projectId, bool projectFileOnly = false)
        {
            List<Folder> topFolders = new List<Folder>();
            CollaborateUtils.JournalCollaborationStatus("CloudResourceManager.GetTopFolders", $"starting to get top folders for hub '{hubId}' in region '{region}' and project '{projectId}'.");
            try
            {
                var client = _forgeDmClientProvider.GetClient(region);

                if (null == client)
                {
                    return topFolders;
                }

                var request = new GetTopFoldersRequest()
                {
                    HubId = hubId,
                    ProjectId = projectId,
                    ProjectFilesOnly = projectFileOnly,
                };

                // The call is not awaited here. CheckRequestSuccess receives the task, and Result
                // is read only after it reports success.
                var response = client.GetTopFoldersAsync(request, CancellationToken.None);

                if (CollaborateUtils.CheckRequestSuccess("CloudResourceManager.GetTopFolders", "get top folders", response))
                {
                    CollaborateUtils.JournalCollaborationStatus("CloudResourceManager.GetTopFolders", $"processing successful response for hub '{hubId}' in region '{region}' and project '{projectId}'.");

                    foreach (Folder folder in response.Result.Folders)
                    {
                        topFolders.Add(folder);
                    }
                }

                CollaborateUtils.JournalCollaborationStatus("CloudResourceManager.GetTopFolders", $"finished getting top folders for hub '{hubId}' in region '{region}' and project '{projectId}'.");
            }
            catch (Exception ex)
            {
                CollaborateUtils.JournalCollaborationStatus("CloudResourceManager.GetTopFolders", $"exception getting top folders for hub '{hubId}' and project '{projectId}'. Exception: {ex.Message}");
                throw;
            }

            // Top folders use a current-culture order. This can differ from the invariant,
            // case-insensitive order used for hubs.
            topFolders.Sort((a, b) =>
            {
                return string.Compare(a.Name, b.Name, StringComparison.CurrentCulture);
            });

            return topFolders;
        }

        /// <summary>
        /// Get contents in a folder in a given project.
        /// </summary>
        /// <param name="region">The region of project</param>
        /// <param name="projectId">The ID of the project</param>
        /// <param name="folderUrn">The URN of the folder</param>
        /// <param name="includeSingleUserModel">Boolean flag to include single user model files</param>
        internal List<FolderContents> GetFolderContents(string region, string projectId, Urn folderUrn, bool includeSingleUserModel)
        {
            return GetFolderContentsAsync(region, projectId, folderUrn, includeSingleUserModel).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Asynchronously get contents in a folder in a given project.
        /// </summary>
        /// <param name="region">The region of project</param>
        /// <param name="projectId">The ID of the project</param>
        /// <param name="folderUrn">The URN of the folder</param>
        /// <param name="includeSingleUserModel">Boolean flag to include single user model files</param>
        internal async Task<List<FolderContents>> GetFolderContentsAsync(string region, string projectId, Urn folderUrn, bool includeSingleUserModel)
        {
            var folderContents = new List<FolderContents>();
            CollaborateUtils.JournalCollaborationStatus("CloudResourceManager.GetFolderContentsAsync", $"starting to get folder contents for project '{projectId}' and folder '{folderUrn}'.");
            try
            {
                var forgeClient = _forgeDmClientProvider.GetClient(region);

                if (null == forgeClient)
                {
                    return folderContents;
                }

                // Same paging as for projects: 200 per page until no next page is returned. Any
                // failed page again discards everything gathered so far.
                Maybe<PageParams> pageParams = PageParams.CreateFirstPage(200); // maximum page size is 200
                int currentPageNumber = 0;
                while (pageParams.HasValue)
                {
                    var request = new GetFolderContentsRequest()
                    {
                        ProjectId = projectId,
                        FolderUrn = folderUrn,
                        PageParams = pageParams.Value,
                    };
                    Task<GetFolderContentsResponse> task = forgeClient.GetFolderContentsAsync(request, CancellationToken.None);
                    await Task.WhenAny(task).ConfigureAwait(false);
                    if (!CollaborateUtils.CheckRequestSuccess("CloudResourceManager.GetFolderContentsAsync",
                        $"GetFolderContentsAsync(page#={currentPageNumber}, correlationId={request.Headers[Http.HeaderNames.XAdsCorrelationId]})", task))
                    {
                        return new List<FolderContents>();
                    }

                    GetFolderContentsResponse response = task.Result;

                    // The set is rebuilt for every page, so an item is excluded only when its
                    // single-user marker arrives in the included data of the same page.
                    HashSet<Guid> singleUserGuids = new HashSet<Guid>(); // to exclude single user item from the glitch items
                    if (response.Document.Included != null)
                    {
                        foreach (JObject elem in response.Document.Included)
                        {
                            // An entry counts as single-user only when extension.data.modelType is
                            // exactly "singleuser" and modelGuid parses as a GUID. Entries with a
                            // missing or malformed GUID are ignored.
                            bool isModel = (string)elem.SelectToken("extension.data.modelType") == "singleuser";
                            if (isModel && Guid.TryParse((string)elem.SelectToken("extension.data.modelGuid"), out Guid modelGuid))
                            {
                                singleUserGuids.Add(modelGuid);
                            }
                        }
                    }

                    // For each page, folders are added before items, and no sorting is applied.
                    // Callers that need an order use GetFolders or GetItems.
                    foreach (Folder folder in response.Folders)
                    {
                        folderContents.Add(new FolderContents()
                        {
                            Folder = folder,
                            Type = FolderContentsType.Folder
                        });
                    }

                    foreach (Item item in response.FolderItems)
                    {
                        // Only C4RModelItem entries whose ModelGuid is in the single-user set are
                        // skipped. All other items are always kept.
                        if (!includeSingleUserModel)
                        {
                            if (item is C4RModelItem modelItem
                                && singleUserGuids.Contains(modelItem.ModelGuid))
                            {
                                continue;
                            }
                        }
                        folderContents.Add(new FolderContents()
                        {
                            Item = item,
                            Type = FolderContentsType.Item
                        });
                    }

                    pageParams = response.NextPage;
                    currentPageNumber++;
                }

                CollaborateUtils.JournalCollaborationStatus("CloudResourceManager.GetFolderContentsAsync", $"finished getting folder contents project '{projectId}' and folder '{folderUrn}'.");
            }
            catch (Exception ex)
            {
                CollaborateUtils.JournalCollaborationStatus("CloudResourceManager.GetFolderContentsAsync", $"exception getting folder contents project '{projectId}' and folder '{folderUrn}'. Exception: {ex.Message}");
                throw;
            }

            return folderContents;
        }

        /// <summary>
        /// Get all folders under the given folder contents.
        /// </summary>
        /// <param name="folderContents">Folder contents</param>
        /// <param name="sorted">Flag to determine if the output is sorted by name</param>
        /// <returns>Returns all folders</returns>
        internal List<Folder> GetFolders(List<FolderContents> folderContents, bool sorted = true)
        {
            List<Folder> folders = new List<Folder>();
            foreach (var folderContent in folderContents)
            {
                // Entries are told apart by which of Folder or Item is set, not by Type.
                if (null != folderContent.Folder)
                {
                    folders.Add(folderContent.Folder);
                }
            }

            if (sorted)
            {
                folders.Sort((a, b) =>
                {
                    return string.Compare(a.Name, b.Name, StringComparison.CurrentCulture);
                });
            }

            return folders;
        }

        /// <summary>
        /// Get all items under the given folder contents.
        /// </summary>
        /// <param name="folderContents">Folder contents</param>
        /// <param name="sorted">Flag to determine if the output is sorted by name</param>
        /// <returns>Returns all items</returns>
        internal List<Item> GetItems(List<FolderContents> folderContents, bool sorted = true)
        {
            List<Item> items = new List<Item>();
            foreach (var folderContent in folderContents)
            {
                if (null != folderContent.Item)
                {
                    items.Add(folderContent.Item);
                }
            }

            if (sorted)
            {
                items.Sort((a, b) =>
                {
                    // Items sort by the tip version name, falling back to DisplayName when there
                    // is no version. A null Tip makes this throw.
                    return string.Compare(a.Tip.Version?.Name ?? a.DisplayName, b.Tip.Version?.Name ?? b.DisplayName, StringComparison.CurrentCulture);
                });
            }

            return items;
        }

        /// <summary>
        /// Gets one item in the given project.
        /// </summary>
        /// <param name="region">Region of the project's hubs</param>
        /// <param name="projectId">Project's ID</param>
        /// <param name="itemUrn">Item's URN</param>
        /// <param name="includePathInProject">Whether or not to include path in the project</param>
        internal Item GetItem(string region, string projectId, Urn itemUrn, bool includePathInProject = false)
        {
            // A default Item, not null, is returned when there is no client or the request fails.
            // Callers cannot tell that case apart by a null check.
            Item item = new Item();
            CollaborateUtils.JournalCollaborationStatus("CloudResourceManager.GetItem", $"starting to get item '{itemUrn}' from project '{projectId}'.");
            try
            {
                var client = _forgeDmClientProvider.GetClient(region);

                if (null == client)
                {
                    return item;
                }

                var request = new GetItemRequest()
                {
                    ProjectId = projectId,
                    ItemId = itemUrn,
                    IncludePathInProject = includePathInProject
                };

                var response = client.GetItemAsync(request, CancellationToken.None);

                if (CollaborateUtils.CheckRequestSuccess("CloudResourceManager.GetIem", "get item", response))
                {
                    CollaborateUtils.JournalCollaborationStatus("CloudResourceManager.GetItem", $"processing successful response for item '{itemUrn}' from project '{projectId}'.");
                    item = response.Result.Item;
                }

                CollaborateUtils.JournalCollaborationStatus("CloudResourceManager.GetItem", $"finished getting item '{itemUrn}' from project '{projectId}'.");
            }
            catch (Exception ex)
            {
                CollaborateUtils.JournalCollaborationStatus("CloudResourceManager.GetFolderContents", $"exception getting item '{itemUrn}' from project '{projectId}'. Exception: {ex.Message}");
                throw;
            }
            return item;
        }

        /// <summary>
        /// Traverses the cloud model in the project, returns the hub Id, project Id, containing folder Id and item Id of the given model GUID.
        /// </summary>
        /// <param name="region">The region of project</param>
        /// <param name="hubId">The hub Id of the project</param>
        /// <param name="projectId">The project Id</param>
        /// <param name="projectName">The project name</param>
        /// <param name="modelGUID">The model GUID</param>
        /// <returns>The first item is hub Id, the second item is project Id and project name in key-value pair, the third item is the Id of the folder containing the model and the fourth item is item Id and display name pair of the original model file</returns>
        internal Tuple<string, KeyValuePair<string, string>, string, KeyValuePair<string, string>>
            GetModelInfoByTraverseProject(string region, string hubId, string projectId, string projectName, Guid modelGUID)
        {
            // This is a breadth-first walk starting from the top folders. It returns the first
            // original model with a matching GUID, in the folder where it was found. Every folder
            // visited costs at least one request.
            Queue<Folder> pendingFolders = new Queue<Folder>();
            List<Folder> rootFolders = GetTopFolders(hubId, region, projectId);
            foreach (Folder rootFolder in rootFolders)
            {
                pendingFolders.Enqueue(rootFolder);
            }

            while (pendingFolders.Any())
            {
                Folder pendingFolder = pendingFolders.Dequeue();
                // Single-user models are included here so that a model of any type with this GUID
                // can be matched.
                List<FolderContents> folderContents = GetFolderContents(region, projectId, Urn.FromString(pendingFolder.Id), true);
                // Sorting is skipped because only a match matters, not the order.
                List<Item> fileItems = GetItems(folderContents, false);

                foreach (Item fileItem in fileItems)
                {
                    if (fileItem is C4RModelItem modelItem
                        && modelItem.ModelGuid == modelGUID
                        && IsModelItemOriginal(region, modelItem)) // The link & publish GUID should be the model file's GUID. Ideally there should be just 1 model file in each project.
                    {
                        return Tuple.Create(hubId, new KeyValuePair<string, string>(projectId, projectName), pendingFolder.Id,
                            new KeyValuePair<string, string>(fileItem.Id, fileItem.DisplayName));
                    }
                }

                List<Folder> subFolders = GetFolders(folderContents, false);
                foreach (Folder subFolder in subFolders)
                {
                    pendingFolders.Enqueue(subFolder);
                }
            }

            // Reached only when every reachable folder was searched without a match. Inaccessible
            // folders throw earlier instead of reaching here.
            throw new ArgumentException("Haven't found the cloud model. Please check if your cloud folder is accessible and if the model exists or not.");
        }

        internal void GetProjectInfo(string region, Guid projectGUID, out string hubId, out string projectId, out string projectName)
        {
            CollaborateUtils.JournalCollaborationStatus("CloudResourceManager.GetProjectInfo", $"starting to get project info '{projectGUID}' in region '{region}'.");
            try
            {
                // Result wraps any failure in an AggregateException, which is logged and rethrown
                // below.
                Autodesk.Management.Client.Entities.Projects.Project project = _smRCMMgmtServiceClient.getProjectAsync(region, projectGUID).Result;
                projectId = null;
                hubId = null;
                if (project != null && project.ExternalServices != null)
                {
                    // Only the first external service is used. It must provide both an ID and a
                    // "hubId" entry.
                    var externalService = project.ExternalServices.FirstOrDefault();
                    if (externalService != null)
                    {
                        projectId = externalService.Id;
                        hubId = externalService.Data["hubId"]?.ToString();
                    }
                }

                if (projectId == null || hubId == null)
                {
                    // A null project, no external service, or a missing ID or hub ID all end here.
                    // The out values are never returned partly filled.
                    throw new ArgumentException("The project GUID is invalid for the current user. Please check if your input cloud region is correct and if your project is accessible.");
                }

                projectName = project.Name;

                CollaborateUtils.JournalCollaborationStatus("CloudResourceManager.GetProjectInfo", $"processing successful response for project '{projectGUID}'.");
            }
            catch (Exception ex)
            {
                CollaborateUtils.JournalCollaborationStatus("CloudResourceManager.GetProjectInfo", $"exception getting project info '{projectGUID}' in region '{region}'. Exception: {ex.Message}");
                throw;
            }
        }

        internal Tuple<string, KeyValuePair<string, string>, string, KeyValuePair<string, string>> GetModelInfo(string region, Guid projectGUID, Guid modelGUID)
        {
            CollaborateUtils.JournalCollaborationStatus("CloudResourceManager.GetModelInfo", $"starting to get item '{modelGUID}' from project '{projectGUID}' in region '{region}'.");

            try
            {
                // If the project cannot be resolved, the exception reaches the outer catch and the
                // traverse fallback is never tried.
                GetProjectInfo(region, projectGUID, out string hubId, out string projectId, out string projectName);

                try
                {
                    var model = _smRCMMgmtServiceClient.getModelAsync(region, projectGUID, modelGUID).Result;
                    return new Tuple<string, KeyValuePair<string, string>, string, KeyValuePair<string, string>>
                                (hubId, new KeyValuePair<string, string>(projectId, projectName), model.ParentURN, new KeyValuePair<string, string>(model.LineageURN, model.Name));
                }
                catch (Exception ex)
                {
                    // The default status means that any exception not wrapping an
                    // HttpResponseException is rethrown, not treated as a permission problem.
                    // InnerException is checked because Result wraps the HTTP error.
                    System.Net.HttpStatusCode statusCode = System.Net.HttpStatusCode.InternalServerError;
                    if (ex.InnerException is Http.HttpResponseException httpException)
                    {
                        statusCode = httpException.Response.StatusCode;
                    }

                    // Once the client has been entitled to a project with different user permissions, 403 or 401 will be returned. In this case,
                    // continue the search in the project.
                    if (statusCode == System.Net.HttpStatusCode.Unauthorized
                        || statusCode == System.Net.HttpStatusCode.Forbidden)
                    {
                        CollaborateUtils.JournalCollaborationStatus("CloudResourceManager.GetModelInfo", "Failed to get model info, may be caused by unmatched entitlement in link workflow, is about to try with traverse mode.");
                    }
                    else
                    {
                        throw;
                    }
                }

                // Reached only after a 401 or 403 from the direct lookup. The search then falls
                // back to walking the project's folders.
                return GetModelInfoByTraverseProject(region, hubId, projectId, projectName, modelGUID);
            }
            catch (Exception ex)
            {
                // Only the innermost message is logged, because exceptions from Result are
                // AggregateExceptions whose own message says little.
                string allMessages = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                CollaborateUtils.JournalCollaborationStatus("CloudResourceManager.GetModelInfo", $"exception getting item '{modelGUID}' from project '{projectGUID}' in region '{region}'. Exception: {allMessages}");
                throw;
            }
        }

        /// <summary>
        /// Check user permissions on the specified folder.
        /// </summary>
        /// <param name="region">The region of project</param>
        /// <param name="projectId">The ID of the project containing the model</param>
        /// <param name="folderUrn">The URN of the folder</param>
        /// <param name="permissions">The permissions to check</param>
        /// <returns>True if the user has any of the permissions specified on the specified folder</returns>
        internal async Task<bool> CheckFolderPermissionsAsync(string region, string projectId, Urn folderUrn, params string[] permissions)
        {
            bool result = false;
            CollaborateUtils.JournalCollaborationStatus("CloudResourceManager.CheckFolderPermissionsAsync", $"starting to check permissions on folder '{folderUrn}': '{string.Join(",", permissions)}'.");
            try
            {
                var client = _forgeDmClientProvider.GetClient(region);

                if (null == client)
                {
                    // A missing client reports "no permission" instead of throwing.
                    return false;
                }

                var attributes = new CheckPermissionAttributes()
                {
                    Extension = new CheckPermissionExtension()
                    {
                        ActionData = new PermissionCommandData()
                        {
                            RequiredActions = permissions
                        },
                    },
                    Resources = new[] { new Resource() { Id = folderUrn.ToString(), Type = "folders" } }
                };

                var request = new CheckPermissionRequest()
                {
                    ProjectId = projectId,
                    Document = new DocumentRoot<CheckPermissionAttributes>()
                    {
                        Data = attributes
                    }
                };

                var response = client.CheckPermissionsAsync(request, CancellationToken.None);
                await Task.WhenAny(response).ConfigureAwait(false);
                if (CollaborateUtils.CheckRequestSuccess("CloudResourceManager.CheckFolderPermissionsAsync", "check folder permissions", response))
                {
                    CollaborateUtils.JournalCollaborationStatus("CloudResourceManager.CheckFolderPermissionsAsync", $"processing successful response for folder '{folderUrn}'.");
                    // SingleOrDefault throws if the reply lists more than one permission entry.
                    // With no entry, the result stays false.
                    var permObj = response.Result.PermissionsData.Data.Extension.Data.Permissions.SingleOrDefault();

                    if (permObj != null)
                    {
                        result = permObj.HasPermission;
                    }
                }

                CollaborateUtils.JournalCollaborationStatus("CloudResourceManager.CheckFolderPermissionsAsync", $"finished checking permissions on folder '{folderUrn}'.");
            }
            catch (Exception ex)
            {
                CollaborateUtils.JournalCollaborationStatus("CloudResourceManager.CheckFolderPermissionsAsync", $"exception checking permissions on folder '{folderUrn}'. Exception: {ex.Message}");
                throw;
            }

            return result;
        }

        internal bool IsModelItemOriginal(string region, C4RModelItem modelItem)
        {
            bool isOriginalModel = false;
            if (modelItem.OriginalItemUrn.IsNotNull())
            {
                // When set, the item is original only if its own ID equals OriginalItemUrn as a
                // string.
                isOriginalModel = modelItem.Id.Equals(modelItem.OriginalItemUrn.ToString());
            }
            else
            {
                // OriginalItemUrn is an optional field. If it is not set, we have to verify whether a published model's GUID has been changed or not.
                // If so, this model item from item browser is not the original model file to link.
                CollaborateUtils.JournalCollaborationStatus("CloudResourceManager.IsModelItemOriginal", "OriginalItemUrn was not set, original cloud model '" + modelItem.DisplayName + "' has been removed or is never published successfully!");
                try
                {
                    // Result wraps failures in AggregateException, which is the only exception
                    // caught below. Any other exception propagates to the caller.
                    var model = _smRCMMgmtServiceClient.getModelAsync(region, modelItem.ProjectGuid, modelItem.ModelGuid).Result;
                    if (model != null)
                    {
                        // This call retrieves the LATEST published model file, so this modelItem will be original if we confirm the lineage hasn't changed
                        isOriginalModel = modelItem.Id.Equals(model.LineageURN);
                    }
                }
                catch( AggregateException e)
                {
                    // A failed lookup is logged and the item is treated as not original, so the
                    // traverse keeps searching.
                    string allMessages = e.InnerException == null ? e.Message : e.InnerException.Message;
                    CollaborateUtils.JournalCollaborationStatus("CloudResourceManager.IsModelItemOriginal", $"exception getting model '{modelItem.ModelGuid}' in project '{modelItem.ProjectGuid}'. Exception: {allMessages}");
                }
            }

            return isOriginalModel;
        }
    }
}
