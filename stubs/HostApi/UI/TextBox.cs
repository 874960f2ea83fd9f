// Stand-in for the host API's ribbon text box (Autodesk.Revit.UI.TextBox): the RibbonItem that
// 042's TextBoxData creates over the ribbon library's text box; pressing Enter in it raises
// EnterPressed (through 042's TextBoxCommandHandler).
using System;
using System.Collections.Generic;
using System.Windows.Media;
using Autodesk.Revit.UI.Events;

namespace Autodesk.Revit.UI
{
    public class TextBox : RibbonItem
    {
        private static readonly Dictionary<Autodesk.Windows.RibbonTextBox, TextBox> s_wrappers = new Dictionary<Autodesk.Windows.RibbonTextBox, TextBox>();

        internal TextBox(Autodesk.Windows.RibbonTextBox item, string parentId) : base(item, parentId)
        {
            m_ItemType = RibbonItemType.TextBox;
            item.CommandHandler = new TextBoxCommandHandler();
            item.CommandParameter = item;
            s_wrappers[item] = this;
        }

        public ImageSource Image { get => getRibbonItem().Image; set => getRibbonItem().Image = value; }

        private Autodesk.Windows.RibbonTextBox Box => (Autodesk.Windows.RibbonTextBox)getRibbonItem();
        public string PromptText { get => Box.PromptText; set => Box.PromptText = value; }
        public bool SelectTextOnFocus { get => Box.SelectTextOnFocus; set => Box.SelectTextOnFocus = value; }
        public bool ShowImageAsButton { get => Box.ShowImageAsButton; set => Box.ShowImageAsButton = value; }
        public object Value { get => Box.Value; set => Box.Value = value; }
        public double Width { get => Box.Width; set => Box.Width = value; }

        public event EventHandler<TextBoxEnterPressedEventArgs> EnterPressed;

        internal static TextBox getAPIWrapperOfRibbonTextBox(Autodesk.Windows.RibbonTextBox textBox) =>
            textBox != null && s_wrappers.TryGetValue(textBox, out TextBox wrapper) ? wrapper : null;

        internal void raiseEnterPressedEvent() => EnterPressed?.Invoke(this, new TextBoxEnterPressedEventArgs());
    }
}

namespace Autodesk.Revit.UI.Events
{
    public class TextBoxEnterPressedEventArgs : RibbonItemEventArgs
    {
    }

    public class ComboBoxCurrentChangedEventArgs : RibbonItemEventArgs
    {
        internal ComboBoxCurrentChangedEventArgs(ComboBox comboBox, Autodesk.Windows.RibbonPropertyChangedEventArgs e)
        {
            ComboBox = comboBox;
            OldValue = Member(comboBox, e.OldValue);
            NewValue = Member(comboBox, e.NewValue);
        }

        public ComboBox ComboBox { get; }
        public ComboBoxMember OldValue { get; }
        public ComboBoxMember NewValue { get; }

        private static ComboBoxMember Member(ComboBox comboBox, object item) =>
            item == null ? null : System.Linq.Enumerable.FirstOrDefault(comboBox.GetItems(), m => ReferenceEquals(m.getRibbonItem(), item));
    }
}
