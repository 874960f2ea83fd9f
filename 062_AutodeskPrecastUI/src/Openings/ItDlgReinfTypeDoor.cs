/*
 * Modal dialog that edits a door's reinforcement type through three opening-iron controls, for
 * parallel edge irons, slanted edge irons and transport irons. The constructor that takes the type
 * initialises each control with its matching iron set and copies the type's document into Doc. A
 * validation event from any control re-evaluates the OK button, and OK runs every control's own OK
 * step before closing.
 */
using System;
using System.Windows.Forms;

using RalraNia;
using Autodesk.Precast.UI.Config;

using Jalranix.ZALRERIO.Reinforcement;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB.Structure;

using UIFramework;

namespace Autodesk.Precast.UI.Openings
{
    public partial class ItDlgReinfTypeDoor : Form
    {
        /// <summary>
        /// Stays null when the parameterless constructor is used, and that constructor also leaves
        /// the three iron controls without an init call.
        /// </summary>
        private ItReinfTypeDoor reinfTypeDoor;

        #region constructors

        public ItDlgReinfTypeDoor()
        {
            InitializeComponent();
            RalraNia.Localisation.Localise((Control)this);

            this.RegisterValidatingEvents();
        }

        public ItDlgReinfTypeDoor(ItReinfTypeDoor reinfTypeDoor)
            : this()
        {
            this.reinfTypeDoor = reinfTypeDoor;

            this.ItUserControlOpeningIronsParallelIrons.init(reinfTypeDoor.parallelEdgeIrons);
            this.itUserControlOpeningIronsSlantedIrons.init(reinfTypeDoor.diagonalEdgeIrons);
            this.ItUserControlOpeningIronsTransportIrons.init(reinfTypeDoor.transportIrons);

            this.Doc = reinfTypeDoor.doc;


            this.RegisterValidatingEvents();
        }

        #endregion

        /// <summary>
        /// Subscribes the same handler to all three controls through IValidatable, so a change in
        /// any one of them reaches the OK button.
        /// </summary>
        private void RegisterValidatingEvents()
        {
            ((IValidatable)this.ItUserControlOpeningIronsParallelIrons).ValidatedEventHandler += this.userControl_Validated;
            ((IValidatable)this.itUserControlOpeningIronsSlantedIrons).ValidatedEventHandler += this.userControl_Validated;
            ((IValidatable)this.ItUserControlOpeningIronsTransportIrons).ValidatedEventHandler += this.userControl_Validated;
        }


        #region controller (properties)
        public Document Doc { get; set; }

        #endregion



        #region main - methods

        /// <summary>
        /// Runs each control's OK step in the order parallel, slanted, transport, then sets the
        /// result and closes.
        /// </summary>
        private void cmdOk_Click(object sender, EventArgs e)
        {
            this.ItUserControlOpeningIronsParallelIrons.btnOk_Click();

            this.itUserControlOpeningIronsSlantedIrons.btnOk_Click();
            this.ItUserControlOpeningIronsTransportIrons.btnOk_Click();

            // close the form..
            this.DialogResult = DialogResult.OK;
            this.Close();
         }

        private void cmdCancel_Click(object sender, EventArgs e)
        {
            // close the form..
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }


        #endregion

        #region form event handler

        private void ItDlgReinfTypeDoor_Load(object sender, EventArgs e)
        {

        }

        private void ItDlgReinfTypeDoor_FormClosed(object sender, FormClosedEventArgs e)
        {

        }
        #endregion

        /// <summary>
        /// Receives validation events from all three iron controls and passes the form and its OK
        /// button to the shared toggle helper.
        /// </summary>
        public void userControl_Validated(object sender, EventArgs args)
        {
            ValidatableUserControl.ToggleControlEnableState(this, this.cmdOk);
        }
    }
}
