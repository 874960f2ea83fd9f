/*
 * Column type for the tree grid's cells; IsVisible exposes the column's Visible flag to the grid's
 * own code.
 */
using System.Windows.Forms;

namespace ResultsExplorer.GridTree
{
    public class GridTreeColumn : DataGridViewColumn
    {
        public GridTreeColumn()
        {
        }
        internal bool IsVisible
        {
            get { return Visible; }
        }
    }
}
