namespace JointDesignUtils
{
    /// <summary>The unit system a joint is designed in.</summary>
    public enum DesignSystem
    {
        Imperial = 0,
        Metric = 1,
    }

    /// <summary>The North-American design method: allowable stress or load and resistance factor design.</summary>
    public enum NAStandard
    {
        ASD = 0,
        LRFD = 1,
    }

    /// <summary>Whether the bolt threads are in the shear plane.</summary>
    public enum eBoltThreadCondition
    {
        Included = 0,
        Excluded = 1,
    }

    public static class Enums
    {
        public enum COPE_OPTION
        {
            BEAM_CENTERED = 0,
            SIDE_ALIGNED = 1,
        }

        public enum COPE_DEPTH_OPTION
        {
            SPECIFIED_FROM_EDGE = 0,
            SPECIFIED_FROM_TOP = 1,
            FROM_SEC_TOP = 2,
            FROM_SEC_TOP_FLANGE = 3,
        }
    }
}
