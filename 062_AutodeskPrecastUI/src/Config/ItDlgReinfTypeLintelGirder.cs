/*
 * Lets the user edit the family, family type and distance-to-opening of an
 * ItReinfTypeLintelGirder. The constructor switches the thread culture to Revit's locale and loads
 * the shared family list. Load fills the family combo from the lintel family names and fills the
 * type combo for that family, then shows the stored distance. Changing the family rebuilds the
 * types, OK writes the three values back to the object, and FormClosed restores the culture saved
 * at construction.
 */
using Jalranix.ZALRERIO;
using Jalranix.ZALRERIO.FileIO;
using Jalranix.ZALRERIO.Reinforcement;
using RalraNia;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Autodesk.Precast.UI.Config
{
    public partial class ItDlgReinfTypeLintelGirder : Form
    {
        /// <summary>
        /// Culture in force before the constructor ran; FormClosed puts it back on both
        /// CurrentCulture and CurrentUICulture.
        /// </summary>
        private readonly System.Globalization.CultureInfo mOrigCulture;
        /// <summary>
        /// Static, so every instance of the dialog shares it; each construction replaces it, and
        /// setComboGirderType reads it to look up family types.
        /// </summary>
        private static List<RevitFamily> m_FamiliesList = new List<RevitFamily>();

        public ItReinfTypeLintelGirder reinfTypeLintel { get; set; }
        public Document Doc { get; set; }

        public ItDlgReinfTypeLintelGirder(ItReinfTypeLintelGirder _reinfTypeLintel)
        {
            // Save the current culture
            mOrigCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // Set Revit's culture on this dialog
            var ci = new System.Globalization.CultureInfo(ItGlobals.getLocal());
            // The culture is set before InitializeComponent so that the resource manager applies
            // text and layout for this UI culture.
            System.Threading.Thread.CurrentThread.CurrentCulture = ci;
            System.Threading.Thread.CurrentThread.CurrentUICulture = ci;

            InitializeComponent();

            Localisation.Localise(this);

            reinfTypeLintel = _reinfTypeLintel;
            Doc = _reinfTypeLintel.doc;

            // Register the ValidatingEvents for the UserControls on this dialog.
            RegisterValidatingEvents();
            m_FamiliesList.Clear();
            m_FamiliesList = RevitFamilies.SynchroniseContent(FamiliesProvider.GetFamiliesPath(default(FamilyGroup)));
        }

        private void RegisterValidatingEvents()
        {
            // Each time the distance field validates, the enabled state of OK is recomputed
            // through ValidatableUserControl.ToggleControlEnableState.
            itUserControlDistToOpen.ValidatedEventHandler += (sender, args) =>
                ValidatableUserControl.ToggleControlEnableState(this, cmdOk);
        }

        private void ItDlgReinfTypeLintelGirder_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Restore the original culture after this dialog
            System.Threading.Thread.CurrentThread.CurrentCulture = mOrigCulture;
            System.Threading.Thread.CurrentThread.CurrentUICulture = mOrigCulture;
        }

        /// <summary>
        /// The family combo is filled first because the type list is looked up from
        /// comboBoxNames.Text after the stored family has been selected.
        /// </summary>
        public void setComboBoxGirder(Document doc, CustomComboBox comboBoxNames,
            CustomComboBox comboBoxTypes, List<string> listNames, ProductType productType)
        {
            setComboBox(comboBoxNames, listNames, reinfTypeLintel.family);
            setComboGirderType(comboBoxNames.Text, comboBoxTypes, productType);
        }

        private void setComboGirderType(string girderFamiliyName, CustomComboBox comboBoxTypes, ProductType productType)
        {
            string sFamilyError = null;
            FamilyHostingBehavior hostingBehavior;
            List<string> listTypes =
                FamiliesProvider.GetFamilyTypes(Doc, m_FamiliesList, girderFamiliyName,
                    FamilyGroup.URD, out hostingBehavior, out sFamilyError);
            // The hosting behaviour and error text from the lookup are not used here; the stored
            // family type is reselected if the new list contains it.
            setComboBox(comboBoxTypes, listTypes, reinfTypeLintel.familyType);
        }

        public void setComboBox(CustomComboBox comboBox, List<string> listItems, string sSelValue)
        {
            var sNoSelection = Localisation.Localise("cfgNoSelection");
            comboBox.Items.Clear();
            comboBox.Items.Add(sNoSelection);
            comboBox.Enabled = true;
            foreach (string sItem in listItems)
            {
                comboBox.Items.Add(sItem);
            }

            // Index 0 is the localized no-selection entry, so list positions shift by one: with
            // items [A, B] and sSelValue B, IndexOf gives 1 and index 2 is selected, while a value
            // not in the list gives -1 + 1 = 0, the no-selection entry.
            if (sSelValue == sNoSelection)
            {
                comboBox.SelectedIndex = 0;
            }
            else 
                comboBox.SelectedIndex = listItems.IndexOf(sSelValue) + 1;
        }

        private void ItDlgReinfTypeLintelGirder_Load(object sender, EventArgs e)
        {
            String sFamilyError;

            List<String> slistFamiliesNames = FamiliesProvider.GetFamilyNames(ProductType.Lintel, FamilyGroup.URD, out sFamilyError, false);
            setComboBoxGirder(Doc, cboGirder, cboGirderType,
                slistFamiliesNames, ProductType.Lintel);
            ToolTip tt = new ToolTip();
            // Any error text from the family-name lookup is shown as the tooltip of the family
            // combo.
            tt.SetToolTip(cboGirder, sFamilyError);
            cboGirder.adjustComboDropDownWidth();
            itUserControlDistToOpen.DoubleValue = reinfTypeLintel.distToOpening;
        }

        private void cmdOk_Click(object sender, EventArgs e)
        {
            // Choosing the no-selection entry stores an empty string rather than the localized
            // text.
            reinfTypeLintel.family = cboGirder.Text != Localisation.Localise("cfgNoSelection") ? cboGirder.Text : string.Empty;
            reinfTypeLintel.familyType = cboGirderType.Text != Localisation.Localise("cfgNoSelection") ? cboGirderType.Text : string.Empty;
            reinfTypeLintel.distToOpening = itUserControlDistToOpen.DoubleValue;
        }

        private void GirderFamily_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            // A new family means a new type list, so the types are rebuilt and the stored type is
            // kept only if the new family offers it.
            setComboGirderType(cboGirder.Text, cboGirderType, ProductType.Lintel);
        }
    }
}
