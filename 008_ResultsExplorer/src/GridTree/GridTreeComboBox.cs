/*
 * A combo-box cell tied to one tree row and column that reports value changes to subscribers along
 * with the row's data object. When the user changes the current cell while several cells are
 * selected, ValueChanged copies the new value down the same column to every other selected combo
 * cell that lists that item, and each copy raises its own event. A mouse-down inside an existing
 * multi-cell selection sets the grid's KeepSelection flag before the base handling runs.
 */
using System;
using System.Windows.Forms;

namespace ResultsExplorer.GridTree
{
    public class GridTreeComboBox : DataGridViewComboBoxCell, IGridTreeCell
    {
        public delegate void ChangeValueHandler(IGridTreeNodeObject nodeObject, GridTreeComboBox combo);
        /// <summary>
        /// Raised only from ValueChanged, so code that assigns Value directly must call
        /// ValueChanged itself for subscribers to hear about it.
        /// </summary>
        public event ChangeValueHandler OnValueChanged = null;

        private GridTreeRow myGridTreeRow;
        private GridTreeColumn myGridTreeColumn;

        public GridTreeComboBox(GridTreeRow row, GridTreeColumn column)
        {
            myGridTreeRow = row;
            myGridTreeColumn = column;
        }
        public GridTreeRow GetOwner()
        {
            return myGridTreeRow;
        }

        protected override void OnMouseDown(DataGridViewCellMouseEventArgs e)
        {
            // Only a click on a cell already inside a multi-cell selection sets KeepSelection; a
            // click elsewhere leaves the flag unchanged.
            if (DataGridView.SelectedCells.Count > 1 && DataGridView.SelectedCells.Contains(this))
                myGridTreeRow.Grid.KeepSelection = true;

            base.OnMouseDown(e);
        }
        /// <summary>
        /// Value of this cell changed, triger the OnValueChanged event on parent
        /// </summary>
        public void ValueChanged()
        {
            if (OnValueChanged != null)
                OnValueChanged(myGridTreeRow.GetDataObject(), this);

            // Propagation starts only from the current cell, so the nested ValueChanged calls on
            // the other cells raise their events but do not spread the value again.
            if (DataGridView.CurrentCell == this)
            {
                foreach (DataGridViewCell cell in DataGridView.SelectedCells)
                {
                    if (cell.ColumnIndex == this.ColumnIndex && cell != this)
                    {
                        GridTreeComboBox cbCell = cell as GridTreeComboBox;
                        if (cbCell != null)
                        {
                            // A cell whose item list does not contain the value is skipped, so
                            // each combo only ever shows one of its own items.
                            if (cbCell.Items.Contains(this.Value))
                            {
                                cbCell.Value = this.Value;
                                cbCell.ValueChanged();
                            }
                        }
                    }
                }
            }

        }
        /// <summary>
        /// OwningGridTreeRow
        /// </summary>

        public GridTreeRow OwningGridTreeRow()
        {
            return myGridTreeRow;
        }
        /// <summary>
        /// OwningGridTreeColumn
        /// </summary>
        public GridTreeColumn OwningGridTreeColumn()
        {
            return myGridTreeColumn;
        }
    }
}
