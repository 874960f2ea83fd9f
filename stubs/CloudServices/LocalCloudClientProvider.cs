// The stand-in host's providers of cloud clients (ICloudWorksharingClientProvider<T>): each region the
// local replacement of the cloud services serves gets a client of that service; other regions none.
using System;
using System.Collections.Generic;
using Autodesk.C4R.Model.Client;
using Autodesk.Gateway.Client.Forge;
using Autodesk.Management.Client;
using Autodesk.Revit.CloudConfiguration;
using Autodesk.Revit.CloudWorksharing.Shared;

namespace Autodesk.Revit.CloudServices
{
    public class LocalCloudClientProvider<TClient> : ICloudWorksharingClientProvider<TClient> where TClient : class
    {
        private static readonly Dictionary<Type, Func<string, object>> s_clients = new Dictionary<Type, Func<string, object>>
        {
            { typeof(IForgeDmClient), data => new ForgeDmClient(LocalCloudService.Open(data)) },
            { typeof(IManagementClient), data => new ManagementClient(LocalCloudService.Open(data)) },
            { typeof(IModelsDataClient), data => new ModelsDataClient(LocalCloudService.Open(data)) },
            { typeof(IModelDataClient), data => new ModelDataClient(LocalModelService.Open(data)) },
        };

        private readonly CloudConfigurationProvider m_configuration;

        public LocalCloudClientProvider(CloudConfigurationProvider configuration) { m_configuration = configuration; }

        public TClient GetClient(string region)
        {
            LocalCloudService service = LocalCloudService.Open(m_configuration.LocalServiceData);
            if (region == null || !service.ServesRegion(region))
                return null;
            return (TClient)s_clients[typeof(TClient)](m_configuration.LocalServiceData);
        }
    }
}
