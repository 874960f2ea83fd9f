/*
 * Shows a modal dialog for CAM export: the user picks one or more export formats (two UniCAM
 * versions, PXML, UXML), an output folder and options, and the caller reads the choices back
 * through the public properties. On Load the dialog restores the last choices from the
 * recently-used store under one dictionary key. When Generate is clicked, it checks the output
 * folder by creating it and a test file inside it, and it rejects an empty format selection. It
 * saves the choices back only when all checks pass. Generate and Cancel close the dialog through
 * their DialogResult values; setting DialogResult back to None keeps the dialog open after a
 * failed check.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Jalranix.ZALRERIO;
using RalraNia;
using Autodesk.Precast.UI.Config;
using Autodesk.Precast.UI.General;
using Autodesk.Revit.DB;

namespace Autodesk.Precast.UI.CNC
{
    public class CNCSettingsForm : Form
    {
        /// <summary>
        /// All settings go into one dictionary of the recently-used store, found under this key;
        /// the constants below are the entry keys. Values are stored as invariant-culture strings
        /// and parsed back with the same culture.
        /// </summary>
        private const string mruKeyName = "CNCSettingsForm";
        private const string mruOutputPath = "CNCOutputPath";
        private const string mruUniCAM52 = "UniCAM52";
        private const string mruUniCAM6 = "UniCAM6";
        private const string mruPXML13 = "PXML13";
        private const string mruUXML701 = "UXML701";
        private const string mruMultipleFiles = "mruMultipleFiles";
        private const string mruSubfolderElementType = "mruSubfolderElementType";
        private const string mruCNConShopDWG = "mruCNConShopDWG";
        private const string mruOverwrite = "mruOverwrite";
        private const string mruGenCamOnly = "mruGenCamOnly";
        private const string mruTurnedElement = "mruTurnedElement";
        // DB133639
        private const string mruProductionTableWidth = "mruProductionTableWidth";
        /// <summary>
        /// Stays null until the Load handler runs, so saveMruData works only once the form has been
        /// loaded.
        /// </summary>
        private ItRecentlyUsed mru = null;

        private System.ComponentModel.IContainer components = null;
        private GroupBox grpCamExportType;
        private CheckBox chkPXML13;
        private CheckBox chkUniCAM52;
        private GroupBox grpCamExportSettings;
        private Button cmdCamGenerate;
        private Button cmdCancel;
        private UserControlConfigurationCNC userControlConfigurationUniCAM;
        private CheckBox chkUniCAM60;
        private LinkLabel linkLabelHelp;
        private CheckBox chkUXML701;
        private ItTabControl itTabControl1;
        private TabPage tpCAMFormats;
        private TabPage tpElementProperties;
        private GroupBox grpElementPropertiesDoubleWall;
        private CheckBox cbTurnedElement;
        private ItUserControlLabelTextBox ucProductionTableWidth;

        public Document Doc { get; set; }

        /// <summary>
        /// Both default to true. AssemblyPrecastSelected is one of the conditions for enabling the
        /// multiple-elements-in-one-file option, so callers should set it before the form is shown.
        /// </summary>
        public bool AssemblyGeneralSelected { get; set; } = true;
        public bool AssemblyPrecastSelected { get; set; } = true;

        private static readonly string helpLink = Localisation.Localise("helpLinkCNCSettings");

        public CNCSettingsForm(Document doc)
        {
            // The designer must run first, because the lines below reach into
            // ucProductionTableWidth and itTabControl1.
            InitializeComponent();

            Doc = doc;

            // DB133639
            ((IValidatable)ucProductionTableWidth).ValidatedEventHandler += userControl_Validated;
            // Rejects negative widths. Together with the handler above, the Generate button's
            // enabled state follows the validity of this field.
            ucProductionTableWidth.addDoubleValidityCheck(
                ItBaseExtensions.Ge, 0.0, UiValidator.msgMustBeGreaterThenOrEqual);

            // RemoveAt(1) removes the Element Properties tab because InitializeComponent adds
            // tpCAMFormats first and tpElementProperties second; changing that order would remove
            // the wrong tab.
            if ( ! DbgModesContainer.Instance().CamExportShowElementPropertiesTab)
            {
                // Remove the "Element Properties" tab
                itTabControl1.TabPages.RemoveAt(1);
            }

            Localisation.Localise(this);
        }

        //DB133639
        public void userControl_Validated(object sender, EventArgs args)
        {
            // Runs on every validation result from the width field and passes the form and the
            // Generate button to ToggleControlEnableState.
            ValidatableUserControl.ToggleControlEnableState(this, cmdCamGenerate);
        }

        public bool DoUniCAM52 => chkUniCAM52.Checked;
        public bool DoUniCAM6 => chkUniCAM60.Checked;
        public bool DoPXML13 => chkPXML13.Checked;
        public bool DoUXML701 => chkUXML701.Checked;
        /// <summary>
        /// These properties read the live controls, so they reflect whatever the enable rules below
        /// have forced, for example unchecked when PXML is off.
        /// </summary>
        public bool MultipleEmenentInAFile => userControlConfigurationUniCAM.chkCamMultipleElementsInOneFile.Checked;
        public bool CreateSubfoldersForeEachProductType => userControlConfigurationUniCAM.chkCamOneFolderPerElementType.Checked;
        public bool OverwriteExistingFiles => userControlConfigurationUniCAM.chkCamOverwriteWithoutPrompting.Checked;
        public bool GenCamOnly => userControlConfigurationUniCAM.chkGenCamOnly.Checked;
        public string OutputPath
        {
            get => userControlConfigurationUniCAM.textBoxPath.Text;
            set => userControlConfigurationUniCAM.textBoxPath.Text = value;
        }
        // DB133883
        public bool TurnedElement => cbTurnedElement.Checked;
        // DB133639
        public double ProductionTableWidth => ucProductionTableWidth.DoubleValue;

        private void EventHandlerFunc_Load(object sender, EventArgs e)
        {
            // The store is loaded before the fields are filled from it, and the folder picker is
            // hooked only after that.
            mru = ItRecentlyUsed.getRecentlyUsedData();
            showMruDataInDialog();
            userControlConfigurationUniCAM.SelectPath += 
                SelectPath;
        }

        /// <summary>
        /// Booleans are written as "True" or "False" and the width as an invariant-culture number
        /// such as "2.5", which is the form that showMruDataInDialog parses back. The
        /// CNC-on-shop-drawing box is persisted here although no property exposes it.
        /// </summary>
        private void saveMruData()
        {
            var d = mru.getLiveDict(mruKeyName);
            d[mruUniCAM52] = chkUniCAM52.Checked.ToString(CultureInfo.InvariantCulture);
            d[mruUniCAM6] = chkUniCAM60.Checked.ToString(CultureInfo.InvariantCulture);
            d[mruPXML13] = chkPXML13.Checked.ToString(CultureInfo.InvariantCulture);
            d[mruUXML701] = chkUXML701.Checked.ToString(CultureInfo.InvariantCulture);
            d[mruOutputPath] = userControlConfigurationUniCAM.textBoxPath.Text;
            d[mruMultipleFiles] = userControlConfigurationUniCAM.chkCamMultipleElementsInOneFile.Checked.ToString(CultureInfo.InvariantCulture);
            d[mruSubfolderElementType] = userControlConfigurationUniCAM.chkCamOneFolderPerElementType.Checked.ToString(CultureInfo.InvariantCulture);
            d[mruCNConShopDWG] = userControlConfigurationUniCAM.checkBoxCNConShopDWG.Checked.ToString(CultureInfo.InvariantCulture);
            d[mruOverwrite] = userControlConfigurationUniCAM.chkCamOverwriteWithoutPrompting.Checked.ToString(CultureInfo.InvariantCulture);
            d[mruGenCamOnly] = userControlConfigurationUniCAM.chkGenCamOnly.Checked.ToString(CultureInfo.InvariantCulture);
            // DB133883
            d[mruTurnedElement] = cbTurnedElement.Checked.ToString(CultureInfo.InvariantCulture);
            // DB133639
            d[mruProductionTableWidth] = ucProductionTableWidth.DoubleValue.ToString(CultureInfo.InvariantCulture);
            
            mru.saveRecentlyUsedData(true);
        }

        private void showMruDataInDialog()
        {
            // Hooked before the resets and restores below, so any change to the gen-CAM-only box
            // from here on reapplies the multiple-elements rule. This method is called only from
            // Load, so the handler is attached once.
            userControlConfigurationUniCAM.chkGenCamOnly.CheckedChanged += new EventHandler(chkGenCamOnly_CheckedChanged);
            var dict = mru.getLiveDict(mruKeyName);
            // Every box is cleared first, so a key missing from the store leaves its box unchecked
            // instead of keeping the designer state.
            chkUniCAM52.Checked = false;
            chkUniCAM60.Checked = false;
            chkPXML13.Checked = false;
            chkUXML701.Checked = false;
            userControlConfigurationUniCAM.chkCamMultipleElementsInOneFile.Checked = false;
            userControlConfigurationUniCAM.chkCamOneFolderPerElementType.Checked = false;
            userControlConfigurationUniCAM.checkBoxCNConShopDWG.Checked = false;
            userControlConfigurationUniCAM.chkCamOverwriteWithoutPrompting.Checked = false;
            userControlConfigurationUniCAM.chkGenCamOnly.Checked = false;
            
            if ( dict.TryGetValue(mruOutputPath, out string outputPathMru))
            {
                userControlConfigurationUniCAM.textBoxPath.Text = outputPathMru;
            }
            else
            {
                userControlConfigurationUniCAM.textBoxPath.Text = "";
            }

            // A missing key leaves the box as it is, which is false after the resets above. A
            // stored value that fails to parse also unchecks the box, because TryParse sets result
            // to false: "True" checks it, while "yes" clears it.
            var updateFields = new Action<CheckBox, string>((box, key) =>
            {
                if (dict.TryGetValue(key, out var valueString))
                {
                    bool.TryParse(valueString, out var result);
                    box.Checked = result;
                }
            });
            
            updateFields(chkUniCAM52, mruUniCAM52);
            updateFields(chkUniCAM60, mruUniCAM6);
            updateFields(chkPXML13, mruPXML13);
            updateFields(chkUXML701, mruUXML701);
            updateFields(userControlConfigurationUniCAM.chkCamMultipleElementsInOneFile, mruMultipleFiles);
            updateFields(userControlConfigurationUniCAM.chkCamOneFolderPerElementType, mruSubfolderElementType);
            updateFields(userControlConfigurationUniCAM.checkBoxCNConShopDWG, mruCNConShopDWG);
            updateFields(userControlConfigurationUniCAM.chkCamOverwriteWithoutPrompting, mruOverwrite);
            updateFields(userControlConfigurationUniCAM.chkGenCamOnly, mruGenCamOnly);
            // DB133883
            updateFields(cbTurnedElement, mruTurnedElement);

            // DB133639
            if (dict.TryGetValue(mruProductionTableWidth, out var valueProductionTableWidth))
            {
                double dValue = 0.0;
                if (double.TryParse(valueProductionTableWidth, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out dValue))
                {
                    ucProductionTableWidth.DoubleValue = dValue;
                }
                else
                {
                    ucProductionTableWidth.DoubleValue = ItConstants.productionTableWidth;
                }
            }
            else
            {
                ucProductionTableWidth.DoubleValue = ItConstants.productionTableWidth;
            }

            // Needed because OnCheckedPXML fires only when the PXML box actually changes; if PXML
            // stays false through the reset and the restore, no event runs to disable the
            // multiple-elements option.
            if (chkPXML13.Checked == false)
            {
                userControlConfigurationUniCAM.chkCamMultipleElementsInOneFile.Checked = false;
                userControlConfigurationUniCAM.chkCamMultipleElementsInOneFile.Enabled = false;
            }
        }

        /// <summary>
        /// Same rule as OnCheckedPXML: multiple elements in one file is available only when PXML is
        /// checked, a precast assembly is selected and gen-CAM-only is off. When the option is
        /// disabled it is also unchecked, so the MultipleEmenentInAFile property never reports true
        /// for a greyed-out box.
        /// </summary>
        private void chkGenCamOnly_CheckedChanged(object sender, EventArgs e)
        {
            bool bdoPXML = chkPXML13.Checked && AssemblyPrecastSelected && !userControlConfigurationUniCAM.chkGenCamOnly.Checked;
            userControlConfigurationUniCAM.chkCamMultipleElementsInOneFile.Enabled = bdoPXML;
            if (bdoPXML == false)
            {
                userControlConfigurationUniCAM.chkCamMultipleElementsInOneFile.Checked = false;
            }
        }

        /// <summary>
        /// The button's DialogResult is Yes, so the dialog closes after this handler unless a check
        /// resets DialogResult to None. The path is checked first, then the formats, and only a
        /// passing attempt is written to the store.
        /// </summary>
        private void EventHandlerFunc_GenerateCNCFile(object sender, EventArgs e)
        {  
            if (CheckOutputPath() == false)
            {
                DialogResult = DialogResult.None;
                return;
            }

            // Despite its name, the method returns true when no format is checked, and that is the
            // case that blocks generation here.
            if(IsAtLeastOneFormatSelected())
            {
                // No settings selected, show error
                MivoVel.ModalDialog.Show(_errorTitleNoOutputFormatSelected, _errorMessageNoOutputFormatSelected, MivoVel.ModalDialogButtons.Ok, MivoVel.ModalDialogResult.Ok);
                DialogResult = DialogResult.None;
                return;
            }

            saveMruData();
        }

        private bool IsAtLeastOneFormatSelected()
        {
	        // True only when all four format boxes are unchecked.
	        return !DoPXML13 && !DoUniCAM52 && !DoUniCAM6 && !DoUXML701;
        }

        /// <summary>
        /// An empty or whitespace-only path reports its own message. Otherwise the folder is
        /// created and then a test file is written in it. An access-denied failure shows the
        /// security message, which takes precedence over the generic invalid-path message.
        /// </summary>
        private bool CheckOutputPath()
        {
            if (TestOutputPathStringValid() == false)
            {
                return false;
            }

            // This initial value is always overwritten by the out argument below.
            var createHasSecurityError = true;

            var createOutputPathFolderOk = CreateOutputPathFolder(out var dir, out createHasSecurityError);
            if (createOutputPathFolderOk)
            {
                createOutputPathFolderOk = TestFileCreation(dir, out createHasSecurityError);
            }

            if (createHasSecurityError)
            {
                MivoVel.ModalDialog.Show(_errorTitleOutputPathSecurityError, _errorMessageOutputPathSecurityError, MivoVel.ModalDialogButtons.Close, MivoVel.ModalDialogResult.Close); 
                return false;
            }

            if (createOutputPathFolderOk == false)
            {

                MivoVel.ModalDialog.Show(_errorTitleInvalidOutputPath, _errorMessageInvalidOutputPath, MivoVel.ModalDialogButtons.Close, MivoVel.ModalDialogResult.Close); 
                return false;
            }
            return true;
        }

        /// <summary>
        /// Directory.CreateDirectory creates every missing level and returns the existing directory
        /// if it is already there. UnauthorizedAccessException sets securityProblem. Any other
        /// exception, such as an invalid character or an IO error, only returns false.
        /// </summary>
        private bool CreateOutputPathFolder(out DirectoryInfo dir,
            out bool securityProblem)
        {
            var retVal = false;
            securityProblem = false;
            dir = null;

            try
            {
                dir = Directory.CreateDirectory(OutputPath);
                retVal = ItBaseExtensions.isNotNull(dir);
            }
            catch (UnauthorizedAccessException ex)
            {
                ItBaseExtensions.unused(ex);
                securityProblem = true;
            }
            catch (Exception ex)
            {
                ItBaseExtensions.unused(ex);
            }

            return retVal;
        }

        private bool TestOutputPathStringValid()
        {
            if (string.IsNullOrWhiteSpace(OutputPath))
            {
                MivoVel.ModalDialog.Show(_errorTitleNoOutputPath, _errorMessageNoOutputPath, MivoVel.ModalDialogButtons.Ok, MivoVel.ModalDialogResult.Ok);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Picks a random file name and, if that file exists, tries one more; if both exist, the
        /// test fails without writing. The file is created, created again (which overwrites it) and
        /// then deleted, which checks create, overwrite and delete rights in the folder. Access
        /// denied is reported as a security problem, and any other exception simply fails.
        /// </summary>
        private static bool TestFileCreation(DirectoryInfo dir,
            out bool securityProblem)
        {
            var retVal = true;
            securityProblem = false;
            try
            {
                var fileName = Path.GetRandomFileName();
                var fileNameAbsolute = Path.Combine(dir.FullName, fileName);
                var file = new FileInfo(fileNameAbsolute);
                if (file.Exists)
                {
                    fileName = Path.GetRandomFileName();
                    fileNameAbsolute = Path.Combine(dir.FullName, fileName);
                    file = new FileInfo(fileNameAbsolute);
                    if (file.Exists)
                    {
                        retVal = false;
                    }
                }

                if (retVal)
                {
                    var fileStream = file.Create();
                    fileStream.Close();
                    fileStream = file.Create();
                    fileStream.Close();
                    file.Delete();
                }
            }
            catch (UnauthorizedAccessException ex)
            {
                ItBaseExtensions.unused(ex);

                securityProblem = true;
                retVal = false;
            }
            catch (Exception ex)
            {
                ItBaseExtensions.unused(ex);
                retVal = false;
            }

            return retVal;
        }

        private void SelectPath(object sender, EventArgs e)
        {
            var folderSelector = new FolderBrowserDialog();
            folderSelector.Description = Localisation.Localise("descSelectTargetFolder");

            // With no path set, the picker starts at the separator alone, for example "\", which
            // GetFullPath resolves to the root of the current drive.
            var defaultLocation = string.IsNullOrWhiteSpace(OutputPath) ? Path.DirectorySeparatorChar.ToString() : OutputPath;

            try
            {
                // GetFullPath throws on malformed paths; in that case the picker opens at its own
                // default location instead.
                folderSelector.SelectedPath = Path.GetFullPath(defaultLocation);
            }
            catch (Exception ex)
            {
                ItBaseExtensions.unused(ex);
            }
            
            var result = folderSelector.ShowDialog(this);

            // On Cancel the current path is kept unchanged.
            if (result == DialogResult.Cancel)
            {
                return;
            }

            OutputPath = folderSelector.SelectedPath;
        }

        private void linkLabelHelp_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The link label is created hidden, so this opens the localised help link only if the
            // label is made visible; pressing F1 reaches the same link through
            // CNCSettingsForm_HelpRequested.
            Process.Start(helpLink);
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // cmdCancel also has DialogResult Cancel, so the caller sees Cancel and nothing is
            // saved.
            Close();
        }

        /// <summary>
        /// Runs on every PXML toggle and applies the same enable rule as
        /// chkGenCamOnly_CheckedChanged; any change to the rule has to be made in both handlers.
        /// </summary>
        private void OnCheckedPXML(object sender, EventArgs e)
        {
            bool bdoPXML = chkPXML13.Checked && AssemblyPrecastSelected && !userControlConfigurationUniCAM.chkGenCamOnly.Checked;
            userControlConfigurationUniCAM.chkCamMultipleElementsInOneFile.Enabled = bdoPXML;
            if (bdoPXML == false)
            {
                userControlConfigurationUniCAM.chkCamMultipleElementsInOneFile.Checked = false;
            }
        }

        #region Properties 
        /// <summary>
        /// Localised once when the type is initialised, not per dialog instance.
        /// </summary>
        private static readonly string _errorTitleNoOutputPath = Localisation.Localise("error");
        private static readonly string _errorMessageNoOutputPath = Localisation.Localise("errorCNCMessageNoOutputPath");

        private static readonly string _errorTitleInvalidOutputPath = Localisation.Localise("errorCNCTitleInvalidOutputPath");
        private static readonly string _errorMessageInvalidOutputPath = Localisation.Localise("errorCNCMessageInvalidOutputPath");

        private static readonly string _errorTitleNoOutputFormatSelected = Localisation.Localise("errorCNCTitleNoOutputFormatSelected");
        private static readonly string _errorMessageNoOutputFormatSelected = Localisation.Localise("errorCNCMessageNoOutputFormatSelected");

        private static readonly string _errorTitleOutputPathSecurityError = Localisation.Localise("errorCNCTitleOutputPathSecurityError");
        private static readonly string _errorMessageOutputPathSecurityError = Localisation.Localise("errorCNCMessageOutputPathSecurityError");

        #endregion

        private void CNCSettingsForm_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            Process.Start(helpLink);
        }

        /// <summary>
        /// Releases the designer components container, then lets Form dispose the child controls.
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
        /// Designer layout. cmdCamGenerate is the AcceptButton, so pressing Enter runs the same
        /// checks as clicking Generate. The tab add order here fixes the index that the constructor
        /// removes.
        /// </summary>
        private void InitializeComponent()
        {
            cmdCamGenerate = new Button();
            cmdCancel = new Button();
            linkLabelHelp = new LinkLabel();
            itTabControl1 = new ItTabControl();
            tpCAMFormats = new TabPage();
            grpCamExportType = new GroupBox();
            chkUXML701 = new CheckBox();
            chkPXML13 = new CheckBox();
            chkUniCAM60 = new CheckBox();
            chkUniCAM52 = new CheckBox();
            grpCamExportSettings = new GroupBox();
            userControlConfigurationUniCAM = new UserControlConfigurationCNC();
            tpElementProperties = new TabPage();
            grpElementPropertiesDoubleWall = new GroupBox();
            ucProductionTableWidth = new ItUserControlLabelTextBox();
            cbTurnedElement = new CheckBox();
            itTabControl1.SuspendLayout();
            tpCAMFormats.SuspendLayout();
            grpCamExportType.SuspendLayout();
            grpCamExportSettings.SuspendLayout();
            tpElementProperties.SuspendLayout();
            grpElementPropertiesDoubleWall.SuspendLayout();
            SuspendLayout();
            // 
            // cmdCamGenerate
            // 
            cmdCamGenerate.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            cmdCamGenerate.DialogResult = DialogResult.Yes;
            cmdCamGenerate.Location = new System.Drawing.Point(288, 274);
            cmdCamGenerate.Name = "cmdCamGenerate";
            cmdCamGenerate.Size = new System.Drawing.Size(95, 25);
            cmdCamGenerate.TabIndex = 5;
            cmdCamGenerate.Text = "Generate";
            cmdCamGenerate.UseVisualStyleBackColor = true;
            cmdCamGenerate.Click += new EventHandler(EventHandlerFunc_GenerateCNCFile);
            // 
            // cmdCancel
            // 
            cmdCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            cmdCancel.DialogResult = DialogResult.Cancel;
            cmdCancel.Location = new System.Drawing.Point(389, 274);
            cmdCancel.Name = "cmdCancel";
            cmdCancel.Size = new System.Drawing.Size(95, 25);
            cmdCancel.TabIndex = 6;
            cmdCancel.Text = "Cancel";
            cmdCancel.UseVisualStyleBackColor = true;
            cmdCancel.Click += new EventHandler(buttonCancel_Click);
            // 
            // linkLabelHelp
            // 
            linkLabelHelp.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            linkLabelHelp.AutoSize = true;
            linkLabelHelp.Location = new System.Drawing.Point(11, 279);
            linkLabelHelp.Name = "linkLabelHelp";
            linkLabelHelp.Size = new System.Drawing.Size(84, 13);
            linkLabelHelp.TabIndex = 7;
            linkLabelHelp.TabStop = true;
            linkLabelHelp.Text = "Export Settings?";
            linkLabelHelp.Visible = false;
            linkLabelHelp.LinkClicked += new LinkLabelLinkClickedEventHandler(linkLabelHelp_LinkClicked);
            // 
            // itTabControl1
            // 
            itTabControl1.Controls.Add(tpCAMFormats);
            itTabControl1.Controls.Add(tpElementProperties);
            itTabControl1.DrawMode = TabDrawMode.OwnerDrawFixed;
            itTabControl1.Location = new System.Drawing.Point(7, 12);
            itTabControl1.Name = "itTabControl1";
            itTabControl1.SelectedIndex = 0;
            itTabControl1.Size = new System.Drawing.Size(485, 251);
            itTabControl1.TabIndex = 8;
            // 
            // tpCAMFormats
            // 
            tpCAMFormats.BackColor = System.Drawing.SystemColors.Control;
            tpCAMFormats.Controls.Add(grpCamExportType);
            tpCAMFormats.Controls.Add(grpCamExportSettings);
            tpCAMFormats.Location = new System.Drawing.Point(4, 22);
            tpCAMFormats.Name = "tpCAMFormats";
            tpCAMFormats.Padding = new Padding(3);
            tpCAMFormats.Size = new System.Drawing.Size(477, 225);
            tpCAMFormats.TabIndex = 0;
            tpCAMFormats.Text = "CAM Formats";
            // 
            // grpCamExportType
            // 
            grpCamExportType.Controls.Add(chkUXML701);
            grpCamExportType.Controls.Add(chkPXML13);
            grpCamExportType.Controls.Add(chkUniCAM60);
            grpCamExportType.Controls.Add(chkUniCAM52);
            grpCamExportType.Location = new System.Drawing.Point(16, 6);
            grpCamExportType.Name = "grpCamExportType";
            grpCamExportType.Size = new System.Drawing.Size(439, 66);
            grpCamExportType.TabIndex = 0;
            grpCamExportType.TabStop = false;
            grpCamExportType.Text = "Export type";
            // 
            // chkUXML701
            // 
            chkUXML701.AutoSize = true;
            chkUXML701.Location = new System.Drawing.Point(199, 17);
            chkUXML701.Name = "chkUXML701";
            chkUXML701.Size = new System.Drawing.Size(147, 17);
            chkUXML701.TabIndex = 4;
            chkUXML701.Text = "UXML(Unitechnik V7.0.1)";
            chkUXML701.UseVisualStyleBackColor = true;
            // 
            // chkPXML13
            // 
            chkPXML13.AutoSize = true;
            chkPXML13.Location = new System.Drawing.Point(199, 40);
            chkPXML13.Name = "chkPXML13";
            chkPXML13.Size = new System.Drawing.Size(149, 17);
            chkPXML13.TabIndex = 3;
            chkPXML13.Text = "PXML(ProgressXML V1.3)";
            chkPXML13.UseVisualStyleBackColor = true;
            chkPXML13.CheckedChanged += new EventHandler(OnCheckedPXML);
            // 
            // chkUniCAM60
            // 
            chkUniCAM60.AutoSize = true;
            chkUniCAM60.Location = new System.Drawing.Point(10, 40);
            chkUniCAM60.Name = "chkUniCAM60";
            chkUniCAM60.Size = new System.Drawing.Size(147, 17);
            chkUniCAM60.TabIndex = 2;
            chkUniCAM60.Text = "UniCAM(Unitechnik V6.0)";
            chkUniCAM60.UseVisualStyleBackColor = true;
            // 
            // chkUniCAM52
            // 
            chkUniCAM52.AutoSize = true;
            chkUniCAM52.Location = new System.Drawing.Point(10, 20);
            chkUniCAM52.Name = "chkUniCAM52";
            chkUniCAM52.Size = new System.Drawing.Size(147, 17);
            chkUniCAM52.TabIndex = 1;
            chkUniCAM52.Text = "UniCAM(Unitechnik V5.2)";
            chkUniCAM52.UseVisualStyleBackColor = true;
            // 
            // grpCamExportSettings
            // 
            grpCamExportSettings.Controls.Add(userControlConfigurationUniCAM);
            grpCamExportSettings.Location = new System.Drawing.Point(16, 78);
            grpCamExportSettings.Name = "grpCamExportSettings";
            grpCamExportSettings.Size = new System.Drawing.Size(439, 139);
            grpCamExportSettings.TabIndex = 4;
            grpCamExportSettings.TabStop = false;
            grpCamExportSettings.Text = "Export Settings";
            // 
            // userControlConfigurationUniCAM
            // 
            userControlConfigurationUniCAM.Location = new System.Drawing.Point(6, 15);
            userControlConfigurationUniCAM.Name = "userControlConfigurationUniCAM";
            userControlConfigurationUniCAM.Size = new System.Drawing.Size(425, 115);
            userControlConfigurationUniCAM.TabIndex = 0;
            // 
            // tpElementProperties
            // 
            tpElementProperties.BackColor = System.Drawing.SystemColors.Control;
            tpElementProperties.Controls.Add(grpElementPropertiesDoubleWall);
            tpElementProperties.Location = new System.Drawing.Point(4, 22);
            tpElementProperties.Name = "tpElementProperties";
            tpElementProperties.Padding = new Padding(3);
            tpElementProperties.Size = new System.Drawing.Size(477, 225);
            tpElementProperties.TabIndex = 1;
            tpElementProperties.Text = "Element Properties";
            // 
            // grpElementPropertiesDoubleWall
            // 
            grpElementPropertiesDoubleWall.Controls.Add(ucProductionTableWidth);
            grpElementPropertiesDoubleWall.Controls.Add(cbTurnedElement);
            grpElementPropertiesDoubleWall.Location = new System.Drawing.Point(21, 18);
            grpElementPropertiesDoubleWall.Name = "grpElementPropertiesDoubleWall";
            grpElementPropertiesDoubleWall.Size = new System.Drawing.Size(427, 117);
            grpElementPropertiesDoubleWall.TabIndex = 0;
            grpElementPropertiesDoubleWall.TabStop = false;
            grpElementPropertiesDoubleWall.Text = "groupBox1";
            // 
            // ucProductionTableWidth
            // 
            ucProductionTableWidth._LabelName = "Number";
            ucProductionTableWidth._ValueUnitType = UiValidator.UiUnitType.UT_Length;
            ucProductionTableWidth.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            ucProductionTableWidth.EnabledTextBox = true;
            ucProductionTableWidth.ErrorBackColor = System.Drawing.Color.FromArgb(247, 130, 132);
            ucProductionTableWidth.ErrorForeColor = System.Drawing.Color.Black;
            ucProductionTableWidth.Label = "labelText";
            ucProductionTableWidth.Location = new System.Drawing.Point(12, 52);
            ucProductionTableWidth.MaxLength = 32767;
            ucProductionTableWidth.Name = "ucProductionTableWidth";
            ucProductionTableWidth.NameTextBox = "";
            ucProductionTableWidth.Size = new System.Drawing.Size(377, 26);
            ucProductionTableWidth.TabIndex = 44;
            ucProductionTableWidth.TextBoxSize = 182;
            ucProductionTableWidth.VisibleTextBox = false;
            // 
            // cbTurnedElement
            // 
            cbTurnedElement.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            cbTurnedElement.Location = new System.Drawing.Point(12, 29);
            cbTurnedElement.Name = "cbTurnedElement";
            cbTurnedElement.Size = new System.Drawing.Size(211, 17);
            cbTurnedElement.TabIndex = 2;
            cbTurnedElement.Text = "cbTurnedElement";
            cbTurnedElement.UseVisualStyleBackColor = true;
            // 
            // CNCSettingsForm
            // 
            AcceptButton = cmdCamGenerate;
            AutoScaleMode = AutoScaleMode.None;
            CancelButton = cmdCancel;
            ClientSize = new System.Drawing.Size(500, 309);
            Controls.Add(itTabControl1);
            Controls.Add(linkLabelHelp);
            Controls.Add(cmdCancel);
            Controls.Add(cmdCamGenerate);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "CNCSettingsForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            SizeGripStyle = SizeGripStyle.Hide;
            Text = "CAM Export";
            Load += new EventHandler(EventHandlerFunc_Load);
            HelpRequested += new HelpEventHandler(CNCSettingsForm_HelpRequested);
            itTabControl1.ResumeLayout(false);
            tpCAMFormats.ResumeLayout(false);
            grpCamExportType.ResumeLayout(false);
            grpCamExportType.PerformLayout();
            grpCamExportSettings.ResumeLayout(false);
            tpElementProperties.ResumeLayout(false);
            grpElementPropertiesDoubleWall.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
