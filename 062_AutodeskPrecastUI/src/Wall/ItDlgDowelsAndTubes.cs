/*
 * Shows a dialog that lists each distinct thickness of the given assemblies as a grid row, where
 * the user picks a top and a bottom family and family type per thickness, plus a layout rule
 * (fixed number or maximum distance) and an edge distance. On Load the rows are built and earlier
 * choices are restored from the "DowelsAndTubes" dictionary of the mru object. Choosing a family
 * in a combo makes getFamilyTypes refill the type cell next to it. The OK click writes the choices
 * back and saves them, and getData turns the controls into an ItDowelsAndTubesSettings keyed by
 * width. getData relies on Load having run, because Load is what sets grpRules.Tag through the
 * radio button handler.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Jalranix.ZALRERIO;
using Jalranix.ZALRERIO.FileIO;
using Jalranix.ZALRERIO.PrecastWall.DowelsAndTubes;
using RalraNia;
using Autodesk.Precast.UI.General;
using Autodesk.Revit.DB;

namespace Autodesk.Precast.UI.Wall;

public class ItDlgDowelsAndTubes : System.Windows.Forms.Form
{
	/// <summary>
	/// Used for unit strings, unit conversion and family type lookup; only the two-argument
	/// constructor sets it, and Load needs it.
	/// </summary>
	private readonly Document doc;

	/// <summary>
	/// The only source of grid rows, read through getElementWidths.
	/// </summary>
	private readonly IEnumerable<AssemblyInstance> mAssemblies;

	/// <summary>
	/// Deferred query over mAssemblies, enumerated once by fillingUpGrid; each distinct value
	/// becomes one row.
	/// </summary>
	private IEnumerable<double> widths;

	private ItRecentlyUsed mru;

	/// <summary>
	/// Keys in the stored dictionary; 27 to 39 are plain keys, 41 to 47 are prefixes that are
	/// completed with width.toStringCfg() so each thickness keeps its own choice.
	/// </summary>
	private const string mruCreateTopParts = "CreateTopParts";

	private const string mruCreateBottomParts = "CreateBottomParts";

	private const string mruKeyName = "DowelsAndTubes";

	private const string mruEdgeDistance = "EdgeDistance";

	private const string mruLayoutRule = "ZalrerioLayoutRule";

	private const string mruFixedNumberValue = "FixedNumberValue";

	private const string mruMaxDistanceValue = "MaxDistanceValue";

	/// <summary>
	/// The m prefix here is used exactly like the mru keys; a width w gives the key
	/// "Top.Family.Width" followed by w.toStringCfg().
	/// </summary>
	private const string mTopFamilyWidth = "Top.Family.Width";

	private const string mBottomFamilyWidth = "Bottom.Family.Width";

	private const string mruTopFamilyTypeWidth = "Top.FamilyType.Width";

	private const string mruBottomFamilyTypeWidth = "Bottom.FamilyType.Width";

	/// <summary>
	/// Static, so it is shared by every instance; each construction clears and replaces it, and
	/// getFamilyTypes passes it to GetFamilyTypes.
	/// </summary>
	private static List<RevitFamily> m_FamiliesList = new List<RevitFamily>();

	/// <summary>
	/// These indices must match the column order in InitializeComponent; getFamilyTypes also relies
	/// on each type column sitting at its family column plus one (2→3, 4→5).
	/// </summary>
	private const int INDEXCOLCHECK = 0;

	private const int INDEXCOLWIDTH = 1;

	private const int INDEXCOLTOPFAMILY = 2;

	private const int INDEXCOLTOPFAMILYTYPE = 3;

	private const int INDEXCOLBOTTOMFAMILY = 4;

	private const int INDEXCOLBOTTOMFAMILYTYPE = 5;

	private System.ComponentModel.IContainer components;

	private DataGridView gridFamilies;

	private CheckBox chkCreateTop;

	private CheckBox chkCreateBottom;

	private GroupBox grpRules;

	private RadioButton rbRuleNumber;

	private RadioButton rbRuleMaxDistance;

	private Label lblUnitMaxDistance;

	private TextBox txtMaxDistance;

	private TextBox txtNumber;

	private Button cmdOk;

	private Button cmdCancel;

	private Label lblUnitEdgeDistance;

	private Label lblEdgeDistanceDowelsTubes;

	private TextBox txtEdgeDistance;

	private DataGridViewCheckBoxColumn colCheck;

	private DataGridViewTextBoxColumn colElementWidth;

	private DataGridViewComboBoxColumn colTopFamily;

	private DataGridViewComboBoxColumn colTopFamilyType;

	private DataGridViewComboBoxColumn colBottomFamily;

	private DataGridViewComboBoxColumn colBottomFamilyType;

	/// <summary>
	/// Localised once when the type is first used and copied into the headers on every Load.
	/// </summary>
	private static readonly string _lclColBottomFamily = Localisation.Localise("colBottomFamily.HeaderText");

	private static readonly string _lclColBottomFamilyType = Localisation.Localise("colBottomFamilyType.HeaderText");

	private static readonly string _lclColElementWidth = Localisation.Localise("colElementWidth.HeaderText");

	private static readonly string _lclColTopFamily = Localisation.Localise("colTopFamily.HeaderText");

	private static readonly string _lclColTopFamilyType = Localisation.Localise("colTopFamilyType.HeaderText");

	/// <summary>
	/// Designer path; leaves doc and mAssemblies unset, so Load can only work through the other
	/// constructor.
	/// </summary>
	public ItDlgDowelsAndTubes()
	{
		InitializeComponent();
		Localisation.Localise(this);
		m_FamiliesList.Clear();
		// The family list is rebuilt from the cast-elements family path every time a dialog is
		// created.
		m_FamiliesList = RevitFamilies.SynchroniseContent(FamiliesProvider.GetFamiliesPath(FamilyGroup.CastElements));
	}

	public ItDlgDowelsAndTubes(Document document, IEnumerable<AssemblyInstance> assemblies)
		: this()
	{
		doc = document;
		mAssemblies = assemblies;
	}

	/// <summary>
	/// Order matters: the radio Tags must be set before showMruDataInDialog checks a radio button,
	/// and widths and mru must exist before the rows are built and filled.
	/// </summary>
	private void ItDlgDowelsAndTubes_Load(object sender, EventArgs e)
	{
		colBottomFamily.HeaderText = _lclColBottomFamily;
		colBottomFamilyType.HeaderText = _lclColBottomFamilyType;
		colElementWidth.HeaderText = _lclColElementWidth;
		colTopFamily.HeaderText = _lclColTopFamily;
		colTopFamilyType.HeaderText = _lclColTopFamilyType;
		// Cleared so that only stored values appear; a key that is missing or unreadable leaves
		// its box empty.
		txtEdgeDistance.Text = txtMaxDistance.Text = txtNumber.Text = string.Empty;
		rbRuleMaxDistance.Tag = ZalrerioLayoutRule.MaxDistance;
		rbRuleNumber.Tag = ZalrerioLayoutRule.Number;
		string unitString = doc.getUnitString(SpecTypeId.Length);
		lblUnitMaxDistance.Text = unitString;
		lblUnitEdgeDistance.Text = unitString;
		// The localised header holds "$$" as a placeholder for the length unit.
		colElementWidth.HeaderText = colElementWidth.HeaderText.Replace("$$", unitString);
		widths = getElementWidths();
		mru = ItRecentlyUsed.getRecentlyUsedData();
		fillingUpGrid();
		showMruDataInDialog();
	}

	/// <summary>
	/// Adds one row per distinct width, replacing each default cell with a typed cell: an unchecked
	/// box, the width in display units, family combos filled with the wall rebar family names, and
	/// empty type combos that getFamilyTypes fills later.
	/// </summary>
	private void fillingUpGrid()
	{
		foreach (double width in widths)
		{
			int index = gridFamilies.Rows.Add(new DataGridViewRow());
			DataGridViewCheckBoxCell cellCheck = new DataGridViewCheckBoxCell(false);
			cellCheck.Value = false;
			gridFamilies.Rows[index].Cells[INDEXCOLCHECK] = cellCheck;
			DataGridViewTextBoxCell cellWidth = new DataGridViewTextBoxCell();
			cellWidth.Value = doc.doubleToDisplayUnitString(width, SpecTypeId.Length);
			gridFamilies.Rows[index].Cells[INDEXCOLWIDTH] = cellWidth;
			// Fetched for each row; the top and bottom combos receive the same names.
			List<string> familyNames = FamiliesProvider.GetFamilyNames(ProductType.Wall, FamilyGroup.Rebar, out var _, false);
			object[] items = familyNames.ToArray();
			DataGridViewComboBoxCell cellTopFamily = new DataGridViewComboBoxCell();
			cellTopFamily.ReadOnly = false;
			cellTopFamily.Items.Clear();
			cellTopFamily.Items.AddRange(items);
			// No family is preselected; showMruDataInDialog may set one afterwards.
			cellTopFamily.Value = null;
			gridFamilies.Rows[index].Cells[INDEXCOLTOPFAMILY] = cellTopFamily;
			DataGridViewComboBoxCell cellTopFamilyType = new DataGridViewComboBoxCell();
			gridFamilies.Rows[index].Cells[INDEXCOLTOPFAMILYTYPE] = cellTopFamilyType;
			DataGridViewComboBoxCell cellBottomFamily = new DataGridViewComboBoxCell();
			cellBottomFamily.ReadOnly = false;
			cellBottomFamily.Items.Clear();
			cellBottomFamily.Items.AddRange(familyNames.ToArray());
			cellBottomFamily.Value = null;
			gridFamilies.Rows[index].Cells[INDEXCOLBOTTOMFAMILY] = cellBottomFamily;
			DataGridViewComboBoxCell cellBottomFamilyType = new DataGridViewComboBoxCell();
			gridFamilies.Rows[index].Cells[INDEXCOLBOTTOMFAMILYTYPE] = cellBottomFamilyType;
		}
	}

	/// <summary>
	/// Restores stored settings into the controls, then checks every row and restores each row's
	/// families by rebuilding its width key.
	/// </summary>
	private void showMruDataInDialog()
	{
		Dictionary<string, string> liveDict = mru.getLiveDict(mruKeyName);
		chkCreateTop.Checked = false;
		chkCreateBottom.Checked = false;
		// Everything is reset first so that the later assignment of true raises CheckedChanged,
		// which is what updates column visibility, the OK button and grpRules.Tag.
		rbRuleNumber.Checked = false;
		rbRuleMaxDistance.Checked = false;
		if (liveDict.TryGetValue(mruCreateTopParts, out var value))
		{
			// An unreadable value leaves createTop false, so the box ends up unchecked. A missing key
			// checks it.
			bool.TryParse(value, out var createTop);
			chkCreateTop.Checked = createTop;
		}
		else
		{
			chkCreateTop.Checked = true;
		}
		if (liveDict.TryGetValue(mruCreateBottomParts, out value))
		{
			bool.TryParse(value, out var createBottom);
			chkCreateBottom.Checked = createBottom;
		}
		else
		{
			chkCreateBottom.Checked = true;
		}
		// Stored as the number returned by displayUnitStringToDouble and turned back into display
		// text here; a value that does not parse leaves the box empty.
		if (liveDict.TryGetValue(mruEdgeDistance, out value) && double.TryParse(value, out var edgeDistance))
		{
			txtEdgeDistance.Text = doc.doubleToDisplayUnitString(edgeDistance, SpecTypeId.Length);
		}
		// A missing or unrecognised rule, including a stored None, falls back to Number.
		if (liveDict.TryGetValue(mruLayoutRule, out value))
		{
			if (value == ZalrerioLayoutRule.Number.ToString())
			{
				rbRuleNumber.Checked = true;
			}
			else if (value == ZalrerioLayoutRule.MaxDistance.ToString())
			{
				rbRuleMaxDistance.Checked = true;
			}
			else
			{
				rbRuleNumber.Checked = true;
			}
		}
		else
		{
			rbRuleNumber.Checked = true;
		}
		// The fixed number is stored and restored as raw text.
		if (liveDict.TryGetValue(mruFixedNumberValue, out value))
		{
			txtNumber.Text = value;
		}
		if (liveDict.TryGetValue(mruMaxDistanceValue, out value) && double.TryParse(value, out var maxDistance))
		{
			txtMaxDistance.Text = doc.doubleToDisplayUnitString(maxDistance, SpecTypeId.Length);
		}
		foreach (DataGridViewRow row in gridFamilies.Rows)
		{
			if (row.Cells[INDEXCOLCHECK] is DataGridViewCheckBoxCell cellCheck)
			{
				// Setting the value raises CellValueChanged, so the family cells of every row
				// become writable.
				cellCheck.Value = true;
			}
			if (!(row.Cells[INDEXCOLWIDTH] is DataGridViewTextBoxCell cellWidth))
			{
				continue;
			}
			// The width is parsed back from its display text so that the key matches the one
			// saveMruData built the same way.
			double width = doc.displayUnitStringToDouble(cellWidth.Value.ToString(), SpecTypeId.Length);
			if (liveDict.TryGetValue(mTopFamilyWidth + width.toStringCfg(), out value))
			{
				// A stored family is applied only if it is still offered; the explicit row and
				// column are passed because no current cell applies here.
				if (row.Cells[INDEXCOLTOPFAMILY] is DataGridViewComboBoxCell cellTopFamily && cellTopFamily.Items.Contains(value))
				{
					cellTopFamily.Value = value;
					getFamilyTypes(value, cellTopFamily.RowIndex, cellTopFamily.ColumnIndex);
				}
			}
			if (liveDict.TryGetValue(mBottomFamilyWidth + width.toStringCfg(), out value))
			{
				if (row.Cells[INDEXCOLBOTTOMFAMILY] is DataGridViewComboBoxCell cellBottomFamily && cellBottomFamily.Items.Contains(value))
				{
					cellBottomFamily.Value = value;
					getFamilyTypes(value, cellBottomFamily.RowIndex, cellBottomFamily.ColumnIndex);
				}
			}
		}
	}

	/// <summary>
	/// Distinct uses exact double equality, so thicknesses that differ only slightly get separate
	/// rows; no assemblies means an empty grid.
	/// </summary>
	private IEnumerable<double> getElementWidths()
	{
		return mAssemblies.Select((AssemblyInstance assembly) => assembly.thickness()).Distinct();
	}

	private void gridFamilies_CellValueChanged(object sender, DataGridViewCellEventArgs e)
	{
		// Only changes to the check column matter; header changes arrive with a row index of -1.
		if (e.RowIndex < 0 || e.ColumnIndex != INDEXCOLCHECK)
		{
			return;
		}
		if (e.ColumnIndex == INDEXCOLCHECK)
		{
			DataGridViewRow row = gridFamilies.Rows[e.RowIndex];
			// An unchecked row makes its four family and type cells read-only.
			row.Cells[INDEXCOLTOPFAMILY].ReadOnly = !(bool)row.Cells[INDEXCOLCHECK].Value;
			row.Cells[INDEXCOLTOPFAMILYTYPE].ReadOnly = !(bool)row.Cells[INDEXCOLCHECK].Value;
			row.Cells[INDEXCOLBOTTOMFAMILY].ReadOnly = !(bool)row.Cells[INDEXCOLCHECK].Value;
			row.Cells[INDEXCOLBOTTOMFAMILYTYPE].ReadOnly = !(bool)row.Cells[INDEXCOLCHECK].Value;
		}
	}

	/// <summary>
	/// Hides the top columns when top parts are off; OK stays enabled while at least one of top or
	/// bottom is checked.
	/// </summary>
	private void chkCreateTop_CheckedChanged(object sender, EventArgs e)
	{
		colTopFamily.Visible = chkCreateTop.Checked;
		colTopFamilyType.Visible = chkCreateTop.Checked;
		cmdOk.Enabled = chkCreateTop.Checked || chkCreateBottom.Checked;
	}

	private void chkCreateBottom_CheckedChanged(object sender, EventArgs e)
	{
		colBottomFamily.Visible = chkCreateBottom.Checked;
		colBottomFamilyType.Visible = chkCreateBottom.Checked;
		cmdOk.Enabled = chkCreateTop.Checked || chkCreateBottom.Checked;
	}

	/// <summary>
	/// Both radio buttons share this handler, so a switch calls it twice, and the second call sees
	/// the final state; with neither checked it behaves as Number.
	/// </summary>
	private void radioButtonRules_CheckedChanged(object sender, EventArgs e)
	{
		if (rbRuleMaxDistance.Checked)
		{
			// getData reads the rule from this Tag.
			grpRules.Tag = rbRuleMaxDistance.Tag;
			txtMaxDistance.Enabled = true;
			txtNumber.Enabled = false;
			lblUnitMaxDistance.Enabled = true;
		}
		else if (rbRuleNumber.Checked)
		{
			grpRules.Tag = rbRuleNumber.Tag;
			txtMaxDistance.Enabled = false;
			txtNumber.Enabled = true;
			lblUnitMaxDistance.Enabled = false;
		}
		else
		{
			grpRules.Tag = rbRuleNumber.Tag;
			txtMaxDistance.Enabled = false;
			txtNumber.Enabled = true;
			lblUnitMaxDistance.Enabled = false;
		}
	}

	private void cmdOk_Click(object sender, EventArgs e)
	{
		// The button's DialogResult closes the dialog after this runs.
		saveMruData();
	}

	/// <summary>
	/// Writes the current choices into the stored dictionary and saves it.
	/// </summary>
	private void saveMruData()
	{
		Dictionary<string, string> liveDict = mru.getLiveDict(mruKeyName);
		liveDict[mruCreateTopParts] = chkCreateTop.Checked.ToString(CultureInfo.InvariantCulture);
		liveDict[mruCreateBottomParts] = chkCreateBottom.Checked.ToString(CultureInfo.InvariantCulture);
		// None is written only when neither radio button is checked.
		liveDict[mruLayoutRule] = (rbRuleNumber.Checked ? ZalrerioLayoutRule.Number.ToString() : (rbRuleMaxDistance.Checked ? ZalrerioLayoutRule.MaxDistance.ToString() : ZalrerioLayoutRule.None.ToString()));
		// Concatenation formats the double with the current culture, which is also the culture
		// double.TryParse uses when showMruDataInDialog reads it back.
		liveDict[mruEdgeDistance] = string.Empty + doc.displayUnitStringToDouble(txtEdgeDistance.Text, SpecTypeId.Length);
		// Only the active rule's value is written; the other key keeps its earlier value.
		if (rbRuleNumber.Checked)
		{
			liveDict[mruFixedNumberValue] = txtNumber.Text;
		}
		if (rbRuleMaxDistance.Checked)
		{
			liveDict[mruMaxDistanceValue] = string.Empty + doc.displayUnitStringToDouble(txtMaxDistance.Text, SpecTypeId.Length);
		}
		foreach (DataGridViewRow row in gridFamilies.Rows)
		{
			DataGridViewCheckBoxCell cellCheck = row.Cells[INDEXCOLCHECK] as DataGridViewCheckBoxCell;
			ItDebug.assert(cellCheck != null, "cellCheck != null");
			// Rows that are not checked are skipped, so their stored keys stay as they were.
			if (!cellCheck.Value.Equals(true))
			{
				continue;
			}
			DataGridViewTextBoxCell cellWidth = row.Cells[INDEXCOLWIDTH] as DataGridViewTextBoxCell;
			ItDebug.assert(cellWidth != null, "cellWidth != null");
			double width = doc.displayUnitStringToDouble(cellWidth.Value.ToString(), SpecTypeId.Length);
			if (chkCreateTop.Checked)
			{
				DataGridViewComboBoxCell cellTopFamily = row.Cells[INDEXCOLTOPFAMILY] as DataGridViewComboBoxCell;
				ItDebug.assert(cellTopFamily != null, "cellTopFamily != null");
				// An empty family is stored as an empty string, which is never among the combo
				// items on reload, so nothing is restored for it.
				liveDict[mTopFamilyWidth + width.toStringCfg()] = cellTopFamily.Value?.ToString() ?? string.Empty;
				DataGridViewComboBoxCell cellTopFamilyType = row.Cells[INDEXCOLTOPFAMILYTYPE] as DataGridViewComboBoxCell;
				ItDebug.assert(cellTopFamilyType != null, "cellTopFamilyType != null");
				liveDict[mruTopFamilyTypeWidth + width.toStringCfg()] = cellTopFamilyType.Value?.ToString() ?? string.Empty;
			}
			if (chkCreateBottom.Checked)
			{
				DataGridViewComboBoxCell cellBottomFamily = row.Cells[INDEXCOLBOTTOMFAMILY] as DataGridViewComboBoxCell;
				ItDebug.assert(cellBottomFamily != null, "cellBottomFamily != null");
				liveDict[mBottomFamilyWidth + width.toStringCfg()] = cellBottomFamily.Value?.ToString() ?? string.Empty;
				DataGridViewComboBoxCell cellBottomFamilyType = row.Cells[INDEXCOLBOTTOMFAMILYTYPE] as DataGridViewComboBoxCell;
				ItDebug.assert(cellBottomFamilyType != null, "cellBottomFamilyType != null");
				liveDict[mruBottomFamilyTypeWidth + width.toStringCfg()] = cellBottomFamilyType.Value?.ToString() ?? string.Empty;
			}
		}
		mru.saveRecentlyUsedData(true);
	}

	/// <summary>
	/// The grid reuses one editing ComboBox, so the "done" Tag makes sure the handler is attached
	/// only once; without it each edit would add another subscription and refill the types
	/// repeatedly.
	/// </summary>
	private void gridFamilies_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
	{
		if (!(e.Control is ComboBox comboBox))
		{
			return;
		}
		// Once attached, the handler also fires when the same control edits a type column, and
		// getFamilyTypes then returns early because that column is not a family column.
		if (gridFamilies.CurrentCell.ColumnIndex != INDEXCOLTOPFAMILY && gridFamilies.CurrentCell.ColumnIndex != INDEXCOLBOTTOMFAMILY)
		{
			return;
		}
		if (!"done".Equals(comboBox.Tag))
		{
			comboBox.SelectedIndexChanged += boxOnSelectedIndexChanged;
		}
		comboBox.Tag = "done";
	}

	private void boxOnSelectedIndexChanged(object sender, EventArgs e)
	{
		if (!(sender is ComboBox comboBox))
		{
			return;
		}
		// Uses the displayed text of the edited combo; getFamilyTypes works out the row and column
		// from CurrentCell.
		string family = comboBox.Text;
		getFamilyTypes(family);
	}

	/// <summary>
	/// -2 means "use the current cell"; -1 is passed through and then rejected. For example,
	/// (value, 3, 4) refills the type cell at row 3, column 5.
	/// </summary>
	private void getFamilyTypes(string family, int rowIndex = -2, int colIndex = -2)
	{
		if (colIndex < -1)
		{
			colIndex = gridFamilies.CurrentCell.ColumnIndex;
		}
		if (rowIndex < -1)
		{
			rowIndex = gridFamilies.CurrentCell.RowIndex;
		}
		if (rowIndex < 0 || (colIndex != INDEXCOLTOPFAMILY && colIndex != INDEXCOLBOTTOMFAMILY))
		{
			return;
		}
		DataGridViewRow row = gridFamilies.Rows[rowIndex];
		DataGridViewTextBoxCell cellWidth = row.Cells[INDEXCOLWIDTH] as DataGridViewTextBoxCell;
		List<string> familyTypes = null;
		// A null family leaves the type list empty.
		if (family != null)
		{
			familyTypes = FamiliesProvider.GetFamilyTypes(doc, m_FamiliesList, family, FamilyGroup.Rebar, out var _, out var _);
		}
		if (!(row.Cells[colIndex + 1] is DataGridViewComboBoxCell cellFamilyType))
		{
			return;
		}
		// The previous type is kept only if the new list still contains it.
		string previousType = cellFamilyType.Value as string;
		cellFamilyType.Value = null;
		cellFamilyType.Items.Clear();
		if (familyTypes != null)
		{
			cellFamilyType.Items.AddRange(familyTypes.ToArray());
		}
		if (cellFamilyType.Items.Contains(previousType ?? string.Empty))
		{
			cellFamilyType.Value = previousType;
		}
		// A stored type for this width overrides the kept one; if that stored type is not in the
		// new list, the cell is cleared even when the previous type had matched.
		Dictionary<string, string> liveDict = mru.getLiveDict(mruKeyName);
		ItDebug.assert(cellWidth != null, "cellWidth != null");
		double width = doc.displayUnitStringToDouble(cellWidth.Value.ToString(), SpecTypeId.Length);
		string key = ((colIndex == INDEXCOLTOPFAMILY) ? mruTopFamilyTypeWidth : mruBottomFamilyTypeWidth);
		if (liveDict.TryGetValue(key + width.toStringCfg(), out var value))
		{
			cellFamilyType.Value = null;
			if (cellFamilyType.Items.Contains(value))
			{
				cellFamilyType.Value = value;
			}
		}
	}

	/// <summary>
	/// Builds the settings from the controls; the cast of grpRules.Tag requires that Load has
	/// already set it through the radio handler.
	/// </summary>
	public ItDowelsAndTubesSettings getData()
	{
		ItDowelsAndTubesSettings itDowelsAndTubesSettings = new ItDowelsAndTubesSettings();
		itDowelsAndTubesSettings.createTopParts = chkCreateTop.Checked;
		itDowelsAndTubesSettings.createBottomParts = chkCreateBottom.Checked;
		itDowelsAndTubesSettings.rule = (ZalrerioLayoutRule)grpRules.Tag;
		string edgeDistanceText = txtEdgeDistance.Text;
		if (!string.IsNullOrWhiteSpace(edgeDistanceText))
		{
			itDowelsAndTubesSettings.edgeDistance = 0.0;
			itDowelsAndTubesSettings.edgeDistance = doc.displayUnitStringToDouble(edgeDistanceText, SpecTypeId.Length);
		}
		string maxDistanceText = txtMaxDistance.Text;
		if (!string.IsNullOrWhiteSpace(maxDistanceText))
		{
			itDowelsAndTubesSettings.ruleMaxDistance = 0.0;
			itDowelsAndTubesSettings.ruleMaxDistance = doc.displayUnitStringToDouble(maxDistanceText, SpecTypeId.Length);
		}
		// Text that does not parse as an integer gives a rule number of 0; empty text leaves the
		// default untouched.
		string numberText = txtNumber.Text;
		if (!string.IsNullOrWhiteSpace(numberText))
		{
			itDowelsAndTubesSettings.ruleNumber = 0;
			if (int.TryParse(numberText, out var result))
			{
				itDowelsAndTubesSettings.ruleNumber = result;
			}
		}
		// Only checked rows contribute; missing width text is read as "0".
		foreach (DataGridViewRow row in gridFamilies.Rows)
		{
			if (!(row.Cells[INDEXCOLCHECK] is DataGridViewCheckBoxCell cellCheck) || !(bool)cellCheck.Value)
			{
				continue;
			}
			DataGridViewTextBoxCell cellWidth = row.Cells[INDEXCOLWIDTH] as DataGridViewTextBoxCell;
			ItDebug.assert(cellWidth != null, "Failure in: ");
			double width = doc.displayUnitStringToDouble((cellWidth.Value as string) ?? "0", SpecTypeId.Length);
			ItDowelsAndTubesSetting itDowelsAndTubesSetting = new ItDowelsAndTubesSetting();
			if (itDowelsAndTubesSettings.createTopParts)
			{
				DataGridViewComboBoxCell cellTopFamily = row.Cells[INDEXCOLTOPFAMILY] as DataGridViewComboBoxCell;
				ItDebug.assert(cellTopFamily != null, "Failure in: ");
				DataGridViewComboBoxCell cellTopFamilyType = row.Cells[INDEXCOLTOPFAMILYTYPE] as DataGridViewComboBoxCell;
				ItDebug.assert(cellTopFamilyType != null, "Failure in: ");
				itDowelsAndTubesSetting.topFamily = cellTopFamily.Value as string;
				// A blank family forces its type to null, so a type is never returned without its
				// family.
				if (string.IsNullOrWhiteSpace(itDowelsAndTubesSetting.topFamily))
				{
					itDowelsAndTubesSetting.topFamilyType = null;
				}
				else
				{
					itDowelsAndTubesSetting.topFamilyType = cellTopFamilyType.Value as string;
				}
			}
			if (itDowelsAndTubesSettings.createBottomParts)
			{
				DataGridViewComboBoxCell cellBottomFamily = row.Cells[INDEXCOLBOTTOMFAMILY] as DataGridViewComboBoxCell;
				ItDebug.assert(cellBottomFamily != null, "Failure in: ");
				DataGridViewComboBoxCell cellBottomFamilyType = row.Cells[INDEXCOLBOTTOMFAMILYTYPE] as DataGridViewComboBoxCell;
				ItDebug.assert(cellBottomFamilyType != null, "Failure in: ");
				itDowelsAndTubesSetting.bottomFamily = cellBottomFamily.Value as string;
				if (string.IsNullOrWhiteSpace(itDowelsAndTubesSetting.bottomFamily))
				{
					itDowelsAndTubesSetting.bottomFamilyType = null;
				}
				else
				{
					itDowelsAndTubesSetting.bottomFamilyType = cellBottomFamilyType.Value as string;
				}
			}
			// Keyed by the width parsed from display text, so two thicknesses that display
			// identically end up in one entry, with the later row winning.
			itDowelsAndTubesSettings.settings[width] = itDowelsAndTubesSetting;
		}
		return itDowelsAndTubesSettings;
	}

	private void ItDlgDowelsAndTubes_FormClosed(object sender, FormClosedEventArgs e)
	{
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Designer layout: adds the columns in the order the INDEX constants expect and wires the
	/// grid, checkbox, radio, OK, Load and FormClosed events.
	/// </summary>
	private void InitializeComponent()
	{
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ItDlgDowelsAndTubes));
		gridFamilies = new DataGridView();
		colCheck = new DataGridViewCheckBoxColumn();
		colElementWidth = new DataGridViewTextBoxColumn();
		colTopFamily = new DataGridViewComboBoxColumn();
		colTopFamilyType = new DataGridViewComboBoxColumn();
		colBottomFamily = new DataGridViewComboBoxColumn();
		colBottomFamilyType = new DataGridViewComboBoxColumn();
		chkCreateTop = new CheckBox();
		chkCreateBottom = new CheckBox();
		grpRules = new GroupBox();
		lblUnitEdgeDistance = new Label();
		lblEdgeDistanceDowelsTubes = new Label();
		txtEdgeDistance = new TextBox();
		lblUnitMaxDistance = new Label();
		txtMaxDistance = new TextBox();
		txtNumber = new TextBox();
		rbRuleMaxDistance = new RadioButton();
		rbRuleNumber = new RadioButton();
		cmdOk = new Button();
		cmdCancel = new Button();
		((System.ComponentModel.ISupportInitialize)gridFamilies).BeginInit();
		grpRules.SuspendLayout();
		SuspendLayout();
		gridFamilies.AllowUserToAddRows = false;
		gridFamilies.AllowUserToDeleteRows = false;
		gridFamilies.AllowUserToResizeColumns = false;
		gridFamilies.AllowUserToResizeRows = false;
		resources.ApplyResources(gridFamilies, "gridFamilies");
		gridFamilies.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
		gridFamilies.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
		gridFamilies.Columns.AddRange(new DataGridViewColumn[] { colCheck, colElementWidth, colTopFamily, colTopFamilyType, colBottomFamily, colBottomFamilyType });
		gridFamilies.EditMode = DataGridViewEditMode.EditOnEnter;
		gridFamilies.MultiSelect = false;
		gridFamilies.Name = "gridFamilies";
		gridFamilies.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
		gridFamilies.RowHeadersVisible = false;
		gridFamilies.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
		gridFamilies.CellValueChanged += gridFamilies_CellValueChanged;
		gridFamilies.EditingControlShowing += gridFamilies_EditingControlShowing;
		colCheck.DividerWidth = 1;
		resources.ApplyResources(colCheck, "colCheck");
		colCheck.Name = "colCheck";
		colElementWidth.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
		colElementWidth.DividerWidth = 1;
		resources.ApplyResources(colElementWidth, "colElementWidth");
		colElementWidth.MaxInputLength = 10;
		colElementWidth.Name = "colElementWidth";
		colElementWidth.ReadOnly = true;
		colElementWidth.Resizable = DataGridViewTriState.False;
		colElementWidth.SortMode = DataGridViewColumnSortMode.NotSortable;
		colTopFamily.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
		colTopFamily.DividerWidth = 1;
		resources.ApplyResources(colTopFamily, "colTopFamily");
		colTopFamily.Name = "colTopFamily";
		colTopFamily.Resizable = DataGridViewTriState.False;
		colTopFamily.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
		colTopFamilyType.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
		colTopFamilyType.DividerWidth = 1;
		resources.ApplyResources(colTopFamilyType, "colTopFamilyType");
		colTopFamilyType.Name = "colTopFamilyType";
		colTopFamilyType.Resizable = DataGridViewTriState.False;
		colTopFamilyType.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
		colBottomFamily.DividerWidth = 1;
		resources.ApplyResources(colBottomFamily, "colBottomFamily");
		colBottomFamily.Name = "colBottomFamily";
		colBottomFamily.Resizable = DataGridViewTriState.False;
		colBottomFamily.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
		colBottomFamilyType.DividerWidth = 1;
		resources.ApplyResources(colBottomFamilyType, "colBottomFamilyType");
		colBottomFamilyType.Name = "colBottomFamilyType";
		colBottomFamilyType.Resizable = DataGridViewTriState.False;
		colBottomFamilyType.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
		resources.ApplyResources(chkCreateTop, "chkCreateTop");
		chkCreateTop.Name = "chkCreateTop";
		chkCreateTop.UseVisualStyleBackColor = true;
		chkCreateTop.CheckedChanged += chkCreateTop_CheckedChanged;
		resources.ApplyResources(chkCreateBottom, "chkCreateBottom");
		chkCreateBottom.Name = "chkCreateBottom";
		chkCreateBottom.UseVisualStyleBackColor = true;
		chkCreateBottom.CheckedChanged += chkCreateBottom_CheckedChanged;
		resources.ApplyResources(grpRules, "grpRules");
		grpRules.Controls.Add(lblUnitEdgeDistance);
		grpRules.Controls.Add(lblEdgeDistanceDowelsTubes);
		grpRules.Controls.Add(txtEdgeDistance);
		grpRules.Controls.Add(lblUnitMaxDistance);
		grpRules.Controls.Add(txtMaxDistance);
		grpRules.Controls.Add(txtNumber);
		grpRules.Controls.Add(rbRuleMaxDistance);
		grpRules.Controls.Add(rbRuleNumber);
		grpRules.Name = "grpRules";
		grpRules.TabStop = false;
		resources.ApplyResources(lblUnitEdgeDistance, "lblUnitEdgeDistance");
		lblUnitEdgeDistance.Name = "lblUnitEdgeDistance";
		resources.ApplyResources(lblEdgeDistanceDowelsTubes, "lblEdgeDistanceDowelsTubes");
		lblEdgeDistanceDowelsTubes.Name = "lblEdgeDistanceDowelsTubes";
		resources.ApplyResources(txtEdgeDistance, "txtEdgeDistance");
		txtEdgeDistance.Name = "txtEdgeDistance";
		resources.ApplyResources(lblUnitMaxDistance, "lblUnitMaxDistance");
		lblUnitMaxDistance.Name = "lblUnitMaxDistance";
		resources.ApplyResources(txtMaxDistance, "txtMaxDistance");
		txtMaxDistance.Name = "txtMaxDistance";
		resources.ApplyResources(txtNumber, "txtNumber");
		txtNumber.Name = "txtNumber";
		resources.ApplyResources(rbRuleMaxDistance, "rbRuleMaxDistance");
		rbRuleMaxDistance.Name = "rbRuleMaxDistance";
		rbRuleMaxDistance.TabStop = true;
		rbRuleMaxDistance.UseVisualStyleBackColor = true;
		rbRuleMaxDistance.CheckedChanged += radioButtonRules_CheckedChanged;
		resources.ApplyResources(rbRuleNumber, "rbRuleNumber");
		rbRuleNumber.Name = "rbRuleNumber";
		rbRuleNumber.TabStop = true;
		rbRuleNumber.UseVisualStyleBackColor = true;
		rbRuleNumber.CheckedChanged += radioButtonRules_CheckedChanged;
		resources.ApplyResources(cmdOk, "cmdOk");
		cmdOk.AutoEllipsis = true;
		cmdOk.DialogResult = DialogResult.OK;
		cmdOk.Name = "cmdOk";
		cmdOk.UseVisualStyleBackColor = true;
		cmdOk.Click += cmdOk_Click;
		resources.ApplyResources(cmdCancel, "cmdCancel");
		cmdCancel.AutoEllipsis = true;
		cmdCancel.DialogResult = DialogResult.Cancel;
		cmdCancel.Name = "cmdCancel";
		cmdCancel.UseVisualStyleBackColor = true;
		AcceptButton = cmdOk;
		AutoScaleMode = AutoScaleMode.None;
		CancelButton = cmdCancel;
		resources.ApplyResources(this, "$this");
		Controls.Add(cmdCancel);
		Controls.Add(cmdOk);
		Controls.Add(grpRules);
		Controls.Add(chkCreateBottom);
		Controls.Add(chkCreateTop);
		Controls.Add(gridFamilies);
		FormBorderStyle = FormBorderStyle.FixedSingle;
		MaximizeBox = false;
		MinimizeBox = false;
		Name = "ItDlgDowelsAndTubes";
		ShowIcon = false;
		ShowInTaskbar = false;
		FormClosed += ItDlgDowelsAndTubes_FormClosed;
		Load += ItDlgDowelsAndTubes_Load;
		((System.ComponentModel.ISupportInitialize)gridFamilies).EndInit();
		grpRules.ResumeLayout(false);
		grpRules.PerformLayout();
		ResumeLayout(false);
		PerformLayout();
	}
}
