/*
 * Edits how a reinforcement layer is spaced: by bar count, by distance or by maximum distance,
 * each chosen with a radio button next to its labelled box. load fills the three boxes, checks the
 * button for the given NumberOrDistance and adds value checks. Each radio change, including one
 * caused by clicking a box's label, runs resetCountDistanceVisibility. That method enables only
 * the checked option's box. If setReinfStyle stored a style earlier, it also replaces invalid box
 * values with that style's values.
 */
using Autodesk.Precast.UI;
using static Autodesk.Precast.UI.Config.UiValidator;
using static Jalranix.ZALRERIO.ItBaseExtensions;

namespace Autodesk.Precast.UI.Config
{
    public partial class ItUserControlReinfCountDistance : ValidatableUserControl
    {
        public ItUserControlReinfCountDistance()
        {
            InitializeComponent();
            RegisterValidatingEvent();
        }

        /// <summary>
        /// Accepts only ItReinfLayerGirder or ItRebarArea. Any other object, null included, throws
        /// NotImplementedException and leaves the stored style as it was.
        /// </summary>
        public void setReinfStyle(object reinfStyle)
        {
            bool condition = false;
            condition |= reinfStyle is Jalranix.ZALRERIO.Reinforcement.ItReinfLayerGirder;
            condition |= reinfStyle is Jalranix.ZALRERIO.Reinforcement.ItRebarArea;
            if (!condition)
            {
                throw new System.NotImplementedException(_exceptionMessageBody);
            }
            _styleRebar = reinfStyle;
        }

        public void load(
            int reinfLayerNumber,
            Jalranix.ZALRERIO.Reinforcement.NumberOrDistance numberOrDistance,
            double reinfLayerDistance,
            double reinfLayerMaxDistance)
        {
            itUserControlNumber.IntegerValue = reinfLayerNumber;
            itUserControlDistance.DoubleValue = reinfLayerDistance;
            itUserControlMaxDistance.DoubleValue = reinfLayerMaxDistance;

            // At most one button ends up checked, since each compares against a different enum
            // value. The explicit call below also covers a value matching none of the three, where
            // no CheckedChanged may fire.
            chkCount.Checked = numberOrDistance == Jalranix.ZALRERIO.Reinforcement.NumberOrDistance.Number;
            chkDistance.Checked = numberOrDistance == Jalranix.ZALRERIO.Reinforcement.NumberOrDistance.Distance;
            chkMaxDistance.Checked = numberOrDistance == Jalranix.ZALRERIO.Reinforcement.NumberOrDistance.MaxDistance;
            resetCountDistanceVisibility();

            // The count box must be greater than 0 and less than 1002, so 1 to 1001 passes. Both
            // distances must be greater than 0.0.
            itUserControlNumber.addIntValidityCheck(Jalranix.ZALRERIO.ItBaseExtensions.Gt, 0, msgMustBeGreaterThan);
            itUserControlNumber.addIntValidityCheck(Jalranix.ZALRERIO.ItBaseExtensions.Lt, 1002, msgMustBeLessThan);

            itUserControlDistance.addDoubleValidityCheck(Jalranix.ZALRERIO.ItBaseExtensions.Gt, 0.0, msgMustBeGreaterThan);
            itUserControlMaxDistance.addDoubleValidityCheck(Jalranix.ZALRERIO.ItBaseExtensions.Gt, 0.0, msgMustBeGreaterThan);
        }

        private void chkCount_CheckedChanged(object sender, System.EventArgs e)
        {
            resetCountDistanceVisibility();
        }

        private void chkDistance_CheckedChanged(object sender, System.EventArgs e)
        {
            resetCountDistanceVisibility();
        }

        private void chkMaxDistance_CheckedChanged(object sender, System.EventArgs e)
        {
            resetCountDistanceVisibility();
        }

        private void resetCountDistanceVisibility()
        {
            itUserControlNumber.EnabledTextBox = chkCount.Checked;
            itUserControlDistance.EnabledTextBox = chkDistance.Checked;
            itUserControlMaxDistance.EnabledTextBox = chkMaxDistance.Checked;

            itUserControlNumber.TabStop = chkCount.Checked;
            itUserControlDistance.TabStop = chkDistance.Checked;
            itUserControlMaxDistance.TabStop = chkMaxDistance.Checked;

            // One invalid box is enough to make isValid false, even a box just disabled above.
            bool isValid = true;
            isValid &= !itUserControlNumber.IsInvalid;
            isValid &= !itUserControlDistance.IsInvalid;
            isValid &= !itUserControlMaxDistance.IsInvalid;

            // Without a style from setReinfStyle, invalid entries stay as typed. The dynamic
            // binding needs number, distance and maxDistance members on the stored object at
            // runtime.
            if (_styleRebar.isNotNull() && !isValid)
            {
                dynamic rebarStyle = _styleRebar;

                // Only the invalid boxes are overwritten. For example, a count of 0 next to a
                // valid distance restores just the count from rebarStyle.number.
                if (itUserControlNumber.IsInvalid)
                {
                    itUserControlNumber.IntegerValue = rebarStyle.number;
                }

                if (itUserControlDistance.IsInvalid)
                {
                    itUserControlDistance.DoubleValue = rebarStyle.distance;
                }

                if (itUserControlMaxDistance.IsInvalid)
                {
                    itUserControlMaxDistance.DoubleValue = rebarStyle.maxDistance;
                }
            }
        }

        /// <summary>
        /// Checking the button raises chkCount_CheckedChanged, which updates the boxes.
        /// </summary>
        private void itUserControlNumber_ClickOnLabel(object sender, System.EventArgs e)
        {
            chkCount.Checked = true;
        }

        private void itUserControlDistance_ClickOnLabel(object sender, System.EventArgs e)
        {
            chkDistance.Checked = true;
        }

        private void itUserControlMaxDistance_ClickOnLabel(object sender, System.EventArgs e)
        {
            chkMaxDistance.Checked = true;
        }
    }
}
