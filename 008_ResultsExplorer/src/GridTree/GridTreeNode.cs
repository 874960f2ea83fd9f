/*
 * A tree node cell that paints its row's tree structure (dotted connector lines, an
 * expand/collapse glyph and a checkbox or radio button) ahead of its text, and can paint a
 * progress gauge or a completion image behind it. Paint stores cell-relative hit areas for the
 * glyph, the check control and the text, and the mouse handlers test clicks against them, so they
 * only take effect after the cell has been painted. UpdateStyle sets the left padding so the text
 * begins after the drawn tree parts. A single click on a parent's text is held back for the system
 * double-click time, so a double click can expand or collapse the row without also toggling its
 * check state.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ResultsExploration.Common;
using ResultsExplorer.Properties;

namespace ResultsExplorer.GridTree
{
    public class GridTreeNode : GridTreeTextBoxCell, IGridTreeProgressCell, IGridTreeCell
    {
        public enum ECheckState { Checked = 0, Unchecked = 1, Undefined = 2 }
        public enum EControlMode { None, CheckBox, RadioButton }

        /// <summary>
        /// Every layout size is scaled by the vertical DPI factor, horizontal ones included; at
        /// factor 1 they are 14, 20, 2, 8, 13 and 6 pixels.
        /// </summary>
        private int Margin = (int)(14 * ScreenResolution.GetDpiFactor(ScreenResolution.DIR.DIR_Y));
        private int Indent = (int)(20 * ScreenResolution.GetDpiFactor(ScreenResolution.DIR.DIR_Y));
        private int Space = (int)(2 * ScreenResolution.GetDpiFactor(ScreenResolution.DIR.DIR_Y));
        private int GlyphSize = (int)(8 * ScreenResolution.GetDpiFactor(ScreenResolution.DIR.DIR_Y));
        private int CheckControlSize = (int)(13 * ScreenResolution.GetDpiFactor(ScreenResolution.DIR.DIR_Y));
        private int CheckControlSpace = (int)(6 * ScreenResolution.GetDpiFactor(ScreenResolution.DIR.DIR_Y));

        /// <summary>
        /// Backing field for Checked; assign through the property so the row's data object stays in
        /// step.
        /// </summary>
        private ECheckState CheckState = ECheckState.Unchecked;
        /// <summary>
        /// Hit-test rectangles relative to the cell's top-left corner, filled in during Paint;
        /// until the first paint they are empty and clicks hit none of them.
        /// </summary>
        private Rectangle GlyphArea;
        private Rectangle CheckControlArea;
        private Rectangle TextArea;

        private double progressValue = 0;

        /// <summary>
        /// clickArgs holds the pending single click until the timer fires it or a double click
        /// discards it.
        /// </summary>
        private Timer clickTimer;
        private bool clickFlag;
        private DataGridViewCellMouseEventArgs clickArgs;

        internal bool IsVisible
        {
            get;
            set;
        }
        public bool ProgressMode
        {
            get;
            set;
        }
        /// <summary>
        /// Change check state (checked/unchecked/undefined) for this node
        /// </summary>
        public ECheckState Checked
        {
            get { return this.CheckState; }
            // The state is also written to the row's data object, where Undefined maps to false
            // just like Unchecked.
            set
            {
                this.CheckState = value;
                IGridTreeNodeObject dataObject = MyGridTreeRow.GetDataObject();
                if (dataObject != null) dataObject.IsChecked = Checked == ECheckState.Checked ? true : false;
            }
        }
        /// <summary>
        /// Get visibility of this node (GridTreeNode) only
        /// This has no influence to visibility of row displayed in DataGridView !
        /// Instead use GridTreeRow.Visible property to set visibility of row !
        /// </summary>
        public override bool Visible
        {
            get { return base.Visible && IsVisible; }
        }
        /// <summary>
        /// Display type of check control (none/checkbox/radiobutton)
        /// </summary>
        public EControlMode ControlMode
        {
            get;
            set;
        }

        /// <summary>
        /// Create new DataGridViewCell, defined for use in GridTreeGrid control (this class can not exist without GridTreeRow and GridTreeColumn)
        /// </summary>
        public GridTreeNode(GridTreeRow row, GridTreeColumn column) : base(row, column)
        {
            IsVisible = true;
            ControlMode = EControlMode.CheckBox;
            clickFlag = false;
            clickTimer = new Timer();
            // Using the system double-click time as the delay lets a second click arrive as a
            // double click before the pending single click runs.
            clickTimer.Interval = SystemInformation.DoubleClickTime;
            clickTimer.Tick += new EventHandler(clickTimer_Tick);
        }
        /// <summary>
        /// Toggle check state of this node (undefined state is treated as unchecked)
        /// </summary>
        internal bool ChangeCheckState()
        {
            // Example: an Undefined node is first set to Unchecked, then takes the else branch and
            // ends Checked. The method always returns true.
            if (Checked == ECheckState.Undefined)
                Checked = ECheckState.Unchecked;

            if (Checked == ECheckState.Checked)
                ChangeCheckState(ECheckState.Unchecked);
            else
                ChangeCheckState(ECheckState.Checked);
            return true;
        }
        /// <summary>
        /// Set check state of this node and repaint it when visible
        /// </summary>
        internal void ChangeCheckState(ECheckState eCheckState)
        {
            Checked = eCheckState;
            // The state and the data object change regardless; the repaint happens only when both
            // the node and its row are visible.
            if (Visible)
            {
                if (MyGridTreeRow.IsVisible)
                    MyGridTreeRow.Grid.InvalidateCell(this);
            }
        }
        /// <summary>
        /// The left padding is Margin plus Level times Indent; leaves subtract a glyph width and a
        /// space, then the check control and its gap are added. At factor 1 a level-2 parent with a
        /// checkbox gets 14+40+6+13 = 73, and a level-2 leaf gets 14+40-10+2+13 = 59. Without a
        /// control, both add just 2. Top, right and bottom padding are kept.
        /// </summary>
        public void UpdateStyle()
        {
            Padding padding = this.Style.Padding;
            int calcX = this.Margin + MyGridTreeRow.Level * this.Indent;
            if (!MyGridTreeRow.IsParent) calcX = calcX - (this.GlyphSize + this.Space);

            if (this.ControlMode != EControlMode.None)
            {
                if (MyGridTreeRow.IsParent)
                    calcX = calcX + this.CheckControlSpace;
                else
                    calcX = calcX + this.Space;

                calcX = calcX + this.CheckControlSize;
            }
            else
                calcX = calcX + this.Space;

            this.Style.Padding = new Padding(calcX, padding.Top, padding.Right, padding.Bottom);
        }
        /// <summary>
        /// DataGridView Method Override - Paint content of cell
        /// </summary>
        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState,
                                              object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle,
                                              DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            // When a gauge is drawn, the background part is removed from paintParts so the base
            // paint does not cover it.
            if (ProgressMode && progressValue > 0)
            {
                PaintProgressAsBackground(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
                paintParts = paintParts & ~DataGridViewPaintParts.Background; //clear PaintBackground state
            }
            
            // Clearing the Selected state makes the base draw this cell without selection colours.
            cellState = cellState & ~DataGridViewElementStates.Selected;
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
            SizeF textSize = graphics.MeasureString((string)this.Value, DataGridView.Font);

            // TextArea is cell-relative: its left edge is the padding set by UpdateStyle and its
            // width is the measured text, so clicks to the right of the text fall outside it.
            TextArea = new Rectangle(this.Style.Padding.Left, this.Style.Padding.Top, (int)textSize.Width, cellBounds.Height);

            Pen penDash = new Pen(SystemBrushes.ControlDark, 1);
            penDash.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
            Pen penLine = new Pen(SystemBrushes.ControlDark, 1);
            Pen penGlyph = new Pen(SystemBrushes.ControlDarkDark, 1);

            // x starts at the first tree column and y at the cell's vertical middle; the four
            // painters run in this order because each hands x or xGlyph on to the next, and the
            // check control is drawn at the final x.
            int x = cellBounds.Left + this.Margin;
            int y = cellBounds.Top + cellBounds.Height / 2;

            int xGlyph;
            PaintVerticalConnectorLines(graphics, penDash, cellBounds, ref x, y, out xGlyph);
            PaintGlyph(graphics, penDash, penLine, penGlyph, cellBounds, ref xGlyph, y);
            PaintHorizontalConnectorLine(graphics, penDash, ref x, xGlyph, y);
            PaintCheckControl(graphics, cellBounds, x, y);
        }
        /// <summary>
        /// Only stores the value; the cell is not repainted here. Values of 100 or more show the
        /// completion image instead of a gauge.
        /// </summary>
        public void SetProgress(double percent)
        {
            this.progressValue = percent;
        }
        public double GetProgress()
        {
            return this.progressValue;
        }
        /// <summary>
        /// Paint current image progress control in background (gauge for progress) - called before checkbox paint and it's console
        /// </summary>
        private void PaintProgressAsBackground(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState,
                                                       object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle,
                                                       DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            if (ProgressMode && progressValue > 0)
            {
                base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, DataGridViewPaintParts.Background); //paint only background part

                // Below 100 the gauge runs from the left padding to the cell's right edge, filled
                // by progressValue/100, so 40 fills 0.4 of it; at 100 or more a square image is
                // drawn on the right instead.
                if (progressValue < 100)
                {
                    int x = cellBounds.Left + this.Style.Padding.Left;
                    int w = cellBounds.Width - x + cellBounds.Left;
                    Rectangle rect = new Rectangle(x, cellBounds.Top, w, cellBounds.Height);
                    GridTreeProgressPainter.Paint(graphics, (float)this.progressValue / 100f, rect);
                }
                else
                {
                    // The bitmap only supplies a square size of the cell height minus two spaces;
                    // for a 22-pixel-high cell at factor 1, an 18-pixel image is placed 4 pixels
                    // from the right edge and centred vertically.
                    Bitmap bitmap = new Bitmap(cellBounds.Height - 2 * this.Space, cellBounds.Height - 2 * this.Space);
                    Point point = new Point(cellBounds.Left + cellBounds.Width - bitmap.Size.Width - 2 * this.Space, cellBounds.Top + (cellBounds.Height - bitmap.Size.Height) / 2);
                    graphics.DrawImage(Resources.IMAGE_OK, new Rectangle(point.X, point.Y, bitmap.Width, bitmap.Height));
                }
            }
        }
        private void ToggleExpanded()
        {
            // A collapsed row with no children stays collapsed; the cell is repainted either way
            // so the glyph is current.
            if (MyGridTreeRow.IsExpanded) MyGridTreeRow.Collapse(); else { if (MyGridTreeRow.Children.Count > 0) MyGridTreeRow.Expand(); }
            MyGridTreeRow.Grid.InvalidateCell(this);
        }
        private void ToggleCheckState()
        {
            // The check change goes through the row's SetCheck with this cell and its column
            // index, not through ChangeCheckState directly, and the cell is then repainted.
            MyGridTreeRow.SetCheck(this, this.ColumnIndex, true);
            MyGridTreeRow.Grid.InvalidateCell(this);
        }
        /// <summary>
        /// DataGridView Method Override - Custom processing of OnMouseClick event
        /// </summary>
        /// <param name="e">Mouse event arguments</param>
        protected override void OnMouseClick(DataGridViewCellMouseEventArgs e)
        {
            // Only clicks on a parent's text are deferred: the timer runs the single-click action
            // after the double-click time unless OnMouseDoubleClick cancels it first. All other
            // clicks act at once.
            if (MyGridTreeRow.IsParent && TextArea.Contains(e.Location))
            {
                clickFlag = true;
                clickArgs = e;
                clickTimer.Start();
            }
            else
            {
                RunMouseClickAction(e);
            }
        }
        private void RunMouseClickAction(DataGridViewCellMouseEventArgs e)
        {
            // The glyph is tested first; a click on the check control or the text toggles the
            // check state. For a deferred click, base.OnMouseClick also runs only when the timer
            // fires.
            if (GlyphArea.Contains(e.Location))
            {
                ToggleExpanded();
            }
            else if (CheckControlArea.Contains(e.Location) || TextArea.Contains(e.Location))
            {
                ToggleCheckState();
            }

            base.OnMouseClick(e);
        }
        /// <summary>
        /// DataGridView Method Override - Custom processing of OnMouseDoubleClick event
        /// </summary>
        /// <param name="e">Mouse event arguments</param>
        protected override void OnMouseDoubleClick(DataGridViewCellMouseEventArgs e)
        {
            // Discarding the pending click means a double click on a parent's text only expands or
            // collapses it. For a leaf, the first click of the pair has already run.
            clickTimer.Stop();
            clickFlag = false;
            clickArgs = null;

            if (TextArea.Contains(e.Location))
                ToggleExpanded();
            
            base.OnMouseDoubleClick(e);
        }
        private void clickTimer_Tick(object sender, EventArgs e)
        {
            clickTimer.Stop();
            // The timer is stopped first so it fires once per click; the pending click runs at
            // most once and is then cleared.
            if (clickFlag && clickArgs != null)
            {
                RunMouseClickAction(clickArgs);
            }
            clickFlag = false;
            clickArgs = null;
        }
        /// <summary>
        /// Paint check control for tree, command and item
        /// </summary>
        private void PaintCheckControl(Graphics graphics, Rectangle cellBounds, int x, int y)
        {
            if (this.ControlMode == EControlMode.None)
                return;

            // Undefined is always drawn as an inactive mixed checkbox, so radio-button nodes show
            // a box in that state too.
            ButtonState state = 0;
            Rectangle rect = new Rectangle(x, y - this.CheckControlSize / 2, this.CheckControlSize, this.CheckControlSize);

            if (CheckState == ECheckState.Undefined)
            {
                state |= ButtonState.Inactive;
                ControlPaint.DrawMixedCheckBox(graphics, rect, state);
            }
            else
            {
                if (this.CheckState == ECheckState.Checked)
                    state |= ButtonState.Checked;

                if (this.ControlMode == EControlMode.CheckBox)
                    ControlPaint.DrawCheckBox(graphics, rect, state);
                else if (this.ControlMode == EControlMode.RadioButton)
                    ControlPaint.DrawRadioButton(graphics, rect, state);
            }
            // The hit area is cell-relative and starts half a control size to the left of and
            // above the drawn box, spanning the size plus CheckControlSpace. At factor 1, a box
            // drawn at x accepts clicks from x-6 to x+13.
            this.CheckControlArea = new Rectangle(x - cellBounds.Left - this.CheckControlSize / 2, y - cellBounds.Top - this.CheckControlSize / 2,
                                                  this.CheckControlSize + this.CheckControlSpace, this.CheckControlSize + this.CheckControlSpace);
        }
        /// <summary>
        /// Paint horizontal lines for glyph
        /// </summary>
        private void PaintHorizontalConnectorLine(Graphics graphics, Pen penLine, ref int x, int xGlyph, int y)
        {
            // For nested rows, the dotted line joins the parent's vertical line to this row's
            // glyph, and x then moves one indent to this row's column.
            if (MyGridTreeRow.Level > 0)
            {
                graphics.DrawLine(penLine, x - this.GlyphSize / 2 + 1, y, xGlyph - this.Space, y);
                x = x + this.Indent;
            }
            // Parents and top-level rows add the check control gap; other leaves move back by
            // GlyphSize minus Space, since they draw no glyph.
            if (MyGridTreeRow.IsParent || MyGridTreeRow.Parent.IsRoot)
            {
                x = x + this.CheckControlSpace;
            }
            else
            {
                x = x - this.GlyphSize;
                x = x + this.Space;
            }
        }
        /// <summary>
        /// Paint glyph
        /// </summary>
        private void PaintGlyph(Graphics graphics, Pen penLine, Pen penBox, Pen penGlyph, Rectangle cellBounds, ref int xGlyph, int y)
        {
            // For parents, xGlyph first moves to the glyph's centre. The vertical bar drawn below
            // when the row is collapsed turns the minus into a plus.
            if (MyGridTreeRow.IsParent)
            {
                xGlyph = xGlyph - this.GlyphSize / 2;
                // The minus bar and the box appear only when the row has children or sits directly
                // under the root, so an empty nested parent shows no box.
                if (MyGridTreeRow.Children.Count > 0 || MyGridTreeRow.Parent.IsRoot)
                {
                    graphics.DrawLine(penGlyph, xGlyph - this.Space, y, xGlyph + this.Space, y);
                }

                // A top-level row links up to the row above unless it is first. It links down to
                // the next row only when it has children and is either expanded or not the last
                // top-level row.
                if (MyGridTreeRow.Parent.IsRoot && !MyGridTreeRow.IsFirst)
                    graphics.DrawLine(penLine, xGlyph, cellBounds.Top, xGlyph, y - this.GlyphSize / 2);
                if (MyGridTreeRow.IsExpanded || (MyGridTreeRow.Parent.IsRoot && !MyGridTreeRow.IsLast))
                {
                    if (MyGridTreeRow.Children.Count > 0)
                        graphics.DrawLine(penLine, xGlyph, y + this.GlyphSize / 2, xGlyph, cellBounds.Bottom);
                }
                if (!MyGridTreeRow.IsExpanded)
                {
                    graphics.DrawLine(penGlyph, xGlyph, y - this.Space, xGlyph, y + this.Space);
                }
                if (MyGridTreeRow.Children.Count > 0 || MyGridTreeRow.Parent.IsRoot)
                {
                    // xGlyph ends at the box's left edge, which is where the horizontal line stops
                    // (less a space). GlyphArea pads the box by half of CheckControlSpace on each
                    // side, giving a 14-pixel square at factor 1.
                    xGlyph = xGlyph - this.GlyphSize / 2; //to correctly paint lines between this glyph and incoming glyphs -> set x positio
                    graphics.DrawRectangle(penBox, xGlyph, y - this.GlyphSize / 2, this.GlyphSize, this.GlyphSize);
                    GlyphArea = new Rectangle(xGlyph - cellBounds.Left - this.CheckControlSpace / 2, y - this.GlyphSize / 2 - cellBounds.Top - this.CheckControlSpace / 2,
                                              this.GlyphSize + this.CheckControlSpace, this.GlyphSize + this.CheckControlSpace);
                }
            }
            else
            {
                // Leaves draw no glyph. Moving back a full glyph width puts xGlyph where a
                // parent's box left edge would be, so the horizontal line ends at the same point.
                xGlyph = xGlyph - this.GlyphSize;
            }
        }
        /// <summary>
        /// Paint vertical lines in same level
        /// </summary>
        private void PaintVerticalConnectorLines(Graphics graphics, Pen penLine, Rectangle cellBounds, ref int x, int y, out int xGlyph)
        {
            // A level-0 row keeps xGlyph at x and draws no vertical lines.
            xGlyph = x;
            if (MyGridTreeRow.Level > 0)
            {
                GridTreeRow currentRow = MyGridTreeRow;
                // Walks from this row up through its ancestors; i is the current row's depth and
                // its line sits at column i-1. At factor 1, for a level-2 row the lines are at
                // x+16 (i=2) and x-4 (i=1).
                for (int i = MyGridTreeRow.Level; i > 0; i--)
                {
                    bool paintDashToClosestChild = (currentRow.Level == 1) && (!currentRow.Parent.IsLast);
                    //Paint vertical line from top                
                    if ((!currentRow.IsLast || i == MyGridTreeRow.Level) || paintDashToClosestChild)
                    {
                        int xPoint = x + ((i - 1) * this.Indent) - this.GlyphSize / 2;
                        int yPoint = (currentRow.IsLast && !paintDashToClosestChild) ? y : cellBounds.Bottom;
                        graphics.DrawLine(penLine, xPoint, cellBounds.Top, xPoint, yPoint);
                    }
                    currentRow = currentRow.Parent;
                }
                // For a level-2 row at factor 1 this gives x = left+34 and xGlyph = left+54.
                x = x + (MyGridTreeRow.Level - 1) * this.Indent;
                xGlyph = x + this.Indent;
            }
        }
    }
}
