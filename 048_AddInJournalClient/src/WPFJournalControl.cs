using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using AddInJournalEngine;

namespace AddInJournalClient
{
    /// <summary>
    /// Base of the journal wrappers of WPF controls. A wrapper with a control hooks that control;
    /// one without (the manager's type-wide pass) hooks the event for every control and hands each
    /// event to the wrapper of the control that raised it. Actions are written as journal lines on
    /// the control's path; playback calls the wrapper's method of the recorded name.
    /// </summary>
    public abstract class WPFJournalControl
    {
        public Control WPFControl { get; set; }

        public abstract void AddEventHandlers();

        protected void AddEventHandler(RoutedEvent routedEvent, string handlerName)
        {
            MethodInfo handler = GetType().GetMethod(handlerName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (WPFControl != null)
            {
                WPFControl.AddHandler(routedEvent, new RoutedEventHandler((s, e) => handler.Invoke(this, new object[] { s, e })), true);
                return;
            }
            Type wrapperType = GetType();
            EventManager.RegisterClassHandler(typeof(Control), routedEvent, new RoutedEventHandler((s, e) =>
            {
                // Only the control the event started on records it, not the ones it bubbles through.
                if (!ReferenceEquals(s, e.OriginalSource) || !(s is Control control))
                    return;
                WPFJournalControl journalControl = WPFJournalManager.GetOrCreateJournalControl(control);
                if (journalControl != null && journalControl.GetType() == wrapperType)
                    handler.Invoke(journalControl, new object[] { s, e });
            }), true);
        }

        /// <summary>True when the user works on this control (it or one of its parts has the keyboard focus).</summary>
        protected bool IsControlFocused()
        {
            return WPFControl != null && WPFControl.IsKeyboardFocusWithin;
        }

        protected void Record(string method, params object[] args)
        {
            string pathName = WPFNamingHelper.PathNameFromControl(WPFControl);
            if (string.IsNullOrEmpty(pathName))
                return;
            JournalWriter.WriteJournal(JournalParser.FormatCall(pathName, method, args));
        }

        public T Get<T>() where T : Control
        {
            return (T)WPFControl;
        }

        /// <summary>Lets the dispatcher run until the control is loaded and enabled (or five seconds passed).</summary>
        public virtual void WaitForPlaybackReady()
        {
            DateTime until = DateTime.Now.AddSeconds(5);
            while (WPFControl != null && !(WPFControl.IsLoaded && WPFControl.IsEnabled) && DateTime.Now < until)
                WPFControl.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() => { }));
        }
    }
}
