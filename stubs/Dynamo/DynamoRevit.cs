// Stand-in for the visual-programming environment inside the host (Dynamo.Models,
// Dynamo.Graph.Workspaces, Dynamo.Applications.DynamoRevit and DynamoRevitApp): the model whose
// state and run-completed event the steel services follow, and the host application of the
// environment. At start it takes the host application as the current one, registers the resolver
// of the node services that the loaded add-ins hold, forwards the host's document-opened event and
// runs the queued idle actions when the host is idle.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.UI;
using Dynamo.Applications.AdvanceSteel.Services;
using Dynamo.Graph.Workspaces;
using Dynamo.Models;

namespace Dynamo.Graph.Workspaces
{
    /// <summary>The workspace a run evaluates.</summary>
    public class HomeWorkspaceModel : WorkspaceModel { }
}

namespace Dynamo.Models
{
    public delegate void DynamoModelHandler(DynamoModel model);

    public partial class DynamoModel
    {
        public enum DynamoModelState { NotStarted, StartedUIless, StartedUI }

        private readonly HomeWorkspaceModel m_home = new HomeWorkspaceModel();

        public DynamoModelState State { get; set; } = DynamoModelState.NotStarted;

        public event DynamoModelHandler ShutdownStarted;

        public event Action<HomeWorkspaceModel> RefreshCompleted;

        /// <summary>Evaluates a graph (here: the given work) and then tells that the run completed.</summary>
        public void Run(Action graph)
        {
            try
            {
                graph();
            }
            finally
            {
                RefreshCompleted?.Invoke(m_home);
            }
        }

        public void ShutDown()
        {
            ShutdownStarted?.Invoke(this);
            State = DynamoModelState.NotStarted;
        }
    }
}

namespace Dynamo.Applications
{
    public class RevitDynamoModel : DynamoModel { }

    public static class DynamoRevit
    {
        private static RevitDynamoModel s_model = new RevitDynamoModel();
        public static RevitDynamoModel RevitDynamoModel => s_model;
    }

    /// <summary>Host events passed on to the environment.</summary>
    public class RevitEventHandlerProxy
    {
        public event EventHandler<Autodesk.Revit.DB.Events.DocumentOpenedEventArgs> DocumentOpened;

        internal void OnDocumentOpened(object sender, Autodesk.Revit.DB.Events.DocumentOpenedEventArgs e) => DocumentOpened?.Invoke(sender, e);
    }

    public class DynamoRevitApp : IExternalApplication
    {
        private static readonly Queue<Action> s_idleActions = new Queue<Action>();

        public static RevitEventHandlerProxy EventHandlerProxy { get; } = new RevitEventHandlerProxy();

        public static void AddIdleAction(Action action)
        {
            lock (s_idleActions)
                s_idleActions.Enqueue(action);
        }

        public Result OnStartup(UIControlledApplication application)
        {
            RevitServices.Persistence.DocumentManager.Instance.CurrentUIApplication = new UIApplication(application.ControlledApplication.Application);
            application.ControlledApplication.DocumentOpened += EventHandlerProxy.OnDocumentOpened;
            application.Idling += OnIdling;

            // The node services of the host: the resolver class the loaded add-ins hold.
            Type resolver = LoadableTypes.Of(typeof(DynamoRevitApp).Assembly)
                .FirstOrDefault(t => typeof(AppResolver).IsAssignableFrom(t) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null);
            if (resolver != null)
                AppResolver.Register((AppResolver)Activator.CreateInstance(resolver));
            return Result.Succeeded;
        }

        public Result OnShutdown(UIControlledApplication application)
        {
            DynamoRevit.RevitDynamoModel.ShutDown();
            application.Idling -= OnIdling;
            application.ControlledApplication.DocumentOpened -= EventHandlerProxy.OnDocumentOpened;
            return Result.Succeeded;
        }

        private static void OnIdling(object sender, Autodesk.Revit.UI.Events.IdlingEventArgs e)
        {
            while (true)
            {
                Action action;
                lock (s_idleActions)
                {
                    if (s_idleActions.Count == 0) return;
                    action = s_idleActions.Dequeue();
                }
                action();
            }
        }
    }
}
