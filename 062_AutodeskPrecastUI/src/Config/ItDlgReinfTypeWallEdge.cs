/*
 * Edits an ItReinfTypeWallEdge: edge reinforcement shape, number of layers, overlapping length,
 * rebar bar type and cut-out dimension. The constructor that takes the object also keeps a copy of
 * it. Load copies its values into the controls, OK writes them back, and Cancel copies the
 * snapshot back, so the caller's object is unchanged after a cancel. Both length fields carry
 * lower-bound checks, and each validation result re-evaluates whether OK is enabled; the shape
 * combo is owner-drawn with one picture per entry.
 */
using System;
using Jalranix.ZALRERIO;
using Jalranix.ZALRERIO.Reinforcement;
using System.Windows.Forms;
using Jalranix.ZALRERIO.FileIO;
using Autodesk.Revit.DB.Structure;
using RalraNia;
using Autodesk.Revit.DB;

namespace Autodesk.Precast.UI.Config
{
    public partial class ItDlgReinfTypeWallEdge : Form
    {
        /// <summary>
        /// Localized once, when the type is first used; HelpRequested opens it through the shell.
        /// </summary>
        private static readonly string helpLink = Localisation.Localise("DlgReinforcementHelpLink");

        private const string _cutOutTextBoxName = "{3A17951E-8E17-4CE0-ADA8-346B49AE1F17}";

        public ItReinfTypeWallEdge reinfType { get; set; }
        public ItReinfTypeWallEdge reinfTypeOriginal { get; set; }

        public Document Doc { get; set; }

        public ItDlgReinfTypeWallEdge()
        {
            InitializeComponent();

            Localisation.Localise(this);
            RegisterValidatingEvents();
            // Replaces the text box name set in InitializeComponent with this fixed identifier.
            userControlCutOut.NameTextBox = _cutOutTextBoxName;
        }

        public ItDlgReinfTypeWallEdge(ItReinfTypeWallEdge reinfTypeWallEdge) : 
            this()
        {
            reinfType = reinfTypeWallEdge;
            // Snapshot taken before any edit so that cmdCancel_Click can copy it back into
            // reinfType.
            reinfTypeOriginal = new ItReinfTypeWallEdge();
            reinfTypeOriginal.copyFrom(reinfTypeWallEdge);
            Doc = reinfTypeWallEdge.doc;
            Text = reinfTypeWallEdge.nameReinfType;
            // Register the ValidatingEvents for the UserControls on this dialog.
            RegisterValidatingEvents();
        }

        private void RegisterValidatingEvents()
        {
            // The overlapping length must be at least 0.1 m converted through MeterToFeet, and the
            // cut-out must be at least ItConstants.RebarMinLength.
            itUserControOverlappingLength
                .addDoubleValidityCheck(ItBaseExtensions.Ge, ItBaseExtensions.MeterToFeet(0.1),
                    UiValidator.msgMustBeGreaterThan);
            itUserControOverlappingLength.ValidatedEventHandler += userControl_Validated;

            userControlCutOut
                .addDoubleValidityCheck(ItBaseExtensions.Ge, ItConstants.RebarMinLength,
                    UiValidator.msgMustBeGreaterThan);
            userControlCutOut.ValidatedEventHandler += userControl_Validated;
        }

        private void ItDlgBewTypWandRand_Load(object sender, EventArgs e)
        {
            Document doc = reinfType.doc;

            // Select Edge Iron Type
            cboEdgeIronType.SelectedIndex = ((int) reinfType.edgeWallReinfType) - 1;
            // Enum values and layer counts start at 1 while combo indexes start at 0, so one layer
            // selects index 0; cmdOk_Click adds the 1 back.
            cboNumberLayers.SelectedIndex = reinfType.numberLayers - 1;
            itUserControOverlappingLength.DoubleValue = reinfType.overlapping;

            // Select Iron Type
            var rebarBarTypes = doc.getRebarBarTypes();
            int iIndex = -1;
            int iRebarTypeIndex = -1;
            foreach (RebarBarType rft in rebarBarTypes)
            {
                if (rft.Name.Length <= 0)
                    continue;

                // The index advances only for names actually added, so it stays aligned with the
                // combo item positions even when nameless bar types are skipped.
                iIndex++;
                cboIronType.Items.Add(rft.Name);
                if (rft.Name == reinfType.ironType)
                {
                    iRebarTypeIndex = iIndex;
                }
            }

            // If the stored bar type name is not among the document's bar types, the combo is
            // reset through ControlHelper.resetComboIndex instead.
            if (iRebarTypeIndex >= 0)
                cboIronType.SelectedIndex = iRebarTypeIndex;
            else
            {
                ComboBox comboIronType = cboIronType;
                ControlHelper.resetComboIndex(ref comboIronType);
            }

            // Cutout
            userControlCutOut.DoubleValue = reinfType.cutOutDimension;
        }

        private void cboEdgeIronType_DrawItem(object sender, DrawItemEventArgs e)
        {
            var combobox = sender as ComboBox;
            if (combobox == null)
                return;

            // The background, including the selection highlight, is painted only while the list is
            // dropped down.
            if (combobox.DroppedDown)
                e.DrawBackground();

            // The item index picks the matching picture from imageList1, which is drawn at the
            // item's top-left corner.
            if (e.Index > -1 && imageList1.Images.Count >= e.Index)
                e.Graphics.DrawImage(imageList1.Images[e.Index], new System.Drawing.PointF(e.Bounds.X, e.Bounds.Y));

            e.DrawFocusRectangle();
        }

        /// <summary>
        /// Reverses the mapping used in Load: the selected shape index plus 1 becomes the enum
        /// value, and the layers index plus 1 becomes the count, so the third entry gives 3; an
        /// empty layers text stores 0.
        /// </summary>
        private void cmdOk_Click(object sender, EventArgs e)
        {
            // Get new Edge Iron Type
            reinfType.edgeWallReinfType = (ReinfTypeWallEdge) (cboEdgeIronType.SelectedIndex + 1);

            // Get new NumberLayers
            if (cboNumberLayers.Text.Length > 0)
                reinfType.numberLayers = cboNumberLayers.SelectedIndex + 1;
            else
                reinfType.numberLayers = 0;

            reinfType.overlapping = itUserControOverlappingLength.DoubleValue;
            reinfType.ironType = cboIronType.Text;
            reinfType.cutOutDimension = userControlCutOut.DoubleValue;

            // The values are written before the dialog closes, so the caller reads updated data
            // once the dialog returns OK.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void cmdCancel_Click(object sender, EventArgs e)
        {
            // Undoes any change to reinfType by copying back the snapshot taken at construction.
            reinfType.copyFrom(reinfTypeOriginal);
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Shared handler for both length fields; the enabled state of OK is re-evaluated after
        /// each validation.
        /// </summary>
        public void userControl_Validated(object sender, EventArgs args)
        {
            ValidatableUserControl.ToggleControlEnableState(this, cmdOk);
        }

        /// <summary>
        /// UseShellExecute lets the system's default handler open the help link.
        /// </summary>
        private void ItDlgReinfTypeWallEdge_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            // Handle the help request by displaying the corresponding HTML document. 
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(helpLink) { UseShellExecute = true });
        }
    }
}
