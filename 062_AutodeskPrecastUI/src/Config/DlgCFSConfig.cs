/*
 * Shows a settings dialog for one set of CFS constraints kept in the Revit document's
 * configuration. On load it reads the "CFSTypesParameters" node into a list of constraint objects,
 * or uses a default type when that node is missing or has no children. It then copies the first
 * entry into the text-box controls and the diameter grid. Text-box validation and grid cell
 * validation both decide whether OK is enabled. OK copies the controls back into that same first
 * entry, writes it into the node and stores the config data; Cancel closes without writing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using Jalranix.ZALRERIO;
using Jalranix.ZALRERIO.Config;
using Jalranix.ZALRERIO.Reinforcement;
using RalraNia;
using MivoVel;
using Autodesk.Revit.DB;
using static Jalranix.ZALRERIO.ItBaseExtensions;
using static Autodesk.Precast.UI.Config.UiValidator;
using static System.String;
using Control = System.Windows.Forms.Control;

#pragma warning disable CS1591
namespace Autodesk.Precast.UI.Config
{
  [Obsolete(@"Old WinForms based window. Please use the new WPF based CFSConfigWnd.")]
  public class DlgCFSConfig : System.Windows.Forms.Form
  {
    #region Constants, fields, properties
    /// <summary>
    /// Tolerance passed to Gt when checking that a parsed grid diameter is above zero.
    /// </summary>
    private const double Epsilon = 0.0001;

    /// <summary>
    /// Row type for the diameter grid. Binding a list of objects with a string property lets the
    /// DataGridView generate an editable column bound to Value, which a list of plain strings would
    /// not give.
    /// </summary>
    private class Diameter
    {
      public string Value { get; set; }
    }

    private static readonly string _errErrorTitle = Localisation.Localise("error");
    private static readonly string _errDiameterParsing = Localisation.Localise("errDiameterParsing");
    private static readonly string helpLink = Localisation.Localise("DlgCFSHelpLink");

    /// <summary>
    /// Filled by ReadValuesFromConfig. Only the first entry is shown and written back; any further
    /// entries are read but not edited here.
    /// </summary>
    private List<CFSConstraints> _rulesForCFS = new List<CFSConstraints>();

    /// <summary>
    /// Grid data source holding diameters as text in the document's bar-diameter display units, not
    /// as internal numbers.
    /// </summary>
    private BindingList<Diameter> _listForGridDiameters = new BindingList<Diameter>();
    public Document Doc { get; set; }

    private IContainer components;
    private System.Windows.Forms.TabControl tabSettings;
    private System.Windows.Forms.TabPage tabConstructability;
    private ItUserControlLabelTextBox ucMaxCFSLength;
    private System.Windows.Forms.CheckBox ckTwoWeldsPerWire;
    private ItUserControlLabelTextBox ucMinOverlapping;
    private ItUserControlLabelTextBox ucMaxDiamAtWelding;
    private ItUserControlLabelTextBox ucYDirIncrement;
    private ItUserControlLabelTextBox ucXDirIncrement;
    private ItUserControlLabelTextBox ucMinWireLength;
    private ItUserControlLabelTextBox ucMaxWireLength;
    private ItUserControlLabelTextBox ucMinCFSWidth;
    private ItUserControlLabelTextBox ucMaxCFSWidth;
    private ItUserControlLabelTextBox ucMinCFSLength;
    private System.Windows.Forms.Button cmdOk;
    private System.Windows.Forms.Button cmdCancel;
    private System.Windows.Forms.Label lblValidDiameters;
    private System.Windows.Forms.DataGridView dataGridValidDiameters;
    #endregion

    /// <summary>
    /// Controls are created and localised before the null check. The values are not loaded here but
    /// in OnLoad, which needs Doc for both the config lookup and unit formatting.
    /// </summary>
    public DlgCFSConfig(Document activeDoc)
    {
      InitializeComponent();
      Localisation.Localise((Control)this);

      if(activeDoc.isNull())
        throw new ArgumentNullException(@"Active document can't be null");

      Doc = activeDoc;

      dataGridValidDiameters.DataSource = _listForGridDiameters;

      AddControlValidators();
      AddValidationHandlers();
    }

    #region Control handlers
    /// <summary>
    /// Shared handler for every text box's validation event. The control-based enable state is
    /// applied first, and OK is then forced off if any grid cell still carries error text.
    /// </summary>
    private void HandlerForValidationEvent(object sender, EventArgs e)
    {
      ValidatableUserControl.ToggleControlEnableState(this, cmdOk);
      if (HasErrorText())
        cmdOk.Enabled = false;
    }

    private void OnLoad(object sender, EventArgs e)
    {
      ReadValuesFromConfig();
    }

    private void AddValidationHandlers()
    {
      ucMaxCFSLength.ValidatedEventHandler += HandlerForValidationEvent;
      ucMinCFSLength.ValidatedEventHandler += HandlerForValidationEvent;
      ucMaxCFSWidth.ValidatedEventHandler += HandlerForValidationEvent;
      ucMinCFSWidth.ValidatedEventHandler += HandlerForValidationEvent;
      ucMinOverlapping.ValidatedEventHandler += HandlerForValidationEvent;
      ucMaxDiamAtWelding.ValidatedEventHandler += HandlerForValidationEvent;
      ucYDirIncrement.ValidatedEventHandler += HandlerForValidationEvent;
      ucXDirIncrement.ValidatedEventHandler += HandlerForValidationEvent;
      ucMinWireLength.ValidatedEventHandler += HandlerForValidationEvent;
      ucMaxWireLength.ValidatedEventHandler += HandlerForValidationEvent;
    }

    /// <summary>
    /// The X and Y increments accept zero (Ge). Every other numeric field must be strictly greater
    /// than zero (Gt).
    /// </summary>
    private void AddControlValidators()
    {
      ucMaxCFSLength.addDoubleValidityCheck(ItBaseExtensions.Gt, 0.0, msgMustBeGreaterThan);
      ucMinCFSLength.addDoubleValidityCheck(ItBaseExtensions.Gt, 0.0, msgMustBeGreaterThan);
      ucMaxCFSWidth.addDoubleValidityCheck(ItBaseExtensions.Gt, 0.0, msgMustBeGreaterThan);
      ucMinCFSWidth.addDoubleValidityCheck(ItBaseExtensions.Gt, 0.0, msgMustBeGreaterThan);
      ucMinOverlapping.addDoubleValidityCheck(ItBaseExtensions.Gt, 0.0, msgMustBeGreaterThan);
      ucMaxDiamAtWelding.addDoubleValidityCheck(ItBaseExtensions.Gt, 0.0, msgMustBeGreaterThan);
      ucYDirIncrement.addDoubleValidityCheck(ItBaseExtensions.Ge, 0.0, msgMustBeGreaterThenOrEqual);
      ucXDirIncrement.addDoubleValidityCheck(ItBaseExtensions.Ge, 0.0, msgMustBeGreaterThenOrEqual);
      ucMinWireLength.addDoubleValidityCheck(ItBaseExtensions.Gt, 0.0, msgMustBeGreaterThan);
      ucMaxWireLength.addDoubleValidityCheck(ItBaseExtensions.Gt, 0.0, msgMustBeGreaterThan);
    }

    /// <summary>
    /// cmdCancel also has DialogResult.Cancel set in InitializeComponent, so both paths give the
    /// same result and nothing is written.
    /// </summary>
    private void cmdCancel_Click(object sender, EventArgs e)
    {
      DialogResult = DialogResult.Cancel;
      Close();
    }

    /// <summary>
    /// Values are written before the dialog closes, so the caller sees the stored config once
    /// ShowDialog returns OK.
    /// </summary>
    private void cmdOk_Click(object sender, EventArgs e)
    {
      WriteValuesToConfig();
      DialogResult = DialogResult.OK;
      Close();
    }

    /// <summary>
    /// Scans every cell of every row and stops at the first non-empty ErrorText.
    /// </summary>
    private bool HasErrorText()
    {
      bool hasErrorText = false;
      foreach (DataGridViewRow row in dataGridValidDiameters.Rows)
      {
        foreach (DataGridViewCell cell in row.Cells)
        {
          if (!string.IsNullOrEmpty(cell.ErrorText))
          {
            hasErrorText = true;
            break;
          }
        }
        if (hasErrorText)
          break;
      }
  
      return hasErrorText;
    }

    /// <summary>
    /// Sets or clears a cell's error text from a trial parse; the cell's value itself is left
    /// unchanged here. Example: "0" parses but fails the greater-than-zero test, so the cell gets
    /// the parsing error.
    /// </summary>
    private void dataGridValidDiameters_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
    {
      var cellValue = e.FormattedValue as string;

      // Do not check empty values when the grid holds more than one row
      if (IsNullOrEmpty(cellValue) && (dataGridValidDiameters.Rows.Count > 1))
        return;

      var spaceDiameter = double.NaN;

      var isTryParseSuccess = UnitFormatUtils.TryParse(Doc.GetUnits(), SpecTypeId.BarDiameter, cellValue,
                                                       out spaceDiameter);

      string formattedValue = null;

      var foptions = new FormatValueOptions();
      var spec = SpecTypeId.BarDiameter;
      var formatOptions = Doc.GetUnits().GetFormatOptions(spec);
      // Uses the maximum accuracy for the unit so formatting does not round away digits the user
      // typed.
      formatOptions.Accuracy = ItGlobals.GetMaxAccuracy(formatOptions.GetUnitTypeId());
      foptions.SetFormatOptions(formatOptions);
      // A formatted value is produced only when parsing succeeds and the diameter is positive; a
      // null result marks the cell as invalid.
      if (isTryParseSuccess && spaceDiameter.Gt(0.0, Epsilon))
      {
        formattedValue = UnitFormatUtils.Format(Doc.GetUnits(), spec, spaceDiameter, false, foptions);
      }

      dataGridValidDiameters.Rows[e.RowIndex].Cells[e.ColumnIndex].ErrorText =
        (IsNullOrEmpty(formattedValue) ? _errDiameterParsing : Empty);

      // Recomputed from the grid alone, so a cell fix can re-enable OK without a text-box event.
      cmdOk.Enabled = !HasErrorText();
    }

    /// <summary>
    /// After a cell passes validation, its text is replaced with the same value re-formatted in
    /// document units. This normalises what the user typed so it shows in the document's unit
    /// format.
    /// </summary>
    private void dataGridValidDiameters_CellValidated(object sender, DataGridViewCellEventArgs e)
    {
      var cellValue = dataGridValidDiameters.Rows[e.RowIndex].Cells[e.ColumnIndex].Value as string;

      if (IsNullOrEmpty(cellValue))
        return;

      var spaceDiameter = double.NaN;

      var spec = SpecTypeId.BarDiameter;
      var isTryParseSuccess = UnitFormatUtils.TryParse(Doc.GetUnits(), spec, cellValue,
                                                       out spaceDiameter);

      string formattedValue = null;

      var foptions = new FormatValueOptions();
      var formatOptions = Doc.GetUnits().GetFormatOptions(spec);
      formatOptions.Accuracy = ItGlobals.GetMaxAccuracy(formatOptions.GetUnitTypeId());
      foptions.SetFormatOptions(formatOptions);
      if (isTryParseSuccess)
      {
        formattedValue = UnitFormatUtils.Format(Doc.GetUnits(), spec, spaceDiameter, false, foptions);
      }

      if (ItBaseExtensions.isNotNull(formattedValue))
        dataGridValidDiameters.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = formattedValue;
    }
    #endregion

    #region Configurator
    /// <summary>
    /// Runs on Load. It appends to _rulesForCFS, reloads the grid from scratch and fills the
    /// controls from the first constraint entry.
    /// </summary>
    private void ReadValuesFromConfig()
    {
      var cfgNode = ItConfig.getNode(Doc,
                                     ItConfig.formatConfigNodePath(@"CFSTypesParameters"));

      // Provide default config if we can't read the data properly
      if (ItBaseExtensions.isNull(cfgNode) || (cfgNode.childCount == 0))
      {
        // Signals the missing or empty node in debug builds, then continues with the built-in
        // default type.
        ItDebug.assert(false, "Configuration update failed! Using default Config.");
        var cfsType = ItConfigCFSDefaults.GetCFSType1();
        _rulesForCFS.Add(cfsType);
      }
      else
      {
        IList<ItCfgNode> cfsNodes = cfgNode.children();
        foreach (ItCfgNode node in cfsNodes)
        {
          var cfsType = new CFSConstraints();
          cfsType.ReadFrom(node);
          _rulesForCFS.Add(cfsType);
        }
      }

      // Only this entry feeds the controls, matching the entry WriteValuesToConfig updates.
      var cfs = _rulesForCFS.First();

      ucMaxCFSLength.DoubleValue = cfs.LengthMax;
      ucMinCFSLength.DoubleValue = cfs.LengthMin;
      ucMaxCFSWidth.DoubleValue = cfs.WidthMax;
      ucMinCFSWidth.DoubleValue = cfs.WidthMin;
      ucMinOverlapping.DoubleValue = cfs.OverlappingBar;
      ucMaxDiamAtWelding.DoubleValue = cfs.WPointDiameter;
      ucYDirIncrement.DoubleValue = cfs.SpacingYDir;
      ucXDirIncrement.DoubleValue = cfs.SpacingXDir;
      ucMinWireLength.DoubleValue = cfs.LengthWiresMin;
      ucMaxWireLength.DoubleValue = cfs.LengthWiresMax;
      ckTwoWeldsPerWire.Checked = cfs.TwoWPointsPerWire;
      // Cleared first so the grid holds only the diameters of the current entry.
      _listForGridDiameters.Clear();

      var valueDiameters = cfs.Diameters;

      var foptions = new FormatValueOptions();
      var spec = SpecTypeId.BarDiameter;
      var formatOptions = Doc.GetUnits().GetFormatOptions(spec);
      formatOptions.Accuracy = ItGlobals.GetMaxAccuracy(formatOptions.GetUnitTypeId());
      foptions.SetFormatOptions(formatOptions);
      foreach (var diameter in valueDiameters)
      {
        var formattedValue = UnitFormatUtils.Format(Doc.GetUnits(), spec, diameter, false, foptions);
        // Values that format to an empty string are not added as rows.
        if (!IsNullOrEmpty(formattedValue))
          _listForGridDiameters.Add(new Diameter() {Value = formattedValue});
      }
    }

    /// <summary>
    /// Copies every control back into the first constraint entry. It then rebuilds the diameter
    /// list from the grid and serialises the entry into the "CFSTypesParameters" node.
    /// </summary>
    private void WriteValuesToConfig()
    {
      // Get current config data.
      var config = new ItConfig(Doc);
      var configData = config.GetOrCreate(false);

      var cfgNode = configData.node(ItConfig.formatConfigNodePath("CFSTypesParameters"));

      var cfsType = _rulesForCFS.First();

      cfsType.LengthMax = ucMaxCFSLength.DoubleValue;
      cfsType.LengthMin = ucMinCFSLength.DoubleValue;
      cfsType.WidthMax = ucMaxCFSWidth.DoubleValue;
      cfsType.WidthMin = ucMinCFSWidth.DoubleValue;
      cfsType.OverlappingBar = ucMinOverlapping.DoubleValue;
      cfsType.WPointDiameter = ucMaxDiamAtWelding.DoubleValue;
      cfsType.SpacingYDir = ucYDirIncrement.DoubleValue;
      cfsType.SpacingXDir = ucXDirIncrement.DoubleValue;
      cfsType.LengthWiresMin = ucMinWireLength.DoubleValue;
      cfsType.LengthWiresMax = ucMaxWireLength.DoubleValue;
      cfsType.TwoWPointsPerWire = ckTwoWeldsPerWire.Checked;
      // Rebuilt from the grid so deleted rows are dropped from the stored list.
      cfsType.Diameters.Clear();

      foreach (var diameter in _listForGridDiameters)
      {
        // Empty rows are skipped silently.
        if (!IsNullOrEmpty(diameter.Value))
        {
          var spaceDiameter = double.NaN;

          var spec = SpecTypeId.BarDiameter;
          var isTryParseSuccess = UnitFormatUtils.TryParse(Doc.GetUnits(), spec,
                                                           diameter.Value,
                                                           out spaceDiameter);

          if (isTryParseSuccess)
          {
            cfsType.Diameters.Add(spaceDiameter);
          }
          else
          {
            // An unparsable entry shows one error dialog and is left out. The loop continues and
            // the remaining values are still saved.
            ModalDialog.Show(_errErrorTitle, _errDiameterParsing, ModalDialogButtons.Ok);
          }
        }
      }
      // The node returned by WriteTo decides whether anything is stored; a null result leaves the
      // config data unsaved.
      cfgNode = cfsType.WriteTo(cfgNode);

      if (cfgNode.isNotNull())
      {
        config.setConfigData(configData);
      }
    }

    /// <summary>
    /// Opens the localised help link through the shell, so the system's default handler for that
    /// link opens it.
    /// </summary>
    private void DlgCFSConfig_HelpRequested(object sender, HelpEventArgs hlpevent)
    {
      Process.Start(new ProcessStartInfo(helpLink) { UseShellExecute = true });
    }
    #endregion

    /// <summary>
    /// Disposes the designer component container along with the form.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Creates and positions the controls and wires the grid validation, button, Load and
    /// HelpRequested events. Grid validating runs before validated, so a cell is reformatted only
    /// after its error text has been set.
    /// </summary>
    private void InitializeComponent()
    {
      tabSettings = new System.Windows.Forms.TabControl();
      tabConstructability = new System.Windows.Forms.TabPage();
      dataGridValidDiameters = new System.Windows.Forms.DataGridView();
      lblValidDiameters = new System.Windows.Forms.Label();
      ckTwoWeldsPerWire = new System.Windows.Forms.CheckBox();
      ucMinOverlapping = new ItUserControlLabelTextBox();
      ucMaxDiamAtWelding = new ItUserControlLabelTextBox();
      ucYDirIncrement = new ItUserControlLabelTextBox();
      ucXDirIncrement = new ItUserControlLabelTextBox();
      ucMinWireLength = new ItUserControlLabelTextBox();
      ucMaxWireLength = new ItUserControlLabelTextBox();
      ucMinCFSWidth = new ItUserControlLabelTextBox();
      ucMaxCFSWidth = new ItUserControlLabelTextBox();
      ucMinCFSLength = new ItUserControlLabelTextBox();
      ucMaxCFSLength = new ItUserControlLabelTextBox();
      cmdOk = new System.Windows.Forms.Button();
      cmdCancel = new System.Windows.Forms.Button();
      tabSettings.SuspendLayout();
      tabConstructability.SuspendLayout();
      ((ISupportInitialize)dataGridValidDiameters).BeginInit();
      SuspendLayout();
      // 
      // tabSettings
      // 
      tabSettings.Controls.Add(tabConstructability);
      tabSettings.Location = new System.Drawing.Point(13, 13);
      tabSettings.Name = "tabSettings";
      tabSettings.SelectedIndex = 0;
      tabSettings.Size = new System.Drawing.Size(499, 514);
      tabSettings.TabIndex = 0;
      // 
      // tabConstructability
      // 
      tabConstructability.Controls.Add(dataGridValidDiameters);
      tabConstructability.Controls.Add(lblValidDiameters);
      tabConstructability.Controls.Add(ckTwoWeldsPerWire);
      tabConstructability.Controls.Add(ucMinOverlapping);
      tabConstructability.Controls.Add(ucMaxDiamAtWelding);
      tabConstructability.Controls.Add(ucYDirIncrement);
      tabConstructability.Controls.Add(ucXDirIncrement);
      tabConstructability.Controls.Add(ucMinWireLength);
      tabConstructability.Controls.Add(ucMaxWireLength);
      tabConstructability.Controls.Add(ucMinCFSWidth);
      tabConstructability.Controls.Add(ucMaxCFSWidth);
      tabConstructability.Controls.Add(ucMinCFSLength);
      tabConstructability.Controls.Add(ucMaxCFSLength);
      tabConstructability.Location = new System.Drawing.Point(4, 22);
      tabConstructability.Name = "tabConstructability";
      tabConstructability.Padding = new System.Windows.Forms.Padding(3);
      tabConstructability.Size = new System.Drawing.Size(491, 488);
      tabConstructability.TabIndex = 0;
      tabConstructability.Text = "tabConstructability";
      tabConstructability.UseVisualStyleBackColor = true;
      // 
      // dataGridValidDiameters
      // 
      dataGridValidDiameters.AllowUserToResizeColumns = false;
      dataGridValidDiameters.AllowUserToResizeRows = false;
      dataGridValidDiameters.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
      dataGridValidDiameters.ColumnHeadersHeight = 4;
      dataGridValidDiameters.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
      dataGridValidDiameters.Location = new System.Drawing.Point(306, 338);
      dataGridValidDiameters.Name = "dataGridValidDiameters";
      dataGridValidDiameters.RowHeadersVisible = false;
      dataGridValidDiameters.RowHeadersWidth = 22;
      dataGridValidDiameters.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
      dataGridValidDiameters.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
      dataGridValidDiameters.Size = new System.Drawing.Size(136, 119);
      dataGridValidDiameters.TabIndex = 16;
      dataGridValidDiameters.CellValidated += dataGridValidDiameters_CellValidated;
      dataGridValidDiameters.CellValidating += dataGridValidDiameters_CellValidating;
      // 
      // lblValidDiameters
      // 
      lblValidDiameters.AutoSize = true;
      lblValidDiameters.Location = new System.Drawing.Point(7, 338);
      lblValidDiameters.Name = "lblValidDiameters";
      lblValidDiameters.Size = new System.Drawing.Size(35, 13);
      lblValidDiameters.TabIndex = 12;
      lblValidDiameters.Text = "label1";
      // 
      // ckTwoWeldsPerWire
      // 
      ckTwoWeldsPerWire.AutoSize = true;
      ckTwoWeldsPerWire.Location = new System.Drawing.Point(10, 465);
      ckTwoWeldsPerWire.Name = "ckTwoWeldsPerWire";
      ckTwoWeldsPerWire.Size = new System.Drawing.Size(80, 17);
      ckTwoWeldsPerWire.TabIndex = 11;
      ckTwoWeldsPerWire.Text = "checkBox1";
      ckTwoWeldsPerWire.UseVisualStyleBackColor = true;
      // 
      // ucMinOverlapping
      // 
      ucMinOverlapping._LabelName = "labelForTextBox";
      ucMinOverlapping._ValueUnitType = UiValidator.UiUnitType.UT_Length;
      ucMinOverlapping.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      ucMinOverlapping.EnabledTextBox = true;
      ucMinOverlapping.ErrorBackColor = System.Drawing.Color.FromArgb(247, 130, 132);
      ucMinOverlapping.ErrorForeColor = System.Drawing.Color.Black;
      ucMinOverlapping.Label = "labelText";
      ucMinOverlapping.Location = new System.Drawing.Point(6, 304);
      ucMinOverlapping.MaxLength = 32767;
      ucMinOverlapping.Name = "ucMinOverlapping";
      ucMinOverlapping.NameTextBox = "textBoxToValidate";
      ucMinOverlapping.Size = new System.Drawing.Size(479, 28);
      ucMinOverlapping.TabIndex = 9;
      ucMinOverlapping.TextBoxSize = 181;
      ucMinOverlapping.VisibleTextBox = true;
      // 
      // ucMaxDiamAtWelding
      // 
      ucMaxDiamAtWelding._LabelName = "labelForTextBox";
      ucMaxDiamAtWelding._ValueUnitType = UiValidator.UiUnitType.UT_Length;
      ucMaxDiamAtWelding.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      ucMaxDiamAtWelding.EnabledTextBox = true;
      ucMaxDiamAtWelding.ErrorBackColor = System.Drawing.Color.FromArgb(247, 130, 132);
      ucMaxDiamAtWelding.ErrorForeColor = System.Drawing.Color.Black;
      ucMaxDiamAtWelding.Label = "labelText";
      ucMaxDiamAtWelding.Location = new System.Drawing.Point(6, 271);
      ucMaxDiamAtWelding.MaxLength = 32767;
      ucMaxDiamAtWelding.Name = "ucMaxDiamAtWelding";
      ucMaxDiamAtWelding.NameTextBox = "textBoxToValidate";
      ucMaxDiamAtWelding.Size = new System.Drawing.Size(479, 28);
      ucMaxDiamAtWelding.TabIndex = 8;
      ucMaxDiamAtWelding.TextBoxSize = 181;
      ucMaxDiamAtWelding.VisibleTextBox = true;
      // 
      // ucYDirIncrement
      // 
      ucYDirIncrement._LabelName = "labelForTextBox";
      ucYDirIncrement._ValueUnitType = UiValidator.UiUnitType.UT_Reinforcement_Spacing;
      ucYDirIncrement.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      ucYDirIncrement.EnabledTextBox = true;
      ucYDirIncrement.ErrorBackColor = System.Drawing.Color.FromArgb(247, 130, 132);
      ucYDirIncrement.ErrorForeColor = System.Drawing.Color.Black;
      ucYDirIncrement.Label = "labelText";
      ucYDirIncrement.Location = new System.Drawing.Point(6, 238);
      ucYDirIncrement.MaxLength = 32767;
      ucYDirIncrement.Name = "ucYDirIncrement";
      ucYDirIncrement.NameTextBox = "textBoxToValidate";
      ucYDirIncrement.Size = new System.Drawing.Size(479, 28);
      ucYDirIncrement.TabIndex = 7;
      ucYDirIncrement.TextBoxSize = 181;
      ucYDirIncrement.VisibleTextBox = true;
      // 
      // ucXDirIncrement
      // 
      ucXDirIncrement._LabelName = "labelForTextBox";
      ucXDirIncrement._ValueUnitType = UiValidator.UiUnitType.UT_Reinforcement_Spacing;
      ucXDirIncrement.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      ucXDirIncrement.EnabledTextBox = true;
      ucXDirIncrement.ErrorBackColor = System.Drawing.Color.FromArgb(247, 130, 132);
      ucXDirIncrement.ErrorForeColor = System.Drawing.Color.Black;
      ucXDirIncrement.Label = "labelText";
      ucXDirIncrement.Location = new System.Drawing.Point(6, 205);
      ucXDirIncrement.MaxLength = 32767;
      ucXDirIncrement.Name = "ucXDirIncrement";
      ucXDirIncrement.NameTextBox = "textBoxToValidate";
      ucXDirIncrement.Size = new System.Drawing.Size(479, 28);
      ucXDirIncrement.TabIndex = 6;
      ucXDirIncrement.TextBoxSize = 181;
      ucXDirIncrement.VisibleTextBox = true;
      // 
      // ucMinWireLength
      // 
      ucMinWireLength._LabelName = "labelForTextBox";
      ucMinWireLength._ValueUnitType = UiValidator.UiUnitType.UT_Reinforcement_Length;
      ucMinWireLength.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      ucMinWireLength.EnabledTextBox = true;
      ucMinWireLength.ErrorBackColor = System.Drawing.Color.FromArgb(247, 130, 132);
      ucMinWireLength.ErrorForeColor = System.Drawing.Color.Black;
      ucMinWireLength.Label = "labelText";
      ucMinWireLength.Location = new System.Drawing.Point(6, 172);
      ucMinWireLength.MaxLength = 32767;
      ucMinWireLength.Name = "ucMinWireLength";
      ucMinWireLength.NameTextBox = "textBoxToValidate";
      ucMinWireLength.Size = new System.Drawing.Size(479, 28);
      ucMinWireLength.TabIndex = 5;
      ucMinWireLength.TextBoxSize = 181;
      ucMinWireLength.VisibleTextBox = true;
      // 
      // ucMaxWireLength
      // 
      ucMaxWireLength._LabelName = "labelForTextBox";
      ucMaxWireLength._ValueUnitType = UiValidator.UiUnitType.UT_Reinforcement_Length;
      ucMaxWireLength.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      ucMaxWireLength.EnabledTextBox = true;
      ucMaxWireLength.ErrorBackColor = System.Drawing.Color.FromArgb(247, 130, 132);
      ucMaxWireLength.ErrorForeColor = System.Drawing.Color.Black;
      ucMaxWireLength.Label = "labelText";
      ucMaxWireLength.Location = new System.Drawing.Point(6, 139);
      ucMaxWireLength.MaxLength = 32767;
      ucMaxWireLength.Name = "ucMaxWireLength";
      ucMaxWireLength.NameTextBox = "textBoxToValidate";
      ucMaxWireLength.Size = new System.Drawing.Size(479, 28);
      ucMaxWireLength.TabIndex = 4;
      ucMaxWireLength.TextBoxSize = 181;
      ucMaxWireLength.VisibleTextBox = true;
      // 
      // ucMinCFSWidth
      // 
      ucMinCFSWidth._LabelName = "labelForTextBox";
      ucMinCFSWidth._ValueUnitType = UiValidator.UiUnitType.UT_Length;
      ucMinCFSWidth.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      ucMinCFSWidth.EnabledTextBox = true;
      ucMinCFSWidth.ErrorBackColor = System.Drawing.Color.FromArgb(247, 130, 132);
      ucMinCFSWidth.ErrorForeColor = System.Drawing.Color.Black;
      ucMinCFSWidth.Label = "labelText";
      ucMinCFSWidth.Location = new System.Drawing.Point(6, 106);
      ucMinCFSWidth.MaxLength = 32767;
      ucMinCFSWidth.Name = "ucMinCFSWidth";
      ucMinCFSWidth.NameTextBox = "textBoxToValidate";
      ucMinCFSWidth.Size = new System.Drawing.Size(479, 28);
      ucMinCFSWidth.TabIndex = 3;
      ucMinCFSWidth.TextBoxSize = 181;
      ucMinCFSWidth.VisibleTextBox = true;
      // 
      // ucMaxCFSWidth
      // 
      ucMaxCFSWidth._LabelName = "labelForTextBox";
      ucMaxCFSWidth._ValueUnitType = UiValidator.UiUnitType.UT_Length;
      ucMaxCFSWidth.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      ucMaxCFSWidth.EnabledTextBox = true;
      ucMaxCFSWidth.ErrorBackColor = System.Drawing.Color.FromArgb(247, 130, 132);
      ucMaxCFSWidth.ErrorForeColor = System.Drawing.Color.Black;
      ucMaxCFSWidth.Label = "labelText";
      ucMaxCFSWidth.Location = new System.Drawing.Point(6, 73);
      ucMaxCFSWidth.MaxLength = 32767;
      ucMaxCFSWidth.Name = "ucMaxCFSWidth";
      ucMaxCFSWidth.NameTextBox = "textBoxToValidate";
      ucMaxCFSWidth.Size = new System.Drawing.Size(479, 28);
      ucMaxCFSWidth.TabIndex = 2;
      ucMaxCFSWidth.TextBoxSize = 181;
      ucMaxCFSWidth.VisibleTextBox = true;
      // 
      // ucMinCFSLength
      // 
      ucMinCFSLength._LabelName = "labelForTextBox";
      ucMinCFSLength._ValueUnitType = UiValidator.UiUnitType.UT_Length;
      ucMinCFSLength.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      ucMinCFSLength.EnabledTextBox = true;
      ucMinCFSLength.ErrorBackColor = System.Drawing.Color.FromArgb(247, 130, 132);
      ucMinCFSLength.ErrorForeColor = System.Drawing.Color.Black;
      ucMinCFSLength.Label = "labelText";
      ucMinCFSLength.Location = new System.Drawing.Point(6, 39);
      ucMinCFSLength.MaxLength = 32767;
      ucMinCFSLength.Name = "ucMinCFSLength";
      ucMinCFSLength.NameTextBox = "textBoxToValidate";
      ucMinCFSLength.Size = new System.Drawing.Size(479, 28);
      ucMinCFSLength.TabIndex = 1;
      ucMinCFSLength.TextBoxSize = 181;
      ucMinCFSLength.VisibleTextBox = true;
      // 
      // ucMaxCFSLength
      // 
      ucMaxCFSLength._LabelName = "text";
      ucMaxCFSLength._ValueUnitType = UiValidator.UiUnitType.UT_Length;
      ucMaxCFSLength.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      ucMaxCFSLength.EnabledTextBox = true;
      ucMaxCFSLength.ErrorBackColor = System.Drawing.Color.FromArgb(247, 130, 132);
      ucMaxCFSLength.ErrorForeColor = System.Drawing.Color.Black;
      ucMaxCFSLength.Label = "labelText";
      ucMaxCFSLength.Location = new System.Drawing.Point(6, 6);
      ucMaxCFSLength.MaxLength = 32767;
      ucMaxCFSLength.Name = "ucMaxCFSLength";
      ucMaxCFSLength.NameTextBox = "textBoxToValidate";
      ucMaxCFSLength.Size = new System.Drawing.Size(479, 28);
      ucMaxCFSLength.TabIndex = 0;
      ucMaxCFSLength.TextBoxSize = 181;
      ucMaxCFSLength.VisibleTextBox = true;
      // 
      // cmdOk
      // 
      cmdOk.Location = new System.Drawing.Point(346, 533);
      cmdOk.Name = "cmdOk";
      cmdOk.Size = new System.Drawing.Size(75, 23);
      cmdOk.TabIndex = 1;
      cmdOk.Text = "bnOK";
      cmdOk.UseVisualStyleBackColor = true;
      cmdOk.Click += cmdOk_Click;
      // 
      // cmdCancel
      // 
      cmdCancel.DialogResult = DialogResult.Cancel;
      cmdCancel.Location = new System.Drawing.Point(427, 533);
      cmdCancel.Name = "cmdCancel";
      cmdCancel.Size = new System.Drawing.Size(75, 23);
      cmdCancel.TabIndex = 2;
      cmdCancel.Text = "bnCancel";
      cmdCancel.UseVisualStyleBackColor = true;
      cmdCancel.Click += cmdCancel_Click;
      // 
      // DlgCFSConfig
      // 
      AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
      AutoScaleMode = AutoScaleMode.Font;
      ClientSize = new System.Drawing.Size(524, 568);
      Controls.Add(cmdCancel);
      Controls.Add(cmdOk);
      Controls.Add(tabSettings);
      FormBorderStyle = FormBorderStyle.FixedToolWindow;
      Name = "DlgCFSConfig";
      ShowIcon = false;
      ShowInTaskbar = false;
      Text = "DlgCFSConfig";
      Load += OnLoad;
      HelpRequested += DlgCFSConfig_HelpRequested;
      tabSettings.ResumeLayout(false);
      tabConstructability.ResumeLayout(false);
      tabConstructability.PerformLayout();
      ((ISupportInitialize)dataGridValidDiameters).EndInit();
      ResumeLayout(false);
    }
  }
}
