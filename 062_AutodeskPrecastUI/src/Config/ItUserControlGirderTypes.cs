/*
 * Edits the list of girder types stored under a configuration node as a three-column grid of
 * girder height, family name and family type. initDialog builds the columns and fills one row per
 * girder entry of the node. getDataFromDlg later replaces that node's children with one entry per
 * grid row, so initDialog must run first, and both work on the node it stored. The family column
 * offers the distinct family names of the generic model category, and the type column holds button
 * cells. Clicking or pressing Space on a cell whose column supplies row items opens a menu, and
 * the chosen item is written back into the current cell.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using RalraNia;

using Autodesk.Revit.DB;

using Jalranix.ZALRERIO;
using Jalranix.ZALRERIO.Config;
using Jalranix.ZALRERIO.UserInterface;

namespace Autodesk.Precast.UI.Config
{
	public partial class ItUserControlGirderTypes : ValidatableUserControl
	{
		private Document doc;
		private ItCfgNode node;
		private BuiltInCategory builtInCat;

		/// <summary>
		/// These indices match the order in which initDialog adds the columns (height, family,
		/// type). Changing one order without the other mixes up the cells that are read and
		/// written.
		/// </summary>
		private readonly int girderHeightColumn = 0;
		private readonly int familyColumn = 1;
		private readonly int familyTypeColumn = 2;

		private ItDataGridGirderFamilyColumn famColumn;

		public ItUserControlGirderTypes(Document doc)
		{
			InitializeComponent();
			RalraNia.Localisation.Localise(this);
			this.doc = doc;
			// The category is fixed here, and both initDialog and the family column build their
			// lists from it.
			this.builtInCat = BuiltInCategory.OST_GenericModel;

			RegisterValidatingEvent();
		}
		public void initDialog(Document doc, ItCfgNode node)
		{
			this.doc = doc;
			this.node = node;

			Category cat = this.builtInCat.getCategory(doc: this.doc);

			// Without a node, or when the category is absent from the document, no columns or rows
			// are added and the grid stays empty.
			if (node.isNull() || cat.isNull()) { return; }

			DataGridViewTextBoxColumn gridviewHeader = new DataGridViewTextBoxColumn()
			{
				HeaderText = Localisation.Localise("girderHeight")
			};

			// The validator has no text box of its own. It checks the height cells as lengths and
			// rejects values below 0.
			UiValidator validator = new UiValidator(
				() => SpecTypeId.Length, textBox: null, doc: this.doc
			);
			validator.AddDoubleValidityCheck(ItBaseExtensions.Ge, 0.0, UiValidator.msgMustBeGreaterThenOrEqual);

			this.girderTypesGridView.Columns.Add(gridviewHeader);
			this.RegisterGridViewColumnToValidator(gridviewHeader, validator);

			DataGridViewColumn fam = this.famColumn = new ItDataGridGirderFamilyColumn(this.girderTypesGridView,
				this.builtInCat, doc: this.doc) { HeaderText = Localisation.Localise("familyname") };
			this.girderTypesGridView.Columns.Add(fam);

			// The type column receives the family column's index (1), which ties it to the family
			// cell of the same row.
			ItDataGridFamilyTypeColumn famType = new ItDataGridFamilyTypeColumn(this.girderTypesGridView,
				document: this.doc, cat: cat,
				famTypeColumnIdx: this.familyColumn,
				fOnlyLineFamilies: true,
				prodMain: ProductType.Girder, prodSub: FamilyGroup.Concrete);
			this.girderTypesGridView.Columns.Add(famType);

			IList<ItCfgNode> girderTypes = node.getNamedChildren(ItConfig._NodeEntryGirder);
			if (girderTypes.Any())
			{
				foreach (ItCfgNode girderType in girderTypes)
				{
					// Each girder child becomes one row. Its default cells are replaced with new
					// cells of the needed kind before their values are set.
					int heightIdx = girderTypesGridView.Rows.Add(new DataGridViewRow());
					DataGridViewComboBoxCell famCell = new DataGridViewComboBoxCell();
					// Each family cell shares the column's list of names. A stored family name
					// that is not in that list makes the grid raise its DataError event.
					famCell.DataSource = this.famColumn.DataSource;
					famCell.Value = girderType[ItConfig._NodeEntryGirderFamily].value;

					girderTypesGridView.Rows[heightIdx].Cells[this.familyColumn] = famCell;

					DataGridViewButtonCell typeCell = new DataGridViewButtonCell();
					typeCell.Value = girderType[ItConfig._NodeEntryGirderFamilyType].value;
					girderTypesGridView.Rows[heightIdx].Cells[this.familyTypeColumn] = typeCell;

					DataGridViewTextBoxCell heightCell = new DataGridViewTextBoxCell();
					// The stored double is turned into a display string for the Length spec, and
					// getDataFromDlg parses it back.
					heightCell.Value = doc.doubleToDisplayUnitString(girderType[ItConfig._NodeEntryGirderHeight].valueAsDouble,
						SpecTypeId.Length);
					girderTypesGridView.Rows[heightIdx].Cells[this.girderHeightColumn] = heightCell;
				}
			}

			girderTypesGridView.AutoGenerateColumns = false;
		}

		#region GridView
		/// <summary>
		/// Shows a menu just below the cell when its column is an ItRowSpecificColumn that returns
		/// items for that row. Header clicks (negative indices), other columns and rows without
		/// items do nothing.
		/// </summary>
		private void dataGridDescriptionObjects_CellButtonEvent(DataGridView dataGrid, int rowIndex, int columnIndex)
		{
			if (dataGrid.isNull() || rowIndex < 0 || columnIndex < 0) { return; }

			ItRowSpecificColumn col = dataGrid.Columns[columnIndex] as ItRowSpecificColumn;
			if (col.isNotNull() && col.getItems(rowIndex, out List<string> items))
			{
				System.Drawing.Rectangle cellDisplayRectangle = dataGrid.GetCellDisplayRectangle(columnIndex, rowIndex, true);
				ContextMenuStrip menu = new ContextMenuStrip();
				foreach (string item in items)
				{
					ToolStripMenuItem toolItem = new ToolStripMenuItem(item);
					toolItem.Click += this.toolStripDropDownItem_DropDownItemClicked;
					menu.Items.Add(toolItem);
				}

				System.Drawing.Point location = cellDisplayRectangle.Location;
				// Adding the cell height moves the menu under the cell so that it does not cover
				// the cell.
				location.Y += cellDisplayRectangle.Height;
				menu.Show(dataGrid.PointToScreen(location));
			}
		}
		private void GirderTypesGridView_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
		{
			this.dataGridDescriptionObjects_CellButtonEvent(sender as DataGridView, e.RowIndex, e.ColumnIndex);
		}
		/// <summary>
		/// Only combo-box editors are handled. Their drop-down width is written to the family
		/// column, which is the grid's only combo-box column.
		/// </summary>
		private void dataGridDescriptionObjects_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
		{
			if (e.Control.GetType() == typeof(DataGridViewComboBoxEditingControl))
			{
				ComboBox dataGridViewItemTypesComboBox = e.Control as ComboBox;

				if (dataGridViewItemTypesComboBox.isNotNull())
				{
					this.famColumn.DropDownWidth = dataGridViewItemTypesComboBox.adjustComboDropDownWidth();
				}
			}
		}
		/// <summary>
		/// The menu item's ToString gives its text, which becomes the value of whatever cell is
		/// current when the item is clicked.
		/// </summary>
		private void toolStripDropDownItem_DropDownItemClicked(object sender, EventArgs e)
		{
			DataGridViewCell currCell = this.girderTypesGridView.CurrentCell;
			string item = sender.ToString();

			currCell.Value = item;
		}
		#endregion
		/// <summary>
		/// Rebuilds the node from scratch, so removing the old children makes rows deleted in the
		/// grid vanish from the configuration. Each non-new row gives one girder entry with hidden
		/// family, type and height children. Null cells become an empty string or a height of 0.0.
		/// </summary>
		public void getDataFromDlg()
		{
			if (this.node.isNull()) { return; }
			this.node.removeChildren();

			this.node.panelName = ItConfig._PanelGirderTypes;

			foreach (DataGridViewRow row in this.girderTypesGridView.Rows)
			{
				if (row.IsNewRow) continue;

				ItCfgNode girderType = this.node.appendChild(ItConfig._NodeEntryGirder);
				girderType.hideThisAndChildren = true;
				{
					ItCfgNode nType = girderType.appendChild(ItConfig._NodeEntryGirderFamily);
					nType.hideThisAndChildren = true;
					string val = row.Cells[this.familyColumn].Value.isNotNull() ?
						row.Cells[this.familyColumn].Value.ToString() : string.Empty;
					// A family name shown with the loaded marker appended is stored without the
					// marker, so the saved value is just the name.
					string marker = ItConstants.LoadedCategoryOrFamilyMarker;
					if (val.EndsWith(marker))
					{
						val = val.Remove(val.Length - marker.Length);
					}
					nType.value = val;
				}
				{
					ItCfgNode nType = girderType.appendChild(ItConfig._NodeEntryGirderFamilyType);
					nType.hideThisAndChildren = true;
					nType.value = row.Cells[this.familyTypeColumn].Value.isNotNull() ?
						row.Cells[this.familyTypeColumn].Value.ToString() : string.Empty;
				}
				{
					ItCfgNode nType = girderType.appendChild(ItConfig._NodeEntryGirderHeight);
					nType.hideThisAndChildren = true;
					// The height text is parsed from display units back to a double, which
					// reverses the conversion done in initDialog.
					nType.valueAsDouble = row.Cells[this.girderHeightColumn].Value.isNotNull() ?
						doc.displayUnitStringToDouble(row.Cells[this.girderHeightColumn].Value.ToString(), SpecTypeId.Length) : 0.0;
				}
			}
		}

		/// <summary>
		/// Space opens the same menu that a mouse click opens on the current cell. Insert adds an
		/// empty row at the current row's index, which pushes that row down.
		/// </summary>
		private void girderTypesGridView_KeyUp(object sender, KeyEventArgs e)
		{
			DataGridViewCell currCell = this.girderTypesGridView.CurrentCell;

			if (currCell.isNotNull())
			{
				if (e.KeyCode == Keys.Space)
				{
					dataGridDescriptionObjects_CellButtonEvent(
						sender as DataGridView, currCell.RowIndex, currCell.ColumnIndex);
				}

				if (e.KeyCode == Keys.Insert)
				{
					girderTypesGridView.Rows.Insert(currCell.RowIndex, new DataGridViewRow());
				}
			}
		}

		/// <summary>
		/// Having any handler here stops the grid from showing its default error dialog, for
		/// example for a family value that is not in the combo list.
		/// </summary>
		private void girderTypesGridView_DataError(object sender, DataGridViewDataErrorEventArgs e)
		{
		}
	}
	/// <summary>
	/// Combo column that lists the distinct, sorted family names of a category. It leaves out the
	/// family whose name exactly equals the localised filenameIdentFamily text.
	/// </summary>
	public class ItDataGridGirderFamilyColumn : DataGridViewComboBoxColumn
	{
		private readonly Document doc;

		public ItDataGridGirderFamilyColumn(DataGridView view, BuiltInCategory builtInCat, Document doc)
		{
			this.doc = doc;

			List<string> items = new List<string>();

			Category cat = builtInCat.getCategory(doc);

			if (cat.isNotNull())
			{
				var values = cat.families(doc).Select((fam) => fam.Name).Distinct().ToList();

				items.AddRange(values);
				string identFamName = Localisation.Localise("filenameIdentFamily");
				items.RemoveAll((item) => string.Compare(item, identFamName) == 0);
				items.Sort();
			}
			// When no names are found, DataSource is left unset, so the cells that copy it in
			// initDialog get none either.
			if (items.any()) DataSource = items;

			this.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
		}
	}
}
