/*
 * Public compile-time constants that hold default settings for multiple-path work; nothing here
 * computes a value or keeps state.
 */
namespace RouteAnalysisDB.Defaults;

public static class MultiplePathsConstants
{
    public const double BodyRadius = 0.82;
    public const int MaxPaths = 40;
    public const double EndGapDefault = 6;
}
