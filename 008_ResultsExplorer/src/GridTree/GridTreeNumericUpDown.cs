/*
 * A text cell that holds a double and paints two spin buttons on its right edge. The value changes
 * by a step on a button press, repeatedly while the button is held, or with PageUp and PageDown.
 * SetValue checks the Minimum–Maximum range and raises OnValueChanged. ChangeValue picks the step,
 * optionally from thresholds added with AddStepUpChange, sets the value and copies it to the other
 * selected active cells in the same column. The spin rectangles are recomputed on each Paint and
 * read by the mouse handlers, and IsActive controls the spin painting and the mouse-driven
 * changes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ResultsExplorer.Properties;

namespace ResultsExplorer.GridTree
{
    /// <summary>
    /// Cell that allows user to select numeric value.
    /// Based on TextBoxCell with added numeric box functionality.
    /// We define Minimum, Maximum value and increment Step. Value has to be between
    /// min and max values. Inplace view of value is anumeric up and down (Spin) box.
    /// </summary>
    public class GridTreeNumericUpDown : GridTreeTextBoxCell
    {
        /// <summary>
        /// Pixel sizes of the spin buttons, not DPI-scaled; SpinHeight is used only when visual
        /// styles are unavailable.
        /// </summary>
        public const int SpinWidth = 17;
        public const int SpinHeight = 10;
        /// <summary>
        /// Cell-relative button rectangles set by PaintSpinBox; they stay empty until the first
        /// paint.
        /// </summary>
        private Rectangle SpinUpRelativeRectangle = new Rectangle();
        private Rectangle SpinDownRelativeRectangle = new Rectangle();
        private bool IsSpinUpClicked = false;
        private bool IsSpinDownClicked = false;
        private bool IsSpinUpHot = false;
        private bool IsSpinDownHot = false;

        /// <summary>
        /// While a button is held, the first repeat comes after 500 ms and the following ones every
        /// 100 ms.
        /// </summary>
        private const int TimerMouseInterval = 100;
        private const int TimerMouseIntervalFirst = 500;
        private bool IsTimerMouseSet = false;
        private Timer TimerMouse = null;

        /// <summary>
        /// Maps a threshold value to the step used from that value upward; keys closer than
        /// StepCompareEps count as equal.
        /// </summary>
        private SortedList<Double, Double> StepUpChangeList;
        private const double StepCompareEps = 0.00001;

        public delegate void ChangeValueHandler(IGridTreeNodeObject nodeObject, GridTreeNumericUpDown numUpDown);
        public event ChangeValueHandler OnValueChanged = null;

        public double Maximum
        {
            get;
            set;
        }
        public double Minimum
        {
            get;
            set;
        }
        public double Step
        {
            get;
            set;
        }
        /// <summary>
        /// Show value in percent
        /// </summary>
        public bool ViewPercent
        {
            get;
            set;
        }
        /// <summary>
        /// Useful when grid reacts to enable disable click event from another control
        /// </summary>
        public bool IsActive
        {
            get;
            set;
        }
        public GridTreeNumericUpDown(GridTreeRow row, GridTreeColumn column) : base(row, column)
        {
            this.IsActive = true;
            this.Minimum = 0d;
            // With Minimum and Maximum both 0, SetValue accepts any value until a real range is
            // set.
            this.Maximum = 0d;
            this.Step = 1d;
            this.StepUpChangeList = new SortedList<double, double>();
            this.ViewPercent = false;
            // An inactive cell with no value shows nothing; Paint and ChangeValue read an active
            // one as 0 until a value is set.
            this.Value = string.Empty; //don't initialize with null value
            NoSelectionHighlight = false; //always keep highlight color
            TimerMouse = new Timer();
            TimerMouse.Tick += new EventHandler(mouseTimer_Tick);
        }
        ~GridTreeNumericUpDown()
        {
            if (TimerMouse != null)
            {
                TimerMouse.Tick -= new EventHandler(mouseTimer_Tick);
                TimerMouse = null;
            }
        }

        /// <summary>
        /// Because keys are compared with a tolerance, adding 10.000001 when 10 already exists
        /// replaces the step for 10 instead of adding a second key.
        /// </summary>
        public void AddStepUpChange(double value, double step)
        {
            if (this.StepUpChangeList == null)
                this.StepUpChangeList = new SortedList<double, double>();

            foreach (double key in this.StepUpChangeList.Keys)
            {
                if (Math.Abs(key - value) < StepCompareEps)
                {
                    this.StepUpChangeList[key] = step;
                    return;
                }
            }
            this.StepUpChangeList.Add(value, step);
        }
        /// <summary>
        /// Set numeric value and trigger the OnValueChanged event
        /// </summary>
        /// <param name="newValue"></param>
        /// <returns>true when value is in allowed range and was set</returns>
        public bool SetValue(double newValue)
        {
            // When Maximum <= Minimum the range is not enforced. Example: with Minimum 0 and
            // Maximum 1, 1.5 returns false, leaves Value unchanged and raises no event.
            if ((this.Maximum <= this.Minimum) || (newValue >= this.Minimum && newValue <= this.Maximum))
            {
                this.Value = newValue;
                //notyfy tree grid for change of value
                this.ValueChanged();
                return true;
            }
            return false;
        }
        public void ValueChanged()
        {
            if (OnValueChanged != null)
                OnValueChanged(OwningGridTreeRow().GetDataObject(), this);
        }
        /// <summary>
        /// DataGridView Method Override - Custom processing of OnMouseDown event.
        /// Process spin up/down click feature.
        /// </summary>
        /// <param name="e">Mouse event arguments</param>
        protected override void OnMouseDown(DataGridViewCellMouseEventArgs e)
        {
            // The pressed flags are cleared on every press; a press outside both buttons only gets
            // the base handling.
            this.IsSpinUpClicked = false;
            this.IsSpinDownClicked = false;
            if (IsActive)
            {
                if (SpinUpRelativeRectangle.Contains(e.Location))
                {
                    IsSpinUpClicked = true;
                    ChangeValue(true);
                }
                else if (SpinDownRelativeRectangle.Contains(e.Location))
                {
                    IsSpinDownClicked = true;
                    ChangeValue(false);
                }
                if (this.IsSpinUpClicked || this.IsSpinDownClicked)
                {
                    if (this.TimerMouse != null)
                    {
                        // The first wait is the longer interval; mouseTimer_Tick shortens it after
                        // the first repeat.
                        this.TimerMouse.Interval = TimerMouseIntervalFirst;
                        this.TimerMouse.Start();
                        IsTimerMouseSet = true;
                    }
                }
            }
            base.OnMouseDown(e);
        }
        private void mouseTimer_Tick(object sender, EventArgs e)
        {
            if (IsActive)
            {
                // Each tick repeats in the direction of the button first pressed; OnMouseUp and
                // OnMouseLeave stop the timer.
                TimerMouse.Interval = TimerMouseInterval;
                ChangeValue(IsSpinUpClicked);
            }
        }
        /// <summary>
        /// Turn off timer
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseUp(DataGridViewCellMouseEventArgs e)
        {
            if (IsTimerMouseSet)
            {
                if (this.TimerMouse != null)
                {
                    this.TimerMouse.Stop();
                }
                IsTimerMouseSet = false;
            }

            this.IsSpinDownClicked = false;
            this.IsSpinUpClicked = false;
            base.OnMouseUp(e);
        }
        protected override void OnMouseLeave(int rowIndex)
        {
            if (IsTimerMouseSet)
            {
                if (this.TimerMouse != null)
                {
                    this.TimerMouse.Stop();
                }
                IsTimerMouseSet = false;
            }
            this.IsSpinDownClicked = false;
            this.IsSpinUpClicked = false;
            IsSpinDownHot = false;
            IsSpinUpHot = false;
            base.OnMouseLeave(rowIndex);
        }
        protected override void OnMouseMove(DataGridViewCellMouseEventArgs e)
        {
            // The hot flags only affect the styled button drawing on the next paint; nothing is
            // invalidated here.
            IsSpinDownHot = SpinDownRelativeRectangle.Contains(e.Location);
            IsSpinUpHot = SpinUpRelativeRectangle.Contains(e.Location);
            base.OnMouseMove(e);
        }
        /// <summary>
        /// DataGridView Method Override - Custom processing of onKeyUp event
        /// </summary>
        /// <param name="e">Keyboard event arguments</param>
        /// <param name="rowIndex">Current row index</param>
        protected override void OnKeyUp(KeyEventArgs e, int rowIndex)
        {
            MyGridTreeRow.Grid.KeepSelection = false;
            base.OnKeyUp(e, rowIndex);
        }
        /// <summary>
        /// DataGridView Method Override - Custom processing of onKeyDown event, Space, PageUp and PageDown keys
        /// </summary>
        /// <param name="e">Keyboard event arguments</param>
        /// <param name="rowIndex">Current row index</param>
        protected override void OnKeyDown(KeyEventArgs e, int rowIndex)
        {
            // KeepSelection is set while a key is down and cleared again in OnKeyUp.
            MyGridTreeRow.Grid.KeepSelection = true;

            if (e.KeyCode == Keys.Space)
            {
                // Space opens the editor instead of getting the base key handling.
                bool result = DataGridView.BeginEdit(false);
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.PageUp)
            {
                ChangeValue(true);
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.PageDown)
            {
                ChangeValue(false);
                e.Handled = true;
            }
            else
            {
                base.OnKeyDown(e, rowIndex);
            }
        }
        /// <summary>
        /// DataGridView Method Override - necessary to set original value to numUpDown editor
        /// </summary>
        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
        }
        /// <summary>
        /// DataGridView Method Override - Paint content of cell
        /// </summary>
        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState,
                                              object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle,
                                              DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            if (this.IsActive)
            {
                if (this.ViewPercent)
                    formattedValue = string.Format("{0:0.##}%", 100 * (this.Value as double? ?? 0d));
                else
                    formattedValue = string.Format("{0}", (this.Value as double? ?? 0d));
            }
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);

            if (this.IsActive)
                PaintSpinBox(graphics, cellBounds, cellState);
        }
        private void PaintSpinBox(Graphics graphics, Rectangle cellBounds, DataGridViewElementStates cellState)
        {
            bool paintFromStyle = ScrollBarRenderer.IsSupported;
            // With visual styles each button is half the cell high: a 22-pixel cell gets the up
            // button at y 0 and the down button at y 10, both 11 high and sharing one row, which
            // OnMouseDown gives to the up button because it tests that one first. Without styles
            // the buttons are 10 high, at y 1 and y 10.
            SpinUpRelativeRectangle = new Rectangle(cellBounds.Width - SpinWidth - 1, paintFromStyle ? 0 : cellBounds.Height / 2 - SpinHeight, SpinWidth, paintFromStyle ? cellBounds.Height / 2 : SpinHeight);
            Rectangle spinUptRect = new Rectangle(new Point(cellBounds.Left + this.SpinUpRelativeRectangle.Left, cellBounds.Top + this.SpinUpRelativeRectangle.Top), this.SpinUpRelativeRectangle.Size);
            PaintSpinButton(graphics, cellState, paintFromStyle, spinUptRect, Resources.IMAGE_SpinUp, IsSpinUpClicked, IsSpinUpHot);

            this.SpinDownRelativeRectangle = new Rectangle(cellBounds.Width - SpinWidth - 1, cellBounds.Height / 2 - 1, SpinWidth, paintFromStyle ? cellBounds.Height / 2 : SpinHeight);
            Rectangle spinDownRect = new Rectangle(new Point(cellBounds.Left + this.SpinDownRelativeRectangle.Left, cellBounds.Top + this.SpinDownRelativeRectangle.Top), this.SpinDownRelativeRectangle.Size);
            PaintSpinButton(graphics, cellState, paintFromStyle, spinDownRect, Resources.IMAGE_SpinDown, IsSpinDownClicked, IsSpinDownHot);
        }
        private void PaintSpinButton(Graphics graphics, DataGridViewElementStates cellState, bool fromStyle, Rectangle rectangle, Bitmap bitmap, bool isClicked, bool isHot)
        {
            if (fromStyle)
                ButtonRenderer.DrawButton(graphics, rectangle, isClicked ? System.Windows.Forms.VisualStyles.PushButtonState.Pressed : isHot ? System.Windows.Forms.VisualStyles.PushButtonState.Hot : System.Windows.Forms.VisualStyles.PushButtonState.Normal);
            else
                ControlPaint.DrawButton(graphics, rectangle, isClicked ? ButtonState.Pushed : ButtonState.Normal);

            // The arrow image is drawn unscaled and centred in the button.
            graphics.DrawImageUnscaled(bitmap, new Rectangle(new Point(rectangle.Left + (rectangle.Width - bitmap.Width) / 2, rectangle.Top + (rectangle.Height - bitmap.Height) / 2), bitmap.Size));
        }
        private void ChangeValue(bool increase)
        {
            double value = this.Value as double? ?? 0d;

            double step = Step; //default step
            // Keys are walked in ascending order, and the step of the largest key at or below the
            // value is used. When decreasing from exactly a key, that key's step is skipped.
            // Example with {10: 5} and Step 1: 10 up gives 15, 10 down gives 9, and 12 down gives
            // 7.
            if (StepUpChangeList.Count > 0)
            {
                foreach (double key in StepUpChangeList.Keys)
                {
                    if ((key - value) > StepCompareEps)
                        break;
                    if (Math.Abs(key - value) <= StepCompareEps && !increase)
                        break;
                    step = StepUpChangeList[key];
                }
            }

            value = value + (increase ? 1 : -1) * step;
            // The other selected cells receive the same resulting value, not their own value plus
            // a step, and each one's SetValue applies its own range. KeepSelection is set only
            // when this cell is part of the selection.
            if (this.SetValue(value))
            {
                //set step for other selected cells
                if (DataGridView.SelectedCells.Count > 1)
                {
                    if (DataGridView.SelectedCells.Contains(this))
                    {
                        MyGridTreeRow.Grid.KeepSelection = true;

                        foreach (DataGridViewCell cell in DataGridView.SelectedCells)
                        {
                            if (cell.ColumnIndex == this.ColumnIndex &&
                                cell != this)
                            {
                                GridTreeNumericUpDown cellNumericUpDown = cell as GridTreeNumericUpDown;
                                if (cellNumericUpDown != null && cellNumericUpDown.IsActive)
                                {
                                    cellNumericUpDown.SetValue(value);
                                }
                            }
                        }
                    }
                    else
                        MyGridTreeRow.Grid.KeepSelection = false;
                }
            }
        }
    }
}
