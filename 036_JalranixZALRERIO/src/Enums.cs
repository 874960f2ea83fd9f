using System;

namespace Jalranix.ZALRERIO
{
    /// <summary>The kinds of object the precast data stored on an element describes.</summary>
    public enum XDataType
    {
        None,
        ItIdentityData,
        ItSectionData,
        ItConnectionData,
        ItConnectionElementData,
        ItReinforcement,
        ItReinforcementAreaGirder,
        ItReinforcementLintelGirder,
        ItSlabGirderReinfBar,
        ItLiftersWallData,
        SymbolDataBase,
        ITDIMENSION,
        REBAR,
        Rebar,
        RebarStatic,
        RebarFamilies,
        Lifter,
        Bushing,
        BracingInsert,
        CombiPoint,
        MeshPoint,
        NodeId,
        Strands,
        StrandsIdentDummyExtData,
        XDataTypeWallLintel,
        creationTools,
        Created,
    }

    /// <summary>A side or direction of an element.</summary>
    public enum Position
    {
        None,
        Undefined,
        Left,
        Right,
        Top,
        TOP,
        Bottom,
        Bot,
        Center,
        Front,
        Start,
        End,
        Interior,
        Exterior,
        External,
        OutSide,
        TurnedInside,
        Horizontal,
        XPos,
        XNeg,
        YNeg,
        ZPos,
        ZNeg,
        Positive,
        Positiv,
        Negativ,
        VP_Top,
    }

    /// <summary>The shell (layer) of a precast wall or slab a part belongs to.</summary>
    public enum ShellType
    {
        None,
        Undefined,
        Invalid,
        First,
        Second,
        FirstShell,
        SecondShell,
        Interior,
        Exterior,
        External,
        EdgeExterior,
        Inner,
        Outer,
        InnerShell,
        OuterShell,
        Shell_Outer,
        InSide,
        OutSide,
        Full,
        Shell,
        ShellWall,
        Structured,
        Restricted,
        SolidSplit,
        ReinforcementHost,
        Wall1,
        Wall2,
        _ShellMid,
        kMain_Hold,
        kExtension_Hold,
    }

    /// <summary>How two wall parts are connected; 014 maps the first four onto its API connection types.</summary>
    public enum ConnectionType
    {
        Middle_first,
        Middle_second,
        End_end,
        Middle_profil,
        Unset = -1,
    }

    /// <summary>What an ElementsRemoval run removes and how it finds it.</summary>
    public enum ProcessType
    {
        eRemove,
        Delete,
        Search,
        Box,
        Assembly,
        Host,
        BottomUp,
        XData,
        processByXDataType,
        ptFamilyPart,
        DetailCurve,
    }

    /// <summary>The kind of connection at a wall end.</summary>
    public enum ConnectionPriority
    {
        NONE,
        INVALID,
        LATERAL,
        CROSS,
        Use_corner_connection,
        Use_profil_connection,
        Cut_half_of_profil_with_wall_to_cut,
    }

    /// <summary>The result of checking a part or assembly.</summary>
    public enum ValidityResult
    {
        None,
        Valid,
        Success,
        Ok,
        OutOfRange,
        PartHasWrongDataType,
        INVALID_ELEMENTTYPE,
        INVALID_VALUE,
        INVALID_VALUES_COUPLED,
        INVALID_WEIGHT,
        NON_PRODUCIBLE,
    }

    /// <summary>Where an annotation goes.</summary>
    public enum AnnotationType
    {
        None,
        NearFace,
        FarFace,
        FirstShell,
        SecondShell,
        ShellWall,
        ShellFloor,
        DynamicLeft,
        DynamicRight,
    }

    /// <summary>The kind of truss reinforcement layer.</summary>
    public enum ReinfTypeTruss
    {
        Bar,
        Mesh,
        Girder,
    }

    /// <summary>How rebar is created.</summary>
    public enum RebarMode
    {
        Preview,
        FirstBar,
        Schematic,
        Realistic,
    }

    /// <summary>The kind of layer a part is made from.</summary>
    public enum PartType
    {
        None,
        LoadBearing,
        StructuralLayer,
        Facing,
        FacingLayer,
        Insulation,
        Air,
        Other,
        Precast,
        Hybrid,
        InsideConcealed,
        OutsideConcealed,
    }

    /// <summary>The kind of opening.</summary>
    public enum OpeningType
    {
        None,
        Undefined,
        Door,
        Window,
        HoleRect,
    }

    /// <summary>The answer of a precast dialog.</summary>
    public enum ItDlgResult
    {
        None,
        OK,
    }

    /// <summary>The state of an element in an update run.</summary>
    [Flags]
    public enum ElementStatus
    {
        Unknown = 0,
        empty = 0,
        New = 1,
        IsNew = 1 << 1,
        NewlyCreated = 1 << 2,
        status_new = 1 << 3,
        Changed = 1 << 4,
        Modified = 1 << 5,
        IsModified = 1 << 6,
        ModifiedSymbol = 1 << 7,
        ModifiedParameter = 1 << 8,
        Loaded = 1 << 9,
        IsRebuild = 1 << 10,
        Excluded = 1 << 11,
    }

    /// <summary>The kinds of element a position number is given to.</summary>
    public enum ElemType
    {
        eNotDefined,
        eWall,
        eSlab,
    }

    /// <summary>The length unit system of a document.</summary>
    public enum UnitLengthType
    {
        Metric,
        Imperial,
        METER,
    }

    /// <summary>The kind of element that is split.</summary>
    public enum SplitElementType
    {
        InvalidElementType,
        Wall,
        Floor,
        WallPart,
        FloorPart,
    }

    /// <summary>The reinforcement state of a part.</summary>
    public enum ReinforcementStatus
    {
        None,
        kLight,
        AddedByUser,
    }

    /// <summary>The precast command that is running.</summary>
    public enum ExecutingCommand
    {
        Debug,
        Config,
        CFSConfig,
        Split,
        Update,
        UpdateFinish,
        GenerateField,
        CreateReinforcement,
        CreateReinforcements,
        kCreateReinforcement,
        CreateDowels,
        CreateMachineData,
        CmdOpeningReinforcement,
        CmdSwapElements,
        ToggleRebarCFS,
        ProductionSheets,
        Positioning,
        PlaceOnLine,
        ItemProperties,
        EnablePrecastUpdater,
        DisablePrecastUpdater,
        DimensioningPart,
        DimensionFromItem,
        Document_Analysis,
        Attributes_Administration,
        AddTitleBlock,
        AddMountingPartsToAssembly,
        View_SectionAttributes,
        View_DetailAttributes,
        View_CutPlaneAttributes,
    }

    /// <summary>Which ends of an edge of a polyline are concave.</summary>
    public enum ConcavType
    {
        CONCOR_NONE,
        CONCOR_START_POINT,
        CONCOR_END_POINT,
        CONCOR_2_SIDES,
    }

    /// <summary>How many bars an edge of a contour gets.</summary>
    public enum RebarTypeOnEdge
    {
        ONE_BAR,
        TWO_BAR,
        LAST_SEGMENT,
    }
}
