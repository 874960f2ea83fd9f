using System;
using Autodesk.Revit.RS.Common.ClientServer.DataContract.Model;
using Autodesk.Revit.RS.Common.ClientServer.DataContract.SessionToken;

namespace Autodesk.Revit.CloudWorksharing.Shared
{
    /// <summary>
    /// The cloud identity of an open document: where its central model is, which local copy it is, and
    /// which version of the central it holds.
    /// </summary>
    public interface ILocalDocumentMetadataAccessor
    {
        string Region { get; }
        Guid ProjectGuid { get; }
        Guid CentralModelGuid { get; }
        Guid LocalModelGuid { get; }
        int LatestVersionNumber { get; }
        Guid LatestEpisodeGuid { get; }

        /// <summary>The token that names user, product and model in every call to the model service.</summary>
        ServiceModelSessionToken GenerateServiceModelSessionToken(IUserInfoProvider userInfoProvider, IProductInfoProvider productInfoProvider);

        /// <summary>The version of the central model that the local copy holds.</summary>
        ModelVersion GenerateModelVersion();
    }
}
