// Stand-in for the ribbon library's item classes (Autodesk.Windows): the base RibbonItem with its
// id, text, images, tooltip and state; command items and buttons; list buttons (split buttons,
// radio button groups) with their current item; toggle buttons; separators and the row and
// slide-out breaks of a panel. Values are kept and read back; nothing is drawn.
using System;
using System.Windows.Input;
using System.Windows.Media;

namespace Autodesk.Windows
{
    public enum RibbonItemSize { Standard, Large }

    public enum RibbonSeparatorStyle { Line, Invisible, Spacer }

    public class RibbonItem
    {
        // Images and orientation are kept untyped, so that the item classes load where the
        // presentation library is absent (Mono); the properties carry the types callers use.
        private object m_image;
        private object m_largeImage;

        public string Id { get; set; }
        public string Name { get; set; }
        public string Text { get; set; }
        public string GroupName { get; set; }
        public string KeyTip { get; set; }
        public object ToolTip { get; set; }
        public bool IsEnabled { get; set; } = true;
        public bool IsVisible { get; set; } = true;
        public bool ShowText { get; set; }
        public bool ShowImage { get; set; }
        public RibbonItemSize Size { get; set; }
        public ImageSource Image { get => (ImageSource)m_image; set => m_image = value; }
        public ImageSource LargeImage { get => (ImageSource)m_largeImage; set => m_largeImage = value; }

        public override string ToString() => GetType().Name + " " + Id;
    }

    public class RibbonCommandItem : RibbonItem
    {
        public ICommand CommandHandler { get; set; }
        public object CommandParameter { get; set; }
    }

    public class RibbonButton : RibbonCommandItem
    {
        private int m_orientation;

        public System.Windows.Controls.Orientation Orientation
        {
            get => (System.Windows.Controls.Orientation)m_orientation;
            set => m_orientation = (int)value;
        }
    }

    public class RibbonToggleButton : RibbonButton
    {
    }

    public class RibbonPropertyChangedEventArgs : EventArgs
    {
        public RibbonPropertyChangedEventArgs(object oldValue, object newValue) { OldValue = oldValue; NewValue = newValue; }
        public object OldValue { get; }
        public object NewValue { get; }
    }

    public class RibbonListButton : RibbonButton
    {
        private RibbonItem m_current;

        public RibbonItemCollection Items { get; } = new RibbonItemCollection();
        public bool IsSynchronizedWithCurrentItem { get; set; } = true;

        public RibbonItem Current
        {
            get => m_current;
            set
            {
                if (ReferenceEquals(m_current, value))
                    return;
                RibbonItem old = m_current;
                m_current = value;
                CurrentChanged?.Invoke(this, new RibbonPropertyChangedEventArgs(old, value));
            }
        }

        public event EventHandler<RibbonPropertyChangedEventArgs> CurrentChanged;
    }

    public class RibbonSplitButton : RibbonListButton
    {
        public bool IsSplit { get; set; } = true;
    }

    public class RibbonRadioButtonGroup : RibbonListButton
    {
    }

    public class RibbonSeparator : RibbonItem
    {
        public RibbonSeparatorStyle SeparatorStyle { get; set; }
    }

    /// <summary>Items laid out in rows inside a panel (stacked items), rows split by RibbonRowBreak.</summary>
    public class RibbonRowPanel : RibbonItem
    {
        public RibbonItemCollection Items { get; } = new RibbonItemCollection();
    }

    public class RibbonRowBreak : RibbonItem
    {
    }

    /// <summary>Items after this break go to the panel's slide-out.</summary>
    public class RibbonPanelBreak : RibbonItem
    {
    }

    public class RibbonToolTip
    {
        private object m_expandedImage;

        public string Title { get; set; }
        public object Content { get; set; }
        public object ExpandedContent { get; set; }
        public ImageSource ExpandedImage { get => (ImageSource)m_expandedImage; set => m_expandedImage = value; }
    }
}
