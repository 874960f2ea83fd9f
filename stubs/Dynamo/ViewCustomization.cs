// Stand-in for the visual-programming library's WPF side (Dynamo.Wpf, Dynamo.Controls,
// Dynamo.ViewModels, Dynamo.PackageManager.UI): a node view with its content grid and view model,
// the view models of the application and the workspace, which pass commands on to the model, and
// the customization interface through which a node class gets its own controls in its view.
using System;
using Dynamo.Graph.Nodes;
using Dynamo.Models;

namespace Dynamo.Wpf
{
    public interface INodeViewCustomization<in T> : IDisposable where T : NodeModel
    {
        void CustomizeView(T model, Dynamo.Controls.NodeView nodeView);
    }
}

namespace Dynamo.ViewModels
{
    public class DynamoViewModel
    {
        public DynamoViewModel(DynamoModel model) { Model = model; }
        public DynamoModel Model { get; }
        public void ExecuteCommand(DynamoModel.RecordableCommand command) => Model.ExecuteCommand(command);
    }

    public class WorkspaceViewModel
    {
        public WorkspaceViewModel(DynamoViewModel dynamoViewModel) { DynamoViewModel = dynamoViewModel; }
        public DynamoViewModel DynamoViewModel { get; }
    }

    public class NodeViewModel
    {
        public NodeViewModel(WorkspaceViewModel workspaceViewModel, NodeModel model) { WorkspaceViewModel = workspaceViewModel; NodeModel = model; }
        public WorkspaceViewModel WorkspaceViewModel { get; }
        public NodeModel NodeModel { get; }
        public DynamoViewModel DynamoViewModel => WorkspaceViewModel?.DynamoViewModel;
    }
}

namespace Dynamo.Controls
{
    public class NodeView
    {
        public NodeView(Dynamo.ViewModels.NodeViewModel viewModel) { ViewModel = viewModel; }
        public Dynamo.ViewModels.NodeViewModel ViewModel { get; }
        public System.Windows.Controls.Grid ContentGrid { get; } = new System.Windows.Controls.Grid();
    }
}

namespace Dynamo.PackageManager.UI
{
    public enum DependencyType { Direct, Indirect }
}
