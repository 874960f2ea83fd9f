/*
 * Edits the "Connections" part of a configuration node through six pairs of drop-down lists, each
 * pairing a family list with its type list. initDialog stores the Revit document, product type and
 * node, gathers family file names from two family folders, and hands each pair with its node path
 * to ItDlgConfig.setComboBoxFamily: the four profile pairs use the plates-connection folder, while
 * nooses and cast-in plates use the wall-accessory folder. When a family selection changes, the
 * handler refills that pair's type list through ItDlgConfig.resetComboBox from the node's
 * "FamilyType" child. getDataFromDlg writes the selections back into the same node, so initDialog
 * must run before it and before any selection change.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;

using RalraNia;
using Jalranix.ZALRERIO;


namespace Autodesk.Precast.UI.Config
{
    public partial class ItUserControlConnections : UserControl
    {
        /// <summary>
        /// Revit document from initDialog, passed on to ItDlgConfig when lists are filled or
        /// refilled.
        /// </summary>
        private Autodesk.Revit.DB.Document m_doc = null;
        /// <summary>
        /// Configuration node from initDialog; the handlers and getDataFromDlg index into it, so it
        /// must be set before any of them runs.
        /// </summary>
        private Jalranix.ZALRERIO.Config.ItCfgNode m_node = null;
        /// <summary>
        /// Product type from initDialog; starts as the enum value 0 until then.
        /// </summary>
        private Jalranix.ZALRERIO.ProductType m_productType = 0;
        
        /// <summary>
        /// Builds the controls and attaches the SelectedValueChanged handlers, then localises them.
        /// </summary>
        public ItUserControlConnections()
        {
            // Must come before Localisation.Localise, because the controls it localises are
            // created here.
            InitializeComponent();

            // Inititalize some multilanguage strings
            //
            Localisation.Localise(this);

        }

#region Handle device configuration flags

        /// <summary>
        /// Init dialog values with element data
        /// </summary>
        /// <param name="doc">Revit document</param>
        /// <param name="node">Device configuration node</param>
        public void initDialog(Autodesk.Revit.DB.Document doc, Jalranix.ZALRERIO.ProductType productType, Jalranix.ZALRERIO.Config.ItCfgNode node, 
                               bool bSetData)
        {
            // These are assigned before any setComboBoxFamily call, so if a call changes a family
            // list's selection, the handlers it raises find m_node and m_doc already set.
            m_doc = doc;
            m_node = node;
            m_productType = productType;

            // This folder is scanned only when bSetData is true, but it is passed to
            // setComboBoxFamily in either case.
            string strFilesDir = Jalranix.ZALRERIO.FamiliesProvider.GetFamiliesPath(Jalranix.ZALRERIO.FamilyGroup.PlatesConnection);
            List<string> familyNames = new List<string>();
            // When bSetData is false, no files are read and the four profile pairs receive an
            // empty name list.
            if( bSetData )
            {
                // Get connections data
                //
                string strFilter = "*" + Jalranix.ZALRERIO.FamiliesProvider.RevitFamilyExtension;
                // A missing folder leaves the list empty; Directory.GetFiles would throw
                // DirectoryNotFoundException for it.
                if( Directory.Exists(strFilesDir) )
                {
                    // Returns full paths of files matching "*" plus the family extension in this
                    // folder only, without subfolders.
                    string[] files = Directory.GetFiles(strFilesDir, strFilter);
                    foreach( string family in files )
                    {
                        // Get fileName
                        //
                        int iSlash = family.LastIndexOf("\\");
                        // Only a backslash counts as the separator; a path without one is skipped.
                        if (iSlash < 0)
                            continue;

                        // The name runs from just after the last backslash to the first occurrence
                        // of the extension text. For "D:\F\Ab" followed by the extension, iSlash
                        // is 4 and iExtPos is 7, so Substring(5, 2) gives "Ab".
                        int iExtPos = family.IndexOf(Jalranix.ZALRERIO.FamiliesProvider.RevitFamilyExtension);
                        if (iExtPos < 0)
                            continue;

                        string familyName = family.Substring(iSlash + 1, iExtPos - iSlash - 1);
                        // A file whose name is only the extension yields an empty name and is not
                        // added.
                        if (familyName.Length > 0)
                            familyNames.Add(familyName);
                    }
                }
            }
#region Profile frontal

            // Each pair is tied to the path built from "Connections" and its key. getDataFromDlg
            // uses the same key, and the handler uses it with "FamilyType" added, so a key must be
            // renamed in all three places together. The four profile pairs pass true after
            // bSetData, where nooses and cast-in plates pass false.
            ItDlgConfig.setComboBoxFamily(m_doc, 
                cboProfileFrontalConnection, 
                cboProfileFrontalConnectionType,
                familyNames,
                node[Jalranix.ZALRERIO.Config.ItConfig.formatConfigNodePath("Connections", 
                        "ProfileFrontalConnection")],
                productType,
                bSetData, true, strFilesDir, true);

#endregion

#region Profile side

            // Shares the same plates-connection name list and folder as the frontal profile.
            ItDlgConfig.setComboBoxFamily(m_doc, 
                cboProfileSideConnection, 
                cboProfileSideConnectionType,
                familyNames,
                node[Jalranix.ZALRERIO.Config.ItConfig.formatConfigNodePath("Connections", 
                        "ProfileSideConnection")],
                productType, 
                bSetData, true, strFilesDir, true);

#endregion

#region Profile "T"

            // Same name list and folder as the other profile pairs.
            ItDlgConfig.setComboBoxFamily(m_doc, 
                cboProfileTConnection, 
                cboProfileTConnectionType,
                familyNames,
                node[Jalranix.ZALRERIO.Config.ItConfig.formatConfigNodePath("Connections", 
                        "ProfileTConnection")],
                productType, 
                bSetData, true, strFilesDir, true);

#endregion

#region Profile horizontal

            // Last pair using the plates-connection list; the list is cleared after this.
            ItDlgConfig.setComboBoxFamily(m_doc, 
                cboProfileHorizontal, 
                cboProfileHorizontalType,
                familyNames,
                node[Jalranix.ZALRERIO.Config.ItConfig.formatConfigNodePath("Connections", 
                        "ProfileHorizontal")],
                productType, 
                bSetData, true, strFilesDir, true);

#endregion

#region Nooses etc.

            // Switches to the wall-accessory folder for nooses and cast-in plates.
            strFilesDir = Jalranix.ZALRERIO.FamiliesProvider.GetFamiliesPath(Jalranix.ZALRERIO.FamilyGroup.WallAccesory);
            // Cleared so that the plates-connection names are not offered for nooses or cast-in
            // plates.
            familyNames.Clear();

            // Same scan as above, for the wall-accessory folder.
            if( bSetData )
            {
                // Get connections data
                //
                string strFilter = "*" + Jalranix.ZALRERIO.FamiliesProvider.RevitFamilyExtension;
                if( Directory.Exists(strFilesDir) )
                {
                    string[] files = Directory.GetFiles(strFilesDir, strFilter);
                    foreach( string family in files )
                    {
                        // Get fileName
                        //
                        int iSlash = family.LastIndexOf("\\");
                        if (iSlash < 0)
                            continue;

                        int iExtPos = family.IndexOf(Jalranix.ZALRERIO.FamiliesProvider.RevitFamilyExtension);
                        if (iExtPos < 0)
                            continue;

                        string familyName = family.Substring(iSlash + 1, iExtPos - iSlash - 1);
                        if (familyName.Length > 0)
                            familyNames.Add(familyName);
                    }
                }
            }
            // Passes false where the profile pairs pass true, as does the nooses handler when it
            // calls resetComboBox.
            ItDlgConfig.setComboBoxFamily(m_doc, 
                cboNooses, 
                cboNoosesType,
                familyNames,
                node[Jalranix.ZALRERIO.Config.ItConfig.formatConfigNodePath("Connections", 
                        "Nooses")],
                productType, 
                bSetData, false, strFilesDir, true);

            // Uses the same wall-accessory list and folder as the nooses pair.
            ItDlgConfig.setComboBoxFamily(m_doc, 
                cboCastInPlate, 
                cboCastInPlateType,
                familyNames,
                node[Jalranix.ZALRERIO.Config.ItConfig.formatConfigNodePath("Connections", 
                        "CastInPlates")],
                productType, 
                bSetData, false, strFilesDir, true);

#endregion

            // Handle controls status
            DisableControls();
        }

        /// <summary>
        /// Get modified data from dialog
        /// </summary>		
        public void getDataFromDlg()
        {
#region Profile frontal

            // Writes each pair back into m_node under the same paths initDialog read, in the same
            // order. Calling this before initDialog fails because m_node is still null.
            ItDlgConfig.getComboBoxFamily(
                m_node[Jalranix.ZALRERIO.Config.ItConfig.formatConfigNodePath("Connections", 
                        "ProfileFrontalConnection")], 
                cboProfileFrontalConnection, cboProfileFrontalConnectionType);

#endregion

#region Profile side

            ItDlgConfig.getComboBoxFamily(
                m_node[Jalranix.ZALRERIO.Config.ItConfig.formatConfigNodePath("Connections", 
                        "ProfileSideConnection")], 
                cboProfileSideConnection, cboProfileSideConnectionType);

#endregion

#region Profile "T"

            ItDlgConfig.getComboBoxFamily(
                m_node[Jalranix.ZALRERIO.Config.ItConfig.formatConfigNodePath("Connections", 
                        "ProfileTConnection")], 
                cboProfileTConnection, cboProfileTConnectionType);

#endregion

#region Profile horizontal

            ItDlgConfig.getComboBoxFamily(
                m_node[Jalranix.ZALRERIO.Config.ItConfig.formatConfigNodePath("Connections", 
                        "ProfileHorizontal")], 
                cboProfileHorizontal, cboProfileHorizontalType);

#endregion

#region Nooses etc.

            // Nooses and cast-in plates are written last, as in initDialog.
            ItDlgConfig.getComboBoxFamily(
                m_node[Jalranix.ZALRERIO.Config.ItConfig.formatConfigNodePath("Connections", 
                        "Nooses")], 
                cboNooses, cboNoosesType);

            ItDlgConfig.getComboBoxFamily(
                m_node[Jalranix.ZALRERIO.Config.ItConfig.formatConfigNodePath("Connections", 
                        "CastInPlates")], 
                cboCastInPlate, cboCastInPlateType);

#endregion

        }

        /// <summary>
        /// Event manager
        /// </summary>
        private void cboProfileFrontalConnection_SelectedValueChanged(object sender, EventArgs e)
        {
            // Get familyType node
            //
            Jalranix.ZALRERIO.Config.ItCfgNode node = m_node[
                Jalranix.ZALRERIO.Config.ItConfig.formatConfigNodePath("Connections", 
                        "ProfileFrontalConnection", "FamilyType")];

            // Update association
            ItDlgConfig.resetComboBox(m_doc, cboProfileFrontalConnectionType, this.cboProfileFrontalConnection.Text, node, true);
            
            // Handle controls status
            DisableControls();
        }

        /// <summary>
        /// Event manager
        /// </summary>
        private void cboProfileSideConnection_SelectedValueChanged(object sender, EventArgs e)
        {
            // Get familyType node
            //
            Jalranix.ZALRERIO.Config.ItCfgNode node = m_node[
                Jalranix.ZALRERIO.Config.ItConfig.formatConfigNodePath("Connections", 
                        "ProfileSideConnection", "FamilyType")];

            // Update association
            ItDlgConfig.resetComboBox(m_doc, this.cboProfileSideConnectionType, this.cboProfileSideConnection.Text, node, true);

            // Handle controls status
            DisableControls();
        }

        /// <summary>
        /// Event manager
        /// </summary>
        private void cboProfileTConnection_SelectedValueChanged(object sender, EventArgs e)
        {
            // Get familyType node
            //
            Jalranix.ZALRERIO.Config.ItCfgNode node = m_node[
                Jalranix.ZALRERIO.Config.ItConfig.formatConfigNodePath("Connections", 
                        "ProfileTConnection", "FamilyType")];

            // Update association
            ItDlgConfig.resetComboBox(m_doc, this.cboProfileTConnectionType, this.cboProfileTConnection.Text, node, true);

            // Handle controls status
            DisableControls();
        }

        /// <summary>
        /// Event manager
        /// </summary>
        private void cboProfileHorizontal_SelectedValueChanged(object sender, EventArgs e)
        {
            // Get familyType node
            //
            Jalranix.ZALRERIO.Config.ItCfgNode node = m_node[
                Jalranix.ZALRERIO.Config.ItConfig.formatConfigNodePath("Connections", 
                        "ProfileHorizontal", "FamilyType")];

            // Update association
            ItDlgConfig.resetComboBox(m_doc, this.cboProfileHorizontalType, this.cboProfileHorizontal.Text, node, true);

            // Handle controls status
            DisableControls();
        }

        /// <summary>
        /// Event manager
        /// </summary>
        private void cboNooses_SelectedValueChanged(object sender, EventArgs e)
        {
            // Get familyType node
            //
            Jalranix.ZALRERIO.Config.ItCfgNode node = m_node[
                Jalranix.ZALRERIO.Config.ItConfig.formatConfigNodePath("Connections", 
                        "Nooses", "FamilyType")];

            // Update association
            ItDlgConfig.resetComboBox(m_doc, cboNoosesType, this.cboNooses.Text, node, false);

            // Handle controls status
            DisableControls();
        }

        /// <summary>
        /// Event manager
        /// </summary>
        private void cboCastInPlate_SelectedValueChanged(object sender, EventArgs e)
        {
            // Get familyType node
            //
            Jalranix.ZALRERIO.Config.ItCfgNode node = m_node[
                Jalranix.ZALRERIO.Config.ItConfig.formatConfigNodePath("Connections", 
                        "CastInPlates", "FamilyType")];

            // Update association
            ItDlgConfig.resetComboBox(m_doc, cboCastInPlateType, this.cboCastInPlate.Text, node, false);

            // Handle controls status
            DisableControls();
        }

        /// <summary>
        /// Disable controls
        /// </summary>
        private void DisableControls()
        {
            // Enable/disable family type
            this.cboProfileFrontalConnectionType.Enabled = (this.cboProfileFrontalConnection.SelectedIndex != 0);
            // A type list is enabled unless its family list is at index 0. A family list with no
            // selection has index -1, so its type list stays enabled.
            this.cboProfileSideConnectionType.Enabled = (this.cboProfileSideConnection.SelectedIndex != 0);
            this.cboProfileTConnectionType.Enabled = (this.cboProfileTConnection.SelectedIndex != 0);
            this.cboProfileHorizontalType.Enabled = (this.cboProfileHorizontal.SelectedIndex != 0);
            // Same rule for the wall-accessory pairs as for the four profile pairs above.
            this.cboNoosesType.Enabled = (this.cboNooses.SelectedIndex != 0);
            this.cboCastInPlateType.Enabled = (this.cboCastInPlate.SelectedIndex != 0);
            return;
        }

#endregion

    }
}
