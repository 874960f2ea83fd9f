namespace NAJointDesign
{
    // The values of the joints' choice parameters, as the modules store them (int) on the joint.

    public enum eHeightBy { AUTOMATIC = 0, GIVEN_VALUES = 1, RELATED_TO_BEAM_HEIGHT = 2 }

    public enum eVert_Layout { BOLTS_ON_GAUGE_LINES = 0, COLUMNS_PER_PLATE_HEIGHT = 1, FIRST_BOLTS_IN_COLUMNS = 2, LAST_BOLTS_IN_COLUMNS = 3 }

    public enum eHoriz_Layout { BOLTS_ON_GAUGE_LINES = 0, SYMMETRIC = 1 }

    public enum eEndVertDistConvention { StartBoltToWebStart = 0, StartBoltToWebEnd = 1, StartBoltToConnObjEnd = 2, StartBoltToAdjPlateEnd = 3 }

    public enum eCopeSettingVert { EXTEND_TO_OUTSIDE_OF_UPPER_FLANGE = 0, EXTEND_TO_CENTER_OF_UPPER_FLANGE = 1, EXTEND_TO_UPPER_FLANGE_FILLET = 2 }

    public enum eCopeSettingHoriz { CENTER = 0, RIGHT = 1 }

    public enum eTopCope { NO_COPE = 0, STANDARD = 1 }

    public enum eBottomCope { NO_COPE = 0, STANDARD = 1 }

    public enum eSAMJoints4CopeType { eNoCope = 0 }

    public enum eDistBetweenBeamsCalculation { CenterToCenter = 0, TopToTop = 1 }

    /// <summary>Which plates have slotted holes: 1 the first, 2 the second, 3 both.</summary>
    public enum eSlottedPart { PLATE1 = 1, PLATE2 = 2, BOTH_PLATES = 3 }

    /// <summary>The slot direction: 0 along the plate's X axis.</summary>
    public enum eSlotDirection { X_AXIS = 0, Y_AXIS = 1 }
}
