namespace JointDesignUtils
{
    /// <summary>The joint kinds the checks are made for (they pick the kind's rules and texts).</summary>
    public enum NAJoints
    {
        ClipAngle, ClipAngleSkewed, DoubleGusset, DoubleSideClipAngle, DoubleSideEndPlate, FrontPlateSplice, GableWallEndPlate,
        HSSBracingComplex, HSSBracingSimple, ShearPlate, SingleGusset, SingleSideEndPlate, SpliceJoint, ThroughPlate,
    }
}
