/*
 * A text cell that shows its Value as a whole-number percentage drawn over a bar painted by
 * GridTreeProgressPainter. Paint lets the base draw everything but the text, then draws the bar
 * and the label itself. SetProgress and GetProgress read and write Value directly, and nothing is
 * repainted when it changes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ResultsExplorer.GridTree
{
    /// <summary>
    /// Grid tree cell that displays progress in percent
    /// </summary>
    public class GridTreeProgressBar : GridTreeTextBoxCell, IGridTreeProgressCell, IGridTreeCell
    {
        /// <summary>
        /// Formats with no decimals, so 42 shows as "42%".
        /// </summary>
        private const string percentFormat = "{0:0}%";

        public GridTreeProgressBar(GridTreeRow row, GridTreeColumn column) : this(row, column, 0)
        { }
        public GridTreeProgressBar(GridTreeRow row, GridTreeColumn column, Double percent) : base(row, column)
        {
            this.Value = percent;
        }
        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState,
                                      object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle,
                                      DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            // A null or zero value paints as 0; other values are rounded to a whole number, so
            // 42.6 shows as 43% and fills 0.43 of the bar.
            if (Convert.ToInt16(value) == 0 || value == null)
            {
                value = 0;
            }
            Int32 v = Convert.ToInt32(value);
            float fValue = v / 100f;
            Brush brushBack = new SolidBrush(cellStyle.BackColor);
            Brush brushForw = new SolidBrush(cellStyle.ForeColor);

            // ContentForeground is left out so the base text does not overlap the label drawn
            // below.
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts & ~DataGridViewPaintParts.ContentForeground);  //text is painted below

            float x, y;
            string vString = String.Format(percentFormat, v);
            GridTreeProgressPainter.GetTextPosition(vString, cellBounds, cellStyle, out x, out y);
            // Non-negative values get the bar and the label in the fore colour. Negative values
            // get only the label, drawn in the selection fore colour when this is the current row.
            if (fValue >= 0)
            {
                GridTreeProgressPainter.Paint(graphics, fValue, cellBounds);
                graphics.DrawString(vString, cellStyle.Font, brushForw, x, y);
            }
            else
            {
                if (DataGridView.CurrentRow != null && DataGridView.CurrentRow.Index == rowIndex)
                {
                    graphics.DrawString(vString, cellStyle.Font, new SolidBrush(cellStyle.SelectionForeColor), x, y);
                }
                else
                {
                    graphics.DrawString(vString, cellStyle.Font, brushForw, x, y);
                }
            }
        }
        public void SetProgress(double percent)
        {
            this.Value = percent;
        }
        public double GetProgress()
        {
            return (double)this.Value;
        }
    }
}
