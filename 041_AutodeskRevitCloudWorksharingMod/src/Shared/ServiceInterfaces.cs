using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Revit.CloudWorksharing.ModelData;
using Autodesk.Revit.CloudWorksharing.ModelData.DataContracts;
using Autodesk.Revit.CloudWorksharing.ModelData.ModelService.SignedUriHelper;

namespace Autodesk.Revit.CloudWorksharing.Shared
{
    /// <summary>
    /// Read side of a cloud model, for one local document: each call takes that document's metadata
    /// accessor. Only BeginReadData and EndReadData take a central-locked callback.
    /// </summary>
    public interface IModelDataReadService
    {
        (List<Tuple<ModelDataResourceInfo, ModelDataResourceMetadata>>, ModelDataAccessToken, bool) BeginReadData(ICentralLockedCallBackWrapper centralLockedCallBackWrapper, ILocalDocumentMetadataAccessor localDocumentMetadataAccessor, ReadDataOption readDataOption);
        /// <summary>
        /// Built from the resources and access token that BeginReadData returned.
        /// </summary>
        IResourceDownloadHelper CreateResourceDownloadHelper(List<Tuple<ModelDataResourceInfo, ModelDataResourceMetadata>> resources, ModelDataAccessToken dataAccessToken);
        void ReadData(ILocalDocumentMetadataAccessor localDocumentMetadataAccessor, ModelDataAccessToken dataAccessToken, ModelDataResourceInfo resourceInfoToRead, string strLocalDataFile, IResourceDownloadHelper resourceDownloadHelper);
        /// <summary>
        /// This overload reads by signed address and episode, with no access token.
        /// </summary>
        void ReadData(ILocalDocumentMetadataAccessor localDocumentMetadataAccessor, string resourceFileName, Guid latestEpisodeGuid, Uri signedUri, string localDataFile);
        void EndReadData(ICentralLockedCallBackWrapper centralLockedCallBackWrapper, ILocalDocumentMetadataAccessor localDocumentMetadataAccessor, ModelDataAccessToken dataAccessToken, Guid clientModelId);
        void RegisterClientModelId(ILocalDocumentMetadataAccessor localDocumentMetadataAccessor, Guid clientModelId);
        ModelStates GetModelStates(ILocalDocumentMetadataAccessor localDocumentMetadataAccessor);
        bool IsUpToDate(ILocalDocumentMetadataAccessor localDocumentMetadataAccessor);
        bool ModelExists(ILocalDocumentMetadataAccessor localDocumentMetadataAccessor);
    }

    /// <summary>
    /// Write side of a cloud model, for one local document. Versions are plain ints here, and
    /// commits return the new episode as a Guid.
    /// </summary>
    public interface IModelDataWriteService
    {
        ModelDataAccessToken BeginWriteData(ICentralLockedCallBackWrapper centralLockedCallBackWrapper, ILocalDocumentMetadataAccessor localDocumentMetadataAccessor, int targetVersion);
        bool CheckForPreemptiveCommit(ILocalDocumentMetadataAccessor localDocumentMetadataAccessor, ModelDataAccessToken mdaToken);
        DataWritingCredentials GetWriteDataCredentials(ILocalDocumentMetadataAccessor localDocumentMetadataAccessor);
        /// <summary>
        /// The returned task performs the upload. Callers stop it through cts.
        /// </summary>
        Task GetWriteDataTask(ILocalDocumentMetadataAccessor localDocumentMetadataAccessor, DataWritingCredentials credentials, ModelDataResource resource, string localFileName, CancellationTokenSource cts);
        Guid CommitWriteData(ICentralLockedCallBackWrapper centralLockedCallBackWrapper, ILocalDocumentMetadataAccessor localDocumentMetadataAccessor, ModelDataAccessToken mdaToken,
                             IList<ModelDataResource> resources, int newModelVersion, Guid newEpisodeGuid, bool enableCloudWorksharing, string folderId, string modelName, string comment);
        void AbortWriteData(ILocalDocumentMetadataAccessor localDocumentMetadataAccessor, ModelDataAccessToken dataAccessToken);
        Task StartSyncWithCentralAsync(ILocalDocumentMetadataAccessor localDocumentMetadataAccessor);
        Guid CreateModel(ILocalDocumentMetadataAccessor localDocumentMetadataAccessor, bool toCreateSingleUserModel);
        /// <summary>
        /// BeginSave, UploadFile and CommitSave take bFirstPassForCreateNewCentral, or a token from
        /// BeginSave. The BeginWriteData calls take neither.
        /// </summary>
        ModelDataAccessToken BeginSave(ILocalDocumentMetadataAccessor localDocumentMetadataAccessor, int targetVersion, bool bFirstPassForCreateNewCentral);
        bool UploadFile(ILocalDocumentMetadataAccessor localDocumentMetadataAccessor, ModelDataAccessToken dataAccessToken, string strLocalSrcFile, string strServerDestFile);
        Guid CommitSave(ILocalDocumentMetadataAccessor localDocumentMetadataAccessor, ModelDataAccessToken modelDataAccessToken, int targetVersion, Guid latestEpisodeGUID,
                        string folderId, string modelName, string comment, bool bFirstPassForCreateNewCentral);
    }

    /// <summary>
    /// Session calls for a single-user cloud model; each one needs only the document's metadata
    /// accessor.
    /// </summary>
    public interface ISingleUserCloudModelService
    {
        void BeginSingleUserModelSession(ILocalDocumentMetadataAccessor localDocumentMetadataAccessor);
        string CheckSingleUserModelSessionOwner(ILocalDocumentMetadataAccessor localDocumentMetadataAccessor);
        void EndSingleUserModelSession(ILocalDocumentMetadataAccessor localDocumentMetadataAccessor);
        string InvalidateSingleUserModelSession(ILocalDocumentMetadataAccessor localDocumentMetadataAccessor);
    }
}
