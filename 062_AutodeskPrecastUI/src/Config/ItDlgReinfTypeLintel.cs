using Jalranix.ZALRERIO;
using Jalranix.ZALRERIO.Reinforcement;
using RalraNia;
using Autodesk.Revit.DB.Structure;
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using static Jalranix.ZALRERIO.ItBaseExtensions;

namespace Autodesk.Precast.UI.Config
{
    /// <summary>
    /// Dialog for reinforcement type lintels
    /// </summary>
    public partial class ItDlgReinfTypeLintel : Form
    {

        bool m_bProfileParamInitialised = false;

        readonly CultureInfo mOrigCulture;

        public ItReinfTypeLintel reinfTypeLintel { get; set; }

        public Autodesk.Revit.DB.Document Doc { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ItDlgReinfTypeLintel"/> class.
        /// </summary>
        public ItDlgReinfTypeLintel()
        {
            // The thread culture is switched for the dialog's lifetime, and the prior culture is
            // kept so FormClosed can restore it. It is set before InitializeComponent so the
            // resources and localisation load in that culture.
            mOrigCulture = Thread.CurrentThread.CurrentCulture;
            CultureInfo ci = new CultureInfo(ItGlobals.getLocal());
            Thread.CurrentThread.CurrentCulture = ci;
            Thread.CurrentThread.CurrentUICulture = ci;

            InitializeComponent();
            Localisation.Localise(this);

            RegisterValidatingEvents();
        }

        /// <summary>
        /// reinfTypeLintel must not be null; its doc becomes Doc, which Load uses to list bar types
        /// and shapes.
        /// </summary>
        public ItDlgReinfTypeLintel(ItReinfTypeLintel reinfTypeLintel)
            : this()
        {
            this.reinfTypeLintel = reinfTypeLintel;
            Doc = reinfTypeLintel.doc;
            RegisterValidatingEvents();
        }

        private void RegisterValidatingEvents()
        {
            itUserControlSupport.ValidatedEventHandler += userControl_Validated;
            itUserControlLintelHeight.ValidatedEventHandler += userControl_Validated;
            itUserControlNumberIronTop.ValidatedEventHandler += userControl_Validated;
            itUserControlNumberIronBottom.ValidatedEventHandler += userControl_Validated;
            itUserControlIronExcessTop.ValidatedEventHandler += userControl_Validated;
            itUserControlIronExcessBottom.ValidatedEventHandler += userControl_Validated;
            itUserControlDistanceStirrups.ValidatedEventHandler += userControl_Validated;
        }

        /// <summary>
        /// Handles the Load event of the ItDlgBewTypSturz control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void ItDlgBewTypSturz_Load(object sender, EventArgs e)
        {
            // Initialize from reinfType
            itUserControlSupport.DoubleValue = reinfTypeLintel.bearingWidth;
            itUserControlLintelHeight.DoubleValue = reinfTypeLintel.lintelHeight;
            chkToTopEdgeWall.Checked = reinfTypeLintel.heightToTopEdge;

            // Iron setting
            // Get the list of rebar bar types from the document
            var types = Doc.getRebarBarTypes();
            // n counts only types with a non-empty name, so it equals that name's index in each of
            // the three combo boxes. Starting at -1 makes the first added item 0.
            int n = -1;
            int pos_bottom = -1;
            int pos_top = -1;
            // -1 marks a stored type that is not in the document; such a box is reset instead of
            // selected.
            int pos_stirrups = -1;
            
            // Iterate over each rebar bar type in the list
            foreach (RebarBarType type in types)
            {
                // Check if the rebar bar type name is not empty
                if (type.Name.Length > 0)
                {
                    // Increment the counter
                    ++n;

                    // Add the rebar bar type name to the combo boxes for top, bottom, and stirrups
                    cboRebarTypeTop.Items.Add(type.Name);
                    cboRebarTypeBottom.Items.Add(type.Name);
                    cboRebarTypeStirrup.Items.Add(type.Name);

                    // Check if the rebar bar type name matches the iron type for top, bottom, or stirrups
                    if (type.Name == reinfTypeLintel.rebarAreaTop.ironType) pos_top = n;
                    if (type.Name == reinfTypeLintel.rebarAreaBottom.ironType) pos_bottom = n;
                    if (type.Name == reinfTypeLintel.rebarRectStirrups.ironType) pos_stirrups = n;
                }
            }

	        // Select the bottom iron type
	        if (pos_bottom >= 0)
	        {
		        cboRebarTypeBottom.SelectedIndex = pos_bottom;
	        }
	        else
	        {
		        System.Windows.Forms.ComboBox _control = cboRebarTypeBottom;
		        ControlHelper.resetComboIndex(ref _control);
	        }

	        // Select the top iron type
	        if (pos_top >= 0)
	        {
		        cboRebarTypeTop.SelectedIndex = pos_top;
	        }
	        else
	        {
		        System.Windows.Forms.ComboBox _control = cboRebarTypeTop;
		        ControlHelper.resetComboIndex(ref _control);
	        }

	        // Select the stirrups iron type
	        if (pos_stirrups >= 0)
	        {
		        cboRebarTypeStirrup.SelectedIndex = pos_stirrups;
	        }
	        else
	        {
		        System.Windows.Forms.ComboBox _control = cboRebarTypeStirrup;
		        ControlHelper.resetComboIndex(ref _control);
	        }

            // Set the iron number for top and bottom from reinfTypeLintel
            itUserControlNumberIronTop.IntegerValue = reinfTypeLintel.rebarAreaTop.number;
            itUserControlNumberIronBottom.IntegerValue = reinfTypeLintel.rebarAreaBottom.number;
            itUserControlIronExcessTop.DoubleValue = reinfTypeLintel.rebarAreaTop.excess;
            itUserControlIronExcessBottom.DoubleValue = reinfTypeLintel.rebarAreaBottom.excess;

            // Set the stirrups distance from reinfTypeLintel
            itUserControlDistanceStirrups.DoubleValue = reinfTypeLintel.rebarRectStirrups.distanceStirrups;

            // Get the list of rebar shapes from the document
            var shapes = Doc.getRebarShapes();
            // Same index rule as for the bar types: only shapes with a non-empty name are counted.
            n = -1;
            int pos_shape = -1;

            // Iterate over each rebar shape in the list
            foreach (RebarShape shape in shapes)
            {
                // Check if the rebar shape name is not empty
                if (shape.Name.Length > 0)
                {
                    // Increment the counter
                    ++n;

                    // Add the rebar shape name to the combo box
                    cboRebarShape.Items.Add(shape.Name);

                    // Check if the rebar shape name matches the profile for rectangular stirrups
                    if (shape.Name == reinfTypeLintel.rebarRectStirrups.stirrupProfile)
                    {
                        pos_shape = n;
                    }
                }
            }

	        // Select the shape
	        if (pos_shape >= 0)
	        {
		        cboRebarShape.SelectedIndex = pos_shape;
	        }
	        else
	        {
		        System.Windows.Forms.ComboBox _control = cboRebarShape;
		        ControlHelper.resetComboIndex(ref _control);
	        }

            // Profile parameters will be initialised in comboBox_Biegeform_SelectedIndexChanged

            // Initialise the validity checks
            setValidityChecks();
        }

        /// <summary>
        /// Every check allows zero; counts are checked as integers, lengths as doubles. This runs
        /// at the end of Load, after the stored values are in the controls.
        /// </summary>
        private void setValidityChecks()
        {
            itUserControlSupport.addDoubleValidityCheck(ItBaseExtensions.Ge, 0.0, UiValidator.msgMustBeGreaterThenOrEqual);
            itUserControlLintelHeight.addDoubleValidityCheck(ItBaseExtensions.Ge, 0.0, UiValidator.msgMustBeGreaterThenOrEqual);
            itUserControlNumberIronTop.addIntValidityCheck(ItBaseExtensions.Ge, 0, UiValidator.msgMustBeGreaterThenOrEqual);
            itUserControlIronExcessTop.addDoubleValidityCheck(ItBaseExtensions.Ge, 0.0, UiValidator.msgMustBeGreaterThenOrEqual);
            itUserControlNumberIronBottom.addIntValidityCheck(ItBaseExtensions.Ge, 0, UiValidator.msgMustBeGreaterThenOrEqual);
            itUserControlIronExcessBottom.addDoubleValidityCheck(ItBaseExtensions.Ge, 0.0, UiValidator.msgMustBeGreaterThenOrEqual);
            itUserControlDistanceStirrups.addDoubleValidityCheck(ItBaseExtensions.Ge, 0.0, UiValidator.msgMustBeGreaterThenOrEqual);
        }

        /// <summary>
        /// Handles the Click event of the btnOk control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void btnOk_Click(object sender, EventArgs e)
        {
            // Only this handler writes to reinfTypeLintel, so Cancel leaves the type as it was.
            reinfTypeLintel.bearingWidth = itUserControlSupport.DoubleValue;
            reinfTypeLintel.lintelHeight = itUserControlLintelHeight.DoubleValue;
            reinfTypeLintel.heightToTopEdge = chkToTopEdgeWall.Checked;

            // The stored type is the listed name; a box with no selection gives an empty string.
            reinfTypeLintel.rebarAreaTop.ironType = cboRebarTypeTop.Text;
            reinfTypeLintel.rebarAreaTop.number = itUserControlNumberIronTop.IntegerValue;
            reinfTypeLintel.rebarAreaTop.excess = itUserControlIronExcessTop.DoubleValue;

            reinfTypeLintel.rebarAreaBottom.ironType = cboRebarTypeBottom.Text;
            reinfTypeLintel.rebarAreaBottom.number = itUserControlNumberIronBottom.IntegerValue;
            reinfTypeLintel.rebarAreaBottom.excess = itUserControlIronExcessBottom.DoubleValue;

            // Feste Bügel
            reinfTypeLintel.rebarRectStirrups.ironType = cboRebarTypeStirrup.Text;
            reinfTypeLintel.rebarRectStirrups.distanceStirrups = itUserControlDistanceStirrups.DoubleValue;

            // Biegeform
            reinfTypeLintel.rebarRectStirrups.stirrupProfile = cboRebarShape.Text;
            // The comparison uses the same localised key as the none entry added in
            // comboBox_Biegeform_SelectedIndexChanged; any other text is stored as it stands.
            if (cboShapeParam1.Text == Localisation.Localise("cfgNoneSelection"))
                reinfTypeLintel.rebarRectStirrups.profileParam[0] = string.Empty;
            else
                reinfTypeLintel.rebarRectStirrups.profileParam[0] = cboShapeParam1.Text;
            if (cboShapeParam2.Text == Localisation.Localise("cfgNoneSelection"))
                reinfTypeLintel.rebarRectStirrups.profileParam[1] = string.Empty;
            else
                reinfTypeLintel.rebarRectStirrups.profileParam[1] = cboShapeParam2.Text;
            if (cboShapeParam3.Text == Localisation.Localise("cfgNoneSelection"))
                reinfTypeLintel.rebarRectStirrups.profileParam[2] = string.Empty;
            else
                reinfTypeLintel.rebarRectStirrups.profileParam[2] = cboShapeParam3.Text;
            if (cboShapeParam4.Text == Localisation.Localise("cfgNoneSelection"))
                reinfTypeLintel.rebarRectStirrups.profileParam[3] = string.Empty;
            else
                reinfTypeLintel.rebarRectStirrups.profileParam[3] = cboShapeParam4.Text;

            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Handles the Click event of the btnCancel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Handles the CheckedChanged event of the checkBox_BisOberkanteWand control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void checkBox_BisOberkanteWand_CheckedChanged(object sender, EventArgs e)
        {
            // The height box is disabled while the lintel runs to the top edge of the wall; its
            // value is still written back on OK.
            itUserControlLintelHeight.EnabledTextBox = !chkToTopEdgeWall.Checked;
        }

        /// <summary>
        /// Handles the SelectedIndexChanged event of the comboBox_Biegeform control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void comboBox_Biegeform_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Get the source and parameter values
            var source = cboRebarShape.Text;
            string param1, param2, param3, param4;
            // This branch runs at most once, and only while the shape box shows no text. It takes
            // the shape name from the stored reinforcement type instead of the box.
            if (!m_bProfileParamInitialised && (!ItBaseExtensions.isNotNull(cboRebarShape.Text) || cboRebarShape.Text.Length <= 0))
            {
                m_bProfileParamInitialised = true;
                source = reinfTypeLintel.rebarRectStirrups.stirrupProfile;
                param1 = reinfTypeLintel.rebarRectStirrups.profileParam[0];
                param2 = reinfTypeLintel.rebarRectStirrups.profileParam[1];
                param3 = reinfTypeLintel.rebarRectStirrups.profileParam[2];
                param4 = reinfTypeLintel.rebarRectStirrups.profileParam[3];
            }
            else
            {
                // The current box texts are read before the boxes are cleared below.
                param1 = cboShapeParam1.Text;
                param2 = cboShapeParam2.Text;
                param3 = cboShapeParam3.Text;
                param4 = cboShapeParam4.Text; 
            }

            // Clear the combo boxes
            cboShapeParam1.Items.Clear();
            cboShapeParam2.Items.Clear();
            cboShapeParam3.Items.Clear();
            cboShapeParam4.Items.Clear();

            // Every parameter box starts with the localised none entry at index 0, which
            // btnOk_Click turns back into an empty string.
            cboShapeParam1.Items.Add(Localisation.Localise("cfgNoneSelection"));
            cboShapeParam2.Items.Add(Localisation.Localise("cfgNoneSelection"));
            cboShapeParam3.Items.Add(Localisation.Localise("cfgNoneSelection"));
            cboShapeParam4.Items.Add(Localisation.Localise("cfgNoneSelection"));

            // Get the rebar shapes
            var shapes = reinfTypeLintel.doc.getRebarShapes();

            // Iterate over the shapes
            foreach (RebarShape shape in shapes)
            {
                // If the shape name matches the source
                if (shape.Name == source)
                {
                    // Get the parameters of the shape
                    var parameters = shape.Parameters;

                    // Initialize the counter
                    int i = 0;
                    // A default of 0 selects the none entry, so a stored parameter name that this
                    // shape lacks shows as none.
                    int pos_param1 = 0;
                    int pos_param2 = 0;
                    int pos_param3 = 0;
                    int pos_param4 = 0;

                    // Iterate over the parameters
                    foreach (Autodesk.Revit.DB.Parameter param in parameters)
                    {
                        // If the parameter definition name length is less than or equal to 2
                        if (param.Definition.Name.Length <= 2)
                        {
                            // Increment the counter
                            ++i;

                            // Add the parameter definition name to the combo boxes
                            cboShapeParam1.Items.Add(param.Definition.Name);
                            cboShapeParam2.Items.Add(param.Definition.Name);
                            cboShapeParam3.Items.Add(param.Definition.Name);
                            cboShapeParam4.Items.Add(param.Definition.Name);

                            // If the parameter definition name matches the parameter values
                            if (param.Definition.Name == reinfTypeLintel.rebarRectStirrups.profileParam[0]) { pos_param1 = i; }
                            // Matches compare with the stored profile parameters. i is raised
                            // before each add, so it equals the item's index behind the none
                            // entry: for parameters A, B, C and a stored second value of B,
                            // pos_param2 becomes 2.
                            if (param.Definition.Name == reinfTypeLintel.rebarRectStirrups.profileParam[1]) { pos_param2 = i; }
                            if (param.Definition.Name == reinfTypeLintel.rebarRectStirrups.profileParam[2]) { pos_param3 = i; }
                            if (param.Definition.Name == reinfTypeLintel.rebarRectStirrups.profileParam[3]) { pos_param4 = i; }
                        }
                    }

                    // Set the selected index of the combo boxes
                    cboShapeParam1.SelectedIndex = pos_param1;
                    cboShapeParam2.SelectedIndex = pos_param2;
                    cboShapeParam3.SelectedIndex = pos_param3;
                    cboShapeParam4.SelectedIndex = pos_param4;

                    // Only the first shape with a matching name fills the boxes. If no shape
                    // matches, each box holds only the none entry and nothing is selected.
                    return;
                }
            }
        }

        private void ItDlgReinfTypeLintel_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Without this, the host thread keeps the dialog's culture after the dialog closes.
            Thread.CurrentThread.CurrentCulture = mOrigCulture;
            Thread.CurrentThread.CurrentUICulture = mOrigCulture;
        }
        
        public void userControl_Validated(Object sender, EventArgs args) 
        {
            // Runs after any of the seven value fields validates, so the OK button's state follows
            // the latest result.
            ValidatableUserControl.ToggleControlEnableState(this, cmdOk);
        }
    }
}
