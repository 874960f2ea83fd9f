using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

namespace Jalranix.ZALRERIO.Reinforcement
{
    public interface IReinforcementApiOptions
    {
        ItReinfTypeArea AreaReinforcementType { get; }
        ItReinfTypeWallEdge EdgeReinforcementType { get; }
    }

    public enum ReinforcementMode
    {
        CreateReinforcement,
        UpdateReinforcement,

        // Names the callers use for the modes above.
        Create = CreateReinforcement,
        CreateNormal = CreateReinforcement,
        New = CreateReinforcement,
        Update = UpdateReinforcement,
        UpdateModified = UpdateReinforcement
    }

    /// <summary>
    /// Define the type of reinforcement to be created
    /// </summary>
    public enum ReinforcementKind
    {
        NotDefined,
        RebarArea,
        Mesh,
        Girder,
        Rebar,
        SlipInBracket,
        RectStirrup,
        BendingMold,

        // Names the wall and slab engines use for the kinds above.
        Area = RebarArea,
        PanelArea = RebarArea,
        PanelEdge = Rebar,
        PanelEdgeWindow = Rebar,

        // Names the reinforcement command (047) uses for the layers of an area type.
        MainLayer = RebarArea,
        TrussLayer = Girder,
        TopMeshLayer = Mesh,
    }

    public enum LocationReinfLayer
    {
        Undefined = 0,
        FirstShell = 1,
        SecondShell = 2,

        // Names the precast UI (062) uses for no shell.
        LR_NotDefined = Undefined,
        none = Undefined,
        Null = Undefined
    }

    /// <summary>
    /// For edge reinforcements
    /// </summary>
    public enum ReinfTypeWallEdge
    {
        NotDefined = 0,
        BendingShapeAngle = 1,
        BendingShapeSlipIn = 2,
        BendingShapeLForm = 3,
        RebarStraight = 4,

        // The name the reinforcement command (047) uses for straight edge bars.
        EdgeRebar = RebarStraight,

        // The name the public precast API (014) uses for no edge reinforcement.
        CPEdgesReinfTypeNone = NotDefined,
    }

    /// <summary>
    /// For area reinforcements
    /// </summary>
    public enum AreaReinforcementLayoutRule
    {
        /// <summary>
        /// Values start at 2, so 0 and 1 are not valid layout rules.
        /// </summary>
        FixedNumber = 2,
        MaximumSpacing = 3
    }

    // V1.1
    public enum OffsetArea
    {
        Start = 0,
        End,
        Bottom,
        Top,
        Side,
        Up = Top,

        // Names the precast UI (062) uses: bar cover and fabric offsets.
        OA_Cover = Side,
        sideways = Side,
        longitudinalStart = Start,
        longitudinalEnd = End,
        transverseBottom = Bottom,
        transverseTop = Top,

        // Names the public precast API (014) uses.
        Cover = Side,
        LongitudinalStart = Start,
        LongitudinalEnd = End,
        TransversalStart = Bottom,
        TransversalEnd = Top,
        OffsetDistributionStart = Start,
        OffsetDistributionEnd = End,
        OffsetLengthStart = Bottom,
        OffsetLengthEnd = Top
    }

    // V1.5
    public enum NumberOrDistance
    {
        Number,
        Distance,
        MaxDistance,

        // Names the precast UI (062) uses.
        reinfCountCount = Number,
        reinfCountDistance = Distance,
        reinfCountMaxDistance = MaxDistance,

        // Names the public precast API (014) uses.
        Quantity = Number,
        Spacing = Distance,
        MaxSpacing = MaxDistance
    }

    public enum IronDirection
    {
        Horizontal,
        Vertical,
        Central,

        // The name the public precast API (014) uses, at the same value as its RebarDirection.
        Transverse = Horizontal
    }

    public enum PosReinfLayer
    {
        /// <summary>
        /// -1 marks no position so that 0 stays Inside.
        /// </summary>
        Undefined = -1,
        Inside = 0,
        Outside = 1,
        Center = 2,
        Bottom = 3,
        Top = 4,

        // Names the precast UI (062) uses: wall bar layers (outside, inside, both sides), wall
        // fabric layers (as listed: continuous outside, outside, inside) and the single-face
        // slab layers.
        PR_Inside = Inside,
        PR_Outside = Outside,
        PR_BothSidesSameNumberOfIrons = Center,
        PR_OnlyExternalLayer = Bottom,
        PR_OnlyInternalLayer = Top,
        exteriorCentre = Inside,
        exteriorAll = Outside,
        exteriorEnd = Center,
        extr = Bottom,
        intr = Top,

        // Names the CAM export (043) uses: slab bar layers counted bottom-up or top-down, and
        // the center position.
        rlpBottomAndTop = 5,
        rlpTopAndBottom = 6,
        rlpCenter = Center,
    }
}
