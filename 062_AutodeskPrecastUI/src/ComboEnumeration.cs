namespace Jalranix.ZALRERIO.ComboEnumeration
{
    // Enums listed in combo boxes through RalraNia.ListItemHelper: the item's index is the value.
    // Two generations of names stand for the same entries.

    /// <summary>Position of a wall layer.</summary>
    public enum RebarWallPosition
    {
        RWP_External = 0,
        RWP_Internal = 1,
        RWP_ExternalAndInternal = 2,
        outsideContinuous = 0,
        outsideNotContinuous = 1,
        inside = 2
    }

    /// <summary>Position of a slab layer.</summary>
    public enum RebarSlabPosition
    {
        RSP_Bottom = 0,
        RSP_Top = 1,
        bottom = 0,
        top = 1
    }

    /// <summary>Bar direction in a slab; one entry per IronDirection, in its order.</summary>
    public enum SlabRebarDirection
    {
        XDirection,
        YDirection,
        Central
    }

    /// <summary>Slab split kinds in the order DlgSlabProperties numbers them.</summary>
    public enum SlabTypes
    {
        HollowcoreSlab,
        SolidSlab,
        GirderSlab
    }

    /// <summary>SlabTypes without the girder slab.</summary>
    public enum SlabTypesNoGirder
    {
        HollowcoreSlab,
        SolidSlab
    }
}
