using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using AddInJournalEngine;

namespace AddInJournalClient
{
    /// <summary>
    /// The Windows Forms side of the add-in journal: maps control types to their journal wrappers,
    /// hooks the controls of a form when it is recorded, names a control by its form and name
    /// (<c>WinformWindow(formName,title).WinformButton(0,controlName)</c>) and plays a line back.
    /// </summary>
    class WinformJournalManager
    {
        /// <summary>
        /// Maps a control type to its wrapper type. Register overwrites, so the last registration
        /// for a type wins.
        /// </summary>
        static readonly IDictionary<Type, Type> JournalControlTypesMap = new Dictionary<Type, Type>();
        /// <summary>
        /// Holds one wrapper per live control; GetOrCreateJournalControl removes the entry when the
        /// control is disposed.
        /// </summary>
        static readonly IDictionary<Control, WinformJournalControl> JournalControlsMap = new Dictionary<Control, WinformJournalControl>();

        public static void Initialize()
        {
            Register(typeof(Button), typeof(WinformJournalButton));
            Register(typeof(CheckBox), typeof(WinformJournalCheckBox));
            Register(typeof(CheckedListBox), typeof(WinformJournalCheckedListBox));
            Register(typeof(ComboBox), typeof(WinformJournalComboBox));
        }

        public static void Register(Type control, Type journalControl)
        {
            JournalControlTypesMap[control] = journalControl;
        }

        /// <summary>The registered type a control is journaled as: its own or its nearest registered base.</summary>
        static Type RegisteredType(Type type)
        {
            // The walk stops at Control, so Control and its bases are never matched. A subclass of
            // Button resolves to Button and is journaled as WinformButton.
            while (type != null && type != typeof(Control))
            {
                if (JournalControlTypesMap.ContainsKey(type))
                    return type;
                type = type.BaseType;
            }
            return null;
        }

        /// <summary>Hooks every journaled control of the form, once each.</summary>
        public static bool Record(Form form)
        {
            if (form == null)
                return false;
            // Walks nested containers depth-first. Controls already hooked are skipped, so
            // recording the same form twice adds no second handler. Unregistered types yield null
            // and are skipped.
            foreach (Control control in AllControls(form))
                if (!JournalControlsMap.ContainsKey(control))
                    GetOrCreateJournalControl(control)?.AddEventHandlers();
            return true;
        }

        static IEnumerable<Control> AllControls(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control grandChild in AllControls(child))
                    yield return grandChild;
            }
        }

        public static WinformJournalControl GetOrCreateJournalControl(Control control)
        {
            if (JournalControlsMap.TryGetValue(control, out WinformJournalControl existing))
                return existing;
            Type registered = RegisteredType(control.GetType());
            if (registered == null)
                return null;
            // Passing true allows the wrapper's parameterless constructor to be non-public.
            var journalControl = (WinformJournalControl)Activator.CreateInstance(JournalControlTypesMap[registered], true);
            journalControl.WinformControl = control;
            JournalControlsMap[control] = journalControl;
            // Dropping the entry on Dispose lets a later control of the same name get a fresh
            // wrapper.
            control.Disposed += (s, e) => JournalControlsMap.Remove(control);
            return journalControl;
        }

        /// <summary>An empty string for a control that cannot be found again (no form, or no name).</summary>
        public static string PathNameFromControl(Control control)
        {
            Form form = control?.FindForm();
            Type registered = control == null ? null : RegisteredType(control.GetType());
            // Playback finds a control by its form and its own name, so a control without either
            // has no path.
            if (form == null || registered == null || string.IsNullOrEmpty(control.Name))
                return string.Empty;
            // The form is found again by name, or by title when the name is empty, so it needs one
            // of the two.
            if (string.IsNullOrEmpty(form.Name) && string.IsNullOrEmpty(form.Text))
                return string.Empty;
            // A form named "MainForm" with title "Options" and a button "okButton" gives
            // WinformWindow(MainForm,Options).WinformButton(0,okButton), provided Encode leaves
            // those unchanged.
            return string.Format("{0}({1},{2}).{3}({4},{5})", "WinformWindow", JournalParser.Encode(form.Name), JournalParser.Encode(form.Text),
                "Winform" + registered.Name, 0, JournalParser.Encode(control.Name));
        }

        public static Control ControlFromPathName(string pathName)
        {
            IList<string> segments = JournalParser.SplitWithDot(pathName);
            IList<string> formParameters = JournalParser.GetMethodParameters(segments[0]);
            string formName = JournalParser.Decode(formParameters[0]);
            string title = formParameters.Count > 1 ? JournalParser.Decode(formParameters[1]) : string.Empty;
            // A non-empty form name takes precedence over the title. The first open form that
            // matches is used.
            Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => !string.IsNullOrEmpty(formName) ? f.Name == formName : f.Text == title);
            // A path with a single segment names the form itself.
            if (form == null || segments.Count < 2)
                return form;
            IList<string> controlParameters = JournalParser.GetMethodParameters(segments[1]);
            // Only the last parameter is read as the control name. Find searches nested children
            // and takes the first match.
            string controlName = JournalParser.Decode(controlParameters[controlParameters.Count - 1]);
            return form.Controls.Find(controlName, true).FirstOrDefault();
        }

        /// <summary>Plays a WinformWindow line back; false for lines of other players.</summary>
        public static bool Playback(string journal)
        {
            IList<string> segments = JournalParser.SplitWithDot(journal);
            if (!JournalParser.GetMethodName(segments[0]).Equals("WinformWindow"))
                return false;

            // Every segment before the last names the control; the last one is the call, such as
            // Click().
            string pathName = JournalParser.CombineWithDot(segments, 0, segments.Count - 2);
            Control control = ControlFromPathName(pathName);
            WinformJournalControl journalControl = control == null ? null : GetOrCreateJournalControl(control);
            if (journalControl == null)
            {
                JournalWriter.WriteFatalError("Can't find the control with name: {0}", pathName);
                // Returns true even after failing: the line is a WinformWindow line and belongs to
                // this player.
                return true;
            }

            string methodName = JournalParser.GetMethodName(segments[segments.Count - 1]);
            IList<string> parameters = JournalParser.GetMethodParameters(segments[segments.Count - 1]);
            try
            {
                control.Focus();
                // A call such as Click() parses as one empty parameter and is invoked with no
                // arguments, not with an empty string.
                if (parameters.Count == 1 && string.IsNullOrEmpty(parameters[0]))
                    ReflectionUtil.Invoke(journalControl, methodName);
                else
                    ReflectionUtil.Invoke(journalControl, methodName, parameters.ToArray());
            }
            catch (Exception e)
            {
                JournalWriter.WriteFatalError(e.ToString());
            }
            return true;
        }
    }
}
