/*
 * Starts, checks, ends and invalidates a single-user session on a cloud model through the model
 * service. Each call builds a new ModelServiceClient from the stored configuration provider and
 * PAC cache service. It then passes a fresh session token, generated from the local document
 * metadata accessor with the inherited user and product providers.
 */
using Autodesk.Revit.CloudConfiguration;
using Autodesk.Revit.CloudWorksharing.ModelData.ModelService;
using Autodesk.Revit.CloudWorksharing.ModelData.PacCache;
using Autodesk.Revit.CloudWorksharing.Shared;
using Autodesk.Revit.RS.Common.ClientServer.DataContract.ModelAccess;

namespace Autodesk.Revit.CloudWorksharing.ModelData
{
    internal class SingleUserCloudModelService : ModelServiceBase, ISingleUserCloudModelService
    {
        private readonly ICloudConfigurationProvider _cloudConfigurationProvider;
        private readonly IPacCacheService _pacCacheService;

        public SingleUserCloudModelService(ICloudConfigurationProvider cloudConfigurationProvider, IUserInfoProvider userInfoProvider, IProductInfoProvider productInfoProvider, IPacCacheService pacCacheService)
            : base(userInfoProvider, productInfoProvider)
        {
            _cloudConfigurationProvider = cloudConfigurationProvider;
            _pacCacheService = pacCacheService;
        }

        /// <summary>
        /// Begin and end send the accessor's LocalModelGuid along with the session token, while
        /// check and invalidate send only the token.
        /// </summary>
        public void BeginSingleUserModelSession(ILocalDocumentMetadataAccessor localDocumentMetadataAccessor)
        {
            ModelServiceClient modelServiceClient = new ModelServiceClient(_pacCacheService, _cloudConfigurationProvider);
            modelServiceClient.BeginSingleUserModelSession(localDocumentMetadataAccessor.GenerateServiceModelSessionToken(_userInfoProvider, _productInfoProvider), localDocumentMetadataAccessor.LocalModelGuid);
        }

        /// <summary>
        /// Returns the session owner string reported by the service, unchanged.
        /// </summary>
        public string CheckSingleUserModelSessionOwner(ILocalDocumentMetadataAccessor localDocumentMetadataAccessor)
        {
            ModelServiceClient modelServiceClient = new ModelServiceClient(_pacCacheService, _cloudConfigurationProvider);
            return modelServiceClient.CheckSingleUserModelSessionOwner(localDocumentMetadataAccessor.GenerateServiceModelSessionToken(_userInfoProvider, _productInfoProvider));
        }

        /// <summary>
        /// Must receive the same accessor's LocalModelGuid that BeginSingleUserModelSession sent,
        /// because both methods read it from the same property.
        /// </summary>
        public void EndSingleUserModelSession(ILocalDocumentMetadataAccessor localDocumentMetadataAccessor)
        {
            ModelServiceClient modelServiceClient = new ModelServiceClient(_pacCacheService, _cloudConfigurationProvider);
            modelServiceClient.EndSingleUserModelSession(localDocumentMetadataAccessor.GenerateServiceModelSessionToken(_userInfoProvider, _productInfoProvider), localDocumentMetadataAccessor.LocalModelGuid);
        }

        /// <summary>
        /// Returns the service's string result unchanged; this class keeps no session state of its
        /// own.
        /// </summary>
        public string InvalidateSingleUserModelSession(ILocalDocumentMetadataAccessor localDocumentMetadataAccessor)
        {
            ModelServiceClient modelServiceClient = new ModelServiceClient(_pacCacheService, _cloudConfigurationProvider);
            return modelServiceClient.InvalidateSingleUserModelSession(localDocumentMetadataAccessor.GenerateServiceModelSessionToken(_userInfoProvider, _productInfoProvider));
        }
    }
}
