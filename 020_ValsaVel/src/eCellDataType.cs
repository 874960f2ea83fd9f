/*
 * Lists the kinds of value a cell can hold: unit-bearing, floating, integer or text.
 */
namespace ValsaVel
{
    public enum eCellDataType
    {
        kUnits,
        kDouble,
        kInteger,
        kString
    }
}
