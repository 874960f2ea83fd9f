namespace JointDesignUtils
{
    /// <summary>The unit system a joint is designed in (0 is metric, as Utils.getUnitDependentValue and the presize steps read it).</summary>
    public enum DesignSystem
    {
        Metric = 0,
        Imperial = 1,
        // names the design modules use for the same systems
        ASD = Imperial, kDS_Undefined = Imperial,
        METRIC_SYSTEM = Metric, IS = Metric, METRIC = Metric, kMmDesign = Metric, ISOMetric = Metric, kMetricISO = Metric, SI = Metric, kMetric = Metric,
    }

    /// <summary>The North-American design method: allowable stress or load and resistance factor design.</summary>
    public enum NAStandard
    {
        ASD = 0,
        LRFD = 1,
        // names the design modules use for the same methods
        kASD = ASD, kNA_ASD = ASD, eNAStandardASD = ASD, NA_AISC360_05_ASD = ASD, ASD_TABLE9_3 = ASD,
        kLRFD = LRFD, kNA_LRFD = LRFD, NA_AISC360_10_LRFD = LRFD, LRFD_TABLE9_2 = LRFD, eNAStandardLRFD = LRFD, IS = LRFD, AISC = LRFD,
    }

    /// <summary>Whether the bolt threads are in the shear plane.</summary>
    public enum eBoltThreadCondition
    {
        Included = 0,
        Excluded = 1,
        // names the design modules use for the same conditions
        kIncluded = Included, IncludedInShearPlane = Included, kThreadInShear = Included, eThreadsIncluded = Included, eBoltThreadInclude = Included,
        eBoltThreadCondition_Included = Included, INCLUDED = Included, BTC_INCLUDED = Included, eBoltThreadAdm = Included,
        eBTC_IncludedInThreadsShearPlane = Included, Normal = Included,
        kExcluded = Excluded, kThreadNotInShear = Excluded, NotIncludedInShearPlane = Excluded, BTC_EXCLUDED = Excluded, BOLTS_THREADS_NONE = Excluded,
        eThreadsExcluded = Excluded, eBoltThreadExclude = Excluded, eBoltThreadExc = Excluded, eBoltThreadCondition_Excluded = Excluded,
        eBTC_ExcludedFromThreadsShearPlane = Excluded, EXCLUDED = Excluded, Reduced = Excluded,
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
