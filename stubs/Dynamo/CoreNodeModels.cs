// Stand-in for the visual-programming core nodes' drop-down base (CoreNodeModels.DSDropDownBase,
// DynamoDropDownItem): a node with the outputs of its class's OutPortNames (or one) whose items
// are filled by the subclass; the selection is kept by name across refills.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Dynamo.Graph.Nodes;

namespace CoreNodeModels
{
    public class DynamoDropDownItem
    {
        public DynamoDropDownItem(string name, object item) { Name = name; Item = item; }
        public string Name { get; }
        public object Item { get; }
        public override string ToString() => Name;
    }

    public abstract class DSDropDownBase : NodeModel
    {
        public enum SelectionState { Restore, Done }

        private int m_selectedIndex = -1;
        private readonly List<string> m_warnings = new List<string>();

        protected DSDropDownBase(string outputName)
        {
            AddOutPorts(outputName);
            PopulateItems();
        }

        protected DSDropDownBase(string outputName, IEnumerable<PortModel> inPorts, IEnumerable<PortModel> outPorts) : base(inPorts, outPorts)
        {
            if (OutPorts.Count == 0)
                AddOutPorts(outputName);
            PopulateItems();
        }

        /// <summary>The out ports of the class's OutPortNames, as RegisterAllPorts makes them; one named outputName when it has none.</summary>
        private void AddOutPorts(string outputName)
        {
            if (GetType().GetCustomAttributes(typeof(OutPortNamesAttribute), true).Length > 0)
                RegisterAllPorts();
            if (OutPorts.Count == 0)
                OutPorts.Add(new PortModel(PortType.Output, this, outputName));
        }

        public ObservableCollection<DynamoDropDownItem> Items { get; } = new ObservableCollection<DynamoDropDownItem>();

        public int SelectedIndex
        {
            get => m_selectedIndex;
            set
            {
                m_selectedIndex = value;
                RaisePropertyChanged(nameof(SelectedIndex));
                OnNodeModified();
            }
        }

        /// <summary>The name of the selected item; empty when nothing is selected.</summary>
        public string SelectedString => m_selectedIndex >= 0 && m_selectedIndex < Items.Count ? Items[m_selectedIndex].Name : string.Empty;

        /// <summary>The warnings the node shows.</summary>
        public IEnumerable<string> Warnings => m_warnings;

        /// <summary>Fills the items again; unless the subclass chose, the item of the same name stays selected.</summary>
        public void PopulateItems()
        {
            string current = SelectedString;
            m_warnings.Clear();
            if (PopulateItemsCore(current) == SelectionState.Restore)
            {
                int index = -1;
                for (int i = 0; i < Items.Count; i++)
                    if (Items[i].Name == current)
                        index = i;
                SelectedIndex = index;
            }
        }

        protected abstract SelectionState PopulateItemsCore(string currentSelection);

        public void Warning(string message, bool isPersistent = false)
        {
            m_warnings.Add(message);
            RaisePropertyChanged(nameof(Warnings));
        }
    }
}
