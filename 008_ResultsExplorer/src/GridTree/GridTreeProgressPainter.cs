/*
 * Builds a collapsible tree on top of a WinForms DataGridView. GridTreeRow holds the parent/child
 * links, level, expansion and visibility, and GridTreeRowList sets those links whenever a child is
 * added. GridTreeView owns a Root row that never enters Rows. Expanding or collapsing a row
 * inserts or removes its descendants in Rows, and insert positions come from counting the visible
 * rows that precede the child. Check states flow down to children and back up through parents, and
 * in an "excluding" subtree, checking one row unchecks the one checked before.
 * GridTreeProgressPainter draws a coloured percentage bar in a cell, and GridTreeTextBoxCell can
 * act as a blank, unhighlighted filler cell.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ResultsExplorer.Properties;

namespace ResultsExplorer.GridTree
{
    public static class GridTreeProgressPainter
    {
        private const double MyStartPercent = 0.25;
        private static Color MyEndColor = Color.PowderBlue;
        /// <summary>
        /// Each coefficient is 0.75 × (channel − 255), so it is zero or negative. GetColor adds it
        /// to 255, scaled by the percentage: white at 0, and 75% of the way from white to
        /// SingleColor at 1. For PowderBlue (176,224,230) the coefficients are −59, −23 and −18, so
        /// 100% gives (196,232,237). This initializer reads SingleColor, which returns MyEndColor,
        /// so it depends on MyEndColor being declared above it.
        /// </summary>
        private static int[] MyStartColorCoeff = new int[]
        {
            (int)(0.75 * (SingleColor.R - 255)),
            (int) (0.75 * (SingleColor.G - 255)),
            (int) (0.75 * (SingleColor.B - 255))
        };

        #region properties

        /// <summary>
        /// When false (the default), GetColor ignores SingleColor and uses four fixed colour bands
        /// instead.
        /// </summary>
        public static bool UseSingleColor { set; get; }

        public static Color SingleColor
        {
            get { return MyEndColor; }
            // Recomputes the coefficients, so the gradient follows the new colour from the next
            // paint on.
            set
            {
                MyEndColor = value;
                SetStartColor();
            }
        }

        #endregion

        private static void SetStartColor()
        {
            MyStartColorCoeff = new int[]
            {
                (int) (0.75*(SingleColor.R-255)),
                (int) (0.75*(SingleColor.G-255)),
                (int) (0.75*(SingleColor.B-255))
            };
        }

        /// <summary>
        /// Expects a fraction from 0 to 1, not 0–100. The channel values are truncated by the int
        /// casts. In band mode, 0.25 gives LightPink, 0.5 gives Yellow, 0.75 gives GreenYellow, and
        /// anything from 0.76 up gives LightGreen.
        /// </summary>
        private static Color GetColor(float percentage)
        {
            if (UseSingleColor)
            {
                return
                    Color.FromArgb(
                        (int)(MyStartColorCoeff[0] * percentage + 255),
                        (int)(MyStartColorCoeff[1] * percentage + 255),
                        (int)(MyStartColorCoeff[2] * percentage + 255)
                        );
            }
            if (percentage < 0.26)
                return Color.LightPink;
            if (percentage < 0.51)
                return Color.Yellow;
            if (percentage < 0.76)
                return Color.GreenYellow;
            return Color.LightGreen;
        }

        internal static void Paint(Graphics graphics, float percentage, Rectangle cellBounds)
        {
            // Insets the bar 2 px from the top-left and makes it 5 px smaller than the scaled
            // size, so it stays inside the cell border. For a 100 px wide cell at 0.5, the width
            // is Convert.ToInt32(45) = 45.
            graphics.FillRectangle(new SolidBrush(GetColor(percentage)), cellBounds.X + 2, cellBounds.Y + 2,
                Convert.ToInt32(percentage*cellBounds.Width - 5), cellBounds.Height - 5);
        }

        /// <summary>
        /// Returns the top-left point at which text of the measured size lines up with the style's
        /// alignment. For alignments not handled below (such as NotSet), the cell's own top-left
        /// corner is kept.
        /// </summary>
        internal static void GetTextPosition(string textToDraw, Rectangle cellBounds, DataGridViewCellStyle cellStyle,
            out float posX, out float posY)
        {
            posX = cellBounds.X;
            posY = cellBounds.Y;
            float myTextWidth =
                TextRenderer.MeasureText(textToDraw, cellStyle.Font).Width;
            float myTextHeight =
                TextRenderer.MeasureText(textToDraw, cellStyle.Font).Height;

            switch (cellStyle.Alignment)
            {
                case DataGridViewContentAlignment.BottomCenter:
                    posX = cellBounds.X + cellBounds.Width/2 - myTextWidth/2;
                    posY = cellBounds.Y + cellBounds.Height - myTextHeight;
                    break;
                case DataGridViewContentAlignment.BottomLeft:
                    posX = cellBounds.X;
                    posY = cellBounds.Y + cellBounds.Height - myTextHeight;
                    break;
                case DataGridViewContentAlignment.BottomRight:
                    posX = cellBounds.X + cellBounds.Width - myTextWidth;
                    posY = cellBounds.Y + cellBounds.Height - myTextHeight;
                    break;
                // cellBounds.Width/2 is integer division, but myTextWidth/2 is float. With X=10,
                // Width=100 and a text width of 40, posX = 10 + 50 − 20 = 40.
                case DataGridViewContentAlignment.MiddleCenter:
                    posX = cellBounds.X + cellBounds.Width/2 - myTextWidth/2;
                    posY = cellBounds.Y + cellBounds.Height/2 - myTextHeight/2;
                    break;
                case DataGridViewContentAlignment.MiddleLeft:
                    posX = cellBounds.X;
                    posY = cellBounds.Y + cellBounds.Height/2 - myTextHeight/2;
                    break;
                case DataGridViewContentAlignment.MiddleRight:
                    posX = cellBounds.X + cellBounds.Width - myTextWidth;
                    posY = cellBounds.Y + cellBounds.Height/2 - myTextHeight/2;
                    break;
                case DataGridViewContentAlignment.TopCenter:
                    posX = cellBounds.X + cellBounds.Width/2 - myTextWidth/2;
                    posY = cellBounds.Y;
                    break;
                case DataGridViewContentAlignment.TopLeft:
                    posX = cellBounds.X;
                    posY = cellBounds.Y;
                    break;
                case DataGridViewContentAlignment.TopRight:
                    posX = cellBounds.X + cellBounds.Width - myTextWidth;
                    posY = cellBounds.Y;
                    break;
            }
        }
    }

    /// <summary>
    /// Keeps children wired to their owner. Add hides List.Add with new, so it runs only when
    /// called through a GridTreeRowList reference. AddRange, Insert, or a call through a
    /// List&lt;GridTreeRow&gt; variable skip the wiring below.
    /// </summary>
    public class GridTreeRowList : List<GridTreeRow>
    {
        private readonly GridTreeRow Owner;

        internal GridTreeRowList(GridTreeRow owner)
        {
            Owner = owner;
        }

        internal new void Add(GridTreeRow item)
        {
            item.Parent = Owner;
            item.Grid = Owner.Grid;
            // Root starts at Level −1, so top-level rows get 0, their children 1, and so on.
            item.Level = item.Parent.Level + 1;
            // Children added under an excluding row join the same exclusion group and share its
            // ExcludingRoot.
            if (item.Parent.IsExcluding)
            {
                item.IsExcluding = true;
                item.ExcludingRoot = item.Parent.ExcludingRoot;
            }

            // A child is visible only while every ancestor up to Root is visible and expanded. The
            // flag is fixed here, at the time of adding.
            item.IsVisible = item.Parent.IsVisible && item.Parent.IsExpanded;
            base.Add(item);
        }
    }

    public class GridTreeRow : DataGridViewRow
    {
        public GridTreeView Grid = null;
        public GridTreeRow Parent = null;
        /// <summary>
        /// Rows start expanded, unless the data-object constructor copies a different state.
        /// </summary>
        private bool objExpanded = true;
        public bool IsVisible = true;

        public bool IsRoot = false;
        public bool IsExcluding = false;
        public GridTreeRow ExcludingRoot = null;
        public GridTreeRow ExcludingSelected = null;

        private GridTreeRowList MyChild = null;
        /// <summary>
        /// Stays −1 for Root and for any row never added through a GridTreeRowList.
        /// </summary>
        private int MyLevel = -1;

        public IGridTreeNodeObject MyNodeObject = null;

        public delegate void ChangeExpandHandler(IGridTreeNodeObject nodeObject, bool isExpanded);

        public event ChangeExpandHandler OnChangeExpanded = null;

        public GridTreeRow()
            : base()
        {
        }

        public GridTreeRow(IGridTreeNodeObject dataObject)
            : this()
        {
            if (dataObject != null)
            {
                MyNodeObject = dataObject;
                // Goes through the IsExpanded setter, which writes the value back to the data
                // object. OnChangeExpanded cannot have subscribers yet at this point.
                IsExpanded = dataObject.IsExpanded;
            }
        }

        /// <summary>
        /// Children creates its list on first access and never returns null, so this is true for
        /// every row, leaves included. Test Children.Count to find rows that really have children.
        /// </summary>
        public bool IsParent
        {
            get { return Children != null; }
        }

        /// <summary>
        /// Looks up this row's position with a linear search through the parent's list. Root counts
        /// as both first and last.
        /// </summary>
        public bool IsFirst
        {
            get
            {
                if (!IsRoot)
                {
                    return Parent.Children.IndexOf(this) == 0;
                }
                return true;
            }
        }

        public bool IsLast
        {
            get
            {
                if (!IsRoot)
                {
                    return Parent.Children.IndexOf(this) == Parent.Children.Count - 1;
                }
                return true;
            }
        }

        internal bool IsExpanded
        {
            get { return objExpanded; }
            // Mirrors the state into the data object and raises OnChangeExpanded on every
            // assignment, even when the value has not changed.
            set
            {
                objExpanded = value;
                if (MyNodeObject != null)
                {
                    MyNodeObject.IsExpanded = objExpanded;
                }
                if (OnChangeExpanded != null)
                {
                    OnChangeExpanded(GetDataObject(), IsExpanded);
                }
            }
        }

        public GridTreeRowList Children
        {
            get
            {
                // The list is created with this row as its owner, so Add can set Parent, Grid and
                // Level.
                if (MyChild == null)
                {
                    MyChild = new GridTreeRowList(this);
                }
                return MyChild;
            }
        }

        public int Level
        {
            get { return MyLevel; }
            internal set { MyLevel = value; }
        }

        public IGridTreeNodeObject GetDataObject()
        {
            return MyNodeObject;
        }

        internal void UpdateCellStyle()
        {
            foreach (DataGridViewCell cell in Cells)
            {
                GridTreeNode node = cell as GridTreeNode;
                if (node != null)
                {
                    node.UpdateStyle();
                }
            }
        }

        /// <summary>
        /// When the row belongs to a grid, the grid also removes the descendant rows and returns
        /// false if the row was already collapsed. Without a grid, only the flag changes.
        /// </summary>
        internal bool Collapse()
        {
            if (Grid != null)
            {
                return Grid.CollapseRow(this);
            }
            IsExpanded = false;
            return true;
        }

        internal bool Expand()
        {
            if (Grid != null)
            {
                return Grid.ExpandRow(this);
            }
            IsExpanded = true;
            return true;
        }

        /// <summary>
        /// Marks every GridTreeNode cell hidden and clears IsVisible. Removing the row from the
        /// grid is done by the caller, GridTreeView.HideRow.
        /// </summary>
        internal void Hide()
        {
            foreach (DataGridViewCell cell in Cells)
            {
                GridTreeNode node = cell as GridTreeNode;
                if (node != null)
                {
                    node.IsVisible = false;
                }
                IsVisible = false;
            }
        }

        internal void Show()
        {
            foreach (DataGridViewCell cell in Cells)
            {
                GridTreeNode node = cell as GridTreeNode;
                if (node != null)
                {
                    node.IsVisible = true;
                }
                IsVisible = true;
            }
        }

        /// <summary>
        /// Returns 0 when row is not a direct child of this row.
        /// </summary>
        internal int PrecedingChildrenCount(GridTreeRow row, bool visibleOnly)
        {
            if (Children.Contains(row))
            {
                return PrecedingChildrenCount(Children.IndexOf(row), visibleOnly);
            }
            return 0;
        }

        /// <summary>
        /// Counts the rows shown before Children[index] inside this subtree: each earlier child
        /// plus, recursively, its descendants. With visibleOnly, hidden children are skipped and
        /// collapsed ones add only themselves. Example: with children A (expanded, two visible
        /// children), B and C, index 2 gives 1 + 2 + 1 = 4. An index past the end is clamped to
        /// Count.
        /// </summary>
        internal int PrecedingChildrenCount(int index, bool visibleOnly)
        {
            if (!IsParent || index < 0)
            {
                return 0;
            }
            int result = 0;

            int till = Math.Min(index, Children.Count());
            for (int i = 0; i < till; i++)
            {
                GridTreeRow row = Children[i];
                if (row.IsVisible || !visibleOnly)
                {
                    result++;
                    if (row.IsExpanded || !visibleOnly)
                        result += row.PrecedingChildrenCount(row.Children.Count(), visibleOnly);
                }
            }
            return result;
        }

        /// <summary>
        /// Toggles this row's check box in the given column. The cascade runs only when
        /// ChangeCheckState returns true.
        /// </summary>
        internal void SetCheck(GridTreeNode sender, int columnIndex, bool doCascade)
        {
            GridTreeNode node = Cells[columnIndex] as GridTreeNode;
            if (node != null)
            {
                if (node.ChangeCheckState())
                {
                    if (doCascade)
                        SetCheckForOthers(sender, columnIndex, node.Checked);
                }
            }
        }

        /// <summary>
        /// Sets an explicit state and cascades regardless of whether it changed. SetCheckForOthers
        /// uses this overload with doCascade false so that updates do not echo back.
        /// </summary>
        internal void SetCheck(GridTreeNode sender, int columnIndex, GridTreeNode.ECheckState eCheckState, bool doCascade)
        {
            GridTreeNode node = Cells[columnIndex] as GridTreeNode;
            if (node != null)
            {
                node.ChangeCheckState(eCheckState);
                if (doCascade)
                    SetCheckForOthers(sender, columnIndex, node.Checked);
            }
        }

        /// <summary>
        /// Spreads a check change after this row has changed. An excluding leaf reports to its
        /// group root, and the group root copies the state onto its currently selected row.
        /// Non-excluding children then take the state recursively. Excluding children are skipped,
        /// so checking a group root does not check every option in it. Finally, the row that
        /// started the change re-evaluates its ancestors.
        /// </summary>
        private void SetCheckForOthers(GridTreeNode sender, int columnIndex, GridTreeNode.ECheckState eCheckState)
        {
            if (IsExcluding)
            {
                if (Children.Count == 0)
                {
                    ExcludingRoot.SetCheckOptional(sender, columnIndex, eCheckState);
                }
                if ((ExcludingRoot == this) && (ExcludingSelected != null))
                {
                    ExcludingSelected.SetCheck(sender, columnIndex, eCheckState, false);
                }
            }

            if (IsParent)
            {
                foreach (GridTreeRow row in Children)
                {
                    if (!row.IsExcluding)
                        row.SetCheck(sender, columnIndex, eCheckState, true);
                }
            }

            // Top-level rows have Root as their Parent, and the upward pass stops there.
            if ((this == sender.OwningRow) && !Parent.IsRoot)
            {
                Parent.VerifyCheckFromOthers(sender.ColumnIndex);
            }
        }

        /// <summary>
        /// Keeps track of which row in an exclusion group is checked. A newly checked member
        /// unchecks the previous one, without cascading. Unchecking a member does not clear
        /// ExcludingSelected.
        /// </summary>
        private void SetCheckOptional(GridTreeNode sender, int columnIndex, GridTreeNode.ECheckState eCheckState)
        {
            GridTreeRow row = sender.OwningGridTreeRow();
            if (row.ExcludingRoot == this)
            {
                if (eCheckState == GridTreeNode.ECheckState.Checked)
                {
                    if ((ExcludingSelected != null) && (row != ExcludingSelected))
                    {
                        ExcludingSelected.SetCheck(ExcludingSelected.Cells[columnIndex] as GridTreeNode, columnIndex,
                            GridTreeNode.ECheckState.Unchecked, false);
                    }
                    ExcludingSelected = row;
                }
            }
        }

        /// <summary>
        /// Derives this row's state from its children: if all non-excluding children agree, it
        /// takes their common state, otherwise Undefined. Example: children Checked, Checked,
        /// Unchecked give Undefined. It then repeats the check on each ancestor until Root.
        /// </summary>
        private void VerifyCheckFromOthers(int columnIndex)
        {
            if (IsParent && !IsRoot)
            {
                GridTreeNode.ECheckState newState = GridTreeNode.ECheckState.Checked;
                int start = 0;

                // A group root mirrors only its selected member, or is Unchecked if none is
                // selected. Children added after the root became excluding inherit IsExcluding, so
                // the loop below skips them.
                if (IsExcluding && (ExcludingRoot == this))
                {
                    newState = GridTreeNode.ECheckState.Unchecked;
                    if (ExcludingSelected != null)
                    {
                        GridTreeNode node = ExcludingSelected.Cells[columnIndex] as GridTreeNode;
                        if (node != null)
                        {
                            newState = node.Checked;
                        }
                    }
                }
                else
                {
                    GridTreeNode node = Children[0].Cells[columnIndex] as GridTreeNode;
                    if (node != null)
                    {
                        newState = node.Checked;
                        // Child 0 has set the reference state, so the comparison starts at child
                        // 1.
                        start = 1;
                    }
                }

                if (newState != GridTreeNode.ECheckState.Undefined)
                {
                    for (int i = start; i < Children.Count; i++)
                    {
                        GridTreeNode node = Children[i].Cells[columnIndex] as GridTreeNode;
                        if ((node != null) && !node.OwningGridTreeRow().IsExcluding)
                        {
                            if (newState == node.Checked)
                            {
                                continue;
                            }
                            newState = GridTreeNode.ECheckState.Undefined;
                            break;
                        }
                    }
                }

                // doCascade is false, so the recomputed state is not pushed back down onto the
                // children.
                SetCheck(Cells[columnIndex] as GridTreeNode, columnIndex, newState, false);
                Parent.VerifyCheckFromOthers(columnIndex);
            }
        }

        /// <summary>
        /// The list is shared across one whole pass, so each parent is re-verified only once. That
        /// happens for the first column holding a GridTreeNode in the first child of that parent
        /// that the pass reaches.
        /// </summary>
        internal void UpdateCheckRelations(List<GridTreeRow> UpdatedParents)
        {
            for (int i = 0; i < Cells.Count; i++)
            {
                GridTreeNode node = Cells[i] as GridTreeNode;
                if (node != null)
                {
                    if (Parent != null && !Parent.IsRoot && !UpdatedParents.Contains(Parent))
                    {
                        UpdatedParents.Add(Parent);
                        Parent.VerifyCheckFromOthers(i);
                    }
                }
            }
        }

        /// <summary>
        /// Reports the state of the first GridTreeNode cell, or Undefined if the row has none.
        /// </summary>
        public GridTreeNode.ECheckState Checked()
        {
            foreach (DataGridViewCell cell in Cells)
            {
                GridTreeNode node = cell as GridTreeNode;
                if (node != null)
                {
                    return node.Checked;
                }
            }
            return GridTreeNode.ECheckState.Undefined;
        }
    }

    public class GridTreeTextBoxCell : DataGridViewTextBoxCell, IGridTreeCell
    {
        public GridTreeTextBoxCell(GridTreeRow row, GridTreeColumn column)
        {
            MyGridTreeRow = row;
            MyGridTreeColumn = column;
        }

        /// <summary>
        /// Set only by the Empty factories. Ordinary cells leave it false.
        /// </summary>
        public bool IsEmpty { get; private set; }

        /// <summary>
        ///  creates empty cell with grey background
        /// </summary>
        /// <returns>new empty cell</returns>
        public static GridTreeTextBoxCell Empty()
        {
            return Empty(true);
        }

        /// <summary>
        ///  creates empty cell with optionally grey background
        /// </summary>
        /// <returns>new empty cell</returns>
        public static GridTreeTextBoxCell Empty(bool isLikeControl)
        {
            // Empty cells have no owning row or column, so OwningGridTreeRow and
            // OwningGridTreeColumn return null for them.
            var emptyCell = new GridTreeTextBoxCell(null, null);
            if (isLikeControl)
            {
                emptyCell.Style.BackColor = SystemColors.Control;
            }
            emptyCell.NoSelectionHighlight = true;

            emptyCell.IsEmpty = true;

            return emptyCell;
        }

        public bool NoSelectionHighlight { get; set; }
        protected GridTreeRow MyGridTreeRow { get; set; }
        protected GridTreeColumn MyGridTreeColumn { get; set; }

        protected override void Paint(Graphics graphics,
            Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
            DataGridViewElementStates cellState,
            object value, object formattedValue, string errorText,
            DataGridViewCellStyle cellStyle,
            DataGridViewAdvancedBorderStyle advancedBorderStyle,
            DataGridViewPaintParts paintParts)
        {
            if (NoSelectionHighlight)
            {
                // Clearing the Selected flag before the base paint makes a selected cell draw in
                // its normal colours.
                cellState &= ~DataGridViewElementStates.Selected;
            }
            if (IsEmpty)
            {
                // Only the drawn text is blanked. The cell's Value is left unchanged.
                formattedValue = string.Empty;
            }
            // Paint the base content
            base.Paint(graphics, clipBounds, cellBounds, rowIndex,
                cellState, value, formattedValue, errorText,
                cellStyle, advancedBorderStyle, paintParts);
        }

        public GridTreeRow OwningGridTreeRow()
        {
            return MyGridTreeRow;
        }

        public GridTreeColumn OwningGridTreeColumn()
        {
            return MyGridTreeColumn;
        }
    }

    [DesignerCategory("code")]
    [Docking(DockingBehavior.Ask)]
    public class GridTreeView : DataGridView
    {
        /// <summary>
        /// Tree root. It is never added to Rows, and its Children are the top-level rows.
        /// </summary>
        public GridTreeRow Root;
        /// <summary>
        /// Counts rows passed to Add, visible or not. Nothing shown here ever decreases it.
        /// </summary>
        private int ObjAllRowCount = 0;
        /// <summary>
        /// Snapshot of the selected cells, taken on mouse down and restored when KeepSelection is
        /// set.
        /// </summary>
        private DataGridViewCell[] lastSelection = null;
        private bool isLastSelectionInProgress = false;

        private object SyncHideScroll;
        /// <summary>
        /// Hidden, disabled control used as a parking parent for the vertical scroll bar while rows
        /// are inserted or removed.
        /// </summary>
        private Control CtrHideScroll;

        Label infoLabel = null;



        public GridTreeView()
        {
            Root = new GridTreeRow();
            Root.Grid = this;
            Root.IsRoot = true;
            KeepSelection = false;
            SyncHideScroll = new object();
            // Lets edits be committed the moment a cell becomes dirty, rather than when the user
            // leaves the cell.
            this.CurrentCellDirtyStateChanged += new EventHandler(GridTreeView_CurrentCellDirtyStateChanged);

            infoLabel = new Label();
            this.infoLabel.Parent = this;
            this.infoLabel.Text = Resources.StringNoResultsForThisLoadCase;
            this.infoLabel.Visible = false;
        }

        void GridTreeView_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            if (sender == null) return;
            if (IsCurrentCellDirty == true)
            {
                // The edit is committed first, so the combo box already holds its new value when
                // ValueChanged runs.
                this.CommitEdit(DataGridViewDataErrorContexts.Commit);
                var senderGV = sender as DataGridView;
                if (senderGV == null) return;
                GridTreeComboBox gridTreeComboBox = senderGV.CurrentCell as GridTreeComboBox;
                if (gridTreeComboBox == null) return;
                gridTreeComboBox.ValueChanged();
            }
        }

        public int AllRowCount
        {
            get { return ObjAllRowCount; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool KeepSelection { set; get; }

        protected override void Dispose(bool disposing)
        {
            // Removes the rows before the base Dispose runs.
            HideAllRows();
            base.Dispose(disposing);
        }

        private void HideAllRows()
        {
            // HideRow always enters Root because of its IsRoot check. Root itself is skipped,
            // since it is not in Rows.
            if (Root != null)
                HideRow(Root);
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // Created only once the handle exists. LockScroll relies on it, so expand and collapse
            // need a created handle.
            CtrHideScroll = new Control();
            CtrHideScroll.Visible = false;
            CtrHideScroll.Enabled = false;
            CtrHideScroll.TabStop = false;
            Controls.Add(CtrHideScroll);
        }

        /// <summary>
        /// Re-derives parent check states and cell styles for the whole tree. The optional message
        /// label spans the width inside a 2 px margin, with its top at mid-height.
        /// </summary>
        public void UpdateLayout(bool showLabel)
        {
            UpdateCheckRelations();
            UpdateCellStyle();
            if (showLabel)
            {
                infoLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                infoLabel.Width = Convert.ToInt32(this.Width - 4);
                infoLabel.Left = 2;
                infoLabel.Top = Convert.ToInt32(0.5 * this.Height);
                infoLabel.BackColor = this.BackgroundColor;
            }
            infoLabel.Visible = showLabel;
        }

        /// <summary>
        /// Walks every row depth-first, starting from the top-level rows, with one shared list of
        /// parents already verified.
        /// </summary>
        public void UpdateCheckRelations()
        {
            var updatedParents = new List<GridTreeRow>();
            foreach (GridTreeRow row in Root.Children)
            {
                UpdateCheckRelations(row, updatedParents);
            }
        }

        private void UpdateCheckRelations(GridTreeRow row, List<GridTreeRow> UpdatedParents)
        {
            if (row != null)
            {
                row.UpdateCheckRelations(UpdatedParents);
                if (row.IsParent)
                    foreach (GridTreeRow childRow in row.Children)
                    {
                        UpdateCheckRelations(childRow, UpdatedParents);
                    }
            }
        }

        internal void UpdateCellStyle()
        {
            foreach (GridTreeRow row in Root.Children)
                UpdateCellStyle(row);
        }

        private void UpdateCellStyle(GridTreeRow row)
        {
            if (row != null)
            {
                row.UpdateCellStyle();
                if (row.IsParent)
                    foreach (GridTreeRow childRow in row.Children)
                    {
                        UpdateCellStyle(childRow);
                    }
            }
        }

        /// <summary>
        /// Returns false and does nothing if the row is already collapsed. Layout is suspended and
        /// the scroll bar detached while the descendants are removed from Rows, then both are
        /// restored. Finally the row's first cell is repainted so it matches the new state.
        /// </summary>
        internal bool CollapseRow(GridTreeRow row)
        {
            if (row.IsExpanded)
            {
                LockScroll(true);

                SuspendLayout();

                row.IsExpanded = false;

                foreach (GridTreeRow child in row.Children)
                {
                    HideRow(child);
                }
                LockScroll(false);
                ResumeLayout(true);
                InvalidateCell(row.Cells[0]);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The mirror of CollapseRow. Children are shown in list order, so when each child is
        /// inserted, its earlier siblings are already visible and counted by
        /// PrecedingChildrenCount.
        /// </summary>
        internal bool ExpandRow(GridTreeRow row)
        {
            if (!row.IsExpanded)
            {
                LockScroll(true);

                SuspendLayout();

                bool result = row.IsExpanded = true;

                foreach (GridTreeRow child in row.Children)
                {
                    ShowRow(child);
                }
                LockScroll(false);
                ResumeLayout(true);
                InvalidateCell(row.Cells[0]);
                return result;
            }
            return false;
        }

        /// <summary>
        /// Moving the scroll bar into the hidden control takes it off screen, and moving it back
        /// restores it. The lock keeps the two reparent operations from interleaving.
        /// </summary>
        private void LockScroll(bool lockUpdate)
        {
            lock (SyncHideScroll)
            {
                if (lockUpdate)
                {
                    VerticalScrollBar.Parent = CtrHideScroll;
                }
                else
                {
                    VerticalScrollBar.Parent = this;
                }
            }
        }

        /// <summary>
        /// Removes descendants depth-first before the row itself. Rows already hidden are not
        /// entered, so collapsed subtrees whose rows are already out of Rows are skipped.
        /// </summary>
        private void HideRow(GridTreeRow row)
        {
            if (row != null && (row.IsVisible || row.IsRoot))
            {
                foreach (GridTreeRow child in row.Children)
                {
                    HideRow(child);
                }
                if (!row.IsRoot)
                {
                    Rows.Remove(row);
                    row.Hide();
                }
            }
        }

        /// <summary>
        /// Places the row directly after the rows that precede it in its parent's subtree. Example:
        /// a parent at index 5 with two visible, collapsed earlier siblings gives 5 + 2, so the row
        /// is inserted at 8. Top-level rows are appended at the end. Expanded rows then show their
        /// own children.
        /// </summary>
        private void ShowRow(GridTreeRow row)
        {
            if (row.Parent != null && !row.Parent.IsRoot)
            {
                int index = row.Parent.Index + row.Parent.PrecedingChildrenCount(row, true);
                Rows.Insert(index + 1, row);
            }
            else
            {
                Rows.Add(row);
            }

            if (!row.IsRoot) row.Show();

            if (row.IsExpanded && row.IsParent)
                foreach (GridTreeRow child in row.Children)
                {
                    ShowRow(child);
                }
        }

        /// <summary>
        /// Every call increases AllRowCount, but only visible rows go into Rows, and they are
        /// appended at the end. Display order is therefore the order of the calls.
        /// </summary>
        public void Add(GridTreeRow gridTreeRow)
        {
            ++ObjAllRowCount;

            if (gridTreeRow.IsVisible)
            {
                Rows.Add(gridTreeRow);
            }
        }

        protected override void OnSelectionChanged(EventArgs e)
        {
            // Runs once per KeepSelection: it restores the snapshot and then resets the flag. The
            // base method is not called on this path, so SelectionChanged subscribers are not
            // notified. The in-progress flag routes the SelectionChanged calls raised by setting
            // Selected to the base method, rather than re-entering the restore.
            if (KeepSelection && !isLastSelectionInProgress)
            {
                if (lastSelection != null)
                {
                    isLastSelectionInProgress = true;
                    foreach (var selectedCell in lastSelection)
                    {
                        try
                        {
                            // Cells that can no longer be selected are skipped silently.
                            selectedCell.Selected = true;
                        }
                        catch
                        {
                        }
                    }

                    lastSelection = null;
                }
                isLastSelectionInProgress = false;
                KeepSelection = false;
            }
            else
                base.OnSelectionChanged(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // The snapshot is taken before the base method handles the click, so it holds the
            // selection from before the click.
            lastSelection = new DataGridViewCell[SelectedCells.Count];
            SelectedCells.CopyTo(lastSelection, 0);
            base.OnMouseDown(e);
        }
    }
}
