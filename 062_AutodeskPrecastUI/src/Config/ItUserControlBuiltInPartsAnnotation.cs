//System
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

// PCA
using Jalranix.ZALRERIO;
using ElementType = Autodesk.Revit.DB.ElementType;
using Jalranix.ZALRERIO.Config;
using Jalranix.ZALRERIO.UserInterface;

// Revit
using APIRevit = Autodesk.Revit;
using Autodesk.Revit.DB;

namespace Autodesk.Precast.UI.Config
{
	/// <summary>
	/// User Control for Building Common Parts configuration
	/// </summary>
   	public class ItUserControlBuiltInPartsAnnotation : UserControl
      {
      private readonly int familyColumn = 1;
      private readonly int familyTypeColumn = 2;
      private readonly int annotationFamilyColumn = 3;
      private readonly int annotationFamilyTypeColumn = 4;
      private Document doc = null;
      private ItCfgNode node = null;
      /// <summary>
      /// Never assigned, so it stays 0 and the category is always the first grid column. The
      /// ColumnIndex &gt; 0 test in the key handler relies on this.
      /// </summary>
      private readonly int categoryColumn;
      private List<Family> annotationFamilies = null;
      private List<ItCategoryComboBoxData> data = null;
      private ItDataGridCategoryColumn catCol = null;
      private ItDataGridAnnotationFamilyColumn annotFamCol = null;
      private System.ComponentModel.IContainer components = null;
      private System.Windows.Forms.DataGridView dataGridDescriptionObjects;

      /// <summary>
		/// constructor
		/// </summary>
      public ItUserControlBuiltInPartsAnnotation()
		{
			InitializeComponent();

         // This runs after InitializeComponent so the grid exists when its texts are localised.
         RalraNia.Localisation.Localise(this);
      }

      /// <summary>
      /// Initialize the dialog's contents
      /// </summary>
      /// <param name="doc">current document</param>
      /// <param name="node">node with element information</param>
		public void initDialog(Document doc, ItCfgNode node)
      {
         // Clearing the cache makes the annotation families load again from the new document.
         annotationFamilies = null;
         this.doc = doc;
         this.node = node;
         // With no node the grid gets no columns and no rows.
         if (node.isNull())
            return;

         // Populate Object Tree
         catCol = new ItDataGridCategoryColumn(dataGridDescriptionObjects, categoryColumn, this.doc);
         // Columns must be added in index order: category 0, family 1, family type 2, annotation
         // family 3, annotation family type 4. The column fields above address cells by these
         // positions.
         dataGridDescriptionObjects.Columns.Add(catCol);
         dataGridDescriptionObjects.Columns.Add(new ItDataGridFamilyColumn(dataGridDescriptionObjects, this.doc, categoryColumn));
         ItDataGridFamilyTypeColumn fsymboldlg = new ItDataGridFamilyTypeColumn(dataGridDescriptionObjects, this.doc, categoryColumn, familyColumn);
         dataGridDescriptionObjects.Columns.Add(fsymboldlg);
         annotFamCol = new ItDataGridAnnotationFamilyColumn(dataGridDescriptionObjects, this.doc, categoryColumn);
         dataGridDescriptionObjects.Columns.Add(annotFamCol);
         dataGridDescriptionObjects.Columns.Add(new ItDataGridAnnotationFamilyTypeColumn(dataGridDescriptionObjects, this.doc, categoryColumn, annotationFamilyColumn));

         // The data list runs parallel to the grid rows by index. Row N of the grid is described
         // by data[N], so every insert or removal here must be matched in the grid.
         data = new List<ItCategoryComboBoxData>();
         IList<ItCfgNode> descnodes = node.getNamedChildren(ItCategoryComboBoxData.entryDescriptionNode);
         if (descnodes.Any())
         {
            Categories docCategories = doc.Settings.Categories;
            List<Category> catList = docCategories.OfType<Category>().ToList();
            FilteredElementCollector typeCollector = new FilteredElementCollector(doc).OfClass(typeof(ElementType));
            IEnumerable<ElementType> ElemTypes = typeCollector.OfType<ElementType>();
            foreach (ItCfgNode desc in descnodes)
            {
               string category = desc[ItCategoryComboBoxData.categoryNode].value;
               ElementType et;
               ElementId catId;
               ItCategoryComboBoxData dat = ItCategoryComboBoxData.createCategoryDataForNode(catList, ElemTypes, desc, this.doc, out et, out catId);
               // A grid row and its data entry are only ever added together. A config entry whose
               // category or data cannot be resolved is dropped from both, which keeps the indices
               // aligned.
               if (dat.isNotNull() && catId.isNotNull())
               {
                  int rowId = dataGridDescriptionObjects.Rows.Add(new DataGridViewRow());
                  DataGridViewComboBoxCell ccb = new DataGridViewComboBoxCell();
                  ccb.DataSource = catCol.DataSource;
                  ccb.ValueMember = catCol.valueMember;
                  ccb.DisplayMember = catCol.displayMember;
                  ccb.Value = catId;
                  dataGridDescriptionObjects.Rows[rowId].Cells[categoryColumn] = ccb;
                  DataGridViewButtonCell bc = new DataGridViewButtonCell();
                  bc.Value = desc[ItCategoryComboBoxData.familyNode].value;
                  dataGridDescriptionObjects.Rows[rowId].Cells[familyColumn] = bc;
                  bc = new DataGridViewButtonCell();
                  bc.Value = desc[ItCategoryComboBoxData.familyTypeNode].value;
                  dataGridDescriptionObjects.Rows[rowId].Cells[familyTypeColumn] = bc;
                  bc = new DataGridViewButtonCell();
                  bc.Value = desc[ItCategoryComboBoxData.annotationFamily].value;
                  dataGridDescriptionObjects.Rows[rowId].Cells[annotationFamilyColumn] = bc;
                  bc = new DataGridViewButtonCell();
                  bc.Value = desc[ItCategoryComboBoxData.annotationFamilyType].value;
                  dataGridDescriptionObjects.Rows[rowId].Cells[annotationFamilyTypeColumn] = bc;
                  data.Add(dat);
               }
            }
         }
         else
         {
            // Add an empty entry by default
            ItCategoryComboBoxData dat = new ItCategoryComboBoxData(BuiltInCategory.INVALID, this.doc);
            // No grid row is added for this entry. It pairs with row 0, the grid's new row, so the
            // first category chosen there fills this entry rather than appending another.
            data.Add(dat);
         }

         // Columns are only the ones added above and are never generated from a data source.
         dataGridDescriptionObjects.AutoGenerateColumns = false;
      }

      /// <summary>
      /// Extract the data from the dialog
      /// </summary>
      public void getDataFromDlg()
      {
         // Every existing entry is removed first and the list is rebuilt from the grid. Rows that
         // are skipped below are therefore dropped from the configuration.
         node.removeChildren(ItCategoryComboBoxData.entryDescriptionNode);
         node.panelName = "panelBuiltInPartsAnnotation";

         foreach (DataGridViewRow row in dataGridDescriptionObjects.Rows)
         {
            // The new row holds no user data and has no entry of its own.
            if (row.IsNewRow)
               continue;

            // A row with no matching data entry is not saved.
            ItCategoryComboBoxData dat = (row.Index < data.Count) ? data.ElementAt(row.Index) : null;
            if (dat.isNull())
               continue;

            ItCfgNode newnode = node.appendChild(ItCategoryComboBoxData.entryDescriptionNode);
            newnode.hideThisAndChildren = true;

            ItCfgNode catnode = newnode.appendChild(ItCategoryComboBoxData.categoryNode);
            catnode.hideThisAndChildren = true;
            APIRevit.DB.Category rvtcat = dat.category;
            ElementType elementType = dat.elementType;
            // The category name is used when there is a category. Otherwise the element type's
            // .NET class name is used, and failing both, the localised "error" text.
            catnode.value = !rvtcat.isNull() ? rvtcat.Name : !elementType.isNull() ? elementType.GetType().Name : RalraNia.Localisation.Localise("error");

            ItCfgNode fnode = newnode.appendChild(ItCategoryComboBoxData.familyNode);
            fnode.hideThisAndChildren = true;
            // An empty cell is saved as an empty string rather than null.
            fnode.value = row.Cells[familyColumn].Value.isNotNull() ? row.Cells[familyColumn].Value.ToString() : string.Empty;

            ItCfgNode ftnode = newnode.appendChild(ItCategoryComboBoxData.familyTypeNode);
            ftnode.hideThisAndChildren = true;
            ftnode.value = row.Cells[familyTypeColumn].Value.isNotNull() ? row.Cells[familyTypeColumn].Value.ToString() : string.Empty;

            ItCfgNode afnode = newnode.appendChild(ItCategoryComboBoxData.annotationFamily);
            afnode.hideThisAndChildren = true;
            afnode.value = row.Cells[annotationFamilyColumn].Value.isNotNull() ? row.Cells[annotationFamilyColumn].Value.ToString() : string.Empty;

            ItCfgNode aftnode = newnode.appendChild(ItCategoryComboBoxData.annotationFamilyType);
            aftnode.hideThisAndChildren = true;
            aftnode.value = row.Cells[annotationFamilyTypeColumn].Value.isNotNull() ? row.Cells[annotationFamilyTypeColumn].Value.ToString() : string.Empty;
         }
      }

      /// <summary>
      /// Error handler
      /// </summary>
      /// <param name="sender">caller</param>
      /// <param name="e">arguments containing the error</param>
      private void dataGridDescriptionObjects_DataError(object sender, DataGridViewDataErrorEventArgs e)
      {
         // Error actually corresponds to the combox, but I dont know how to retrieve the combo box that caused it - Cant use name as that will be blank when error is raised
         // Let Windows handle exception
         ItDebug.assert(false, e.Exception?.ToString() + " context:" + e.Context.ToString());
      }

      /// <summary>
      /// This event is raised by the dropdown cell when the caller wants to display its contents.
      /// </summary>
      /// <param name="sender">dropdown cell which is the caller</param>
      /// <param name="e">event arguments containing the row and column within the grid</param>
      private void dataGridDescriptionObjects_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
      { 
         dataGridDescriptionObjects_CellButtonEvent(sender as DataGridView, e.RowIndex, e.ColumnIndex);
      }

      private void dataGridDescriptionObjects_CellButtonEvent(DataGridView dataGrid, int rowIndex, int columnIndex)
      {
         if (dataGrid.isNull() || (rowIndex < 0) || (columnIndex < 0))
            return;

         // Annotation families are collected once, on the first click in the annotation family
         // column, and reused until initDialog resets the cache.
         if (columnIndex == annotationFamilyColumn &&  annotationFamilies.isNull())
         {
            annotationFamilies = new List<Family>();
            foreach (BuiltInCategory biC in ItAnnotationCategoriesList.annotationCategoriesList)
            {
               Category pca = biC.getCategory(doc);
               // Annotation categories the document does not have yield no families and are
               // skipped.
               List<Family> ifamilies = pca.isNotNull() ? pca.families(doc) : null;
               if (!ifamilies.none())
                  annotationFamilies.AddRange(ifamilies);
            }
            // Pass the information for the items in this column to the object containing the data.
            annotFamCol.annotationFamilies = annotationFamilies;
         }

         // If the left mouse click event happens for a cell that has an associated drop down list,
         // get a drop down list, and display it for the user to choose.
         ItRowSpecificColumn dataGridCol = dataGrid.Columns[columnIndex] as ItRowSpecificColumn;
         List<string> dropDownItems;
         // getItems returns false when there are no items, so no empty menu is shown.
         if (dataGridCol.isNotNull() && dataGridCol.getItems(rowIndex, out dropDownItems))
         {
            System.Drawing.Rectangle rect = dataGrid.GetCellDisplayRectangle(columnIndex, rowIndex, true);
            ContextMenuStrip dropDown = new ContextMenuStrip();
            foreach (string item in dropDownItems)
            {
               ToolStripMenuItem menuItem = new ToolStripMenuItem(item);
               menuItem.Click += toolStripDropDownItem_DropDownItemClicked;
               dropDown.Items.Add(menuItem);
            }
            System.Drawing.Point location = rect.Location;
            // The menu opens just below the cell rather than over it.
            location.Y += rect.Height;
            dropDown.Show(dataGrid.PointToScreen(location));
         }
      }

      /// <summary>
      /// Dropdown menu handler for button event
      /// </summary>
      /// <param name="sender">caller which contains the value selected</param>
      /// <param name="e">contains information related to the event</param>
      private void toolStripDropDownItem_DropDownItemClicked(object sender, EventArgs e)
      {
         // A drop down list item has been selected by the user, retrieve it.
         DataGridViewCell currentCell = dataGridDescriptionObjects.CurrentCell;
         // For a menu item this is its text, the name the user picked.
         string value = sender.ToString();
         // The menu writes into the current cell, so the cell that opened it must still be
         // current.
         currentCell.Value = value;
         if (currentCell.ColumnIndex == familyColumn)
         {
            ItCategoryComboBoxData dat = data.ElementAt(currentCell.RowIndex);
            dat.familyName = value;
         }
         if (currentCell.ColumnIndex == familyTypeColumn)
         {
            ItCategoryComboBoxData dat = data.ElementAt(currentCell.RowIndex);
            dat.familySymbolName = value;
         }
         if (currentCell.ColumnIndex == annotationFamilyColumn)
         {
            // The new row may not yet be backed by data, so one entry is appended for it.
            if (data.Count == currentCell.RowIndex)
               data.Add(new ItCategoryComboBoxData(BuiltInCategory.INVALID, doc));
            ItCategoryComboBoxData dat = data.ElementAt(currentCell.RowIndex);
            dat.annotationFamilyName = value;
         }
         if (currentCell.ColumnIndex == annotationFamilyTypeColumn)
         {
            ItCategoryComboBoxData dat = data.ElementAt(currentCell.RowIndex);
            dat.annotationFamilyTypeName = value;
         }
      }

      /// <summary>
      /// Create an Editing control when adding a new row
      /// </summary>
      /// <param name="sender">caller</param>
      /// <param name="e">contains information related to the event</param>
      private void dataGridDescriptionObjects_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
      {
         if (e.Control.GetType() == typeof(DataGridViewComboBoxEditingControl))
         {
            ComboBox cbox = e.Control as ComboBox;

            if (cbox.isNotNull())
            {
               // Remove any old event handler
               cbox.SelectionChangeCommitted -= new EventHandler(comboBoxCell_SelectionChangeCommitted);

               // Attach the handler when the selection has completed.
               cbox.SelectionChangeCommitted += new EventHandler(comboBoxCell_SelectionChangeCommitted);
               // Widening the category column's drop-down lets the longest entry show in full.
               catCol.DropDownWidth = cbox.adjustComboDropDownWidth();
            }
         }
      }

      /// <summary>
      /// Update the options available when a user selects a new item
      /// </summary>
      /// <param name="sender">caller that will contain the item selected</param>
      /// <param name="e">contains information related to the event</param>
      private void comboBoxCell_SelectionChangeCommitted(object sender, EventArgs e)
      {
         DataGridViewCell currentCell = dataGridDescriptionObjects.CurrentCell;
         ComboBox cb = sender as ComboBox;
         // A row index beyond data.Count would leave a gap in the parallel list, so nothing is
         // recorded for it.
         if (cb.isNull() || currentCell.isNull() || (data.Count < currentCell.RowIndex))
            return;

         ItCategoryComboBoxData dat = null;
         // A row index equal to data.Count is a row not yet backed by data, so one entry is
         // appended for it.
         if (data.Count == currentCell.RowIndex)
         {
            dat = new ItCategoryComboBoxData(BuiltInCategory.INVALID, doc);
            data.Add(dat);
         }
         else
         {
            dat = data.ElementAt(currentCell.RowIndex);
         }

         ItCategoryComboBoxData item = cb.SelectedItem as ItCategoryComboBoxData;
         // Choosing the category the row already has leaves its family and annotation choices
         // untouched.
         if (item.isNotNull() && (!dat.Equals(item)))
         {
            dat.id = item.id;
            dat.category = item.category;
            dat.elementType = item.elementType;

            // Clear cells containing family data
            dat.annotationFamilyName = string.Empty;
            dat.annotationFamilyTypeName = string.Empty;
            dat.families = null;

            // Display changes
            dataGridDescriptionObjects.CurrentRow.Cells[familyColumn].Value = string.Empty;
            dataGridDescriptionObjects.CurrentRow.Cells[familyTypeColumn].Value = string.Empty;
            dataGridDescriptionObjects.CurrentRow.Cells[annotationFamilyColumn].Value = string.Empty;
            // annotationFamilyColumn + 1 is the annotation family type column, index 4.
            dataGridDescriptionObjects.CurrentRow.Cells[annotationFamilyColumn + 1].Value = string.Empty;

            // Update Display
            dataGridDescriptionObjects.Invalidate();
         }
      }

      /// <summary>
      /// Note in this case the drop down box is cleared not deleted
      /// </summary>
      /// <param name="sender">caller</param>
      /// <param name="e">contains information related to the event</param>       
      private void dataGridDescriptionObjects_KeyUp(object sender, KeyEventArgs e)
      {
         // The editing control corresponding to the current cell is very transient and may have been destroyed so as an alterative.
         // The handler listens in to the keyboard events
         DataGridViewCell currentCell = dataGridDescriptionObjects.CurrentCell;

         if (currentCell.isNotNull())
         {
            // Space opens the same drop-down as a mouse click, for keyboard use.
            if (e.KeyCode == Keys.Space)
            {
               dataGridDescriptionObjects_CellButtonEvent(sender as DataGridView, currentCell.RowIndex, currentCell.ColumnIndex);
            }
            // If the key is a backspace key and it is not the category column , then clear the contents of the cell.
            // Mainly impacts cells containing family combo lists.
            if ((currentCell.ColumnIndex > 0) && (e.KeyCode == Keys.Back))
            {
               // Clear any combo boxes values which are lists of families or types
               ItCategoryComboBoxData dat = data.ElementAt(currentCell.RowIndex);
               // Clearing the family also clears its type, because a type belongs to a family.
               // Clearing only the type keeps the family.
               if ((currentCell.ColumnIndex == familyColumn) || (currentCell.ColumnIndex == familyTypeColumn))
               {
                  if (currentCell.ColumnIndex == familyColumn)
                  {
                     dataGridDescriptionObjects.CurrentRow.Cells[familyColumn].Value = string.Empty;
                     dat.familyName = string.Empty;
                  }
                  dataGridDescriptionObjects.CurrentRow.Cells[familyTypeColumn].Value = string.Empty;
                  dat.familySymbolName = string.Empty;
               }
               // Clear any combo boxes values which are lists of families or types
               if ((currentCell.ColumnIndex == annotationFamilyColumn) || (currentCell.ColumnIndex == annotationFamilyTypeColumn))
               {
                  // Clearing the annotation family also clears the annotation type, in the same
                  // way as for the family.
                  if (currentCell.ColumnIndex == annotationFamilyColumn)
                  {
                     dataGridDescriptionObjects.CurrentRow.Cells[annotationFamilyColumn].Value = string.Empty;
                     dat.annotationFamilyName = string.Empty;
                  }
                  dataGridDescriptionObjects.CurrentRow.Cells[annotationFamilyTypeColumn].Value = string.Empty;
                  dat.annotationFamilyTypeName = string.Empty;
               }
            }
         }
      }

     /// <summary>
     /// Clear corresponding data - deleting a row causes issues in hor the list is created
     /// </summary>
     /// <param name="sender">caller</param>
     /// <param name="e">event arguments containing the row being deleted</param>
     private void dataGridDescriptionObjects_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
     {
        // Removing the entry at the same index keeps data aligned with the grid rows. Without it,
        // every row below the deleted one would read and save the wrong entry.
        data.RemoveAt(e.Row.Index);
     }
     /// <summary>
     /// Clean up any resources being used.
     /// </summary>
     /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
     protected override void Dispose(bool disposing)
      {
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      #region Component Designer generated code

      /// <summary>
      /// Required method for Designer support - do not modify
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         this.dataGridDescriptionObjects = new System.Windows.Forms.DataGridView();
         ((System.ComponentModel.ISupportInitialize)(this.dataGridDescriptionObjects)).BeginInit();
         this.SuspendLayout();
         // 
         // dataGridDescriptionObjects
         // 
         this.dataGridDescriptionObjects.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
         this.dataGridDescriptionObjects.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
         this.dataGridDescriptionObjects.Dock = System.Windows.Forms.DockStyle.Fill;
         this.dataGridDescriptionObjects.Location = new System.Drawing.Point(0, 0);
         this.dataGridDescriptionObjects.Margin = new System.Windows.Forms.Padding(0);
         this.dataGridDescriptionObjects.Name = "dataGridDescriptionObjects";
         this.dataGridDescriptionObjects.Size = new System.Drawing.Size(825, 550);
         this.dataGridDescriptionObjects.TabIndex = 1;
         this.dataGridDescriptionObjects.CellMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridDescriptionObjects_CellMouseClick);
         this.dataGridDescriptionObjects.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dataGridDescriptionObjects_DataError);
         this.dataGridDescriptionObjects.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dataGridDescriptionObjects_EditingControlShowing);
         this.dataGridDescriptionObjects.UserDeletingRow += new System.Windows.Forms.DataGridViewRowCancelEventHandler(this.dataGridDescriptionObjects_UserDeletingRow);
         this.dataGridDescriptionObjects.KeyUp += new System.Windows.Forms.KeyEventHandler(this.dataGridDescriptionObjects_KeyUp);
         // 
         // ItUserControlBuiltInPartsAnnotation
         // 
         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.Controls.Add(this.dataGridDescriptionObjects);
         this.Name = "ItUserControlBuiltInPartsAnnotation";
         this.Size = new System.Drawing.Size(825, 550);
         ((System.ComponentModel.ISupportInitialize)(this.dataGridDescriptionObjects)).EndInit();
         this.ResumeLayout(false);

      }

      #endregion
   }

   /// <summary>
   /// Class that handle the data for the combobox entry - not strictly required - could use existing care code.
   /// </summary>
   public class ItDataGridAnnotationFamilyColumn : ItRowSpecificColumn
   {
      /// <summary>
      /// Constructor
      /// </summary>
      /// <param name="view">grid view in which this will be displayed</param>
      /// <param name="doc">doc</param>
      /// <param name="categoryColumnIndex">column containing the category</param>
      public ItDataGridAnnotationFamilyColumn(DataGridView view, Document doc, int categoryColumnIndex) : base(view, doc, categoryColumnIndex)
      {
         HeaderText = RalraNia.Localisation.Localise("columnAnnotationFamily");
         DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
      }

      /// <summary>
      /// List of annotation families for these items
      /// </summary>
      public List<Family> annotationFamilies;

      /// <summary>
      /// Override the callback to get the annotation families
      /// </summary>
      /// <param name="row">the row this item will be displayed in</param>
      /// <param name="items">a list of strings to show in the dropdown box.</param>
      /// <returns>true if successful</returns>
      public override bool getItems(int row, out List<string> items)
      {
         items = new List<string>();
         List<string> itemsnames = new List<string>();

         // A null or empty list gives no items, and getItems returns false.
         if (!annotationFamilies.none())
         {
            foreach (Family item in annotationFamilies)
            {
               itemsnames.Add(item.Name);
            }
            // remove dups - e.g. when we have 2D or 3D families
            items = itemsnames.Distinct().ToList();
         }

         return !items.none();
      }
   }
}
