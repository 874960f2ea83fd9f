// Stand-in for the steel engine's automation COM library (AstSTEELAUTOMATIONLib): its enums.
namespace AstSTEELAUTOMATIONLib
{
    public enum eBeamEnd
    {
        kStart = 0, kEnd = 1, kBoth = 2,
        // names the joint-design modules use for the same ends
        kEnd_Beg = kStart, kBeamEnd_Start = kStart, eStartOfBeam = kStart, eBeamStart = kStart, eBeamEnd_START = kStart, eBeamEndStart = kStart,
        BEG_END = kStart, eBeamEnd_Start = kStart,
        kEnd_2 = kEnd, kBeamEnd_End = kEnd, eEnd = kEnd, eBeamEnd_END = kEnd, eBeamEndFinish = kEnd, eBeamEndEnd = kEnd,
    }

    /// <summary>The reference axes of a section, by their place in the section.</summary>
    public enum eProfRefAxis
    {
        kCenter = 0, kTopMiddle = 1, kTopLeft = 2, kTopRight = 3, kBottomLeft = 4, kBottomRight = 5, kWebRight = 6, kWebLeft = 7,
        kTopFlangeInside = 8,
        // names the joint-design modules use for the same axes
        kAxisYY = kCenter, kAxisConnection = kCenter, eRefAxis_x = kCenter, PROF_MESH = kCenter, kProfRefAxis_WebMid = kCenter,
        eProfWeldLineRef = kCenter,
        ProfRefAxisTopMiddle = kTopMiddle, eProfJalranix_TopRef = kTopMiddle,
        ePROF_HFlangeReference = kTopMiddle, eProfOutSteelEdge = kTopMiddle,
        ePROF_RefAxisUpperL = kTopLeft, ePROF_RefAxisStartUL = kTopLeft,
        ePROF_RefAxisUpperR = kTopRight, ePROF_RefAxisStartUR = kTopRight, eProfOutFlangeSteelEdge = kTopRight,
        ePROF_RefAxisStartLL = kBottomLeft, ePROF_RefAxisStartLR = kBottomRight,
        kWebMax = kWebRight, kWebMin = kWebLeft, kTopFlangeMax = kTopRight, kTopFlangeMin = kTopLeft, eProfInsideFlangeEdge = kTopFlangeInside,
    }

    public enum eFeatureType
    {
        kBeamShortening = 0, kBeamCope = 1, kBeamNotch = 2,
        // names the joint-design modules use for the same features
        eBeamShorteningType = kBeamShortening, eBeamShorteningFt = kBeamShortening, AC_OBJ_BEAMSHORTENING = kBeamShortening, AST_SHORTEN = kBeamShortening,
    }

    public enum eClassType
    {
        kUnknownClass = 0, kBeamClass, kStraightBeamClass, kBentBeamClass, kCompoundBeamClass, kPlateClass, kBowWallClass,
        kStraightWallClass, kConcreteColumnClass, kFoundationClass, kHoledClass, kLedgerBeamClass, kBoltClass, kWeldClass,
        // names the joint-design modules use for the same classes
        kBeamEntity = kBeamClass, kPlateEntity = kPlateClass,
    }

    public enum eProfCommonData { kProfHeight = 0, kWidth, kThickness, kUsedHeight, kTw, kFlange }

    public enum eBodyContext
    {
        kFinal = 0, kFull, kIntermediate, kRemoveCuts,
        // names the joint-design modules use for the same contexts
        BC_ACTUAL = kFinal, kPhysical = kFinal, eBodyContext_WCS = kFinal, kExactGeometry = kFinal, eMid = kFinal, eMainBodyContext = kFinal,
        eMODSYS = kFinal, kNormalContext = kFinal, kGlobalContext = kFinal, eSolid = kFinal, eProfileSection = kFinal, eProfilOutline = kFinal,
        eBodyContext_WCS_EXACT_SURFACES = kFinal, eBodyContext_LOCAL_CS = kFinal, kWeb = kFinal, kNoOverPainters = kFinal,
        kCutModifierModel = kFinal, kBodyContextPrw = kFinal, eTopSectionBodyContext = kFinal, eSectionOutlines = kFinal,
        eRealHotPhase = kFinal, eMODENJ = kFinal, eBottomSectionBodyContext = kFinal, BC_OPENINGS = kFinal, BC_BEAM = kFinal,
        eWholeBody = kFull, kBoundingBoxGeometry = kFull, kBackupContext = kFull,
        kUnNotchedContext = kRemoveCuts, eNoCope = kRemoveCuts,
    }

    public enum eDesignEffortsStandard { kASD = 0, kLRD = 1 }

    public enum eProfStiffenerType { kWeb = 0, kFlange = 1 }
}
