// Local replacement of the cloud model server (the IModelService contract of the proxy layer) for the
// stand-in: no network; the models it holds come from the "modelData" section of the local cloud data
// file (see LocalCloudService), one entry a model GUID:
//   { "projectGuid", "version", "episode", "busy", "owner", "resources": [ { "type", "number",
//     "revision", "fileName", "content" } ] }
// "busy" is how many of the next model accesses find the model held by another user (they get the
// contention fault). Reads hand out the resources newer than the local version; writes take uploads
// under their credentials and apply them at commit, raising the version.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Text;
using ModelDataState = Autodesk.C4R.Model.Client.DataContracts.ModelDataState;
using Autodesk.Revit.RS.Common.ClientServer.DataContract.Model;
using Autodesk.Revit.RS.Common.ClientServer.DataContract.ModelAccess;
using Autodesk.Revit.RS.Common.ClientServer.DataContract.SessionToken;
using Autodesk.Revit.RS.Common.ClientServer.Proxy;
using Newtonsoft.Json.Linq;

namespace Autodesk.Revit.CloudServices
{
    public class LocalModelService : IModelService
    {
        private class StoredResource
        {
            public ModelDataResourceId Id;
            public int Revision;
            public string FileName;
            public byte[] Data;
        }

        private class StoredModel
        {
            public Guid ProjectGuid;
            public int Version;
            public Guid Episode;
            public int Busy;
            public string Owner;
            public readonly Dictionary<ModelDataResourceId, StoredResource> Resources = new Dictionary<ModelDataResourceId, StoredResource>();
            public readonly Dictionary<Guid, int> OpenReads = new Dictionary<Guid, int>();
            public Guid? OpenWrite;
            public int OpenWriteVersion;
            public readonly HashSet<Guid> ClientModels = new HashSet<Guid>();
        }

        private static readonly Dictionary<string, LocalModelService> s_opened = new Dictionary<string, LocalModelService>(StringComparer.OrdinalIgnoreCase);

        private readonly Dictionary<Guid, StoredModel> m_models = new Dictionary<Guid, StoredModel>();
        private readonly Dictionary<string, Dictionary<ModelDataResourceId, byte[]>> m_uploads = new Dictionary<string, Dictionary<ModelDataResourceId, byte[]>>();
        private readonly object m_lock = new object();

        private LocalModelService(JObject modelData)
        {
            foreach (JProperty entry in modelData?.Properties() ?? Enumerable.Empty<JProperty>())
            {
                JObject m = (JObject)entry.Value;
                var model = new StoredModel
                {
                    ProjectGuid = (Guid?)m["projectGuid"] ?? Guid.Empty,
                    Version = (int?)m["version"] ?? 0,
                    Episode = (Guid?)m["episode"] ?? Guid.Empty,
                    Busy = (int?)m["busy"] ?? 0,
                    Owner = (string)m["owner"],
                };
                foreach (JObject r in (m["resources"] as JArray)?.OfType<JObject>() ?? Enumerable.Empty<JObject>())
                {
                    var id = new ModelDataResourceId((ModelDataResourceType)(int)r["type"], (int)r["number"]);
                    model.Resources[id] = new StoredResource { Id = id, Revision = (int)r["revision"], FileName = (string)r["fileName"], Data = Encoding.UTF8.GetBytes((string)r["content"] ?? "") };
                }
                m_models[Guid.Parse(entry.Name)] = model;
            }
        }

        /// <summary>The model server at an address, which is the local cloud data file.</summary>
        public static LocalModelService Open(string address)
        {
            LocalCloudService data = LocalCloudService.Open(address);
            lock (s_opened)
            {
                string key = System.IO.Path.GetFullPath(address);
                if (!s_opened.TryGetValue(key, out LocalModelService server))
                    s_opened[key] = server = new LocalModelService(data.Section("modelData") as JObject);
                return server;
            }
        }

        /// <summary>Makes the model busy (held by another user) for the next accesses.</summary>
        internal void SetBusy(Guid modelGuid, int accesses) { lock (m_lock) Model(modelGuid).Busy = accesses; }

        internal int Version(Guid modelGuid) { lock (m_lock) return Model(modelGuid).Version; }

        internal string ResourceText(Guid modelGuid, ModelDataResourceType type, int number)
        {
            lock (m_lock)
                return Model(modelGuid).Resources.TryGetValue(new ModelDataResourceId(type, number), out StoredResource r) ? Encoding.UTF8.GetString(r.Data) : null;
        }

        private StoredModel Model(Guid modelGuid)
        {
            if (!m_models.TryGetValue(modelGuid, out StoredModel model))
                throw new FaultException<ModelMissingFault>(new ModelMissingFault(), new FaultReason("The model " + modelGuid + " is not on the server."));
            return model;
        }

        /// <summary>The model, after checking that no other user holds it now.</summary>
        private StoredModel Access(ServiceModelSessionToken token)
        {
            StoredModel model = Model(token.ModelGuid);
            if (model.Busy > 0)
            {
                model.Busy--;
                throw new FaultException<ModelAccessContentionFault>(new ModelAccessContentionFault(), new FaultReason("The model is in use by another user."));
            }
            return model;
        }

        private static ModelDataAccessToken NewAccess(Guid episode) =>
            new ModelDataAccessToken(new GUIDValue(Guid.NewGuid()), new EpisodeGuid(new GUIDValue(episode)));

        public List<Tuple<ModelDataResourceInfo, ModelDataResourceMetadata, Guid>> BeginReadData(ServiceModelSessionToken token, ModelVersion localVersion, ReadDataOption option, out ModelDataAccessToken accessToken, out bool resetLocalModelDataFolder)
        {
            lock (m_lock)
            {
                StoredModel model = Access(token);
                int local = localVersion?.VersionNumber?.Number ?? 0;
                // A local copy ahead of the server, or a full download asked for, starts again from nothing.
                resetLocalModelDataFolder = option == ReadDataOption.FullDownload || local > model.Version;
                int since = resetLocalModelDataFolder ? 0 : local;
                accessToken = NewAccess(model.Episode);
                model.OpenReads[accessToken.AccessGuid.GUID] = model.Version;
                return model.Resources.Values.Where(r => r.Revision > since).OrderBy(r => r.Id.ResourceType).ThenBy(r => r.Id.ResourceNumber)
                    .Select(r => Tuple.Create(new ModelDataResourceInfo(r.Id, r.Revision) { ResourceFileName = r.FileName, TimelineVersion = model.Version },
                        new ModelDataResourceMetadata(r.Data.LongLength), model.Episode)).ToList();
            }
        }

        public byte[] ReadData(ServiceModelSessionToken token, ModelDataAccessToken accessToken, ModelDataResourceInfo resource)
        {
            lock (m_lock)
            {
                StoredModel model = Model(token.ModelGuid);
                if (!model.OpenReads.ContainsKey(accessToken.AccessGuid.GUID))
                    throw new FaultException("The read access is not open.");
                if (!model.Resources.TryGetValue(resource.ResourceId, out StoredResource stored))
                    throw new FaultException("The resource is not on the server.");
                return (byte[])stored.Data.Clone();
            }
        }

        public void EndReadData(ServiceModelSessionToken token, ModelDataAccessToken accessToken, Guid clientModelId)
        {
            lock (m_lock)
            {
                StoredModel model = Model(token.ModelGuid);
                model.OpenReads.Remove(accessToken.AccessGuid.GUID);
                model.ClientModels.Add(clientModelId);
            }
        }

        public void RegisterClientModelId(ServiceModelSessionToken token, Guid clientModelId)
        {
            lock (m_lock)
                Model(token.ModelGuid).ClientModels.Add(clientModelId);
        }

        public bool IsUpToDate(ServiceModelSessionToken token, ModelVersion localVersion)
        {
            lock (m_lock)
                return Model(token.ModelGuid).Version == (localVersion?.VersionNumber?.Number ?? 0);
        }

        public bool ModelExists(ServiceModelSessionToken token)
        {
            lock (m_lock)
                return m_models.ContainsKey(token.ModelGuid);
        }

        public ModelIdentity CreateModel(ServiceModelSessionToken token, string name, ProductReleaseVersion release, DataFormatVersion dataFormat, PermissionsFormatVersion permissionsFormat, ModelProperties properties)
        {
            lock (m_lock)
            {
                Guid id = token.ModelGuid == Guid.Empty ? Guid.NewGuid() : token.ModelGuid;
                if (m_models.ContainsKey(id))
                    throw new FaultException("The model exists already.");
                m_models[id] = new StoredModel { ProjectGuid = token.ProjectGuid, Episode = Guid.NewGuid(), Owner = properties == ModelProperties.SingleUserSessionActive ? token.UserName : null };
                return new ModelIdentity(new GUIDValue(id));
            }
        }

        public ModelDataAccessToken BeginWriteData(ServiceModelSessionToken token, ModelVersion localVersion, VersionNumber targetVersion)
        {
            lock (m_lock)
            {
                StoredModel model = Access(token);
                if (model.OpenWrite.HasValue)
                    throw new FaultException<ModelAccessContentionFault>(new ModelAccessContentionFault(), new FaultReason("Another write of the model is open."));
                if ((localVersion?.VersionNumber?.Number ?? 0) != model.Version || targetVersion.Number <= model.Version)
                    throw new FaultException("The local model is not at the server's version " + model.Version + ".");
                ModelDataAccessToken accessToken = NewAccess(model.Episode);
                model.OpenWrite = accessToken.AccessGuid.GUID;
                model.OpenWriteVersion = model.Version;
                return accessToken;
            }
        }

        public bool CheckForPreemptiveCommit(ServiceModelSessionToken token, ModelDataAccessToken accessToken)
        {
            lock (m_lock)
            {
                StoredModel model = Model(token.ModelGuid);
                return model.OpenWrite != accessToken.AccessGuid.GUID || model.Version != model.OpenWriteVersion;
            }
        }

        public DataWritingCredentials GetWriteDataCredentials(ServiceModelSessionToken token)
        {
            lock (m_lock)
            {
                Model(token.ModelGuid);
                string path = "uploads/" + token.ModelGuid + "/" + Guid.NewGuid();
                m_uploads[path] = new Dictionary<ModelDataResourceId, byte[]>();
                return new DataWritingCredentials(path, Guid.NewGuid().ToString("N"), Convert.ToBase64String(Guid.NewGuid().ToByteArray()), Guid.NewGuid().ToString(), DateTime.UtcNow.AddHours(1));
            }
        }

        public void UploadData(DataWritingCredentials credentials, ModelDataResource resource, byte[] data)
        {
            lock (m_lock)
            {
                if (!m_uploads.TryGetValue(credentials.Path, out var uploads) || credentials.Expiration < DateTime.UtcNow)
                    throw new FaultException("The upload credentials are not valid.");
                uploads[resource.Id] = data;
            }
        }

        public ModelIdentity CommitWriteData(ServiceModelSessionToken token, ModelDataAccessToken accessToken, ModelVersion newVersion, string folderId, string modelName, string comment, IList<ModelDataResource> resources, bool enableCloudWorksharing)
        {
            lock (m_lock)
            {
                StoredModel model = Access(token);
                if (model.OpenWrite != accessToken.AccessGuid.GUID)
                    throw new FaultException("The write access is not open.");
                string prefix = "uploads/" + token.ModelGuid + "/";
                var uploaded = m_uploads.Where(u => u.Key.StartsWith(prefix, StringComparison.Ordinal)).SelectMany(u => u.Value).GroupBy(u => u.Key).ToDictionary(g => g.Key, g => g.Last().Value);
                foreach (ModelDataResource resource in resources)
                {
                    if (resource.Operation == ModelDataResourceWriteAction.Delete)
                    {
                        model.Resources.Remove(resource.Id);
                        continue;
                    }
                    if (!uploaded.TryGetValue(resource.Id, out byte[] data))
                        throw new FaultException("The resource " + resource.Name + " was not uploaded.");
                    model.Resources[resource.Id] = new StoredResource { Id = resource.Id, Revision = newVersion.VersionNumber.Number, FileName = resource.Name, Data = data };
                }
                foreach (string path in m_uploads.Keys.Where(k => k.StartsWith(prefix, StringComparison.Ordinal)).ToList())
                    m_uploads.Remove(path);
                model.Version = newVersion.VersionNumber.Number;
                model.Episode = newVersion.HistoryCheckInfo.EpisodeGuid.GUIDValue.GUID;
                model.OpenWrite = null;
                return new ModelIdentity(new GUIDValue(token.ModelGuid));
            }
        }

        public void AbortWriteData(ServiceModelSessionToken token, ModelDataAccessToken accessToken)
        {
            lock (m_lock)
            {
                StoredModel model = Model(token.ModelGuid);
                if (model.OpenWrite == accessToken.AccessGuid.GUID)
                    model.OpenWrite = null;
                string prefix = "uploads/" + token.ModelGuid + "/";
                foreach (string path in m_uploads.Keys.Where(k => k.StartsWith(prefix, StringComparison.Ordinal)).ToList())
                    m_uploads.Remove(path);
            }
        }

        public void BeginSingleUserModelSession(ServiceModelSessionToken token, Guid localModelGuid)
        {
            lock (m_lock)
            {
                StoredModel model = Model(token.ModelGuid);
                if (!string.IsNullOrEmpty(model.Owner) && model.Owner != token.UserName)
                    throw new FaultException<ModelAccessContentionFault>(new ModelAccessContentionFault(), new FaultReason("The model is in use by " + model.Owner + "."));
                model.Owner = token.UserName;
                model.ClientModels.Add(localModelGuid);
            }
        }

        public string CheckSingleUserModelSessionOwner(ServiceModelSessionToken token)
        {
            lock (m_lock)
                return Model(token.ModelGuid).Owner ?? string.Empty;
        }

        public void EndSingleUserModelSession(ServiceModelSessionToken token, Guid localModelGuid)
        {
            lock (m_lock)
            {
                StoredModel model = Model(token.ModelGuid);
                if (model.Owner == token.UserName)
                    model.Owner = null;
            }
        }

        public string InvalidateSingleUserModelSession(ServiceModelSessionToken token)
        {
            lock (m_lock)
            {
                StoredModel model = Model(token.ModelGuid);
                string owner = model.Owner ?? string.Empty;
                model.Owner = null;
                return owner;
            }
        }

        /// <summary>The states the model client reports: data against the local copy, runtime by who holds the model.</summary>
        public bool GetModelStates(Guid modelGuid, int localVersion, Guid localEpisode, out ModelDataState dataState, out Autodesk.C4R.Model.Client.DataContracts.ModelState runtimeState)
        {
            lock (m_lock)
            {
                if (!m_models.TryGetValue(modelGuid, out StoredModel model))
                {
                    dataState = ModelDataState.Missing;
                    runtimeState = Autodesk.C4R.Model.Client.DataContracts.ModelState.Unknown;
                    return false;
                }
                dataState = model.Version == localVersion ? ModelDataState.UpToDate : ModelDataState.Outdated;
                runtimeState = model.Busy > 0 || model.OpenWrite.HasValue || !string.IsNullOrEmpty(model.Owner)
                    ? Autodesk.C4R.Model.Client.DataContracts.ModelState.InUse : Autodesk.C4R.Model.Client.DataContracts.ModelState.Available;
                return true;
            }
        }
    }
}
