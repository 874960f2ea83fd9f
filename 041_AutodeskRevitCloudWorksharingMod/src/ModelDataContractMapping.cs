/*
 * Converts values between the add-in's local DataContracts types and the RS ClientServer contract
 * types, plus one C4R model-states response. ModelDataReadService uses it to turn local arguments
 * into RS values for ModelServiceClient and to turn RS results back into local ones. Enums are
 * converted by plain numeric casts, so the matching enums must keep the same numeric values. Other
 * types are rebuilt field by field. The local resource info carries a VersionEpisodeGuid that the
 * conversion to RS does not copy, so callers must pass that GUID separately.
 */
using Autodesk.C4R.Model.Client.DataContracts;
using ArgumentOutOfRangeException = System.ArgumentOutOfRangeException;
using DataWritingCredentialsRs = Autodesk.Revit.RS.Common.ClientServer.DataContract.ModelAccess.DataWritingCredentials;
using GetModelStatesResponse = Autodesk.C4R.Model.Client.DataContracts.GetModelStatesResponse;
using GUIDValue = Autodesk.C4R.Model.Client.DataContracts.GUIDValue;
using ModelAccessResponse = Autodesk.C4R.Model.Client.DataContracts.ModelAccessResponse;
using ModelData = Autodesk.Revit.RS.Common.ClientServer.DataContract.Model.ModelData;
using ModelDataAccessTokenRs = Autodesk.Revit.RS.Common.ClientServer.DataContract.ModelAccess.ModelDataAccessToken;
using ModelDataResource = Autodesk.Revit.RS.Common.ClientServer.DataContract.Model.ModelDataResource;
using ModelDataResourceId = Autodesk.Revit.RS.Common.ClientServer.DataContract.Model.ModelDataResourceId;
using ModelDataResourceInfoRs = Autodesk.Revit.RS.Common.ClientServer.DataContract.Model.ModelDataResourceInfo;
using ModelDataResourceLimitedInfoRs = Autodesk.Revit.RS.Common.ClientServer.DataContract.Model.ModelDataResourceLimitedInfo;
using ModelDataResourceMetadataRs = Autodesk.Revit.RS.Common.ClientServer.DataContract.Model.ModelDataResourceMetadata;
using ModelDataResourceType = Autodesk.Revit.RS.Common.ClientServer.DataContract.Model.ModelDataResourceType;
using ModelDataResourceTypeRs = Autodesk.Revit.RS.Common.ClientServer.DataContract.Model.ModelDataResourceType;
using ModelDataResourceWriteActionRs = Autodesk.Revit.RS.Common.ClientServer.DataContract.Model.ModelDataResourceWriteAction;
using ModelDataResponse = Autodesk.C4R.Model.Client.DataContracts.GetModelDataResponse;
using ModelDataResponseState = Autodesk.C4R.Model.Client.DataContracts.ModelDataResponseState;
using ModelDataSignedUri = Autodesk.C4R.Model.Client.DataContracts.ModelDataSignedUri;
using ModelDataState = Autodesk.C4R.Model.Client.DataContracts.ModelDataState;
using ModelMetadata = Autodesk.C4R.Model.Client.DataContracts.ModelMetadata;
using ModelDataResourceLimitedInfoRs_AccessProperties = Autodesk.Revit.RS.Common.ClientServer.DataContract.Model.AccessProperties;
using ModelDataResourceLimitedInfoRs_ReferencedFile = Autodesk.Revit.RS.Common.ClientServer.DataContract.Model.ReferencedFile;
using ModelDataResourceLimitedInfoRs_VersioningProperties = Autodesk.Revit.RS.Common.ClientServer.DataContract.Model.VersioningProperties;
using ModelFileInfo = Autodesk.C4R.Model.Client.DataContracts.ModelFileInfo;
using ModelState = Autodesk.C4R.Model.Client.DataContracts.ModelState;
using ReadDataOption = Autodesk.Revit.RS.Common.ClientServer.DataContract.ModelAccess.ReadDataOption;
using ReferencedFileInfo = Autodesk.C4R.Model.Client.DataContracts.ReferencedFileInfo;
using RegisterClientModelResponse = Autodesk.C4R.Model.Client.DataContracts.RegisterClientModelResponse;
using RequestModelDataResponse = Autodesk.C4R.Model.Client.DataContracts.RequestModelDataResponse;
using RevisionInfo = Autodesk.C4R.Model.Client.DataContracts.RevisionInfo;
using ServiceModelAccessType = Autodesk.C4R.Model.Client.DataContracts.ModelAccessType;
using VersioningInfo = Autodesk.C4R.Model.Client.DataContracts.ModelDataResourceInfo;
using DataContracts = Autodesk.Revit.CloudWorksharing.ModelData.DataContracts;
using System;
using System.Linq;

namespace Autodesk.Revit.CloudWorksharing.ModelData
{
    using ModelPtr = RS.Common.ClientServer.DataContract.Model.ModelPtr;
    using DocumentHistoryId = RS.Common.ClientServer.DataContract.Model.DocumentHistoryId;
    using EpisodeGuid = RS.Common.ClientServer.DataContract.Model.EpisodeGuid;
    using System.Collections.Generic;

    internal static class ModelDataContractMapping
    {
        /// <summary>
        /// Copies only the data and runtime states; the other fields of the response are dropped.
        /// </summary>
        internal static DataContracts.ModelStates ToLocalModelStates(GetModelStatesResponse response)
        {
            return new DataContracts.ModelStates
            {
                DataState = response.DataState,
                RuntimeState = response.RuntimeState,
            };
        }

        /// <summary>
        /// A numeric enum cast does not check the value, so a local value with no RS counterpart is
        /// passed through unchanged as the same number and does not throw.
        /// </summary>
        internal static ReadDataOption ToRsReadDataOption(DataContracts.ReadDataOption readDataOption)
        {
            return (ReadDataOption)readDataOption;
        }

        /// <summary>
        /// Numeric cast in the other direction; for example, RS value 3 becomes local value 3,
        /// whatever name that number has.
        /// </summary>
        internal static DataContracts.ModelDataResourceType ToLocalModelDataResourceType(ModelDataResourceTypeRs resourceType)
        {
            return (DataContracts.ModelDataResourceType)resourceType;
        }

        /// <summary>
        /// Rebuilds the identifier through its constructor, using the type conversion above and the
        /// unchanged resource number.
        /// </summary>
        internal static DataContracts.ModelDataResourceId ToLocalModelDataResourceId(ModelDataResourceId src)
        {
            return new DataContracts.ModelDataResourceId(ToLocalModelDataResourceType(src.ResourceType),
                src.ResourceNumber);
        }

        /// <summary>
        /// Casts the local resource type to the RS type for the RS constructor, so both resource
        /// type enums must share their numeric values.
        /// </summary>
        internal static ModelDataResourceId ToRsModelDataResourceId(DataContracts.ModelDataResourceId src)
        {
            return new ModelDataResourceId((ModelDataResourceTypeRs)src.ResourceType, src.ResourceNumber);
        }

        /// <summary>
        /// The episode GUID is a separate argument because the RS info is not read for it here;
        /// BeginReadData supplies the third item of each result tuple.
        /// </summary>
        internal static DataContracts.ModelDataResourceInfo ToLocalModelDataResourceInfo(ModelDataResourceInfoRs src, Guid versionEpisodeGuid)
        {
            return new DataContracts.ModelDataResourceInfo
            {
                ResourceId = ToLocalModelDataResourceId(src.ResourceId),
                Revision = src.Revision,
                ResourceFileName = src.ResourceFileName,
                TimelineVersion = src.TimelineVersion,
                VersionEpisodeGuid = versionEpisodeGuid
            };
        }

        internal static ModelDataResourceInfoRs ToRsModelDataResourceInfo(DataContracts.ModelDataResourceInfo src)
        {
            // Revision goes through the constructor and the file name and timeline version through
            // the initializer. VersionEpisodeGuid is not carried over, so ReadData passes it to
            // the client beside the converted info.
            return new ModelDataResourceInfoRs(ToRsModelDataResourceId(src.ResourceId), src.Revision)
            {
                ResourceFileName = src.ResourceFileName,
                TimelineVersion = src.TimelineVersion
            };
        }

        internal static DataContracts.ModelDataResourceMetadata ToLocalModelDataResourceMetadata(ModelDataResourceMetadataRs src)
        {
            // Only the resource size is copied.
            return new DataContracts.ModelDataResourceMetadata
            {
                ResourceSize = src.ResourceSize,
            };
        }

        internal static ModelDataResourceMetadataRs ToRsModelDataResourceMetadata(DataContracts.ModelDataResourceMetadata src)
        {
            return new ModelDataResourceMetadataRs(src.ResourceSize);
        }

        internal static DataContracts.ModelDataAccessToken ToLocalModelDataAccessToken(ModelDataAccessTokenRs src)
        {
            // Unwraps the RS token. The access GUID sits inside one GUIDValue, and the creation
            // date is an EpisodeGuid wrapping a GUIDValue, so the local token holds both as plain
            // Guids.
            return new DataContracts.ModelDataAccessToken
            {
                AccessGuid = src.AccessGuid.GUID,
                CreationDate = src.CreationDate.GUIDValue.GUID,
            };
        }

        internal static ModelDataAccessTokenRs ToRsModelDataAccessToken(DataContracts.ModelDataAccessToken src)
        {
            // Inverse of ToLocalModelDataAccessToken: it wraps both Guids again, so a
            // local-to-RS-to-local round trip keeps the same two values.
            return new ModelDataAccessTokenRs(
                new RS.Common.ClientServer.DataContract.Model.GUIDValue(src.AccessGuid),
                new EpisodeGuid(
                    new RS.Common.ClientServer.DataContract.Model.GUIDValue(src.CreationDate)));
        }

        internal static DataContracts.DataWritingCredentials ToLocalDataWritingCredentials(DataWritingCredentialsRs src)
        {
            // Copies all five credential fields unchanged, including Expiration, with no check on
            // their values.
            return new DataContracts.DataWritingCredentials
            {
                Path = src.Path,
                AccessKey = src.AccessKey,
                SecretAccessKey = src.SecretAccessKey,
                SessionToken = src.SessionToken,
                Expiration = src.Expiration
            };
        }

        internal static DataWritingCredentialsRs ToRsDataWritingCredentials(DataContracts.DataWritingCredentials src)
        {
            return new DataWritingCredentialsRs(src.Path, src.AccessKey, src.SecretAccessKey, src.SessionToken,
                src.Expiration);
        }

        internal static ModelDataResourceWriteActionRs ToRsModelDataResourceWriteAction(DataContracts.ModelDataResourceWriteAction src)
        {
            // Numeric cast, so both write-action enums must share values.
            return (ModelDataResourceWriteActionRs)src;
        }

        internal static ModelDataResource ToRsModelDataResource(DataContracts.ModelDataResource src)
        {
            // Id and Operation go through the converters above; every other field is assigned
            // directly.
            return new ModelDataResource
            {
                Id = ToRsModelDataResourceId(src.Id),
                Revision = src.Revision,
                Name = src.Name,
                Version = src.Version,
                Operation = ToRsModelDataResourceWriteAction(src.Operation),
                ResourceObject = src.ResourceObject,
                Size = src.Size
            };
        }

        internal static List<ModelDataResource> ToRsModelDataResourceList(IList<DataContracts.ModelDataResource> resources)
        {
            // Keeps the input order and returns an empty list for an empty input; a null list
            // makes Select throw ArgumentNullException.
            return resources.Select(ToRsModelDataResource).ToList();
        }
    }
}
