using System.Collections.Generic;
using Autodesk.Revit.CloudConfiguration;
using Autodesk.Revit.RS.Common.ClientServer.DataContract.Model;
using Autodesk.Revit.RS.Common.ClientServer.DataContract.ModelAccess;

namespace Autodesk.Revit.CloudWorksharing.ModelData.ModelService.SignedUriHelper
{
    /// <summary>
    /// The resources of one read, with their sizes, so each download can be checked.
    /// </summary>
    public interface IResourceDownloadHelper
    {
        long ExpectedSize(ModelDataResourceInfo resourceInfo);
    }

    public class ResourceDownloadHelper : IResourceDownloadHelper
    {
        private readonly ICloudConfigurationProvider _cloudConfigurationProvider;
        private readonly List<KeyValuePair<ModelDataResourceInfo, ModelDataResourceMetadata>> _resources;
        private readonly ModelDataAccessToken _dataAccessToken;

        public ResourceDownloadHelper(ICloudConfigurationProvider cloudConfigurationProvider,
            List<KeyValuePair<ModelDataResourceInfo, ModelDataResourceMetadata>> resources,
            ModelDataAccessToken dataAccessToken)
        {
            _cloudConfigurationProvider = cloudConfigurationProvider;
            _resources = resources;
            _dataAccessToken = dataAccessToken;
        }

        /// <summary>
        /// The size the read announced for the resource, or -1 when it is not one of this read's.
        /// </summary>
        public long ExpectedSize(ModelDataResourceInfo resourceInfo)
        {
            foreach (var resource in _resources)
            {
                if (resource.Key.ResourceId.Equals(resourceInfo.ResourceId) && resource.Key.Revision == resourceInfo.Revision)
                {
                    return resource.Value.ResourceSize;
                }
            }

            return -1;
        }
    }
}
