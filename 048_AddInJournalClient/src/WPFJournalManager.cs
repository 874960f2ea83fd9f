/*
 * Maps WPF control types to journal wrapper types, attaches recording handlers, and replays
 * journal lines against live WPF controls. Initialize fills the type map through Register. Record
 * hooks each non-window wrapper type once and then hooks the window behind a given HWND. Playback
 * splits a journal line, resolves its control path through WPFNamingHelper.ControlFromPathName,
 * gets or creates a wrapper with GetOrCreateJournalControl, and invokes the named method with
 * string arguments. WPFNamingHelper also builds, in PathNameFromControl, the path strings that
 * ControlFromPathName parses back, so the two formats must stay in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.UI.Windows.WebOnDesktop.Controls;

using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Media3D;

using AddInJournalEngine;

namespace AddInJournalClient
{
    /// <summary>
    /// Static registry shared by recording and playback; its state lives only in static fields, so
    /// every caller sees one type map and one wrapper cache.
    /// </summary>
    class WPFJournalManager
    {
        /// <summary>
        /// Keyed by exact WPF control type; GetOrCreateJournalControl walks a control's base types
        /// to find the nearest registered entry, so a subclass of Button resolves to
        /// WPFJournalButton.
        /// </summary>
        static IDictionary<Type, Type> JournalControlTypesMap = new Dictionary<Type, Type>();

        // Use WeakReference as the Key --> Detect GC
        static IDictionary<WeakReference, WPFJournalControl> JournalControlsMap = new Dictionary<WeakReference, WPFJournalControl>(new WeakReferenceComparer());

        /// <summary>
        /// Must run before Record or Playback, since both depend on JournalControlTypesMap;
        /// TreeView and TreeViewItem share one wrapper type.
        /// </summary>
        public static void Initialize()
        {
            WPFJournalManager.Register(typeof(Button), typeof(WPFJournalButton));
            WPFJournalManager.Register(typeof(CheckBox), typeof(WPFJournalCheckBox));
            WPFJournalManager.Register(typeof(ComboBox), typeof(WPFJournalComboBox));
            WPFJournalManager.Register(typeof(RadioButton), typeof(WPFJournalRadioButton));
            WPFJournalManager.Register(typeof(TabControl), typeof(WPFJournalTabControl));
            WPFJournalManager.Register(typeof(TextBox), typeof(WPFJournalTextBox));
            WPFJournalManager.Register(typeof(Label), typeof(WPFJournalLabel));
            WPFJournalManager.Register(typeof(TreeView), typeof(WPFJournalTreeView));
            WPFJournalManager.Register(typeof(TreeViewItem), typeof(WPFJournalTreeView));
            WPFJournalManager.Register(typeof(ListBox), typeof(WPFJournalListBox));
            WPFJournalManager.Register(typeof(Window), typeof(WPFJournalWindow));
            WPFJournalManager.Register(typeof(DataGrid), typeof(WPFJournalDataGrid));
            WPFJournalManager.Register(typeof(DataGridCell), typeof(WPFJournalDataGridCell));
            WPFJournalManager.Register(typeof(Expander), typeof(WPFJournalExpander));
            WPFJournalManager.Register(typeof(WebBrowserControl), typeof(WPFWebBrowserControl));
            WPFJournalManager.Register(typeof(MenuItem), typeof(WPFJournalMenuItem));
        }

        /// <summary>
        /// A later registration for the same control type replaces the earlier one, so a caller can
        /// override a default mapping after Initialize.
        /// </summary>
        public static void Register(Type control, Type journalControl)
        {
            if (JournalControlTypesMap.ContainsKey(control))
                JournalControlTypesMap[control] = journalControl;
            else JournalControlTypesMap.Add(control, journalControl);
        }

        /// <summary>
        /// Guards AddEventHandlers so the per-type hooks are installed at most once, however many
        /// times Record is called.
        /// </summary>
        static bool s_alreadyHooked = false;
        /// <summary>
        /// Creates a separate wrapper instance for each registered type and calls its
        /// AddEventHandlers; no WPFControl is assigned to these instances.
        /// </summary>
        static void AddEventHandlers()
        {
            if (s_alreadyHooked) 
                return;

            // Set before the loop, so an exception from one wrapper's hook does not make the loop
            // run again on the next Record call.
            s_alreadyHooked = true;

            foreach (KeyValuePair<Type, Type> pair in JournalControlTypesMap)
            {
                // Window wrappers are hooked per window in Record instead.
                if (typeof(Window).IsAssignableFrom(pair.Key)) continue; // skips calling it on the window journal

                WPFJournalControl journalControl = (WPFJournalControl)Activator.CreateInstance(pair.Value);
                journalControl.AddEventHandlers();
            }
        }

        // Recording Entry point //
        public static bool Record(IntPtr hwnd)
        {
            // Installs the per-type handlers on the first call; later calls return at once.
            AddEventHandlers();

            // HwndSource  
            HwndSource hwndSource = HwndSource.FromHwnd(hwnd);
            // A null source means the HWND is not backed by WPF, so nothing is hooked and false is
            // returned.
            if (hwndSource == null)
                return false;

            // WPF Window
            Window window = hwndSource.RootVisual as Window;
            // Hosts whose root visual is not a Window, such as WPF content in a native window, are
            // not hooked here.
            if (window == null)
                return false;

            // The window wrapper is bound directly to this window and is not stored in
            // JournalControlsMap.
            WPFJournalWindow journalWindow = new WPFJournalWindow();
            journalWindow.WPFControl = window;
            journalWindow.AddEventHandlers();
            return true;
        }

        /// <summary>
        /// Returns the cached wrapper for this control, or builds one from the nearest registered
        /// type in its base chain. It returns null when no type below Control in that chain is
        /// registered.
        /// </summary>
        public static WPFJournalControl GetOrCreateJournalControl(Control control)
        {
            // The lookup key is a new WeakReference. WeakReferenceComparer matches it to a stored
            // key by comparing live targets, so the map can find an existing entry without holding
            // the control strongly.
            WeakReference newRef = new WeakReference(control);
            if (JournalControlsMap.ContainsKey(newRef))
                return JournalControlsMap[newRef];

            Type journalControlType = null;
            Type type = control.GetType();
            // Stops at Control itself, so Control is never looked up. For example, a CheckBox is
            // found on the first step, and an unregistered subclass of ComboBox takes one step up
            // to ComboBox.
            while (!type.Equals(typeof(Control)))
            {
                if (JournalControlTypesMap.ContainsKey(type))
                {
                    journalControlType = JournalControlTypesMap[type];
                    break;
                }

                type = type.BaseType;
            }

            // Controls with no registered wrapper type are not cached.
            if (null == journalControlType)
                return null;

            // Clear Dead Reference
            foreach (WeakReference key in JournalControlsMap.Keys)
            {
                if (!key.IsAlive)
                    JournalControlsMap.Remove(key);
            }

            // Activator.CreateInstance needs the wrapper type to have a public parameterless
            // constructor.
            WPFJournalControl journalControl = (WPFJournalControl)Activator.CreateInstance(journalControlType);
            JournalControlsMap.Add(newRef, journalControl);
            // Later calls for the same live control return this same instance from the map.
            journalControl.WPFControl = control;
            return journalControl;
        }

        // Playing //
        public static bool Playback(string journal)
        {
            // Get the Control Object
            IList<string> splitStringList = JournalParser.SplitWithDot(journal);
            // Only lines whose first segment is one of the four host signatures that
            // PathNameFromControl produces are handled. A false result tells the caller the line
            // is not a WPF entry.
            string firstSignature = JournalParser.GetMethodName(splitStringList[0]);
            if (!firstSignature.Equals("WpfWindow") &&
                !firstSignature.Equals("WpfContentInNativeWindow") &&
                !firstSignature.Equals("ApiDockablePane") &&
                !firstSignature.Equals("WpfPopup"))
                return false;

            // Count - 2 is passed as the end of the range, so the final segment, the method call,
            // stays out of the control path.
            string pathName = JournalParser.CombineWithDot(splitStringList, 0, splitStringList.Count - 2);
            Control control = WPFNamingHelper.ControlFromPathName(pathName);

            // A missing control is logged, but true is still returned, so the caller treats the
            // line as handled and playback goes on.
            if (control == null)
            {
                JournalWriter.WriteFatalError("Can't find the control with name: {0}", pathName);
                return true; // Keep playback
            }

            WPFJournalControl journalControl = GetOrCreateJournalControl(control);

            if (journalControl == null)
            {
                JournalWriter.WriteFatalError("Can't find the Journal Control with name: {0}", pathName);
                return true; // Keep playback
            }

            // The final segment supplies both the wrapper method name and its parameters.
            string methodName = JournalParser.GetMethodName(splitStringList[splitStringList.Count - 1]);

            IList<string> paraStringList = JournalParser.GetMethodParameters(splitStringList[splitStringList.Count - 1]);
            try
            {
                journalControl.WaitForPlaybackReady();

                ((UIElement)journalControl.WPFControl).Focus();

                // A call written with empty parentheses parses to a single empty parameter, which
                // is treated as no arguments.
                if (1 == paraStringList.Count && String.IsNullOrEmpty(paraStringList[0]))
                {
                    ReflectionUtil.Invoke(journalControl, methodName);
                }
                else
                {
                    // Arguments are always passed as strings; the target methods parse them
                    // themselves, as the WinForms SelectItem and CheckItem do.
                    var arrparameters = new string[paraStringList.Count];
                    paraStringList.CopyTo(arrparameters, 0);
                    ReflectionUtil.Invoke(journalControl, methodName, arrparameters);
                }
            }
            catch (Exception e)
            {
                // Errors thrown by the wait, the focus change or the invoked method are logged,
                // and true is still returned.
                JournalWriter.WriteFatalError(e.ToString());
            }

            return true;
        }


        /// <summary>
        /// Lets a fresh lookup key match a stored key by target, so two WeakReference objects for
        /// the same control count as equal.
        /// </summary>
        private class WeakReferenceComparer : IEqualityComparer<WeakReference>
        {
            public bool Equals(WeakReference x, WeakReference y)
            {
                if (object.ReferenceEquals(x, y))
                    return true; // Compare WeakReference

                // Compare the target of WeakReference
                // ONLY When both of them are alive, to avoid unhandled exception.
                if (!x.IsAlive || !y.IsAlive)
                    return false;

                // Targets are compared by reference, so distinct controls never match even if
                // their Equals is overridden.
                return x.Target == y.Target;
            }

            public int GetHashCode(WeakReference obj)
            {
                if (!obj.IsAlive)
                    return 0;
                
                // Uses the target's hash, so keys that compare equal through their targets also
                // hash alike.
                return obj.Target.GetHashCode();
            }
        }
    }

    /// <summary>
    /// Converts between live controls and the dotted path strings stored in journals, and searches
    /// a host's trees for a control by id.
    /// </summary>
    class WPFNamingHelper
    {
        /// <summary>
        /// Order matters: the first matching base type wins, so any subclass of Button gets
        /// WpfButton. Types that match none get "Wpf" plus their plain name, so Popup becomes
        /// WpfPopup.
        /// </summary>
        public static string GetControlClass(Type wpfControlType)
        {
            string logicalName = wpfControlType.Name;

            if (typeof(Window).IsAssignableFrom(wpfControlType))
            {
                logicalName = "WpfWindow";
            }
            else if (typeof(Button).IsAssignableFrom(wpfControlType))
            {
                logicalName = "WpfButton";
            }
            else if (typeof(ComboBox).IsAssignableFrom(wpfControlType))
            {
                logicalName = "WpfComboBox";
            }
            else if (typeof(RadioButton).IsAssignableFrom(wpfControlType))
            {
                logicalName = "WpfRadioButton";
            }
            else if (typeof(TextBox).IsAssignableFrom(wpfControlType))
            {
                logicalName = "WpfTextBox";
            }
            else if (typeof(CheckBox).IsAssignableFrom(wpfControlType))
            {
                logicalName = "WpfCheckBox";
            }
            else if (typeof(TreeView).IsAssignableFrom(wpfControlType))
            {
                logicalName = "WpfTreeView";
            }
            else if (typeof(ListBox).IsAssignableFrom(wpfControlType))
            {
                logicalName = "WpfListBox";
            }
            else if (typeof(ListView).IsAssignableFrom(wpfControlType))
            {
                logicalName = "WpfListView";
            }
            else if (typeof(Menu).IsAssignableFrom(wpfControlType))
            {
                logicalName = "WpfMenu";
            }
            else if (typeof(ToolBar).IsAssignableFrom(wpfControlType))
            {
                logicalName = "WpfToolBar";
            }
            else if (typeof(TabControl).IsAssignableFrom(wpfControlType))
            {
                logicalName = "WpfTabControl";
            }
            else if (typeof(JournalableHwndSource).IsAssignableFrom(wpfControlType))
            {
                logicalName = "WpfContentInNativeWindow";
            }
            else
            {
                logicalName = "Wpf" + logicalName;
            }

            return logicalName;
        }

        /// <summary>
        /// Prefers the UI Automation id and falls back to the element's Name; if both are empty,
        /// the path holds an empty id.
        /// </summary>
        public static string GetControlJournalingId(FrameworkElement control)
        {
            string name = AutomationProperties.GetAutomationId(control);
            if (String.IsNullOrEmpty(name))
                name = control.Name;
            return name;
        }

        public static bool IsWindowValid(Window window)
        {
            // A hidden window counts as absent, so PathNameFromControl falls through to the
            // dockable-pane, native-host and popup cases.
            return (window != null) && ((UIElement)window).IsVisible;
        }

        /// <summary>
        /// Tries, in order, a visible Window, a dockable-pane host, a JournalableHwndSource and a
        /// Popup parent. An empty result means the control is skipped or could not be placed.
        /// </summary>
        public static string PathNameFromControl(Control control)
        {
            string pathName = string.Empty;

            HwndSource hwndSourceOwner = PresentationSource.FromVisual(control) as HwndSource;
            Window window = ((PresentationSource)hwndSourceOwner).RootVisual as Window;
            FrameworkElement wpfHost = ((PresentationSource)hwndSourceOwner).RootVisual as FrameworkElement;

            bool isWndValid = IsWindowValid(window);
            if (isWndValid)
            {
                // ControlFromPathName finds a window by its name, or by its title when the name is
                // empty, so a window with neither gets no path.
                if (string.IsNullOrEmpty(window.Name) && string.IsNullOrEmpty(window.Title))
                    return string.Empty;

                // The window itself gets a one-segment path. Any other control gets the window
                // segment followed by its class and id, for example
                // WpfWindow(Main,Title).WpfButton(0,okId), with a fixed 0 in the first slot.
                if (!object.ReferenceEquals(control, window))
                {
                    pathName = string.Format("{0}({1},{2}).{3}({4},{5})",
                    WPFNamingHelper.GetControlClass(window.GetType()), window.Name, JournalParser.Encode(window.Title), WPFNamingHelper.GetControlClass(control.GetType()),
                    0, JournalParser.Encode(GetControlJournalingId(control)));
                }
                else
                {
                    pathName = string.Format("{0}({1},{2})", WPFNamingHelper.GetControlClass(window.GetType()), window.Name, JournalParser.Encode(window.Title));
                }

                return pathName;
            }


            // Window Name & APIDockablePane
            string appId = null;
            // Check - Does the Control Own by Service Window?
            IntPtr hwndService = WindowUtil.GetWPFDockablePane(hwndSourceOwner.Handle, ref appId);
            // For a dockable-pane host, the first segment carries the pane's app id and the full
            // type name of the root visual.
            if (IntPtr.Zero != hwndService)
            {
                pathName = string.Format("{0}({1},{2}).{3}({4},{5})",
                    "ApiDockablePane", JournalParser.Encode(appId), JournalParser.Encode(((PresentationSource)hwndSourceOwner).RootVisual.GetType().FullName),
                    WPFNamingHelper.GetControlClass(control.GetType()), 0, JournalParser.Encode(GetControlJournalingId(control)));

                return pathName;
            }

            // Window Name & RC-CPS style
            if (hwndSourceOwner is JournalableHwndSource)
            {
                // Native-hosted content is identified only by the source's Name, so this segment
                // has one parameter, unlike the two-parameter window segment.
                JournalableHwndSource parentHwndSource = hwndSourceOwner as JournalableHwndSource;
                pathName = string.Format("{0}({1}).{2}({3},{4})",
                    WPFNamingHelper.GetControlClass(parentHwndSource.GetType()), parentHwndSource.Name, WPFNamingHelper.GetControlClass(control.GetType()),
                    0, JournalParser.Encode(GetControlJournalingId(control)));
                return pathName;
            }

            // Handle Exceptional Cases: controls in Popup
            if (wpfHost?.Parent is Popup)
            {
                // Ignore the path of AdPlugins internal popup since they are not user controls
                Popup popup = wpfHost.Parent as Popup;
                string fullName = popup.GetType().FullName;
                // Popups whose type name starts with this namespace prefix are not journaled.
                if (fullName != null && fullName.StartsWith("Autodesk.Private"))
                    return string.Empty;

                // Divider in Docked tab has no idea about logical parent and automation id, and has no popup as well, 
                // so when recording we ignore the path of the divider
                if (wpfHost.DataContext != null && wpfHost.DataContext.ToString().StartsWith("Xceed.Wpf.AvalonDock"))
                    return string.Empty;

                // The popup segment carries the popup's own journaling id, which
                // ControlFromPathName later passes to FindWPFPopupWindow.
                pathName = string.Format("{0}({1}).{2}({3},{4})",
                    WPFNamingHelper.GetControlClass(typeof(Popup)), JournalParser.Encode(GetControlJournalingId(popup)),
                    WPFNamingHelper.GetControlClass(control.GetType()), 0, JournalParser.Encode(GetControlJournalingId(control)));
                return pathName;
            }

            // Reached when none of the four host kinds matched; the error is logged and an empty
            // path is returned.
            JournalWriter.WriteFatalError("Method PathNameFromControl: the control is neither hosted on Window nor APIDockablePane.");
            return string.Empty;
        }



        /// <summary>
        /// Depth-first search for the first Control whose journaling id equals id, walking logical
        /// children before visual children. The history set holds the hash codes of visited objects
        /// so they are not walked again.
        /// </summary>
        private static DependencyObject FindControl(object parent, string id, ISet<int> history)
        {
            if (parent is Control)
            {
                Control control = (Control)parent;
                if (string.Equals(WPFNamingHelper.GetControlJournalingId(control), id))
                {
                    return control; // Find it 
                }
            }

            // Still not a good solution to the infinite loop problem, need to find the potential root cause
            if (parent is DependencyObject)
            {
                DependencyObject dependencyObject = (DependencyObject)parent;
                // An object already reached through the logical tree returns null at once when it
                // is met again through the visual tree.
                if (history.Contains(dependencyObject.GetHashCode()))
                    return null;
                history.Add(dependencyObject.GetHashCode());

                foreach (object childObject in LogicalTreeHelper.GetChildren(dependencyObject))
                {
                    DependencyObject found = FindControl(childObject, id, history);
                    if (found != null)
                        return found;
                }
            }

            // Visual children are searched even after the logical walk, which reaches elements
            // that appear only in the visual tree, such as template content.
            if (parent is Visual || parent is Visual3D)
            {
                for (int ii = 0; ii < VisualTreeHelper.GetChildrenCount((DependencyObject)parent); ii++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild((DependencyObject)parent, ii);
                    DependencyObject found = FindControl(child, id, history);
                    if (found != null)
                        return found;
                }
            }

            return null;
        }

        /// <summary>
        /// Reverses PathNameFromControl: it finds the host HWND from the first segment and, for a
        /// two-segment path, searches the host's root for the control id. A one-segment path
        /// returns the root as a Window; any failure is logged and null is returned.
        /// </summary>
        public static Control ControlFromPathName(string pathName)
        {
            try
            {
                IList<string> splitStringList = JournalParser.SplitWithDot(pathName);

                string firstSignature = splitStringList[0];
                string firstSignatureName = JournalParser.GetMethodName(firstSignature);
                IList<string> firstSignatureParameters = JournalParser.GetMethodParameters(firstSignature);
                // Depending on the signature, this is the window name, pane app id, popup id or
                // native host name.
                string wpfName = firstSignatureParameters[0];
                wpfName = JournalParser.Decode(wpfName);

                IntPtr wpfHostHwnd = IntPtr.Zero;
                ThreadWindows threadWindows = new ThreadWindows();
                // Uses the name when present and otherwise the title, matching the rule in
                // PathNameFromControl that a recorded window has at least one of them.
                if (firstSignatureName.Equals("WpfWindow"))
                {
                    // Hwnd is  _RimDialogView_WindowUI
                    if (!string.IsNullOrEmpty(wpfName))
                    {
                        wpfHostHwnd = threadWindows.FindWPFWindowByName(wpfName);
                    }
                    else
                    {
                        string wndTitle = firstSignatureParameters[1];
                        wndTitle = JournalParser.Decode(wndTitle);

                        wpfHostHwnd = threadWindows.FindWPFWindowByTitle(wndTitle);
                    }
                }
                else if (firstSignatureName.Equals("WpfPopup"))
                {
                    // Hwnd is  _ASCE_UHTMainPane_UI
                    // Hwnd is ViewsWindow_UI
                    wpfHostHwnd = threadWindows.FindWPFPopupWindow(wpfName);
                }
                else if (firstSignatureName.Equals("WpfContentInNativeWindow"))
                {
                    HwndSource hwndSource = JournalableHwndSource.Find(wpfName);
                    wpfHostHwnd = hwndSource.Handle;
                }
                else if (firstSignatureName.Equals("ApiDockablePane"))
                {
                    wpfHostHwnd = threadWindows.FindWPFHostOnApiDockablePane(wpfName);
                }

                // Also reached for an unrecognised first signature, since wpfHostHwnd then stays
                // zero.
                if (IntPtr.Zero == wpfHostHwnd)  // Can't find the control by name !!
                {
                    JournalWriter.WriteFatalError($"Can't find WPF Host (Hwnd) with name:{wpfName}");
                    return null;
                }

                HwndSource wpfHostSource = HwndSource.FromHwnd(wpfHostHwnd);
                if (wpfHostSource == null)  // Can't find the control by name !!
                {
                    JournalWriter.WriteFatalError($"Can't find WPF Host (HwndSource) with name:{wpfName}");
                    return null;
                }

                DependencyObject root = ((PresentationSource)wpfHostSource).RootVisual as DependencyObject;
                // Only two-segment paths search for a child control, which is the deepest form
                // PathNameFromControl builds.
                if (splitStringList.Count == 2) // Deeper Level
                {
                    // Get next signature
                    IList<string> nextParameters = JournalParser.GetMethodParameters(splitStringList[1]);

                    string controlTypeNameId = nextParameters[0];
                    string controlId = nextParameters[1];

                    // The search uses only the id. The class in the segment name is compared
                    // afterwards, and a mismatch is reported but does not reject the control.
                    DependencyObject found = FindControl(root, controlId, new HashSet<int>());
                    if (found == null)
                    {
                        JournalWriter.WriteFatalError($"Can't find WPF Control with id:{controlId}");
                        return null;
                    }

                    string shouldBeType = JournalParser.GetMethodName(splitStringList[1]);

                    // Workaround: After new style tree view is applied to the logical tree, the header of the tree view becomes a child
                    // of the tree view item. This change breaks the logical name as the parent node of the header child is the tree item which
                    // obtained with native Journaling logic.
                    if (found is TreeViewItem treeViewItemControl && treeViewItemControl.Header is Control)
                    {
                        // The header control replaces the item, so the control returned is the one
                        // that was recorded.
                        found = treeViewItemControl.Header as Control;
                    }

                    string controlTypeName = WPFNamingHelper.GetControlClass(found.GetType());
                    if (!shouldBeType.Equals(controlTypeName))
                        JournalWriter.WriteFYI($"Get a control with mismatched type:{controlTypeName}");

                    return found as Control;
                }

                // Handles the one-segment case and yields null when the root is not a Window, as
                // with a popup or native host.
                return root as Window;
            }
            catch (Exception e)
            {
                JournalWriter.WriteFatalError(e.ToString());
            }

            return null;
        }//end ControlFromPathName

    }
}
