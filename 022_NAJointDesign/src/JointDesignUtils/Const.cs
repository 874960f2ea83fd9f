namespace JointDesignUtils
{
    /// <summary>Constants of the joint-design calculations.</summary>
    public static class Const
    {
        public const double pi = System.Math.PI;
    }
}

namespace NAJointDesign
{
    /// <summary>The keys of the data the modules keep on their joint.</summary>
    public static class GC
    {
        public const string ks_RecalculateSimpleMaxTorsor = "RecalculateSimpleMaxTorsor";
    }

    /// <summary>The joint configurations of the joint-calculation database, by id.</summary>
    public enum NA_Joints
    {
        AngleColumn = 1,
    }
}
