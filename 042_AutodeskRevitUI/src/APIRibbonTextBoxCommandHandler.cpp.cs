/*
 * Exposes a ribbon text box to WPF as a command. The command is available only for an enabled,
 * visible RibbonTextBox, and running it raises the enter-pressed event on the text box's API
 * wrapper. CanExecuteChanged handlers share one delegate field.
 */
using System;
using System.Windows.Input;
using System.Runtime.CompilerServices;
using EventHandler = System.EventHandler;
using Autodesk.Windows;

namespace Autodesk.Revit.UI
{
    internal class TextBoxCommandHandler : ICommand
    {
        public virtual Boolean CanExecute(Object parameter)
        {
            // Any parameter that is not a RibbonTextBox, including null, makes the command
            // unavailable.
            Autodesk.Windows.RibbonTextBox textBox = parameter as Autodesk.Windows.RibbonTextBox;
            if (null == textBox)
            {
                return false;
            }
            
            Boolean result = textBox.IsEnabled && textBox.IsVisible;
            GC.KeepAlive(this);
            return result;
        }

        public virtual void Execute(Object parameter)
        {
            Autodesk.Windows.RibbonTextBox textBox = parameter as Autodesk.Windows.RibbonTextBox;
            if (null != textBox)
            {
                // Maps the ribbon control back to the API TextBox that wraps it.
                TextBox tb = TextBox.getAPIWrapperOfRibbonTextBox(textBox);
                tb.raiseEnterPressedEvent();
            }
            GC.KeepAlive(this);
        }

        [SpecialName]
        protected virtual void raise_CanExecuteChanged(Object sender, System.EventArgs e)
        {
            // Copying the field to a local first means a handler removed after the null check
            // cannot make this call fail.
            EventHandler eventHandler = this.m_canExecuteChanged;
            if (eventHandler != null) {
                eventHandler(sender, e);
            }
        }

        public virtual event EventHandler CanExecuteChanged
        {
            // Locks on this instance, so concurrent add and remove calls cannot lose a combined
            // handler.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.m_canExecuteChanged = (EventHandler) Delegate.Combine(this.m_canExecuteChanged, value);
                GC.KeepAlive(this);
            }
           [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.m_canExecuteChanged = (EventHandler) Delegate.Remove(this.m_canExecuteChanged, value);
                GC.KeepAlive(this);
            }
        }

        private EventHandler m_canExecuteChanged;
    }
}
