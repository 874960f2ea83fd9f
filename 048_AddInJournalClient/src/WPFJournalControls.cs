using System;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Autodesk.UI.Windows.WebOnDesktop.Controls;

namespace AddInJournalClient
{
    // The journal wrappers of the WPF controls that WPFJournalManager.Initialize registers. Each
    // records the user's action on its control and has the playback method of the same name.

    class WPFJournalButton : WPFJournalControl
    {
        public override void AddEventHandlers() => AddEventHandler(ButtonBase.ClickEvent, nameof(OnClick));

        void OnClick(object sender, RoutedEventArgs e)
        {
            // Only clicks on a focused button are recorded. Exceptions go to the journal as
            // comments so they never reach the button's own click handling.
            try { if (IsControlFocused()) Record("Click"); }
            catch (Exception ex) { JournalWriter.WriteComment(ex.ToString()); }
        }

        /// <summary>
        /// The click goes through the automation Invoke pattern, so it raises the same Click event
        /// as a click by the user.
        /// </summary>
        public void Click()
        {
            ((IInvokeProvider)new ButtonAutomationPeer(Get<Button>()).GetPattern(PatternInterface.Invoke)).Invoke();
        }
    }

    class WPFJournalCheckBox : WPFJournalControl
    {
        public override void AddEventHandlers()
        {
            // All three state changes share one handler, which records the resulting IsChecked;
            // the third state (null) is written as empty text.
            AddEventHandler(ToggleButton.CheckedEvent, nameof(OnCheckChanged));
            AddEventHandler(ToggleButton.UncheckedEvent, nameof(OnCheckChanged));
            AddEventHandler(ToggleButton.IndeterminateEvent, nameof(OnCheckChanged));
        }

        void OnCheckChanged(object sender, RoutedEventArgs e)
        {
            try { if (IsControlFocused()) Record("Check", Convert.ToString(Get<CheckBox>().IsChecked)); }
            catch (Exception ex) { JournalWriter.WriteComment(ex.ToString()); }
        }

        /// <summary>"True", "False", or empty for the third state.</summary>
        public void Check(string state)
        {
            // Empty or null sets the third state; any other text must parse as a bool ("True" or
            // "False"), or bool.Parse throws.
            Get<CheckBox>().IsChecked = string.IsNullOrEmpty(state) ? (bool?)null : bool.Parse(state);
        }
    }

    class WPFJournalRadioButton : WPFJournalControl
    {
        /// <summary>
        /// Only Checked is hooked: a radio button is unchecked by another one in its group being
        /// checked, and that one records its own line.
        /// </summary>
        public override void AddEventHandlers() => AddEventHandler(ToggleButton.CheckedEvent, nameof(OnChecked));

        void OnChecked(object sender, RoutedEventArgs e)
        {
            try { if (IsControlFocused()) Record("Check"); }
            catch (Exception ex) { JournalWriter.WriteComment(ex.ToString()); }
        }

        public void Check() => Get<RadioButton>().IsChecked = true;
    }

    /// <summary>Selection by index, checked against the item's text on playback (combo boxes, lists, grids).</summary>
    abstract class WPFJournalSelector : WPFJournalControl
    {
        public override void AddEventHandlers() => AddEventHandler(Selector.SelectionChangedEvent, nameof(OnSelectionChanged));

        void OnSelectionChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!IsControlFocused())
                    return;
                Selector selector = Get<Selector>();
                // The item's text is recorded beside the index so playback can tell when the items
                // have changed order. With nothing selected this records -1 and empty text.
                Record("SelectItem", selector.SelectedIndex, Convert.ToString(selector.SelectedItem));
            }
            catch (Exception ex) { JournalWriter.WriteComment(ex.ToString()); }
        }

        public void SelectItem(string index, string text)
        {
            Selector selector = Get<Selector>();
            // A non-numeric index throws. An index of -1 is compared against empty text, and an
            // index beyond the items throws.
            int i = int.Parse(index);
            string actualText = i < 0 ? string.Empty : Convert.ToString(selector.Items[i]);
            // On a mismatch the selection is left as it is and a fatal error is written instead.
            if (actualText.Equals(text))
                selector.SelectedIndex = i;
            else
                JournalWriter.WriteFatalError("Text of Selection not match [{0}] != [{1}]", actualText, text);
        }
    }

    class WPFJournalComboBox : WPFJournalSelector { }
    class WPFJournalListBox : WPFJournalSelector { }
    class WPFJournalTabControl : WPFJournalSelector { }
    class WPFJournalDataGrid : WPFJournalSelector { }

    class WPFJournalTextBox : WPFJournalControl
    {
        /// <summary>
        /// The text is recorded once, when focus leaves, so one line holds the final text rather
        /// than one line per keystroke.
        /// </summary>
        public override void AddEventHandlers() => AddEventHandler(UIElement.LostKeyboardFocusEvent, nameof(OnLostFocus));

        void OnLostFocus(object sender, RoutedEventArgs e)
        {
            try { Record("SetText", Get<TextBox>().Text); }
            catch (Exception ex) { JournalWriter.WriteComment(ex.ToString()); }
        }

        public void SetText(string text) => Get<TextBox>().Text = text;
    }

    /// <summary>A label takes no input; it is registered so that a line naming it finds a wrapper.</summary>
    class WPFJournalLabel : WPFJournalControl
    {
        public override void AddEventHandlers() { }
    }

    /// <summary>Tree views and their items: an item selected or expanded by the user.</summary>
    class WPFJournalTreeView : WPFJournalControl
    {
        public override void AddEventHandlers()
        {
            AddEventHandler(TreeViewItem.SelectedEvent, nameof(OnSelected));
            AddEventHandler(TreeViewItem.ExpandedEvent, nameof(OnExpanded));
            // Collapse shares the Expand handler. The line carries IsExpanded, so Expand("False")
            // plays back a collapse.
            AddEventHandler(TreeViewItem.CollapsedEvent, nameof(OnExpanded));
        }

        void OnSelected(object sender, RoutedEventArgs e)
        {
            try { if (IsControlFocused()) Record("Select"); }
            catch (Exception ex) { JournalWriter.WriteComment(ex.ToString()); }
        }

        void OnExpanded(object sender, RoutedEventArgs e)
        {
            // Recorded only when the wrapped control is itself a TreeViewItem. The same events
            // bubbling up to a TreeView wrapper write nothing.
            try { if (IsControlFocused() && WPFControl is TreeViewItem item) Record("Expand", item.IsExpanded); }
            catch (Exception ex) { JournalWriter.WriteComment(ex.ToString()); }
        }

        /// <summary>
        /// The casts throw InvalidCastException when the wrapper holds a TreeView rather than an
        /// item.
        /// </summary>
        public void Select() => ((TreeViewItem)WPFControl).IsSelected = true;
        public void Expand(string expanded) => ((TreeViewItem)WPFControl).IsExpanded = bool.Parse(expanded);
    }

    class WPFJournalDataGridCell : WPFJournalControl
    {
        public override void AddEventHandlers() => AddEventHandler(DataGridCell.SelectedEvent, nameof(OnSelected));

        void OnSelected(object sender, RoutedEventArgs e)
        {
            try { if (IsControlFocused()) Record("Select"); }
            catch (Exception ex) { JournalWriter.WriteComment(ex.ToString()); }
        }

        public void Select() => Get<DataGridCell>().IsSelected = true;
    }

    class WPFJournalExpander : WPFJournalControl
    {
        public override void AddEventHandlers()
        {
            AddEventHandler(Expander.ExpandedEvent, nameof(OnExpanded));
            AddEventHandler(Expander.CollapsedEvent, nameof(OnExpanded));
        }

        void OnExpanded(object sender, RoutedEventArgs e)
        {
            try { if (IsControlFocused()) Record("Expand", Get<Expander>().IsExpanded); }
            catch (Exception ex) { JournalWriter.WriteComment(ex.ToString()); }
        }

        public void Expand(string expanded) => Get<Expander>().IsExpanded = bool.Parse(expanded);
    }

    class WPFJournalMenuItem : WPFJournalControl
    {
        public override void AddEventHandlers() => AddEventHandler(MenuItem.ClickEvent, nameof(OnClick));

        void OnClick(object sender, RoutedEventArgs e)
        {
            // Unlike the button, there is no focus check, so every click on the item is written.
            try { Record("Click"); }
            catch (Exception ex) { JournalWriter.WriteComment(ex.ToString()); }
        }

        public void Click()
        {
            ((IInvokeProvider)new MenuItemAutomationPeer(Get<MenuItem>()).GetPattern(PatternInterface.Invoke)).Invoke();
        }
    }

    /// <summary>The window a recording started on: its closing by the user.</summary>
    class WPFJournalWindow : WPFJournalControl
    {
        public override void AddEventHandlers()
        {
            if (WPFControl is Window window)
                window.Closing += (s, e) => { try { if (window.IsActive) Record("Close"); } catch (Exception ex) { JournalWriter.WriteComment(ex.ToString()); } };
        }

        public void Close() => Get<Window>().Close();
    }

    /// <summary>The embedded web browser: the addresses the user navigates to.</summary>
    class WPFWebBrowserControl : WPFJournalControl
    {
        public override void AddEventHandlers()
        {
            if (WPFControl is WebBrowserControl browser)
                browser.NavigationStarting += (s, e) => { try { if (IsControlFocused()) Record("Navigate", e.Uri); } catch (Exception ex) { JournalWriter.WriteComment(ex.ToString()); } };
        }

        public void Navigate(string uri) => Get<WebBrowserControl>().Address = uri;
    }
}
