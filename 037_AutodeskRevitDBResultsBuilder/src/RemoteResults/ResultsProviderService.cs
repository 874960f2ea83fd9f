using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.ExternalService;

namespace Autodesk.Revit.DB.ResultsBuilder.RemoteResults
{
    /// <summary>
    /// An implementation of the External Service pattern, allowing vendor-supplied providers to
    /// notify Revit when their results have changed.
    /// </summary>
    public partial class ResultsProviderService : IMultiServerService
    {
        private static Guid ExecutionKey;
        private static object lockerUpdater = new object();
        public static ExternalServiceId Id = new ExternalServiceId(new Guid("559A170D-3F6B-40DA-A22D-56AFD7AB7074"));

        /// <summary>
        /// Execute RevitBuilder Updater registration.
        /// </summary>
        internal static void ExecuteStartUpdater()
        {
            lock (lockerUpdater)
                ExternalServiceRegistry.ExecuteService(ExecutionKey, ResultsChangedServer.Id.Guid, new StartUpdater());
        }
        
        /// <summary>
        /// Register Results Provider Service.
        /// </summary>
        public static void RegisterService()
        {
            ResultsProviderService service = new ResultsProviderService();
            ExternalServiceOptions options = new ExternalServiceOptions();
            options.IsRecordable = false;
            ExecutionKey = ExternalServiceRegistry.RegisterService(service, options, ExecutionPolicy.Sequential);
            AddServer(new ResultsChangedServer());
        }

        private static object ExecuteResultsChangedLocker = new object();
        private static Dictionary<ResultsChangedEventArgs, bool> resultsChangedEventArgsStack = new Dictionary<ResultsChangedEventArgs, bool>();

        /// <summary>
        /// Execute ProviderEvent.
        /// </summary>
        /// <param name="data"> Provider event arguments. </param>
        public static void ExecuteResultsChanged(ResultsChangedEventArgs data)
        {
            ProviderDispatcher dispatcher = ProviderDispatcher.Current;
            if (dispatcher != null && !dispatcher.CheckAccess())
            {
                dispatcher.Dispatcher.Invoke(new Action<ResultsChangedEventArgs>(ExecuteResultsChanged), new object[] { data });
            }
            else
            {
                lock (ExecuteResultsChangedLocker)
                {
                    // The flag is reset right before it is tested, so the direct OnProviderEvent
                    // branch never runs and notices are always queued.
                    RemoteResultsAccess.ExternalCommandMode = false; 
                    if(RemoteResultsAccess.ExternalCommandMode)
                        RemoteResultsAccess.OnProviderEvent(data);
                    else
                    {
                        // Add throws if the same arguments instance is already queued and not yet
                        // handled.
                        resultsChangedEventArgsStack.Add(data, false);
                        int attempts = 0;
                        // Counts only the entries not yet marked, so each notice raises the
                        // external event once. Example: 2 new notices give 2 raises.
                        foreach (ResultsChangedEventArgs arg in new List<ResultsChangedEventArgs>(resultsChangedEventArgsStack.Keys))
                        {
                            if (resultsChangedEventArgsStack[arg] == false)
                            {
                                resultsChangedEventArgsStack[arg] = true; //to avoid handle the same instance more than one time.
                                attempts++;
                            }
                        }

                        for (int i = 0; i < attempts; i++)
                        {
                            RemoteResultsAccess.ExternalEvent.Raise();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs inside the external event; handles and removes only entries already marked true.
        /// </summary>
        internal static void ExectuteAllEvents()
        {
            if (resultsChangedEventArgsStack.Count > 0)
            {
                foreach (ResultsChangedEventArgs arg in new List<ResultsChangedEventArgs>(resultsChangedEventArgsStack.Keys))
                {
                    if (resultsChangedEventArgsStack[arg] == true)
                    {
                        resultsChangedEventArgsStack.Remove(arg);
                        // The entry is removed before handling, so a notice whose handler throws
                        // is not retried.
                        RemoteResultsAccess.OnProviderEvent(arg);
                    }
                }
            }
        }


        /// <summary>
        /// Last in, first out: actions queued together run in reverse order.
        /// </summary>
        private static Stack<Action> externalActions = new Stack<Action>();

        internal static void RunInternalAction(Action action)
        {
            externalActions.Push(action);
            RemoteResultsAccess.InternalExternalEvent.Raise();
        }

        /// <summary>
        /// Keeps popping until the stack is empty, so actions pushed while others run also run in
        /// this pass.
        /// </summary>
        internal static void ExectuteInternalActions()
        {
            while (externalActions.Count > 0)
            {
                Action action = externalActions.Pop();
                action();
            }
        }
        /// <summary>
        /// Returns a value indicating whether the service can execute the provided server.
        /// </summary>
        /// <param name="server">The server to execute.</param>
        /// <param name="document">The document to execute the command on.</param>
        /// <param name="data">The external data passed to the Resolve method.</param>
        /// <returns>True if the service can execute the server, false otherwise.</returns>
        public bool CanExecute(IExternalServer server, Document document, IExternalData data)
        {
            if (server is IResultsProviderServer)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Executes the provided external server.
        /// </summary>
        /// <param name="server">The server to execute.</param>
        /// <param name="document">The document to perform execution on.</param>
        /// <param name="data ">The external data passed to the Resolve method.</param>
        public bool Execute(IExternalServer server, Document document, IExternalData data)
        {
            IResultsProviderServer resultsProviderServer = server as IResultsProviderServer;
            // Relies on CanExecute and IsValidServer having already rejected other server types.
            return resultsProviderServer.Execute(document, data);
        }

        /// <summary>
        /// A description of the ResultsProviderService.
        /// </summary>
        public string GetDescription()
        {
            return "Results Builder service";
        }

        /// <summary>
        /// The name of the service.
        /// </summary>
        public string GetName()
        {
            return "ResultsBuilderService";
        }

        /// <summary>
        /// The ID of this service.
        /// </summary>
        public ExternalServiceId GetServiceId()
        {
            return Id;
        }

        /// <summary>
        /// The vendor ID.
        /// </summary>
        public string GetVendorId()
        {
            return "JALRANIX";
        }

        /// <summary>
        /// Checks whether the provided IExternalServer is valid for this service.
        /// </summary>
        /// <param name="server">The server to check.</param>
        /// <returns>True if the server is valid, false otherwise.</returns>
        public bool IsValidServer(IExternalServer server)
        {
            return server is IResultsProviderServer;
        }

        /// <summary>
        /// Called if the set of registered servers changes.
        /// </summary>
        /// <param name="document">The document being updated.</param>
        /// <param name="cause">An enumeration indicating whether or not we are closing a document.</param>
        /// <param name="oldServers">The list of registered servers, prior to the update.</param>
        public void OnServersChanged(Document document, ServerChangeCause cause, IList<Guid> oldServers)
        {
        }

        /// <summary>
        /// A leftover from design decisions - should not be called.
        /// <param name="document">The document being observed.</param>
        /// <param name="oldServers">The list of previously active servers, with the current set of servers removed.</param>
        /// </summary>
        /// <returns>Response indicating whether or not to recache the servers.</returns>
        public DisparityResponse OnServersDisparity(Document document, IList<Guid> oldServers)
        {
            return DisparityResponse.Ignore;
        }
    }
}
