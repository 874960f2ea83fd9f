using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace Dynamo.Translation.Wpf
{
    /// <summary>
    /// Handler of a change of the condition list of a ConditionList.
    /// </summary>
    public delegate void ConditionChangedEventHandler(ConditionList sender, ConditionChangedEventArgs e);

    /// <summary>
    /// One item of the selector tree: an imported object with a check box. Ticking an item ticks
    /// all its children; a parent shows ticked when all its children are, unticked when none are,
    /// and partly ticked (null) otherwise.
    /// </summary>
    public class SelectorNode : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private bool? isChecked = false;

        public SelectorNode(string id, string name)
        {
            Id = id;
            Name = name;
            Children = new ObservableCollection<SelectorNode>();
        }

        public string Id { get; }
        public string Name { get; }
        public SelectorNode Parent { get; private set; }
        public ObservableCollection<SelectorNode> Children { get; }

        public bool? IsChecked
        {
            get { return isChecked; }
            set { SetIsChecked(value, true, true); }
        }

        /// <summary>
        /// Sets the tick of this item and its children without notifying the handlers.
        /// </summary>
        internal void SetIsCheckedInternal(bool value)
        {
            isChecked = value;
        }

        public void AddChildNode(SelectorNode child)
        {
            child.Parent = this;
            Children.Add(child);
        }

        public void RemoveAllChildren()
        {
            foreach (SelectorNode child in Children)
            {
                child.RemoveAllChildren();
                child.Parent = null;
            }
            Children.Clear();
        }

        /// <summary>
        /// Adds the handler to this item and all items under it.
        /// </summary>
        public void RegisterEventHandler(PropertyChangedEventHandler handler)
        {
            PropertyChanged += handler;
            foreach (SelectorNode child in Children)
            {
                child.RegisterEventHandler(handler);
            }
        }

        public void UnregisterEventHandler(PropertyChangedEventHandler handler)
        {
            PropertyChanged -= handler;
            foreach (SelectorNode child in Children)
            {
                child.UnregisterEventHandler(handler);
            }
        }

        public override string ToString()
        {
            return Name;
        }

        private void SetIsChecked(bool? value, bool updateChildren, bool updateParent)
        {
            if (value == isChecked)
            {
                return;
            }

            isChecked = value;

            if (updateChildren && value.HasValue)
            {
                foreach (SelectorNode child in Children)
                {
                    child.SetIsChecked(value, true, false);
                }
            }

            if (updateParent && Parent != null)
            {
                Parent.UpdateFromChildren();
            }

            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsChecked)));
        }

        private void UpdateFromChildren()
        {
            bool? state = Children.All(c => c.IsChecked == true) ? true
                : Children.All(c => c.IsChecked == false) ? false : (bool?)null;
            SetIsChecked(state, false, true);
        }
    }
}
