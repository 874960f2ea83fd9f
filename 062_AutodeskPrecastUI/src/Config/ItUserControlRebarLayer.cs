/*
 * Binds one reinforcement layer object to this control's child controls and writes the edits back
 * into that same object. load fills the position list, shell list, cover offset, the outside and
 * inside rebar areas and the convert flag from the layer, and btnOk_Click copies them back.
 * controlLoaded, set by load, is the shared state that decides whether btnOk_Click does anything.
 * Slab layers use the slab position list and any other layer uses the wall list, so both methods
 * branch on the same type test.
 */
using RalraNia;
using Autodesk.Precast.UI;
using System;
using System.Windows.Forms;
using Jalranix.ZALRERIO;
using Jalranix.ZALRERIO.ComboEnumeration;
using Jalranix.ZALRERIO.Reinforcement;

namespace Autodesk.Precast.UI.Config
{
    public partial class ItUserControlRebarLayer : ValidatableUserControl
    {
        private const string _cfgReinforcementLayer = "cfgReinforcementLayer";

        public ItReinfLayerBars reinfLayer { get; set; }
        public bool controlLoaded { get; set; }
        
        /// <summary>
        /// The constructor localises the control and registers validation; controlLoaded stays
        /// false until load receives a non-null layer.
        /// </summary>
        public ItUserControlRebarLayer()
        {
            InitializeComponent();
            Localisation.Localise(this);
            controlLoaded = false;
            RegisterValidatingEvent();                 
        }

        public void load(ItReinfLayerBars reinfLayerBars)
        {
            // With a null layer, controlLoaded stays false, so a later btnOk_Click returns without
            // writing anything.
            controlLoaded = !reinfLayerBars.isNull();
            reinfLayer = reinfLayerBars;
            // Any layer that is not a slab layer is handled as a wall layer.
            ElementType elementType = (reinfLayerBars is ItReinfLayerBarsSlab) ? ElementType.ET_Slab : ElementType.ET_Wall;

            if (reinfLayer.isNull())
                return;

            int posReinfLayer = (int)reinfLayer.posReinfLayer;

            ComboBox cbo = cboPosition;
            if (elementType == ElementType.ET_Slab)
            {
                ListItemHelper<RebarSlabPosition>.setItems(ref cbo);
                // The numeric check ties the position to the element type. A slab layer must hold
                // a value above 2, any other layer at most 2, or load throws before any combo is
                // selected.
                if (posReinfLayer <= 2)
                    throw new InvalidOperationException();
            }
            else
            {
                ListItemHelper<RebarWallPosition>.setItems(ref cbo);
                if (posReinfLayer > 2)
                    throw new InvalidOperationException();
            }

            int selectedIndex = 0;
            switch (reinfLayer.posReinfLayer)
            {
                case PosReinfLayer.PR_Outside:
                case PosReinfLayer.PR_Inside:
                case PosReinfLayer.PR_BothSidesSameNumberOfIrons:
                    // For the three wall cases, the position's integer value is used directly as
                    // the combo index, so the wall list order must match those values. The two
                    // slab-only cases map to indexes 0 and 1.
                    selectedIndex = posReinfLayer;
                    break;
                case PosReinfLayer.PR_OnlyExternalLayer:
                    selectedIndex = 0;
                    break;
                case PosReinfLayer.PR_OnlyInternalLayer:
                    selectedIndex = 1;
                    break;
                default:
                    throw new InvalidOperationException();
            }
            cboPosition.SelectedIndex = selectedIndex;

            ComboBox cbo2 = cboShell;
            reinfLayer.PopulatePosLayerCombo(elementType == ElementType.ET_Wall, ref cbo2);
            
            userControlRebarArea_Outside.groupBoxRebarArea.Text = Localisation.Localise("cfgRebarAreaOutside");
            userControlRebarArea_Inside.groupBoxRebarArea.Text = Localisation.Localise("cfgRebarAreaInside");

            userControlRebarArea_Inside.cboIronType.SelectedIndexChanged += new EventHandler(cboIronType_SelectedIndexChanged);
            userControlRebarArea_Outside.cboIronType.SelectedIndexChanged += new EventHandler(cboIronType_SelectedIndexChanged);


            // The single cover offset box is read from the inside irons only; on save, the same
            // value is written to both sides.
            double offsetSide = reinfLayer.ironsInside.offset[Jalranix.ZALRERIO.Reinforcement.OffsetArea.OA_Cover];
            itUserControlOffsetSide.DoubleValue = offsetSide;
            // The offset is valid only when it is greater than or equal to 0.0.
            itUserControlOffsetSide.addDoubleValidityCheck(ItBaseExtensions.Ge, 0.0, UiValidator.msgMustBeGreaterThenOrEqual);

            userControlRebarArea_Outside.load(new ItRebarArea(reinfLayerBars.ironsOutside), elementType);
            userControlRebarArea_Inside.load(new ItRebarArea(reinfLayerBars.ironsInside), elementType);

            chkConvertReinfToCFS.Checked = reinfLayerBars.ConvertToCFS;
            
        }

        void cboIronType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The convert checkbox is enabled only while neither area's iron type combo is at
            // index 0.
            chkConvertReinfToCFS.Enabled = (userControlRebarArea_Inside.cboIronType.SelectedIndex != 0 && userControlRebarArea_Outside.cboIronType.SelectedIndex != 0);
        }

        public void btnOk_Click()
        {
            if (!controlLoaded)
                return;

            // This default is replaced in every branch that does not throw.
            PosReinfLayer posReinfLayer = PosReinfLayer.PR_Outside;
            if (reinfLayer is ItReinfLayerBarsSlab)
            {
                switch (ListItemHelper<RebarSlabPosition>.getValue(cboPosition.SelectedItem))
                {
                    case RebarSlabPosition.RSP_Bottom:
                        posReinfLayer = PosReinfLayer.PR_OnlyExternalLayer;
                        break;
                    case RebarSlabPosition.RSP_Top:
                        posReinfLayer = PosReinfLayer.PR_OnlyInternalLayer;
                        break;
                    default:
                        throw new InvalidOperationException();
                }
            }
            else
            {
                switch (ListItemHelper<RebarWallPosition>.getValue(cboPosition.SelectedItem))
                {
                    case RebarWallPosition.RWP_External:
                        posReinfLayer = PosReinfLayer.PR_Outside;
                        break;
                    case RebarWallPosition.RWP_Internal:
                        posReinfLayer = PosReinfLayer.PR_Inside;
                        break;
                    case RebarWallPosition.RWP_ExternalAndInternal:
                        posReinfLayer = PosReinfLayer.PR_BothSidesSameNumberOfIrons;
                        break;
                    default:
                        throw new InvalidOperationException();
                }
            }
            reinfLayer.posReinfLayer = posReinfLayer;
            // A null selection in the shell combo is stored as LR_NotDefined instead of being
            // cast.
            reinfLayer.locationOfReinfLayer = cboShell.SelectedValue.isNull() ? LocationReinfLayer.LR_NotDefined : (LocationReinfLayer)cboShell.SelectedValue;
            var doc = reinfLayer.doc;
            // Each area control's own btnOk_Click runs before its rebarArea is copied into the
            // layer.
            userControlRebarArea_Outside.btnOk_Click();
            reinfLayer.ironsOutside.copyFrom(userControlRebarArea_Outside.rebarArea);
            userControlRebarArea_Inside.btnOk_Click();
            reinfLayer.ironsInside.copyFrom(userControlRebarArea_Inside.rebarArea);
            // These writes come after copyFrom, so the cover box value replaces any cover offset
            // carried over by the copy.
            reinfLayer.ironsOutside.offset[OffsetArea.OA_Cover] = itUserControlOffsetSide.DoubleValue;
            reinfLayer.ironsInside.offset[OffsetArea.OA_Cover] = itUserControlOffsetSide.DoubleValue;
            // A ticked but disabled checkbox stores false, so the flag is kept only when both iron
            // types allow it.
            reinfLayer.ConvertToCFS = chkConvertReinfToCFS.Enabled && chkConvertReinfToCFS.Checked;
        }
    }
}
