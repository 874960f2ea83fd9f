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

        /// <summary>Grid cells that failed their column's validator.</summary>
        private readonly System.Collections.Generic.HashSet<DataGridViewCell> invalidCells = new System.Collections.Generic.HashSet<DataGridViewCell>();

        public virtual bool IsInvalid
        {
            get
            {
                if (invalidCells.Count > 0)
                    return true;
                foreach (IValidatable child in ValidatableChildren(this))
                    if (child.IsInvalid)
                        return true;
                return false;
            }
        }

        /// <summary>
        /// Checks the cells of a grid column with a validator as they are edited: a failing cell is
        /// shown in the error colours with the validator's message and makes the control invalid.
        /// </summary>
        protected void RegisterGridViewColumnToValidator(DataGridViewColumn column, UiValidator validator)
        {
            DataGridView grid = column.DataGridView;
            grid.CellValidating += (sender, e) =>
            {
                if (e.ColumnIndex != column.Index)
                    return;
                DataGridViewCell cell = grid.Rows[e.RowIndex].Cells[e.ColumnIndex];
                bool valid = validator.Validate(Convert.ToString(e.FormattedValue));
                if (valid)
                    invalidCells.Remove(cell);
                else
                    invalidCells.Add(cell);
                cell.Style.BackColor = valid ? grid.DefaultCellStyle.BackColor : ErrorBackColor;
                cell.Style.ForeColor = valid ? grid.DefaultCellStyle.ForeColor : ErrorForeColor;
                cell.ErrorText = valid ? string.Empty : validator.Message;
                RaiseValidatedEvent(sender, e);
            };
            grid.RowsRemoved += (sender, e) => invalidCells.RemoveWhere(c => c.RowIndex < 0);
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
