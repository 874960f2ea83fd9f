using System;

namespace Jalranix.ZALRERIO
{
    /// <summary>
    /// The kinds of object the precast data stored on an element describes. The reinforcement data
    /// (ItReinforcement) is what removals name Rebar; the lifter data of walls is a Lifter.
    /// </summary>
    public enum XDataType
    {
        None,
        ItIdentityData,
        ItSectionData,
        ItConnectionData,
        ItConnectionElementData,
        ItReinforcement,
        Rebar = ItReinforcement,
        REBAR = ItReinforcement,
        ItReinforcementAreaGirder,
        ItReinforcementLintelGirder,
        ItSlabGirderReinfBar,
        Lifter,
        ItLiftersWallData = Lifter,
        SymbolDataBase,
        ITDIMENSION,
        RebarStatic,
        RebarFamilies,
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

    /// <summary>
    /// The shell (layer) of a precast wall or slab a part belongs to. A part's shellType() is None,
    /// Interior (the type's structural layer: the first shell) or Exterior (the other structural
    /// layer: the second shell); the other names of these values stand for the same values: no
    /// shell (undefined, invalid) is None. A part of any product but a sandwich wall is Interior:
    /// the main shell, which the reinforcement (its dialogs, its rebar host, the update's reinforced
    /// shell and structural layer), the split of niches and voids and the embedded parts' shell
    /// annotation read under their own names. The extension part of an extended hollow-core slab
    /// is a shell of its own.
    /// ReinfHost caches one rebar host for each of the first three values.
    /// </summary>
    public enum ShellType
    {
        None,
        Interior,
        Exterior,

        Undefined = None,
        Invalid = None,

        First = Interior,
        FirstShell = Interior,
        Inner = Interior,
        InnerShell = Interior,
        InSide = Interior,
        Wall1 = Interior,
        kMain_Hold = Interior,
        Shell = Interior,
        Full = Interior,
        Structured = Interior,
        EdgeExterior = Interior,
        _ShellMid = Interior,
        SolidSplit = Interior,
        ReinforcementHost = Interior,
        Restricted = Interior,
        ShellWall = Interior,

        Second = Exterior,
        SecondShell = Exterior,
        External = Exterior,
        Outer = Exterior,
        OuterShell = Exterior,
        Shell_Outer = Exterior,
        OutSide = Exterior,
        Wall2 = Exterior,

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

    /// <summary>What an ElementsRemoval run removes and how it finds it. Deleting an element's
    /// precast objects (its panel's lifters and bracing inserts, a divided part's assembly
    /// content) takes them from its assembly.</summary>
    public enum ProcessType
    {
        eRemove,
        Search,
        Box,
        Assembly,
        Delete = Assembly,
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

    /// <summary>
    /// The result of checking a part or assembly (flags: the checks add theirs to the base
    /// result). Valid is no flag; Success and Ok are its other names. A width out of the type's
    /// range is the invalid value (OutOfRange).
    /// </summary>
    [Flags]
    public enum ValidityResult
    {
        Valid = 0,
        Success = Valid,
        Ok = Valid,
        None = 1,
        OutOfRange = 1 << 1,
        INVALID_VALUE = OutOfRange,
        PartHasWrongDataType = 1 << 2,
        INVALID_ELEMENTTYPE = 1 << 3,
        INVALID_VALUES_COUPLED = 1 << 4,
        INVALID_WEIGHT = 1 << 5,
        NON_PRODUCIBLE = 1 << 6,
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

    /// <summary>
    /// The kind of layer a part is made from, as a part's getType() tells it from the layer's
    /// function. The other names stand for the same kinds: the wall engine's structural and facing
    /// layer; the CAM export's names by the layer it writes: the load-bearing (inside) and the
    /// facing (outside) concrete shell as concealed layers of type 0, insulation as the precast
    /// layer of type 2 (the insulation layer type of the CAM formats), an air layer as hybrid
    /// (not written).
    /// </summary>
    public enum PartType
    {
        None,
        LoadBearing,
        Facing,
        Insulation,
        Air,
        Other,

        StructuralLayer = LoadBearing,
        InsideConcealed = LoadBearing,
        FacingLayer = Facing,
        OutsideConcealed = Facing,
        Precast = Insulation,
        Hybrid = Air,
    }

    /// <summary>The kind of opening; an element that is no opening is None (Undefined).</summary>
    public enum OpeningType
    {
        None,
        Undefined = None,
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

    /// <summary>
    /// The state of an element in an update run (flags). New and Changed are what the update sets;
    /// the other names of these two states stand for the same flags.
    /// </summary>
    [Flags]
    public enum ElementStatus
    {
        Unknown = 0,
        empty = Unknown,
        New = 1,
        IsNew = New,
        NewlyCreated = New,
        status_new = New,
        Changed = 1 << 1,
        Modified = Changed,
        IsModified = Changed,
        ModifiedSymbol = 1 << 2,
        ModifiedParameter = 1 << 3,
        Loaded = 1 << 4,
        IsRebuild = 1 << 5,
        Excluded = 1 << 6,
    }

    /// <summary>The length unit system of a document (METER is the metric one).</summary>
    public enum UnitLengthType
    {
        Metric,
        Imperial,
        METER = Metric,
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

    /// <summary>The precast command that is running. The split command generates the fields
    /// (the to-do list reads it under that other name); the reinforcement command and the
    /// reinforcement creator's run are CreateReinforcement under their names.</summary>
    public enum ExecutingCommand
    {
        Debug,
        Config,
        CFSConfig,
        Split,
        GenerateField = Split,
        Update,
        UpdateFinish,
        CreateReinforcement,
        CreateReinforcements = CreateReinforcement,
        kCreateReinforcement = CreateReinforcement,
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
