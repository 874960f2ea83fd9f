using System;
using System.Collections.Generic;
using Autodesk.Revit.DB.ExternalService;

namespace Autodesk.Revit.DB.ResultsBuilder.RemoteResults
{
    public partial class ResultsProviderService
    {
        /// <summary>
        /// Adds a server to the registered Results Provider Service and makes it active.
        /// </summary>
        public static void AddServer(IResultsProviderServer server)
        {
            MultiServerService service = ExternalServiceRegistry.GetService(Id) as MultiServerService;
            service.AddServer(server);
            IList<Guid> activeServers = service.GetActiveServerIds();
            activeServers.Add(server.GetServerId());
            service.SetActiveServers(activeServers);
        }
    }
}
