using System;
using System.Drawing;
using System.Windows.Forms;

namespace Autodesk.Precast.UI.Config
{
    /// <summary>
    /// Base of the configuration controls that check their input. A control holding other
    /// validatable controls passes their ValidatedEventHandler on as its own and is invalid while
    /// one of them is.
    /// </summary>
    public class ValidatableUserControl : UserControl, IValidatable
    {
        public Color ErrorBackColor { get; set; } = Color.FromArgb(247, 130, 132);

        public Color ErrorForeColor { get; set; } = Color.Black;

        public event EventHandler ValidatedEventHandler;

        public virtual bool IsInvalid
        {
            get
            {
                foreach (IValidatable child in ValidatableChildren(this))
                    if (child.IsInvalid)
                        return true;
                return false;
            }
        }

        /// <summary>
        /// Hooks the validated events of the validatable controls inside this one.
        /// </summary>
        protected void RegisterValidatingEvent()
        {
            foreach (IValidatable child in ValidatableChildren(this))
            {
                child.ValidatedEventHandler -= RaiseValidatedEvent;
                child.ValidatedEventHandler += RaiseValidatedEvent;
            }
        }

        protected void RaiseValidatedEvent(object sender, EventArgs e)
        {
            ValidatedEventHandler?.Invoke(sender, e);
        }

        /// <summary>
        /// Enables the control (the OK button) only while no validatable control in the parent is
        /// invalid.
        /// </summary>
        public static void ToggleControlEnableState(Control parent, Control control)
        {
            bool invalid = false;
            foreach (IValidatable child in ValidatableChildren(parent))
                invalid |= child.IsInvalid;
            control.Enabled = !invalid;
        }

        private static System.Collections.Generic.IEnumerable<IValidatable> ValidatableChildren(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                if (c is IValidatable v)
                    yield return v;
                else
                    foreach (IValidatable inner in ValidatableChildren(c))
                        yield return inner;
            }
        }
    }
}
