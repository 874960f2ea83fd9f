// Stand-in for the visual-programming library's node model (Dynamo.Graph.Nodes.NodeModel,
// PortModel, UpdateValueParams; Dynamo.Graph.SaveContext): a node with a GUID, ports made from its
// attributes, the AST identifiers of its outputs, property-change notification, value updates sent
// by commands, and its saved XML form.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Xml;
using ProtoCore.AST.AssociativeAST;

namespace Dynamo.Graph
{
    public enum SaveContext { None, File, Copy, Undo, Preset, Save }
}

namespace Dynamo.Graph.Nodes
{
    public enum PortType { Input, Output }

    public class PortModel
    {
        public PortModel(PortType portType, NodeModel owner, string name, string typeName = null, string toolTip = null)
        {
            PortType = portType; Owner = owner; Name = name; TypeName = typeName; ToolTip = toolTip;
        }

        public PortType PortType { get; }
        public NodeModel Owner { get; internal set; }
        public string Name { get; }
        public string TypeName { get; }
        public string ToolTip { get; }
    }

    /// <summary>A value sent to a node by name (from its view, through a command).</summary>
    public class UpdateValueParams
    {
        public UpdateValueParams(string propertyName, string propertyValue)
        {
            PropertyName = propertyName; PropertyValue = propertyValue;
        }

        public string PropertyName { get; }
        public string PropertyValue { get; }
    }

    public abstract class NodeModel : INotifyPropertyChanged, IDisposable
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>Raised when the node is marked modified: the graph runs it again.</summary>
        public event Action<NodeModel> Modified;

        protected NodeModel()
        {
            InPorts = new ObservableCollection<PortModel>();
            OutPorts = new ObservableCollection<PortModel>();
            var type = GetType();
            Name = type.GetCustomAttribute<NodeNameAttribute>()?.Name ?? type.Name;
        }

        /// <summary>A node read from a saved graph: its ports come from the file.</summary>
        protected NodeModel(IEnumerable<PortModel> inPorts, IEnumerable<PortModel> outPorts) : this()
        {
            foreach (PortModel port in inPorts ?? Enumerable.Empty<PortModel>()) { port.Owner = this; InPorts.Add(port); }
            foreach (PortModel port in outPorts ?? Enumerable.Empty<PortModel>()) { port.Owner = this; OutPorts.Add(port); }
        }

        public Guid GUID { get; set; } = Guid.NewGuid();
        public string Name { get; set; }
        public ObservableCollection<PortModel> InPorts { get; }
        public ObservableCollection<PortModel> OutPorts { get; }
        /// <summary>Whether the node is to run again even when its inputs did not change.</summary>
        public bool NeedsForceExecution { get; private set; }

        /// <summary>The base of the names of this node's variables in the graph's AST.</summary>
        public string AstIdentifierBase => "var_" + GUID.ToString("N");

        public IdentifierNode GetAstIdentifierForOutputIndex(int outputIndex)
        {
            if (outputIndex < 0 || outputIndex >= Math.Max(1, OutPorts.Count))
                throw new ArgumentOutOfRangeException(nameof(outputIndex));
            return AstFactory.BuildIdentifier(OutPorts.Count <= 1 ? AstIdentifierBase : AstIdentifierBase + "_out" + outputIndex);
        }

        /// <summary>Makes the ports from the node class's InPort/OutPort attributes.</summary>
        protected void RegisterAllPorts()
        {
            var type = GetType();
            AddPorts(InPorts, PortType.Input, type.GetCustomAttribute<InPortNamesAttribute>()?.PortNames,
                type.GetCustomAttribute<InPortTypesAttribute>()?.PortTypes, type.GetCustomAttribute<InPortDescriptionsAttribute>()?.PortDescriptions);
            AddPorts(OutPorts, PortType.Output, type.GetCustomAttribute<OutPortNamesAttribute>()?.PortNames,
                type.GetCustomAttribute<OutPortTypesAttribute>()?.PortTypes, type.GetCustomAttribute<OutPortDescriptionsAttribute>()?.PortDescriptions);
        }

        private void AddPorts(ObservableCollection<PortModel> ports, PortType portType, IEnumerable<string> names, IEnumerable<string> types, IEnumerable<string> descriptions)
        {
            ports.Clear();
            var typeList = types?.ToList() ?? new List<string>();
            var descriptionList = descriptions?.ToList() ?? new List<string>();
            int i = 0;
            foreach (string name in names ?? Enumerable.Empty<string>())
            {
                ports.Add(new PortModel(portType, this, name, i < typeList.Count ? typeList[i] : null, i < descriptionList.Count ? descriptionList[i] : null));
                i++;
            }
        }

        public virtual IEnumerable<AssociativeNode> BuildOutputAst(List<AssociativeNode> inputAstNodes) =>
            Enumerable.Empty<AssociativeNode>();

        /// <summary>Called by the engine after the node's AST was compiled.</summary>
        protected virtual void OnBuilt() { }

        internal void NotifyBuilt()
        {
            NeedsForceExecution = false;
            OnBuilt();
        }

        public void OnNodeModified(bool forceExecute = false)
        {
            NeedsForceExecution |= forceExecute;
            Modified?.Invoke(this);
        }

        public void RaisePropertyChanged(string propertyName) =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        /// <summary>Applies a value sent by a command; false when the node does not take it.</summary>
        public bool UpdateValue(UpdateValueParams updateValueParams) => UpdateValueCore(updateValueParams);

        protected virtual bool UpdateValueCore(UpdateValueParams updateValueParams)
        {
            if (updateValueParams.PropertyName == nameof(Name))
            {
                Name = updateValueParams.PropertyValue;
                RaisePropertyChanged(nameof(Name));
                return true;
            }
            return false;
        }

        /// <summary>The node's saved form: an element with its type, GUID and name, and what the node adds.</summary>
        public XmlElement Serialize(XmlDocument document, SaveContext context)
        {
            XmlElement element = document.CreateElement(GetType().FullName);
            SerializeCore(element, context);
            return element;
        }

        public void Deserialize(XmlElement element, SaveContext context) => DeserializeCore(element, context);

        protected virtual void SerializeCore(XmlElement element, SaveContext context)
        {
            element.SetAttribute("guid", GUID.ToString());
            element.SetAttribute("nickname", Name);
        }

        protected virtual void DeserializeCore(XmlElement element, SaveContext context)
        {
            if (Guid.TryParse(element.GetAttribute("guid"), out Guid guid))
                GUID = guid;
            if (element.HasAttribute("nickname"))
                Name = element.GetAttribute("nickname");
        }

        public virtual void Dispose() { }
    }
}
