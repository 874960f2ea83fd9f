/*
 * Edits the edge reinforcement settings of an opening held in the object passed to init. Loading
 * runs loadImpl only when a loaded assembly is named revitapi, compared case-insensitively.
 * loadImpl copies the stored values into the combos and validated text boxes. btnOk_Click copies
 * them back to the same object. The type of edge iron changes what the two text boxes mean, so
 * init must come before Load, and Load before btnOk_Click.
 */
using System;
using System.Windows.Forms;
using Jalranix.ZALRERIO;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Precast.UI.Config;

namespace Autodesk.Precast.UI.Openings
{
    public partial class ItUserControlOpeningIrons : Config.ValidatableUserControl
    {
        #region Constants
        /// <summary>
        /// Kept lowercase because it is compared with each assembly name after ToLower.
        /// </summary>
        private const string _RevitAPI = "revitapi";
        #endregion
        #region Properties
        private Jalranix.ZALRERIO.Reinforcement.ItOpeningEdgeIron edgeIron { get; set; }
        /// <summary>
        /// Set by loadImpl before its null check, and read by btnOk_Click to skip writing back when
        /// loading never ran.
        /// </summary>
        public bool controlLoaded { get; set; }
        #endregion
        public ItUserControlOpeningIrons()
        {
            InitializeComponent();
            RalraNia.Localisation.Localise(this);

            this.controlLoaded = false;
            this.RegisterValidatingEvent();
        }
        /// <summary>
        /// Only stores the reference; the controls are filled later, once, by loadImpl during Load.
        /// </summary>
        public void init(Jalranix.ZALRERIO.Reinforcement.ItOpeningEdgeIron edgeIron)
        {
            this.edgeIron = edgeIron;
        }

        private void ItUserControlOpeningIrons_Load(object sender, EventArgs e)
        {
            this.tryCallSetImpl(() => { loadImpl(); });
        }

        private void tryCallSetImpl(Action action)
        {
            // Matches names such as RevitAPI in any casing, since both sides are lowercase.
            Func<System.Reflection.Assembly, bool> doIt = assembly => assembly.GetName().Name.ToLower() == _RevitAPI;
            if (AppDomain.CurrentDomain.GetAssemblies().any(doIt))
            {
                action();
            }
        }

        private void loadImpl()
        {

            this.controlLoaded = true;

            if (this.edgeIron == null)
            {
                return;
            }
            Document doc = this.edgeIron.doc;

            this.cboIronType.Items.Clear();
            // The none entry takes index 0, so named bar types start at index 1. index counts only
            // the types with non-empty names, which keeps it in step with the combo items. For
            // example, a match on the third named type gives currentIndex 3.
            this.cboIronType.Items.Add(RalraNia.Localisation.Localise("cfgNoneSelection"));
            int index = 0;
            int currentIndex = -1;
            // An empty stored type selects the none entry, unless a bar type name also matches it.
            if (this.edgeIron.ironType == String.Empty)
            {
                currentIndex = 0;
            }
            var barTypes = doc.getRebarBarTypes();
            foreach (RebarBarType barType in barTypes)
            {
                if (barType.Name.Length > 0)
                {
                    index = index + 1;
                    this.cboIronType.Items.Add(barType.Name);
                    if (barType.Name == this.edgeIron.ironType)
                    {
                        currentIndex = index;
                    }
                }
            }
            // currentIndex is still -1 when the stored type is non-empty and matches no bar type
            // name.
            if (currentIndex >= 0)
            {
                this.cboIronType.SelectedIndex = currentIndex;
            }
            else
            {
                // set to none if previous not found.
                ControlHelper.resetComboIndex(ref this.cboIronType);
            }

            // The stored value is one-based: numberLayers 1 selects the first of the two resource
            // items, and numberLayers 2 selects the second.
            this.cboNumberLayers.SelectedIndex = this.edgeIron.numberLayers - 1; //combo index is zero based 


            // SystemOne reuses the distance box as a whole-number bar count, checked to be at
            // least 0. Other types keep it as a length.
            if (this.edgeIron.typeEdgeIron == Jalranix.ZALRERIO.Reinforcement.ItOpeningEdgeIron.TypeEdgeIron.SystemOne)
            {
                this.itUserControlDistanceToOpening._ValueUnitType = UiValidator.UiUnitType.UT_Number;
                this.itUserControlDistanceToOpening.IntegerValue = this.edgeIron.numberIrons;
                this.itUserControlDistanceToOpening.addIntValidityCheck((x, y) => x.Ge(y), 0, UiValidator.msgMustBeGreaterThenOrEqual);
                this.itUserControlDistanceToOpening.Label = RalraNia.Localisation.Localise("cfgRebarCount");

                this.itUserControlDistanceToOpening.ResumeLayout();
            }
            else
            {
                this.itUserControlDistanceToOpening._ValueUnitType = UiValidator.UiUnitType.UT_Length;
                this.itUserControlDistanceToOpening.DoubleValue = this.edgeIron.distanceToOpening;
                this.itUserControlDistanceToOpening.addDoubleValidityCheck((x, y, tolerance) => x.Ge(y, tolerance), 0, UiValidator.msgMustBeGreaterThenOrEqual);
            }

            this.itUserControlOverlap._ValueUnitType = UiValidator.UiUnitType.UT_Length;
            this.itUserControlOverlap.addDoubleValidityCheck((x, y, tolerance) => x.Ge(y, tolerance), 0, UiValidator.msgMustBeGreaterThenOrEqual);

            if (this.edgeIron.typeEdgeIron == Jalranix.ZALRERIO.Reinforcement.ItOpeningEdgeIron.TypeEdgeIron.SystemTwo)
            {
                // SystemTwo shows the full length, twice the excess. An excess of 0.5 displays
                // 1.0, and btnOk_Click halves it back.
                this.itUserControlOverlap.DoubleValue = 2 * this.edgeIron.excess;
                this.itUserControlOverlap._LabelName = RalraNia.Localisation.Localise("cfgRebarLength");
            }
            else
            {
                this.itUserControlOverlap.DoubleValue = this.edgeIron.excess;
            }
        }

        /// <summary>
        /// Writes the screen values back into edgeIron, using the same type-dependent meanings that
        /// loadImpl used.
        /// </summary>
        public void btnOk_Click()
        {
            if (!this.controlLoaded)
            {
                return;
            }

            Document doc = this.edgeIron.doc;

            //mapping from screen
            this.edgeIron.ironType = this.cboIronType.Text;
            // A layer combo with no selection stores 0 layers, instead of SelectedIndex -1 + 1.
            if (this.cboNumberLayers.Text.Length > 0)
            {
                this.edgeIron.numberLayers = this.cboNumberLayers.SelectedIndex + 1; //compensation 0 based combo index
            }
            else
            {
                this.edgeIron.numberLayers = 0;
            }
            if (this.edgeIron.typeEdgeIron == Jalranix.ZALRERIO.Reinforcement.ItOpeningEdgeIron.TypeEdgeIron.SystemOne)
            {
                this.edgeIron.numberIrons = this.itUserControlDistanceToOpening.IntegerValue;
            }
            else
            {
                this.edgeIron.distanceToOpening = this.itUserControlDistanceToOpening.DoubleValue;
            }
            if (this.edgeIron.typeEdgeIron == Jalranix.ZALRERIO.Reinforcement.ItOpeningEdgeIron.TypeEdgeIron.SystemTwo)
            {
                this.edgeIron.excess = this.itUserControlOverlap.DoubleValue / 2; //SystemTwo enter is 2* excess . SystemOne is just excess
            }
            else
            {
                this.edgeIron.excess = this.itUserControlOverlap.DoubleValue;
            }

        }

        private void cboIronType_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Disables the layer and value inputs while no bar type is chosen, either through the none
        /// entry or empty text. A selection change that alters the text also raises this event, so
        /// the state follows loadImpl's selection as well.
        /// </summary>
        private void cboIronType_TextChanged(object sender, EventArgs e)
        {
            var notset1 = RalraNia.Localisation.Localise("cfgNoneSelection");
            var notset2 = String.Empty;
            if ((this.cboIronType.Text == notset1) || (this.cboIronType.Text == notset2))
            {
                this.cboNumberLayers.Enabled = false;
                this.itUserControlDistanceToOpening.EnabledTextBox = false;
                this.itUserControlOverlap.EnabledTextBox = false;
            }
            else
            {
                this.cboNumberLayers.Enabled = true;
                this.itUserControlDistanceToOpening.EnabledTextBox = true;
                this.itUserControlOverlap.EnabledTextBox = true;
            }
        }
    }
}
