// Stand-in for the host API's external services (Autodesk.Revit.DB.ExternalService): a registry of
// services, each with its servers; a multi-server service runs its active servers on the data
// handed to ExecuteService, in the order they were made active.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB.ExternalService
{
    public enum ExecutionPolicy { Sequential, Concurrent }
    public enum ServerChangeCause { ServerAdded, ServerRemoved, DocumentClosing, ActiveServersChanged }
    public enum DisparityResponse { Ignore, Apply }
    public enum ExternalServiceResult { Succeeded, Failed, NotExecuted }

    public class ExternalServiceId : GuidEnum
    {
        public ExternalServiceId(Guid guid) : base(guid) { }
    }

    public class ExternalServiceOptions
    {
        public bool IsPublic { get; set; } = true;
        public bool IsRecordable { get; set; } = true;
        /// <summary>
        /// IsSavable is kept but never acted on here; Revit stores the active servers of a savable
        /// service in the document.
        /// </summary>
        public bool IsSavable { get; set; } = false;
    }

    /// <summary>Data handed to the servers of a service when it is executed.</summary>
    public interface IExternalData { }

    public interface IExternalServer
    {
        string GetName();
        string GetDescription();
        string GetVendorId();
        Guid GetServerId();
        ExternalServiceId GetServiceId();
    }

    public interface IExternalService
    {
        string GetName();
        string GetDescription();
        string GetVendorId();
        ExternalServiceId GetServiceId();
        bool IsValidServer(IExternalServer server);
    }

    public interface IExecutableService : IExternalService
    {
        bool CanExecute(IExternalServer server, Document document, IExternalData data);
        bool Execute(IExternalServer server, Document document, IExternalData data);
    }

    public interface ISingleServerService : IExecutableService { }

    public interface IMultiServerService : IExecutableService
    {
        void OnServersChanged(Document document, ServerChangeCause cause, IList<Guid> oldServers);
        DisparityResponse OnServersDisparity(Document document, IList<Guid> oldServers);
    }

    /// <summary>A registered service with its servers, as the registry hands it out.</summary>
    public class ExternalService
    {
        internal readonly List<IExternalServer> m_servers = new List<IExternalServer>();
        internal readonly List<Guid> m_active = new List<Guid>();

        internal ExternalService(IExternalService service, ExternalServiceOptions options, ExecutionPolicy policy)
        {
            Service = service; Options = options; Policy = policy;
        }

        internal IExternalService Service { get; }
        internal ExternalServiceOptions Options { get; }
        internal ExecutionPolicy Policy { get; }
        internal Guid ExecutionKey { get; } = Guid.NewGuid();

        public ExternalServiceId ServiceId => Service.GetServiceId();
        public string Name => Service.GetName();
        public string Description => Service.GetDescription();
        public string VendorId => Service.GetVendorId();
        public bool IsPublic => Options.IsPublic;
        public bool IsRecordable => Options.IsRecordable;
        public int NumberOfServers => m_servers.Count;

        public void AddServer(IExternalServer server)
        {
            if (server == null)
                throw new Autodesk.Revit.Exceptions.ArgumentNullException("server");
            if (m_servers.Any(s => s.GetServerId() == server.GetServerId()))
                throw new Autodesk.Revit.Exceptions.ArgumentException("A server with this id is registered already.", "server");
            if (server.GetServiceId()?.Guid != ServiceId.Guid || !Service.IsValidServer(server))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The server is not valid for this service.", "server");
            m_servers.Add(server);
        }

        public void RemoveServer(Guid serverId)
        {
            m_servers.RemoveAll(s => s.GetServerId() == serverId);
            m_active.Remove(serverId);
        }

        public IList<Guid> GetRegisteredServerIds() => m_servers.Select(s => s.GetServerId()).ToList();
        public IExternalServer GetServer(Guid serverId) => m_servers.FirstOrDefault(s => s.GetServerId() == serverId);
        public bool IsRegisteredServerId(Guid serverId) => m_servers.Any(s => s.GetServerId() == serverId);
    }

    public class SingleServerService : ExternalService
    {
        internal SingleServerService(IExternalService service, ExternalServiceOptions options, ExecutionPolicy policy) : base(service, options, policy) { }
        public Guid GetActiveServerId() => m_active.FirstOrDefault();
        public void SetActiveServer(Guid serverId) { CheckRegistered(serverId); m_active.Clear(); m_active.Add(serverId); }
        private void CheckRegistered(Guid id) { if (!IsRegisteredServerId(id)) throw new Autodesk.Revit.Exceptions.ArgumentException("The server is not registered.", "serverId"); }
    }

    public class MultiServerService : ExternalService
    {
        internal MultiServerService(IExternalService service, ExternalServiceOptions options, ExecutionPolicy policy) : base(service, options, policy) { }
        public IList<Guid> GetActiveServerIds() => m_active.ToList();
        public void SetActiveServers(IList<Guid> serverIds)
        {
            if (serverIds.Any(id => !IsRegisteredServerId(id)))
                throw new Autodesk.Revit.Exceptions.ArgumentException("A server is not registered.", "serverIds");
            List<Guid> old = m_active.ToList();
            m_active.Clear();
            m_active.AddRange(serverIds.Distinct());
            (Service as IMultiServerService)?.OnServersChanged(null, ServerChangeCause.ActiveServersChanged, old);
        }
    }

    public static class ExternalServiceRegistry
    {
        private static readonly List<ExternalService> s_services = new List<ExternalService>();

        /// <summary>The services registered in this session (the example host lists them).</summary>
        internal static IList<ExternalService> Services => s_services.AsReadOnly();
        /// <summary>A new session starts with the host's built-in services only.</summary>
        internal static void Reset()
        {
            s_services.Clear();
            RegisterService(new ForgeSchemaService(), new ExternalServiceOptions());
        }

        public static void RegisterService(IExternalService service, ExternalServiceOptions options) => Register(service, options, ExecutionPolicy.Sequential);

        /// <summary>Registers an executable service; the key returned is the one ExecuteService asks for.</summary>
        public static Guid RegisterService(IExternalService service, ExternalServiceOptions options, ExecutionPolicy policy) => Register(service, options, policy).ExecutionKey;

        private static ExternalService Register(IExternalService service, ExternalServiceOptions options, ExecutionPolicy policy)
        {
            if (service == null)
                throw new Autodesk.Revit.Exceptions.ArgumentNullException("service");
            if (GetService(service.GetServiceId()) != null)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("A service with this id is registered already.");
            ExternalService registered = service is IMultiServerService ? new MultiServerService(service, options, policy)
                : service is ISingleServerService ? new SingleServerService(service, options, policy)
                : new ExternalService(service, options, policy);
            s_services.Add(registered);
            return registered;
        }

        public static ExternalService GetService(ExternalServiceId serviceId) => s_services.FirstOrDefault(s => s.ServiceId.Guid == serviceId?.Guid);
        public static IList<ExternalService> GetServices() => s_services.ToList();
        public static bool IsRegisteredService(ExternalServiceId serviceId) => GetService(serviceId) != null;

        public static ExternalServiceResult ExecuteService(Guid executionKey, IExternalData data) => Execute(executionKey, null, null, data);
        public static ExternalServiceResult ExecuteService(Guid executionKey, Document document, IExternalData data) => Execute(executionKey, null, document, data);
        /// <summary>Executes one given server of the service.</summary>
        public static ExternalServiceResult ExecuteService(Guid executionKey, Guid serverId, IExternalData data) => Execute(executionKey, serverId, null, data);

        private static ExternalServiceResult Execute(Guid executionKey, Guid? serverId, Document document, IExternalData data)
        {
            ExternalService service = s_services.FirstOrDefault(s => s.ExecutionKey == executionKey)
                ?? throw new Autodesk.Revit.Exceptions.ArgumentException("No service is registered with this execution key.", "executionKey");
            var executable = (IExecutableService)service.Service;
            IEnumerable<IExternalServer> servers = serverId.HasValue
                ? new[] { service.GetServer(serverId.Value) ?? throw new Autodesk.Revit.Exceptions.ArgumentException("The server is not registered.", "serverId") }
                : service.m_active.Select(service.GetServer);
            bool executed = false;
            // The execution policy is never read, so servers always run one after another in
            // activation order; Revit may run the servers of a Concurrent service in parallel.
            foreach (IExternalServer server in servers.ToList())
            {
                if (!executable.CanExecute(server, document, data))
                    continue;
                executed = true;
                if (!executable.Execute(server, document, data))
                    return ExternalServiceResult.Failed;
            }
            return executed ? ExternalServiceResult.Succeeded : ExternalServiceResult.NotExecuted;
        }
    }
}
