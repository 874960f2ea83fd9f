/*
 * Edits one ItRebarArea through a panel: bar type, count-or-spacing mode, bar direction and four
 * offsets. load fills the combo boxes and copies the area's values into the controls. btnOk_Click
 * writes the control values back into the same rebarArea object, so load must run first. Index 0
 * of the bar-type combo is a localized "no selection" entry. While it is selected, the other
 * inputs are disabled, both after load and on every change of selection.
 */
using System;
using System.Windows.Forms;
using Autodesk.Revit.DB.Structure;

using Jalranix.ZALRERIO;
using ComboEnumeration = Jalranix.ZALRERIO.ComboEnumeration;
using ElementType = Jalranix.ZALRERIO.ElementType;
using Jalranix.ZALRERIO.Reinforcement;

using RalraNia;

using Autodesk.Revit.DB;

namespace Autodesk.Precast.UI.Config
{
    public partial class ItUserControlRebarArea : ValidatableUserControl
    {
        /// <summary>
        /// Set by load and read back by btnOk_Click, which edits the object in place.
        /// </summary>
        public ItRebarArea rebarArea { get; set; }

        public ItUserControlRebarArea()
        {
            this.InitializeComponent();
            Localisation.Localise(this);
            this.RegisterValidatingEvent();
        }

        // **********************************************************************
        public void load(ItRebarArea rebarArea, ElementType type)
        {
            this.rebarArea = rebarArea;
            var doc = rebarArea.doc;

            this.itUserControlReinfCountDistance.setReinfStyle(rebarArea);

            // Set direction list
            ItDebug.assert(Enum.GetValues(typeof(ComboEnumeration.SlabRebarDirection)).Length ==
                    Enum.GetValues(typeof(IronDirection)).Length,
                    "Failure in: ");

            // Slabs get their own direction labels. Both enums must have the same number of
            // values, as asserted above, because the selected index is cast straight to
            // IronDirection when saving.
            ComboBox ironDirection = this.cboIronDirection;
            if (type == ElementType.Slab)
                ListItemHelper<ComboEnumeration.SlabRebarDirection>.setItems(ref ironDirection);
            else
                ListItemHelper<IronDirection>.setItems(ref ironDirection);


            // Iron bar type rebar
            this.cboIronType.Items.Clear();
            // count follows the combo position of each added name, starting after the placeholder
            // at index 0. index stays -1 if no named bar type matches the stored ironType.
            var count = 0;
            var index = -1;
            var barTypes = rebarArea.doc.getRebarBarTypes();
            this.cboIronType.Items.Add(Localisation.Localise("cfgNoSelection"));
            foreach (RebarBarType rebarBarType in barTypes)
            {
                // Bar types with an empty name are skipped and do not advance count, so count
                // stays equal to the combo index. Example: placeholder, then types "A", "" and "B"
                // put "B" at count 2, which is combo index 2. An empty stored ironType can never
                // match.
                if (rebarBarType.Name.Length > 0)
                {
                    count++;
                    this.cboIronType.Items.Add(rebarBarType.Name);

                    // If several bar types share the stored name, the last one found is selected.
                    if (rebarBarType.Name == rebarArea.ironType)
                        index = count;
                }
            }

            if (index >= 0)
                this.cboIronType.SelectedIndex = index;
            else
            {
                ComboBox cbo = this.cboIronType;
                // Reached when the stored bar type is not among the listed names; the helper
                // decides the resulting index.
                ControlHelper.resetComboIndex(ref cbo);
            }

            // Number or distance
            itUserControlReinfCountDistance.load(rebarArea.number, rebarArea.numberOrDistance, rebarArea.distance, rebarArea.maxDistance);

            // Rebar direction
            this.cboIronDirection.SelectedIndex = (int) rebarArea.ironDirection;

            // Offset
            this.itUserControlStart.DoubleValue = rebarArea.offset[OffsetArea.Start];
            this.itUserControlEnd.DoubleValue = rebarArea.offset[OffsetArea.End];
            this.itUserControlBottom.DoubleValue = rebarArea.offset[OffsetArea.Bottom];
            this.itUserControlTop.DoubleValue = rebarArea.offset[OffsetArea.Top];

            // Called after the bar type is selected, so the enabled state reflects the loaded
            // value.
            this.disableControls();
        }

        // **********************************************************************

        public void btnOk_Click()
        {
            var doc = rebarArea.doc;

            // Iron bar type rebar
            rebarArea.ironType = (String.Compare(Localisation.Localise("cfgNoSelection"), this.cboIronType.Text) != 0) ?
                this.cboIronType.Text :
                String.Empty;

            // Number or distance
            rebarArea.number = itUserControlReinfCountDistance.itUserControlNumber.IntegerValue;
            // All three values are saved whichever mode is chosen, so the unused ones keep
            // whatever the controls hold.
            rebarArea.distance = itUserControlReinfCountDistance.itUserControlDistance.DoubleValue;
            rebarArea.maxDistance = itUserControlReinfCountDistance.itUserControlMaxDistance.DoubleValue;
            // The checkboxes are tested in the order count, distance, max distance. If none is
            // checked, numberOrDistance keeps its previous value.
            if (itUserControlReinfCountDistance.chkCount.Checked)
                rebarArea.numberOrDistance = NumberOrDistance.reinfCountCount;
            else if (itUserControlReinfCountDistance.chkDistance.Checked)
                rebarArea.numberOrDistance = NumberOrDistance.reinfCountDistance;
            else if (itUserControlReinfCountDistance.chkMaxDistance.Checked)
                rebarArea.numberOrDistance = NumberOrDistance.reinfCountMaxDistance;

            // Rebar direction
            rebarArea.ironDirection = (IronDirection)this.cboIronDirection.SelectedIndex;

            // Offset
            rebarArea.offset[OffsetArea.Start] = this.itUserControlStart.DoubleValue;
            rebarArea.offset[OffsetArea.End] = this.itUserControlEnd.DoubleValue;
            rebarArea.offset[OffsetArea.Bottom] = this.itUserControlBottom.DoubleValue;
            rebarArea.offset[OffsetArea.Top] = this.itUserControlTop.DoubleValue;
        }

        // **********************************************************************
        private void cboIronType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Re-evaluates the enabled state on every change of bar-type selection.
            this.disableControls();
        }

        private void disableControls()
        {
            // Only index 0, the "no selection" entry, disables the inputs. An index of -1 (no
            // item) is not 0 and leaves them enabled.
            this.itUserControlReinfCountDistance.Enabled = this.cboIronType.SelectedIndex != 0;

            this.lblIronBarLayer1Area1IronDirection.Enabled = this.cboIronType.SelectedIndex != 0;
            this.cboIronDirection.Enabled = this.cboIronType.SelectedIndex != 0;

            this.itUserControlStart.Enabled = this.cboIronType.SelectedIndex != 0;
            this.itUserControlEnd.Enabled = this.cboIronType.SelectedIndex != 0;
            this.itUserControlBottom.Enabled = this.cboIronType.SelectedIndex != 0;
            this.itUserControlTop.Enabled = this.cboIronType.SelectedIndex != 0;
        }

    }
}
