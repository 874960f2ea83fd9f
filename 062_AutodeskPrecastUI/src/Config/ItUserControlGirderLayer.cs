/*
 * A Windows Forms control that edits one girder reinforcement layer for a slab or a wall. load
 * copies the layer's values into the controls, fills the position, shell and girder family/type
 * combos, and then attaches validity checks. btnOk_Click later writes the control values back into
 * the same layer object, so load must run first. The girder family list is a static list shared by
 * every instance, and each constructor replaces it. Picking a family in cboGirder refills the type
 * combo from that shared list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Jalranix.ZALRERIO;
using Jalranix.ZALRERIO.ComboEnumeration;
using Jalranix.ZALRERIO.FileIO;
using Jalranix.ZALRERIO.Reinforcement;
using RalraNia;
using Document = Autodesk.Revit.DB.Document;
using FamilyHostingBehavior = Autodesk.Revit.DB.FamilyHostingBehavior;
using FamilyPlacementType = Autodesk.Revit.DB.FamilyPlacementType;

namespace Autodesk.Precast.UI.Config
{
    public class ItUserControlGirderLayer : ValidatableUserControl
    {
        /// <summary>
        /// Taken from the layer in load. cboGirder_SelectedValueChanged uses it to look up family
        /// types, and it stays null until load receives a non-null layer.
        /// </summary>
        private Document doc;
        /// <summary>
        /// Slab unless load gets bIsWall. It selects which girder families are listed and which of
        /// the opening or double-wall groups is shown.
        /// </summary>
        private ProductType m_productType;

        public ItReinfLayerGirder reinfLayer { get; set; }
        /// <summary>
        /// True only after load has received a non-null layer. btnOk_Click returns at once while it
        /// is false.
        /// </summary>
        public bool controlLoaded { get; set; }

        /// <summary>
        /// Static, so it is localised once per type. For slab layers it is the only entry in the
        /// position combo.
        /// </summary>
        private static readonly string _lclRebarSlabPos = Localisation.Localise("RebarSlabPosition.Bottom");
        /// <summary>
        /// Lower bound for the minimum-length field: 0.1 passed through MeterToFeet. The
        /// distance-to-opening bound below is 0.05 passed through the same conversion.
        /// </summary>
        private readonly double _minLength = 0.1.MeterToFeet();
        private readonly double _minDistToOpening = 0.05.MeterToFeet();

        public ItUserControlGirderLayer()
        {
            InitializeComponent();
            Localisation.Localise(this);
            controlLoaded = false;
            RegisterValidatingEvent();
            // The shared static list is emptied and replaced by freshly synchronised content.
            // Every instance then reads the families loaded by the most recent constructor.
            m_FamiliesList.Clear();
            m_FamiliesList = RevitFamilies.SynchroniseContent(FamiliesProvider.GetFamiliesPath(FamilyGroup.Reinforcement));

            // Attach to the CheckedChanged event of the Distance CheckBox
            itUserControlReinfCountDistance.chkDistance.CheckedChanged += userCtrlDistanceChecked;
        }

        /// <summary>
        /// In Distance mode the End offset is disabled. load applies the same rule when it reads
        /// numberOrDistance.
        /// </summary>
        void userCtrlDistanceChecked(object sender, System.EventArgs e) 
        { 
            itUserControlEnd.Enabled = !itUserControlReinfCountDistance.chkDistance.Checked;
        }

        /// <summary>
        /// Fills every control from reinfLayerGirder. bIsWall only picks wall or slab mode; the
        /// layer's subtype decides the position list and which extra values are read.
        /// </summary>
        public void load(ItReinfLayerGirder reinfLayerGirder, bool bIsWall)
        {
            m_productType = ProductType.Slab;
            if (bIsWall)
                m_productType = ProductType.Wall;

            reinfLayer = reinfLayerGirder;
            // With a null layer, controlLoaded becomes false and btnOk_Click does nothing.
            // m_productType is already set at this point.
            controlLoaded = reinfLayer != null;
            if (reinfLayer == null) return;

            doc = reinfLayerGirder.doc;
            itUserControlReinfCountDistance.setReinfStyle(reinfLayerGirder);

            // Slab layers are locked to a single bottom entry. btnOk_Click writes Bottom for them
            // whatever the combo shows.
            if (reinfLayer is ItReinfLayerGirderSlab)
            {
                cboPosition.Items.Clear();
                cboPosition.Items.Add(_lclRebarSlabPos);
                cboPosition.SelectedIndex = 0;
                cboPosition.Enabled = false;
            }
            else
            {
                ComboBox comboPosition = cboPosition;
                ListItemHelper<RebarWallPosition>.setItems(ref comboPosition);
                // Positions of 3 or more are shifted down by 3 to fit the combo's indexes. For
                // example, 4 selects index 1, and btnOk_Click then casts index 1 straight back,
                // storing 1.
                int pos = (int)reinfLayer.posReinfLayer;
                if (pos >= 3)
                    pos = pos - 3;

                cboPosition.SelectedIndex = pos;
            }

            ComboBox comboShell = cboShell;
            reinfLayer.PopulatePosLayerCombo(m_productType == ProductType.Wall, ref comboShell);

            // Girder 
            string mainCategory = null;
            List<string> girders = FamiliesProvider.GetFamilyNames(m_productType, FamilyGroup.Girder, out mainCategory, false);

            // The curve-based filter runs only when both lists are non-empty; otherwise every name
            // is kept.
            if (girders.any() && m_FamiliesList.any())
            {
                // A name whose family is missing from the shared list gives null here, so it is
                // dropped along with families that are not curve-based.
                girders = girders.Where(x => m_FamiliesList.FirstOrDefault(fam => fam.Name == x)?.FamilyPlacementType == FamilyPlacementType.CurveBased).ToList();
            }

            setComboBoxGirder(doc, cboGirder, cboGirderType, girders, m_productType);

            itUserControlReinfCountDistance.load(reinfLayer.number, reinfLayer.numberOrDistance, reinfLayer.distance, reinfLayer.maxDistance);
            // Read from the stored mode, because the CheckedChanged handler only fires on later
            // changes.
            itUserControlEnd.Enabled = !(reinfLayer.numberOrDistance == NumberOrDistance.Distance);
            itUserControlStart.DoubleValue = reinfLayer.offset[OffsetArea.Start];
            itUserControlEnd.DoubleValue = reinfLayer.offset[OffsetArea.End];
            itUserControlBottom.DoubleValue = reinfLayer.offset[OffsetArea.Bottom];
            itUserControlTop.DoubleValue = reinfLayer.offset[OffsetArea.Top];

            // The opening options apply only in slab mode. Their values are read only when the
            // layer really is the slab subtype.
            grpOpeningBehavior.Visible = m_productType == ProductType.Slab;
            if (grpOpeningBehavior.Visible)
            {
                ItReinfLayerGirderSlab girderSlab = reinfLayer as ItReinfLayerGirderSlab;
                if (girderSlab.isNotNull())
                {
                    chkGirderPassthrough.Checked = girderSlab.OpeningPassthrough;
                    // hook behavior for offset controls
                    userCtrlOpeningOffsetA.Enabled = userCtrlOpeningOffsetB.Enabled = !chkGirderPassthrough.Checked;
                    userCtrlOpeningOffsetA.DoubleValue = girderSlab.OpeningOffsetA;
                    userCtrlOpeningOffsetB.DoubleValue = girderSlab.OpeningOffsetB;
                }
            }

            grpDoubleWallItems.Visible = m_productType == ProductType.Wall;
            if (grpDoubleWallItems.Visible)
            {
                grpDoubleWallItems.Text = string.Empty;
                ItReinfLayerGirderWall girderWall = reinfLayer as ItReinfLayerGirderWall;
                if (girderWall.isNotNull())
                {
                    userCtrlDistanceToOpening.DoubleValue = girderWall.DistanceToOpening;
                    userCtrlMinimumLength.DoubleValue = girderWall.MinimumLength;
                }
            }

            // Runs after the values are loaded.
            setValidityChecks();
        }

        /// <summary>
        /// Start, End and both opening offsets must be at least 0. Distance to opening and minimum
        /// length must reach their metre-based bounds. Bottom and Top get no check here.
        /// </summary>
        void setValidityChecks()
        {
            System.Action<ItUserControlLabelTextBox> setValidityCheck = userCtrl =>
                userCtrl.addDoubleValidityCheck(ItBaseExtensions.Ge, 0.0, UiValidator.msgMustBeGreaterThenOrEqual);

            setValidityCheck(itUserControlStart);
            setValidityCheck(itUserControlEnd);
            setValidityCheck(userCtrlOpeningOffsetA);
            setValidityCheck(userCtrlOpeningOffsetB);

            userCtrlDistanceToOpening.addDoubleValidityCheck(ItBaseExtensions.Ge, _minDistToOpening, UiValidator.msgMustBeGreaterThenOrEqual);
            userCtrlMinimumLength.addDoubleValidityCheck(ItBaseExtensions.Ge, _minLength, UiValidator.msgMustBeGreaterThenOrEqual);
        }

        /// <summary>
        /// Copies control values back into reinfLayer, field by field.
        /// </summary>
        public void btnOk_Click()
        {
            if (!controlLoaded)
                return;

            var doc = reinfLayer.doc;

            int posPos = cboPosition.SelectedIndex;
            // Slab layers always get Bottom. Other layers take the combo index cast directly to
            // PosReinfLayer.
            if (reinfLayer is ItReinfLayerGirderSlab)
                reinfLayer.posReinfLayer = PosReinfLayer.Bottom;
            else
                reinfLayer.posReinfLayer = (PosReinfLayer)posPos;

            reinfLayer.girderName = cboGirder.Text;
            reinfLayer.girderType = cboGirderType.Text;

            // With no shell selected, LocationReinfLayer.Null is stored instead of casting a null
            // value.
            reinfLayer.locationOfReinfLayer = (cboShell.SelectedValue.isNull() ? LocationReinfLayer.Null : (LocationReinfLayer)cboShell.SelectedValue);

            // Number, distance and max distance are all stored whatever the mode. The mode is
            // taken from the first checked box, in the order Count, Distance, MaxDistance. If none
            // is checked, numberOrDistance keeps its previous value.
            reinfLayer.number = itUserControlReinfCountDistance.itUserControlNumber.IntegerValue;
            reinfLayer.distance = itUserControlReinfCountDistance.itUserControlDistance.DoubleValue;
            reinfLayer.maxDistance = itUserControlReinfCountDistance.itUserControlMaxDistance.DoubleValue;

            if (itUserControlReinfCountDistance.chkCount.Checked)
            {
                reinfLayer.numberOrDistance = NumberOrDistance.Number;
            }
            else if (itUserControlReinfCountDistance.chkDistance.Checked)
            {
                reinfLayer.numberOrDistance = NumberOrDistance.Distance;
            }
            else if (itUserControlReinfCountDistance.chkMaxDistance.Checked)
            {
                reinfLayer.numberOrDistance = NumberOrDistance.MaxDistance;
            }

            reinfLayer.offset[OffsetArea.Start] = itUserControlStart.DoubleValue;
            reinfLayer.offset[OffsetArea.End] = itUserControlEnd.DoubleValue;
            reinfLayer.offset[OffsetArea.Bottom] = itUserControlBottom.DoubleValue;
            reinfLayer.offset[OffsetArea.Top] = itUserControlTop.DoubleValue;

            // Group visibility, set by load from the product type, decides whether the slab-only
            // or wall-only values are written back.
            if (grpOpeningBehavior.Visible)
            {
                if (reinfLayer is ItReinfLayerGirderSlab girderSlab && girderSlab.isNotNull())
                {
                    girderSlab.OpeningPassthrough = chkGirderPassthrough.Checked;
                    girderSlab.OpeningOffsetA = userCtrlOpeningOffsetA.DoubleValue;
                    girderSlab.OpeningOffsetB = userCtrlOpeningOffsetB.DoubleValue;
                }
            }

            if (grpDoubleWallItems.Visible)
            {
                if (reinfLayer is ItReinfLayerGirderWall girderWall && girderWall.isNotNull())
                {
                    girderWall.DistanceToOpening = userCtrlDistanceToOpening.DoubleValue;
                    girderWall.MinimumLength = userCtrlMinimumLength.DoubleValue;
                }
            }
        }

        /// <summary>
        /// Shared by all instances. Each constructor replaces it, and it feeds both the curve-based
        /// filter and the family type lookups.
        /// </summary>
        static List<RevitFamily> m_FamiliesList = new List<RevitFamily> { };

        /// <summary>
        /// Fills the name combo first, preferring the stored girder name. It then fills the type
        /// combo for whichever name ended up selected, preferring the stored girder type.
        /// </summary>
        public void setComboBoxGirder(Document doc, CustomComboBox comboBoxNames, CustomComboBox comboBoxTypes, List<string> listNames, ProductType productType)
        {
            setComboBox(comboBoxNames, listNames, reinfLayer.girderName);

            string mainCategory = null;
            FamilyHostingBehavior hostCategory;
            List<string> listTypes = FamiliesProvider.GetFamilyTypes(doc, m_FamiliesList, comboBoxNames.Text, FamilyGroup.Girder, out hostCategory, out mainCategory);
            setComboBox(comboBoxTypes, listTypes, reinfLayer.girderType);
        }

        /// <summary>
        /// Clears the combo first. A null or empty list leaves it empty with its Enabled state
        /// untouched.
        /// </summary>
        public void setComboBox(CustomComboBox comboBox, List<string> listItems, string sSelValue)
        {
            comboBox.Items.Clear();

            if (listItems.isNull() || listItems.Count == 0)
                return;

            comboBox.Enabled = true;

            foreach (string item in listItems)
                comboBox.Items.Add(item);

            int index;
            // Index 0 is set first so a missing stored value still leaves a selection. For
            // example, with items A and B, "B" selects 1 and "C" stays at 0.
            comboBox.SelectedIndex = 0;
            index = listItems.IndexOf(sSelValue);
            if (index >= 0)
                comboBox.SelectedIndex = index;
        }

        /// <summary>
        /// Refills the type combo whenever the family changes, still preferring the layer's stored
        /// girder type if the new family has it.
        /// </summary>
        private void cboGirder_SelectedValueChanged(object sender, System.EventArgs e)
        {
            string mainCategory = null;
            FamilyHostingBehavior hostCategory;
            List<string> listTypes = FamiliesProvider.GetFamilyTypes(doc, m_FamiliesList, cboGirder.Text, FamilyGroup.Girder, out hostCategory, out mainCategory);

            setComboBox(cboGirderType, listTypes, reinfLayer.girderType);
        }

        /// <summary>
        /// Opening offsets only matter when the girder does not pass through the opening, so
        /// checking passthrough disables them.
        /// </summary>
        private void OnGirderPassthroughChecked(object sender, System.EventArgs e)
        {
            // hook behavior for offset controls
            userCtrlOpeningOffsetA.Enabled = userCtrlOpeningOffsetB.Enabled = !chkGirderPassthrough.Checked;
        }

        private System.ComponentModel.IContainer components;
        private CustomComboBox cboPosition;
        private System.Windows.Forms.Label lblPosition;
        private ItUserControlLabelTextBox itUserControlBottom;
        private ItUserControlLabelTextBox itUserControlTop;
        private ItUserControlLabelTextBox itUserControlEnd;
        private ItUserControlLabelTextBox itUserControlStart;
        private System.Windows.Forms.GroupBox groupBoxGirderType;
        private System.Windows.Forms.Label lblGdsFamilyType;
        private CustomComboBox cboGirderType;
        private System.Windows.Forms.Label lblFamilyName;
        private CustomComboBox cboGirder;
        private System.Windows.Forms.Panel panelGirderLayer;
        private ItUserControlReinfCountDistance itUserControlReinfCountDistance;
        private System.Windows.Forms.Label lblShell;
        private CustomComboBox cboShell;
        private System.Windows.Forms.GroupBox grpOpeningBehavior;
        private System.Windows.Forms.CheckBox chkGirderPassthrough;
        private ItUserControlLabelTextBox userCtrlOpeningOffsetB;
        private ItUserControlLabelTextBox userCtrlOpeningOffsetA;
        private System.Windows.Forms.Label lblGirderLengthDirection;
        private System.Windows.Forms.Label lblGirderDistributionDirection;
        private System.Windows.Forms.GroupBox grpDoubleWallItems;
        private ItUserControlLabelTextBox userCtrlDistanceToOpening;
        private ItUserControlLabelTextBox userCtrlMinimumLength;

        /// <summary>
        /// Disposes the component container only on an explicit dispose, then lets the base class
        /// release the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the child controls and their nesting, taking texts, sizes and positions from the
        /// resource file. The three cboShell items added here are a starting list; load refills the
        /// combo through PopulatePosLayerCombo.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ItUserControlGirderLayer));
            this.cboPosition = new CustomComboBox();
            this.lblPosition = new System.Windows.Forms.Label();
            this.lblGirderLengthDirection = new System.Windows.Forms.Label();
            this.lblGirderDistributionDirection = new System.Windows.Forms.Label();
            this.itUserControlBottom = new ItUserControlLabelTextBox();
            this.itUserControlTop = new ItUserControlLabelTextBox();
            this.itUserControlEnd = new ItUserControlLabelTextBox();
            this.itUserControlStart = new ItUserControlLabelTextBox();
            this.groupBoxGirderType = new System.Windows.Forms.GroupBox();
            this.lblGdsFamilyType = new System.Windows.Forms.Label();
            this.cboGirderType = new CustomComboBox();
            this.lblFamilyName = new System.Windows.Forms.Label();
            this.cboGirder = new CustomComboBox();
            this.panelGirderLayer = new System.Windows.Forms.Panel();
            this.grpOpeningBehavior = new System.Windows.Forms.GroupBox();
            this.userCtrlOpeningOffsetB = new ItUserControlLabelTextBox();
            this.userCtrlOpeningOffsetA = new ItUserControlLabelTextBox();
            this.chkGirderPassthrough = new System.Windows.Forms.CheckBox();
            this.cboShell = new CustomComboBox();
            this.itUserControlReinfCountDistance = new ItUserControlReinfCountDistance();
            this.grpDoubleWallItems = new System.Windows.Forms.GroupBox();
            this.userCtrlMinimumLength = new ItUserControlLabelTextBox();
            this.userCtrlDistanceToOpening = new ItUserControlLabelTextBox();
            this.lblShell = new System.Windows.Forms.Label();
            this.groupBoxGirderType.SuspendLayout();
            this.panelGirderLayer.SuspendLayout();
            this.grpOpeningBehavior.SuspendLayout();
            this.grpDoubleWallItems.SuspendLayout();
            this.SuspendLayout();
            // 
            // cboPosition
            // 
            this.cboPosition.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboPosition.FormattingEnabled = true;
            resources.ApplyResources(this.cboPosition, "cboPosition");
            this.cboPosition.Name = "cboPosition";
            // 
            // lblPosition
            // 
            resources.ApplyResources(this.lblPosition, "lblPosition");
            this.lblPosition.Name = "lblPosition";
            // 
            // lblGirderLengthDirection
            // 
            resources.ApplyResources(this.lblGirderLengthDirection, "lblGirderLengthDirection");
            this.lblGirderLengthDirection.Name = "lblGirderLengthDirection";
            // 
            // lblGirderDistributionDirection
            // 
            resources.ApplyResources(this.lblGirderDistributionDirection, "lblGirderDistributionDirection");
            this.lblGirderDistributionDirection.Name = "lblGirderDistributionDirection";
            // 
            // itUserControlBottom
            // 
            resources.ApplyResources(this.itUserControlBottom, "itUserControlBottom");
            this.itUserControlBottom._ValueUnitType = UiValidator.UiUnitType.UT_Reinforcement_Spacing;
            this.itUserControlBottom.EnabledTextBox = true;
            this.itUserControlBottom.ErrorBackColor = System.Drawing.Color.FromArgb(247, 130, 132);
            this.itUserControlBottom.ErrorForeColor = System.Drawing.Color.Black;
            this.itUserControlBottom.Label = "Bottom";
            this.itUserControlBottom.MaxLength = 32767;
            this.itUserControlBottom.Name = "itUserControlBottom";
            this.itUserControlBottom.NameTextBox = "textBoxToValidate";
            this.itUserControlBottom.TextBoxSize = 153;
            this.itUserControlBottom.VisibleTextBox = true;
            // 
            // itUserControlTop
            // 
            resources.ApplyResources(this.itUserControlTop, "itUserControlTop");
            this.itUserControlTop._ValueUnitType = UiValidator.UiUnitType.UT_Reinforcement_Spacing;
            this.itUserControlTop.EnabledTextBox = true;
            this.itUserControlTop.ErrorBackColor = System.Drawing.Color.FromArgb(247, 130, 132);
            this.itUserControlTop.ErrorForeColor = System.Drawing.Color.Black;
            this.itUserControlTop.Label = "Top";
            this.itUserControlTop.MaxLength = 32767;
            this.itUserControlTop.Name = "itUserControlTop";
            this.itUserControlTop.NameTextBox = "textBoxToValidate";
            this.itUserControlTop.TextBoxSize = 153;
            this.itUserControlTop.VisibleTextBox = true;
            // 
            // itUserControlEnd
            // 
            resources.ApplyResources(this.itUserControlEnd, "itUserControlEnd");
            this.itUserControlEnd._ValueUnitType = UiValidator.UiUnitType.UT_Reinforcement_Spacing;
            this.itUserControlEnd.EnabledTextBox = true;
            this.itUserControlEnd.ErrorBackColor = System.Drawing.Color.FromArgb(247, 130, 132);
            this.itUserControlEnd.ErrorForeColor = System.Drawing.Color.Black;
            this.itUserControlEnd.Label = "End";
            this.itUserControlEnd.MaxLength = 32767;
            this.itUserControlEnd.Name = "itUserControlEnd";
            this.itUserControlEnd.NameTextBox = "textBoxToValidate";
            this.itUserControlEnd.TextBoxSize = 153;
            this.itUserControlEnd.VisibleTextBox = true;
            // 
            // itUserControlStart
            // 
            resources.ApplyResources(this.itUserControlStart, "itUserControlStart");
            this.itUserControlStart._ValueUnitType = UiValidator.UiUnitType.UT_Reinforcement_Spacing;
            this.itUserControlStart.EnabledTextBox = true;
            this.itUserControlStart.ErrorBackColor = System.Drawing.Color.FromArgb(247, 130, 132);
            this.itUserControlStart.ErrorForeColor = System.Drawing.Color.Black;
            this.itUserControlStart.Label = "Start";
            this.itUserControlStart.MaxLength = 32767;
            this.itUserControlStart.Name = "itUserControlStart";
            this.itUserControlStart.NameTextBox = "textBoxToValidate";
            this.itUserControlStart.TextBoxSize = 153;
            this.itUserControlStart.VisibleTextBox = true;
            // 
            // groupBoxGirderType
            // 
            this.groupBoxGirderType.Controls.Add(this.lblGdsFamilyType);
            this.groupBoxGirderType.Controls.Add(this.cboGirderType);
            this.groupBoxGirderType.Controls.Add(this.lblFamilyName);
            this.groupBoxGirderType.Controls.Add(this.cboGirder);
            resources.ApplyResources(this.groupBoxGirderType, "groupBoxGirderType");
            this.groupBoxGirderType.Name = "groupBoxGirderType";
            this.groupBoxGirderType.TabStop = false;
            // 
            // lblGdsFamilyType
            // 
            resources.ApplyResources(this.lblGdsFamilyType, "lblGdsFamilyType");
            this.lblGdsFamilyType.Name = "lblGdsFamilyType";
            // 
            // cboGirderType
            // 
            this.cboGirderType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboGirderType.FormattingEnabled = true;
            resources.ApplyResources(this.cboGirderType, "cboGirderType");
            this.cboGirderType.Name = "cboGirderType";
            // 
            // lblFamilyName
            // 
            resources.ApplyResources(this.lblFamilyName, "lblFamilyName");
            this.lblFamilyName.Name = "lblFamilyName";
            // 
            // cboGirder
            // 
            this.cboGirder.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboGirder.FormattingEnabled = true;
            resources.ApplyResources(this.cboGirder, "cboGirder");
            this.cboGirder.Name = "cboGirder";
            this.cboGirder.SelectedValueChanged += new System.EventHandler(this.cboGirder_SelectedValueChanged);
            // 
            // panelGirderLayer
            // 
            this.panelGirderLayer.Controls.Add(this.lblGirderLengthDirection);
            this.panelGirderLayer.Controls.Add(this.lblGirderDistributionDirection);
            this.panelGirderLayer.Controls.Add(this.grpOpeningBehavior);
            this.panelGirderLayer.Controls.Add(this.itUserControlBottom);
            this.panelGirderLayer.Controls.Add(this.cboShell);
            this.panelGirderLayer.Controls.Add(this.itUserControlTop);
            this.panelGirderLayer.Controls.Add(this.itUserControlReinfCountDistance);
            this.panelGirderLayer.Controls.Add(this.itUserControlEnd);
            this.panelGirderLayer.Controls.Add(this.itUserControlStart);
            this.panelGirderLayer.Controls.Add(this.lblPosition);
            this.panelGirderLayer.Controls.Add(this.cboPosition);
            this.panelGirderLayer.Controls.Add(this.groupBoxGirderType);
            this.panelGirderLayer.Controls.Add(this.grpDoubleWallItems);
            resources.ApplyResources(this.panelGirderLayer, "panelGirderLayer");
            this.panelGirderLayer.Name = "panelGirderLayer";
            // 
            // grpDoubleWallItems
            // 
            this.grpDoubleWallItems.Controls.Add(this.userCtrlMinimumLength);
            this.grpDoubleWallItems.Controls.Add(this.userCtrlDistanceToOpening);
            resources.ApplyResources(this.grpDoubleWallItems, "grpDoubleWallItems");
            this.grpDoubleWallItems.Name = "grpDoubleWallItems";
            this.grpDoubleWallItems.TabStop = false;
            // 
            // userCtrlMinimumLength
            // 
            resources.ApplyResources(this.userCtrlMinimumLength, "userCtrlMinimumLength");
            this.userCtrlMinimumLength._ValueUnitType = UiValidator.UiUnitType.UT_Reinforcement_Spacing;
            this.userCtrlMinimumLength.EnabledTextBox = true;
            this.userCtrlMinimumLength.ErrorBackColor = System.Drawing.Color.FromArgb(247, 130, 132);
            this.userCtrlMinimumLength.ErrorForeColor = System.Drawing.Color.Black;
            this.userCtrlMinimumLength.Label = "Minimum Length";
            this.userCtrlMinimumLength.MaxLength = 32767;
            this.userCtrlMinimumLength.Name = "userCtrlMinimumLength";
            this.userCtrlMinimumLength.NameTextBox = "textBoxToValidate";
            this.userCtrlMinimumLength.TextBoxSize = 114;
            this.userCtrlMinimumLength.VisibleTextBox = true;
            // 
            // userCtrlDistanceToOpening
            // 
            resources.ApplyResources(this.userCtrlDistanceToOpening, "userCtrlDistanceToOpening");
            this.userCtrlDistanceToOpening._ValueUnitType = UiValidator.UiUnitType.UT_Reinforcement_Spacing;
            this.userCtrlDistanceToOpening.EnabledTextBox = true;
            this.userCtrlDistanceToOpening.ErrorBackColor = System.Drawing.Color.FromArgb(247, 130, 132);
            this.userCtrlDistanceToOpening.ErrorForeColor = System.Drawing.Color.Black;
            this.userCtrlDistanceToOpening.Label = "Distance to Opening";
            this.userCtrlDistanceToOpening.MaxLength = 32767;
            this.userCtrlDistanceToOpening.Name = "userCtrlDistanceToOpening";
            this.userCtrlDistanceToOpening.NameTextBox = "textBoxToValidate";
            this.userCtrlDistanceToOpening.TextBoxSize = 114;
            this.userCtrlDistanceToOpening.VisibleTextBox = true;
            // 
            // grpOpeningBehavior
            // 
            this.grpOpeningBehavior.Controls.Add(this.userCtrlOpeningOffsetB);
            this.grpOpeningBehavior.Controls.Add(this.userCtrlOpeningOffsetA);
            this.grpOpeningBehavior.Controls.Add(this.chkGirderPassthrough);
            resources.ApplyResources(this.grpOpeningBehavior, "grpOpeningBehavior");
            this.grpOpeningBehavior.Name = "grpOpeningBehavior";
            this.grpOpeningBehavior.TabStop = false;
            // 
            // userCtrlOpeningOffsetB
            // 
            resources.ApplyResources(this.userCtrlOpeningOffsetB, "userCtrlOpeningOffsetB");
            this.userCtrlOpeningOffsetB._ValueUnitType = UiValidator.UiUnitType.UT_Reinforcement_Spacing;
            this.userCtrlOpeningOffsetB.EnabledTextBox = true;
            this.userCtrlOpeningOffsetB.ErrorBackColor = System.Drawing.Color.FromArgb(247, 130, 132);
            this.userCtrlOpeningOffsetB.ErrorForeColor = System.Drawing.Color.Black;
            this.userCtrlOpeningOffsetB.Label = "Offset B";
            this.userCtrlOpeningOffsetB.MaxLength = 32767;
            this.userCtrlOpeningOffsetB.Name = "userCtrlOpeningOffsetB";
            this.userCtrlOpeningOffsetB.NameTextBox = "textBoxToValidate";
            this.userCtrlOpeningOffsetB.TextBoxSize = 153;
            this.userCtrlOpeningOffsetB.VisibleTextBox = true;
            // 
            // userCtrlOpeningOffsetA
            // 
            resources.ApplyResources(this.userCtrlOpeningOffsetA, "userCtrlOpeningOffsetA");
            this.userCtrlOpeningOffsetA._ValueUnitType = UiValidator.UiUnitType.UT_Reinforcement_Spacing;
            this.userCtrlOpeningOffsetA.EnabledTextBox = true;
            this.userCtrlOpeningOffsetA.ErrorBackColor = System.Drawing.Color.FromArgb(247, 130, 132);
            this.userCtrlOpeningOffsetA.ErrorForeColor = System.Drawing.Color.Black;
            this.userCtrlOpeningOffsetA.Label = "Offset A";
            this.userCtrlOpeningOffsetA.MaxLength = 32767;
            this.userCtrlOpeningOffsetA.Name = "userCtrlOpeningOffsetA";
            this.userCtrlOpeningOffsetA.NameTextBox = "textBoxToValidate";
            this.userCtrlOpeningOffsetA.TextBoxSize = 153;
            this.userCtrlOpeningOffsetA.VisibleTextBox = true;
            // 
            // chkGirderPassthrough
            // 
            resources.ApplyResources(this.chkGirderPassthrough, "chkGirderPassthrough");
            this.chkGirderPassthrough.Name = "chkGirderPassthrough";
            this.chkGirderPassthrough.UseVisualStyleBackColor = true;
            this.chkGirderPassthrough.CheckedChanged += new System.EventHandler(this.OnGirderPassthroughChecked);
            // 
            // cboShell
            // 
            this.cboShell.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboShell.FormattingEnabled = true;
            this.cboShell.Items.AddRange(new object[] {
            resources.GetString("cboShell.Items"),
            resources.GetString("cboShell.Items1"),
            resources.GetString("cboShell.Items2")});
            resources.ApplyResources(this.cboShell, "cboShell");
            this.cboShell.Name = "cboShell";
            // 
            // itUserControlReinfCountDistance
            // 
            this.itUserControlReinfCountDistance.ErrorBackColor = System.Drawing.Color.FromArgb(247, 130, 132);
            this.itUserControlReinfCountDistance.ErrorForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.itUserControlReinfCountDistance, "itUserControlReinfCountDistance");
            this.itUserControlReinfCountDistance.Name = "itUserControlReinfCountDistance";
            // 
            // lblShell
            // 
            resources.ApplyResources(this.lblShell, "lblShell");
            this.lblShell.Name = "lblShell";
            // 
            // ItUserControlGirderLayer
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblShell);
            this.Controls.Add(this.panelGirderLayer);
            this.Name = "ItUserControlGirderLayer";
            this.groupBoxGirderType.ResumeLayout(false);
            this.groupBoxGirderType.PerformLayout();
            this.panelGirderLayer.ResumeLayout(false);
            this.panelGirderLayer.PerformLayout();
            this.grpOpeningBehavior.ResumeLayout(false);
            this.grpOpeningBehavior.PerformLayout();
            this.grpDoubleWallItems.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
