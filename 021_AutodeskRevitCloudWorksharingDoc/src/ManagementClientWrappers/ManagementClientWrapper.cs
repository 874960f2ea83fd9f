/*
 * Wraps ManagementClientInterface with the steps that run before each service request: an optional
 * debug-mode random exception, then a session login that yields the signed-in user's id. Each
 * public async method runs these steps synchronously before its first await, builds the service
 * request from plain GUIDs or an IProject, and forwards it with the caller's region; entitlements
 * use the configured default region instead. Every public async method except GetEntitlementsAsync
 * also calls CheckAndEnforceLogin, which runs throwRandomException again, so those methods pass
 * the random check twice.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Autodesk.C4R.Model.Client.DataContracts;
using Autodesk.Http;
using Autodesk.Management.Client;
using Autodesk.Management.Client.Entities.Projects;
using Autodesk.Management.Client.Entities.Users;
using Autodesk.Revit.CloudConfiguration;
using Autodesk.Revit.CloudWorksharing.DocumentManagement.ManagementClientWrappers;
using Autodesk.Revit.CloudWorksharing.Shared;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Collaborate;
using Autodesk.Revit.DB.ExceptionHelper;
using DataStorageClient.Exceptions;
using System.Net;

using IModelsDataClient = Autodesk.C4R.Model.Client.IModelsDataClient;

namespace Autodesk.Revit.CloudWorksharing.DocumentManagement.ManagementClientWrappers
{
    public class ManagementClientWrapper : IRcmEntitlementAccessor
    {
        private readonly Revit.ApplicationServices.ControlledApplication _application;
        private readonly ManagementClientInterface _managementClientInterface;
        private readonly ICloudConfigurationProvider _cloudConfigurationProvider;

        public ManagementClientWrapper(Revit.ApplicationServices.ControlledApplication application, ICloudConfigurationProvider cloudConfigurationProvider,
            ICloudWorksharingClientProvider<IManagementClient> managementClientProvider, ICloudWorksharingClientProvider<IModelsDataClient> modelsDataClientProvider)
        {
            _application = application;
            _cloudConfigurationProvider = cloudConfigurationProvider;

            _managementClientInterface = new ManagementClientInterface(managementClientProvider, modelsDataClientProvider);
        }

        /// <summary>
        /// Does nothing unless debug mode enables random exceptions. rnd.Next(1, 100) gives 1 to
        /// 99, so values 1 to 15 (15 of 99 draws) journal a comment and throw. A second draw,
        /// rnd.Next(1, 5), gives 1 to 4 and picks the exception: unauthenticated user, HTTP 401,
        /// HTTP 403 or a server communication error.
        /// </summary>
        public void throwRandomException()
        {
            if (DebugModeInterface.getManagementClientRandomExceptions())
            {
                //Now actually throw a random exception.
                int val = rnd.Next(1, 100);
                if (val <= 15)
                {
                    _application.WriteJournalComment("ManagementClientWrapper::throwRandomException", true);
                    val = rnd.Next(1, 5);
                    switch (val)
                    {
                        case 1:
                            {
                                throw new UnauthenticatedClientUserException();
                            }
                        case 2:
                            {
                                throw new HttpResponseException(HttpStatusCode.Unauthorized);
                            }
                        case 3:
                            {
                                throw new HttpResponseException(HttpStatusCode.Forbidden);
                            }
                        case 4:
                            {
                                throw new ServerCommunicationException();
                            }
                        default:
                            {
                                throw new HttpResponseException(HttpStatusCode.ServiceUnavailable);
                            }
                    }
                }
            }
        }

        /// <summary>
        /// message is always overwritten. statusCode changes only for an HttpResponseException,
        /// where it takes the response's HTTP status as an integer (for example 403 for Forbidden);
        /// for any other exception it keeps the caller's value.
        /// </summary>
        public void getRequestStatusExceptionInformation(Exception exception, ref string message, ref int statusCode)
        {
            message = exception.Message;
            HttpResponseException httpException = exception as HttpResponseException;
            if (httpException != null)
            {
                statusCode = (int)(httpException.Response.StatusCode);
            }
        }

        /// <summary>
        /// The ManageSSO login call fills ssoUserId. The helper pairs an unauthenticated-user
        /// exception with a named key and is disposed as soon as the call returns.
        /// </summary>
        private static void getSessionUserId(ref string ssoUserId)
        {
            UnauthenticatedClientUserException userExc = new UnauthenticatedClientUserException();
            KeyValuePair<string, Exception> kvp = new KeyValuePair<string, Exception>("RevitServerUnauthenticatedUserNativeException", userExc);
            using (NativeExceptionHelper oHelper = new NativeExceptionHelper(kvp))
            {
                ManageSSO.logIntoA360(ref ssoUserId, oHelper);
            }
        }

        public async Task<IEnumerable<IProject>> GetProjectsAsync(string region)
        {
            // Exceptions from the random check or the login step are thrown before the first
            // await, so they are stored in the returned task rather than thrown at the call site.
            throwRandomException();

            CheckAndEnforceLogin();
            GetAllProjectsRequest request = new GetAllProjectsRequest();
            var projects = await _managementClientInterface.GetProjectsAsync(request, region).ConfigureAwait(false);
            return projects;
        }

        public async Task<IEnumerable<IModel>> GetModelsAsync(string region, Guid projectGuid)
        {
            throwRandomException();

            CheckAndEnforceLogin();
            // The project GUID is sent in its default string form with hyphens, while
            // GetModelAsync passes its GUIDs unchanged.
            var request = new GetAllModelsRequest
            {
                ProjectId = projectGuid.ToString(),
            };
            var models = await _managementClientInterface.GetModelsAsync(request, region).ConfigureAwait(false);
            return models;
        }

        public async Task<IModel> GetModelAsync(string region, Guid projectGuid, Guid modelGuid)
        {
            throwRandomException();

            CheckAndEnforceLogin();

            var request = new GetModelRequest
            {
                ProjectId = projectGuid,
                ModelId = modelGuid,
            };

            return await _managementClientInterface.GetModelAsync(request, region).ConfigureAwait(false);
        }

        public async Task<IProject> GetProjectAsync(string region, Guid projectGuid)
        {
            throwRandomException();

            CheckAndEnforceLogin();

            var request = new GetProjectRequest()
            {
                Id = projectGuid,
            };
            var project = await _managementClientInterface.GetProjectAsync(request, region).ConfigureAwait(false);
            return project;
        }

        public async Task<IProject> AddProjectAsync(string region, IProject project)
        {
            throwRandomException();

            CheckAndEnforceLogin();

            // The caller's IProject is converted to the service type. Its Version is later
            // replaced with ManagementClientInterface.Version inside AddProjectAsync.
            var request = new CreateProjectRequest()
            {
                Project = ManagementClientInterface.MapToProject(project),
            };
            var returnProject = await _managementClientInterface.AddProjectAsync(request, region).ConfigureAwait(false);
            return returnProject;
        }

        /// <summary>
        /// Always queries the configured default region, looking up the user id that
        /// getSessionUserId returns for the current session.
        /// </summary>
        public async Task<Entitlements> GetEntitlementsAsync()
        {
            throwRandomException();

            var id = String.Empty;
            getSessionUserId(ref id);

            GetUserRequest request = new GetUserRequest
            {
                Id = id
            };
            var result = await _managementClientInterface.GetEntitlementsAsync(request, _cloudConfigurationProvider.DefaultRegion).ConfigureAwait(false);
            return result;
        }

        /// <summary>
        /// Runs the login step only for its effect; the user id it obtains is discarded.
        /// </summary>
        public void CheckAndEnforceLogin()
        {
            throwRandomException();

            var id = String.Empty;
            getSessionUserId(ref id);
        }

        /// <summary>
        /// Shared by all instances and read only by throwRandomException.
        /// </summary>
        private static Random rnd = new Random();
    }
}
