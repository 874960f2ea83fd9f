/*
 * Shows a dialog for choosing the area reinforcement type of a precast slab assembly and, if
 * needed, editing it. The constructor reads the product type and the stored precast part data from
 * the assembly's mid shell part. On load, the combo is filled with the named reinforcement types
 * from the config node for that product type. The part's current type is then matched against
 * those entries, or added as a user-defined entry. m_userDefinedReinf holds that user-defined
 * type, so that GetAreaReinforcementType can return it when the user-defined label is selected;
 * any other label is read back from config by name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

using Autodesk.Precast.UI.Config;

using Jalranix.ZALRERIO;
using RalraNia;
using Jalranix.ZALRERIO.Config;
using Jalranix.ZALRERIO.Reinforcement;

namespace Autodesk.Precast.UI.Slab
{
    public partial class DlgReinforcementSlab : System.Windows.Forms.Form
    {
        /// <summary>
        /// Resolved once per process through the localisation table and opened by the help handler.
        /// </summary>
        private static readonly string helpLink = Localisation.Localise("DlgReinforcementHelpLink");


        private const string _nodeName = "Name";

        private const string _strWrongParameter =
            "getInstance of DlgReinforcementSlab should have at least one floor as parameter";

        private const string _strMissingInfo = "Missing info about reinforcement in Config";

        private const string _strNoValidInstance = "no valid instance for ItSlab";


        /// <summary>
        /// Backing copy for the user-defined combo entry, filled by loadData or after an edit that
        /// matches no config record.
        /// </summary>
        private ItReinfTypeAreaSlab m_userDefinedReinf = new ItReinfTypeAreaSlab();

        private ProductType m_productType;


        /// <summary>
        /// Raised by setIndex around programmatic selection changes so the modify handler can tell
        /// them apart from user picks.
        /// </summary>
        private bool m_bIgnoreIndexAreaReinfTypeChanged;

        /// <summary>
        /// Loaded from the assembly's mid shell part, or a new empty ItBasePart when nothing is
        /// stored there.
        /// </summary>
        private ItBasePart? PrecastPart;

        Document? m_document;

        /// <summary>
        /// Returns null for a null assembly, after a debug assertion, so callers must check the
        /// result before showing the dialog.
        /// </summary>
        public static DlgReinforcementSlab Create(AssemblyInstance? assembly) {
            if (assembly == null) {
                ItDebug.assert(false, _strWrongParameter);
                return null;
            }

            return new DlgReinforcementSlab(assembly);
        }

        /// <summary>
        /// Builds the reinforcement type from the combo's current text. It returns null when the
        /// config node is missing or no type under it reads by that name.
        /// </summary>
        public ItReinfTypeAreaSlab? GetAreaReinforcementType() {
            var reinfTypeSlab = new ItReinfTypeAreaSlab();
            string s = userControlReinfType1.Text;

            // The user-defined label has no config record, so the in-memory copy is used instead.
            if (s == ItReinfType._lclStrUserDefinedReinf) {
                reinfTypeSlab.copyFrom(m_userDefinedReinf);
            } else {
                var node = ItConfig.getNode(m_document, ItConfig.getPathReinfTypes(ReinforcementType.ReinforcementArea, m_productType));

                if (node != null) {
                    reinfTypeSlab.setDocument(m_document);

                    if (!reinfTypeSlab.readFromConfig(s, node)) {
                        reinfTypeSlab = null;
                    }
                } else {
                    ItDebug.assert(false, _strMissingInfo);
                    reinfTypeSlab = null;
                }
            }

            return reinfTypeSlab;
        }

        #region ----------- Constructors -----------

        private DlgReinforcementSlab() {
            InitializeComponent();
            Localisation.Localise(this);

            // Both handlers are attached once here, so every public constructor path gets them.
            userControlReinfType1.ReinforcementTypeEdited += EventHandlerFunc_ReinfTypeEdit;
            userControlReinfType1.ReinforcementTypeModified += EventHandlerFunc_ReinfTypeModify;
        }

        private DlgReinforcementSlab(AssemblyInstance assembly) : this() {
            m_document = assembly.Document;
            m_productType = assembly.productType();
            // The stored precast data sits on the mid shell part, not on the assembly itself.
            Part part = assembly.getPartOfShellType(ShellType._ShellMid);
            PrecastPart = part.load<ItBasePart>(ItBase.guid);
            if (PrecastPart == null) {
                PrecastPart = new ItBasePart();
            }
        }

        #endregion

        /// <summary>
        /// Event handler for when the form is loaded into Revit.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DlgReinforcementSlab_Load(object sender, EventArgs e) {
            // The control is initialised before loadData adds items and sets the index.
            userControlReinfType1.initialise();
            loadData();
        }

        /// <summary>
        /// Returns null when config has no area reinforcement node for the product type; callers
        /// treat that as failure.
        /// </summary>
        private IList<ItCfgNode> getReinforcementNodes() {
            var node = ItConfig.getNode(m_document, ItConfig.getPathReinfTypes(ReinforcementType.ReinforcementArea, m_productType));

            if (node == null) {
                ItDebug.assert(false, _strMissingInfo);
                return null;
            }

            return node.getNamedChildren("ReinforcementType");
        }

        private bool fillCombobox() {
            var listTypeNodes = getReinforcementNodes();

            if (listTypeNodes == null) {
                return false;
            }

            foreach (var typeNode in listTypeNodes) {
                // Items are appended in config order, which RecordExistsInConfig relies on when it
                // turns a match into a position.
                userControlReinfType1.AddItemsToReinfTypeCombo(typeNode[_nodeName].value);
            }

            return true;
        }

        /// <summary>
        /// Counts nodes while scanning, so on a match posIndex is the zero-based config position.
        /// With no match, it ends at count - 1, or stays -1 for an empty list.
        /// </summary>
        private bool RecordExistsInConfig(ItReinfTypeArea foundArea, out int posIndex) {
            posIndex = -1;
            var listTypeNodes = getReinforcementNodes();

            if (listTypeNodes == null) {
                return false;
            }

            foreach (var typeNode in listTypeNodes) {
                posIndex++;
                var readArea = new ItReinfTypeAreaSlab();
                readArea.readFromConfig(typeNode, ReinforcementType.ReinforcementArea);

                if (readArea.Equals(foundArea)) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The product's current reinforcement type is selected in the combo if config holds an
        /// equal record. Otherwise a non-empty named type becomes the user-defined entry, and
        /// anything else falls back to a default slot.
        /// </summary>
        private void loadData() {
            if (PrecastPart == null) {
                ItDebug.assert(false, _strMissingInfo);
                return;
            }

            bool bOk = fillCombobox();

            if (!bOk) {
                return;
            }

            int posIndex;
            bool bFound = RecordExistsInConfig(PrecastPart.reinfTypeArea, out posIndex);
            // The code treats combo positions as one slot after config positions. A match on the
            // second of three config types gives posIndex 1 and index 2.
            int index = posIndex + 1;

            if (!bFound) {
                // A type that is set and named but absent from config is kept as a user-defined
                // entry appended at the end of the combo.
                if (PrecastPart.reinfTypeArea.isNotNull() && !string.IsNullOrEmpty(PrecastPart.reinfTypeArea.nameReinfType)) {
                    userControlReinfType1.AddItemsToReinfTypeCombo(ItReinfType._lclStrUserDefinedReinf);
                    PrecastPart.reinfTypeArea.nameReinfType = ItReinfType._lclStrUserDefinedReinf;
                    index = userControlReinfType1.ComboItemsCount() - 1;
                    m_userDefinedReinf.copyFrom(PrecastPart.reinfTypeArea);
                } else {
                    var cnt = userControlReinfType1.ComboItemsCount();

                    // With no usable stored type, slot 1 is chosen when it exists. A combo with
                    // one item gives 0, and an empty one gives -1.
                    if (cnt > 1) {
                        index = 1;
                    } else {
                        index = cnt - 1;
                    }
                }
            }

            setIndex(index);
        }

        /// <summary>
        /// Opens the edit dialog for the selected area reinforcement type and updates the selection.
        /// </summary>
        private void editAndSaveAreaReinforcement() {
            ItReinfTypeAreaSlab reinfTypeArea = GetAreaReinforcementType();

            if (reinfTypeArea == null) {
                return;
            }

            reinfTypeArea.setDocument(m_document);
            var dlg = new ItDlgReinfTypeArea2(reinfTypeArea, m_productType);

            // After a confirmed edit, the edited type is matched against config again. A matching
            // edit selects that config entry, and any other becomes the single user-defined entry.
            if (dlg.ShowDialog() == DialogResult.OK) {
                int posIndex;
                bool bFound = RecordExistsInConfig(reinfTypeArea, out posIndex);
                int index = posIndex + 1;

                // not found?
                if (!bFound) {
                    // Checked so that repeated edits reuse one user-defined entry rather than
                    // appending duplicates.
                    if (!userControlReinfType1.ContainsRecord(ItReinfType._lclStrUserDefinedReinf)) {
                        userControlReinfType1.AddItemsToReinfTypeCombo(ItReinfType._lclStrUserDefinedReinf);
                    }

                    reinfTypeArea.nameReinfType = ItReinfType._lclStrUserDefinedReinf;
                    index = userControlReinfType1.ComboItemsCount() - 1;
                    m_userDefinedReinf.copyFrom(reinfTypeArea);
                }

                setIndex(index);
            }
        }

        private void setIndex(int posIndex) {
            m_bIgnoreIndexAreaReinfTypeChanged = true;
            userControlReinfType1.IndexSelected = posIndex;
            m_bIgnoreIndexAreaReinfTypeChanged = false;
        }

        private void EventHandlerFunc_ReinfTypeEdit(object sender, EventArgs a) {
            editAndSaveAreaReinforcement();
        }

        private void EventHandlerFunc_ReinfTypeModify(object sender, EventArgs a) {
            // Editing is turned off while slot 0 is selected and on for any other slot.
            bool bEnableEdit = userControlReinfType1.IndexSelected != 0;
            userControlReinfType1.Enable = bEnableEdit;

            if (m_bIgnoreIndexAreaReinfTypeChanged) {
                m_bIgnoreIndexAreaReinfTypeChanged = false;
                return;
            }
        }

        private void cmdOk_Click(object sender, EventArgs e) {
            DialogResult = DialogResult.OK;

            // Only solid and girder slab product types end with OK. Every other product type turns
            // the OK click into Cancel.
            if (m_productType != ProductType.ProductType_PrecastElementSolidSlab && m_productType != ProductType.ProductType_PrecastElementGirderSlab) {
                DialogResult = DialogResult.Cancel;
            }

            Close();
        }

        private void cmdCancel_Click(object sender, EventArgs e) {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void DlgReinforcementSlab_HelpRequested(object sender, HelpEventArgs hlpevent) {
            Process.Start(helpLink);
        }
    }
}
