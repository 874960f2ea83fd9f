/*
 * Shows a Windows Forms dialog for choosing the area and edge reinforcement types of a precast
 * wall part. Create finds the assembly's exterior edge part and builds the dialog from it. On
 * Load, each combo box is filled with a None entry followed by the record names from config. The
 * entry whose config record equals the element's stored reinforcement is then selected; when no
 * record matches, a user-defined entry is added instead. Its values live in per-dialog fields,
 * because no config record holds them. After the dialog closes, the caller reads the results
 * through GetAreaReinforcementType and GetEdgeReinforcementType.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Precast.UI.Config;
using Jalranix.ZALRERIO;
using Jalranix.ZALRERIO.Config;
using Jalranix.ZALRERIO.Reinforcement;
using Jalranix.ZALRERIO.PrecastWall;


namespace Autodesk.Precast.UI.Wall
{
    /// <summary>
    /// Summary description for ItDlgWallProperties.
    /// </summary>
    public class ItDlgWallProperties : System.Windows.Forms.Form
    {
        /// <summary>
        /// Assertion messages, used when the config node for reinforcement types is missing or
        /// Create gets a null assembly.
        /// </summary>
        private const string _strMissingInfo = "Missing info about reinforcement in Config";
        private const string _strWrongParameter = "getInstance of reinforcement dialog should have at least one part as parameter";

        /// <summary>
        /// Unlocalised name written into nameReinfType when a config lookup by name fails;
        /// setSelectedIndex treats this name like an empty one and falls back to the None entry.
        /// </summary>
        private const string _strNone = "None";

        /// <summary>
        /// Convenience member that contains fixed string
        /// </summary>
        private static readonly string _lclStrNone = RalraNia.Localisation.Localise( "cfgNoneSelection" );

        /// <summary>
        /// Set true around a selection change made by code, so the matching SelectedIndexChanged
        /// handler consumes the flag and leaves the edit button alone.
        /// </summary>
        private bool _ignoreAreaReinfTypeChange = false;
        private bool _ignoreEdgeReinfTypeChange = false;

        /// <summary>
        /// Product type, document, element data and wall width all come from the part in the
        /// constructor; the product type picks which config path is read.
        /// </summary>
        private ProductType _productType;

        private Autodesk.Revit.DB.Document _document;
        private ItWallElement _elementData;
        private double _wallWidth;
        /// <summary>
        /// Display help in the user interface
        /// </summary>
        private static readonly string helpLink =
            RalraNia.Localisation.Localise("DlgReinforcementHelpLink");

        /// <summary>
        /// Values of the user-defined entry, kept here because that combo entry has no config
        /// record to rebuild them from.
        /// </summary>
        ItReinfTypeAreaWall _userDefinedAreaReinf = new ItReinfTypeAreaWall();
        ItReinfTypeWallEdge _userDefinedEdgeReinf = new ItReinfTypeWallEdge();
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        // Control declarations
        private System.Windows.Forms.Button cmdCancel;
        private System.Windows.Forms.Button cmdOk;
        private System.Windows.Forms.Panel panelMain;
        private System.Windows.Forms.Label lblAreaReinfType;
        private System.Windows.Forms.ComboBox cboAreaReinfType;
        private System.Windows.Forms.ComboBox cboEdgeReinfType;
        private System.Windows.Forms.Button cmdEditEdgeReinfType;
        private System.Windows.Forms.Label lblEdgeReinfType;
        private System.Windows.Forms.Button cmdEditAreaReinfType;

        /// <summary>
        /// Returns null after an assertion when the assembly is null, and null after posting a
        /// failure against the assembly id when it has no EdgeExterior shell part, so callers must
        /// check the result before showing it.
        /// </summary>
        public static ItDlgWallProperties Create( AssemblyInstance assembly )
        {
            if (assembly == null)
            {
                ItDebug.assert( false, _strWrongParameter );
                return null;
            }
            
            RevitElement<Autodesk.Revit.DB.Part> part = assembly.getPartOfShellType( ShellType.EdgeExterior );
            if (part.isNull())
            {
                ItFailures.PostFailure (ItFailures.InvalidPartReinforcement, assembly.Id);
                return null;
            }

            ItDlgWallProperties wallProperties = new ItDlgWallProperties(part);
            return wallProperties;
        }

        /// <summary>
        /// Builds a new object on every call, so the caller's changes never reach
        /// _userDefinedAreaReinf. The user-defined entry yields a copy of the stored values. Any
        /// other entry is read by name from the area-type config node. If readFromConfig returns
        /// false, the name becomes "None", and a missing config node gives null.
        /// </summary>
        public ItReinfTypeAreaWall GetAreaReinforcementType()
        {
            string reinforcementType = this.cboAreaReinfType.Text;

            ItReinfTypeAreaWall area = new ItReinfTypeAreaWall();
            if (reinforcementType == ItReinfType._lclStrUserDefinedReinf)
            {
                area.copyFrom(this._userDefinedAreaReinf);
            }
            else
            {
                ItCfgNode configNode = ItConfig.getNode(this._document, ItConfig.getPathReinfTypes(ReinforcementType.AREA, _productType));
                if (configNode != null)
                {
                    area.setDocument(this._document);
                    if (!area.readFromConfig(reinforcementType, configNode))
                    {
                        area.nameReinfType = _strNone;
                    }
                }
                else
                {
                    ItDebug.assert(false, _strMissingInfo);
                    area = null;
                }
            }
            return area;
        }

        /// <summary>
        /// Edge counterpart of GetAreaReinforcementType, reading the edge-type config path and the
        /// stored user-defined edge values.
        /// </summary>
        public ItReinfTypeWallEdge GetEdgeReinforcementType()
        {
            string reinforcementType = this.cboEdgeReinfType.Text;

            ItReinfTypeWallEdge edge = new ItReinfTypeWallEdge();
            if (reinforcementType == ItReinfType._lclStrUserDefinedReinf)
            {
                edge.copyFrom(this._userDefinedEdgeReinf);
            }
            else
            {
                ItCfgNode configNode = ItConfig.getNode(this._document, ItConfig.getPathReinfTypes(ReinforcementType.EDGE, _productType));
                if (configNode != null)
                {
                    edge.setDocument(this._document);
                    if (!edge.readFromConfig(reinforcementType, configNode))
                    {
                        edge.nameReinfType = _strNone;
                    }
                }
                else
                {
                    ItDebug.assert(false, _strMissingInfo);
                    edge = null;
                }
            }

            return edge;
        }


        /// <summary>
        /// Private constructor because we do not allow creating an object without a parameter
        /// </summary>
        private ItDlgWallProperties()
        {
            // InitializeComponent must run first so that the controls exist before the form is
            // localised.
            InitializeComponent();

            RalraNia.Localisation.Localise(this);
        }

        /// <summary>
        /// Main constructor
        /// </summary>
        /// <param name="part"></param>
        private ItDlgWallProperties( RevitElement<Autodesk.Revit.DB.Part> part )
            : this()
        {
            // Document and product type are read before the null check; with a null part
            // _elementData stays null, and loadData later asserts and leaves the combo boxes
            // empty.
            this._document = part.Document;
            this._productType = part.productType();

            if (part.isNull())
                return;

            // The loaded element data may be null, which loadData guards against.
            this._elementData = part.load<ItWallElement>(ItWallElement.guid, false);
            this._wallWidth = part.width(false);
        }

        #region Window events
        private void cmdOk_Click(object sender, System.EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void cmdCancel_Click(object sender, System.EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void cmdEditAreaReinfType_Click(object sender, System.EventArgs e)
        {
            this.editAndSaveAreaReinforcement();
        }

        /// <summary>
        /// Starts from the type for the current selection and lets the sub-dialog edit that object;
        /// if the sub-dialog is not closed with OK, nothing changes. Otherwise the combo box moves
        /// to the config record equal to the edited values, or to the user-defined entry, whose
        /// stored values are replaced.
        /// </summary>
        private void editAndSaveAreaReinforcement()
        {
            ItReinfTypeAreaWall reinfTypeArea = this.GetAreaReinforcementType();
            if (reinfTypeArea == null)
                return;

            reinfTypeArea.setDocument(this._document);

            ItDlgReinfTypeArea2 dlgReinfTypeArea = new ItDlgReinfTypeArea2(reinfTypeArea, this._productType);
            if (dlgReinfTypeArea.ShowDialog() != DialogResult.OK)
                return;

            int posIndex;
            // For example, with config names A and B the items are None, A, B; edited values equal
            // to B give index 2, and values matching nothing add the user-defined entry at index
            // 3.
            bool recordExists = this.RecordExistsInConfig(ReinforcementType.AREA, this.cboAreaReinfType, reinfTypeArea, out posIndex);

            if (!recordExists)
            {
                // The Contains check keeps a single user-defined entry. It is only ever appended
                // after the config names, so it is always the last item, which is what the Count -
                // 1 index relies on.
                if (!this.cboAreaReinfType.Items.Contains(ItReinfType._lclStrUserDefinedReinf))
                    this.cboAreaReinfType.Items.Add(ItReinfType._lclStrUserDefinedReinf);
                reinfTypeArea.nameReinfType = ItReinfType._lclStrUserDefinedReinf;

                // we need the last index position
                posIndex = this.cboAreaReinfType.Items.Count - 1;

                // copy values
                this._userDefinedAreaReinf.copyFrom(reinfTypeArea);
            }

            // The flag is reset right after as well, since no change event fires when the index is
            // unchanged or posIndex is -1, and a stale flag would swallow the user's next
            // selection.
            this._ignoreAreaReinfTypeChange = true;
            if (posIndex > -1)
                this.cboAreaReinfType.SelectedIndex = posIndex;
            this._ignoreAreaReinfTypeChange = false;

        }

        private void cmdEditEdgeReinfType_Click(object sender, System.EventArgs e)
        {
            this.editAndSaveEdgeReinforcement();
        }

        private void editAndSaveEdgeReinforcement()
        {
            // Same flow as the area edit, but with the edge sub-dialog, which takes no product
            // type.
            ItReinfTypeWallEdge reinfTypeEdge = this.GetEdgeReinforcementType();
            if (reinfTypeEdge == null)
                return;

            reinfTypeEdge.setDocument(this._document);

            ItDlgReinfTypeWallEdge dlgReinfTypeEdge = new ItDlgReinfTypeWallEdge(reinfTypeEdge);
            if (dlgReinfTypeEdge.ShowDialog() != DialogResult.OK)
                return;

            int posIndex;
            bool recordExists = this.RecordExistsInConfig(ReinforcementType.EDGE, this.cboEdgeReinfType, reinfTypeEdge, out posIndex);

            if (!recordExists)
            {
                if (!this.cboEdgeReinfType.Items.Contains(ItReinfType._lclStrUserDefinedReinf))
                    this.cboEdgeReinfType.Items.Add(ItReinfType._lclStrUserDefinedReinf);
                reinfTypeEdge.nameReinfType = ItReinfType._lclStrUserDefinedReinf;

                // we need the last index position
                posIndex = this.cboEdgeReinfType.Items.Count - 1;

                // copy values
                this._userDefinedEdgeReinf.copyFrom( reinfTypeEdge );
            }

            this._ignoreEdgeReinfTypeChange = true;
            if (posIndex > -1)
                this.cboEdgeReinfType.SelectedIndex = posIndex;
            this._ignoreEdgeReinfTypeChange = false;

        }

        private void ItDlgWallProperties_Load(object sender, System.EventArgs e)
        {
            this.loadData();
        }
        #endregion

        /// <summary>
        /// Reads the config node for the given reinforcement kind and this product type and returns
        /// its children named "ReinforcementType". Returns null after an assertion when the node is
        /// missing.
        /// </summary>
        private IList<ItCfgNode>
            getReinforcementNodes( ReinforcementType type )
        {
            string path = ItConfig.getPathReinfTypes(type, this._productType);
            ItCfgNode configNode = ItConfig.getNode(this._document, path);
            if (configNode == null)
            {
                ItDebug.assert( false, _strMissingInfo );
                return null;
            }

            return configNode.getNamedChildren("ReinforcementType");
        }

        private bool fillCombobox(ReinforcementType type, ComboBox comboBox)
        {
            // None always sits at index 0, so index 0 means no reinforcement and is the index at
            // which the edit buttons are disabled. When config is missing the method returns false
            // and leaves only None in the list.
            comboBox.Items.Add(_lclStrNone);
            IList<ItCfgNode> records = this.getReinforcementNodes(type);
            if (records == null)
                return false;
            foreach (ItCfgNode node in records)
            {
                comboBox.Items.Add(node["Name"].value);
            }

            return true;
        }

        /// <summary>
        /// posIndex starts at -1 and stays there unless a match is found. One instance is refilled
        /// from each node in turn, the first record that Equals the given type wins, and posIndex
        /// becomes the combo index of that record's name, or -1 when the name is not listed.
        /// </summary>
        bool RecordExistsInConfig(ReinforcementType type, ComboBox cboBox, ItReinfType foundArea, out int posIndex)
        {
            posIndex = -1;
            IList<ItCfgNode> records = this.getReinforcementNodes(type);
            if (records == null)
                return false;

            ItReinfType configReinfType = new ItReinfTypeAreaWall();
            if (type == ReinforcementType.EDGE)
                configReinfType = new ItReinfTypeWallEdge();

            foreach (ItCfgNode node in records)
            {
                configReinfType.readFromConfig( node, type );
                if (configReinfType.Equals(foundArea))
                {
                    posIndex = cboBox.Items.IndexOf( configReinfType.nameReinfType );
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// With no matching record the selection defaults to None at index 0. A type that still
        /// carries a real name (not empty, not "None") is instead shown as the user-defined entry.
        /// It is renamed in place and its values are copied into the field for its kind.
        /// </summary>
        private void setSelectedIndex(ComboBox comboBox, ReinforcementType type, ItReinfType reinfTypeArea)
        {
            int posIndex;
            bool recordExists = this.RecordExistsInConfig(type, comboBox, reinfTypeArea, out posIndex);

            // if we have not found a record in Config => userDefined
            if (!recordExists)
            {
                posIndex = 0; // None
                if (reinfTypeArea != null && !string.IsNullOrEmpty(reinfTypeArea.nameReinfType) && reinfTypeArea.nameReinfType != _strNone)
                {
                    comboBox.Items.Add(ItReinfType._lclStrUserDefinedReinf);
                    reinfTypeArea.nameReinfType = ItReinfType._lclStrUserDefinedReinf;

                    // we need the last index position
                    posIndex = comboBox.Items.Count - 1;

                    // copy values
                    if (type == ReinforcementType.AREA)
                        this._userDefinedAreaReinf.copyFrom(reinfTypeArea);
                    else
                        this._userDefinedEdgeReinf.copyFrom(reinfTypeArea);
                }
            }

            if (posIndex > -1)
                comboBox.SelectedIndex = posIndex;
        }

        /// <summary>
        /// Fill dialog with data
        /// </summary>
        private void loadData()
        {
            // Without element data the combo boxes stay empty and the edit buttons keep their
            // designer state.
            if (this._elementData == null)
            {
                ItDebug.assert( false, _strMissingInfo );
                return;
            }

            // When no area type is stored yet, setReinforcementTypes is called with the document
            // and wall width before anything is selected.
            if (this._elementData.reinfTypeArea == null)
                this._elementData.setReinforcementTypes(this._document, this._wallWidth);

            // Area is filled before edge; if the area config is missing the method returns early,
            // so the edge combo box is never filled and the edit buttons are not updated.
            bool res = this.fillCombobox(ReinforcementType.AREA, cboAreaReinfType);
            if (!res)
                return;
            this._ignoreAreaReinfTypeChange = true;
            this.setSelectedIndex(cboAreaReinfType, ReinforcementType.AREA, this._elementData.reinfTypeArea);
            this._ignoreAreaReinfTypeChange = false;

            res = this.fillCombobox(ReinforcementType.EDGE, cboEdgeReinfType);
            if (!res)
                return;
            this._ignoreEdgeReinfTypeChange = true;
            this.setSelectedIndex(cboEdgeReinfType, ReinforcementType.EDGE, this._elementData.reinfTypeEdge);
            this._ignoreEdgeReinfTypeChange = false;

            // Set here directly because the flagged selection changes above skipped the handlers'
            // own updates.
            this.cmdEditAreaReinfType.Enabled = this.cboAreaReinfType.SelectedIndex != 0;
            this.cmdEditEdgeReinfType.Enabled = this.cboEdgeReinfType.SelectedIndex != 0;
        }

        private void cboAreaReinfType_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            this.cboAreaReinfType_SelectedIndexChanged();
        }

        /// <summary>
        /// A set flag marks a change made by code: it is consumed and the method returns. A user
        /// change enables the edit button for every entry except None.
        /// </summary>
        private void cboAreaReinfType_SelectedIndexChanged()
        {
            if (this._ignoreAreaReinfTypeChange)
            {
                this._ignoreAreaReinfTypeChange = false;
                return;
            }

            this.cmdEditAreaReinfType.Enabled = this.cboAreaReinfType.SelectedIndex != 0;
        }

        private void cboEdgeReinfType_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            this.cboEdgeReinfType_SelectedIndexChanged();
        }

        private void cboEdgeReinfType_SelectedIndexChanged()
        {
            if (this._ignoreEdgeReinfTypeChange)
            {
                this._ignoreEdgeReinfTypeChange = false;
                return;
            }

            this.cmdEditEdgeReinfType.Enabled = this.cboEdgeReinfType.SelectedIndex != 0;
        }

        private void ItDlgWallProperties_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            // Opens the localised help link through the shell, so whatever the system associates
            // with it handles the request.
            System.Diagnostics.Process.Start( new System.Diagnostics.ProcessStartInfo( helpLink ) { UseShellExecute = true } );
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Only managed disposal releases the designer's component container; the base form is
            // disposed in both cases.
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ItDlgWallProperties));
            this.cmdCancel = new System.Windows.Forms.Button();
            this.cmdOk = new System.Windows.Forms.Button();
            this.panelMain = new System.Windows.Forms.Panel();
            this.lblAreaReinfType = new System.Windows.Forms.Label();
            this.cboAreaReinfType = new System.Windows.Forms.ComboBox();
            this.cboEdgeReinfType = new System.Windows.Forms.ComboBox();
            this.cmdEditEdgeReinfType = new System.Windows.Forms.Button();
            this.lblEdgeReinfType = new System.Windows.Forms.Label();
            this.cmdEditAreaReinfType = new System.Windows.Forms.Button();
            this.panelMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // cmdCancel
            // 
            resources.ApplyResources(this.cmdCancel, "cmdCancel");
            this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.UseVisualStyleBackColor = true;
            this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
            // 
            // cmdOk
            // 
            this.cmdOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.cmdOk, "cmdOk");
            this.cmdOk.Name = "cmdOk";
            this.cmdOk.UseVisualStyleBackColor = true;
            this.cmdOk.Click += new System.EventHandler(this.cmdOk_Click);
            // 
            // panelMain
            // 
            this.panelMain.Controls.Add(this.lblAreaReinfType);
            this.panelMain.Controls.Add(this.cboAreaReinfType);
            this.panelMain.Controls.Add(this.cboEdgeReinfType);
            this.panelMain.Controls.Add(this.cmdEditEdgeReinfType);
            this.panelMain.Controls.Add(this.lblEdgeReinfType);
            this.panelMain.Controls.Add(this.cmdEditAreaReinfType);
            resources.ApplyResources(this.panelMain, "panelMain");
            this.panelMain.Name = "panelMain";
            // 
            // lblAreaReinfType
            // 
            resources.ApplyResources(this.lblAreaReinfType, "lblAreaReinfType");
            this.lblAreaReinfType.Name = "lblAreaReinfType";
            // 
            // cboAreaReinfType
            // 
            this.cboAreaReinfType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboAreaReinfType.FormattingEnabled = true;
            resources.ApplyResources(this.cboAreaReinfType, "cboAreaReinfType");
            this.cboAreaReinfType.Name = "cboAreaReinfType";
            this.cboAreaReinfType.SelectedIndexChanged += new System.EventHandler(this.cboAreaReinfType_SelectedIndexChanged);
            // 
            // cboEdgeReinfType
            // 
            this.cboEdgeReinfType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboEdgeReinfType.FormattingEnabled = true;
            resources.ApplyResources(this.cboEdgeReinfType, "cboEdgeReinfType");
            this.cboEdgeReinfType.Name = "cboEdgeReinfType";
            this.cboEdgeReinfType.SelectedIndexChanged += new System.EventHandler(this.cboEdgeReinfType_SelectedIndexChanged);
            // 
            // cmdEditEdgeReinfType
            // 
            resources.ApplyResources(this.cmdEditEdgeReinfType, "cmdEditEdgeReinfType");
            this.cmdEditEdgeReinfType.Name = "cmdEditEdgeReinfType";
            this.cmdEditEdgeReinfType.UseVisualStyleBackColor = true;
            this.cmdEditEdgeReinfType.Click += new System.EventHandler(this.cmdEditEdgeReinfType_Click);
            // 
            // lblEdgeReinfType
            // 
            resources.ApplyResources(this.lblEdgeReinfType, "lblEdgeReinfType");
            this.lblEdgeReinfType.Name = "lblEdgeReinfType";
            // 
            // cmdEditAreaReinfType
            // 
            resources.ApplyResources(this.cmdEditAreaReinfType, "cmdEditAreaReinfType");
            this.cmdEditAreaReinfType.Name = "cmdEditAreaReinfType";
            this.cmdEditAreaReinfType.UseVisualStyleBackColor = true;
            this.cmdEditAreaReinfType.Click += new System.EventHandler(this.cmdEditAreaReinfType_Click);
            // 
            // ItDlgWallProperties
            // 
            this.AcceptButton = this.cmdOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cmdCancel;
            this.Controls.Add(this.panelMain);
            this.Controls.Add(this.cmdCancel);
            this.Controls.Add(this.cmdOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ItDlgWallProperties";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.ItDlgWallProperties_Load);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.ItDlgWallProperties_HelpRequested);
            this.panelMain.ResumeLayout(false);
            this.panelMain.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
