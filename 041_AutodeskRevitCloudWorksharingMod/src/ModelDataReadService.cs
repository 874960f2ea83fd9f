/*
 * Serves the read side of cloud model data. Almost every method builds a session token from the
 * local document metadata and the user and product info providers held by ModelServiceBase. It
 * then creates a new ModelServiceClient and converts arguments and results through
 * ModelDataContractMapping. BeginReadData returns the resource list, an access token and a reset
 * flag; the resource list and token feed CreateResourceDownloadHelper, and the token is needed
 * again by the token-based ReadData and by EndReadData. GetModelStates instead calls a
 * region-specific IModelDataClient and waits on its async call. ModelExists uses a single
 * DataStorageDataClient that the constructor builds.
 */
using Autodesk.Revit.CloudWorksharing.ModelData.ModelService;
using Autodesk.Revit.DB;
using Autodesk.Revit.RS.Common.ClientServer.DataContract.ModelAccess;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Autodesk.C4R.Model.Client;
using Autodesk.Revit.CloudConfiguration;
using Autodesk.Revit.CloudWorksharing.ModelData.PacCache;
using Autodesk.Revit.CloudWorksharing.Shared;
using Autodesk.Revit.CloudWorksharing.ModelData.DataContracts;
using ReadDataOption = Autodesk.Revit.CloudWorksharing.ModelData.DataContracts.ReadDataOption;
using ModelStates = Autodesk.Revit.CloudWorksharing.ModelData.DataContracts.ModelStates;
using ModelDataAccessToken = Autodesk.Revit.CloudWorksharing.ModelData.DataContracts.ModelDataAccessToken;
using ModelDataResourceInfo = Autodesk.Revit.CloudWorksharing.ModelData.DataContracts.ModelDataResourceInfo;
using ModelDataResourceMetadata = Autodesk.Revit.CloudWorksharing.ModelData.DataContracts.ModelDataResourceMetadata;
using IResourceDownloadHelper = Autodesk.Revit.CloudWorksharing.ModelData.ModelService.SignedUriHelper.IResourceDownloadHelper;
using ResourceDownloadHelper = Autodesk.Revit.CloudWorksharing.ModelData.ModelService.SignedUriHelper.ResourceDownloadHelper;
using Autodesk.C4R.Model.Client.DataContracts;
using ModelState = Autodesk.Revit.RS.Common.ClientServer.DataContract.Model.ModelState;


namespace Autodesk.Revit.CloudWorksharing.ModelData
{
    public class ModelDataReadService : ModelServiceBase, IModelDataReadService
    {
        private readonly ICloudConfigurationProvider _cloudConfigurationProvider;
        private readonly ICloudWorksharingClientProvider<IModelDataClient> _modelDataClientProvider;
        private readonly IPacCacheService _pacCacheService;
        /// <summary>
        /// Built once in the constructor from the same configuration provider and PAC cache, and
        /// reused on every ModelExists call.
        /// </summary>
        private readonly DataStorageDataClient _dataStorageDataClient;

        public ModelDataReadService(
            ICloudConfigurationProvider cloudConfigurationProvider,
            ICloudWorksharingClientProvider<IModelDataClient> modelDataClientProvider,
            IUserInfoProvider userInfoProvider,
            IProductInfoProvider productInfoProvider,
            IPacCacheService pacCacheService)
            : base (userInfoProvider, productInfoProvider)
        {
            _cloudConfigurationProvider = cloudConfigurationProvider;
            _modelDataClientProvider = modelDataClientProvider;
            _pacCacheService = pacCacheService;
            _dataStorageDataClient = new DataStorageDataClient(cloudConfigurationProvider, pacCacheService);
        }

        /// <summary>
        /// Returns the resources to read, each paired with its metadata, along with the access
        /// token that later calls require and the flag telling the caller whether to reset its
        /// local model-data folder.
        /// </summary>
        public (List<Tuple<ModelDataResourceInfo, ModelDataResourceMetadata>>, ModelDataAccessToken, bool) BeginReadData(
            ICentralLockedCallBackWrapper centralLockedCallBackWrapper, 
            ILocalDocumentMetadataAccessor localDocumentMetadataAccessor, 
            ReadDataOption readDataOption)
        {
            // Get the data resource and data storage servers instances to call
            ModelServiceClient modelServiceClient = new ModelServiceClient(
                centralLockedCallBackWrapper, 
                _pacCacheService, 
                _cloudConfigurationProvider);

            // The access token and the reset flag come back through out parameters, while the
            // return value is a sequence of tuples of RS info, RS metadata and episode GUID.
            var res = modelServiceClient.BeginReadData(
                localDocumentMetadataAccessor.GenerateServiceModelSessionToken(_userInfoProvider, _productInfoProvider),
                localDocumentMetadataAccessor.GenerateModelVersion(),
                out RS.Common.ClientServer.DataContract.ModelAccess.ModelDataAccessToken dataAccessToken,
                out bool resetLocalModelDataFolder,
                ModelDataContractMapping.ToRsReadDataOption(readDataOption));

            // For each tuple, Item3, the episode GUID, is stored as VersionEpisodeGuid on the
            // local info. The list keeps the order the service returned.
            return (
                res.Select(x => new Tuple<ModelDataResourceInfo, ModelDataResourceMetadata>(
                    ModelDataContractMapping.ToLocalModelDataResourceInfo(x.Item1, x.Item3),
                    ModelDataContractMapping.ToLocalModelDataResourceMetadata(x.Item2))).ToList(),
                ModelDataContractMapping.ToLocalModelDataAccessToken(dataAccessToken),
                resetLocalModelDataFolder);
        }

        /// <summary>
        /// Converts the pairs back to RS types for the helper; each VersionEpisodeGuid is dropped
        /// by the mapping. The pairs go into a list rather than a dictionary, so repeated resource
        /// infos are kept.
        /// </summary>
        public IResourceDownloadHelper CreateResourceDownloadHelper(
            List<Tuple<ModelDataResourceInfo, ModelDataResourceMetadata>> resources,
            ModelDataAccessToken dataAccessToken)
        {
            return new ResourceDownloadHelper(
                _cloudConfigurationProvider,
                resources.Select(x => new KeyValuePair<RS.Common.ClientServer.DataContract.Model.ModelDataResourceInfo, RS.Common.ClientServer.DataContract.Model.ModelDataResourceMetadata>(
                    ModelDataContractMapping.ToRsModelDataResourceInfo(x.Item1),
                    ModelDataContractMapping.ToRsModelDataResourceMetadata(x.Item2))).ToList(),
                ModelDataContractMapping.ToRsModelDataAccessToken(dataAccessToken));
        }

        public void ReadData(
            ILocalDocumentMetadataAccessor localDocumentMetadataAccessor, 
            ModelDataAccessToken dataAccessToken,
            ModelDataResourceInfo resourceInfoToRead, 
            string strLocalDataFile, 
            IResourceDownloadHelper resourceDownloadHelper)
        {
            // Unlike BeginReadData and EndReadData, this client is built without a central-locked
            // callback wrapper.
            ModelServiceClient modelServiceClient = new ModelServiceClient(_pacCacheService, _cloudConfigurationProvider);
            // The episode GUID is passed separately because the RS resource info built here does
            // not carry it. A helper that is not a ResourceDownloadHelper arrives as null through
            // the as cast.
            modelServiceClient.ReadData(
                localDocumentMetadataAccessor.GenerateServiceModelSessionToken(_userInfoProvider, _productInfoProvider),
                ModelDataContractMapping.ToRsModelDataAccessToken(dataAccessToken),
                ModelDataContractMapping.ToRsModelDataResourceInfo(resourceInfoToRead),
                resourceInfoToRead.VersionEpisodeGuid,
                strLocalDataFile,
                resourceDownloadHelper as ResourceDownloadHelper);
        }

        /// <summary>
        /// Reads one file straight from a signed URI by file name and episode GUID, without an
        /// access token or download helper.
        /// </summary>
        public void ReadData(
            ILocalDocumentMetadataAccessor localDocumentMetadataAccessor,
            string resourceFileName,
            Guid latestEpisodeGuid,
            Uri signedUri, 
            string localDataFile)
        {
            ModelServiceClient modelServiceClient = new ModelServiceClient(_pacCacheService, _cloudConfigurationProvider);
            modelServiceClient.ReadData(
                localDocumentMetadataAccessor.GenerateServiceModelSessionToken(_userInfoProvider, _productInfoProvider),
                resourceFileName,
                latestEpisodeGuid,
                signedUri,
                localDataFile);
        }

        public void EndReadData(
            ICentralLockedCallBackWrapper centralLockedCallBackWrapper,
            ILocalDocumentMetadataAccessor localDocumentMetadataAccessor,
            ModelDataAccessToken dataAccessToken,
            Guid clientModelId)
        {
            // Built with the callback wrapper, as in BeginReadData.
            ModelServiceClient modelServiceClient = new ModelServiceClient(
                centralLockedCallBackWrapper, 
                _pacCacheService, 
                _cloudConfigurationProvider);
            
            // Ends the read session with the token from BeginReadData and the caller's client
            // model id.
            modelServiceClient.EndReadData(
                localDocumentMetadataAccessor.GenerateServiceModelSessionToken(_userInfoProvider, _productInfoProvider),
                ModelDataContractMapping.ToRsModelDataAccessToken(dataAccessToken),
                clientModelId);
        }

        public void RegisterClientModelId(ILocalDocumentMetadataAccessor localDocumentMetadataAccessor, Guid clientModelId)
        {
            var modelServiceClient = new ModelServiceClient(_pacCacheService, _cloudConfigurationProvider);
            // Sends only the session token and the client model id.
            modelServiceClient.RegisterClientModelId(
                localDocumentMetadataAccessor.GenerateServiceModelSessionToken(_userInfoProvider, _productInfoProvider),
                clientModelId);
        }

        public ModelStates GetModelStates(ILocalDocumentMetadataAccessor localDocumentMetadataAccessor)
        {
            // The client is chosen by the document's region.
            var modelDataClient = _modelDataClientProvider.GetClient(localDocumentMetadataAccessor.Region);
            // Blocks the calling thread until the async request finishes; GetAwaiter().GetResult()
            // rethrows a failure as its original exception, not an AggregateException.
            var res = modelDataClient.GetModelStatesAsync(new ModelBasedRequest
            {
                ProjectGuid = localDocumentMetadataAccessor.ProjectGuid,
                ModelGuid = localDocumentMetadataAccessor.CentralModelGuid,
                ClientModelGuid = localDocumentMetadataAccessor.LocalModelGuid,
                LocalMachineName = Environment.MachineName,
                LocalModelVersion = localDocumentMetadataAccessor.LatestVersionNumber,
                LatestEpisodeGuid = localDocumentMetadataAccessor.LatestEpisodeGuid
            }).GetAwaiter().GetResult();
            return ModelDataContractMapping.ToLocalModelStates(res);
        } 

        public bool IsUpToDate(ILocalDocumentMetadataAccessor localDocumentMetadataAccessor)
        {
            var modelServiceClient = new ModelServiceClient(_pacCacheService, _cloudConfigurationProvider);
            // Asks the service whether the local model version built from the metadata is current.
            return modelServiceClient.IsUpToDate(
                localDocumentMetadataAccessor.GenerateServiceModelSessionToken(_userInfoProvider, _productInfoProvider),
                localDocumentMetadataAccessor.GenerateModelVersion());
        }

        public bool ModelExists(ILocalDocumentMetadataAccessor localDocumentMetadataAccessor)
        {
            // Uses the shared data storage client rather than a new ModelServiceClient; only the
            // session token is sent.
            var sessionToken = localDocumentMetadataAccessor.GenerateServiceModelSessionToken(_userInfoProvider, _productInfoProvider);

            return _dataStorageDataClient.ModelExists(sessionToken);
        }
    }
}
