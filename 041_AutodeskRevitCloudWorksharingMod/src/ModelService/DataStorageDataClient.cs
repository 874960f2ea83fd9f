using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.Revit.CloudConfiguration;
using Autodesk.Revit.CloudWorksharing.ModelData.PacCache;
using Autodesk.Revit.CloudWorksharing.ModelData.Retries;
using Autodesk.Revit.RS.Common.ClientServer.DataContract.Model;
using Autodesk.Revit.RS.Common.ClientServer.DataContract.ModelAccess;
using Autodesk.Revit.RS.Common.ClientServer.DataContract.SessionToken;
using Autodesk.Revit.RS.Common.ClientServer.Proxy;

namespace Autodesk.Revit.CloudWorksharing.ModelData.ModelService
{
    /// <summary>
    /// Creates and saves whole models in the cloud data storage: a save is begun, its files are
    /// uploaded one by one, and the commit makes them the model's new version.
    /// </summary>
    public class DataStorageDataClient
    {
        private const uint RetryCount = 2;

        private readonly ICloudConfigurationProvider _cloudConfigurationProvider;
        private readonly IPacCacheService _pacCacheService;
        /// <summary>
        /// Keyed by access GUID. Holds the write credentials from BeginSave and the resources
        /// uploaded so far, and every access locks the dictionary itself.
        /// </summary>
        private readonly Dictionary<Guid, KeyValuePair<DataWritingCredentials, List<ModelDataResource>>> _openSaves = new Dictionary<Guid, KeyValuePair<DataWritingCredentials, List<ModelDataResource>>>();

        public DataStorageDataClient(ICloudConfigurationProvider cloudConfigurationProvider, IPacCacheService pacCacheService)
        {
            _cloudConfigurationProvider = cloudConfigurationProvider;
            _pacCacheService = pacCacheService;
        }

        private R Call<R>(ServiceModelSessionToken token, Func<IModelService, ServiceModelSessionToken, R> call)
        {
            // A proxy is fetched for every call from the token's region, and each call goes
            // through the same retry.
            IModelService server = ProxyProvider.Instance.GetModelServiceProxy(_cloudConfigurationProvider.GetServiceUrl(token.Region));
            return new Retry(new GeneralRetryAlgo(RetryCount)).FuncWith2Params(call, server, token);
        }

        public bool ModelExists(ServiceModelSessionToken token)
        {
            return Call(token, (s, t) => s.ModelExists(t));
        }

        public ModelIdentity CreateModel(ServiceModelSessionToken token, string modelName, ProductReleaseVersion releaseVersion, DataFormatVersion dataFormatVersion,
            PermissionsFormatVersion permissionsFormatVersion, ModelProperties modelProperties)
        {
            return Call(token, (s, t) => s.CreateModel(t, modelName, releaseVersion, dataFormatVersion, permissionsFormatVersion, modelProperties));
        }

        public ModelDataAccessToken BeginSave(ServiceModelSessionToken token, VersionNumber targetVersion, bool bFirstPassForCreateNewCentral)
        {
            // The version being written over is taken as one below the target: target 5 writes
            // over 4.
            var localVersion = new ModelVersion(new VersionNumber(targetVersion.Number - 1), null);
            ModelDataAccessToken accessToken = Call(token, (s, t) => s.BeginWriteData(t, localVersion, targetVersion));
            // Credentials are requested only after BeginWriteData has opened the write.
            DataWritingCredentials credentials = Call(token, (s, t) => s.GetWriteDataCredentials(t));
            lock (_openSaves)
            {
                // The indexer replaces any entry with the same GUID, dropping the resources it had
                // recorded.
                _openSaves[accessToken.AccessGuid.GUID] = new KeyValuePair<DataWritingCredentials, List<ModelDataResource>>(credentials, new List<ModelDataResource>());
            }

            return accessToken;
        }

        /// <summary>
        /// Uploads one file of an open save under its server name; false when the save is not open or
        /// the file is missing.
        /// </summary>
        public bool UploadFile(ServiceModelSessionToken token, ModelDataAccessToken dataAccessToken, string strLocalSrcFile, string strServerDestFile)
        {
            KeyValuePair<DataWritingCredentials, List<ModelDataResource>> save;
            // The lock covers only the lookup, so the upload below does not block other saves.
            lock (_openSaves)
            {
                if (!_openSaves.TryGetValue(dataAccessToken.AccessGuid.GUID, out save))
                {
                    return false;
                }
            }

            if (!File.Exists(strLocalSrcFile))
            {
                return false;
            }

            // The whole file is read into memory, and Size is its byte count.
            byte[] data = File.ReadAllBytes(strLocalSrcFile);
            var resource = new ModelDataResource
            {
                Id = new ModelDataResourceId(ModelDataResourceType.Stream, ResourceNumber(strServerDestFile)),
                Name = strServerDestFile,
                Operation = ModelDataResourceWriteAction.Add,
                Size = data.LongLength,
            };
            // If the call still fails after retrying, the exception propagates and the resource is
            // not recorded.
            Call(token, (s, t) => { s.UploadData(save.Key, resource, data); return true; });
            lock (_openSaves)
            {
                // The resource is recorded only after its upload has returned.
                save.Value.Add(resource);
            }

            return true;
        }

        public ModelIdentity CommitSave(ServiceModelSessionToken token, ModelDataAccessToken dataAccessToken, VersionNumber targetVersion, CommitWriteDataInfo commitInfo,
            EpisodeGuid episodeGuid, bool bFirstPassForCreateNewCentral)
        {
            List<ModelDataResource> resources;
            lock (_openSaves)
            {
                // An unknown or already committed GUID commits with an empty resource list instead
                // of failing. Removing the entry means a save is committed only once from this
                // client.
                resources = _openSaves.TryGetValue(dataAccessToken.AccessGuid.GUID, out var save) ? save.Value : new List<ModelDataResource>();
                _openSaves.Remove(dataAccessToken.AccessGuid.GUID);
            }

            var version = new ModelVersion(targetVersion, new ModelHistoryCheckInfo(episodeGuid, new GUIDValue(token.ClientModelGuid)));
            return Call(token, (s, t) => s.CommitWriteData(t, dataAccessToken, version, commitInfo.FolderId, commitInfo.ModelName, commitInfo.Comment, resources, false));
        }

        /// <summary>
        /// The same server file name always gives the same resource number (FNV-1a of its lower case).
        /// </summary>
        private static int ResourceNumber(string serverFileName)
        {
            // unchecked lets the multiply wrap modulo 2^32, as the 32-bit FNV-1a hash needs.
            unchecked
            {
                // 32-bit FNV offset basis and prime.
                uint hash = 2166136261;
                // Lower-casing gives names that differ only in case the same number. Different
                // names can still collide.
                foreach (char c in serverFileName.ToLowerInvariant())
                {
                    hash = (hash ^ c) * 16777619;
                }

                // Clearing the top bit keeps the result non-negative: a hash of 0x80000001 gives
                // 1.
                return (int)(hash & 0x7fffffff);
            }
        }
    }
}
