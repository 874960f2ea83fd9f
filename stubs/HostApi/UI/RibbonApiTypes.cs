// Stand-in for the host API's ribbon support types (Autodesk.Revit.UI): the built-in tabs, the
// kinds of ribbon items, the base of the item data (name and tooltip), contextual help, the
// preview control's scrollbar setting.
using System;

namespace Autodesk.Revit.UI
{
    public enum Tab { AddIns = 0, Analyze = 1 }

    public enum RibbonItemType { PushButton, PulldownButton, SplitButton, ToggleButton, RadioButtonGroup, ComboBoxMember, ComboBox, TextBox, SplitButtonMember }

    public enum ScrollbarVisibility { Visible, Hidden }

    public enum ContextualHelpType { None, ContextId, Url, ChmFile }

    public class ContextualHelp
    {
        public ContextualHelp(ContextualHelpType helpType, string helpPath) { HelpType = helpType; HelpPath = helpPath; }
        public ContextualHelpType HelpType { get; set; }
        public string HelpPath { get; set; }

        /// <summary>The help the stand-in was asked to show (no help viewer stands behind it).</summary>
        internal static readonly System.Collections.Generic.List<ContextualHelp> Launched = new System.Collections.Generic.List<ContextualHelp>();

        public void Launch() => Launched.Add(this);
    }

    public class ItemData : IDisposable
    {
        private string m_name;

        protected ItemData(string name) { Name = name; }

        public string Name
        {
            get => m_name;
            set
            {
                if (string.IsNullOrEmpty(value))
                    throw new Autodesk.Revit.Exceptions.ArgumentNullException("name");
                m_name = value;
            }
        }

        public string ToolTip { get; set; }

        protected virtual void Dispose(bool disposing) { }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
