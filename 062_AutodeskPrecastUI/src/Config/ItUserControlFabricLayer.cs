/*
 * Edits one fabric mesh reinforcement layer of a wall or slab. load stores the layer, fills the
 * position combo with the wall or slab choices, selects the entry for the layer's posReinfLayer,
 * lets the layer fill the shell combo, lists the document's fabric sheet type names and copies
 * five offsets into their fields. btnOk_Click maps the chosen position back to a PosReinfLayer and
 * writes position, shell location, mesh type name and offsets into the same layer object. The two
 * methods share reinfLayer and controlLoaded, so load must first succeed with a non-null layer or
 * btnOk_Click returns without changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using Jalranix.ZALRERIO.Reinforcement;
using Autodesk.Revit.DB.Structure;

using Autodesk.Revit.DB;
using Jalranix.ZALRERIO;
using ElementType = Jalranix.ZALRERIO.ElementType;
using ComboEnumeration = Jalranix.ZALRERIO.ComboEnumeration;
using RalraNia;

namespace Autodesk.Precast.UI.Config
{
    /// <summary>
    /// Use for Wall or Slab
    /// </summary>
    public class ItUserControlFabricLayer : ValidatableUserControl
    {
        #region LOCAL CONST
        private const string _Layer = "Layer ";
        #endregion

        #region VS Components
        private IContainer components;
        #endregion

        #region VS Controls Statements
        private System.Windows.Forms.Panel panelFabricLayer;
        private System.Windows.Forms.Label lblShell;
        private System.Windows.Forms.Label lblMeshTransverseOffset;
        private System.Windows.Forms.Label lblMeshLongitudinalOffset;
        private ItUserControlLabelTextBox itUserControlTop;
        private ItUserControlLabelTextBox itUserControlEnd;
        private ItUserControlLabelTextBox itUserControlBottom;
        private ItUserControlLabelTextBox itUserControlStart;
        private ItUserControlLabelTextBox itUserControlSideways;
        private System.Windows.Forms.Label lblFabricType;
        private System.Windows.Forms.Label lblPosition;
        private CustomComboBox cboFabricType;
        private CustomComboBox cboPosition;
        private CustomComboBox cboShell;
        #endregion

        #region Locals
        /// <summary>
        /// Layer being edited; load sets it and btnOk_Click changes it in place, so the caller sees
        /// the edits through its own reference.
        /// </summary>
        public ItReinfLayerMesh reinfLayer { get; set; }
        /// <summary>
        /// True only after load received a non-null layer; btnOk_Click does nothing while it is
        /// false.
        /// </summary>
        public bool controlLoaded { get; set; }
        # endregion

        /// <summary>
        /// Default Constructor.
        /// </summary>
        public ItUserControlFabricLayer()
        {
            // Set before the controls are built so the control counts as unloaded until load is
            // called.
            this.controlLoaded = false;
            this.InitializeComponent();
            Localisation.Localise(this);
            this.RegisterValidatingEvent();
        }

        /// <summary>
        /// Init the controls from the given Layer data.
        /// </summary>
        /// <param name="reinfLayerMesh">ItReinfLayerMesh</param>
        public void load(ItReinfLayerMesh reinfLayerMesh)
        {
            this.reinfLayer = reinfLayerMesh;

            // A null layer leaves every control as it is and marks the control unloaded.
            if (this.reinfLayer == null)
            {
                this.controlLoaded = false;
                return;
            }

            this.controlLoaded = true;
            Document doc = this.reinfLayer.doc;
            // Integer value of the position enum, used both to check the host kind and as the
            // combo index for the exterior cases.
            int itemPosition = (int)this.reinfLayer.posReinfLayer;

            ElementType host = ElementType.Wall;
            ComboBox pos = this.cboPosition;

            // Slab layers must have a position value above 2 and wall layers one of 2 or less; a
            // layer on the wrong side of this split throws after the position list is filled but
            // before anything is selected.
            if (reinfLayerMesh is ItReinfLayerMeshSlab)
            {
                host = ElementType.Slab;
                ListItemHelper<ComboEnumeration.RebarSlabPosition>.setItems(ref pos);

                if (itemPosition <= 2)
                {
                    throw new InvalidOperationException();
                }
            }
            else
            {
                ListItemHelper<ComboEnumeration.RebarWallPosition>.setItems(ref pos);

                if (itemPosition > 2)
                {
                    throw new InvalidOperationException();
                }
            }

            int index = 0;

            // For the three exterior values the enum's integer is the combo index itself, so a
            // value of 1 selects index 1; extr and intr select the first and second entries. Any
            // other value throws.
            switch (this.reinfLayer.posReinfLayer)
            {
                case PosReinfLayer.exteriorAll:
                case PosReinfLayer.exteriorEnd:
                case PosReinfLayer.exteriorCentre:
                    index = itemPosition;
                    break;
                case PosReinfLayer.extr:
                    index = 0;
                    break;
                case PosReinfLayer.intr:
                    index = 1;
                    break;
                default:
                    throw new NotImplementedException();
            }

            cboPosition.SelectedIndex = index;
            ComboBox shell = this.cboShell;
            // The layer fills the shell combo itself; the flag tells it whether the host is a
            // wall.
            this.reinfLayer.PopulatePosLayerCombo(host == ElementType.Wall, ref shell);

            // Cleared on every load so a second load does not add the names twice.
            this.cboFabricType.Items.Clear();
            // comboIndex follows only the names actually added, and selectedIndex stays -1 unless
            // a name equals meshType. With sheets named A, empty and B and meshType B, B is added
            // at index 1 and selected.
            int comboIndex = -1;
            int selectedIndex = -1;
            IEnumerable<FabricSheetType> fabricSheets = this.reinfLayer.doc.getFabricSheetTypes();

            foreach (FabricSheetType fabricSheet in fabricSheets)
            {
                // Types with an empty name are left out and take no index.
                if (fabricSheet.Name.Length > 0)
                {
                    comboIndex++;
                    this.cboFabricType.Items.Add(fabricSheet.Name);

                    if (fabricSheet.Name == this.reinfLayer.meshType)
                    {
                        selectedIndex = comboIndex;
                    }
                }
            }

            // If meshType matched none of the listed names, the selection is handed to
            // ControlHelper.resetComboIndex instead.
            if (selectedIndex >= 0)
            {
                this.cboFabricType.SelectedIndex = selectedIndex;
            }
            else
            {
                ComboBox fabricType = this.cboFabricType;
                ControlHelper.resetComboIndex(ref fabricType);
            }

            // Offsets are read from the layer's offset map by area; btnOk_Click writes them back
            // under the same keys.
            this.itUserControlStart.DoubleValue = this.reinfLayer.offset[OffsetArea.longitudinalStart];
            this.itUserControlEnd.DoubleValue = this.reinfLayer.offset[OffsetArea.longitudinalEnd];
            this.itUserControlBottom.DoubleValue = this.reinfLayer.offset[OffsetArea.transverseBottom];
            this.itUserControlTop.DoubleValue = this.reinfLayer.offset[OffsetArea.transverseTop];
            this.itUserControlSideways.DoubleValue = this.reinfLayer.offset[OffsetArea.sideways];

            // Only the sideways field gets a check here; MeterToFeet(0) is zero, so the rule is
            // that the value must be zero or more.
            this.itUserControlSideways.addDoubleValidityCheck(ItBaseExtensions.Ge, ItBaseExtensions.MeterToFeet(0), UiValidator.msgMustBeGreaterThenOrEqual);
        }

        /// <summary>
        /// Update validated data in control
        /// </summary>
        public void btnOk_Click()
        {
            // Without a successful load there is no layer to write to, so the click changes
            // nothing.
            if (!this.controlLoaded)
            {
                return;
            }

            Document doc = this.reinfLayer.doc;
            PosReinfLayer posReinfLayer = PosReinfLayer.exteriorAll;

            // The position combo holds slab or wall enum items depending on the layer type, so the
            // same test picks how the selected item is read. Slab top and bottom become extr and
            // intr; the three wall choices become the three exterior values. Any other item
            // throws.
            if (this.reinfLayer is ItReinfLayerMeshSlab)
            {
                switch (ListItemHelper<ComboEnumeration.RebarSlabPosition>.getValue(this.cboPosition.SelectedItem))
                {
                    case ComboEnumeration.RebarSlabPosition.top:
                        posReinfLayer = PosReinfLayer.extr;
                        break;
                    case ComboEnumeration.RebarSlabPosition.bottom:
                        posReinfLayer = PosReinfLayer.intr;
                        break;
                    default:
                        throw new InvalidOperationException();
                }
            }
            else
            {
                switch (ListItemHelper<ComboEnumeration.RebarWallPosition>.getValue(this.cboPosition.SelectedItem))
                {
                    case ComboEnumeration.RebarWallPosition.outsideContinuous:
                        posReinfLayer = PosReinfLayer.exteriorAll;
                        break;
                    case ComboEnumeration.RebarWallPosition.outsideNotContinuous:                        
                        posReinfLayer = PosReinfLayer.exteriorEnd;
                        break;
                    case ComboEnumeration.RebarWallPosition.inside:
                        posReinfLayer = PosReinfLayer.exteriorCentre;    
                        break;
                    default:
                        throw new InvalidOperationException();
                }
            }

            // Written only after the switch succeeded, so an unmatched selection throws before any
            // field of the layer changes.
            this.reinfLayer.posReinfLayer = posReinfLayer;

            // No shell selection gives LocationReinfLayer.none; otherwise the selected value is
            // cast directly, so the combo must hold values of that enum.
            this.reinfLayer.locationOfReinfLayer = this.cboShell.SelectedValue.isNull() ? LocationReinfLayer.none : (LocationReinfLayer)this.cboShell.SelectedValue;
            // Stores the displayed name, the same text load compares with fabricSheet.Name to pick
            // the selection.
            this.reinfLayer.meshType = this.cboFabricType.Text;
            this.reinfLayer.offset[OffsetArea.longitudinalStart] = this.itUserControlStart.DoubleValue;
            this.reinfLayer.offset[OffsetArea.longitudinalEnd] = this.itUserControlEnd.DoubleValue;
            this.reinfLayer.offset[OffsetArea.transverseBottom] = this.itUserControlBottom.DoubleValue;
            this.reinfLayer.offset[OffsetArea.transverseTop] = this.itUserControlTop.DoubleValue;
            this.reinfLayer.offset[OffsetArea.sideways] = this.itUserControlSideways.DoubleValue;
        }

        #region VS Methods
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ItUserControlFabricLayer));
            this.panelFabricLayer = new System.Windows.Forms.Panel();
            this.lblShell = new System.Windows.Forms.Label();
            this.lblMeshTransverseOffset = new System.Windows.Forms.Label();
            this.lblMeshLongitudinalOffset = new System.Windows.Forms.Label();
            this.itUserControlTop = new ItUserControlLabelTextBox();
            this.itUserControlEnd = new ItUserControlLabelTextBox();
            this.itUserControlBottom = new ItUserControlLabelTextBox();
            this.itUserControlStart = new ItUserControlLabelTextBox();
            this.itUserControlSideways = new ItUserControlLabelTextBox();
            this.cboShell = new CustomComboBox();
            this.cboFabricType = new CustomComboBox();
            this.lblFabricType = new System.Windows.Forms.Label();
            this.lblPosition = new System.Windows.Forms.Label();
            this.cboPosition = new CustomComboBox();
            this.panelFabricLayer.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelFabricLayer
            // 
            this.panelFabricLayer.Controls.Add(this.lblShell);
            this.panelFabricLayer.Controls.Add(this.lblMeshTransverseOffset);
            this.panelFabricLayer.Controls.Add(this.lblMeshLongitudinalOffset);
            this.panelFabricLayer.Controls.Add(this.itUserControlTop);
            this.panelFabricLayer.Controls.Add(this.itUserControlEnd);
            this.panelFabricLayer.Controls.Add(this.itUserControlBottom);
            this.panelFabricLayer.Controls.Add(this.itUserControlStart);
            this.panelFabricLayer.Controls.Add(this.itUserControlSideways);
            this.panelFabricLayer.Controls.Add(this.cboShell);
            this.panelFabricLayer.Controls.Add(this.cboFabricType);
            this.panelFabricLayer.Controls.Add(this.lblFabricType);
            this.panelFabricLayer.Controls.Add(this.lblPosition);
            this.panelFabricLayer.Controls.Add(this.cboPosition);
            resources.ApplyResources(this.panelFabricLayer, "panelFabricLayer");
            this.panelFabricLayer.Name = "panelFabricLayer";
            // 
            // lblShell
            // 
            resources.ApplyResources(this.lblShell, "lblShell");
            this.lblShell.Name = "lblShell";
            // 
            // lblMeshTransverseOffset
            // 
            resources.ApplyResources(this.lblMeshTransverseOffset, "lblMeshTransverseOffset");
            this.lblMeshTransverseOffset.Name = "lblMeshTransverseOffset";
            // 
            // lblMeshLongitudinalOffset
            // 
            resources.ApplyResources(this.lblMeshLongitudinalOffset, "lblMeshLongitudinalOffset");
            this.lblMeshLongitudinalOffset.Name = "lblMeshLongitudinalOffset";
            // 
            // itUserControlTop
            // 
            resources.ApplyResources(this.itUserControlTop, "itUserControlTop");
            this.itUserControlTop._ValueUnitType = UiValidator.UiUnitType.UT_Reinforcement_Spacing;
            this.itUserControlTop.DoubleValue = 0D;
            this.itUserControlTop.EnabledTextBox = true;
            this.itUserControlTop.IntegerValue = 0;
            this.itUserControlTop.Label = "labelText";
            this.itUserControlTop.Name = "itUserControlTop";
            this.itUserControlTop.StringValue = "";
            this.itUserControlTop.VisibleTextBox = true;
            // 
            // itUserControlEnd
            // 
            resources.ApplyResources(this.itUserControlEnd, "itUserControlEnd");
            this.itUserControlEnd._ValueUnitType = UiValidator.UiUnitType.UT_Reinforcement_Spacing;
            this.itUserControlEnd.DoubleValue = 0D;
            this.itUserControlEnd.EnabledTextBox = true;
            this.itUserControlEnd.IntegerValue = 0;
            this.itUserControlEnd.Label = "labelText";
            this.itUserControlEnd.Name = "itUserControlEnd";
            this.itUserControlEnd.StringValue = "";
            this.itUserControlEnd.VisibleTextBox = true;
            // 
            // itUserControlBottom
            // 
            resources.ApplyResources(this.itUserControlBottom, "itUserControlBottom");
            this.itUserControlBottom._ValueUnitType = UiValidator.UiUnitType.UT_Reinforcement_Spacing;
            this.itUserControlBottom.DoubleValue = 0D;
            this.itUserControlBottom.EnabledTextBox = true;
            this.itUserControlBottom.IntegerValue = 0;
            this.itUserControlBottom.Label = "labelText";
            this.itUserControlBottom.Name = "itUserControlBottom";
            this.itUserControlBottom.StringValue = "";
            this.itUserControlBottom.VisibleTextBox = true;
            // 
            // itUserControlStart
            // 
            resources.ApplyResources(this.itUserControlStart, "itUserControlStart");
            this.itUserControlStart._ValueUnitType = UiValidator.UiUnitType.UT_Reinforcement_Spacing;
            this.itUserControlStart.DoubleValue = 0D;
            this.itUserControlStart.EnabledTextBox = true;
            this.itUserControlStart.IntegerValue = 0;
            this.itUserControlStart.Label = "labelText";
            this.itUserControlStart.Name = "itUserControlStart";
            this.itUserControlStart.StringValue = "";
            this.itUserControlStart.VisibleTextBox = true;
            // 
            // itUserControlSideways
            // 
            resources.ApplyResources(this.itUserControlSideways, "itUserControlSideways");
            this.itUserControlSideways._ValueUnitType = UiValidator.UiUnitType.UT_Reinforcement_Cover;
            this.itUserControlSideways.DoubleValue = 0D;
            this.itUserControlSideways.EnabledTextBox = true;
            this.itUserControlSideways.IntegerValue = 0;
            this.itUserControlSideways.Label = "Cover Offset";
            this.itUserControlSideways.Name = "itUserControlSideways";
            this.itUserControlSideways.StringValue = "";
            this.itUserControlSideways.VisibleTextBox = true;
            // 
            // cboShell
            // 
            this.cboShell.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboShell.FormattingEnabled = true;
            this.cboShell.Items.AddRange(new object[] {
            resources.GetString("cboShell.Items"),
            resources.GetString("cboShell.Items1"),
            resources.GetString("cboShell.Items2")});
            resources.ApplyResources(this.cboShell, "cboShell");
            this.cboShell.Name = "cboShell";
            // 
            // cboFabricType
            // 
            this.cboFabricType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboFabricType.FormattingEnabled = true;
            resources.ApplyResources(this.cboFabricType, "cboFabricType");
            this.cboFabricType.Name = "cboFabricType";
            // 
            // lblFabricType
            // 
            resources.ApplyResources(this.lblFabricType, "lblFabricType");
            this.lblFabricType.Name = "lblFabricType";
            // 
            // lblPosition
            // 
            resources.ApplyResources(this.lblPosition, "lblPosition");
            this.lblPosition.Name = "lblPosition";
            // 
            // cboPosition
            // 
            this.cboPosition.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboPosition.FormattingEnabled = true;
            this.cboPosition.Items.AddRange(new object[] {
            resources.GetString("cboPosition.Items"),
            resources.GetString("cboPosition.Items1"),
            resources.GetString("cboPosition.Items2")});
            resources.ApplyResources(this.cboPosition, "cboPosition");
            this.cboPosition.Name = "cboPosition";
            // 
            // ItUserControlFabricLayer
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.panelFabricLayer);
            this.Name = "ItUserControlFabricLayer";
            this.panelFabricLayer.ResumeLayout(false);
            this.panelFabricLayer.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
        #endregion
    }
}
