/*
 * A WinForms control that edits a list of dimensioning entries, each a category, family, family
 * type and free description, stored as child nodes of an ItCfgNode. initDialog must run first: it
 * adds the grid columns and fills one row per stored entry, keeping a parallel list of
 * ItCategoryComboBoxData at the same row indexes. Category changes arrive through the combo box's
 * SelectionChangeCommitted, while family and family type are picked from a context menu opened by
 * a click or the Space key. getDataFromDlg then rewrites the node's children from the grid rows
 * that have a matching data entry.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Jalranix.ZALRERIO;
using ComboBox = System.Windows.Forms.ComboBox;
using ElementType = Autodesk.Revit.DB.ElementType;
using Jalranix.ZALRERIO.Config;
using Jalranix.ZALRERIO.UserInterface;
using Autodesk.Revit.DB.Structure;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Application = System.Windows.Forms.Application;
using RalraNia;

namespace Autodesk.Precast.UI.Config
{
    public partial class ItUserControlBuiltInPartsDimensioning : UserControl
    {
        private Document doc;
        private ItCfgNode node;
        /// <summary>
        /// These column indexes must match the order in which initDialog adds the columns:
        /// category, family, family type, description.
        /// </summary>
        private readonly int familyColumn = 1;
        private readonly int familyTypeColumn = 2;
        private readonly int dimensionDecriptionColumn = 3;
        private readonly int categoryColumn = 0;

        /// <summary>
        /// Holds one entry per grid row at the same index, except that the last rows may have none
        /// yet (a row where only a description was typed, and the rows after it). Saving, the
        /// Backspace handling, the menu clicks and row deletion all index it by row.
        /// </summary>
        private List<ItCategoryComboBoxData> data;

        /// <summary>
        /// Kept so that each loaded row's category combo cell can reuse its data source and
        /// members, and so its drop-down width can be widened while editing.
        /// </summary>
        private ItDataGridCategoryColumn catCol;

        public ItUserControlBuiltInPartsDimensioning()
        {
            InitializeComponent();
            Localisation.Localise(this);
        }
        
        public void initDialog(Document doc, ItCfgNode node)
        {
            this.doc = doc;

            this.node = node;
            if (node.isNull())
                return;

            // Columns are added in the index order that the column fields assume; the family and
            // family type columns read the category and family cells of the same row.
            catCol = new ItDataGridCategoryColumn(dataGridDimensioning, categoryColumn, this.doc);
            dataGridDimensioning.Columns.Add(catCol);
            dataGridDimensioning.Columns.Add(new ItDataGridFamilyColumn(dataGridDimensioning, this.doc, categoryColumn));
            ItDataGridFamilyTypeColumn fc = new ItDataGridFamilyTypeColumn(dataGridDimensioning, this.doc, categoryColumn, familyColumn);
            dataGridDimensioning.Columns.Add(fc);
            DataGridViewTextBoxColumn dc = new DataGridViewTextBoxColumn();
            dc.HeaderText = Localisation.Localise("columnDescription");
            dataGridDimensioning.Columns.Add(dc);


            data = new List<ItCategoryComboBoxData>();

            // Each stored entry becomes one grid row, and its data entry is appended in the same
            // order so grid row and list index stay paired.
            IList<ItCfgNode> nodes = node.getNamedChildren(ItCategoryComboBoxData.entryDimensionNode);
            if (nodes.Any())   // building existing list
            {
                // Pre-filter for only Category list given in document
                Categories categories = doc.Settings.Categories;
                // Both lists are built once and passed to every createCategoryDataForNode call
                // rather than queried again per entry.
                List<Category> activeCategories = categories.OfType<Category>().ToList();

                // Pre-filter for element types in the project
                FilteredElementCollector types = new FilteredElementCollector(doc).OfClass(typeof(ElementType));
                IEnumerable<ElementType> elementTypes = types.OfType<ElementType>();

                foreach (ItCfgNode n in nodes)
                {
                    string sCat = n[ItCategoryComboBoxData.categoryNode].value;
                    ElementType et = null;
                    ElementId elemId = null;
                    ItCategoryComboBoxData cat = ItCategoryComboBoxData.createCategoryDataForNode(activeCategories, elementTypes, n, this.doc, out et, out elemId);
                    // An entry whose category data or element id cannot be resolved is left out
                    // entirely, so neither a row nor a data entry is created and the next entry
                    // still lines up.
                    if (cat.isNotNull() && elemId.isNotNull())
                    {
                        // Rows.Add returns the new row's index, which is used to replace its
                        // default cells with typed ones.
                        int iRow = dataGridDimensioning.Rows.Add(new DataGridViewRow());
                        DataGridViewComboBoxCell c = new DataGridViewComboBoxCell();
                        c.DataSource = catCol.DataSource;
                        c.ValueMember = catCol.valueMember;
                        c.DisplayMember = catCol.displayMember;
                        // The cell value is the element id, which the combo matches through
                        // ValueMember to select the stored category.
                        c.Value = elemId;
                        dataGridDimensioning.Rows[iRow].Cells[categoryColumn] = c;

                        // Family and family type use button cells that only show the stored name;
                        // picking a new one goes through the context menu in
                        // dataGridDimensioning_CellButtonEvent.
                        DataGridViewButtonCell b = new DataGridViewButtonCell();
                        b.Value = n[ItCategoryComboBoxData.familyNode].value;
                        dataGridDimensioning.Rows[iRow].Cells[familyColumn] = b;
                        b = new DataGridViewButtonCell();
                        b.Value = n[ItCategoryComboBoxData.familyTypeNode].value;
                        dataGridDimensioning.Rows[iRow].Cells[familyTypeColumn] = b;
                        b = new DataGridViewButtonCell();
                        b.Value = n[ItCategoryComboBoxData.familyTypeNode].value;
                        dataGridDimensioning.Rows[iRow].Cells[familyTypeColumn] = b;
                        DataGridViewTextBoxCell t = new DataGridViewTextBoxCell();
                        t.Value = n[ItCategoryComboBoxData.dimensionDescription].value;
                        dataGridDimensioning.Rows[iRow].Cells[dimensionDecriptionColumn] = t;

                        data.Add(cat);
                    }
                }
            }
            else // empty so set up needed data info
            {
                // With no stored entries there are no rows, so one INVALID entry is added up front
                // to pair with index 0, the first row the user fills in.
                ItCategoryComboBoxData cat = new ItCategoryComboBoxData(BuiltInCategory.INVALID, this.doc);
                data.Add(cat);
            }                    

            this.dataGridDimensioning.AutoGenerateColumns = false;
        }

        public void getDataFromDlg()
        {
            // Without a node, initDialog added no columns, so there is nothing to save.
            if (node.isNull())
                return;

            // remove all the old
            node.removeChildren();
            // append new ones
            node.panelName = "panelBuiltInPartsDimensioning";
            foreach (DataGridViewRow row in dataGridDimensioning.Rows)
            {
                if (!row.IsNewRow)
                {
                    // Rows past the end of data never got a category selection and are not
                    // written; the grid's trailing new row is skipped as well.
                    ItCategoryComboBoxData it = row.Index < data.Count ? data.ElementAt(row.Index) : null;
                    if (it.isNotNull())
                    {
                        ItCfgNode n = node.appendChild(ItCategoryComboBoxData.entryDimensionNode);
                        n.hideThisAndChildren = true;
                        ItCfgNode t = n.appendChild(ItCategoryComboBoxData.categoryNode);
                        t.hideThisAndChildren = true;
                        Category c = it.category;
                        ElementType e = it.elementType;
                        // The category name is stored when there is a category, otherwise the
                        // element type's runtime class name, otherwise the localised error text.
                        t.value = c.isNotNull() ? c.Name : (e.isNotNull() ? e.GetType().Name : Localisation.Localise("error"));
                        ItCfgNode f = n.appendChild(ItCategoryComboBoxData.familyNode);
                        f.hideThisAndChildren = true;
                        // Empty or never set cells are stored as an empty string instead of null.
                        f.value = row.Cells[familyColumn].Value.isNotNull() ? row.Cells[familyColumn].Value.ToString() : string.Empty;
                        ItCfgNode ft = n.appendChild(ItCategoryComboBoxData.familyTypeNode);
                        ft.hideThisAndChildren = true;
                        ft.value = row.Cells[familyTypeColumn].Value.isNotNull() ? row.Cells[familyTypeColumn].Value.ToString() : string.Empty;
                        ItCfgNode dd = n.appendChild(ItCategoryComboBoxData.dimensionDescription);
                        dd.hideThisAndChildren = true;
                        dd.value = row.Cells[dimensionDecriptionColumn].Value.isNotNull() ? row.Cells[dimensionDecriptionColumn].Value.ToString() : string.Empty;
                    }
                 }
            }
        }

        /// <summary>
        /// This event is raised when the DataGridView control displays an editing control for a cell.
        /// This is a combobox being activated so need to attached SelectionChangeComitted event to it
        /// to make its changes commit properly
        /// </summary>
        private void dataGridDimensioning_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            // Ensure that the cell selected is a combobox cell.
            if (e.Control.GetType() == typeof(DataGridViewComboBoxEditingControl))
            {
                // get the editcontrol (combo box)
                ComboBox comboBox = (ComboBox)e.Control;
                if (comboBox.isNotNull())
                {
                    // Detaching before attaching keeps the handler from being added twice when the
                    // same editing control is shown for another cell.
                    comboBox.SelectionChangeCommitted -= new System.EventHandler(this.comboBoxCell_SelectionChangeCommitted);
                    comboBox.SelectionChangeCommitted += new System.EventHandler(this.comboBoxCell_SelectionChangeCommitted);

                    // extra width required to show full list for wider entries
                    catCol.DropDownWidth = comboBox.adjustComboDropDownWidth();
                }
            }
        }

        private void comboBoxCell_SelectionChangeCommitted(object sender, System.EventArgs e)
        {
            // get current cell
            DataGridViewCell cell = dataGridDimensioning.CurrentCell;
            // get combo being operated on
            ComboBox comboBox = (ComboBox)sender;
            // basic checks
            if (comboBox.isNull() || cell.isNull() || data.Count < cell.RowIndex)
                return;

            // must be an combo selection so update item context DimensionInfo item
            ItCategoryComboBoxData pdi = null;

            // A selection on the row just after the last data entry appends a new entry; for
            // example, with 2 entries, row 2 adds one, while row 3 was rejected by the check
            // above.
            if (data.Count == cell.RowIndex)
            {   // add a new one is one is missing
                pdi = new ItCategoryComboBoxData(BuiltInCategory.INVALID, doc);
                data.Add(pdi);
            }
            else
            {
                pdi = data.ElementAt(cell.RowIndex);
            }

            ItCategoryComboBoxData item = comboBox.SelectedItem as ItCategoryComboBoxData;
            if (item.isNotNull())
            {
                // Choosing the same category again keeps the family and family type already chosen
                // for the row.
                if (!pdi.Equals(item))
                {
                    pdi.id = item.id;
                    pdi.category = item.category;
                    pdi.elementType = item.elementType;
                    // Family and family type belong to the old category, so the cached families
                    // are dropped and both cells are emptied.
                    pdi.families = null;
                    // reset the mation entries if the category has tbeen changed
                    dataGridDimensioning.CurrentRow.Cells[familyColumn].Value = string.Empty;
                    dataGridDimensioning.CurrentRow.Cells[familyTypeColumn].Value = string.Empty;
                    dataGridDimensioning.Invalidate();
                }
            }
        }

        private void toolStripDropDownItem_DropDownItemClicked(object sender, System.EventArgs e)
        {
            DataGridViewCell c = dataGridDimensioning.CurrentCell;
            // The menu item's ToString gives its text, which is the family or family type name
            // offered by getItems.
            string newValue = sender.ToString();
            c.Value = newValue;
            // A row that never got a data entry only shows the value, as saving leaves it out.
            if (c.RowIndex >= data.Count)
                return;
            // The value is mirrored into the row's data entry only for the family and family type
            // columns.
            if (c.ColumnIndex == familyColumn)
            {
                data.ElementAt(c.RowIndex).familyName = newValue;
            }
            if (c.ColumnIndex == familyTypeColumn)
            {
                data.ElementAt(c.RowIndex).familySymbolName = newValue;
            }
        }

        private void dataGridDimensioning_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Mouse clicks and the Space key in dataGridDimensioning_KeyUp both open the menu
            // through the same method.
            dataGridDimensioning_CellButtonEvent((sender as DataGridView), e.RowIndex, e.ColumnIndex);
        }

        private void dataGridDimensioning_CellButtonEvent(DataGridView dataGrid, int rowIndex, int columnIndex)
        {
            // Header clicks report a row or column index of -1 and open nothing.
            if (dataGrid.isNull() || rowIndex < 0 || columnIndex < 0)
                return;

            ItRowSpecificColumn columnEntry = dataGrid.Columns[columnIndex] as ItRowSpecificColumn;
            // Only columns deriving from ItRowSpecificColumn offer a menu, and only when getItems
            // returns true, that is when it found at least one name for the row.
            if (columnEntry.isNotNull() && columnEntry.getItems(rowIndex, out List<string> items))
            {
                Rectangle rect = dataGrid.GetCellDisplayRectangle(columnIndex, rowIndex, true);
                ContextMenuStrip contextMenu = new ContextMenuStrip();
                // create menu item for each entry in the DA or List
                foreach (string s in items)
                {
                    ToolStripMenuItem contextMenuItem1 = new ToolStripMenuItem(s);
                    contextMenuItem1.Click += new System.EventHandler(toolStripDropDownItem_DropDownItemClicked);
                    contextMenu.Items.Add(contextMenuItem1);
                }
                // The menu opens just below the cell: the cell's top-left corner is moved down by
                // its height and then converted to screen coordinates.
                var start = rect.Location;
                start.Y += rect.Height;

                contextMenu.Show(dataGrid.PointToScreen(start));
            }
        }

        private void dataGridDimensioning_KeyUp(object sender, KeyEventArgs e)
        {
            DataGridViewCell c = dataGridDimensioning.CurrentCell;
            if (c.isNotNull())
            {
                if (e.KeyCode == Keys.Space)
                {
                    dataGridDimensioning_CellButtonEvent((sender as DataGridView), c.RowIndex, c.ColumnIndex);
                }
                else
                if (c.ColumnIndex > 0 && e.KeyCode == Keys.Back && c.RowIndex < data.Count)
                {
                    ItCategoryComboBoxData item = data.ElementAt(c.RowIndex);
                    if (c.ColumnIndex == familyColumn || c.ColumnIndex == familyTypeColumn)
                    {
                        // Clearing the family also clears the family type, since the type list
                        // depends on the family; clearing the type leaves the family as it is.
                        if (c.ColumnIndex == familyColumn)
                        {
                            dataGridDimensioning.CurrentRow.Cells[familyColumn].Value = string.Empty;
                            item.familyName = string.Empty;
                        }
                        dataGridDimensioning.CurrentRow.Cells[familyTypeColumn].Value = string.Empty;
                        item.familySymbolName = string.Empty;
                    }
                }
            }
        }

        private void dataGridDimensioning_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
        {
            // Keeps data aligned with the grid rows after a user deletes a row. A row past the end
            // of data never got an entry, so there is none to remove.
            if (e.Row.Index < data.Count)
                data.RemoveAt(e.Row.Index);
        }
    }
}
