// Stand-in for the ribbon library's panels and tabs (Autodesk.Windows): a RibbonPanel shows the
// items of its RibbonPanelSource; a RibbonTab holds panels.
using System.Collections.ObjectModel;

namespace Autodesk.Windows
{
    public class RibbonPanelSource
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public RibbonItemCollection Items { get; } = new RibbonItemCollection();
    }

    public class RibbonPanel
    {
        private int m_floatingOrientation;

        public RibbonPanelSource Source { get; set; }
        public bool IsVisible { get; set; } = true;
        public bool IsEnabled { get; set; } = true;
        public bool CanToggleOrientation { get; set; } = true;

        public System.Windows.Controls.Orientation FloatingOrientation
        {
            get => (System.Windows.Controls.Orientation)m_floatingOrientation;
            set => m_floatingOrientation = (int)value;
        }
    }

    public class RibbonTab : System.ComponentModel.INotifyPropertyChanged
    {
        private bool m_isVisible = true;

        public string Id { get; set; }
        public string Name { get; set; }
        public string Title { get; set; }
        public string KeyTip { get; set; }
        public object Tag { get; set; }
        public bool IsContextualTab { get; set; }
        public bool IsMergedContextualTab { get; set; }
        public ObservableCollection<RibbonPanel> Panels { get; } = new ObservableCollection<RibbonPanel>();

        public bool IsVisible
        {
            get => m_isVisible;
            set
            {
                if (m_isVisible == value)
                    return;
                m_isVisible = value;
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(IsVisible)));
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        public event System.EventHandler Activated;
        public event System.EventHandler Deactivated;
    }
}
