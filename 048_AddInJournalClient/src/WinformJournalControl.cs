using System;
using System.Reflection;
using System.Windows.Forms;
using AddInJournalEngine;

namespace AddInJournalClient
{
    /// <summary>
    /// Base of the journal wrappers of Windows Forms controls: hooks the control's events to the
    /// wrapper's handlers, records an action as a journal line on the control's path, and gives the
    /// playback methods the control.
    /// </summary>
    abstract class WinformJournalControl
    {
        public Control WinformControl { get; set; }

        public abstract void AddEventHandlers();

        /// <summary>Attaches the wrapper's method handlerName (public or not) to the control's event eventName.</summary>
        protected void AddEventHandler(string eventName, string handlerName)
        {
            EventInfo eventInfo = WinformControl.GetType().GetEvent(eventName);
            MethodInfo handler = GetType().GetMethod(handlerName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            eventInfo.AddEventHandler(WinformControl, Delegate.CreateDelegate(eventInfo.EventHandlerType, this, handler));
        }

        /// <summary>True when the user works on this control (it or one of its parts has the focus).</summary>
        protected bool IsControlFocused()
        {
            return WinformControl != null && (WinformControl.Focused || WinformControl.ContainsFocus);
        }

        protected void Record(string method, params object[] args)
        {
            string pathName = WinformJournalManager.PathNameFromControl(WinformControl);
            if (string.IsNullOrEmpty(pathName))
                return;
            JournalWriter.WriteJournal(JournalParser.FormatCall(pathName, method, args));
        }

        public T Get<T>() where T : Control
        {
            return (T)WinformControl;
        }
    }
}
