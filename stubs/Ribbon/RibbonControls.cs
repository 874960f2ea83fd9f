// Stand-in for the ribbon library's input items (Autodesk.Windows): the text box and the combo box
// with its members, current item and drop-down events.
using System;
using System.Collections.ObjectModel;

namespace Autodesk.Windows
{
    public class RibbonTextBox : RibbonCommandItem
    {
        public string PromptText { get; set; }
        public bool SelectTextOnFocus { get; set; }
        public bool ShowImageAsButton { get; set; }
        public object Value { get; set; }
        public double Width { get; set; } = 200;
    }

    public class RibbonCombo : RibbonItem
    {
        private object m_current;

        public ObservableCollection<object> Items { get; } = new ObservableCollection<object>();

        public object Current
        {
            get => m_current;
            set
            {
                if (ReferenceEquals(m_current, value))
                    return;
                object old = m_current;
                m_current = value;
                CurrentChanged?.Invoke(this, new RibbonPropertyChangedEventArgs(old, value));
            }
        }

        public event EventHandler<RibbonPropertyChangedEventArgs> CurrentChanged;
        public bool IsGrouping { get; set; }

        public event EventHandler<EventArgs> DropDownOpened;
        public event EventHandler<EventArgs> DropDownClosed;
    }
}
