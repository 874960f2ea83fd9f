// Stand-in for the visual-programming selection nodes (CoreNodeModels selection base,
// CoreNodeModelsWpf.Nodes view customization, Dynamo.Logging.ILogMessage) and the steel selection
// base (Dynamo.Applications.AdvanceSteel.Services.SteelSelection): a node whose output is what the
// user picked in the host through its selection helper; the picks are kept by identifier, so a
// saved graph gets them back.
using System;
using System.Collections.Generic;
using System.Linq;
using Dynamo.Graph.Nodes;

namespace Dynamo.Logging
{
    public interface ILogMessage
    {
        string Message { get; }
    }
}

namespace CoreNodeModels
{
    public enum SelectionType { One, Many }

    public enum SelectionObjectType { None, Face, Edge, PointOnFace, Element }

    /// <summary>Asks the host to let the user pick objects.</summary>
    public interface IModelSelectionHelper<T>
    {
        event Action<Dynamo.Logging.ILogMessage> MessageLogged;
        IEnumerable<T> RequestSelectionOfType(string selectionMessage, SelectionType selectionType, SelectionObjectType objectType);
    }

    public abstract class SelectionBase<TSelection, TResult> : NodeModel
    {
        private List<TSelection> m_selection = new List<TSelection>();

        protected SelectionBase(SelectionType selectionType, SelectionObjectType selectionObjectType, string message, string prefix)
        {
            SelectionType = selectionType;
            SelectionObjectType = selectionObjectType;
            SelectionMessage = message;
            Prefix = prefix;
            RegisterAllPorts();
        }

        protected SelectionBase(SelectionType selectionType, SelectionObjectType selectionObjectType, string message, string prefix,
            IEnumerable<string> selectionIdentifier, IEnumerable<PortModel> inPorts, IEnumerable<PortModel> outPorts) : base(inPorts, outPorts)
        {
            SelectionType = selectionType;
            SelectionObjectType = selectionObjectType;
            SelectionMessage = message;
            Prefix = prefix;
            m_selection = (selectionIdentifier ?? Enumerable.Empty<string>()).Select(GetModelObjectFromIdentifer).Where(o => o != null).ToList();
        }

        public SelectionType SelectionType { get; }
        public SelectionObjectType SelectionObjectType { get; }
        public string SelectionMessage { get; }
        public string Prefix { get; }
        public Dynamo.Models.DynamoModel DynamoModel { get; set; }

        public abstract IModelSelectionHelper<TSelection> SelectionHelper { get; }

        /// <summary>The picks, as the identifiers a saved graph keeps.</summary>
        public IEnumerable<string> SelectionIdentifier => m_selection.Select(GetIdentifierFromModelObject).ToList();

        /// <summary>What the picks give as the node's output.</summary>
        public IEnumerable<TResult> SelectionResults => m_selection.SelectMany(ExtractSelectionResults).ToList();

        /// <summary>Asks the user to pick (through the helper) and takes the picks as the node's selection.</summary>
        public void Select()
        {
            m_selection = (SelectionHelper.RequestSelectionOfType(SelectionMessage, SelectionType, SelectionObjectType) ?? Enumerable.Empty<TSelection>()).ToList();
            RaisePropertyChanged(nameof(SelectionResults));
            OnNodeModified(true);
        }

        protected abstract TSelection GetModelObjectFromIdentifer(string id);
        protected abstract string GetIdentifierFromModelObject(TSelection modelObject);
        protected abstract IEnumerable<TResult> ExtractSelectionResults(TSelection selection);
    }
}

namespace CoreNodeModelsWpf.Nodes
{
    using CoreNodeModels;

    /// <summary>The view of a selection node: its select button runs the node's Select.</summary>
    public class SelectionBaseNodeViewCustomization<TSelection, TResult> : Dynamo.Wpf.INodeViewCustomization<SelectionBase<TSelection, TResult>>
    {
        protected SelectionBase<TSelection, TResult> Model { get; private set; }

        public void CustomizeView(SelectionBase<TSelection, TResult> model, Dynamo.Controls.NodeView nodeView)
        {
            Model = model;
        }

        public void Dispose() { }
    }
}

namespace Dynamo.Applications.AdvanceSteel.Services
{
    using CoreNodeModels;

    /// <summary>The base of the steel selection nodes.</summary>
    public abstract class SteelSelection<TSelection, TResult> : SelectionBase<TSelection, TResult>
    {
        protected SteelSelection(SelectionType selectionType, SelectionObjectType selectionObjectType, string message, string prefix)
            : base(selectionType, selectionObjectType, message, prefix) { }

        protected SteelSelection(SelectionType selectionType, SelectionObjectType selectionObjectType, string message, string prefix,
            IEnumerable<string> selectionIdentifier, IEnumerable<PortModel> inPorts, IEnumerable<PortModel> outPorts)
            : base(selectionType, selectionObjectType, message, prefix, selectionIdentifier, inPorts, outPorts) { }
    }
}
