using System;
using System.Collections.Generic;
using System.Windows.Forms;
using AstSTEELAUTOMATIONLib;

namespace NAJointDesign
{
    /// <summary>
    /// A joint kind's parameters dialog: a grid of the parameters its module reads from the joint,
    /// by key, with their values. OK writes the edited values back to the joint (not when read-only).
    /// </summary>
    public class JointParametersDlg : Form
    {
        private readonly string[] m_keys;
        /// <summary>
        /// Rows can't be added or removed by hand, so the rows stay exactly the keys list.
        /// </summary>
        private readonly DataGridView m_grid = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false };
        private StressModuleJoint m_joint;
        private bool m_bReadOnly;

        /// <summary>
        /// The keys are shown in the order given and passed unchanged to GetJointParam and
        /// SetJointParam, so each must match the joint's parameter name exactly. The title becomes
        /// the form's caption.
        /// </summary>
        public JointParametersDlg(string title, params string[] keys)
        {
            Text = title;
            m_keys = keys;
            Size = new System.Drawing.Size(420, 480);
            m_grid.Columns.Add("Key", "Parameter");
            m_grid.Columns.Add("Value", "Value");
            m_grid.Columns[0].ReadOnly = true;
            Button ok = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            // Apply runs on the click, and the button's DialogResult then ends a modal showing
            // with OK.
            ok.Click += (s, e) => Apply();
            // Docking lays out the last added control first, so the button takes its strip at the
            // bottom before the grid fills what is left.
            Controls.Add(m_grid);
            Controls.Add(ok);
            // Enter presses the OK button, so it applies the values too.
            AcceptButton = ok;
        }

        /// <summary>Shows the joint's values of the parameters (blank where the joint has none).</summary>
        public void setJoint(INodeStressAppModule module, bool bReadOnly)
        {
            m_joint = module.Joint;
            m_bReadOnly = bReadOnly;
            // Clearing first keeps a second call from adding the keys twice.
            m_grid.Rows.Clear();
            // Only the value column follows bReadOnly; the key column stays read-only from the
            // constructor.
            m_grid.Columns[1].ReadOnly = bReadOnly;
            foreach (string key in m_keys)
            {
                bool exists = false;
                object value = null;
                // A KeyNotFoundException leaves the row blank rather than stopping the dialog.
                try { value = m_joint.GetJointParam(key, ref exists); }
                catch (KeyNotFoundException) { }
                // Values are shown in the invariant culture, the same one Apply parses with. So
                // 12.5 shows as "12.5" on any locale and reads back unchanged, and a null value
                // shows blank.
                m_grid.Rows.Add(key, value == null ? "" : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// There is one row per key once setJoint has run, and 0 before.
        /// </summary>
        public int ParameterCount => m_grid.Rows.Count;

        /// <summary>
        /// Returns the first row with the key, or null when no row has it.
        /// </summary>
        public string ValueOf(string key)
        {
            foreach (DataGridViewRow row in m_grid.Rows)
                if ((string)row.Cells[0].Value == key)
                    return (string)row.Cells[1].Value;
            return null;
        }

        /// <summary>
        /// Sets every row with the key and does nothing when none has it. Apply writes the value
        /// only if it is not blank.
        /// </summary>
        public void SetValue(string key, string value)
        {
            foreach (DataGridViewRow row in m_grid.Rows)
                if ((string)row.Cells[0].Value == key)
                    row.Cells[1].Value = value;
        }

        /// <summary>Writes the edited values back as numbers where they read as numbers.</summary>
        public void Apply()
        {
            // Nothing is written before setJoint has run, or when the dialog was opened read-only.
            if (m_joint == null || m_bReadOnly)
                return;
            foreach (DataGridViewRow row in m_grid.Rows)
            {
                string key = (string)row.Cells[0].Value;
                string text = Convert.ToString(row.Cells[1].Value) ?? "";
                // A blank value is skipped, so keys the joint had no value for are not written.
                // Clearing a cell never erases a parameter.
                if (text == "")
                    continue;
                // Integers are tried before doubles, so "3" goes back as an int and "3.0" or "1e3"
                // as a double. Text that is neither, such as "yes", goes back as a string. The
                // invariant culture is used, so "2,5" is not read as a number.
                if (int.TryParse(text, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out int i))
                    m_joint.SetJointParam(i, key);
                else if (double.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double d))
                    m_joint.SetJointParam(d, key);
                else
                    m_joint.SetJointParam(text, key);
            }
        }
    }

    /// <summary>
    /// Keys ending in 1 and 2 are separate rows, and editing one never changes its counterpart
    /// here.
    /// </summary>
    public class ThroughPlateParametersDlg : JointParametersDlg
    {
        public ThroughPlateParametersDlg() : base("ThroughPlate",
            "BoltStagger1", "BoltStagger2", "BoltsAlignment1", "BoltsAlignment2", "BoltsDiameter", "BoltsMaterial", "BoltsSet", "BoltsStandard", "BottomProjection", "ChangeSide", "CopeDepthBS1", "CopeDepthBS2", "CopeDepthTS1", "CopeDepthTS2", "CopeLengthBS1", "CopeLengthBS2", "CopeLengthTS1", "CopeLengthTS2", "CopeSettGapForFlangeBS1", "CopeSettGapForFlangeBS2", "CopeSettGapForFlangeTS1", "CopeSettGapForFlangeTS2", "CopeSettVerticalGapFlangeBS1", "CopeSettVerticalGapFlangeBS2", "CopeSettVerticalGapFlangeTS1", "CopeSettVerticalGapFlangeTS2", "CutBack1", "CutBack2", "EdgeDistance1", "EdgeDistance2", "EdgeDistanceEnd1", "EdgeDistanceEnd2", "Gr1IntDist1", "Gr1IntDist2", "Gr1Lines1", "Gr1Lines2", "Gr1Start1", "Gr1Start2", "Gr2IntDist1", "Gr2IntDist2", "Gr2Lines1", "Gr2Lines2", "Gr2Start1", "Gr2Start2", "IntermediateDistance1", "IntermediateDistance2", "Layout1", "Layout2", "LeftProjection", "NumberOfBolts1", "NumberOfBolts2", "PlateHeight1", "PlateHeight2", "PlateLength1", "PlateLength2", "PlateThickness", "PlateType", "RightProjection", "SameForOtherSide1", "SameOtherSide1", "SetOut1", "SetOut2", "SetOutDistance1", "SetOutDistance2", "SlotDirection1", "SlotDirection2", "SlotLength1", "SlotLength2", "SlotOffset1", "SlotOffset2", "SlottedParts1", "SlottedParts2", "ThicknessAtMain", "TopCopeBS1", "TopCopeBS2", "TopCopeTS1", "TopCopeTS2", "TopDir4CopeIsSameAsZAxisBeam1", "TopDir4CopeIsSameAsZAxisBeam2", "TopProjection", "VertEndDist1", "VertEndDist2")
        {
        }
    }

    public class SpliceJointParametersDlg : JointParametersDlg
    {
        /// <summary>
        /// The Top and Bottom keys are separate rows. A new flange key must be listed for both
        /// sides to show for both.
        /// </summary>
        public SpliceJointParametersDlg() : base("SpliceJoint",
            "BoltsFlangeSetting", "CreateInnerPlates", "DistBoltsFlangeSetting", "DistWebPlateFromTop", "DistanceRelation", "FlangeBoltsDiameterBottom", "FlangeBoltsDiameterTop", "FlangeBoltsEdgeDist1stBeamBottom", "FlangeBoltsEdgeDist1stBeamTop", "FlangeBoltsEdgeDist2ndBeamBottom", "FlangeBoltsEdgeDist2ndBeamTop", "FlangeBoltsEndgeDistFromEdgesBottom", "FlangeBoltsEndgeDistFromEdgesTop", "FlangeBoltsGaugeDistBottom", "FlangeBoltsGaugeDistTop", "FlangeBoltsIntermDist1stBeamBottom", "FlangeBoltsIntermDist1stBeamTop", "FlangeBoltsIntermDist2ndBeamBottom", "FlangeBoltsIntermDist2ndBeamTop", "FlangeBoltsIntermDistBottom", "FlangeBoltsIntermDistTop", "FlangeBoltsMaterialBottom", "FlangeBoltsMaterialTop", "FlangeBoltsNoCols1stBeamBottom", "FlangeBoltsNoCols1stBeamTop", "FlangeBoltsNoCols2ndBeamBottom", "FlangeBoltsNoCols2ndBeamTop", "FlangeBoltsNoRowsBottom", "FlangeBoltsNoRowsTop", "FlangeBoltsPlaneDist1stBeamBottom", "FlangeBoltsPlaneDist1stBeamTop", "FlangeBoltsPlaneDist2ndBeamBottom", "FlangeBoltsPlaneDist2ndBeamTop", "FlangeBoltsSetBottom", "FlangeBoltsSetTop", "FlangeBoltsStandardBottom", "FlangeBoltsStandardTop", "FlangePlateConnectionTypeBottom", "FlangePlateConnectionTypeTop", "FlangePlateLength1stBeamBottom", "FlangePlateLength1stBeamTop", "FlangePlateLength2ndBeamBottom", "FlangePlateLength2ndBeamTop", "FlangePlateThicknessBottom", "FlangePlateThicknessTop", "FlangePlateWidthBottom", "FlangePlateWidthTop", "FlangeSetting", "FlangeSetting4InnerPlates", "GapTo1stBeam", "GapTo2ndBeam", "InnerPlatesDistFromEdge1stBeamBottom", "InnerPlatesDistFromEdge1stBeamTop", "InnerPlatesDistFromEdge2ndBeamBottom", "InnerPlatesDistFromEdge2ndBeamTop", "InnerPlatesDistFromEdgeBottom", "InnerPlatesDistFromEdgeTop", "InnerPlatesThicknessBottom", "InnerPlatesThicknessTop", "InnerPlatesWidthBottom", "InnerPlatesWidthTop", "LengthWebPlate1stBeam", "LengthWebPlate2ndBeam", "ThicknessWebPlate", "TypeOfSplice", "WebBoltsDiameter", "WebBoltsEdgeDist1stBeam", "WebBoltsEdgeDist2ndBeam", "WebBoltsEdgeDistFromEdges", "WebBoltsIntermDist", "WebBoltsIntermDist1stBeam", "WebBoltsIntermDist2ndBeam", "WebBoltsMaterial", "WebBoltsNoCols1stBeam", "WebBoltsNoCols2ndBeam", "WebBoltsNoRows", "WebBoltsPlaneDist1stBeam", "WebBoltsPlaneDist2ndBeam", "WebBoltsSet", "WebBoltsStandard", "WebPlateAlignment", "WebPlateConnectionType", "WebPlateSide", "WeldsBottomFlangePlate1stBeam", "WeldsBottomFlangePlate2ndBeam", "WeldsTopFlangePlate1stBeam", "WeldsTopFlangePlate2ndBeam", "WeldsWebPlate1stBeam", "WeldsWebPlate2ndBeam", "WidthWebPlate")
        {
        }
    }

    public class SingleSideEndPlateParametersDlg : JointParametersDlg
    {
        /// <summary>
        /// This list and DoubleSideEndPlateParametersDlg's are kept apart, so a key added to one
        /// doesn't appear in the other.
        /// </summary>
        public SingleSideEndPlateParametersDlg() : base("SingleSideEndPlate",
            "BoltsDiameter", "BoltsMaterial", "BoltsOnGaugeLines", "BoltsSet", "BoltsStandard", "BottomCope1", "BottomCopeDepth1", "BottomCopeLength1", "BottomCopeSettingHoriz1", "BottomCopeSettingVert1", "CenterDistance", "Dist2FirstGr", "Dist2SecGr", "EdgeDist1", "EdgeDist2", "EdgeDistance", "EndDistance", "HorizLayout", "IntermedDist", "LayoutDist", "NoBoltsGr1", "NoBoltsGr2", "NoBoltsGr3", "NoBoltsPerSide", "OffsetFromCenter", "PlateClearance", "PlateHeight", "PlateHeightBy", "PlateHeightGrayed", "PlateThickness", "PlateWidthGrayed", "Sec1FlTop", "Sec1Web", "SlotDirection", "SlotLength", "SlotOffset", "SlottedPart", "SpacingGr1", "SpacingGr2", "SpacingGr3", "TopCope1", "TopCopeDepth1", "TopCopeLength1", "TopCopeSettingHoriz1", "TopCopeSettingVert1", "TopDir4CopeIsSameAsZAxisBeam", "VertLayout", "Width")
        {
        }
    }

    public class SingleGussetParametersDlg : JointParametersDlg
    {
        /// <summary>
        /// The GD-prefixed bolt keys are separate rows from the Bolts keys, and each is read and
        /// written on its own.
        /// </summary>
        public SingleGussetParametersDlg() : base("SingleGusset",
            "BGConnectionType", "BeamGussetWeldTh", "BoltLayout", "BoltsDiameter", "BoltsMaterial", "BoltsOnGaugeLine", "BoltsSet", "BoltsStandard", "Chamfer", "CreateEndPlatePg9", "DiagGussetWeldLocation", "DiagGussetWeldTh", "DistBoltDiag", "DistBoltGusset", "DistBtwBeams", "EdgeDist", "EdgeDistance1", "EdgeDistance2", "EdgeDistance3", "EdgeDistance4", "GDBoltsMaterial", "GDBoltsSet", "GDBoltsStandard", "GDDiameter", "GDNoColumns", "GDNoLines", "Gap", "Gauge", "GussetPlCentered", "GussetPlLayout", "Height", "HeightLayoutPg9", "HeightOffset1Pg9", "HeightOffset2Pg9", "HeightPg9", "IntermedDistCols", "IntermedDistLines", "IntermediateDistance", "LowerWidth", "NumberOfBolts_New", "Offset1", "Offset2", "PlateThickness", "Proj2PointHeight", "Projection1", "Projection2", "Projection3", "Projection4", "SlotDirection", "SlotLength", "SlotOffset", "SlottedParts", "Stiffener", "Thickness", "ThicknessPg9", "UpperWidth", "WeldLength", "WidthLayoutPg9", "WidthOffset1Pg9", "WidthOffset2Pg9", "WidthPg9")
        {
        }
    }

    public class ShearPlateParametersDlg : JointParametersDlg
    {
        public ShearPlateParametersDlg() : base("ShearPlate",
            "BoltsAlignment", "BoltsDiameter", "BoltsMaterial", "BoltsSet", "BoltsStandard", "BottomCope", "BottomCopeDepth", "BottomCopeLength", "BottomCopeSetting4Depth", "BottomCopeSetting4Length", "ChangeSide", "CornerSize", "CutBack", "CutBackLayout", "Gr1NoLines", "Gr1VertIntermedDist", "Gr1VertStartDist", "Gr2NoLines", "Gr2VertIntermedDist", "Gr2VertStartDist", "HorizEdgeDistEnd", "HorizEdgeDistStart", "HorizIntermedDist", "HorizLayout", "HorizNoBolts", "PlateThickness", "PlateType", "SlotDirection", "SlotLength", "SlotOffset", "SlottedPart", "TopCope", "TopCopeDepth", "TopCopeLength", "TopCopeSetting4Depth", "TopCopeSetting4Length", "TopDir4CopeIsSameAsZAxisBeam", "VertEndDist", "VertLayout", "VertSetOutDist", "WeldLengthIfNoBolts", "WeldThickAtSecBeam", "WeldThickMainWeb", "WeldTypeToSecBeam")
        {
        }
    }

    public class ShearPlateNewParametersDlg : JointParametersDlg
    {
        /// <summary>
        /// Shares most keys with ShearPlateParametersDlg but is its own list, so a key added there
        /// doesn't show here.
        /// </summary>
        public ShearPlateNewParametersDlg() : base("ShearPlateNew",
            "BoltsAlignment", "BoltsDiameter", "BoltsMaterial", "BoltsSet", "BoltsStandard", "BottomCope", "BottomCopeDepth", "BottomCopeLength", "BottomCopeSetting4Depth", "BottomCopeSetting4Length", "ChangeSide", "CornerSize", "CutBack", "CutBackLayout", "Gr1NoLines", "Gr1VertIntermedDist", "Gr1VertStartDist", "Gr2NoLines", "Gr2VertIntermedDist", "Gr2VertStartDist", "HoleToleranceBeam", "HoleTolerancePlate", "HoleToleranceType", "HorizEdgeDistEnd", "HorizEdgeDistStart", "HorizIntermedDist", "HorizLayout", "HorizNoBolts", "NoChamfers", "PlateCornerFinish", "PlateDimensions", "PlateThickness", "PlateType", "SlotDirection", "SlotLength", "SlotOffset", "SlottedPart", "TopCope", "TopCopeDepth", "TopCopeLength", "TopCopeSetting4Depth", "TopCopeSetting4Length", "VertEndDist", "VertLayout", "VertSetOutDist", "WeldLengthIfNoBolts", "WeldLocationToSecBeam", "WeldThickAtSecBeam", "WeldThickMainWeb")
        {
        }
    }

    public class HSSBracingSimpleParametersDlg : JointParametersDlg
    {
        /// <summary>
        /// Shares many keys with HSSBracingComplexParametersDlg, but each list is edited on its
        /// own.
        /// </summary>
        public HSSBracingSimpleParametersDlg() : base("HSSBracingSimple",
            "Bolt1CutBack", "Bolt1CutBackLayout", "Bolt1EdgeDist", "Bolt1EdgeDistGusset", "Bolt1EdgeDistSandwich", "Bolt1IntermedDistAlong", "Bolt1IntermedDistOblong", "Bolt1NoBoltsAlong", "Bolt1NoBoltsOblong", "BoltLayout", "BoltsDiameter", "BoltsDiameterPg", "BoltsMaterial", "BoltsMaterialPg", "BoltsOnGaugeLine", "BoltsSet", "BoltsSetPg", "BoltsStandard", "BoltsStandardPg", "Bs1CutBackLayout", "Bs1CutBackValue", "Bs1Gap", "Bs1LengthLayout", "Bs1SlotLength", "Bs1Thick", "Bs1TotalLength", "Bs1Type", "Bs1Width", "Bs1WidthLayout", "CreateButstrapPlate", "CreateEndPlatePg9", "DistanceLayout", "EdgeDistance1", "EdgeDistance2", "EdgeDistance3", "EdgeDistance4", "Gauge", "Height", "HeightGrayed", "HeightLayoutPg9", "HeightOffset1Pg9", "HeightOffset2Pg9", "HeightPg9", "IntermediateDistance", "LowerWidth", "NoBoltsOnSandwichPl", "NumberOfBolts", "Offset1", "Offset2", "Orientation", "Projection", "Projection1", "Projection2", "Projection3", "Shape", "SlotDirection", "SlotLength", "SlotOffset", "SlottedParts", "Stiffener", "Stiffener1Width", "Stiffener2Width", "Sw1DistGussetBut", "Sw1EdgeDistBut", "Sw1EdgeDistSandwich", "Sw1IntermDist", "Sw1Length", "Sw1NoPlates", "Sw1Thick", "Thickness", "ThicknessPg9", "ThicknessStiff", "UpperWidth", "WeldBaseGusset", "WeldButDiag", "WeldColumnGusset", "WidthLayoutPg9", "WidthOffset1Pg9", "WidthOffset2Pg9", "WidthPg9")
        {
        }
    }

    public class HSSBracingComplexParametersDlg : JointParametersDlg
    {
        public HSSBracingComplexParametersDlg() : base("HSSBracingComplex",
            "Aligned2BasePlate", "Bolt1CutBack", "Bolt1CutBackLayout", "Bolt1EdgeDist", "Bolt1EdgeDistGusset", "Bolt1EdgeDistSandwich", "Bolt1IntermedDistAlong", "Bolt1IntermedDistOblong", "Bolt1NoBoltsAlong", "Bolt1NoBoltsOblong", "BoltsDiameter", "BoltsDiameterMembersConnection", "BoltsMaterial", "BoltsMaterialMembersConnection", "BoltsSet", "BoltsSetMembersConnection", "BoltsStandard", "BoltsStandardMembersConnection", "Bs1CutBackLayout", "Bs1CutBackValue", "Bs1Gap", "Bs1LengthLayout", "Bs1SlotLength", "Bs1Thick", "Bs1TotalLength", "Bs1Type", "Bs1Width", "Bs1WidthLayout", "ConnectionAtMember1", "ConnectionAtMember2", "CreateButstrapPlate", "DistanceLayout", "Height", "LowerWidth", "NoBoltsOnSandwichPl", "Offset", "OffsetFromPlate", "Projection", "Projection1", "Projection2", "ShapeAtColumn", "ShapeAtPlate", "Stiffener", "Stiffener1Width", "Stiffener2Width", "Sw1DistGussetBut", "Sw1EdgeDistBut", "Sw1EdgeDistSandwich", "Sw1IntermDist", "Sw1Length", "Sw1NoPlates", "Sw1Thick", "Thickness", "ThicknessStiffnerPlates", "UpperWidth", "WeldBaseGusset", "WeldButDiag", "WeldColumnGusset")
        {
        }
    }

    public class GableWallEPParametersDlg : JointParametersDlg
    {
        /// <summary>
        /// The bolt keys here are BoltDiameter, BoltGrade, BoltType and BoltAssembly, not the
        /// Bolts-prefixed keys of the other dialogs. They are looked up exactly as written.
        /// </summary>
        public GableWallEPParametersDlg() : base("GableWallEP",
            "BoltAssembly", "BoltDiameter", "BoltGrade", "BoltType", "IntermediateDistanceX", "IntermediateDistanceY", "NumberOfBoltsInX", "NumberOfBoltsInY", "Offset", "OnGaugeLine", "PlateLayout", "PlateLength", "PlateThickness", "PlateWidth", "Projection1", "Projection2", "Projection3", "Projection4", "SlotDirection", "SlotLength", "SlotOffset", "SlottedPart", "VerticalSawCut", "WeldThicknessEndPlateFlangeTop", "WeldThicknessEndPlateWeb")
        {
        }
    }

    public class DoubleSideClipAngleParametersDlg : JointParametersDlg
    {
        /// <summary>
        /// The Sec1 and Sec2, Side1 and Side2, and Cleat keys are separate rows, and the dialog
        /// copies none of them to another.
        /// </summary>
        public DoubleSideClipAngleParametersDlg() : base("DoubleSideClipAngle",
            "AlignToSlopeSec1", "AlignToSlopeSec2", "AngleSizeSide1", "AngleSizeSide2", "AngleTypeSide1", "AngleTypeSide2", "AnglesSide1", "BoltsDiameter", "BoltsEndDist", "BoltsMaterial", "BoltsSet", "BoltsStandard", "BottomCopeDepthSec1", "BottomCopeDepthSec2", "BottomCopeLengthSec1", "BottomCopeLengthSec2", "BottomCopeSec1", "BottomCopeSec2", "BottomCopeSetting4DepthSec1", "BottomCopeSetting4DepthSec2", "BottomCopeSetting4LengthSec1", "BottomCopeSetting4LengthSec2", "CutBackSide1", "CutBackSide2", "DistanceGroup2", "DistanceGroup3", "EdgeDistGroup1", "HorizBackMarkSec1", "HorizBackMarkSec2", "HorizNoBoltsSec1", "HorizNoBoltsSec2", "HorizSame", "HorizSetOutMain", "HorizSetOutSec1", "HorizSetOutSec2", "HorizSpacingSec1", "HorizSpacingSec2", "LongLegSideSide1", "LongLegSideSide2", "MainHorizBackMark", "MainHorizSpacing", "NoBoltsGroup1", "NoBoltsGroup2", "NoBoltsGroup3", "NoBoltsMainHoriz", "SlotDirectionCleat1", "SlotDirectionCleat2", "SlotDirectionMain", "SlotDirectionSec1", "SlotDirectionSec2", "SlotLengthCleat1", "SlotLengthCleat2", "SlotLengthMain", "SlotLengthSec1", "SlotLengthSec2", "SlotOffsetCleat1", "SlotOffsetCleat2", "SlotOffsetMain", "SlotOffsetSec1", "SlotOffsetSec2", "SlottedPartsCleat1", "SlottedPartsCleat2", "SlottedPartsMain", "SlottedPartsSec1", "SlottedPartsSec2", "SpacingGroup1", "SpacingGroup2", "SpacingGroup3", "StaggerAngle", "StaggerDifferentDist", "StaggerEndDist", "StaggerReferenceAt", "StaggerSec1", "StaggerSec2", "StaggerSetOut", "StaggerSetOutDist", "StaggerShortening", "StaggerStartDist", "TopCopeDepthSec1", "TopCopeDepthSec2", "TopCopeLengthSec1", "TopCopeLengthSec2", "TopCopeSec1", "TopCopeSec2", "TopCopeSetting4DepthSec1", "TopCopeSetting4DepthSec2", "TopCopeSetting4LengthSec1", "TopCopeSetting4LengthSec2", "TopDir4CopeIsSameAsZAxisBeam1", "TopDir4CopeIsSameAsZAxisBeam2", "WeldAtMain", "WeldAtSec1", "WeldAtSec2", "WeldSizeMain", "WeldSizeSec1", "WeldSizeSec2")
        {
        }
    }

    public class ClipAngleSkewedParametersDlg : JointParametersDlg
    {
        /// <summary>
        /// Keeps its own list apart from ClipAngleParametersDlg. Keys such as AngleThickness and
        /// MainLegLength show only here.
        /// </summary>
        public ClipAngleSkewedParametersDlg() : base("ClipAngleSkewed",
            "AlignToSlope", "AngleLength", "AngleThickness", "BoltsDiameter", "BoltsMaterial", "BoltsSet", "BoltsStagger", "BoltsStandard", "BottomCope", "BottomCopeDepth", "BottomCopeLength", "BottomCopeSetting4Depth", "BottomCopeSetting4Length", "CopeAlignment", "CutBack", "HorizSetOutMain", "HorizSetOutSec", "MainHorizBackMark", "MainHorizSpacing", "MainLegLength", "MainSlotDirection", "MainSlotLength", "MainSlotOffset", "MainSlottedParts", "NoAngles", "NoBoltsMainHoriz", "NoBoltsSecHoriz", "SecClearance", "SecHorizBackMark", "SecHorizSpacing", "SecLegLength", "SecSlotDirection", "SecSlotLength", "SecSlotOffset", "SecSlottedParts", "TopCope", "TopCopeDepth", "TopCopeLength", "TopCopeSetting4Depth", "TopCopeSetting4Length", "TopDir4CopeIsSameAsZAxisBeam", "VertDistToFirstGr", "VertEdgeDist", "VertEndDist", "VertNoBoltsGr1", "VertNoBoltsGr2", "VertSetOut", "VertSetOutDist", "VertSpacingGr1", "VertSpacingGr2", "WeldSizeMain", "WeldSizeSec", "WeldedAt")
        {
        }
    }

    public class ClipAngleParametersDlg : JointParametersDlg
    {
        public ClipAngleParametersDlg() : base("ClipAngle",
            "AlignToSlope", "AngleLength", "AngleSize", "AngleType", "BoltsDiameter", "BoltsMaterial", "BoltsSet", "BoltsStagger", "BoltsStandard", "BottomCope", "BottomCopeDepth", "BottomCopeLength", "BottomCopeSetting4Depth", "BottomCopeSetting4Length", "CutBack", "HorizSetOutMain", "HorizSetOutSec", "LongLegSide", "MainHorizBackMark", "MainHorizSpacing", "MainSlotDirection", "MainSlotLength", "MainSlotOffset", "MainSlottedParts", "NoAngles", "NoBoltsMainHoriz", "NoBoltsSecHoriz", "SecClearance", "SecHorizBackMark", "SecHorizSpacing", "SecSlotDirection", "SecSlotLength", "SecSlotOffset", "SecSlottedParts", "TopCope", "TopCopeDepth", "TopCopeLength", "TopCopeSetting4Depth", "TopCopeSetting4Length", "TopDir4CopeIsSameAsZAxisBeam", "VertDistToFirstGr", "VertEdgeDist", "VertEndDist", "VertNoBoltsGr1", "VertNoBoltsGr2", "VertSetOut", "VertSetOutDist", "VertSpacingGr1", "VertSpacingGr2", "WeldSizeMain", "WeldSizeSec", "WeldedAt")
        {
        }
    }

    public class FrontPlateSpliceParametersDlg : JointParametersDlg
    {
        public FrontPlateSpliceParametersDlg() : base("FrontPlateSplice",
            "BoltDistFrom", "BoltsDiameter", "BoltsMaterial", "BoltsSet", "BoltsStandard", "CenterGr1", "CorrectionAngle", "DistToPrevBolt", "GaugeDist", "HorizIntermDist", "NoBoltsPerSide", "NoLinesGr1", "NoLinesGr2", "NoLinesGr3", "Orientation", "PlateHeight", "PlateThickness", "PlateType", "PlateWidth", "ProjBottom", "ProjLeft", "ProjRight", "ProjTop", "VertIntermDistGr1", "VertIntermDistGr2", "VertIntermDistGr3", "VertStartDistGr1", "VertStartDistGr2", "VertStartDistGr3", "WeldThickAtFlange", "WeldThickAtWeb")
        {
        }
    }

    public class DoubleSideEndPlateParametersDlg : JointParametersDlg
    {
        public DoubleSideEndPlateParametersDlg() : base("DoubleSideEndPlate",
            "BoltsDiameter", "BoltsMaterial", "BoltsStandard", "BottomCope1", "BottomCope2", "BottomCopeDepth1", "BottomCopeDepth2", "BottomCopeLength1", "BottomCopeLength2", "BottomCopeSettingHoriz1", "BottomCopeSettingHoriz2", "BottomCopeSettingVert1", "BottomCopeSettingVert2", "CenterDistance", "Dist2FirstGr", "Dist2SecGr", "EdgeDist1", "EdgeDist2", "EdgeDistance", "EndDistance", "HeightPl2", "IntermedDist", "Layout", "LayoutDist", "LayoutPl2", "NoBoltsGr1", "NoBoltsGr2", "NoBoltsGr3", "NoBoltsPerSide", "OffsetPl2", "PlateClearance1", "PlateClearance2", "PlateHeight", "PlateHeightBy", "PlateLayout", "PlateThick1", "PlateThick2", "Proj1", "Proj2", "Proj3", "Proj4", "Sec1FlTop", "Sec1Web", "Sec2FlTop", "Sec2Web", "SlotDirection", "SlotLength", "SlotOffset", "SlottedPart", "SpacingGr1", "SpacingGr2", "SpacingGr3", "TopCope1", "TopCope2", "TopCopeDepth1", "TopCopeDepth2", "TopCopeLength1", "TopCopeLength2", "TopCopeSettingHoriz1", "TopCopeSettingHoriz2", "TopCopeSettingVert1", "TopCopeSettingVert2", "TopDir4CopeIsSameAsZAxisBeam1", "TopDir4CopeIsSameAsZAxisBeam2", "Width", "WidthPl2")
        {
        }
    }

}
