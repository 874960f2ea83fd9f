// PROBE SHELLS (not final): the missing types' names only, so the build shows the members their
// callers need. Each is to be replaced by the real class written from its callers.
namespace JointDesignUtils
{
    public static partial class UtilsBase { }
    public static partial class ElasticModulus { }
}
namespace NAJointDesign
{
    public partial class TorsorsDlg { }
    public partial class SimpleTorsorsDlg { }
    public partial class NAStandardDlg { }
}
namespace JointDesignUtils
{
    /// <summary>The joint kinds the checks are made for (they pick the kind's rules and texts).</summary>
    public enum NAJoints
    {
        ClipAngle, ClipAngleSkewed, DoubleGusset, DoubleSideClipAngle, DoubleSideEndPlate, FrontPlateSplice, GableWallEndPlate,
        HSSBracingComplex, HSSBracingSimple, ShearPlate, SingleGusset, SingleSideEndPlate, SpliceJoint, ThroughPlate,
    }
}
