using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Revit.CloudConfiguration;
using Autodesk.Revit.CloudWorksharing.ModelData.ModelService.SignedUriHelper;
using Autodesk.Revit.CloudWorksharing.ModelData.PacCache;
using Autodesk.Revit.CloudWorksharing.ModelData.Retries;
using Autodesk.Revit.RS.Common.ClientServer.DataContract.Model;
using Autodesk.Revit.RS.Common.ClientServer.DataContract.ModelAccess;
using Autodesk.Revit.RS.Common.ClientServer.DataContract.SessionToken;
using Autodesk.Revit.RS.Common.ClientServer.Proxy;
using DataStorageClient.Exceptions;

namespace Autodesk.Revit.CloudWorksharing.ModelData.ModelService
{
    /// <summary>
    /// Client of the cloud model service for one operation. Every call goes through a Retry: calls made
    /// by a client that was given a central-locked callback wait patiently while another user holds the
    /// model (ModelAccessContentionRetryAlgo); the others retry service and communication faults only.
    /// Stream files come from the local cache when it holds them.
    /// </summary>
    public class ModelServiceClient
    {
        /// <summary>
        /// Used only by clients built without a central-locked callback; the contention algorithm
        /// sets its own retries.
        /// </summary>
        private const uint GeneralRetryCount = 2;

        private readonly ICentralLockedCallBackWrapper _centralLockedCallBackWrapper;
        private readonly IPacCacheService _pacCacheService;
        private readonly ICloudConfigurationProvider _cloudConfigurationProvider;

        public ModelServiceClient(ICentralLockedCallBackWrapper centralLockedCallBackWrapper, IPacCacheService pacCacheService, ICloudConfigurationProvider cloudConfigurationProvider)
        {
            _centralLockedCallBackWrapper = centralLockedCallBackWrapper;
            _pacCacheService = pacCacheService;
            _cloudConfigurationProvider = cloudConfigurationProvider;
        }

        /// <summary>
        /// Calls from a client built this way never wait for another user's hold on the model; only
        /// service and communication faults are retried.
        /// </summary>
        public ModelServiceClient(IPacCacheService pacCacheService, ICloudConfigurationProvider cloudConfigurationProvider)
            : this(null, pacCacheService, cloudConfigurationProvider)
        {
        }

        /// <summary>
        /// The proxy is looked up from the token's region on every call, so one client can serve
        /// tokens of different regions.
        /// </summary>
        private IModelService Server(ServiceModelSessionToken token)
        {
            return ProxyProvider.Instance.GetModelServiceProxy(_cloudConfigurationProvider.GetServiceUrl(token.Region));
        }

        /// <summary>
        /// A new Retry for every call, so no retry state carries over between calls;
        /// accessDescription names the call to the contention algorithm.
        /// </summary>
        private Retry CreateRetry(ServiceModelSessionToken token, string accessDescription)
        {
            if (_centralLockedCallBackWrapper != null)
            {
                return new Retry(new ModelAccessContentionRetryAlgo(token, accessDescription, _centralLockedCallBackWrapper));
            }

            return new Retry(new GeneralRetryAlgo(GeneralRetryCount));
        }

        /// <summary>
        /// The proxy is resolved once, before the Retry runs, so every attempt uses the same proxy
        /// and token.
        /// </summary>
        private R Call<R>(ServiceModelSessionToken token, string accessDescription, Func<IModelService, ServiceModelSessionToken, R> call)
        {
            return CreateRetry(token, accessDescription).FuncWith2Params(call, Server(token), token);
        }

        private void Call(ServiceModelSessionToken token, string accessDescription, Action<IModelService, ServiceModelSessionToken> call)
        {
            CreateRetry(token, accessDescription).ActWith2Params(call, Server(token), token);
        }

        /// <summary>
        /// Opens a read of the central model; returns the resources to download with their sizes and
        /// the version episode they belong to.
        /// </summary>
        public List<Tuple<ModelDataResourceInfo, ModelDataResourceMetadata, Guid>> BeginReadData(ServiceModelSessionToken token, ModelVersion localVersion,
            out ModelDataAccessToken dataAccessToken, out bool resetLocalModelDataFolder, ReadDataOption readDataOption)
        {
            // The cache activity is sent before the service read opens. A local version without
            // history check info reports Guid.Empty as its episode.
            _pacCacheService.SendBeginSyncActivity(token.Region, token.ProjectGuid, token.ModelGuid, token.ClientModelGuid,
                localVersion.HistoryCheckInfo?.EpisodeGuid?.GUIDValue?.GUID ?? Guid.Empty, localVersion.VersionNumber.Number, null, readDataOption);

            // A lambda cannot assign to out parameters, so the values go through locals; the
            // attempt that succeeds leaves the values that are returned.
            ModelDataAccessToken accessToken = null;
            bool reset = false;
            var resources = Call(token, "BeginReadData", (s, t) => s.BeginReadData(t, localVersion, readDataOption, out accessToken, out reset));
            dataAccessToken = accessToken;
            resetLocalModelDataFolder = reset;
            return resources;
        }

        /// <summary>
        /// Writes one resource of an open read to a local file, from the local cache when it holds
        /// the stream, else from the service; the size must be the one the read announced.
        /// </summary>
        public void ReadData(ServiceModelSessionToken token, ModelDataAccessToken dataAccessToken, ModelDataResourceInfo resourceInfo, Guid versionEpisodeGuid,
            string localDataFile, ResourceDownloadHelper resourceDownloadHelper)
        {
            // On a cache hit, the service is never called, and neither the download activity nor
            // the size check happens.
            if (_pacCacheService.CopyStreamFile(token.ProjectGuid, token.ModelGuid, versionEpisodeGuid, resourceInfo.ResourceFileName, localDataFile))
            {
                return;
            }

            _pacCacheService.SendDownloadStreamFileActivity(token.Region, token.ProjectGuid, token.ModelGuid, resourceInfo.ResourceFileName);
            byte[] data = Call(token, "ReadData", (s, t) => s.ReadData(t, dataAccessToken, resourceInfo));
            // A negative expected size skips the check; that includes the -1 used when no helper
            // is given.
            long expectedSize = resourceDownloadHelper?.ExpectedSize(resourceInfo) ?? -1;
            // Thrown after the Retry has returned, so a size mismatch is not retried and the local
            // file is not written.
            if (expectedSize >= 0 && expectedSize != data.LongLength)
            {
                throw new ServerCommunicationException($"The download of {resourceInfo.ResourceFileName} has {data.LongLength} bytes instead of {expectedSize}.");
            }

            File.WriteAllBytes(localDataFile, data);
        }

        /// <summary>
        /// Downloads one resource from a signed address, or copies it from the local cache.
        /// </summary>
        public void ReadData(ServiceModelSessionToken token, string resourceFileName, Guid latestEpisodeGuid, Uri signedUri, string localDataFile)
        {
            // The cache is looked up by the latest episode, not by an open read's token.
            if (_pacCacheService.CopyStreamFile(token.ProjectGuid, token.ModelGuid, latestEpisodeGuid, resourceFileName, localDataFile))
            {
                return;
            }

            _pacCacheService.SendDownloadStreamFileActivity(token.Region, token.ProjectGuid, token.ModelGuid, resourceFileName);
            // This uses the same retry policy as the service calls; each attempt makes a new
            // WebClient. This path has no size check.
            CreateRetry(token, "ReadData").ActWith2Params<Uri, string>((uri, file) =>
            {
                using (var client = new WebClient())
                {
                    client.DownloadFile(uri, file);
                }
            }, signedUri, localDataFile);
        }

        public void EndReadData(ServiceModelSessionToken token, ModelDataAccessToken dataAccessToken, Guid clientModelId)
        {
            Call(token, "EndReadData", (s, t) => s.EndReadData(t, dataAccessToken, clientModelId));
        }

        public void RegisterClientModelId(ServiceModelSessionToken token, Guid clientModelId)
        {
            Call(token, "RegisterClientModelId", (s, t) => s.RegisterClientModelId(t, clientModelId));
        }

        public bool IsUpToDate(ServiceModelSessionToken token, ModelVersion localVersion)
        {
            return Call(token, "IsUpToDate", (s, t) => s.IsUpToDate(t, localVersion));
        }

        public ModelDataAccessToken BeginWriteData(ServiceModelSessionToken token, ModelVersion localVersion, VersionNumber targetVersion)
        {
            return Call(token, "BeginWriteData", (s, t) => s.BeginWriteData(t, localVersion, targetVersion));
        }

        public bool CheckForPreemptiveCommit(ServiceModelSessionToken token, ModelDataAccessToken dataAccessToken)
        {
            return Call(token, "CheckForPreemptiveCommit", (s, t) => s.CheckForPreemptiveCommit(t, dataAccessToken));
        }

        public DataWritingCredentials GetWriteDataCredentials(ServiceModelSessionToken token)
        {
            return Call(token, "GetWriteDataCredentials", (s, t) => s.GetWriteDataCredentials(t));
        }

        /// <summary>
        /// The upload of one resource from its local file; it does not start once cancelled.
        /// </summary>
        public Task GetWriteDataTask(ServiceModelSessionToken token, DataWritingCredentials credentials, WriteDataRecord record, CancellationTokenSource cts)
        {
            // Passing cts.Token means a task cancelled before it starts never runs. The check
            // inside covers cancellation between scheduling and start. Once the upload is under
            // way, cancellation is not observed.
            return Task.Run(() =>
            {
                cts.Token.ThrowIfCancellationRequested();
                byte[] data = File.ReadAllBytes(record.LocalFileName);
                // The resource is given the length of the bytes actually read, whatever it held
                // before.
                record.Resource.Size = data.LongLength;
                // The upload is authorised by the credentials; the token serves only the retry and
                // the proxy lookup.
                Call(token, "WriteData", (s, t) => s.UploadData(credentials, record.Resource, data));
            }, cts.Token);
        }

        public ModelIdentity CommitWriteData(ServiceModelSessionToken token, ModelDataAccessToken dataAccessToken, ModelVersion newVersion, CommitWriteDataInfo commitInfo,
            List<ModelDataResource> resources, bool enableCloudWorksharing)
        {
            return Call(token, "CommitWriteData", (s, t) => s.CommitWriteData(t, dataAccessToken, newVersion, commitInfo.FolderId, commitInfo.ModelName, commitInfo.Comment, resources, enableCloudWorksharing));
        }

        public void AbortWriteData(ServiceModelSessionToken token, ModelDataAccessToken dataAccessToken)
        {
            Call(token, "AbortWriteData", (s, t) => s.AbortWriteData(t, dataAccessToken));
        }

        /// <summary>
        /// Tells the local cache service to bring the central model's data into the cache.
        /// </summary>
        public Task StartSyncWithCentralAsync(ServiceModelSessionToken token, ModelVersion localVersion)
        {
            // This is the same activity BeginReadData sends, with the default read option. It runs
            // on the thread pool, so the caller does not wait on the cache service.
            return Task.Run(() => _pacCacheService.SendBeginSyncActivity(token.Region, token.ProjectGuid, token.ModelGuid, token.ClientModelGuid,
                localVersion.HistoryCheckInfo?.EpisodeGuid?.GUIDValue?.GUID ?? Guid.Empty, localVersion.VersionNumber.Number, null, ReadDataOption.Default));
        }

        public void BeginSingleUserModelSession(ServiceModelSessionToken token, Guid localModelGuid)
        {
            Call(token, "BeginSingleUserModelSession", (s, t) => s.BeginSingleUserModelSession(t, localModelGuid));
        }

        public string CheckSingleUserModelSessionOwner(ServiceModelSessionToken token)
        {
            return Call(token, "CheckSingleUserModelSessionOwner", (s, t) => s.CheckSingleUserModelSessionOwner(t));
        }

        public void EndSingleUserModelSession(ServiceModelSessionToken token, Guid localModelGuid)
        {
            Call(token, "EndSingleUserModelSession", (s, t) => s.EndSingleUserModelSession(t, localModelGuid));
        }

        public string InvalidateSingleUserModelSession(ServiceModelSessionToken token)
        {
            return Call(token, "InvalidateSingleUserModelSession", (s, t) => s.InvalidateSingleUserModelSession(t));
        }
    }
}
