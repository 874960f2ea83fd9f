// Stand-in for the model server client's proxy layer (Autodesk.Revit.RS.Common.ClientServer.Proxy):
// the model server contract, and the provider that hands out (and caches) a proxy to the server at an
// address. The only server here is the local replacement (stubs/CloudServices), whose address is its
// data file.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Revit.RS.Common.ClientServer.DataContract.Model;
using Autodesk.Revit.RS.Common.ClientServer.DataContract.ModelAccess;
using Autodesk.Revit.RS.Common.ClientServer.DataContract.SessionToken;

namespace Autodesk.Revit.RS.Common.ClientServer.Proxy
{
    /// <summary>The model server: reading, writing and creating models, single-user sessions.</summary>
    public interface IModelService
    {
        List<Tuple<ModelDataResourceInfo, ModelDataResourceMetadata, Guid>> BeginReadData(ServiceModelSessionToken token, ModelVersion localVersion, ReadDataOption option, out ModelDataAccessToken accessToken, out bool resetLocalModelDataFolder);
        byte[] ReadData(ServiceModelSessionToken token, ModelDataAccessToken accessToken, ModelDataResourceInfo resource);
        void EndReadData(ServiceModelSessionToken token, ModelDataAccessToken accessToken, Guid clientModelId);
        void RegisterClientModelId(ServiceModelSessionToken token, Guid clientModelId);
        bool IsUpToDate(ServiceModelSessionToken token, ModelVersion localVersion);
        bool ModelExists(ServiceModelSessionToken token);
        ModelIdentity CreateModel(ServiceModelSessionToken token, string name, ProductReleaseVersion release, DataFormatVersion dataFormat, PermissionsFormatVersion permissionsFormat, ModelProperties properties);
        ModelDataAccessToken BeginWriteData(ServiceModelSessionToken token, ModelVersion localVersion, VersionNumber targetVersion);
        bool CheckForPreemptiveCommit(ServiceModelSessionToken token, ModelDataAccessToken accessToken);
        DataWritingCredentials GetWriteDataCredentials(ServiceModelSessionToken token);
        void UploadData(DataWritingCredentials credentials, ModelDataResource resource, byte[] data);
        ModelIdentity CommitWriteData(ServiceModelSessionToken token, ModelDataAccessToken accessToken, ModelVersion newVersion, string folderId, string modelName, string comment, IList<ModelDataResource> resources, bool enableCloudWorksharing);
        void AbortWriteData(ServiceModelSessionToken token, ModelDataAccessToken accessToken);
        void BeginSingleUserModelSession(ServiceModelSessionToken token, Guid localModelGuid);
        string CheckSingleUserModelSessionOwner(ServiceModelSessionToken token);
        void EndSingleUserModelSession(ServiceModelSessionToken token, Guid localModelGuid);
        string InvalidateSingleUserModelSession(ServiceModelSessionToken token);
    }

    public class ProxyProvider
    {
        private static readonly ProxyProvider s_instance = new ProxyProvider();
        private readonly Dictionary<string, IModelService> m_proxies = new Dictionary<string, IModelService>(StringComparer.OrdinalIgnoreCase);

        public static ProxyProvider Instance => s_instance;


        public IModelService GetModelServiceProxy(string serviceAddress)
        {
            lock (m_proxies)
            {
                if (!m_proxies.TryGetValue(serviceAddress ?? string.Empty, out IModelService proxy))
                {
                    proxy = Autodesk.Revit.CloudServices.LocalModelService.Open(serviceAddress);
                    m_proxies[serviceAddress ?? string.Empty] = proxy;
                }
                return proxy;
            }
        }

        public void ClearProxyCache()
        {
            lock (m_proxies)
                m_proxies.Clear();
        }
    }
}
