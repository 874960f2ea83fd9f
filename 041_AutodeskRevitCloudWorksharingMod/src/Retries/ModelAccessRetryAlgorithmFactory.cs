/*
 * Creates contention-aware retry algorithms for model access. The session token is generated once,
 * when the algorithm is created, from the document metadata accessor and the stored user and
 * product providers. It is handed to a ModelAccessContentionRetryAlgo together with the access
 * description and the central-locked callback wrapper.
 */
using Autodesk.Revit.CloudWorksharing.ModelData.ModelService;
using Autodesk.Revit.CloudWorksharing.Shared;

namespace Autodesk.Revit.CloudWorksharing.ModelData.Retries
{
    public class ModelAccessRetryAlgorithmFactory : IModelAccessRetryAlgorithmFactory
    {
        private readonly IUserInfoProvider _userInfoProvider;
        private readonly IProductInfoProvider _productInfoProvider;

        public ModelAccessRetryAlgorithmFactory(IUserInfoProvider userInfoProvider, IProductInfoProvider productInfoProvider)
        {
            _userInfoProvider = userInfoProvider;
            _productInfoProvider = productInfoProvider;
        }
        public IModelAccessRetryAlgorithm CreateModelAccessContentionRetryAlgo(ILocalDocumentMetadataAccessor localDocumentMetadataAccessor, ICentralLockedCallBackWrapper centralLockedCallBackWrapper, string accessDescription)
        {
            RS.Common.ClientServer.DataContract.SessionToken.ServiceModelSessionToken rsToken = localDocumentMetadataAccessor.GenerateServiceModelSessionToken(_userInfoProvider, _productInfoProvider);
            return new ModelAccessContentionRetryAlgo(rsToken, accessDescription, centralLockedCallBackWrapper);
        }
    }
}
