// Stand-in for the steel engine's automation COM library (AstSTEELAUTOMATIONLib): its enums.
namespace AstSTEELAUTOMATIONLib
{
    public enum eBeamEnd { kStart = 0, kEnd = 1, kBoth = 2 }

    public enum eClassType
    {
        kUnknownClass = 0, kBeamClass, kStraightBeamClass, kBentBeamClass, kCompoundBeamClass, kPlateClass, kBowWallClass,
        kStraightWallClass, kConcreteColumnClass, kFoundationClass, kHoledClass, kLedgerBeamClass, kBoltClass, kWeldClass,
    }

    public enum eProfCommonData { kProfHeight = 0, kWidth, kThickness, kUsedHeight, kTw, kFlange }

    public enum eBodyContext { kFinal = 0, kFull, kIntermediate, kRemoveCuts }

    public enum eDesignEffortsStandard { kASD = 0, kLRD = 1 }

    public enum eProfStiffenerType { kWeb = 0, kFlange = 1 }
}
