/*
 * Modal dialog that edits a window opening's reinforcement type through two opening-iron controls,
 * one for parallel edge irons and one for slanted edge irons. While the form exists, the thread
 * runs in the configured locale, so designer resources and localised text load in that language.
 * The culture is restored when the form closes. A validation event from either control
 * re-evaluates the OK button, and OK runs both controls' OK steps before closing.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.Globalization;

using RalraNia;
using Autodesk.Precast.UI.Config;

using Jalranix.ZALRERIO;
using Jalranix.ZALRERIO.Reinforcement;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB.Structure;

using UIFramework;

namespace Autodesk.Precast.UI.Openings
{
    public partial class ItDlgReinfTypeOpenings : Form
    {
        private ItReinfTypeWindowOpening reinfTypeOpening;

        #region constructors

        /// <summary>
        /// Holds the culture in effect before construction; FormClosed writes it back into both
        /// CurrentCulture and CurrentUICulture.
        /// </summary>
        private readonly CultureInfo mOrigCulture;
        public ItDlgReinfTypeOpenings()
        {
            mOrigCulture = Thread.CurrentThread.CurrentCulture;
            // Set before InitializeComponent because ComponentResourceManager.ApplyResources reads
            // CurrentUICulture. An unrecognised name from ItGlobals.getLocal makes the CultureInfo
            // constructor throw before any control exists.
            var cultureInf = new CultureInfo(ItGlobals.getLocal());
            Thread.CurrentThread.CurrentCulture = cultureInf;
            Thread.CurrentThread.CurrentUICulture = cultureInf;

            InitializeComponent();
            RalraNia.Localisation.Localise((Control)this);

            this.RegisterValidatingEvents();
        }

        public ItDlgReinfTypeOpenings(ItReinfTypeWindowOpening reinfTypeOpening)
            : this()
        {
            this.reinfTypeOpening = reinfTypeOpening;

            this.itUserControlOpeningIronsParallelIrons.init(reinfTypeOpening.parallelEdgeIrons);
            this.itUserControlOpeningIronsSlantedIrons.init(reinfTypeOpening.diagonalEdgeIrons);

            this.Doc = reinfTypeOpening.doc;

            this.RegisterValidatingEvents();
        }

        #endregion


        private void RegisterValidatingEvents()
        {
            ((IValidatable)this.itUserControlOpeningIronsParallelIrons).ValidatedEventHandler += this.userControl_Validated;
            ((IValidatable)this.itUserControlOpeningIronsSlantedIrons).ValidatedEventHandler += this.userControl_Validated;
        }


        #region controller (properties)


        public Document Doc { get; set; }

        #endregion



        #region main - methods

        /// <summary>
        /// The parallel control's OK step runs before the slanted one's, then the dialog closes
        /// with OK.
        /// </summary>
        private void cmdOk_Click(object sender, EventArgs e)
        {
            this.itUserControlOpeningIronsParallelIrons.btnOk_Click();
            this.itUserControlOpeningIronsSlantedIrons.btnOk_Click();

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

        /// <summary>
        /// Runs only once a shown form closes; until then the thread keeps the switched culture.
        /// </summary>
        private void ItDlgReinfTypeOpenings_FormClosed(object sender, FormClosedEventArgs e)
        {
            Thread.CurrentThread.CurrentCulture = mOrigCulture;
            Thread.CurrentThread.CurrentUICulture = mOrigCulture;
        }

        public void userControl_Validated(object sender, EventArgs args)
        {
            ValidatableUserControl.ToggleControlEnableState(this, this.cmdOk);
        }
    }
}
