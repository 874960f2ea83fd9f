/*
 * Lists two grid layouts with explicit integer values, so reordering the members keeps each
 * member's number.
 */
namespace RouteAnalysisDB.Grid;

public enum SpatialGridPatternType
{
    Hexagonal = 0,
    Square = 1
}
