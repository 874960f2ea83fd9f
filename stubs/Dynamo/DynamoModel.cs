// Stand-in for the visual-programming library's application model (Dynamo.Models.DynamoModel with
// its UpdateModelValueCommand, Dynamo.Graph.Workspaces.WorkspaceModel, and the log of
// Dynamo.Logging): the current workspace holds the nodes; a command sends a value to a node of
// it; a run without a user interface is marked CLIMode.
using System;
using System.Collections.Generic;
using System.Linq;
using Dynamo.Graph.Nodes;
using Dynamo.Graph.Workspaces;
using Dynamo.Logging;

namespace Dynamo.Logging
{
    public enum LogLevel { Console, File, Warning }

    public class DynamoLogger
    {
        private readonly List<string> lines = new List<string>();

        public void Log(string message, LogLevel level)
        {
            lock (lines)
                lines.Add(level + ": " + message);
        }

        public string LogText
        {
            get { lock (lines) return string.Join(Environment.NewLine, lines); }
        }
    }
}

namespace Dynamo.Graph.Workspaces
{
    public class WorkspaceModel
    {
        private readonly List<NodeModel> nodes = new List<NodeModel>();

        public string Name { get; set; } = "Home";
        public string FileName { get; set; } = string.Empty;
        public IEnumerable<NodeModel> Nodes => nodes;

        public void AddAndRegisterNode(NodeModel node) => nodes.Add(node);

        internal void Clear()
        {
            foreach (NodeModel node in nodes)
                node.Dispose();
            nodes.Clear();
        }
    }
}

namespace Dynamo.Models
{
    public partial class DynamoModel
    {
        public DynamoModel()
        {
            CurrentWorkspace = new WorkspaceModel();
        }

        /// <summary>True when the application runs from the command line, without a user interface.</summary>
        public bool CLIMode { get; set; }
        public string Version { get; set; } = "3.0.0";
        public WorkspaceModel CurrentWorkspace { get; }
        public DynamoLogger Logger { get; } = new DynamoLogger();

        public event Action<WorkspaceModel> WorkspaceClearingStarted;

        public void ClearCurrentWorkspace()
        {
            WorkspaceClearingStarted?.Invoke(CurrentWorkspace);
            CurrentWorkspace.Clear();
        }

        public void ExecuteCommand(RecordableCommand command) => command.Execute(this);

        public abstract class RecordableCommand
        {
            internal abstract void Execute(DynamoModel model);
        }

        /// <summary>Sends a value by name to a node of the current workspace (see NodeModel.UpdateValue).</summary>
        public class UpdateModelValueCommand : RecordableCommand
        {
            public UpdateModelValueCommand(Guid workspaceGuid, Guid modelGuid, string name, string value)
            {
                WorkspaceGuid = workspaceGuid; ModelGuids = new[] { modelGuid }; Name = name; Value = value;
            }

            public Guid WorkspaceGuid { get; }
            public IEnumerable<Guid> ModelGuids { get; }
            public string Name { get; }
            public string Value { get; }

            internal override void Execute(DynamoModel model)
            {
                foreach (NodeModel node in model.CurrentWorkspace.Nodes.Where(n => ModelGuids.Contains(n.GUID)).ToList())
                    node.UpdateValue(new UpdateValueParams(Name, Value));
            }
        }
    }
}
