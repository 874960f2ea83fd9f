/*
 * Forwards cloud model writes and saves to the model service, converting between local data
 * contracts and service contracts through ModelDataContractMapping. Every method first asks the
 * local document metadata accessor for a fresh service session token, built with the inherited
 * user and product providers. The write-data methods create a new ModelServiceClient on each call.
 * CreateModel, BeginSave, UploadFile and CommitSave instead share one DataStorageDataClient that
 * is built once in the constructor. Access tokens returned by BeginWriteData and BeginSave are the
 * kind of token the check, upload, commit and abort calls take back as input, and credentials from
 * GetWriteDataCredentials feed GetWriteDataTask.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Revit.CloudConfiguration;
using Autodesk.Revit.CloudWorksharing.DocumentManagement;
using Autodesk.Revit.CloudWorksharing.ModelData.ModelService;
using Autodesk.Revit.CloudWorksharing.ModelData.PacCache;
using Autodesk.Revit.CloudWorksharing.Shared;
using Autodesk.Revit.RS.Common.ClientServer.DataContract.Model;
using Autodesk.Revit.RS.Common.ClientServer.DataContract.ModelAccess;

namespace Autodesk.Revit.CloudWorksharing.ModelData
{
    internal class ModelDataWriteService : ModelServiceBase, IModelDataWriteService
    {
        private readonly ICloudConfigurationProvider _cloudConfigurationProvider;
        private readonly IPacCacheService _pacCacheService;
        /// <summary>
        /// Created once and reused by CreateModel, BeginSave, UploadFile and CommitSave. It gets
        /// the same configuration provider and cache service as the per-call ModelServiceClient
        /// instances.
        /// </summary>
        private readonly DataStorageDataClient _dataStorageDataClient;

        public ModelDataWriteService(ICloudConfigurationProvider cloudConfigurationProvider, IUserInfoProvider userInfoProvider, IProductInfoProvider productInfoProvider, IPacCacheService pacCacheService)
            : base(userInfoProvider, productInfoProvider)
        {
            _cloudConfigurationProvider = cloudConfigurationProvider;
            _pacCacheService = pacCacheService;
            _dataStorageDataClient = new DataStorageDataClient(cloudConfigurationProvider, pacCacheService);
        }

        /// <summary>
        /// Only this method and CommitWriteData build the client with the central-locked callback
        /// wrapper; the other calls use the two-argument client constructor. The service receives
        /// the current local model version and the requested target version, and the token it
        /// returns is mapped back to the local contract type.
        /// </summary>
        public DataContracts.ModelDataAccessToken BeginWriteData(ICentralLockedCallBackWrapper centralLockedCallBackWrapper, ILocalDocumentMetadataAccessor localDocumentMetadataAccessor, int targetVersion)
        {
            ModelServiceClient modelServiceClient = new ModelServiceClient(centralLockedCallBackWrapper, _pacCacheService, _cloudConfigurationProvider);
            RS.Common.ClientServer.DataContract.ModelAccess.ModelDataAccessToken rsModelDataAccessToken = modelServiceClient.BeginWriteData(localDocumentMetadataAccessor.GenerateServiceModelSessionToken(_userInfoProvider, _productInfoProvider),
                                                                                                                        localDocumentMetadataAccessor.GenerateModelVersion(),
                                                                                                                        new VersionNumber(targetVersion));
            return ModelDataContractMapping.ToLocalModelDataAccessToken(rsModelDataAccessToken);
        }

        /// <summary>
        /// Maps the local token to the service type and returns the service's answer unchanged.
        /// </summary>
        public bool CheckForPreemptiveCommit(ILocalDocumentMetadataAccessor localDocumentMetadataAccessor, DataContracts.ModelDataAccessToken mdaToken)
        {
            ModelServiceClient modelServiceClient = new ModelServiceClient(_pacCacheService, _cloudConfigurationProvider);
            return modelServiceClient.CheckForPreemptiveCommit(localDocumentMetadataAccessor.GenerateServiceModelSessionToken(_userInfoProvider, _productInfoProvider),
                                                               ModelDataContractMapping.ToRsModelDataAccessToken(mdaToken));
        }

        /// <summary>
        /// Fetches data-writing credentials using only the session token. The result is mapped to
        /// the local contract type so it can later be handed to GetWriteDataTask.
        /// </summary>
        public DataContracts.DataWritingCredentials GetWriteDataCredentials(ILocalDocumentMetadataAccessor localDocumentMetadataAccessor)
        {
            ModelServiceClient modelServiceClient = new ModelServiceClient(_pacCacheService, _cloudConfigurationProvider);
            DataWritingCredentials rsDataWritingCredentials = modelServiceClient.GetWriteDataCredentials(localDocumentMetadataAccessor.GenerateServiceModelSessionToken(_userInfoProvider, _productInfoProvider));
            return ModelDataContractMapping.ToLocalDataWritingCredentials(rsDataWritingCredentials);
        }

        /// <summary>
        /// Wraps the mapped resource and the local file name in a WriteDataRecord and returns the
        /// client's task without waiting on it. The caller keeps the CancellationTokenSource and
        /// cancels through it.
        /// </summary>
        public Task GetWriteDataTask(ILocalDocumentMetadataAccessor localDocumentMetadataAccessor,
                                                                DataContracts.DataWritingCredentials credentials, DataContracts.ModelDataResource resource, string localFileName, CancellationTokenSource cts)
        {
            ModelServiceClient modelServiceClient = new ModelServiceClient(_pacCacheService, _cloudConfigurationProvider);
            WriteDataRecord rec = new WriteDataRecord(ModelDataContractMapping.ToRsModelDataResource(resource), localFileName);
            Task task = modelServiceClient.GetWriteDataTask(localDocumentMetadataAccessor.GenerateServiceModelSessionToken(_userInfoProvider, _productInfoProvider),
                                                            ModelDataContractMapping.ToRsDataWritingCredentials(credentials), rec, cts);
            return task;
        }

        /// <summary>
        /// Builds the new ModelVersion from newModelVersion, the episode GUID and the accessor's
        /// LocalModelGuid, sends folder, name and comment as CommitWriteDataInfo, and returns the
        /// GUID of the model identity the service reports. For example, newModelVersion 5 becomes
        /// VersionNumber 5, paired with that history check info.
        /// </summary>
        public Guid CommitWriteData(ICentralLockedCallBackWrapper centralLockedCallBackWrapper, ILocalDocumentMetadataAccessor localDocumentMetadataAccessor, DataContracts.ModelDataAccessToken mdaToken,
                                                 IList<DataContracts.ModelDataResource> resources, int newModelVersion, Guid newEpisodeGuid, bool enableCloudWorksharing, string folderId, string modelName, string comment)
        {
            ModelServiceClient modelServiceClient = new ModelServiceClient(centralLockedCallBackWrapper, _pacCacheService, _cloudConfigurationProvider);
            ModelIdentity rsModelIdentity = modelServiceClient.CommitWriteData(localDocumentMetadataAccessor.GenerateServiceModelSessionToken(_userInfoProvider, _productInfoProvider), ModelDataContractMapping.ToRsModelDataAccessToken(mdaToken),
                                                                        new ModelVersion(new VersionNumber(newModelVersion), new ModelHistoryCheckInfo(new EpisodeGuid(new GUIDValue(newEpisodeGuid)), new GUIDValue(localDocumentMetadataAccessor.LocalModelGuid))),
                                                                        new ModelService.CommitWriteDataInfo() { FolderId = folderId, ModelName = modelName, Comment = comment },
                                                                        ModelDataContractMapping.ToRsModelDataResourceList(resources), enableCloudWorksharing);
            return rsModelIdentity.IdentityGUID.GUID;
        }

        /// <summary>
        /// Releases the write access named by the token; nothing is returned to the caller.
        /// </summary>
        public void AbortWriteData(ILocalDocumentMetadataAccessor localDocumentMetadataAccessor, DataContracts.ModelDataAccessToken dataAccessToken)
        {
            ModelServiceClient modelServiceClient = new ModelServiceClient(_pacCacheService, _cloudConfigurationProvider);
            modelServiceClient.AbortWriteData(localDocumentMetadataAccessor.GenerateServiceModelSessionToken(_userInfoProvider, _productInfoProvider), ModelDataContractMapping.ToRsModelDataAccessToken(dataAccessToken));
        }

        /// <summary>
        /// Starts the sync with the session token and the current local model version, and hands
        /// back the client's task as is.
        /// </summary>
        public Task StartSyncWithCentralAsync(ILocalDocumentMetadataAccessor localDocumentMetadataAccessor)
        {
            ModelServiceClient modelServiceClient = new ModelServiceClient(_pacCacheService, _cloudConfigurationProvider);
            return modelServiceClient.StartSyncWithCentralAsync(localDocumentMetadataAccessor.GenerateServiceModelSessionToken(_userInfoProvider, _productInfoProvider), localDocumentMetadataAccessor.GenerateModelVersion());
        }

        /// <summary>
        /// Creates the model for the current product release, data format and permissions format.
        /// toCreateSingleUserModel true marks it SingleUserSessionActive and false marks it
        /// NoSessionActive; the new model identity GUID is returned.
        /// </summary>
        public Guid CreateModel(ILocalDocumentMetadataAccessor localDocumentMetadataAccessor, bool toCreateSingleUserModel)
        {
            ModelIdentity modelIdentity = _dataStorageDataClient.CreateModel(localDocumentMetadataAccessor.GenerateServiceModelSessionToken(_userInfoProvider, _productInfoProvider),
                string.Empty,
                ProductReleaseVersion.CurrentRelease,
                DataFormatVersion.CurrentDataFormat,
                PermissionsFormatVersion.CurrentPermissionsFormat,
                toCreateSingleUserModel ? ModelProperties.SingleUserSessionActive : ModelProperties.NoSessionActive);
            return modelIdentity.IdentityGUID.GUID;
        }

        /// <summary>
        /// Opens a save against targetVersion on the shared data storage client.
        /// bFirstPassForCreateNewCentral is passed through unchanged, as it is again in CommitSave.
        /// </summary>
        public DataContracts.ModelDataAccessToken BeginSave(ILocalDocumentMetadataAccessor localDocumentMetadataAccessor, int targetVersion, bool bFirstPassForCreateNewCentral)
        {
            RS.Common.ClientServer.DataContract.ModelAccess.ModelDataAccessToken rsModelDataAccessToken = _dataStorageDataClient.BeginSave(localDocumentMetadataAccessor.GenerateServiceModelSessionToken(_userInfoProvider, _productInfoProvider),
                                                                                                                        new VersionNumber(targetVersion),
                                                                                                                        bFirstPassForCreateNewCentral);
            return ModelDataContractMapping.ToLocalModelDataAccessToken(rsModelDataAccessToken);
        }

        /// <summary>
        /// Uploads strLocalSrcFile to strServerDestFile under the save token and returns the
        /// client's success flag.
        /// </summary>
        public bool UploadFile(ILocalDocumentMetadataAccessor localDocumentMetadataAccessor, DataContracts.ModelDataAccessToken dataAccessToken, string strLocalSrcFile, string strServerDestFile)
        {
            return _dataStorageDataClient.UploadFile(localDocumentMetadataAccessor.GenerateServiceModelSessionToken(_userInfoProvider, _productInfoProvider),
                                                     ModelDataContractMapping.ToRsModelDataAccessToken(dataAccessToken),
                                                     strLocalSrcFile, strServerDestFile);
        }

        /// <summary>
        /// Finishes the save opened with the token, attaching the target version, folder, name,
        /// comment and latest episode GUID, and returns the resulting model identity GUID.
        /// </summary>
        public Guid CommitSave(ILocalDocumentMetadataAccessor localDocumentMetadataAccessor, DataContracts.ModelDataAccessToken modelDataAccessToken, int targetVersion, Guid latestEpisodeGUID,
                               string folderId, string modelName, string comment, bool bFirstPassForCreateNewCentral)
        {
            ModelIdentity modelIdentity = _dataStorageDataClient.CommitSave(localDocumentMetadataAccessor.GenerateServiceModelSessionToken(_userInfoProvider, _productInfoProvider),
                                                                                                                        ModelDataContractMapping.ToRsModelDataAccessToken(modelDataAccessToken),
                                                                                                                        new VersionNumber(targetVersion),
                                                                                                                        new ModelService.CommitWriteDataInfo() { FolderId = folderId, ModelName = modelName, Comment = comment },
                                                                                                                        new EpisodeGuid(new GUIDValue(latestEpisodeGUID)),
                                                                                                                        bFirstPassForCreateNewCentral);

            return modelIdentity.IdentityGUID.GUID;
        }
    }
}
